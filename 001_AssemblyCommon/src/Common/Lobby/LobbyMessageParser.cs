/*
 * Turns framed messages from MessageParser into Message objects with the supplied unpacker and
 * hands each, with the handler registered for its kind, to incomingMessageCallback. Handlers sit
 * in an array indexed by kind byte and sized by maxHandlers.
 */
using System;
using Common.Lobby.Protocol;

namespace Common.Lobby
{
	public class LobbyMessageParser : MessageParser
	{
		private readonly object[] handlers;
		private readonly Func<byte, BitPacker, Message> unpacker;
		public Action<IncomingMessage> incomingMessageCallback;

		public LobbyMessageParser(Func<byte, BitPacker, Message> unpacker, Action<IncomingMessage> incomingMessageCallback, int maxHandlers)
		{
			this.unpacker = unpacker;
			this.incomingMessageCallback = incomingMessageCallback;
			handlers = new object[maxHandlers];
		}

		public void SetHandler<T>(byte kind, Action<T> handler) where T : Message
		{
			// A kind at or past maxHandlers throws IndexOutOfRangeException here, while
			// ParseMessage treats such a kind as having no handler.
			handlers[kind] = handler;
		}

		public void ClearHandlers()
		{
			Array.Clear(handlers, 0, handlers.Length);
		}

		protected override void ParseMessage(byte kind, BitPacker packer, object userToken)
		{
			var message = unpacker(kind, packer);
			var handler = kind < handlers.Length ? handlers[kind] : null;
			incomingMessageCallback(new IncomingMessage(){message = message, handler = handler as Delegate});
		}

		public class IncomingMessage
		{
			public Message message;
			public Delegate handler;
		}
	}
}
