/*
 * A Match subclass fills GameMatchBase's hooks with no-ops and flags, sizes its history and
 * command rings, and supplies the input processor. Run ticks it at about 30 updates a second until
 * a condition holds. The test walks one match in order. It logs in and joins a battle in the
 * lobby, points Net at the game server with the battle's session and calls StartMatch. Each
 * following Run call then waits for the next stage.
 */
using System;
using System.Threading;
using Common;
using Common.Game;
using Common.Game.Input;
using GameClient;
using Xunit;

namespace Tests.MatchJobs
{
	// Job: the match. GameMatchBase and Net against the game server stand-in on a free loopback port: the state arrives
	// in fragments and is applied, the avatar is spawned on the respawn command, the commands' look, movement, fire
	// and reload reach the server's state and come back, and at the match settings' end MatchResult arrives and the
	// lobby has ended the battle. The worker's physics and lobby parts are left out here: the match is driven by a
	// GameMatchBase with the worker's command processor.
	[Collection("Match")] // one at a time: both init the static protocol packers
	public class MatchTests
	{
		class Match : GameMatchBase
		{
			public Match(Net net, MatchMonitor monitor) : base(net, monitor)
			{
				// Both rings hold 64 entries and a time is mapped to a slot by AND with 63, so
				// each size must stay a power of two and its mask that power minus one.
				MaxHistoryCount = MaxCommandsCount = 64;
				MaxHistoryMask = MaxCommandsMask = 63;
				history = new History[MaxHistoryCount];
				avatarStateHistory = new SavedAvatarState[MaxCommandsCount];
				commands = new Common.Game.Commands.Command[MaxCommandsCount];
				// Processors are made for GameState in client mode, with this match passed as the
				// object to build them from.
				processors = new Processors<GameState>(new[] { typeof(GameState) }, new object[] { this }, queryExecutor, ProcessorFlags.CLIENT);
			}

			[ProcessorMaker(ProcessorName.PROCESSOR_ADD_INPUT_COMMANDS)]
			public Action<GameState> AddInputCommands(ES.QueryExecutor qe)
			{
				return gs =>
				{
					// At most one command per local time: a second call within the same tick
					// returns early.
					if (lastInputTime >= localTime)
						return;
					// For example, localTime 130 lands in slot 130 & 63 = 2, overwriting the
					// command from time 66.
					int index = localTime & MaxCommandsMask;
					// The respawn request is folded into the buttons as RESPAWN and cleared on the
					// next line, so it goes out in one command only.
					commands[index] = new Common.Game.Commands.Command { time = localTime, observeTime = observedTime, client = localClientID, alive = localAvatarID != 0,
						buttons = localInput.buttons | (localInput.respawn ? Buttons.RESPAWN : 0), pitch = localInput.pitch, yaw = localInput.yaw };
					localInput.respawn = false;
					lastInputTime = localTime;
				};
			}

			public override void Start() { }
			public override void Kill() { }
			protected override void ProfileBegin(string name) { }
			protected override void ProfileEnd() { }
			protected override uint UsedMemoryKB => 0;
			protected override uint UnusedMemoryKB => 0;
			protected override uint ReservedMemoryKB => 0;
			public bool shown;
			protected override void HideLoadingScreen() { shown = true; }
			protected override void UpdateProxy() { }
			public bool timeout;
			protected override void ProcessGSTimeout() { timeout = true; }
			protected override void UpdatePhysics() { }
			protected override void SetLocalController() { }
			protected override void SetControllers() { }
			public override void EnableReplayMode(ulong avatarId) { }
			public override void DisableReplayMode() { }
			protected override void OnMatchDoesNotExist() { }
		}

		/// <summary>
		/// Each tick sleeps until (i+1)*1000/30 ms since the start, e.g. tick 2 ends at 100 ms, so
		/// slow updates do not push later ticks back. The condition is checked before each tick and
		/// once more at the end. The default 150 ticks is about five seconds.
		/// </summary>
		static bool Run(Match match, Func<bool> until, int ticks = 150)
		{
			var timer = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < ticks && !until(); i++)
			{
				match.Update();
				int sleep = (int)((i + 1) * 1000 / 30 - timer.ElapsedMilliseconds);
				if (sleep > 0)
					Thread.Sleep(sleep);
			}
			return until();
		}

		[Fact]
		public void StateArrivesCommandsApplyAndTheMatchEnds()
		{
			Protocol.Init(false);
			Protocol.LoadProtocolVersion();
			var lobby = new global::Servers.LobbyServer(0, 0);
			var server = new global::Servers.GameServer(lobby, 0, 3);
			server.Start();
			var monitor = new MatchMonitor();
			var net = new Net { log = monitor.Log };
			try
			{
				bool isNew;
				lobby.accounts.Login(77, out isNew);
				var battle = lobby.ToBattle(77, 0, null);
				net.Start();
				net.SetServer("127.0.0.1:" + server.Port, battle.sessionKey, 77, battle.matchId);

				var match = new Match(net, monitor);
				match.StartMatch();
				// The column patcher is given the match's own item and card tables before any
				// state patch is applied.
				match.tablePacker.columnPatcher.items = match.gamestate.items;
				match.tablePacker.columnPatcher.cards = match.gamestate.cards;
				// Waits for a client id and for the single match settings row to arrive.
				Assert.True(Run(match, () => match.localClientID != 0 && match.gamestate.matchState.matchSettings.count == 1));
				Assert.True(match.shown);
				Assert.Equal(77ul, match.gamestate.tables.client.GetCopy(match.localClientID).user);
				Assert.Equal(0ul, match.localAvatarID);
				Assert.Equal(0, match.GetRespawnTime());

				match.localInput.respawn = true;
				Assert.True(Run(match, () => match.localAvatarID != 0));
				var weapon = match.gamestate.tables.currentWeapon.GetCopy(match.localAvatarID).weapon;
				// The weapon the avatar spawns with has a full clip of 30.
				Assert.Equal(30u, match.gamestate.tables.weaponAmmo.GetCopy(weapon).ammoInClip);

				match.localInput.yaw = 90;
				match.localInput.buttons = Buttons.Forward | Buttons.Fire1;
				// Firing while moving forward, this waits until at least 5 rounds are spent; by
				// then the avatar has moved along X, per the next check.
				Assert.True(Run(match, () => match.gamestate.tables.weaponAmmo.GetCopy(weapon).ammoInClip <= 25));
				match.localInput.buttons = Buttons.None;
				Assert.True(match.gamestate.tables.transformation.GetCopy(match.localAvatarID).position.X > 0.1f);

				match.localInput.buttons = Buttons.Reload;
				// Reload refills the clip to 30 from the inventory, which therefore drops below
				// 90.
				Assert.True(Run(match, () => match.gamestate.tables.weaponAmmo.GetCopy(weapon).ammoInClip == 30));
				Assert.True(match.gamestate.tables.weaponAmmo.GetCopy(weapon).ammoInInventory < 90);
				match.localInput.buttons = Buttons.None;

				// A longer limit of 200 ticks, about 6.7 seconds, lets the match run to its end.
				Assert.True(Run(match, () => match.IsFinished(), 200));
				// Once the match ended, the lobby no longer has account 77 in the battle.
				Assert.False(lobby.InBattle(77, battle.matchId, battle.sessionKey));
				Assert.False(match.timeout);
			}
			finally
			{
				// Server and Net are shut down even when an assertion fails, so their threads and
				// sockets end with this test.
				server.Stop();
				net.Kill();
			}
		}
	}
}
