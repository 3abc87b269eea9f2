/*
 * Runs the client side of a match on its own loop: ProcessMatch calls Update under LockObject at a
 * fixed tick rate and handles restart requests between ticks. Start builds the physics scene, the
 * processor set and a local request server whose path handlers can inspect, step and roll back the
 * game state. The processor makers turn each tick's local input into commands and feed them, with
 * the local character controller readings, into the GameState. Commands, history and avatar state
 * live in 64-slot ring buffers indexed by time masked with 63.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using AutoServer;
using BEPUutilities;

using Common;
using Common.Debug;
using Common.Game;
using Common.Game.Input;
using Common.Game.Physics;
using ES;
using GameClient.Analytics;
using GameClient.Managers;
using GameClient.Network;


namespace GameClient
{
	public class GameMatchWorker : GameMatchBase
	{
		/// <summary>
		/// Bound for cameraYOffset, applied both ways, so the offset stays within -0.325 to 0.325.
		/// </summary>
		public const float CameraYMaxOffset = 0.325f;
		/// <summary>
		/// Set by ProcessGSTimeout while the match is unfinished; nothing in this class clears it.
		/// </summary>
		public bool gsTimeout = false;


		protected AutoServerProxy proxy;
		/// <summary>
		/// Not assigned in this class; the overrides below report them as KB values, and
		/// /match/info/ prints them.
		/// </summary>
		public uint usedMemory;
		public uint unusedMemory;
		public uint reservedMemory;
		public float timeScale;
		public int renderedFrameCount;
		public ulong matchId;
		protected override void ProfileBegin(String name)
		{
		}
		protected override void ProfileEnd()
		{
		}
		protected override uint UsedMemoryKB => usedMemory;
		protected override uint UnusedMemoryKB => unusedMemory;
		protected override uint ReservedMemoryKB => reservedMemory;

		/// <summary>
		/// Held for the restart-and-update part of every ProcessMatch iteration.
		/// </summary>
		public object LockObject = new object();
		public GameMatchWorker(Net net, MatchMonitor monitor) : base(net, monitor)
		{
			// Counts must stay powers of two for the masks to work: with 64 the mask is 63, so
			// time 130 maps to slot 130 & 63 = 2.
			MaxHistoryCount = 64;
			MaxCommandsCount = 64;
			MaxHistoryMask = MaxHistoryCount - 1;
			MaxCommandsMask = MaxCommandsCount - 1;
			history = new History[MaxHistoryCount];
			avatarStateHistory = new SavedAvatarState[MaxCommandsCount];
			commands = new Common.Game.Commands.Command[MaxCommandsCount];
		}

		/// <summary>
		/// Volatile so writes from another thread reach the loop without locking; forceStop ends
		/// the loop and forceRestart is consumed inside the lock.
		/// </summary>
		public volatile bool forceStop = false;
		public volatile bool forceRestart = false;

		public void ProcessMatch()
		{
			// Card actions are produced once before the first tick; the restart path repeats this
			// after recopying the cards.
			gamestate.ProduceCardsActions();
			while (!forceStop)
			{
				Int64 time = timer.ElapsedMilliseconds;
				try
				{
					lock (LockObject)
					{
						if (forceRestart)
						{
							// Cleared before StartMatch so a single request causes a single
							// restart, even if StartMatch throws.
							forceRestart = false;
							StartMatch();
							gamestate.items.Copy(LobbyNet.instance.Items);
							gamestate.cards.Copy(LobbyNet.instance.Cards);
							gamestate.ProduceCardsActions();
							// The column patcher is pointed at the freshly copied tables again
							// after each restart, as in Start.
							tablePacker.columnPatcher.items = gamestate.items;
							tablePacker.columnPatcher.cards = gamestate.cards;
						}
						// Once a match result has arrived, ticking stops but the loop keeps
						// sleeping until forceStop.
						if (!matchResultRecieved)
						{
							Update();
						}
					}
				}
				catch (Exception e)
				{
					// Exceptions are only logged, so a failing tick does not end the loop; the
					// next iteration runs normally.
					Log.Error(LogTag.MATCH, e.Message);
					Log.Error(LogTag.MATCH, e.StackTrace);
					if (e.InnerException != null)
					{
						Log.Error(LogTag.MATCH, e.InnerException.Message);
						Log.Error(LogTag.MATCH, e.InnerException.StackTrace);
					}
				}

				// Sleeps off the rest of one tick period: if Ticks.PerSecond were 50, passTime is
				// 20 ms, and an iteration that took 7 ms sleeps (int)13 = 13 ms.
				float passTime = 1000.0f / Ticks.PerSecond;
				float defaultSleepTime = passTime - (timer.ElapsedMilliseconds - time);

				// With a millisecond or less of slack, or when the iteration overran, the next
				// iteration starts at once.
				if (defaultSleepTime > 1.0f)
				{
					System.Threading.Thread.Sleep((int)defaultSleepTime);
				}
			}

			// Reached only after forceStop; Kill closes the proxy server.
			Kill();
		}

		public override void Start()
		{
			// The scene is built from the physics description held in SceneManager.ScenePhysics,
			// and its processors use this worker's query executor.
			phyBoss = new PhyBoss((ES.Monitor) monitor);
			phyBoss.SetBackend((_ => new PhyBepuBackend(_)));
			PhyBepu.ReadBepuDescMemory(SceneManager.ScenePhysics, out var descs);
			phyScene = phyBoss.backend.CreateScene(descs);
			phyScene.GeneratePhysicsProcessors(queryExecutor);
			phyScene.logger = Log;

			// The description has been turned into phyScene, so the shared reference is dropped.
			SceneManager.ScenePhysics = null;			

			// Must follow phyScene creation, because the processor set receives this worker and
			// phyScene as arguments.
			InitProcessors();

			proxy = new AutoServerProxy();
			// InitServer can return null; then nothing is logged and the monitor is not given a
			// server here.
			www = proxy.InitServer("clientmatch", 7100, 7072);
			if (www != null)
			{
				monitor.Log.Log(LogTag.MATCH, $"started match autoserver on port {www.Port}");
				monitor.InitWWW(www);
			}

			ClientAnalytics.instance.SendEvent(new GameEvent("matchStart").AddParam("match", LobbyNet.instance.CurrentMatchId));


			net.log.Log(LogTag.MATCH, $"starting match on server {net.ServerAddress} scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
			// Items and cards are copied from the lobby after StartMatch, the same order the
			// restart path uses.
			StartMatch();

			gamestate.items.Copy(LobbyNet.instance.Items);
			gamestate.cards.Copy(LobbyNet.instance.Cards);

			tablePacker.columnPatcher.items = gamestate.items;
			tablePacker.columnPatcher.cards = gamestate.cards;

            monitor.RegisterWWW(phyScene.RegisterWWW);
			monitor.RegisterWWW((AutoServer.Server w, Editor editor) =>
			{
				gamestate.RegisterWWW(www, editor, (request, f) => { return f(request); });

				// Steps one tick by hand: starts the tick, syncs monitor time, runs only the
				// actions processors and returns the new time as text.
				www.AddHandler("/state/advance/", (req) =>
				{
					gamestate.StartTick();
					monitor.time = gamestate.Time;
					gamestate.RunProcessors(processors.actions);
					return gamestate.Time.ToString();
				});
				
				www.AddHandler("/state/history/rollback/", (req) =>
				{
					// The request body is a tick time; the tables of the history entry with that
					// time overwrite the live tables, and other state is left as is.
					var time = Int32.Parse(req);
					var entry = history.First(h => h.time == time);
					gamestate.tables.Copy(entry.tables);
					return time.ToString();
				});

				www.AddHandler("/state/history/list/", (req) =>
				{
					var str = new System.Text.StringBuilder();
					str.Append("[");
					// Lists each history slot's time in array order, with a comma after each one,
					// e.g. [5,6,].
					foreach (var h in history)
					{
						str.Append(h.time + ",");
					}
					str.Append("]");
					return str.ToString();
				});

				www.AddHandler("/match/info/", (req) =>
				{
					System.Text.StringBuilder str = new System.Text.StringBuilder();

					// Builds an object literal with unquoted keys and single-quoted strings;
					// GS_apply_lag is how far the last received time is ahead of the applied game
					// state time.
					str.Append("{\n");
					str.AppendFormat("\tServerAddress:'{0}',\n", net.ServerAddress);
					str.AppendFormat("\tSessionKey:{0},\n", net.SessionKey);
					str.AppendFormat("\tphyDescTables_version:{0},\n", gamestate.phyDescTables.Version);
					str.AppendFormat("\tprofiles_version:{0},\n", gamestate.profiles.Version);
					str.AppendFormat("\titems_version:{0},\n", gamestate.items.Version);
					str.AppendFormat("\tcards_version:{0},\n", gamestate.cards.Version);
					str.AppendFormat("\tmatchResult_version:{0},\n", gamestate.matchState.Version);

					//local info					
					str.AppendFormat("\tlocalUserID:{0},\n", localUserID);
					str.AppendFormat("\tlocalClientID:{0},\n", localClientID);
					str.AppendFormat("\tlocalAvatarID:{0},\n", localAvatarID);
					str.AppendFormat("\tyaw:{0},\n", localInput.yaw);
					str.AppendFormat("\tpitch:{0},\n", localInput.pitch);
					str.AppendFormat("\tbuttons:'{0}',\n", localInput.buttons);
					str.AppendFormat("\tGS_apply_lag:{0},\n", lastReceivedTime - this.gamestate.Time);
					str.AppendFormat("\trenderedFrameCount:{0},\n", renderedFrameCount);
					str.AppendFormat("\tgamestate_Time:{0},\n", gamestate.Time);
					str.AppendFormat("\tunity_timescale:{0},\n", timeScale);
					str.AppendFormat("\tlocalTime:{0},\n", localTime);
					str.AppendFormat("\ttotalTickCount:{0},\n", totalTickCount);
					str.AppendFormat("\tlastReceivedTime:{0},\n", lastReceivedTime);
					str.AppendFormat("\tlastAppliedTime:{0},\n", lastAppliedTime);
					str.AppendFormat("\tlastConfirmedTime:{0},\n", lastConfirmedTime);
					str.AppendFormat("\tgsLeadTime:{0},\n", netLeadTime);
					str.AppendFormat("\tcounters_time:{0},\n", displayCounters.measureTime);
					str.AppendFormat("\tcounters_frames:{0},\n", displayCounters.frames);
					str.AppendFormat("\tcounters_localTime:{0},\n", displayCounters.localTime);
					str.AppendFormat("\tUsedMemoryKB:{0},\n", UsedMemoryKB);
					str.AppendFormat("\tUnusedMemoryKB:{0},\n", UnusedMemoryKB);
					str.AppendFormat("\tReservedMemoryKB:{0},\n", ReservedMemoryKB);
					str.AppendFormat("\tpacketsSentToServer:{0},\n", packetsSentToServer);
					str.AppendFormat("\tpacketsReceivedFromServer:{0},\n", packetsReceivedFromServer);
					str.AppendFormat("\tpacketsSentByServer:{0},\n", packetsSentByServer);
					str.AppendFormat("\tpacketsReceivedByServer:{0},\n", packetsReceivedByServer);
					str.AppendFormat("\tpacketsSentLost:{0},\n", packetsSentLost);
					str.AppendFormat("\tpacketsRecvLost:{0},\n", packetsRecvLost);

					//performance info
					str.AppendFormat("\tstateFragments_count:{0},\n\tstateFragments_size:{1},\n", stateFragments.totalFragments, stateFragments.fullSize);
					str.AppendFormat("\tprofileFragments_count:{0},\n\tprofileFragments_size:{1},\n", profileFragments.totalFragments, profileFragments.fullSize);
					str.AppendFormat("\titemFragments_count:{0},\n\titemFragments_size:{1},\n", itemFragments.totalFragments, itemFragments.fullSize);
					str.AppendFormat("\tcardFragments_count:{0},\n\tcardFragments_size:{1},\n", cardFragments.totalFragments, cardFragments.fullSize);
					str.AppendFormat("\tphysicsFragments_count:{0},\n\tphysicsFragments_size:{1},\n", physicsFragments.totalFragments, physicsFragments.fullSize);
					str.AppendFormat("\tmatchFragments_count:{0},\n\tmatchFragments_size:{1},\n", matchFragments.totalFragments, matchFragments.fullSize);
					str.AppendFormat("\tachievementFragments_count:{0},\n\tachievementFragmentss_size:{1},\n", achievementFragments.totalFragments, achievementFragments.fullSize);
					str.AppendFormat("\tinputActions:{0},\n", gamestate.inputActions.inputAction.count);
					str.AppendFormat("\tlastSentPacketSizeCommand:{0},\n", lastSentPacketSizeCommand);
					str.Append("}");

					return str.ToString();
				});


				editor.AddTableSetEdit("profiles", () => { return gamestate.profiles; });
				editor.AddTableSetEdit("matchstate", () => { return gamestate.matchState; });
				editor.AddTableSetEdit("achievements/pending", () => { return gamestate.pendingAchievements; });

				editor.AddTableSetEdit("input", () => { return this.gamestate.inputActions; });

				www.AddHandler("/processors/list/", (req) =>
				{ return processors.List(); });
			});

			// Kept so OnMatchDoesNotExist can tell whether the lobby still points at this match.
			matchId = LobbyNet.instance.CurrentMatchId;
		}

		public override void Kill()
		{
			// Proxy is null unless Start ran.
			if (proxy != null)
			{
				proxy.Close();
			}
		}

		public bool hideLoadingScreen;
		protected override void HideLoadingScreen()
		{
			// Only records the request in a public flag; nothing here changes the UI.
			hideLoadingScreen = true;
		}

		#region PROCESSOR MAKERS
		[ProcessorMaker(ProcessorName.PRODUCE_CHARACTER_INPUT_ACTIONS)]
		public Action<GameState> MakeProducerInputActions(QueryExecutor queryExecutor)
		{
			var InputActions = GameState.MakeProducerInputActions(queryExecutor);
			var ClearInput = GameState.MakeProcessorClearActions(queryExecutor);

			Action<GameState> f =
			(gs) =>
			{
				// Input actions are cleared and rebuilt every tick from the stored commands.
				ClearInput(gs);

				// Passes the previous tick's buttons as well; the mask wraps the index, so at
				// localTime 64 the current slot is 0 and the previous is 63, and at 0 the index -1
				// & 63 is 63.
				InputActions(gs, commands[localTime & MaxCommandsMask], commands[(localTime - 1) & MaxCommandsMask].buttons);
			};
			return f;
		}
		#endregion

		protected override void UpdateProxy()
		{
			proxy.Update();
		}
		protected override void ProcessGSTimeout()
		{
			// Flags the timeout only once and never after the match has finished.
			if (!gsTimeout && !IsFinished())
			{
				gsTimeout = true;
			}
		}


		#region INITIALIZATION AND PROCESSOR UPDATES

		private void InitProcessors()
		{
			// Processors are built for GameState with the CLIENT flag, and the worker and physics
			// scene are passed as arguments.
			processors = new Processors<GameState>(
				new System.Type[] { typeof(GameState) }
				, new object[] { this, this.phyScene }
				, queryExecutor
				, ProcessorFlags.CLIENT);
		}
		#endregion

		#region Processors
		public float cameraYOffset;
		public float fallSpeed;

		protected override void UpdatePhysics()
		{
			phyScene.setControllers(gamestate);		
		}

		protected override void SetLocalController()
		{
			// With no own avatar, or in replay, a fixed controller id is used instead of
			// localAvatarID.
			if (replayMode || localAvatarID == 0)
			{
				phyScene.SetLocalController(123);
			}
			else
			{
				phyScene.SetLocalController(localAvatarID);
			}
		}

		protected override void SetControllers()
		{
			phyScene.setControllers(gamestate);
		}

		public override void EnableReplayMode(ulong avatarId) { }
		public override void DisableReplayMode() { }

		[ProcessorMaker(ProcessorName.GetCharacterControllerVars)]
		public Action<GameState> AddCharacterControllerVars(QueryExecutor queryExecutor)
		{
			// Joins an id list with the character controller table, so Exec visits only the ids
			// placed in helperIdList.
			var localQuery =
				new Query().
					Join<IdTables>().Components<EmptyIdComponent>(ts => ts.ids).
					Join<GameStateTables>().Components<CharacterController>(ts => ts.characterController).
					Prepare(queryExecutor);


			return delegate (GameState gs)
			{
				// Without a local avatar nothing is read, and both values keep their last values.
				if (localAvatarID != 0)
				{
					helperIdList.ids.Clear();
					helperIdList.ids.Add(localAvatarID);
					localQuery.Exec(helperIdList, gs.tables,
						(ulong localId, ref EmptyIdComponent tmp, ulong avatarID, ref CharacterController ctrl) =>
						{
							// The step offset is subtracted and then clamped: at 0.3, a stepOffset
							// of -0.1 gives 0.4, which is clamped to 0.325.
							cameraYOffset -= ctrl.stepOffset;
							cameraYOffset = Math.Max(cameraYOffset, -CameraYMaxOffset);
							cameraYOffset = Math.Min(cameraYOffset, CameraYMaxOffset);

							// Keeps the largest fall speed seen; this processor never lowers it.
							fallSpeed = Math.Max(ctrl.fallSpeed, fallSpeed);

						});
				}
			};
		}
		#endregion

		protected override void OnMatchDoesNotExist()
		{
			// Acts once per match, and only while the lobby is still on this match; clearing
			// matchId stops repeats.
			if (matchId != 0 && LobbyNet.instance.CurrentMatchId == matchId)
			{
				Log.Warning(LogTag.MATCH, "Match does not exist! Loading next match (reconnect)", LobbyNet.instance.CurrentMatchId);
				ClientAnalytics.instance.SendEvent(new GameEvent("matchDoesNotExist").AddParam("match", LobbyNet.instance.CurrentMatchId));
				matchId = 0;
			}
		}


		[ProcessorMaker(ProcessorName.PROCESSOR_ADD_INPUT_COMMANDS)]
		public Action<GameState> MakeProcessorAddInputCommands(QueryExecutor queryExecutor)
		{

			Action<GameState> p =
			(gs) =>
			{
				// Records at most one command for each localTime; repeat calls in the same tick
				// return early.
				if (lastInputTime >= localTime)
				{
					return;
				}

				// Overwrites the ring slot of the command from 64 ticks earlier.
				int index = localTime & MaxCommandsMask;
				commands[index].time = localTime;
				commands[index].observeTime = observedTime;
				commands[index].client = localClientID;
				// Live input is recorded only for a living local avatar outside replay; otherwise
				// the command is marked dead, with zeroed buttons and view angles.
				if (localAvatarID != 0 && !replayMode)
				{
					commands[index].alive = true;
					commands[index].buttons = localInput.buttons;
					commands[index].pitch = localInput.pitch;
					commands[index].yaw = localInput.yaw;
					commands[index].hitBoxType = localInput.hitBoxType;
					commands[index].hitMannequinID = localInput.hitMannequinID;
					prevButtons = localInput.buttons;
				}
				else
				{
					commands[index].alive = false;
					commands[index].buttons = 0;
					commands[index].pitch = 0;
					commands[index].yaw = 0;
				}

				// Respawn is added even to a dead command, and the request is consumed so it is
				// sent only once.
				if (localInput.respawn)
				{
					commands[index].buttons |= Buttons.RESPAWN;
				}
				localInput.respawn = false;

				lastInputTime = localTime;
			};
			return p;
		}
	}
}
