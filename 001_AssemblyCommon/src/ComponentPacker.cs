/*
 * Holds per-type delegates that pack and unpack the public fields of C that lack DontPack, ordered
 * by name. Init emits them as dynamic methods built from DataPacker type packers. If no delegate
 * is set, each Pack/Unpack method instead binds DoCPack/DoCUnpack from the ILGenerated type in
 * CommonGameGeneratedAssembly on first use. Classes use the by-value delegates and structs use the
 * ref ones, so unpacking a struct writes into the caller's variable rather than a copy.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Common
{
	public static class ComponentPacker<C>
	{
		public delegate void PackActionDelegate(C c, BitPacker packer);
		public delegate void PackActionDelegateRef(ref C c, BitPacker packer);
		/// <summary>
		/// The by-value pair is set by Init only for classes, and the ref pair only for value
		/// types.
		/// </summary>
		public static PackActionDelegate packAction;
		public static PackActionDelegateRef packActionRef;
		public static PackActionDelegate unpackAction;
		public static PackActionDelegateRef unpackActionRef;

		public static void PackComponentData(C c, BitPacker packer)
		{
			// Binds lazily on first call. If Init was not run and the generated assembly cannot be
			// found, packAction stays null and the call throws NullReferenceException.
			if (packAction == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null)
			{
				var method = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCPack", new Type[] { typeof(C), typeof(BitPacker) });
				packAction = (PackActionDelegate)Delegate.CreateDelegate(typeof(PackActionDelegate), method);
			}
			packAction(c, packer);
		}

		public static void PackComponentData(ref C c, BitPacker packer)
		{
			if (packActionRef == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null)
			{
				// MakeByRefType selects the DoCPack overload taking ref C, which matches
				// PackActionDelegateRef.
				var method = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCPack", new Type[] { typeof(C).MakeByRefType(), typeof(BitPacker) });
				packActionRef = (PackActionDelegateRef)Delegate.CreateDelegate(typeof(PackActionDelegateRef), method);
			}
			packActionRef(ref c, packer);
		}

		public static void UnpackComponentData(C c, BitPacker packer)
		{
			if (unpackAction == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null)
			{
				var method = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCUnpack", new Type[] { typeof(C), typeof(BitPacker) });
				unpackAction = (PackActionDelegate)Delegate.CreateDelegate(typeof(PackActionDelegate), method);
			}
			unpackAction(c, packer);
		}

		public static void UnpackComponentData(ref C c, BitPacker packer)
		{
			if (unpackActionRef == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null)
			{
				var method = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCUnpack", new Type[] { typeof(C).MakeByRefType(), typeof(BitPacker) });
				unpackActionRef = (PackActionDelegateRef)Delegate.CreateDelegate(typeof(PackActionDelegateRef), method);
			}
			unpackActionRef(ref c, packer);
		}

		private static IOrderedEnumerable<FieldInfo> GetFields()
		{
			// Sorting by name gives the same field order on both sides, whatever order reflection
			// returns; renaming a field can change the wire layout.
			return typeof(C).GetFields(BindingFlags.Public|BindingFlags.Instance)
				.Where(fld => !fld.GetCustomAttributes(typeof(DontPackAttribute), false).Any()).OrderBy(fld => fld.Name);
		}

		static Delegate CreatePackAction<P>(string name, 
			Type[] args,
			Action<ILGenerator, DataPacker.TypePacker, FieldInfo, SizeAttribute> generate)
		{
			// A null return type makes the method void; the module and the true flag let the
			// emitted code sit in this assembly's module and skip visibility checks.
			DynamicMethod packer = new DynamicMethod(name + "." + typeof(C).Name, (Type)null, args,
				Assembly.GetExecutingAssembly().ManifestModule, true);
			ILGenerator generator = packer.GetILGenerator();

			foreach(FieldInfo field in GetFields())
			{
				// Fields whose type has no DataPacker packer are left out, so they are never sent.
				var typePacker = DataPacker.FindPacker(field.FieldType);

				if (typePacker != null)
				{
					// A SizeAttribute on the field overrides the bit size; without one, the type
					// packer's defaultSize is used.
					var size = (SizeAttribute)field.GetCustomAttributes(typeof(SizeAttribute), false).FirstOrDefault() ?? typePacker.defaultSize;

					generate(generator, typePacker, field, size);
				}
			}

			// Each field's code only reads or writes through the packer, so a single Ret ends the
			// method.
			generator.Emit(OpCodes.Ret);

			return packer.CreateDelegate(typeof(P));
		}

		public static void Init()
		{
			// IsClass picks the delegate pair: reference types by value, value types by ref.
			if (typeof(C).IsClass)
			{
				if (packAction == null)
				{
					packAction = (PackActionDelegate)CreatePackAction<PackActionDelegate>("Pack", new Type[] { typeof(C), typeof(BitPacker) }, 
						(generator, typePacker, field, size) => typePacker.MakePackerCode(generator, field, size));
				}

				if (unpackAction == null)
				{
					unpackAction = (PackActionDelegate)CreatePackAction<PackActionDelegate>("Unpack", new Type[] { typeof(C), typeof(BitPacker) }, 
						(generator, typePacker, field, size) => typePacker.MakeUnpackerCode(generator, field, size));
				}
			}
			else
			{
				if (packActionRef == null)
				{
					packActionRef = (PackActionDelegateRef)CreatePackAction<PackActionDelegateRef>("Pack", new Type[] { typeof(C).MakeByRefType(), typeof(BitPacker) },
						(generator, typePacker, field, size) => typePacker.MakePackerCode(generator, field, size));
				}

				if (unpackActionRef == null)
				{
					unpackActionRef = (PackActionDelegateRef)CreatePackAction<PackActionDelegateRef>("Unpack", new Type[] { typeof(C).MakeByRefType(), typeof(BitPacker) },
						(generator, typePacker, field, size) => typePacker.MakeUnpackerCode(generator, field, size));
				}
			}
		}
	}
}
