/*
 * Keeps one TypePacker per field type in a shared dictionary. The static constructor registers the
 * integer types, DateTime, bool, string, float, Vector2, Vector3 and Quaternion, and FindPacker
 * adds enum packers the first time they are requested. Each record bundles delegates that emit IL
 * through DataPackerAssembler for bit packing and for the table column diff and apply steps. It
 * also holds a pair of text converters used by the JSON and editor paths. Types registered with
 * delta use GenerateTableComponentFieldDiff/Apply and the rest use the NoDelta variants; for
 * float-based types a null size selects the Full method names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using BEPUutilities;

namespace Common
{
	// реестр упаковщиков полей компонентов: по типу поля даёт IL для BitPacker и ColumnPatcher и текстовый вид для редактора
	public static class DataPacker
	{
		/// <summary>
		/// The size argument these delegates receive may be null, which the float and vector
		/// delegates turn into the Full column methods or the (1, 8, 23) default.
		/// </summary>
		public class TypePacker
		{
			/// <summary>
			/// Size registered for the type, e.g. 1 bit for bool, 32 for int, (1, 8, 23) for float
			/// and vectors, and the largest value's bit count for enums.
			/// </summary>
			public SizeAttribute defaultSize;
			public Action<ILGenerator, FieldInfo, SizeAttribute> MakePackerCode;
			public Action<ILGenerator, FieldInfo, SizeAttribute> MakeUnpackerCode;
			// (generator, table field, component field, size)
			public Action<ILGenerator, FieldInfo, FieldInfo, SizeAttribute> GenerateTableComponentDiff;
			public Action<ILGenerator, FieldInfo, FieldInfo, SizeAttribute> GenerateTableComponentApply;
			/// <summary>
			/// Only the float and vector packers set this; every other packer leaves it null.
			/// </summary>
			public Action<ILGenerator, LocalBuilder, FieldInfo, SizeAttribute> MakeTableColumnSizeInitialiser;
			public Func<object, string> toJSON;
			/// <summary>
			/// Receives the target field type, which the integer packers pass to Convert.ChangeType
			/// and enum packers to Enum.Parse.
			/// </summary>
			public Func<Type, string, object> parse;

			public void PackJSON(ES.IComponent row, FieldInfo field, StringBuilder sb)
			{
				sb.Append(toJSON(field.GetValue(row)));
			}

			// пишет в упакованный (boxed) компонент
			public void UnpackJSON2(ES.IComponent row, FieldInfo field, string value)
			{
				// Surrounding whitespace is trimmed, and text wrapped in double quotes loses them
				// and has its inside unescaped; unquoted text such as 42 reaches parse unchanged.
				value = value.Trim();
				if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
					value = Regex.Unescape(value.Substring(1, value.Length - 2));
				// Because row is typed as the interface, a struct component arrives boxed and
				// SetValue writes into that box.
				field.SetValue(row, parse(field.FieldType, value));
			}

			public void ApplyEditorUpdate(ES.IComponent row, FieldInfo field, string value)
			{
				// Unlike UnpackJSON2, the value is neither trimmed nor unquoted, so it must
				// already be in the form parse accepts.
				field.SetValue(row, parse(field.FieldType, value));
			}
		}

		/// <summary>
		/// Names of the three SizeAttribute parts for float-based types, passed to the column size
		/// initialiser together with the size.
		/// </summary>
		static readonly string[] singleSizeFields = { "sign", "exponent", "bits" };
		static readonly Dictionary<Type, TypePacker> packers = new Dictionary<Type, TypePacker>();

		static DataPacker()
		{
			// Byte and DateTime columns are written without delta; the 32- and 64-bit signed and
			// unsigned types use delta.
			Integer<byte>(8, "Byte", "PackByte", "UnpackByte", false);
			Integer<int>(32, "SInt32", "PackSInt32", "UnpackSInt32", true);
			Integer<uint>(32, "UInt32", "PackUInt32", "UnpackUInt32", true);
			Integer<long>(64, "SInt64", "PackSInt64", "UnpackSInt64", true);
			Integer<ulong>(64, "UInt64", "PackUInt64", "UnpackUInt64", true);
			Integer<DateTime>(64, "DateTime", "PackDateTime", "UnpackDateTime", false);
			// DateTime text replaces the generic Convert conversion with the quoted round-trip "o"
			// form, and parsing with RoundtripKind keeps the Kind it was written with.
			packers[typeof(DateTime)].toJSON = v => "\"" + ((DateTime)v).ToString("o", CultureInfo.InvariantCulture) + "\"";
			packers[typeof(DateTime)].parse = (t, s) => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

			// Bool takes one bit, ignores the size argument and is diffed without delta.
			packers[typeof(bool)] = new TypePacker
			{
				defaultSize = new SizeAttribute(1),
				MakePackerCode = (g, f, s) => DataPackerAssembler.GeneratePackBoolCode(g, f),
				MakeUnpackerCode = (g, f, s) => DataPackerAssembler.GenerateUnpackBoolCode(g, f),
				GenerateTableComponentDiff = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiffNoDelta(g, tf, f, "PackBool"),
				GenerateTableComponentApply = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApplyNoDelta(g, tf, f, "UnpackBool"),
				toJSON = v => (bool)v ? "true" : "false",
				parse = (t, s) => bool.Parse(s),
			};

			// The string JSON form is quoted and escaped by PrepareString, and parse returns the
			// text as is.
			packers[typeof(string)] = new TypePacker
			{
				defaultSize = new SizeAttribute(BitPacker.DefaultStringBits),
				MakePackerCode = DataPackerAssembler.GeneratePackStringCode,
				MakeUnpackerCode = DataPackerAssembler.GenerateUnpackStringCode,
				GenerateTableComponentDiff = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiffNoDelta(g, tf, f, "PackString"),
				GenerateTableComponentApply = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApplyNoDelta(g, tf, f, "UnpackString"),
				toJSON = v => PrepareString((string)v),
				parse = (t, s) => s,
			};

			// Column methods switch on a null size: null selects PackSingleFull/UnpackSingleFull,
			// and any given size selects PackSingle/UnpackSingle.
			packers[typeof(float)] = new TypePacker
			{
				defaultSize = new SizeAttribute(1, 8, 23),
				MakePackerCode = (g, f, s) => DataPackerAssembler.GeneratePackSingleCode(g, f, s, "PackSingle"),
				MakeUnpackerCode = (g, f, s) => DataPackerAssembler.GenerateUnpackSingleCode(g, f, s, "UnpackSingle"),
				GenerateTableComponentDiff = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiff(g, tf, f, s == null ? "PackSingleFull" : "PackSingle"),
				GenerateTableComponentApply = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApply(g, tf, f, s == null ? "UnpackSingleFull" : "UnpackSingle"),
				MakeTableColumnSizeInitialiser = (g, v, f, s) => DataPackerAssembler.MakeTableColumnSizeInitialiser(g, v, s ?? new SizeAttribute(1, 8, 23), singleSizeFields),
				toJSON = v => ((float)v).ToString("R", CultureInfo.InvariantCulture),
				parse = (t, s) => float.Parse(s, CultureInfo.InvariantCulture),
			};

			// Split and join list components in X, Y, Z, W order; Vector2 is the only vector type
			// without delta.
			Vector<Vector2>("Vector2", false, v => new[] { v.X, v.Y }, a => new Vector2(a[0], a[1]));
			Vector<Vector3>("Vector3", true, v => new[] { v.X, v.Y, v.Z }, a => new Vector3(a[0], a[1], a[2]));
			Vector<Quaternion>("Quaternion", true, v => new[] { v.X, v.Y, v.Z, v.W }, a => new Quaternion(a[0], a[1], a[2], a[3]));
		}

		/// <summary>
		/// Bit packer method names are built from name, e.g. "SInt32" gives PackSInt32 and
		/// UnpackSInt32, while the column methods are passed in separately; text goes through
		/// invariant-culture Convert in both directions.
		/// </summary>
		static void Integer<T>(int bits, string name, string columnPack, string columnUnpack, bool delta)
		{
			packers[typeof(T)] = new TypePacker
			{
				defaultSize = new SizeAttribute(bits),
				MakePackerCode = (g, f, s) => DataPackerAssembler.GeneratePackCode(g, f, s, "Pack" + name),
				MakeUnpackerCode = (g, f, s) => DataPackerAssembler.GenerateUnpackCode(g, f, s, "Unpack" + name),
				GenerateTableComponentDiff = delta
					? (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiff(g, tf, f, columnPack)
					: (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiffNoDelta(g, tf, f, columnPack),
				GenerateTableComponentApply = delta
					? (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApply(g, tf, f, columnUnpack)
					: (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApplyNoDelta(g, tf, f, columnUnpack),
				toJSON = v => Convert.ToString(v, CultureInfo.InvariantCulture),
				parse = (t, s) => Convert.ChangeType(s, t, CultureInfo.InvariantCulture),
			};
		}

		// векторы пишутся в JSON как [x,y,z]; Vector2 у ColumnPatcher без дельты
		static void Vector<T>(string name, bool delta, Func<T, float[]> split, Func<float[], T> join)
		{
			// Column method names get Full appended when the size is null, e.g. Vector3 with no
			// size uses PackVector3Full. JSON is the round-trip components in brackets, so
			// Vector3(1, 2, 3) becomes [1,2,3]; parse strips the brackets and splits on commas, so
			// the count must match what join indexes.
			packers[typeof(T)] = new TypePacker
			{
				defaultSize = new SizeAttribute(1, 8, 23),
				MakePackerCode = (g, f, s) => DataPackerAssembler.GeneratePackCustomSingleCode<T>(g, f, s, "Pack" + name),
				MakeUnpackerCode = (g, f, s) => DataPackerAssembler.GenerateUnpackCustomSingleCode(g, f, s, "Unpack" + name),
				GenerateTableComponentDiff = delta
					? (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiff(g, tf, f, "Pack" + name + (s == null ? "Full" : ""))
					: (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiffNoDelta(g, tf, f, "Pack" + name + (s == null ? "Full" : "")),
				GenerateTableComponentApply = delta
					? (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApply(g, tf, f, "Unpack" + name + (s == null ? "Full" : ""))
					: (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApplyNoDelta(g, tf, f, "Unpack" + name + (s == null ? "Full" : "")),
				MakeTableColumnSizeInitialiser = (g, v, f, s) => DataPackerAssembler.MakeTableColumnSizeInitialiser(g, v, s ?? new SizeAttribute(1, 8, 23), singleSizeFields),
				toJSON = v => "[" + string.Join(",", split((T)v).Select(x => x.ToString("R", CultureInfo.InvariantCulture))) + "]",
				parse = (t, s) => join(s.Trim('[', ']').Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray()),
			};
		}

		// перечисления пакуются как UInt32 столькими битами, сколько занимает наибольшее значение
		static TypePacker EnumPacker(Type type)
		{
			// Values are compared as unsigned, so an enum with values 0, 2 and 5 is sized from 5.
			ulong max = 0;
			foreach (object v in System.Enum.GetValues(type))
				max = Math.Max(max, Convert.ToUInt64(v, CultureInfo.InvariantCulture));

			// The bit generators read s.bits directly, while the column steps move the value as
			// uint through the UInt32 methods; Enum.Parse accepts either a name or a number.
			return new TypePacker
			{
				defaultSize = new SizeAttribute(Utility.CalcUsedBits(max)),
				MakePackerCode = (g, f, s) => DataPackerAssembler.GeneratePackEnumCode(g, f, s.bits),
				MakeUnpackerCode = (g, f, s) => DataPackerAssembler.GenerateUnpackEnumCode(g, f, s.bits),
				GenerateTableComponentDiff = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldDiff(g, tf, typeof(uint), f, "PackUInt32"),
				GenerateTableComponentApply = (g, tf, f, s) => DataPackerAssembler.GenerateTableComponentFieldApply(g, tf, typeof(uint), f, "UnpackUInt32"),
				toJSON = v => Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
				parse = (t, s) => System.Enum.Parse(t, s),
			};
		}

		/// <summary>
		/// Returns the registered packer, builds and caches one the first time an enum type is
		/// requested, and returns null for any other unregistered type.
		/// </summary>
		public static TypePacker FindPacker(Type fieldType)
		{
			lock (packers)
			{
				TypePacker packer;
				if (!packers.TryGetValue(fieldType, out packer) && fieldType.IsEnum)
				{
					packer = EnumPacker(fieldType);
					packers[fieldType] = packer;
				}
				return packer;
			}
		}

		// строка как значение JSON: в кавычках и с экранированием
		public static string PrepareString(string s)
		{
			return "\"" + Utility.CleanForJSON(s) + "\"";
		}
	}
}
