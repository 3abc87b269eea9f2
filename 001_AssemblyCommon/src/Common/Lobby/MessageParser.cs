/*
 * Splits a buffer into messages framed by a 4-byte header of kind and body size, passing each
 * complete one to ParseMessage.
 */
namespace Common.Lobby
{
	public abstract class MessageParser
	{
		public const int MessageHeaderSize = 4;
		protected abstract void ParseMessage(byte kind, BitPacker packer, object userToken);

		/// <summary>
		/// Example: available 20 and a header with dataSize 6 consume 10 bytes, so offset rises by
		/// 10 and available drops to 10; a partial or oversized message stops the loop.
		/// </summary>
		public void Parse(byte[] buffer, int offset, int maxDataSize, ref int available, object userToken)
		{
			while (available >= MessageHeaderSize)
			{
				byte kind;
			    uint dataSize;
			    Protocol.Utility.UnpackHeader(buffer, offset, out kind, out dataSize);

				if (dataSize + MessageHeaderSize > maxDataSize)
				{
					return;
				}

				if (available < dataSize + MessageHeaderSize)
				{
					return;
				}

				var packer = new BitPacker(buffer, offset + MessageHeaderSize, available - MessageHeaderSize);
				ParseMessage(kind, packer, userToken);
				var fullSize = (int)dataSize + MessageHeaderSize;
				offset += fullSize;
				available -= fullSize;
			}
		}
	}
}
