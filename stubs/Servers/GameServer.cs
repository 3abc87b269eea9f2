// Stand-in for the game's game server: one UDP socket on loopback that speaks the C2GS/GS2C messages of AssemblyCommon
// (Common.Protocol, the packers generated at run time here) and runs the matches the lobby sends players to
// (GameServerMatch), at 30 ticks a second. A client packet carries its session (key, user, match) before the message;
// Hello is accepted when the lobby has that user in that match with that key (LobbyServer.InBattle), otherwise the
// answer is MatchDoesNotExist. Pings are answered to anyone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common;
using Common.Game;
using Common.Game.Protocol;

namespace Servers
{
	public class GameServer
	{
		public const int TickMs = 1000 / Ticks.PerSecond;

		readonly LobbyServer lobby;
		readonly Socket socket;
		readonly Dictionary<ulong, GameServerMatch> matches = new Dictionary<ulong, GameServerMatch>();
		readonly byte[] buffer = new byte[Net.MaxPacketSize];
		volatile bool stopped;
		// the match duration that the match settings of a new match get (seconds)
		public float matchDuration;

		static GameServer()
		{
			DataPackerGame.Init(true);
			Common.Protocol.Init(true);
			Common.Protocol.LoadProtocolVersion();
		}

		public GameServer(LobbyServer lobby, int port, float matchDuration = GameServerMatch.DefaultDuration)
		{
			this.lobby = lobby;
			this.matchDuration = matchDuration;
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
		}

		public int Port
		{
			get { return ((IPEndPoint)socket.LocalEndPoint).Port; }
		}

		public void Start()
		{
			new Thread(Run) { IsBackground = true, Name = "game server" }.Start();
		}

		public void Stop()
		{
			stopped = true;
			socket.Close();
		}

		void Run()
		{
			var clock = Stopwatch.StartNew();
			long nextTick = 0;
			while (!stopped)
			{
				try
				{
					while (socket.Poll(1000, SelectMode.SelectRead))
						Receive();
					if (clock.ElapsedMilliseconds >= nextTick)
					{
						nextTick += TickMs;
						Tick();
					}
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (Exception e)
				{
					Console.WriteLine("Game server: " + e);
				}
			}
		}

		void Receive()
		{
			EndPoint from = new IPEndPoint(IPAddress.Any, 0);
			int size;
			try
			{
				size = socket.ReceiveFrom(buffer, ref from);
			}
			catch (SocketException)
			{
				return;
			}
			var packer = new BitPacker(buffer, 0, size);
			ulong sessionKey = packer.UnpackUInt64(64);
			ulong userId = packer.UnpackUInt64(64);
			ulong matchId = packer.UnpackUInt64(64);
			var message = Common.Protocol.Unpack(Common.Protocol.c2gs, packer);
			var address = (IPEndPoint)from;

			if (message is C2GS.Ping)
			{
				Send(address, new GS2C.Ping { timestamp = ((C2GS.Ping)message).timestamp }, null, 0, 0);
				return;
			}

			GameServerMatch match;
			lock (matches)
			{
				matches.TryGetValue(matchId, out match);
				if (message is C2GS.Hello)
				{
					if (((C2GS.Hello)message).version != Common.Protocol.version || !lobby.InBattle(userId, matchId, sessionKey))
					{
						Console.WriteLine("Game server: hello of user " + userId + " to match " + matchId + " refused");
						Send(address, new GS2C.MatchDoesNotExist(), null, 0, 0);
						return;
					}
					if (match == null)
					{
						match = new GameServerMatch(this, lobby, matchId, matchDuration);
						matches[matchId] = match;
						Console.WriteLine("Game server: match " + matchId + " started");
					}
				}
			}
			if (match == null)
			{
				Send(address, new GS2C.MatchDoesNotExist(), null, 0, 0);
				return;
			}
			lock (match)
			{
				match.Receive(address, userId, sessionKey, message, buffer, packer.Length, size - packer.Length);
			}
		}

		void Tick()
		{
			List<GameServerMatch> running;
			lock (matches)
			{
				running = new List<GameServerMatch>(matches.Values);
			}
			foreach (var match in running)
			{
				bool over;
				lock (match)
				{
					over = match.Tick();
				}
				if (over)
				{
					lock (matches)
					{
						matches.Remove(match.matchId);
					}
					Console.WriteLine("Game server: match " + match.matchId + " over");
				}
			}
		}

		// a GS2C message and the data after it
		public void Send(IPEndPoint address, GS2C.Message message, byte[] data, int offset, int length)
		{
			var packet = new byte[Net.MaxPacketSize];
			var packer = new BitPacker(packet);
			Common.Protocol.Pack(message, packer);
			int size = packer.Length;
			if (data != null)
			{
				Array.Copy(data, offset, packet, size, length);
				size += length;
			}
			try
			{
				socket.SendTo(packet, size, SocketFlags.None, address);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}
}
