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

		public struct DisplayCounters
		{
			public long measureTime;
			public int frames;
			public int localTime;
		}

		// сборка сообщения из фрагментов
		public class Fragments
		{
			public int version = -1;
			public int totalFragments;
			public int fullSize;
			public int received;
			public byte[][] data = new byte[0][];
		}

		public const int GSTimeoutMs = 10000;
		public const int MaxCommandsInPacket = 8;

		public GameState gamestate;
		public Net net;
		public MatchMonitor monitor;
		public ILogger Log;
		public QueryExecutor queryExecutor = new QueryExecutor(null);
		public Processors<GameState> processors;
		public AutoServer.Server www;
		public TablePacker tablePacker;
		public IdTables helperIdList = new IdTables();

		public History[] history;
		public SavedAvatarState[] avatarStateHistory;
		public Command[] commands;
		public int MaxHistoryCount;
		public int MaxHistoryMask;
		public int MaxCommandsCount;
		public int MaxCommandsMask;

		public ulong localUserID;
		public ulong localClientID;
		public ulong localAvatarID;
		public int localTime;
		public int observedTime;
		public int lastInputTime;
		public Buttons prevButtons;
		public int lastReceivedTime;
		public int lastAppliedTime;
		public int lastConfirmedTime;
		public int totalTickCount;
		public bool replayMode;
		public bool matchResultRecieved;
		public LocalInput localInput = new LocalInput();

		public int netLeadTime = 3;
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
		public bool prokrutka;
		public int podkrutka;
		public int serverFutureCommandsMin;
		public int serverFutureCommandsMax;
		public int idleTickCount;
		public int extrapolatedTickCount;
		public int serverCommandLoss;
		public bool mispredicted;
		public bool applyTimeout;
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

		public bool IsFinished()
		{
			return matchResultRecieved;
		}

		// время, после которого можно возродиться (0 - сразу, -1 - нельзя)
		public int GetRespawnTime()
		{
			if (localClientID == 0 || localAvatarID != 0)
				return -1;
			AllowRespawn allow = new AllowRespawn();
			if (gamestate.tables.allowRespawn.TryGetCopy(localClientID, ref allow))
				return allow.afterTime;
			return -1;
		}
	}
}
