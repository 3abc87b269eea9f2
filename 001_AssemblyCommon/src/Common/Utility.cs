/*
 * Static helpers: XML serialization to and from bytes or streams, float interpolation and angle
 * wrapping, integer bit tricks, a deterministic text listing of a type's public fields and
 * attributes, a table-driven CRC-32, and string cleanup for UTF-8 length, JSON escaping and file
 * names. The only shared state is the CRC table, built on the first checksum call. The byte and
 * stream overloads mirror each other and pass extraTypes to XmlSerializer for types it cannot
 * infer from T.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Common
{
	public static class Utility
	{
		public static byte[] SerializeCustomObject<T> (T customObject, Type[] extraTypes)
		{
			byte[] bytesArray = null;
			MemoryStream memoryStream;
			XmlSerializer xmlSerializer;
			Encoding encode;
			XmlWriter writer;

			// CloseOutput is false so disposing the writer leaves the memory stream to its own
			// using block; output is indented UTF-8 and keeps the XML declaration.
			using (memoryStream = new MemoryStream ()) {
				xmlSerializer = new XmlSerializer (typeof(T), extraTypes);
				encode = Encoding.GetEncoding ("utf-8");
				using (writer = XmlWriter.Create (memoryStream, new XmlWriterSettings () {
					CloseOutput = false,
					Encoding = encode,
					OmitXmlDeclaration = false,
					Indent = true
				})) {
					xmlSerializer.Serialize (writer, customObject);
					bytesArray = memoryStream.ToArray ();
				}
			}
			return bytesArray;
		}

		public static void SerializeCustomObject<T> (T customObject, Type[] extraTypes, Stream streamToWrite)
		{
			// Buffers the whole document through the byte overload, then writes it at the stream's
			// current position without flushing or closing the stream.
			var bytes = SerializeCustomObject (customObject, extraTypes);
			streamToWrite.Write (bytes, 0, bytes.Length);
		}

		public static T DeserializeCustomObject<T> (byte[] bytesArray, Type[] extraTypes)
		{
			T customObject;
			MemoryStream memoryStream;
			XmlSerializer xmlSerializer;
			XmlReader reader;

			using (memoryStream = new MemoryStream (bytesArray)) {
				xmlSerializer = new XmlSerializer (typeof(T), extraTypes);
				using (reader = XmlReader.Create (memoryStream, new XmlReaderSettings ())) {
					customObject = (T)xmlSerializer.Deserialize (reader);
				}
			}
			return customObject;
		}

		public static T DeserializeCustomObject<T> (Stream streamToRead, Type[] extraTypes)
		{
			XmlSerializer serializer = new XmlSerializer (typeof(T), extraTypes);
			// Default reader settings leave CloseInput false, so disposing the reader keeps the
			// caller's stream open.
			using (XmlReader reader = XmlReader.Create (streamToRead, new XmlReaderSettings ())) {
				return (T)serializer.Deserialize (reader);
			}
		}

		/// <summary>
		/// Calculates value between 0 and 1 if value inside of 'from' to 'to' range. E.g. input '75', 'from' = '50', 'to' = '100', then output is '0.5'
		/// </summary>
		/// <returns>The lerp.</returns>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="value">Value.</param>
		public static float InverseLerp (float from, float to, float value)
		{
			// Ascending range: values outside clamp to 0 or 1, inside map linearly, e.g. from 50,
			// to 100, value 75 gives 25 / 50 = 0.5.
			if (from < to) {
				if (value < from)
					return 0;
				if (value > to)
					return 1.0f;
				value -= from;
				value /= to - from;
				return value;
			} else {
				// Here from >= to, so this catches equal bounds and returns 0 instead of dividing
				// by zero.
				if (from <= to)
					return 0;
				if (value < to)
					return 1.0f;
				if (value > from)
					return 0;
				// Descending range measured from 'from': from 100, to 50, value 60 gives 1 - 10 /
				// 50 = 0.8.
				return (1.0f - ((value - to) / (from - to)));
			}
		}

		public static float Clamp01 (float value)
		{
			// NaN fails both comparisons and is returned unchanged.
			if (value < 0.0f)
				return 0.0f; 
			if (value > 1.0f)
				return 1.0f;
			return value;
		}

		public static float Lerp (float from, float to, float t)
		{
			// t is clamped first, so Lerp(10, 20, 1.5) gives 20 rather than 25.
			return from + (to - from) * Clamp01 (t);
		}

		public static float TruncateAngle (float a)
		{
			// Adds or subtracts whole turns, one loop pass each, until a is in [0, 360): -30 gives
			// 330, 720 gives 0.
			while (a < 0) {
				a += 360;
			}
			while (a >= 360) {
				a -= 360;
			}
			return a;
		}

		static int[] multiplyDeBruijnBitPosition = {
			0, 9, 1, 10, 13, 21, 2, 29, 11, 14, 16, 18, 22, 25, 3, 30,
			8, 12, 20, 28, 15, 17, 24, 7, 19, 27, 23, 6, 26, 5, 4, 31
		};

		/// <summary>
		/// Returns the number of bits up to and including the highest set bit, e.g. 5 (101) gives
		/// 3; 0 also gives 1, because its product indexes entry 0.
		/// </summary>
		public static int CalcUsedBits (uint v)
		{	
			/* first round up to one less than a power of 2 */ 
			v |= v >> 1;
			v |= v >> 2;
			v |= v >> 4;
			v |= v >> 8;
			v |= v >> 16;

			// The top five bits of the product index the table to find the highest set bit's
			// position; the return adds one.
			int index = multiplyDeBruijnBitPosition [(v * 0x07C4ACDDU) >> 27];

			return index + 1;
		}

		public static int CalcUsedBits (int v)
		{
			// Reinterprets the bits, so any negative int has bit 31 set and gives 32.
			return CalcUsedBits ((uint)v);
		}

		public static int CalcUsedBits (ulong x)
		{
			// Uses the high word when non-zero and adds 32: 2^40 has high word 256, which gives 9,
			// so 41.
			if (x >> 32 == 0) {
				return CalcUsedBits ((uint)(x & 0xffffffff));
			} else {
				return 32 + CalcUsedBits ((uint)(x >> 32));
			}
		}

		/// <summary>
		/// Sums bits in 2-bit, then 4-bit, then byte fields, then folds the bytes; the masks drop
		/// sign bits copied by the shifts, so -1 gives 32, and 0x3F keeps the six bits a count up
		/// to 32 needs.
		/// </summary>
		public static int CountBits (int i)
		{
			// HD, Figure 5-2
			i = i - ((i >> 1) & 0x55555555);
			i = (i & 0x33333333) + ((i >> 2) & 0x33333333);
			i = (i + (i >> 4)) & 0x0F0F0F0F;
			i = i + (i >> 8);
			i = i + (i >> 16);
			return i & 0x3F;
		}

		/// <summary>
		/// Keeps only the run of trailing one bits, then adds 1, giving the lowest clear bit: 11
		/// (1011) becomes 3, then 4; 6 becomes 0, then 1; -1 gives 0.
		/// </summary>
		public static int FirstMask (int i)
		{
			i = i & ((i << 16) | 0xffff);
			i = i & ((i << 8) | 0xff);
			i = i & ((i << 4) | 0xf);
			i = i & ((i << 2) | 0x3);
			i = i & ((i << 1) | 0x1);
			i = i + 1;
			return i;
		}

		//helpers used in generation of type strings
		public static void GenerateTypeString (System.Type type, StringBuilder buffer)
		{
			// Sorting fields, attributes and nested types by name keeps the text independent of
			// reflection's listing order.
			foreach (var fieldInfo in type.GetFields().OrderBy(fld=>fld.Name)) {
				//print to specified buffer
				//every field type and name
				buffer.Append (fieldInfo.FieldType.Name + " " + fieldInfo.Name);
				//if constant - print it's value
				if (fieldInfo.IsLiteral) {
					buffer.Append ("=" + fieldInfo.GetValue (null).ToString ());
				}
				//print attributes names and the values of their fields
				foreach (var attr in fieldInfo.GetCustomAttributes(true).OrderBy(atr=>atr.GetType().Name)) {
					buffer.Append (" [");
					buffer.Append (attr.GetType ().Name);
					foreach (var attrField in attr.GetType ().GetFields().OrderBy(fld=>fld.Name)) {
						// Attribute field values are appended back to back with no separator.
						buffer.Append (attrField.GetValue (attr).ToString ());
					}
					buffer.Append ("]");
				}
				buffer.Append ("\n");
			}

			//recur into nested types, if present
			//works via all deepness layers
			foreach (var nestedType in type.GetNestedTypes().OrderBy(fld=>fld.Name)) {
				GenerateTypeString (nestedType, buffer);
			}
		}

		/// <summary>
		/// Filled on the first ComputeCrc32Hash call and reused afterwards.
		/// </summary>
		static uint[] crc32Table = null;
		static void BuildCrc32Table ()
		{
			uint temp;
			crc32Table = new uint[256];
			for (uint i = 0; i < 256; i++) {
				temp = i;
				for (int j = 0; j < 8; j++)
					temp = ((temp & 1) == 1) ? (temp >> 1) ^ 0xEDB88320 : (temp >> 1);
				crc32Table [i] = temp;
			}
		}

		public static uint ComputeCrc32Hash (byte[] array)
		{
			if (crc32Table == null)
				BuildCrc32Table ();
			// The register starts with all bits set and is returned as it stands, so an empty
			// array gives 0xFFFFFFFF.
			uint crc = 0xFFFFFFFF;
			for (int i = 0; i < array.Length; i++) {
				byte address = (byte)(crc & 0xff);
				crc >>= 8;
				// The register's low byte XOR the input byte picks the entry combined with the
				// register shifted right by 8.
				crc = crc32Table [address ^ array [i]] ^ crc;
			}
			return crc;
		}

		public static string LimitByteLengthUtf8 (string input, int maxLength)
		{
			// Takes characters while the UTF-8 size of the prefix through each stays within
			// maxLength, re-encoding the prefix every step; with maxLength 2, héllo gives h, since
			// hé needs 3 bytes.
			var subsetChars = input.TakeWhile ((c, i) =>
				Encoding.UTF8.GetByteCount (input.Substring (0, i + 1)) <= maxLength);

			return new string (subsetChars.ToArray ());
		}

		public static string CleanForJSON (string s)
		{
			if (string.IsNullOrEmpty (s)) {
				return "";
			}

			char c = '\0';
			int i;
			int len = s.Length;
			StringBuilder sb = new StringBuilder (len + 4);
			string t;

			for (i = 0; i < len; i++) {
				c = s [i];
				switch (c) {
				case '\\':
				case '"':
					sb.Append ('\\');
					sb.Append (c);
					break;
				case '/':
					sb.Append ('\\');
					sb.Append (c);
					break;
				case '\b':
					sb.Append ("\\b");
					break;
				case '\t':
					sb.Append ("\\t");
					break;
				case '\n':
					sb.Append ("\\n");
					break;
				case '\f':
					sb.Append ("\\f");
					break;
				case '\r':
					sb.Append ("\\r");
					break;
				default:
					if (c < ' ') {
						t = "000" + ((int)c).ToString ("X");
						sb.Append ("\\u" + t.Substring (t.Length - 4));
					} else {
						sb.Append (c);
					}
					break;
				}
			}

			return sb.ToString ();
		}

		public static string RemoveInvalidPathSymbols (string fileName)
		{
			// Removes every occurrence of each character the platform reports as invalid in file
			// names; the set varies by OS.
			return Path.GetInvalidFileNameChars ().Aggregate (fileName, (current, c) => current.Replace (c.ToString (), string.Empty));
		}
	}
}
