/*
 * Frames lobby messages in two layers. Pack and Unpack run the generated field packer, pad to a
 * byte boundary, then call the message's own additional-data step. PackHeader and UnpackHeader
 * write and read a 4-byte header: a 24-bit little-endian size followed by the kind byte. Init
 * prepares ComponentPacker for every message type nested in a protocol class and returns unpackers
 * indexed by kind.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Common.Lobby.Protocol
{
	public static class Utility
	{
		public static void Pack<T>(T msg, BitPacker packer) where T: Message
		{
			ComponentPacker<T>.PackComponentData(msg, packer);
			// Rounds up to the next byte: at 13 bits it skips 3 to reach 16, but at 16 bits it
			// skips a full 8. Unpack repeats the same step, so both sides stay aligned.
			packer.Skip(8 - packer.BitLength % 8);
			msg.PackAdditionalData(packer);
		}

		public static T Unpack<T>(BitPacker packer) where T: Message, new()
		{
			// The fresh instance leaves DontPack fields at their defaults until
			// UnpackAdditionalData fills them.
			T result = new T();
			ComponentPacker<T>.UnpackComponentData(result, packer);
			packer.Skip(8 - packer.BitLength % 8);
			result.UnpackAdditionalData(packer);
			return result;
		}

		public static void PackHeader(byte messageKind, uint messageSize, byte[] array, int offset)
		{
			// Only 24 bits of the header carry the size, so anything above the limit could not be
			// encoded.
			if (messageSize > Config.MaxLobbyLargeMessageSize)
			{
				throw new ArgumentOutOfRangeException("messageSize");
			}

			// Little-endian: size 0x012345 with kind 7 gives the bytes 45 23 01 07.
			array[offset + 0] = (byte)(messageSize & 0xff);
			array[offset + 1] = (byte)((messageSize >> 8) & 0xff);
			array[offset + 2] = (byte)((messageSize >> 16) & 0xff);
			array[offset + 3] = messageKind;
		}

		public static void UnpackHeader(byte[] array, int offset, out byte messageKind, out uint messageSize)
		{
			// The three bytes cap the result at 0xffffff, and the size is not checked against the
			// limit here.
			messageSize = array[offset + 0] | ((uint)array[offset + 1] << 8) | ((uint)array[offset + 2] << 16);
			messageKind = array[offset + 3];
		}

		public static Func<BitPacker, Message>[] Init(Type protocolType, bool generateIL = true)
		{
			var messageTypes = protocolType.GetNestedTypes(BindingFlags.Public);
			// Keeps only Message subclasses, which drops nested types such as ItemAmount and
			// MessageKind. GetNestedTypes does not recurse, so enums nested inside messages are
			// not returned.
			messageTypes = messageTypes.Where(t => t.IsSubclassOf(typeof(Message))).ToArray();

			// generate code: for every type T of message call ComponentPacker<T>.Init()
			foreach (var type in messageTypes)
			{
				Type genericType = typeof(ComponentPacker<>).MakeGenericType(type);

				if (generateIL)
				{
					// ComponentPacker<T>.Init emits the dynamic pack and unpack methods for this
					// message type.
					MethodInfo initMethodInfo = genericType.GetMethod("Init");
					initMethodInfo.Invoke(null, null);
				}
				else
				{
					var packMethod = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCPack", new Type[] { type, typeof(BitPacker) });
					// The delegate is bound to the DoCPack overload whose first parameter is
					// exactly this message type.
					Delegate packDelegate = Delegate.CreateDelegate(genericType.GetField("packAction").FieldType, packMethod);
					genericType.GetField("packAction").SetValue(null, packDelegate);

					var unpackMethod = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoCUnpack", new Type[] { type, typeof(BitPacker) });
					// packAction and unpackAction share the PackActionDelegate type, so one
					// FieldType serves both. Only the by-value fields are set, which suits message
					// classes.
					Delegate unpackDelegate = Delegate.CreateDelegate(genericType.GetField("packAction").FieldType, unpackMethod);
					genericType.GetField("unpackAction").SetValue(null, unpackDelegate);
				}
			}

			// prepare array for all message types
			var unpackers = new Func<BitPacker, Message>[messageTypes.Length];

			// get reference to the generic static Unpack<T>
			MethodInfo utilityUnpackMethodInfo = typeof(Utility).GetMethod("Unpack");

			// for all messages
			foreach (var type in messageTypes)
			{
				// create instance of a message
				var inst = Activator.CreateInstance(type);

				// extract the kind of message from instance
				byte kind = (byte)type.GetProperty("Kind").GetValue(inst, null);

				// create type-specific Unpack<T> method
				MethodInfo typeSpecificUnpackMethodInfo = utilityUnpackMethodInfo.MakeGenericMethod(type);

				// create delegate with Func<BitPacker, Message> type to call Unpack<T>
				unpackers[kind] = (Func<BitPacker, Message>)Delegate.CreateDelegate(typeof(Func<BitPacker, Message>), typeSpecificUnpackMethodInfo);
			}

			// return list of all unpackers in required order corresponding to message kind        
			return unpackers;
		}
	}
}
