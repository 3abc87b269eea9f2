/*
 * Runs a non-blocking UDP client for the match's game server. Send packs three 64-bit session
 * values and the message into a shared buffer, copies the packet out and, unless fake loss drops
 * it, queues it with a due time. Poll sends the packets that are due and drains incoming
 * datagrams. Pings from any sender go to a list that Update hands to pingHandler, and other
 * messages are kept only if they come from the current server. All socket, buffer and queue state
 * is guarded by lock(received), and Poll does nothing until Start creates the socket.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Common.Debug;
using Common.Game.Protocol;

namespace Common.Game
{
	// сокет клиента к игровому серверу (UDP). Пакет клиента: сессия (ключ, пользователь, матч), сообщение C2GS и данные
	// после него; пакет сервера: сообщение GS2C и данные после него (фрагмент таблиц или команды)
	public class Net
	{
		public static Net instance;

		// отладка плохой сети: задержка и разброс задержки (мс), потеря отправляемых пакетов (%) и наибольшая серия потерь
		public static int fakeLag;
		public static int fakeJitter;
		public static int fakeLoss;
		/// <summary>
		/// Values below 1 act as 1, so at most this many sends in a row are dropped.
		/// </summary>
		public static int fakeLossMaxSequence;

		public const int MaxPacketSize = 65000;

		public ILogger log;
		public ulong UserID;
		public ulong MatchID;
		public string ServerAddress;
		public ulong SessionKey;

		/// <summary>
		/// Called from Update, outside the lock, for ping replies from any endpoint.
		/// </summary>
		public Action<IPEndPoint, GS2C.Ping> pingHandler;

		/// <summary>
		/// These counters change in Poll only for datagrams actually sent or decoded; packets
		/// dropped by fake loss are not counted.
		/// </summary>
		public uint packetsSent;
		public uint packetsReceived;
		public int bytesSent;
		public int bytesReceived;

		public struct Received
		{
			public GS2C.Message message;
			public byte[] data;
		}

		struct Delayed
		{
			public long time;
			public IPEndPoint address;
			public byte[] packet;
		}

		Socket socket;
		IPEndPoint server;
		readonly byte[] receiveBuffer = new byte[MaxPacketSize];
		readonly byte[] sendBuffer = new byte[MaxPacketSize];
		readonly Queue<Received> received = new Queue<Received>();
		/// <summary>
		/// With no lag or jitter a packet is due at once and goes out in the Poll at the end of
		/// Send.
		/// </summary>
		readonly List<Delayed> delayed = new List<Delayed>();
		readonly List<KeyValuePair<IPEndPoint, GS2C.Ping>> pings = new List<KeyValuePair<IPEndPoint, GS2C.Ping>>();
		readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		readonly Random random = new Random();
		int lossSequence;

		public void Start()
		{
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Bind(new IPEndPoint(IPAddress.Any, 0));
			socket.Blocking = false;
			log.Log(LogTag.Net, "game socket on " + socket.LocalEndPoint);
		}

		// игровой сервер матча: "адрес:порт" из ToBattleResult
		public void SetServer(string address, ulong sessionKey, ulong userId, ulong matchId)
		{
			lock (received)
			{
				var parts = address.Split(':');
				// Expects an IP literal and a port, since IPAddress.Parse does no name lookup;
				// text without a colon throws on parts[1].
				server = new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
				ServerAddress = address;
				SessionKey = sessionKey;
				UserID = userId;
				MatchID = matchId;
				// Messages queued from the previous server are dropped.
				received.Clear();
				log.Log(LogTag.Net, $"game server {address} match {matchId}");
			}
		}

		public void ResetServer()
		{
			lock (received)
			{
				server = null;
				received.Clear();
			}
		}

		public void Update()
		{
			Poll();

			KeyValuePair<IPEndPoint, GS2C.Ping>[] answered;
			// Pings are copied out under the lock so the handler runs without holding it.
			lock (received)
			{
				answered = pings.ToArray();
				pings.Clear();
			}
			foreach (var ping in answered)
			{
				if (pingHandler != null)
					pingHandler(ping.Key, ping.Value);
			}
		}

		public void Kill()
		{
			lock (received)
			{
				if (socket != null)
				{
					socket.Close();
					socket = null;
				}
			}
		}

		public void SendPing(IPEndPoint address, long timestamp)
		{
			Send(address, new C2GS.Ping { timestamp = timestamp }, null, 0);
		}

		// сообщение на игровой сервер матча и данные после него
		public int Send(C2GS.Message message, byte[] data = null, int length = 0)
		{
			// Returns 0 when no server is set, otherwise the packet length.
			if (server == null)
				return 0;
			return Send(server, message, data, length);
		}

		int Send(IPEndPoint address, C2GS.Message message, byte[] data, int length)
		{
			byte[] packet;
			lock (received)
			{
				var packer = new BitPacker(sendBuffer);
				packer.PackUInt64(SessionKey, 64);
				packer.PackUInt64(UserID, 64);
				packer.PackUInt64(MatchID, 64);
				Common.Protocol.Pack(message, packer);
				int size = packer.Length;
				if (data != null)
				{
					// Data is copied raw after the packed message, with packer.Length used as the
					// byte offset; header, message and data together must fit in MaxPacketSize.
					Array.Copy(data, 0, sendBuffer, size, length);
					size += length;
				}
				// The packet gets its own array because sendBuffer is reused by the next send
				// while this packet may still be waiting in delayed.
				packet = new byte[size];
				Array.Copy(sendBuffer, packet, size);
			}

			// With fakeLoss 30 and fakeLossMaxSequence 2, each send is dropped with a 30% chance
			// but never three in a row; a dropped packet still reports its length.
			if (fakeLoss > 0 && lossSequence < Math.Max(fakeLossMaxSequence, 1) && random.Next(100) < fakeLoss)
			{
				lossSequence++;
				return packet.Length;
			}
			lossSequence = 0;

			lock (received)
			{
				// The due time is now plus fakeLag plus a random 0 to fakeJitter-1 ms.
				delayed.Add(new Delayed { time = clock.ElapsedMilliseconds + fakeLag + (fakeJitter > 0 ? random.Next(fakeJitter) : 0), address = address, packet = packet });
			}
			Poll();
			return packet.Length;
		}

		// следующее сообщение игрового сервера матча, false если нет
		public bool Receive(out Received message)
		{
			Poll();
			lock (received)
			{
				if (received.Count > 0)
				{
					message = received.Dequeue();
					return true;
				}
			}
			message = default(Received);
			return false;
		}

		// отправка отложенных пакетов, приём пришедших
		void Poll()
		{
			lock (received)
			{
				if (socket == null)
					return;

				long now = clock.ElapsedMilliseconds;
				// The index advances only when nothing was removed at it.
				for (int i = 0; i < delayed.Count; )
				{
					if (delayed[i].time <= now)
					{
						try
						{
							socket.SendTo(delayed[i].packet, delayed[i].address);
							packetsSent++;
							bytesSent += delayed[i].packet.Length;
						}
						catch (SocketException e)
						{
							log.Warning(LogTag.Net, "send to " + delayed[i].address + ": " + e.SocketErrorCode);
						}
						// A failed send is logged and discarded, not retried.
						delayed.RemoveAt(i);
					}
					else
						i++;
				}

				while (socket.Available > 0)
				{
					EndPoint from = new IPEndPoint(IPAddress.Any, 0);
					int size;
					try
					{
						size = socket.ReceiveFrom(receiveBuffer, ref from);
					}
					catch (SocketException)
					{
						continue;
					}
					var packer = new BitPacker(receiveBuffer, 0, size);
					var message = Common.Protocol.Unpack(Common.Protocol.gs2c, packer) as GS2C.Message;
					// Datagrams that don't decode as GS2C are skipped and not counted.
					if (message == null)
						continue;
					packetsReceived++;
					bytesReceived += size;

					if (message is GS2C.Ping)
					{
						pings.Add(new KeyValuePair<IPEndPoint, GS2C.Ping>((IPEndPoint)from, (GS2C.Ping)message));
						continue;
					}
					// Any message other than a ping must come from the current server.
					if (server == null || !server.Equals(from))
						continue;

					// The bytes after the message are copied out because receiveBuffer is
					// overwritten by the next datagram.
					var data = new byte[size - packer.Length];
					Array.Copy(receiveBuffer, packer.Length, data, 0, data.Length);
					received.Enqueue(new Received { message = message, data = data });
				}
			}
		}
	}
}
