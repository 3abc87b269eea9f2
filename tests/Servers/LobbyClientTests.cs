using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Common.Lobby;
using Common.Lobby.Protocol;
using Servers;
using Xunit;

namespace Tests.Servers
{
	// The lobby client's job, against the lobby stand-in on a free loopback port: replies reach the callbacks of their
	// requests by message id, a message with no request reaches the handler set for its kind, errors reach the error callback.
	public class LobbyClientTests
	{
		[Fact]
		public void MatchesRepliesToRequestsAndPassesPushesAndErrors()
		{
			var lobby = new LobbyServer(0);
			lobby.Start();
			var client = NewClient(lobby.Port);
			L2C.GetGameServersResult gameServers = null;
			// GetGameServers is sent below without a callback, so its reply must reach this
			// handler for its kind.
			client.SetHandler<L2C.GetGameServersResult>((byte)L2C.MessageKind.GetGameServersResult, r => gameServers = r);
			client.Connect();
			Wait(() => client.Connected);

			L2C.AuthorizationResult authorization = null;
			L2C.GetServerTimeResult serverTime = null;
			L2C.GetProfileResult profile = null;
			client.Send<C2L.Authorization, L2C.AuthorizationResult>(new C2L.Authorization { id = "1000000", passwordHash = "" }, r => authorization = r);
			client.Send<C2L.GetServerTime, L2C.GetServerTimeResult>(new C2L.GetServerTime(), r => serverTime = r);
			client.Send<C2L.GetProfile, L2C.GetProfileResult>(new C2L.GetProfile(), r => profile = r);
			client.Send(new C2L.GetGameServers());
			// replies come in order: with the last reply and the push in, each request's callback has had its own
			Wait(() => client.ProcessIncomingMessages() >= 0 && profile != null && gameServers != null);
			Assert.NotNull(authorization);
			Assert.NotNull(serverTime);

			client.Close();
			lobby.Stop();
			string error = null;
			// With the lobby stopped, the connect is refused and the failure must reach
			// errorCallback with a message starting "Connect error".
			var refused = NewClient(lobby.Port);
			refused.errorCallback = e => error = e;
			refused.Connect();
			Wait(() => error != null);
			Assert.StartsWith("Connect error", error);
		}

		static LobbyClient NewClient(int port)
		{
			// Incoming messages are unpacked by kind through L2C.unpackers; the handler table has
			// one slot per L2C.MessageKind name.
			return new LobbyClient(Config.MaxC2LMessageSize, (kind, packer) => L2C.unpackers[kind](packer), new IPEndPoint(IPAddress.Loopback, port), Enum.GetNames(typeof(L2C.MessageKind)).Length);
		}

		/// <summary>
		/// Polls every 10 ms and fails the test after 5 s.
		/// </summary>
		static void Wait(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Thread.Sleep(10);
			}
		}
	}
}
