/*
 * Emits IL fragments into a caller's ILGenerator that read and write object fields through
 * BitPacker and ColumnPatcher instance methods. Each target method is found by reflection from its
 * name and exact parameter types, and an exception is thrown at generation time if it is missing.
 * Pack emitters push the packer in argument 1, the field value read from argument 0 and any width
 * constants, then call the method. Unpack emitters push argument 0 and the packer, call the
 * method, then store the result back into the field. The table emitters write whole method bodies
 * ending in ret, and the two initialisers set up SizeAttribute and ColumnPatcher locals in the
 * caller's method.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Common
{
	public static class DataPackerAssembler
	{
		/// <summary>
		/// Names of the SizeAttribute fields that MakeTableColumnSizeInitialiser copies when the
		/// caller passes no list; by default only bits is copied.
		/// </summary>
		public static string[] defaultSizeFields = {
			"bits"
		};

		/// <summary>
		/// Appends a call to BitPacker.&lt;packerMethod&gt;(value, bits) on the packer in argument
		/// 1, passing the value of field read from argument 0. The overload is matched on the
		/// field's exact type plus int, so an int field looks up (int, int). The method appends
		/// code only; the caller owns the rest of the method body.
		/// </summary>
		public static void GeneratePackCode(ILGenerator generator, FieldInfo field, SizeAttribute size, string packerMethod)
		{
			MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{field.FieldType, typeof(int)}, null);

			if (packerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - " + packerMethod);
			}

			// For an instance call the target goes first (argument 1), then the field value read
			// from the object in argument 0.
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldfld, field);
			
			if (size != null)
			{
				generator.Emit(OpCodes.Ldc_I4, size.bits);
			}
			else
			{
				// With no SizeAttribute, the width is the declared default of the overload's
				// second parameter, read now and emitted as a constant. If that parameter has no
				// default, DefaultValue is DBNull and the int cast throws InvalidCastException.
				int defbits = (int)(packerMethodInfo.GetParameters()[1].DefaultValue);
				
				generator.Emit(OpCodes.Ldc_I4, defbits);
			}
			
			generator.Emit(OpCodes.Call, packerMethodInfo);
		}
		
		/// <summary>
		/// Float variant. Without a SizeAttribute it calls the one-parameter (float) overload.
		/// Otherwise it calls the (float, int, int, int) overload with sign, exponent and bits
		/// pushed in that order, so [Size(8, 23)] pushes 1, 8, 23.
		/// </summary>
		public static void GeneratePackSingleCode(ILGenerator generator, FieldInfo field, SizeAttribute size, string packerMethod)
		{
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldfld, field);

			if (size == null)
			{
				MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(float)}, null);
				if (packerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + packerMethod);
				}
				
				generator.Emit(OpCodes.Call, packerMethodInfo);
			}
			else
			{
				MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(float), typeof(int), typeof(int), typeof(int)}, null);
				if (packerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + packerMethod);
				}
				
				// This order must match the overload's parameters after the value: sign, exponent,
				// then bits, which holds the mantissa.
				generator.Emit(OpCodes.Ldc_I4, size.sign);
				generator.Emit(OpCodes.Ldc_I4, size.exponent);
				generator.Emit(OpCodes.Ldc_I4, size.bits);
				
				generator.Emit(OpCodes.Call, packerMethodInfo);
			}
		}
		
		/// <summary>
		/// Booleans go through PackByte with a width of 1. The bool field is loaded as an int32 on
		/// the evaluation stack, which satisfies the byte parameter.
		/// </summary>
		public static void GeneratePackBoolCode(ILGenerator generator, FieldInfo field)
		{
			MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod("PackByte", BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(byte), typeof(int)}, null);
			
			if (packerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - PackByte");
			}
			
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Ldc_I4, 1);
			generator.Emit(OpCodes.Call, packerMethodInfo);
		}
		
		/// <summary>
		/// Same shape as GeneratePackCode but fixed to PackString(string, int); the width comes
		/// from the attribute or from the parameter default.
		/// </summary>
		public static void GeneratePackStringCode(ILGenerator generator, FieldInfo field, SizeAttribute size)
		{
			MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod("PackString", BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(string), typeof(int)}, null);
			
			if (packerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - PackString");
			}

			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldfld, field);
			
			if (size != null)
			{
				generator.Emit(OpCodes.Ldc_I4, size.bits);
			}
			else
			{
				int bits = (int)(packerMethodInfo.GetParameters()[1].DefaultValue);
				
				generator.Emit(OpCodes.Ldc_I4, bits);
			}
			
			generator.Emit(OpCodes.Call, packerMethodInfo);
		}
		
		/// <summary>
		/// Enum fields are packed by PackUInt32 with a width the caller chooses. The loaded field
		/// value is the enum's underlying integer and is passed without conversion.
		/// </summary>
		public static void GeneratePackEnumCode(ILGenerator generator, FieldInfo field, int bits)
		{
			MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod("PackUInt32", BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(UInt32), typeof(int)}, null);
			
			if (packerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - PackUInt32");
			}

			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Ldc_I4, bits);
			generator.Emit(OpCodes.Call, packerMethodInfo);
		}
		
		/// <summary>
		/// Like GeneratePackSingleCode, but overloads are matched on CastType instead of float. The
		/// field value is passed straight to the CastType parameter, so the caller must pick a
		/// CastType that fits the field.
		/// </summary>
		public static void GeneratePackCustomSingleCode<CastType>(ILGenerator generator, FieldInfo field, SizeAttribute size, string packerMethod)
		{
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldfld, field);

			if (size == null)
			{
				MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(CastType)}, null);
				if (packerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + packerMethod);
				}
				
				generator.Emit(OpCodes.Call, packerMethodInfo);
			}
			else
			{
				MethodInfo packerMethodInfo = typeof(BitPacker).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(CastType), typeof(int), typeof(int), typeof(int)}, null);
				if (packerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + packerMethod);
				}
				
				generator.Emit(OpCodes.Ldc_I4, size.sign);
				generator.Emit(OpCodes.Ldc_I4, size.exponent);
				generator.Emit(OpCodes.Ldc_I4, size.bits);
				
				generator.Emit(OpCodes.Call, packerMethodInfo);
			}
		}


		/// <summary>
		/// Appends code that calls BitPacker.&lt;unpackerMethod&gt;(bits) on argument 1 and stores
		/// the result in field on argument 0. Argument 0 is pushed first so it sits under the
		/// returned value, ready for stfld.
		/// </summary>
		public static void GenerateUnpackCode(ILGenerator generator, FieldInfo field, SizeAttribute size, string unpackerMethod)
		{
			MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod(unpackerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(int)}, null);

			if (unpackerMethodInfo == null)
			{
				throw new Exception("Cannot find unpacker method! - " + unpackerMethod);
			}

			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_1);
			
			if (size != null)
			{
				generator.Emit(OpCodes.Ldc_I4, size.bits);
			}
			else
			{
				// The width parameter is index 0 here because unpackers take only the width; the
				// same default-value rule as packing applies.
				int defbits = (int)(unpackerMethodInfo.GetParameters()[0].DefaultValue);
				
				generator.Emit(OpCodes.Ldc_I4, defbits);
			}
			
			generator.Emit(OpCodes.Call, unpackerMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
		}
		
		/// <summary>
		/// Mirror of GeneratePackSingleCode. It uses the no-argument overload without a
		/// SizeAttribute, otherwise the (sign, exponent, bits) overload, with the constants pushed
		/// in that order before the call.
		/// </summary>
		public static void GenerateUnpackSingleCode(ILGenerator generator, FieldInfo field, SizeAttribute size, string unpackerMethod)
		{
			if (size == null)
			{
				MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod(unpackerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{}, null);
				if (unpackerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + unpackerMethod);
				}
				
				generator.Emit(OpCodes.Ldarg_0);
				generator.Emit(OpCodes.Ldarg_1);
				generator.Emit(OpCodes.Call, unpackerMethodInfo);
				generator.Emit(OpCodes.Stfld, field);
			}
			else
			{
				MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod(unpackerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(int), typeof(int), typeof(int)}, null);
				if (unpackerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + unpackerMethod);
				}

				generator.Emit(OpCodes.Ldarg_0);
				generator.Emit(OpCodes.Ldarg_1);
				generator.Emit(OpCodes.Ldc_I4, size.sign);
				generator.Emit(OpCodes.Ldc_I4, size.exponent);
				generator.Emit(OpCodes.Ldc_I4, size.bits);
				generator.Emit(OpCodes.Call, unpackerMethodInfo);
				generator.Emit(OpCodes.Stfld, field);
			}
		}
		
		/// <summary>
		/// Reads a width of 1 through UnpackByte, matching GeneratePackBoolCode, and stores the
		/// result straight into the bool field.
		/// </summary>
		public static void GenerateUnpackBoolCode(ILGenerator generator, FieldInfo field)
		{
			MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod("UnpackByte", BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(int)}, null);
			
			if (unpackerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - UnpackByte");
			}

			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldc_I4, 1);
			generator.Emit(OpCodes.Call, unpackerMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
		}
		
		/// <summary>
		/// String counterpart of GenerateUnpackCode, fixed to UnpackString(int); the width comes
		/// from the attribute or from the parameter default.
		/// </summary>
		public static void GenerateUnpackStringCode(ILGenerator generator, FieldInfo field, SizeAttribute size)
		{
			MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod("UnpackString", BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(int)}, null);
			
			if (unpackerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - UnpackString");
			}

			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_1);
			
			if (size != null)
			{
				generator.Emit(OpCodes.Ldc_I4, size.bits);
			}
			else
			{
				int bits = (int)(unpackerMethodInfo.GetParameters()[0].DefaultValue);
				
				generator.Emit(OpCodes.Ldc_I4, bits);
			}

			generator.Emit(OpCodes.Call, unpackerMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
		}
		
		/// <summary>
		/// Reads with UnpackUInt32 at the caller's width and stores the result in the enum field
		/// without conversion.
		/// </summary>
		public static void GenerateUnpackEnumCode(ILGenerator generator, FieldInfo field, int bits)
		{
			MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod("UnpackUInt32", BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(int)}, null);
			
			if (unpackerMethodInfo == null)
			{
				throw new Exception("Cannot find packer method! - UnpackUInt32");
			}

			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldc_I4, bits);
			generator.Emit(OpCodes.Call, unpackerMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
		}
		
		/// <summary>
		/// Unpack counterpart of GeneratePackCustomSingleCode. Overloads are matched by name and
		/// parameter list only, and whatever the method returns is stored directly into field.
		/// </summary>
		public static void GenerateUnpackCustomSingleCode(ILGenerator generator, FieldInfo field, SizeAttribute size, string unpackerMethod)
		{
			if (size == null)
			{
				MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod(unpackerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{}, null);
				if (unpackerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + unpackerMethod);
				}
				
				generator.Emit(OpCodes.Ldarg_0);
				generator.Emit(OpCodes.Ldarg_1);
				generator.Emit(OpCodes.Call, unpackerMethodInfo);
				generator.Emit(OpCodes.Stfld, field);
			}
			else
			{
				MethodInfo unpackerMethodInfo = typeof(BitPacker).GetMethod(unpackerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{typeof(int), typeof(int), typeof(int)}, null);
				if (unpackerMethodInfo == null)
				{
					throw new Exception("Cannot find packer method! - " + unpackerMethod);
				}

				generator.Emit(OpCodes.Ldarg_0);
				generator.Emit(OpCodes.Ldarg_1);
				generator.Emit(OpCodes.Ldc_I4, size.sign);
				generator.Emit(OpCodes.Ldc_I4, size.exponent);
				generator.Emit(OpCodes.Ldc_I4, size.bits);
				generator.Emit(OpCodes.Call, unpackerMethodInfo);
				generator.Emit(OpCodes.Stfld, field);
			}
		}
		
		/// <summary>
		/// For each named SizeAttribute field, emits code that sets that field on the SizeAttribute
		/// in local sizeVar to the value it has in size now. The values become constants in the
		/// generated method, and sizeVar must hold an instance by the time that code runs.
		/// </summary>
		public static void MakeTableColumnSizeInitialiser(ILGenerator generator, LocalBuilder sizeVar, SizeAttribute size, string[] sizeFields = null)
		{
			if (sizeFields == null)
			{
				sizeFields = defaultSizeFields;
			}

			foreach (string sizeField in sizeFields)
			{
				FieldInfo fi = typeof(SizeAttribute).GetField(sizeField);
				generator.Emit(OpCodes.Ldloc, sizeVar);
				// GetValue runs at generation time, not in the generated method. The int cast
				// holds for bits, sign and exponent, which are all int.
				generator.Emit(OpCodes.Ldc_I4, (int)fi.GetValue(size));
				generator.Emit(OpCodes.Stfld, fi);
			}
		}
		
		/// <summary>
		/// Emits code that fills the ColumnPatcher in local cpVar with the ids array and count of
		/// the table named by refer, then sets bits of the SizeAttribute in sizeVar from that
		/// count. With no TableSet, the table is a field of tsType read from argument 3. Otherwise
		/// it is a field of a table set reached through a named field of ColumnPatcher. In both
		/// cases the table's type must expose ids and count fields.
		/// </summary>
		public static void MakeIDPatcherInitialiser(Type tsType, ILGenerator generator, LocalBuilder cpVar, LocalBuilder sizeVar, ES.Constraints.ReferAttribute refer, FieldInfo field)
		{
			FieldInfo referredIDsField = typeof(ColumnPatcher).GetField(nameof(ColumnPatcher.referredIDs));
			FieldInfo referredIDCountField = typeof(ColumnPatcher).GetField(nameof(ColumnPatcher.referredIDCount));

			if (refer.TableSet == null)
			{
				//  this.referredIDs = source.<TABLE>.ids;
				
				FieldInfo tableField = tsType.GetField(refer.Table);
				// Fails at generation time when refer.Table names no field of tsType; the message
				// names the referring field.
				if (tableField == null)
				{
					throw new Exception(field.Name + " invalid [Refer] to " + refer.Table);
				}

				FieldInfo tableIDsField = tableField.FieldType.GetField("ids");

				// cpVar is pushed first as the stfld target, then the chain argument 3 → table →
				// ids supplies the value.
				generator.Emit(OpCodes.Ldloc, cpVar);
				generator.Emit(OpCodes.Ldarg_3);
				generator.Emit(OpCodes.Ldfld, tableField);
				generator.Emit(OpCodes.Ldfld, tableIDsField);
				generator.Emit(OpCodes.Stfld, referredIDsField);

				//  this.referredIDCount = source.<TABLE>.count;

				FieldInfo tableCountField = tableField.FieldType.GetField("count");
				generator.Emit(OpCodes.Ldloc, cpVar);
				generator.Emit(OpCodes.Ldarg_3);
				generator.Emit(OpCodes.Ldfld, tableField);
				generator.Emit(OpCodes.Ldfld, tableCountField);
				generator.Emit(OpCodes.Stfld, referredIDCountField);
			}
			else
			{
				//this.referredIDs = this.<SET>.<TABLE>.ids;
				
				FieldInfo tableSetField = typeof(ColumnPatcher).GetField(refer.TableSet);
				// Here the table is looked up on the type of the named ColumnPatcher field rather
				// than on tsType.
				FieldInfo tableField = tableSetField.FieldType.GetField(refer.Table);
				if (tableField == null)
				{
					throw new Exception(field.Name + " invalid [Refer] to " + refer.TableSet + "/" + refer.Table);
				}
				
				FieldInfo tableIDsField = tableField.FieldType.GetField("ids");
				
				// cpVar is pushed twice: once as the stfld target, and once to walk
				// cpVar.<SET>.<TABLE>.ids.
				generator.Emit(OpCodes.Ldloc, cpVar);
				generator.Emit(OpCodes.Ldloc, cpVar);
				generator.Emit(OpCodes.Ldfld, tableSetField);
				generator.Emit(OpCodes.Ldfld, tableField);
				generator.Emit(OpCodes.Ldfld, tableIDsField);
				generator.Emit(OpCodes.Stfld, referredIDsField);

				//this.referredIDCount = this.<SET>.<TABLE>.count;

				FieldInfo tableCountField = tableField.FieldType.GetField("count");

				generator.Emit(OpCodes.Ldloc, cpVar);
				generator.Emit(OpCodes.Ldloc, cpVar);
				generator.Emit(OpCodes.Ldfld, tableSetField);
				generator.Emit(OpCodes.Ldfld, tableField);
				generator.Emit(OpCodes.Ldfld, tableCountField);
				generator.Emit(OpCodes.Stfld, referredIDCountField);
			}

			//  size.bits = Utility.CalcUsedBits(this.referredIDCount);

			MethodInfo calcUsedBitsMethod = typeof(Utility).GetMethod(nameof(Utility.CalcUsedBits), BindingFlags.Public | BindingFlags.Static, null, new Type[]{ typeof(int) }, null);
			// Utility.CalcUsedBits runs inside the generated code, on the count that was just
			// stored. The width therefore follows the referenced table's count when that code
			// executes, not when it is generated.
			FieldInfo sizeBitsField = typeof(SizeAttribute).GetField(nameof(SizeAttribute.bits));
			generator.Emit(OpCodes.Ldloc, sizeVar);
			generator.Emit(OpCodes.Ldloc, cpVar);
			generator.Emit(OpCodes.Ldfld, referredIDCountField);
			generator.Emit(OpCodes.Call, calcUsedBitsMethod);
			generator.Emit(OpCodes.Stfld, sizeBitsField);
		}
		
		/// <summary>
		/// Emits a complete method body. It passes field of element argument 4 of argument 3's data
		/// array to ColumnPatcher.&lt;packerMethod&gt;(value) on argument 0, then returns. The
		/// table field's type must have a data array, and its first generic argument must be the
		/// element type.
		/// </summary>
		public static void GenerateTableComponentFieldDiffNoDelta(ILGenerator generator, FieldInfo tableField, FieldInfo field, string packerMethod)
		{
			//  PackData
			
			MethodInfo packerMethodInfo = typeof(ColumnPatcher).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{field.FieldType}, null);
			if (packerMethodInfo == null)
			{
				throw new Exception("ColumnPatcher." + packerMethod + "(" + field.FieldType.Name + ") not found");
			}
			
			FieldInfo tableContentField = tableField.FieldType.GetField("data");
			Type columnType = tableField.FieldType.GetGenericArguments()[0];

			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_3);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_S, (byte)4);
			// Ldelema yields the element's address, so the field is read through that address.
			// Whatever the packer returns is left for ret, so the generated method's return type
			// must match it.
			generator.Emit(OpCodes.Ldelema, columnType);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Call, packerMethodInfo);
			
			generator.Emit(OpCodes.Ret);
		}
		
		/// <summary>
		/// Emits a complete body that stores the result of ColumnPatcher.&lt;packerMethod&gt;() on
		/// argument 0 into field of element argument 4 of argument 3's data array. The element
		/// address is pushed first so it lies beneath the value for stfld.
		/// </summary>
		public static void GenerateTableComponentFieldApplyNoDelta(ILGenerator generator, FieldInfo tableField, FieldInfo field, string packerMethod)
		{
			//  UnpackData

			MethodInfo packerMethodInfo = typeof(ColumnPatcher).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{}, null);
			if (packerMethodInfo == null)
			{
				throw new Exception("ColumnPatcher." + packerMethod + "() not found");
			}
			
			FieldInfo tableContentField = tableField.FieldType.GetField("data");
			Type columnType = tableField.FieldType.GetGenericArguments()[0];

			generator.DefineLabel();

			generator.Emit(OpCodes.Ldarg_3);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_S, (byte)4);
			generator.Emit(OpCodes.Ldelema, columnType);
			
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Call, packerMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
			
			generator.Emit(OpCodes.Ret);
		}
		
		/// <summary>
		/// Emits a body that writes field of element argument 4 of argument 3's data, either alone
		/// or against a baseline. When argument 2 is -1 there is no baseline, and the one-value
		/// overload is called. Otherwise the two-value overload gets field from element argument 2
		/// of argument 1's data first and the current value second. For example, argument 2 = 5
		/// pairs argument1.data[5].field with argument3.data[argument 4].field. Both overloads must
		/// exist.
		/// </summary>
		public static void GenerateTableComponentFieldDiff(ILGenerator generator, FieldInfo tableField, Type fieldType, FieldInfo field, string packerMethod)
		{
			//  diff

			MethodInfo packerMethodInfo = typeof(ColumnPatcher).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{fieldType}, null);
			if (packerMethodInfo == null)
			{
				throw new Exception("ColumnPatcher." + packerMethod + "(" + fieldType.Name + ") not found");
			}

			MethodInfo packerDeltaMethodInfo = typeof(ColumnPatcher).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{fieldType, fieldType}, null);
			if (packerDeltaMethodInfo == null)
			{
				throw new Exception("ColumnPatcher." + packerMethod + "(" + fieldType.Name + "," + fieldType.Name + ") not found");
			}

			FieldInfo tableContentField = tableField.FieldType.GetField("data");
			Type columnType = tableField.FieldType.GetGenericArguments()[0];
			
			Label lcontinue = generator.DefineLabel();

			// The patcher in argument 0 is pushed before the branch so both paths call on it.
			// bne.un.s jumps to the baseline path whenever argument 2 is not -1.
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_2);
			generator.Emit(OpCodes.Ldc_I4_M1);
			generator.Emit(OpCodes.Bne_Un_S, lcontinue);
			
			generator.Emit(OpCodes.Ldarg_3);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_S, (byte)4);
			generator.Emit(OpCodes.Ldelema, columnType);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Call, packerMethodInfo);
			generator.Emit(OpCodes.Ret);
			
			generator.MarkLabel(lcontinue);
			// The baseline value is pushed before the current value, matching the two parameters
			// of packerDeltaMethodInfo in that order.
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_2);
			generator.Emit(OpCodes.Ldelema, columnType);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Ldarg_3);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_S, (byte)4);
			generator.Emit(OpCodes.Ldelema, columnType);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Call, packerDeltaMethodInfo);
			generator.Emit(OpCodes.Ret);
		}
		
		/// <summary>
		/// Convenience overload that uses the field's declared type to pick the ColumnPatcher
		/// overloads.
		/// </summary>
		public static void GenerateTableComponentFieldDiff(ILGenerator generator, FieldInfo tableField, FieldInfo field, string packerMethod)
		{
			//  diff

			GenerateTableComponentFieldDiff(generator, tableField, field.FieldType, field, packerMethod);
		}
						
		/// <summary>
		/// Emits a body that sets field of element argument 4 in argument 3's data. When argument 2
		/// is -1, it stores the result of the no-argument overload. Otherwise it passes the
		/// baseline field from element argument 2 of argument 1's data to the one-argument overload
		/// and stores what that returns.
		/// </summary>
		public static void GenerateTableComponentFieldApply(ILGenerator generator, FieldInfo tableField, Type fieldType, FieldInfo field, string packerMethod)
		{
			//  apply

			MethodInfo packerMethodInfo = typeof(ColumnPatcher).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{}, null);
			if (packerMethodInfo == null)
			{
				throw new Exception("ColumnPatcher." + packerMethod + "() not found");
			}
			
			MethodInfo packerDeltaMethodInfo = typeof(ColumnPatcher).GetMethod(packerMethod, BindingFlags.Public | BindingFlags.Instance, null, new Type[]{fieldType}, null);
			if (packerDeltaMethodInfo == null)
			{
				throw new Exception("ColumnPatcher." + packerMethod + "(" + fieldType.Name + ") not found");
			}

			FieldInfo tableContentField = tableField.FieldType.GetField("data");
			Type columnType = tableField.FieldType.GetGenericArguments()[0];
			
			Label lcontinue = generator.DefineLabel();

			// The element address and the patcher are pushed before the branch. Both paths then
			// reach their call and stfld with the same stack: the address beneath the patcher.
			generator.Emit(OpCodes.Ldarg_3);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_S, (byte)4);
			generator.Emit(OpCodes.Ldelema, columnType);
			generator.Emit(OpCodes.Ldarg_0);
			generator.Emit(OpCodes.Ldarg_2);
			generator.Emit(OpCodes.Ldc_I4_M1);
			generator.Emit(OpCodes.Bne_Un_S, lcontinue);
			
			generator.Emit(OpCodes.Call, packerMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
			generator.Emit(OpCodes.Ret);
			
			// At this label the address and patcher from before the branch are still on the stack;
			// the baseline value is pushed on top as the call's argument.
			generator.MarkLabel(lcontinue);
			generator.Emit(OpCodes.Ldarg_1);
			generator.Emit(OpCodes.Ldfld, tableContentField);
			generator.Emit(OpCodes.Ldarg_2);
			generator.Emit(OpCodes.Ldelema, columnType);
			generator.Emit(OpCodes.Ldfld, field);
			generator.Emit(OpCodes.Call, packerDeltaMethodInfo);
			generator.Emit(OpCodes.Stfld, field);
			generator.Emit(OpCodes.Ret);
		}
		
		/// <summary>
		/// Same convenience as the Diff overload: fieldType is the field's declared type.
		/// </summary>
		public static void GenerateTableComponentFieldApply(ILGenerator generator, FieldInfo tableField, FieldInfo field, string packerMethod)
		{
			//  apply

			GenerateTableComponentFieldApply(generator, tableField, field.FieldType, field, packerMethod);
		}
	}
}
