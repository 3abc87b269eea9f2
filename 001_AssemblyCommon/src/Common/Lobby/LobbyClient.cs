/*
 * Runs a TCP lobby client on SocketAsyncEventArgs: Connect starts an async connect, ProcessConnect
 * starts the receive loop, and ProcessReceive feeds bytes to a LobbyMessageParser that queues each
 * decoded message and fires incomingMessageCallback on the socket thread. ProcessIncomingMessages
 * later drains that queue on the caller's thread, running the reply callback matched by messageId
 * and the handler for the message kind. All sends share one buffer, so a counter lets one send run
 * at a time and SendComplete starts the next queued one. Completion handlers check isClosed under
 * the same lock Close takes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common.Lobby.Protocol;

namespace Common.Lobby
{
	public class LobbyClient
	{
		private readonly object disposeLockObject = new object();

		private readonly LobbyMessageParser lobbyMessageParser;
		private readonly Queue<LobbyMessageParser.IncomingMessage> incomingMessagesQueue = new Queue<LobbyMessageParser.IncomingMessage>();
		private readonly Dictionary<ulong, Callback> callbacks = new Dictionary<ulong, Callback>();
		public Action connectCallback;
		public Action<string> errorCallback;
		public Action<Message> incomingMessageCallback;
		private readonly SocketAsyncEventArgs connectArgs;
		private readonly SocketAsyncEventArgs receiveArgs;
		private readonly SocketAsyncEventArgs sendArgs;
		private readonly Queue<Action> outgoingSendMessageActionsQueue = new Queue<Action>();
		/// <summary>
		/// Counts sends running or waiting; the caller that raises it from 0 to 1 sends directly,
		/// and every other caller enqueues.
		/// </summary>
		private int outgoingMessageQueueSize;
		private bool isClosed;
		private long lastMessageId;
		private readonly Socket socket;
		private int bytesAvailable;

		public LobbyClient(int maxSendMessageSize, Func<byte, BitPacker, Message> messageUnpacker, IPEndPoint remoteEndPoint, int maxHandlers, int receiverBufferCustomSize = -1)
		{
			// Runs on the socket thread inside ProcessReceive, so the queue is locked against
			// ProcessIncomingMessages on another thread.
			lobbyMessageParser = new LobbyMessageParser(messageUnpacker, incomingMessage =>
			{
				lock (incomingMessagesQueue)
				{
					incomingMessagesQueue.Enqueue(incomingMessage);
				}

				if (incomingMessageCallback != null)
				{
					incomingMessageCallback(incomingMessage.message);
				}
			}, maxHandlers);
			connectArgs = new SocketAsyncEventArgs();
			connectArgs.Completed += (sender, args) => ProcessConnect();
			receiveArgs = new SocketAsyncEventArgs();
			receiveArgs.Completed += (sender, args) => ProcessReceive();
			// A negative custom size picks 128 << 10, which is 131072 bytes; a message larger than
			// this buffer is never parsed.
			int receiverBufferSize = receiverBufferCustomSize < 0 ? 128 << 10 : receiverBufferCustomSize;
			receiveArgs.SetBuffer(new byte[receiverBufferSize], 0, receiverBufferSize);
			sendArgs = new SocketAsyncEventArgs();
			sendArgs.Completed += (sender, args) => 
			{
				SendComplete();
			};
			sendArgs.SetBuffer(new byte[maxSendMessageSize], 0, maxSendMessageSize);
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			connectArgs.RemoteEndPoint = remoteEndPoint;
		}

		public LobbyClient()
		{
		}

		public bool Connected
		{
			get
			{
				return socket.Connected;
			}
		}
		public bool IsClosed
		{
			get 
			{
				return isClosed;
			}
		}

		public void Connect()
		{
			bool pending;
			lock (disposeLockObject)
			{
				if (isClosed)
				{
					return;
				}

				pending = socket.ConnectAsync(connectArgs);
			}

			// ConnectAsync returning false means it finished synchronously and Completed will not
			// be raised, so ProcessConnect is called directly.
			if (!pending)
			{
				ProcessConnect();
			}
		}

		public void SetHandler<T>(byte kind, Action<T> handler) where T : Message
		{
			lobbyMessageParser.SetHandler(kind, handler);
		}

		public void Close()
		{
			lock (disposeLockObject)
			{
				// Connect returns early from now on, and the cleared queue and callbacks mean
				// nothing already received is delivered after closing.
				isClosed = true;
				connectCallback = null;
				errorCallback = null;
				incomingMessageCallback = null;
				socket.Close();
				lobbyMessageParser.ClearHandlers();
				lock (callbacks)
				{
					callbacks.Clear();
				}
				lock (incomingMessagesQueue)
				{
					incomingMessagesQueue.Clear();
				}
				connectArgs.Dispose();
				receiveArgs.Dispose();
				sendArgs.Dispose();
			}
		}

		private void ProcessConnect()
		{
			lock (disposeLockObject)
			{
				if (isClosed)
				{
					return;
				}

				if (connectArgs.SocketError != SocketError.Success)
				{
					if (errorCallback != null)
					{
						errorCallback("Connect error: " + connectArgs.SocketError);
					}
					socket.Close();
					return;
				}

				bool pending = socket.ReceiveAsync(receiveArgs);
				if (!pending)
				{
					ProcessReceive();
				}

				if (connectCallback != null)
				{
					connectCallback();
				}
			}
		}

		private void ProcessReceive()
		{
			lock (disposeLockObject)
			{
				if (isClosed)
				{
					return;
				}

				// A zero-byte receive means the peer closed the connection; it is reported and
				// handled like a socket error.
				if (receiveArgs.BytesTransferred == 0 || receiveArgs.SocketError != SocketError.Success)
				{
					if (errorCallback != null)
					{
						errorCallback("Receive error: " + receiveArgs.SocketError);
					}
					socket.Close();
					return;
				}

				bytesAvailable += receiveArgs.BytesTransferred;

				var bytesAvailableBeforeParsing = bytesAvailable;
				var buffer = receiveArgs.Buffer;

				try
				{
					// Parse reads from index 0 and lowers bytesAvailable by each whole message it
					// consumes, leaving a partial trailing message in place.
					lobbyMessageParser.Parse(buffer, 0, receiveArgs.Buffer.Length, ref bytesAvailable, null);
				}
				catch (Exception e)
				{
					if (errorCallback != null)
					{
						errorCallback("Incoming lobby message parsing failed! Error: " + e);
					}
					socket.Close();
					return;
				}

				// Example: with 10 bytes held and a 6-byte message consumed, bytesAvailable is 4
				// and offset 6, so bytes 6 to 9 move to 0 to 3 and the next receive writes from
				// index 4.
				var offset = bytesAvailableBeforeParsing - bytesAvailable;
				if (bytesAvailable > 0)
				{
					Array.Copy(buffer, offset, buffer, 0, bytesAvailable);
					receiveArgs.SetBuffer(bytesAvailable, receiveArgs.Buffer.Length - bytesAvailable);
				}
				else
				{
					receiveArgs.SetBuffer(0, receiveArgs.Buffer.Length);
				}

				bool pending;
				try
				{
					pending = socket.ReceiveAsync(receiveArgs);
				}
				catch
				{
					if (errorCallback != null)
					{
						errorCallback("Receive failed!");
					}
					socket.Close();
					return;
				}

				if (!pending)
				{
					ProcessReceive();
				}
			}
		}

		public void Send<T>(T message) where T : Message
		{
			if (socket == null || !socket.Connected)
			{
				return;
			}

			var queueSizeAfterIncreasing = Interlocked.Increment(ref outgoingMessageQueueSize);
			if (queueSizeAfterIncreasing == 1)
			{
				ProcessSend(message);
				return;
			}

			lock (outgoingSendMessageActionsQueue)
			{
				outgoingSendMessageActionsQueue.Enqueue(() => ProcessSend(message));
			}
		}

		public void Send<TM, TC>(TM message, Action<TC> callback) where TM : Message where TC : Message
		{
			// ProcessIncomingMessages invokes and removes the entry whose key equals an incoming
			// message's messageId; the stored send action lets RestoreCallbacks resend the same
			// message through another client.
			var messageId = (ulong)Interlocked.Increment(ref lastMessageId);
			lock (callbacks)
			{
				callbacks.Add(messageId, new Callback()
				{
					messageSendAction = lobbyClient => lobbyClient.Send(message),
					callback = callback
				});
			}
			message.messageId = messageId;
			Send(message);
		}

		private class Callback
		{
			public Action<LobbyClient> messageSendAction; 
			public Delegate callback;
		}

		private void ProcessSend<T>(T message) where T : Message
		{
			try
			{
				var dataStartOffset = MessageParser.MessageHeaderSize;
				// The body is packed first, after room for the 4-byte header, because the header
				// carries the body size known only after packing.
				var dataPacker = new BitPacker(sendArgs.Buffer, dataStartOffset, sendArgs.Buffer.Length - MessageParser.MessageHeaderSize);
				Protocol.Utility.Pack(message, dataPacker);
				var dataSize = dataPacker.Length;
				Protocol.Utility.PackHeader(message.Kind, (uint)dataSize, sendArgs.Buffer, 0);
				sendArgs.SetBuffer(0, dataSize + MessageParser.MessageHeaderSize);
				if (!socket.SendAsync(sendArgs))
				{
					SendComplete();
				}
			}
			catch (Exception e)
			{
				if (errorCallback != null)
				{
					errorCallback("Could not send message! Error: " + e);
				}
				if (socket != null && socket.Connected)
				{
					socket.Close();
				}
			}
		}

		private void SendComplete()
		{
			// Decrement returns the count after decrementing, so 0 means no send is waiting and
			// the next Send may go directly.
			var oldQueueSize = Interlocked.Decrement(ref outgoingMessageQueueSize);
			if (oldQueueSize == 0)
			{
				return;
			}

			Action sendAction = null;
			// A waiting sender has already raised the counter but may not have enqueued its action
			// yet, so this polls every millisecond until it appears.
			do
			{
				lock (outgoingSendMessageActionsQueue)
				{
					if (outgoingSendMessageActionsQueue.Count > 0)
					{
						sendAction = outgoingSendMessageActionsQueue.Dequeue();
					}
				}
				if (sendAction == null)
				{
					Thread.Sleep(1);
				}
			} while (sendAction == null);
			sendAction();
		}

		/// <summary>
		/// Call from the thread that should run reply callbacks and handlers; the queue lock is
		/// held while they run, so the socket thread blocks in its enqueue until this returns.
		/// Returns how many messages were drained.
		/// </summary>
		public int ProcessIncomingMessages()
		{
			var totalProcessedCount = 0;
			lock (incomingMessagesQueue)
			{
				while (incomingMessagesQueue.Count > 0)
				{
					++totalProcessedCount;
					var incomingMessage = incomingMessagesQueue.Dequeue();
					Callback callback;
					lock (callbacks)
					{
						if (callbacks.TryGetValue(incomingMessage.message.messageId, out callback))
						{
							callbacks.Remove(incomingMessage.message.messageId);
						}
					}
					if (callback != null)
					{
						// Reply callback runs before the kind handler, both through DynamicInvoke,
						// so each delegate's parameter type must accept the message's runtime
						// type.
						callback.callback.DynamicInvoke(incomingMessage.message);
					}
					if (incomingMessage.handler != null)
					{
						incomingMessage.handler.DynamicInvoke(incomingMessage.message);
					}
				}
			}
			return totalProcessedCount;
		}

		/// <summary>
		/// Copying lastMessageId keeps newClient's next ids clear of the carried-over keys, which
		/// Add would reject as duplicates; Send drops the resent messages unless newClient is
		/// already connected.
		/// </summary>
		public void RestoreCallbacks(LobbyClient newClient)
		{
			newClient.lastMessageId = lastMessageId;
			foreach (var kv in callbacks)
			{
				newClient.callbacks.Add(kv.Key, kv.Value);
				kv.Value.messageSendAction(newClient);
			}
		}
	}
}
