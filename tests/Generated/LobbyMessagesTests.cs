/*
 * Walks every nested Message type of L2C and C2L and checks that its packer delegate comes from
 * the generated code. It then packs and unpacks an instance with messageId 77 and every public
 * string field set to "x".
 */
using System;
using System.Linq;
using Common;
using Common.Lobby.Protocol;
using Xunit;

namespace Tests.Generated
{
	public class LobbyMessagesTests
	{
		[Fact]
		public void EveryLobbyMessagePacksAndUnpacksThroughGeneratedPackers()
		{
			L2C.Init(false);
			C2L.Init(false);

			// Only nested types deriving from Message are kept.
			var types = typeof(L2C).GetNestedTypes().Concat(typeof(C2L).GetNestedTypes()).Where(t => t.IsSubclassOf(typeof(Message))).ToArray();
			foreach (var type in types)
			{
				var packer = typeof(ComponentPacker<>).MakeGenericType(type);
				Assert.Equal(typeof(ILGenerated), ((Delegate)packer.GetField("packAction").GetValue(null)).Method.DeclaringType);

				var message = (Message)Activator.CreateInstance(type);
				message.messageId = 77;
				var strings = type.GetFields().Where(f => f.FieldType == typeof(string)).ToArray();
				foreach (var field in strings)
					field.SetValue(message, "x");
				var buffer = new byte[4096];
				// Messages are reference types, so unpacked is filled in place through Invoke and
				// read directly afterwards.
				packer.GetMethod("PackComponentData", new[] { type, typeof(BitPacker) }).Invoke(null, new object[] { message, new BitPacker(buffer) });
				var unpacked = (Message)Activator.CreateInstance(type);
				packer.GetMethod("UnpackComponentData", new[] { type, typeof(BitPacker) }).Invoke(null, new object[] { unpacked, new BitPacker(buffer) });
				Assert.Equal(77ul, unpacked.messageId);
				foreach (var field in strings)
					Assert.Equal("x", field.GetValue(unpacked));
			}
		}
	}
}
