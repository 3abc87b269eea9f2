using System;
using System.Net.Http;
using System.Threading;
using Common;
using Common.Game;
using GameClient;
using GameClient.Managers;
using GameClient.Network;
using Xunit;

namespace Tests.MatchJobs
{
	// Jobs: the match on the worker thread and the worker's debug web server. GameMatchWorker against the game server
	// and content stand-ins on free loopback ports: it builds the scene's physics from the .bepu and its processors,
	// connects through Net, the state arrives, the respawn command brings the local avatar, /match/info/,
	// /processors/list/ and /state/time/ answer, and at the match settings' end the result arrives.
	[Collection("Match")] // one at a time: both init the static protocol packers
	public class WorkerTests
	{
		/// <summary>
		/// Polls every 20 ms and evaluates done under the worker's lock, so the worker thread is
		/// not changing the state mid-read; false once ms have passed.
		/// </summary>
		static bool Until(GameMatchWorker worker, Func<bool> done, int ms)
		{
			var until = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < until)
			{
				lock (worker.LockObject)
				{
					if (done())
						return true;
				}
				Thread.Sleep(20);
			}
			return false;
		}

		[Fact]
		public void WorkerPlaysTheMatchAndServesItsDebugPages()
		{
			Protocol.Init(false);
			Protocol.LoadProtocolVersion();
			var content = new global::Servers.ContentServer(0);
			content.Start();
			var lobby = new global::Servers.LobbyServer(0, 0);
			var server = new global::Servers.GameServer(lobby, 0, 4);
			server.Start();
			var monitor = new MatchMonitor();
			var net = new Net { log = monitor.Log };
			Thread thread = null;
			GameMatchWorker worker = null;
			try
			{
				// The worker builds the scene physics from these bytes, so they are set before the
				// worker is created.
				using (var http = new HttpClient())
					SceneManager.ScenePhysics = http.GetByteArrayAsync("http://127.0.0.1:" + content.Port + "/content_android/scenes/mobile_factory_v1/mobile_factory_v1.bepu").Result;

				bool isNew;
				lobby.accounts.Login(79, out isNew);
				var battle = lobby.ToBattle(79, 0, null);
				new LobbyNet();
				LobbyNet.instance.CurrentMatchId = battle.matchId;
				// as Singleton makes it (the class is internal to the client)
				var analytics = typeof(GameMatchWorker).Assembly.GetType("GameClient.Analytics.ClientAnalytics");
				// The analytics singleton is filled by reflection, because the class is internal
				// to the client.
				analytics.GetField("instance").SetValue(null, Activator.CreateInstance(analytics, monitor.Log));
				net.Start();
				net.SetServer("127.0.0.1:" + server.Port, battle.sessionKey, 79, battle.matchId);

				worker = new GameMatchWorker(net, monitor);
				worker.Start();
				thread = new Thread(worker.ProcessMatch);
				thread.Start();

				Assert.True(Until(worker, () => worker.localClientID != 0 && worker.hideLoadingScreen, 5000));
				// The worker thread reads localInput, so it is written under the same lock.
				lock (worker.LockObject)
					worker.localInput.respawn = true;
				Assert.True(Until(worker, () => worker.localAvatarID != 0, 5000));
				Assert.Equal(battle.matchId, worker.matchId);

				using (var http = new HttpClient())
				{
					var info = http.GetStringAsync("http://127.0.0.1:" + worker.www.Port + "/match/info/").Result;
					Assert.Contains("localAvatarID:" + worker.localAvatarID, info);
					var processors = http.GetStringAsync("http://127.0.0.1:" + worker.www.Port + "/processors/list/").Result;
					Assert.Contains("PROCESSOR_ADD_INPUT_COMMANDS", processors);
					Assert.Contains("PRODUCE_CHARACTER_INPUT_ACTIONS", processors);
					var time = http.GetStringAsync("http://127.0.0.1:" + worker.www.Port + "/state/time/").Result;
					Assert.True(int.Parse(time) > 0);
				}

				Assert.True(Until(worker, () => worker.IsFinished(), 8000));
				Assert.False(worker.gsTimeout);
			}
			finally
			{
				// forceStop followed by Join ends the worker thread before the servers and Net are
				// stopped underneath it.
				if (worker != null)
					worker.forceStop = true;
				if (thread != null)
					thread.Join();
				server.Stop();
				content.Stop();
				net.Kill();
			}
		}

		// Job: server timeout and reconnect. A game server that stops answering puts the worker into gsTimeout (GameMatch.Sync
		// then loads the main menu); a match the server does not have for the session sets the worker's matchId to 0
		// (GameMatch.Sync then plays the next match through LobbyNet).
		[Fact]
		public void WorkerTimesOutAndAsksForReconnect()
		{
			Protocol.Init(false);
			Protocol.LoadProtocolVersion();
			var content = new global::Servers.ContentServer(0);
			content.Start();
			var lobby = new global::Servers.LobbyServer(0, 0);
			var server = new global::Servers.GameServer(lobby, 0, 60);
			server.Start();
			var monitor = new MatchMonitor();
			var net = new Net { log = monitor.Log };
			Thread thread = null;
			GameMatchWorker worker = null;
			try
			{
				byte[] scene;
				using (var http = new HttpClient())
					scene = http.GetByteArrayAsync("http://127.0.0.1:" + content.Port + "/content_android/scenes/mobile_factory_v1/mobile_factory_v1.bepu").Result;

				bool isNew;
				lobby.accounts.Login(80, out isNew);
				var battle = lobby.ToBattle(80, 0, null);
				new LobbyNet();
				LobbyNet.instance.CurrentMatchId = battle.matchId;
				var analytics = typeof(GameMatchWorker).Assembly.GetType("GameClient.Analytics.ClientAnalytics");
				analytics.GetField("instance").SetValue(null, Activator.CreateInstance(analytics, monitor.Log));
				net.Start();

				// a session the server does not know: MatchDoesNotExist, matchId 0
				net.SetServer("127.0.0.1:" + server.Port, battle.sessionKey + 1, 80, battle.matchId);
				SceneManager.ScenePhysics = scene;
				worker = new GameMatchWorker(net, monitor);
				worker.Start();
				thread = new Thread(worker.ProcessMatch);
				thread.Start();
				Assert.True(Until(worker, () => worker.matchId == 0, 5000));

				// the reconnect as GameMatch.Sync makes it, with the lobby's session: the state arrives; then the server goes
				net.SetServer("127.0.0.1:" + server.Port, battle.sessionKey, 80, battle.matchId);
				lock (worker.LockObject)
				{
					// matchId and forceRestart are set together under the lock, so the worker sees
					// both changes in the same pass.
					worker.matchId = LobbyNet.instance.CurrentMatchId;
					worker.forceRestart = true;
				}
				Assert.True(Until(worker, () => worker.localClientID != 0, 5000));
				// The server is stopped only after the state has arrived, so gsTimeout comes from
				// silence on a working connection; the wait allows GSTimeoutMs plus a 5 s margin.
				server.Stop();
				Assert.True(Until(worker, () => worker.gsTimeout, GameMatchBase.GSTimeoutMs + 5000));
			}
			finally
			{
				if (worker != null)
					worker.forceStop = true;
				if (thread != null)
					thread.Join();
				server.Stop();
				content.Stop();
				net.Kill();
			}
		}
	}
}
