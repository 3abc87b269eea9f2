/*
 * Base for lobby messages: a 64-bit id, a kind byte, and optional extra-packing hooks.
 */
using System;

namespace Common.Lobby.Protocol
{
	public abstract class Message
	{
		public UInt64 messageId;

		public abstract byte Kind
		{
			get;
		}

		public virtual void PackAdditionalData(BitPacker packer)
		{
		}

		public virtual void UnpackAdditionalData(BitPacker packer)
		{
		}
	}
}
