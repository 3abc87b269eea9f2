/*
 * Builds, once per type C, a dynamic method that compares two C values field by field and returns
 * false at the first difference. It looks at public instance fields not marked DontPack. Primitive
 * and enum fields are compared directly. Struct fields are compared member by member, and strings
 * with ==. Any other non-pointer field uses object.Equals(object, object). Init must run before
 * equals is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Common
{
	public static class ComponentComparer<C>
	{
		/// <summary>
		/// Null until Init runs.
		/// </summary>
		public static ComparerDelegate equals;

		public static IEnumerable<FieldInfo> GetFields()
		{
			return typeof(C).GetFields(BindingFlags.Public|BindingFlags.Instance)
				.Where(fld => !fld.GetCustomAttributes(typeof(DontPackAttribute), false).Any());
		}

		public static void GenerateStructComparer(ILGenerator generator, Label notEqual, LocalBuilder v1, LocalBuilder v2, IEnumerable<FieldInfo> fields)
		{
			foreach(FieldInfo field in fields)
			{
    			generator.Emit(OpCodes.Ldloc, v1);
    			generator.Emit(OpCodes.Ldfld, field);
    			generator.Emit(OpCodes.Ldloc, v2);
    			generator.Emit(OpCodes.Ldfld, field);

    			// Bne_Un treats unordered floats as unequal, so a NaN member makes the two values
    			// differ.
    			if (field.FieldType.IsPrimitive || field.FieldType.IsEnum)
    			{
				generator.Emit(OpCodes.Bne_Un, notEqual);
    			}
    			else
    			{
    				// Only primitive and enum members are supported here, so Init throws if a
    				// nested struct has any other kind. This method receives all public fields of
    				// the nested struct, including DontPack ones.
    				throw new NotImplementedException();
    			}
			}
		}

		private static ComparerDelegate CreateComparer()
		{
			// Both parameters are byref C, so struct values are compared in place without copying
			// them in.
			DynamicMethod packer = new DynamicMethod("Compare." + typeof(C).Name, typeof(bool), 
				new Type[] { typeof(C).MakeByRefType(), typeof(C).MakeByRefType() },
				Assembly.GetExecutingAssembly().ManifestModule, true);            
			ILGenerator generator = packer.GetILGenerator();
			Label notEqual = generator.DefineLabel();

			foreach(var field in GetFields())
			{
    			if (field.FieldType.IsPrimitive || field.FieldType.IsEnum)
    			{
					generator.Emit(OpCodes.Ldarg_0);
					generator.Emit(OpCodes.Ldfld, field);
					generator.Emit(OpCodes.Ldarg_1);
					generator.Emit(OpCodes.Ldfld, field);
					generator.Emit(OpCodes.Bne_Un, notEqual);
    			}
    			else if (field.FieldType.IsValueType)
    			{
					generator.Emit(OpCodes.Ldarg_0);
					generator.Emit(OpCodes.Ldfld, field);
					generator.Emit(OpCodes.Ldarg_1);
					generator.Emit(OpCodes.Ldfld, field);

					LocalBuilder v1 = generator.DeclareLocal(field.FieldType);
					// The first Stloc pops the top of the stack, so v1 receives c2's field and v2
					// receives c1's; for equality the swap does not matter.
					generator.Emit(OpCodes.Stloc, v1);
					LocalBuilder v2 = generator.DeclareLocal(field.FieldType);
					generator.Emit(OpCodes.Stloc, v2);

					GenerateStructComparer(generator, notEqual, v1, v2, field.FieldType.GetFields(BindingFlags.Public | BindingFlags.Instance));
    			}
    			else if (field.FieldType == typeof(string))
    			{
					generator.Emit(OpCodes.Ldarg_0);
					generator.Emit(OpCodes.Ldfld, field);
					generator.Emit(OpCodes.Ldarg_1);
					generator.Emit(OpCodes.Ldfld, field);
					var method = field.FieldType.GetMethod("op_Equality");
					generator.Emit(OpCodes.Call, method);
					generator.Emit(OpCodes.Brfalse, notEqual);
    			}
    			else if (!field.FieldType.IsPointer)
    			{
					generator.Emit(OpCodes.Ldarg_0);
					generator.Emit(OpCodes.Ldfld, field);
					generator.Emit(OpCodes.Ldarg_1);
					generator.Emit(OpCodes.Ldfld, field);
					// The static Equals treats two nulls as equal and one null as unequal;
					// otherwise it calls the instance Equals. Pointer fields are skipped entirely.
					var method = typeof(object).GetMethod("Equals", new Type[] { typeof(object), typeof(object) });
					generator.Emit(OpCodes.Call, method);
					generator.Emit(OpCodes.Brfalse, notEqual);
    			}
			}

			// Falling through every check returns true; each failed check jumps to notEqual, which
			// returns false.
			generator.Emit(OpCodes.Ldc_I4_1);
			generator.Emit(OpCodes.Ret);
			generator.MarkLabel(notEqual);
			generator.Emit(OpCodes.Ldc_I4_0);
			generator.Emit(OpCodes.Ret);

			return (ComparerDelegate)packer.CreateDelegate(typeof(ComparerDelegate));
		}

		public static void Init()
		{
			if (equals == null)
			{
				equals = CreateComparer();
			}
		}

		public delegate bool ComparerDelegate(ref C c1, ref C c2);
	}
}
