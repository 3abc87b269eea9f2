/*
 * Sets up the game-server protocol. Init gathers the C2GS and GS2C message types and prepares
 * ComponentPacker<T> for each. It does this by calling the packer's static Init, or by binding
 * DoCPack and DoCUnpack from CommonGameGeneratedAssembly, then caches a pack and an unpack
 * delegate per type. Pack writes an 8-bit kind, the fields and byte padding, and Unpack mirrors
 * this. Init must run before Pack, Unpack and LoadProtocolVersion, which read what it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Game.Protocol;

namespace Common
{
	// протокол игрового сервера: сообщения C2GS и GS2C, их номера (kind) и упаковщики
	public static class Protocol
	{
		public static uint version;

		public static Type[] c2gs;
		public static Type[] gs2c;

		static readonly Dictionary<Type, Action<object, BitPacker>> packers = new Dictionary<Type, Action<object, BitPacker>>();
		static readonly Dictionary<Type, Func<BitPacker, object>> unpackers = new Dictionary<Type, Func<BitPacker, object>>();

		public static void Init(bool generateIL = true)
		{
			c2gs = Messages(typeof(C2GS), typeof(C2GS.Message));
			gs2c = Messages(typeof(GS2C), typeof(GS2C.Message));

			foreach (var type in c2gs.Concat(gs2c))
			{
				Type genericType = typeof(ComponentPacker<>).MakeGenericType(type);
				if (generateIL)
				{
					genericType.GetMethod("Init").Invoke(null, null);
				}
				else
				{
					var packMethod = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCPack", new Type[] { type, typeof(BitPacker) });
					genericType.GetField("packAction").SetValue(null, Delegate.CreateDelegate(genericType.GetField("packAction").FieldType, packMethod));
					var unpackMethod = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCUnpack", new Type[] { type, typeof(BitPacker) });
					genericType.GetField("unpackAction").SetValue(null, Delegate.CreateDelegate(genericType.GetField("unpackAction").FieldType, unpackMethod));
				}

				var pack = typeof(Protocol).GetMethod("PackMessage", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type);
				packers[type] = (Action<object, BitPacker>)Delegate.CreateDelegate(typeof(Action<object, BitPacker>), pack);
				var unpack = typeof(Protocol).GetMethod("UnpackMessage", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type);
				unpackers[type] = (Func<BitPacker, object>)Delegate.CreateDelegate(typeof(Func<BitPacker, object>), unpack);
			}
		}

		// сообщения протокола в порядке объявления: номер сообщения - его место в этом списке
		static Type[] Messages(Type protocolType, Type baseType)
		{
			// The filter keeps baseType itself as well as its subclasses, so Message receives a
			// kind number like the real messages.
			return protocolType.GetNestedTypes(BindingFlags.Public)
				.Where(t => t == baseType || t.IsSubclassOf(baseType))
				.OrderBy(t => t.MetadataToken)
				.ToArray();
		}

		// версия протокола: от состава сообщений, одинаковая у клиента и сервера с одними и теми же сообщениями
		public static void LoadProtocolVersion()
		{
			// FNV-1a over UTF-16 chars, with offset basis 2166136261 and prime 16777619; the uint
			// product wraps modulo 2^32 in the default unchecked context.
			uint hash = 2166136261;
			foreach (var type in c2gs.Concat(gs2c))
			{
				// Hashed text per type is its name, then its public fields sorted by name as
				// 'TypeName name' joined by commas, so C2GS.Ping gives 'PingInt64 timestamp'. Size
				// attributes and field declaration order are not hashed.
				foreach (var c in type.Name + string.Join(",", type.GetFields().OrderBy(f => f.Name).Select(f => f.FieldType.Name + " " + f.Name)))
				{
					hash = (hash ^ c) * 16777619;
				}
			}
			version = hash;
		}

		static void PackMessage<T>(object msg, BitPacker packer)
		{
			ComponentPacker<T>.PackComponentData((T)msg, packer);
		}

		static object UnpackMessage<T>(BitPacker packer) where T : new()
		{
			T msg = new T();
			ComponentPacker<T>.UnpackComponentData(msg, packer);
			return msg;
		}

		// kind, поля сообщения, выравнивание до байта
		public static void Pack(object msg, BitPacker packer)
		{
			var type = msg.GetType();
			// kind is the index in c2gs for types nested in C2GS, and in gs2c otherwise; the
			// (byte) cast keeps only the low 8 bits, so a list past 256 entries would reuse kinds.
			int kind = Array.IndexOf(type.DeclaringType == typeof(C2GS) ? c2gs : gs2c, type);
			packer.PackByte((byte)kind, 8);
			packers[type](msg, packer);
			// Padding: at BitLength 13, (8 - 13 % 8) % 8 = 3 bits are skipped to reach 16; at 16,
			// (8 - 0) % 8 = 0, so nothing is skipped.
			packer.Skip((8 - packer.BitLength % 8) % 8);
		}

		public static object Unpack(Type[] messages, BitPacker packer)
		{
			int kind = packer.UnpackByte(8);
			// An unknown kind returns null straight after the kind byte, with no fields read and
			// no padding skipped.
			if (kind >= messages.Length)
				return null;
			var msg = unpackers[messages[kind]](packer);
			packer.Skip((8 - packer.BitLength % 8) % 8);
			return msg;
		}
	}
}
