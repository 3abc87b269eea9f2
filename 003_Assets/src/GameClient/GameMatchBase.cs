/*
 * Update drives the match in a fixed order. First Receive drains the network, reassembles
 * fragmented messages of each kind and applies full or delta game states into a ring of history
 * slots, re-predicting the local avatar from each one. Once a state has arrived, Tick advances
 * local time and SendCommands sends the commands the server has not confirmed. An Acknowledge with
 * every table version goes out on each call, and then timeouts and per-second counters are
 * updated. StartMatch loops over history, commands and avatarStateHistory, so those arrays and
 * their counts and masks must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Common;
using Common.Debug;
using Common.Game;
using Common.Game.Commands;
using Common.Game.Input;
using Common.Game.Physics;
using Common.Game.Protocol;
using ES;


namespace GameClient
{
	// матч на потоке воркера: приём состояния игрового сервера по фрагментам, предсказание своего аватара по своим
	// командам, отправка команд, история состояний, таймауты и статистика сети
	public abstract class GameMatchBase
	{
		public class LocalInput
		{
			public float yaw;
			public float pitch;
			public Buttons buttons;
			public bool respawn;
			public HitBoxType hitBoxType;
			public ulong hitMannequinID;
		}

		// состояние сервера на время time
		public struct History
		{
			public int time;
			public GameStateTables tables;
		}

		// положение своего аватара, предсказанное на время time
		public struct SavedAvatarState
		{
			public int time;
			public Transformation transformation;
		}

		/// <summary>
		/// Snapshot refreshed once a second by UpdateCounters; frames counts Update calls since the
		/// last snapshot and is zeroed there.
		/// </summary>
		public struct DisplayCounters
		{
			public long measureTime;
			public int frames;
			public int localTime;
		}

		// сборка сообщения из фрагментов
		public class Fragments
		{
			/// <summary>
			/// -1 means no assembly is in progress; StartMatch and a completed Assemble reset it.
			/// </summary>
			public int version = -1;
			public int totalFragments;
			public int fullSize;
			public int received;
			public byte[][] data = new byte[0][];
		}

		/// <summary>
		/// If no packet of any kind arrives for this many milliseconds, Update calls
		/// ProcessGSTimeout, again on every call while the silence lasts.
		/// </summary>
		public const int GSTimeoutMs = 10000;
		/// <summary>
		/// Caps the commands in one Command packet; SendCommands reserves 64 bytes of buffer per
		/// command.
		/// </summary>
		public const int MaxCommandsInPacket = 8;

		public GameState gamestate;
		public Net net;
		public MatchMonitor monitor;
		public ILogger Log;
		public QueryExecutor queryExecutor = new QueryExecutor(null);
		public Processors<GameState> processors;
		public PhyBoss phyBoss;
		public PhyBepuScene phyScene;
		public AutoServer.Server www;
		public TablePacker tablePacker;
		public IdTables helperIdList = new IdTables();

		public History[] history;
		public SavedAvatarState[] avatarStateHistory;
		public Command[] commands;
		/// <summary>
		/// Ring sizes and index masks: time &amp; mask picks the slot, so with a count of 64 and a
		/// mask of 63, time 130 lands in slot 2.
		/// </summary>
		public int MaxHistoryCount;
		public int MaxHistoryMask;
		public int MaxCommandsCount;
		public int MaxCommandsMask;

		public ulong localUserID;
		public ulong localClientID;
		public ulong localAvatarID;
		/// <summary>
		/// Predicted client tick, kept about netLeadTime ahead of lastReceivedTime; it stays 0
		/// until the first state is applied.
		/// </summary>
		public int localTime;
		public int observedTime;
		/// <summary>
		/// SendCommands sends only when this equals localTime; ApplyState pulls it back to the
		/// state time when it moves localTime forward.
		/// </summary>
		public int lastInputTime;
		public Buttons prevButtons;
		/// <summary>
		/// Game time of the newest applied server state; 0 means none yet, which holds back Tick
		/// and SendCommands and keeps Hello repeating.
		/// </summary>
		public int lastReceivedTime;
		public int lastAppliedTime;
		/// <summary>
		/// Latest command time the server has accepted; SendCommands starts the next packet right
		/// after it.
		/// </summary>
		public int lastConfirmedTime;
		public int totalTickCount;
		public bool replayMode;
		public bool matchResultRecieved;
		public LocalInput localInput = new LocalInput();

		/// <summary>
		/// Ticks of prediction ahead of the newest state; for example, when localTime has fallen
		/// behind, state 100 moves it to 103.
		/// </summary>
		public int netLeadTime = 3;
		/// <summary>
		/// Sent to the server as lerpTime and added to netLeadTime in the isHighPing threshold.
		/// </summary>
		public int netLerpTime = 8;
		public int netServerTime;
		public Stopwatch timer = new Stopwatch();
		public DisplayCounters displayCounters;

		public Fragments stateFragments = new Fragments();
		public Fragments profileFragments = new Fragments();
		public Fragments itemFragments = new Fragments();
		public Fragments cardFragments = new Fragments();
		public Fragments physicsFragments = new Fragments();
		public Fragments matchFragments = new Fragments();
		public Fragments achievementFragments = new Fragments();

		public uint packetsSentToServer;
		public uint packetsReceivedFromServer;
		public uint packetsSentByServer;
		public uint packetsReceivedByServer;
		public float packetsSentLost;
		public float packetsRecvLost;
		public int lastSentPacketSizeCommand;

		public int deathTime;
		public int respawnCount;
		public long GSCurrentTimeout;
		public long DataCurrentTimeout;
		public bool isPacketLoss;
		public bool isHighPing;
		/// <summary>
		/// prokrutka is set when a state forces localTime forward after the first state; podkrutka
		/// adds up the extra ticks Tick runs in one call.
		/// </summary>
		public bool prokrutka;
		public int podkrutka;
		public int serverFutureCommandsMin;
		public int serverFutureCommandsMax;
		public int idleTickCount;
		public int extrapolatedTickCount;
		public int serverCommandLoss;
		public bool mispredicted;
		public bool applyTimeout;
		/// <summary>
		/// Starts at int.MaxValue so that Math.Min takes the first measured lag.
		/// </summary>
		public int applyLagMin = int.MaxValue;
		public int applyLagMax;
		public int debugShowLead;
		public int debugShowTicksPerFrame;
		public int debugShowRawTicksPerFrame;
		public int totalIncomingBytesPerSecGamestate;
		public int totalIncomingBytesPerSecMatchstate;
		public int totalIncomingBytesPerSecAchievements;
		public int totalOutgoingBytesPerSecCmd;
		public int totalOutgoingCountCommand;
		public int totalOutgoingCountCommandSelf;
		public int totalCommandSize;

		public Table<PossessionHealth> possessionHealthUpdate = new Table<PossessionHealth>();

		/// <summary>
		/// NewGameState reads the monitor field, so monitor has to be assigned before it.
		/// </summary>
		public GameMatchBase(Net net, MatchMonitor monitor)
		{
			this.net = net;
			this.monitor = monitor;
			Log = monitor.Log;
			localUserID = net.UserID;
			gamestate = NewGameState();
		}

		public abstract void Start();
		public abstract void Kill();
		protected abstract void ProfileBegin(String name);
		protected abstract void ProfileEnd();
		protected abstract uint UsedMemoryKB { get; }
		protected abstract uint UnusedMemoryKB { get; }
		protected abstract uint ReservedMemoryKB { get; }
		protected abstract void HideLoadingScreen();
		protected abstract void UpdateProxy();
		protected abstract void ProcessGSTimeout();
		protected abstract void UpdatePhysics();
		protected abstract void SetLocalController();
		protected abstract void SetControllers();
		public abstract void EnableReplayMode(ulong avatarId);
		public abstract void DisableReplayMode();
		protected abstract void OnMatchDoesNotExist();

		GameState NewGameState()
		{
			return new GameState(monitor, new TableComparer(), new PhyDescTables(), new UserTables(), new ItemTables(),
				new CardTables(), new MatchStateTables(), new InputActionTables(), new NavAgentTables(), new AchievementTables(), null);
		}

		/// <summary>
		/// Millisecond stamps from timer; StartMatch restarts the timer and zeroes them.
		/// </summary>
		long lastPacketTime;
		long lastStateTime;
		long lastHelloTime;
		long lastCountersTime;
		/// <summary>
		/// Bytes counted since the last per-second snapshot; UpdateCounters moves them into the
		/// totals and zeroes them.
		/// </summary>
		int incomingGamestate, incomingMatchstate, incomingAchievements, outgoingCmd;
		/// <summary>
		/// Ensures the first applied state hides the loading screen only once for each StartMatch.
		/// </summary>
		bool stateShown;

		// (пере)подключение к матчу сервера: пустое состояние, Hello
		public void StartMatch()
		{
			localUserID = net.UserID;
			gamestate = NewGameState();
			// The packer is rebuilt for every match, and its column patcher reads the profiles of
			// the new gamestate, so it must come after NewGameState.
			tablePacker = new TablePacker();
			tablePacker.columnPatcher.users = gamestate.profiles;
			for (int i = 0; i < MaxHistoryCount; i++)
				history[i] = new History { time = -1, tables = new GameStateTables() };
			for (int i = 0; i < MaxCommandsCount; i++)
			{
				commands[i] = new Command();
				// Predictions also start at time -1, so no entry from an earlier connection is
				// compared for misprediction.
				avatarStateHistory[i] = new SavedAvatarState { time = -1 };
			}
			// Drops partial fragment sets left from an earlier connection.
			foreach (var f in new[] { stateFragments, profileFragments, itemFragments, cardFragments, physicsFragments, matchFragments, achievementFragments })
				f.version = -1;

			localClientID = 0;
			localAvatarID = 0;
			localTime = 0;
			observedTime = 0;
			lastInputTime = 0;
			lastReceivedTime = 0;
			lastAppliedTime = 0;
			lastConfirmedTime = 0;
			matchResultRecieved = false;
			possessionHealthUpdate.Clear();
			stateShown = false;

			// The timer restarts at zero, so the Hello resend delay and both timeouts count from
			// this call.
			timer.Restart();
			lastPacketTime = 0;
			lastStateTime = 0;
			lastCountersTime = 0;
			SendHello();
		}

		void SendHello()
		{
			lastHelloTime = timer.ElapsedMilliseconds;
			net.Send(new C2GS.Hello { version = Common.Protocol.version });
			packetsSentToServer++;
			Log.Log(LogTag.MATCH, $"hello to {net.ServerAddress}");
		}

		// тик воркера: приём, применение состояния с предсказанием, свой тик и команда серверу, подтверждения, таймауты
		public void Update()
		{
			long now = timer.ElapsedMilliseconds;

			ProfileBegin("receive");
			Receive();
			ProfileEnd();

			// After the match result nothing more runs: no ticks, acknowledgements, timeouts or
			// counters, though Receive still drains the network.
			if (matchResultRecieved)
				return;

			// Until a state is applied, Hello is resent whenever more than 500 ms have passed
			// since the last one.
			if (lastReceivedTime == 0 && now - lastHelloTime > 500)
				SendHello();

			if (lastReceivedTime != 0)
			{
				ProfileBegin("tick");
				Tick();
				ProfileEnd();
				SendCommands();
			}
			// Sent on every call, also before the first state, with the last applied state time
			// and the version of each table set.
			SendAcknowledge();

			GSCurrentTimeout = now - lastPacketTime;
			DataCurrentTimeout = now - lastStateTime;
			// Flags more than a second without a new state, but only once states have started
			// arriving.
			applyTimeout = lastReceivedTime != 0 && DataCurrentTimeout > 1000;
			if (GSCurrentTimeout > GSTimeoutMs)
				ProcessGSTimeout();

			UpdateCounters(now);
			UpdateProxy();
		}

		void Receive()
		{
			Net.Received r;
			// Drains every queued message in one call; each message of any kind counts as server
			// activity for GSCurrentTimeout.
			while (net.Receive(out r))
			{
				var msg = r.message;
				lastPacketTime = timer.ElapsedMilliseconds;
				packetsReceivedFromServer++;
				// The server's own packet counters come with every message and feed the loss
				// ratios in UpdateCounters.
				packetsSentByServer = msg.packetsSent;
				packetsReceivedByServer = msg.packetsReceived;

				if (msg is GS2C.MatchDoesNotExist)
				{
					OnMatchDoesNotExist();
				}
				else if (msg is GS2C.FullState)
				{
					incomingGamestate += r.data.Length;
					var state = (GS2C.FullState)msg;
					var data = Assemble(stateFragments, msg, r.data);
					if (data != null)
						ApplyState(state, data);
				}
				else if (msg is GS2C.Profiles)
				{
					var data = Assemble(profileFragments, msg, r.data);
					// A table set is unpacked only when the assembled version differs from the one
					// held, so a resend of the same version is ignored.
					if (data != null && msg.tablesVersion != gamestate.profiles.Version)
						TableSetPacker.UnpackFull(gamestate.profiles, new BitPacker(data));
				}
				else if (msg is GS2C.PhysicsDesc)
				{
					var data = Assemble(physicsFragments, msg, r.data);
					if (data != null && msg.tablesVersion != gamestate.phyDescTables.Version)
						TableSetPacker.UnpackFull(gamestate.phyDescTables, new BitPacker(data));
				}
				else if (msg is GS2C.Items)
				{
					var data = Assemble(itemFragments, msg, r.data);
					if (data != null && msg.tablesVersion != gamestate.items.Version)
						TableSetPacker.UnpackFull(gamestate.items, new BitPacker(data));
				}
				else if (msg is GS2C.Cards)
				{
					var data = Assemble(cardFragments, msg, r.data);
					if (data != null && msg.tablesVersion != gamestate.cards.Version)
					{
						TableSetPacker.UnpackFull(gamestate.cards, new BitPacker(data));
						// Card actions are produced only when the cards actually change.
						gamestate.ProduceCardsActions();
					}
				}
				else if (msg is GS2C.MatchState)
				{
					incomingMatchstate += r.data.Length;
					var data = Assemble(matchFragments, msg, r.data);
					if (data != null && msg.tablesVersion != gamestate.matchState.Version)
						TableSetPacker.UnpackFull(gamestate.matchState, new BitPacker(data));
				}
				else if (msg is GS2C.PendingAchievements)
				{
					incomingAchievements += r.data.Length;
					var data = Assemble(achievementFragments, msg, r.data);
					if (data != null && msg.tablesVersion != gamestate.pendingAchievements.Version)
						TableSetPacker.UnpackFull(gamestate.pendingAchievements, new BitPacker(data));
				}
				else if (msg is GS2C.MatchResult)
				{
					var users = new UserTables();
					// The match result is not fragmented; it is unpacked straight into a throwaway
					// UserTables, of which only possession health is kept.
					TableSetPacker.UnpackFull(users, new BitPacker(r.data));
					possessionHealthUpdate.Copy(users.possessionHealth);
					matchResultRecieved = true;
					Log.Log(LogTag.MATCH, $"match result at {lastReceivedTime}, possessions worn {possessionHealthUpdate.count}");
				}
			}
		}

		// фрагменты одной версии собираются в целое; null пока не собраны все
		byte[] Assemble(Fragments f, GS2C.Message msg, byte[] data)
		{
			// Full states are versioned by game time and table sets by tablesVersion, so fragments
			// of state 200 and state 201 never mix.
			int version = msg is GS2C.FullState ? ((GS2C.FullState)msg).gameTime : msg.tablesVersion;
			// A new version or a different fragment count discards everything gathered so far.
			if (f.version != version || f.totalFragments != msg.totalFragments)
			{
				f.version = version;
				f.totalFragments = msg.totalFragments;
				f.received = 0;
				f.data = new byte[msg.totalFragments][];
			}
			// Out-of-range indices and duplicate fragments are dropped, so received counts
			// distinct fragments.
			if (msg.fragment >= f.totalFragments || f.data[msg.fragment] != null)
				return null;
			f.data[msg.fragment] = data;
			// With 3 fragments, the first two calls return null and the third makes received 3 and
			// joins them in index order.
			if (++f.received < f.totalFragments)
				return null;

			int size = 0;
			foreach (var d in f.data)
				size += d.Length;
			var full = new byte[size];
			size = 0;
			foreach (var d in f.data)
			{
				Array.Copy(d, 0, full, size, d.Length);
				size += d.Length;
			}
			f.fullSize = size;
			// Reset so that a later resend of the same version starts a new assembly instead of
			// failing the duplicate check forever.
			f.version = -1;
			return full;
		}

		// состояние сервера на gameTime: целиком (ackVersion 0) или разностью от подтверждённого ackVersion
		void ApplyState(GS2C.FullState state, byte[] data)
		{
			// Old or repeated states are ignored, so gameTime has to grow from one applied state
			// to the next.
			if (state.gameTime <= lastReceivedTime)
				return;

			// History is a struct, so entry is a copy that shares the slot's tables object; the
			// copy is written back after its time is set.
			var entry = history[state.gameTime & MaxHistoryMask];
			if (state.ackVersion == 0)
			{
				TableSetPacker.UnpackFull(entry.tables, new BitPacker(data));
			}
			else
			{
				var baseEntry = history[state.ackVersion & MaxHistoryMask];
				// The base must still be in its slot and must not be the slot being written, which
				// happens when the two times are a ring size apart.
				if (baseEntry.time != state.ackVersion || baseEntry.tables == entry.tables)
				{
					Log.Warning(LogTag.MATCH, $"state {state.gameTime} on unknown state {state.ackVersion}");
					return;
				}
				TableSetPacker.Apply(tablePacker, baseEntry.tables, entry.tables, new BitPacker(data));
			}
			entry.time = state.gameTime;
			history[state.gameTime & MaxHistoryMask] = entry;

			// For example, localTime 110 and state 106 give a lag of 4; it is measured only once
			// localTime has been set.
			int lag = localTime - state.gameTime;
			if (localTime != 0)
			{
				applyLagMin = Math.Min(applyLagMin, lag);
				applyLagMax = Math.Max(applyLagMax, lag);
			}
			lastReceivedTime = state.gameTime;
			lastConfirmedTime = state.lastAcceptedCommandTime;
			netServerTime = state.gameTime;
			serverCommandLoss = state.lateCommandsCount;
			lastStateTime = timer.ElapsedMilliseconds;

			// The server state replaces the working game state, discarding earlier predictions,
			// which are rebuilt below.
			gamestate.tables.Copy(entry.tables);
			gamestate.Time = state.gameTime;
			lastAppliedTime = state.gameTime;
			FindLocal();
			SetControllers();

			var saved = avatarStateHistory[state.gameTime & MaxCommandsMask];
			Transformation server = new Transformation();
			// Counts as mispredicted when a prediction was saved for this same tick and the server
			// position differs by more than 0.1 in X/Z (squared distance over 0.01); height is not
			// compared.
			mispredicted = saved.time == state.gameTime && localAvatarID != 0 &&
				gamestate.tables.transformation.TryGetCopy(localAvatarID, ref server) &&
				(server.position.X - saved.transformation.position.X) * (server.position.X - saved.transformation.position.X) + (server.position.Z - saved.transformation.position.Z) * (server.position.Z - saved.transformation.position.Z) > 0.01f;

			// When localTime is not ahead of the state, it jumps to gameTime + netLeadTime, and
			// lastInputTime is clamped so SendCommands waits for input at the new tick.
			if (localTime < state.gameTime + 1)
			{
				prokrutka = localTime != 0;
				localTime = state.gameTime + netLeadTime;
				lastInputTime = Math.Min(lastInputTime, state.gameTime);
			}
			else
			{
				prokrutka = false;
			}

			// предсказание: свои команды от состояния сервера до своего времени
			int ownTime = localTime;
			// Replays every tick from gameTime+1 to the predicted time; state 100 with localTime
			// 103 runs ticks 101, 102 and 103. localTime is set on each step because RunTick saves
			// the avatar state under it.
			for (int t = state.gameTime + 1; t <= ownTime; t++)
			{
				localTime = t;
				RunTick();
			}
			localTime = ownTime;

			if (!stateShown)
			{
				stateShown = true;
				HideLoadingScreen();
				Log.Log(LogTag.MATCH, $"first state {state.gameTime}, client {localClientID} avatar {localAvatarID}");
			}
		}

		/// <summary>
		/// Linear scans in which the last matching row wins. Losing the avatar stamps deathTime,
		/// and gaining one counts a respawn.
		/// </summary>
		void FindLocal()
		{
			var clients = gamestate.tables.client;
			ulong clientID = 0;
			for (int i = 0; i < clients.count; i++)
				if (clients.data[i].user == localUserID)
					clientID = clients.ids[i];
			localClientID = clientID;

			var avatars = gamestate.tables.avatar;
			ulong avatarID = 0;
			for (int i = 0; i < avatars.count; i++)
				if (clientID != 0 && avatars.data[i].client == clientID)
					avatarID = avatars.ids[i];
			if (avatarID == 0 && localAvatarID != 0)
				deathTime = gamestate.Time;
			if (avatarID != 0 && localAvatarID == 0)
				respawnCount++;
			localAvatarID = avatarID;
		}

		/// <summary>
		/// Controller and physics are set before the tick runs, and the resulting local
		/// transformation is saved for that tick's misprediction check.
		/// </summary>
		void RunTick()
		{
			SetLocalController();
			UpdatePhysics();
			gamestate.StartTick();
			monitor.time = gamestate.Time;
			gamestate.RunProcessors(processors.actions);
			totalTickCount++;

			Transformation t = new Transformation();
			if (localAvatarID != 0 && gamestate.tables.transformation.TryGetCopy(localAvatarID, ref t))
				avatarStateHistory[localTime & MaxCommandsMask] = new SavedAvatarState { time = localTime, transformation = t };
		}

		// свой тик: время вперёд на тик (и догоняя сервер - до lead от его состояния, не больше 4 тиков), но не дальше
		// половины буфера команд от состояния сервера
		void Tick()
		{
			// With lead 3 and 64 commands, Tick idles once it is 35 ticks ahead of the newest
			// state, counting each skipped call in idleTickCount.
			if (localTime - lastReceivedTime >= netLeadTime + MaxCommandsCount / 2)
			{
				idleTickCount++;
				return;
			}
			int ticks = 0;
			do
			{
				localTime++;
				observedTime = lastReceivedTime;
				RunTick();
				ticks++;
			}
			while (localTime < lastReceivedTime + netLeadTime && ticks < 4);
			if (ticks > 1)
				podkrutka += ticks - 1;
			debugShowTicksPerFrame = ticks;
			debugShowLead = localTime - lastReceivedTime;
		}

		// последние команды, ещё не принятые сервером
		void SendCommands()
		{
			// Sends only when input has been recorded for the current tick.
			if (lastInputTime != localTime)
				return;
			// For example, confirmed 95 and local 110 send ticks 103 through 110, 8 commands; the
			// window never starts below tick 1.
			int first = Math.Max(Math.Max(lastConfirmedTime + 1, localTime - MaxCommandsInPacket + 1), 1);
			var buffer = new byte[MaxCommandsInPacket * 64];
			var packer = new BitPacker(buffer);
			uint length = 0;
			for (int t = first; t <= localTime; t++)
			{
				commands[t & MaxCommandsMask].Pack(packer);
				length++;
			}
			lastSentPacketSizeCommand = net.Send(new C2GS.Command
			{
				localTime = localTime,
				lastStateTime = lastReceivedTime,
				leadTime = localTime - lastReceivedTime,
				lerpTime = (uint)netLerpTime,
				length = length
			}, buffer, packer.Length);
			packetsSentToServer++;
			totalOutgoingCountCommand++;
			if (localAvatarID != 0)
				totalOutgoingCountCommandSelf++;
			totalCommandSize += lastSentPacketSizeCommand;
			outgoingCmd += lastSentPacketSizeCommand;
		}

		void SendAcknowledge()
		{
			net.Send(new C2GS.Acknowledge
			{
				lastStateTime = lastReceivedTime,
				profileVersion = gamestate.profiles.Version,
				physicsVersion = gamestate.phyDescTables.Version,
				itemsVersion = gamestate.items.Version,
				cardsVersion = gamestate.cards.Version,
				matchResultVersion = gamestate.matchState.Version,
				achievementVersion = gamestate.pendingAchievements.Version
			});
			packetsSentToServer++;
		}

		void UpdateCounters(long now)
		{
			displayCounters.frames++;
			if (now - lastCountersTime < 1000)
				return;
			lastCountersTime = now;
			displayCounters.measureTime = now;
			displayCounters.localTime = localTime;
			displayCounters.frames = 0;

			totalIncomingBytesPerSecGamestate = incomingGamestate;
			totalIncomingBytesPerSecMatchstate = incomingMatchstate;
			totalIncomingBytesPerSecAchievements = incomingAchievements;
			totalOutgoingBytesPerSecCmd = outgoingCmd;
			incomingGamestate = incomingMatchstate = incomingAchievements = outgoingCmd = 0;

			// For example, 100 sent with 85 received by the server gives 0.15, which sets
			// isPacketLoss (over 0.1); both ratios are clamped at 0.
			packetsSentLost = packetsSentToServer == 0 ? 0 : Math.Max(0, 1 - (float)packetsReceivedByServer / packetsSentToServer);
			packetsRecvLost = packetsSentByServer == 0 ? 0 : Math.Max(0, 1 - (float)packetsReceivedFromServer / packetsSentByServer);
			isPacketLoss = packetsSentLost > 0.1f || packetsRecvLost > 0.1f;
			// High ping means a lead over the newest state above netLeadTime + netLerpTime, which
			// is 11 ticks with the defaults.
			isHighPing = localTime - lastReceivedTime > netLeadTime + netLerpTime;
			debugShowRawTicksPerFrame = debugShowTicksPerFrame;
		}

		public bool IsFinished()
		{
			return matchResultRecieved;
		}

		// тиков до возрождения (0 - можно сейчас), -1 если возрождения нет (аватар жив или сервер не разрешил)
		public int GetRespawnTime()
		{
			AllowRespawn allow = new AllowRespawn();
			if (localClientID == 0 || localAvatarID != 0 || !gamestate.tables.allowRespawn.TryGetCopy(localClientID, ref allow))
				return -1;
			// For example, afterTime 500 at time 480 gives 20; once that time has passed, it gives
			// 0.
			return Math.Max(0, allow.afterTime - gamestate.Time);
		}
	}
}
