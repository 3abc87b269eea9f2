/*
 * Runs the client side of a match on Unity's main thread while a GameMatchWorker processes the
 * match on its own thread. Start sets up the animation and HUD query hooks, the game-state tables
 * and the per-frame managers, then launches the worker thread. Kill stops the worker and waits for
 * it. Each Update first syncs under the worker's lock: it copies the worker's game state and
 * status values and passes local input back. It then smooths rendered transforms through the
 * display tables, eases the camera offset, runs every manager and sends periodic analytics. Start
 * builds the delegates that Update calls, so Update must not run before Start.
 */
using BEPUutilities;
using Common;
using Common.Game;
using Common.Game.Physics;
using Common.Debug;
using GameClient.Managers;
using GameClient.Managers.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using System.Diagnostics;
using GameClient.UI;
using ES;
using GameClient.Inventory.Controllers;
using GameClient.Player;
using GameClient.UI.HUD;
using GameClient.UI.HUD.WeaponAmmo;
using GameClient.UI.LoadingScreens;
using GameClient.Analytics;
using GameClient.Network;
using Debug = UnityEngine.Debug;
using Time = UnityEngine.Time;
using Object = System.Object;
using Avatar = Common.Game.Avatar;
using Vector3 = BEPUutilities.Vector3;
using Monitor = System.Threading.Monitor;

namespace GameClient
{
    public class GameMatch
    {
        /// <summary>
        /// Client-only tables keyed by entity ID. transformation holds the pose that is actually
        /// rendered. transformationError holds the remaining offset between that pose and the
        /// authoritative one, which is faded out over several frames instead of snapping.
        /// </summary>
        public class DisplayTables : TableSet<DisplayTables>
        {
            public Table<Transformation> transformation;

            public Table<Transformation> transformationError;
        }

        /// <summary>
        /// Set by the constructor and cleared by Kill. GetMatchSeconds is reached through it in the
        /// match-finish events.
        /// </summary>
        public static GameMatch instance { get; private set; }

        /// <summary>
        /// Taken from the MatchMonitor that is also handed to the worker, so both sides log through
        /// the same monitor.
        /// </summary>
        public static Common.Debug.ILogger Log { get; private set; }

        /// <summary> length of interval for sending in match stats AN_MATC_P, sec.
        /// </summary>
        const int analPlayerInMatchSendIntervalSec = 15;

        /// <summary>
        /// Start sets this to 1/30, so Unity's fixed physics step runs at 30 steps per second while
        /// the match is active.
        /// </summary>
        protected float FixedDeltaTime
        {
            get { return Time.fixedDeltaTime; }
            set { Time.fixedDeltaTime = value; }
        }

        protected float RenderedFrameCount
        {
            get { return Time.renderedFrameCount; }
        }

        protected float DeltaTime
        {
            get { return Time.deltaTime; }
        }

        protected float TimeScale
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }

        /// <summary>
        /// Main-thread copy of the game state, refreshed from the worker's state on each successful
        /// Sync. Managers and the display queries read this copy, never the worker's.
        /// </summary>
        public GameState gamestate;
        public bool matchResultRecieved;
        public DisplayTables displayTables;
        public DecalRenderer DecalRenderer { get; private set; }
        public float cameraYOffset;
        public float fallSpeed;

        /// <summary>
        /// localClientID, localAvatarID, localTime and replayMode are overwritten from the worker
        /// on every successful Sync, so values set here elsewhere only last until the next sync.
        /// </summary>
        public ulong localUserID;
        public ulong localClientID;
        public ulong localAvatarID;
        public int localTime;
        public bool replayMode;
        public bool pauseMode;

        public int deathTime;
        public int respawnCount;
        public long GSCurrentTimeout;
        public long DataCurrentTimeout;

        /// <summary>
        /// 0.5 squared gives 0.25. A rendered position more than 0.5 units from the state starts a
        /// smoothed correction; smaller differences are simply overwritten.
        /// </summary>
        private readonly float positionErrorThresholdSquared = (float)Math.Pow(0.5, 2);
        private readonly float rotationErrorThresholdCos = (float)Math.Cos(Math.PI / 180 * 10);
        /// <summary>
        /// Units per second by which a position error shrinks. At 60 frames per second this is
        /// about 0.217 per frame, so a 1.0 error fades in about five frames.
        /// </summary>
        private readonly float translationCorrectionSpeed = 13;
        /// <summary>
        /// Applied to the X, Y and Z parts of the rotation error on every frame, so they fall to
        /// 80% each frame, for example 1.0, 0.8, 0.64.
        /// </summary>
        private readonly float rotationCorrectionFactor = 0.8f;
        /// <summary>
        /// Units per second by which cameraYOffset returns to zero. From the clamp limit of 0.325
        /// this takes about 0.19 seconds.
        /// </summary>
        private readonly float cameraYOffsetCorrectionSpeed = 1.75f;

        /// <summary>
        /// Filled by the hit-box raycast in Sync and handed to the worker at the end of each
        /// successful Sync.
        /// </summary>
        public GameMatchBase.LocalInput localInput;
        /// <summary>
        /// The network and debug values from here to totalCommandSize are plain mirrors of the
        /// worker's fields, copied during Sync so the UI can read them without taking the lock.
        /// </summary>
        public bool isPacketLoss;
        public bool isHighPing;
        public bool prokrutka;
        public int podkrutka;
        public int netServerTime;
        public int serverFutureCommandsMin;
        public int serverFutureCommandsMax;
        public int idleTickCount;
        public int extrapolatedTickCount;
        public int serverCommandLoss;
        public bool mispredicted;
        public bool applyTimeout;
        /// <summary>
        /// Starts at int.MaxValue only until the first successful Sync overwrites it with the
        /// worker's value.
        /// </summary>
        public int applyLagMin = int.MaxValue;
        public int applyLagMax;
        public int debugShowLead;
        public int debugShowTicksPerFrame;
        public int debugShowRawTicksPerFrame;
        public float packetsSentLost;
        public float packetsRecvLost;
        public int totalIncomingBytesPerSecGamestate;
        public int totalIncomingBytesPerSecMatchstate;
        public int totalIncomingBytesPerSecAchievements;
        public int totalOutgoingBytesPerSecCmd;
        public int totalOutgoingCountCommand;
        public int totalOutgoingCountCommandSelf;
        public int totalCommandSize;

        /// <summary>
        /// Latches the worker's timeout, so the disconnect event and the return to the main menu
        /// happen only once.
        /// </summary>
        private bool gsTimeout = false;

        /// <summary>
        /// Set when replay mode changes. Update clears the display tables in the same frame, so
        /// every entity is re-added at its state pose with no leftover smoothing.
        /// </summary>
        protected bool forceRefreshDisplayTables;
        private readonly List<Managers.Game.Manager> managers = new List<Managers.Game.Manager>();
        /// <summary>
        /// Shared by every prepared query and by the Init calls and managers in Start.
        /// </summary>
        protected QueryExecutor queryExecutor = new QueryExecutor(null);

        /// <summary>
        /// Stays -1 until the first successful Sync copies the worker's value.
        /// </summary>
        private int respawnTime = -1;

        public int lastReceivedTime = -1;

        /// <summary>
        /// Index of the next analytics interval. It starts at 1, so the first report is due after
        /// 15 seconds.
        /// </summary>
        private int analPlayerInMatchIntervalCounter;

        public ulong matchId;

        private GameMatchWorker worker;

        private Thread workerThread;

        protected MatchMonitor monitor;

        protected TableComparer comparer;

        public IdTables helperIdList = new IdTables();

        protected Stopwatch timer = new Stopwatch();

        /// <summary>
        /// Defaults in effect until the first Sync replaces them with the worker's values.
        /// </summary>
        public int netLerpTime = 8;
        public int netLeadTime = 20;

        private AvatarManager avatarManager;

        /// <summary>
        /// These four delegates wrap queries prepared once in Start by the Make methods, so Update
        /// does not rebuild the queries on every frame.
        /// </summary>
        private Action<int> UpdateClientStatistics;
        private Action UpdateDisplayError;
        private Action UpdateDisplayTablesMembership;
        private Action<float> UpdateDisplayTablesValues;

        /// <summary>
        /// Creates only the monitor and the worker. The worker thread does not run until Start.
        /// </summary>
        public GameMatch(Net net)
        {
            monitor = new MatchMonitor();
            Log = monitor.Log;
            localUserID = net.UserID;
            worker = new GameMatchWorker(net, monitor);
            instance = this;
        }

        /// <summary>
        /// Order matters here. The query hooks and managers are registered before the display
        /// delegates are built. The game state and display tables must exist before the local
        /// avatar is created, and the worker thread starts last.
        /// </summary>
        public void Start()
        {
            localInput = new GameMatchBase.LocalInput();
            comparer = new TableComparer();
            // Sets the fixed physics step to 30 steps per second.
            FixedDeltaTime = 1f / 30;

            CharacterAnimationController.Init(queryExecutor);
            FirstPersonWeaponAnimationController.Init(queryExecutor);
            FirstPersonHandsItemAnimationController.Init(queryExecutor);
            FirstPersonCameraAnimationController.Init(queryExecutor);
            MatchResultWindow.Init(queryExecutor);
            StatsWindow.Init(queryExecutor);
            PickupIndicator.Init(queryExecutor);
            ReloadIndicator.Init(queryExecutor);
            EnduranceIndicator.Init(queryExecutor);
            UI.HUD.HitIndicator.Init(queryExecutor);
            KillIndicator.Init(queryExecutor);
            WeaponAmmoInClip.Init(queryExecutor);
            WeaponAmmoInInventory.Init(queryExecutor);
            WeaponInfoPanel.Init(queryExecutor);
            KillerInfo.Init(queryExecutor);
            HealthWindow.Init(queryExecutor);

            managers.Add(new DeathLogManager(this, queryExecutor));
            managers.Add(avatarManager = new AvatarManager(this, queryExecutor));
            managers.Add(new WeaponChangeManager(this, queryExecutor));
            managers.Add(new ZombieManager(this, queryExecutor));
            managers.Add(new MiniMapMarkerManager(this, queryExecutor));
            managers.Add(new EffectManager(this, queryExecutor));
            managers.Add(new PlayerNickManager(this, queryExecutor));
            managers.Add(new DamageMarkerManager(this, queryExecutor));
            managers.Add(new RewardManager(this, queryExecutor));
            managers.Add(new FlinchManager(this, queryExecutor));
            managers.Add(new KickManager(this, queryExecutor));
            managers.Add(new MineManager(this, queryExecutor));
            managers.Add(new PickupManager(this, queryExecutor));
            managers.Add(new BeaconManager(this, queryExecutor));
            managers.Add(new GrenadeManager(this, queryExecutor));

            MakeUpdateDisplayError();
            MakeUpdateDisplayTablesMembership();
            MakeUpdateDisplayTablesValues();
            MakeUpdateClientStatistics();

            DecalRenderer = new DecalRenderer();

            matchId = LobbyNet.instance.CurrentMatchId;

            gamestate = new GameState(monitor, comparer, new PhyDescTables(), new UserTables(), new ItemTables(),
                                          new CardTables(), new MatchStateTables(), new InputActionTables(),
                                          new NavAgentTables(), new AchievementTables(), null);

            // Moves the next allocated game-entity ID up by 10,000,000 before the local avatar is
            // created. Entities created on this copy then take IDs from that higher range.
            gamestate.tables.gameEntity.nextID += 10000000;

            displayTables = new DisplayTables();

            avatarManager.CreateLocalAvatar();

            worker.Start();
            // ProcessMatch runs on its own thread, and every exchange with it goes through
            // worker.LockObject in Sync.
            workerThread = new Thread(worker.ProcessMatch);
            workerThread.Start();

            // The stopwatch starts here, so GetMatchSeconds counts from the end of Start.
            timer.Start();

            analPlayerInMatchIntervalCounter = 1;
        }

        /// <summary>
        /// Join blocks the calling thread until ProcessMatch returns after seeing forceStop.
        /// </summary>
        public void Kill()
        {
            instance = null;

            Net.instance.ResetServer();

            worker.forceStop = true;
            workerThread.Join();
        }

        public void Update()
        {
            // Sync runs first so that the display, camera and manager steps below all see the
            // state copied on this frame. If the lock was not obtained, they reuse the previous
            // frame's copy.
            Sync();

            if (forceRefreshDisplayTables)
            {
                displayTables.Clear();
                forceRefreshDisplayTables = false;
            }

            // Membership runs first so that newly added entities have display rows. The error is
            // measured next, before the values step overwrites the displayed pose with the new
            // state pose. Reversing the order would measure zero error.
            UpdateDisplayTablesMembership();
            UpdateDisplayError();
            UpdateDisplayTablesValues(DeltaTime);

            CorrectCameraYOffset(DeltaTime);

            foreach (var manager in managers)
            {
                manager.FrameUpdate();
            }

            // Only one interval is reported per frame. At 14.4 seconds GetMatchSeconds rounds to
            // 14 and nothing is sent. At 15.5 seconds it rounds to 16, which is more than 15, so
            // interval 1 is reported and the next one becomes due above 30. The counter advances
            // even when the delegate returns early.
            if (GetMatchSeconds() > analPlayerInMatchIntervalCounter * analPlayerInMatchSendIntervalSec)
            {
                UpdateClientStatistics(analPlayerInMatchIntervalCounter);
                ++analPlayerInMatchIntervalCounter;
            }
        }

        private void MakeUpdateClientStatistics()
        {
            // Joins each avatar with its velocity to its client through the avatar's client field,
            // then to the total and live score rows. A client without such an avatar row is never
            // visited.
            var queryScore =
                new Query().
                    Join<GameStateTables>().Components<BodyVelocity, Avatar>(ts => ts.bodyVelocity, ts => ts.avatar).
                        Join<GameStateTables>(ts => ts.avatar, c => c.client).
                        Components<Client>(ts => ts.client).
                    Join<MatchStateTables>().Components<ClientScore, ClientScore>(ts => ts.totalScore, ts => ts.liveScore).
                Prepare(queryExecutor);

            UpdateClientStatistics =
                playerInMatchInterval =>
                {
                    // No interval reports are sent once the match result has arrived, or while no
                    // local client ID has been received.
                    if (IsFinished())
                    {
                        return;
                    }

                    if (localClientID == 0)
                    {
                        return;
                    }

                    var localKills = 0;
                    var localDeaths = 0;
                    var localMoveDistance = 0f;

                    queryScore.Exec(
                        gamestate.tables, 
                        gamestate.tables, 
                        gamestate.matchState, 
                        delegate(
                            ulong avatarID, 
                            ref BodyVelocity vel,
                            ref Avatar avatar,
                            ulong clientID, 
                            ref Client client,
                            ulong scoreID,
                            ref ClientScore totalScore,
                            ref ClientScore liveScore
                            )
                    {
                        // Only the local client's row is used. Kills, deaths and distance add the
                        // total and live scores, and distance sums both run and walk distance. If
                        // no row matches, the event reports zeros.
                        if (clientID == localClientID)
                        {
                            localKills = totalScore.kills + liveScore.kills;
                            localDeaths = totalScore.deaths + liveScore.deaths;
                            localMoveDistance = totalScore.runDistance + totalScore.walkDistance + liveScore.runDistance + liveScore.walkDistance;
                        }
                    }
                    );

                    // The event name carries the elapsed interval in seconds, for example interval
                    // 2 gives playerInMatchSec_30.
                    var analPlayerIntervalEvent = new GameEvent("playerInMatchSec_" + (playerInMatchInterval * analPlayerInMatchSendIntervalSec).ToString());
                    analPlayerIntervalEvent.AddParam("deaths", localDeaths);
                    analPlayerIntervalEvent.AddParam("kills", localKills);
                    analPlayerIntervalEvent.AddParam("moveDistance", localMoveDistance);
                    ClientAnalytics.instance.SendEvent(analPlayerIntervalEvent);
                };
        }

        private void MakeUpdateDisplayError()
        {
            // Pairs each displayed transform with the state transform of the same entity.
            var query = new Query()
                .Join<DisplayTables>().Components<Transformation>(ts => ts.transformation)
                .Join<GameStateTables>().Components<Transformation>(ts => ts.transformation)
                .Prepare(queryExecutor);

            UpdateDisplayError =
                ()
                =>
                {
                    query.Exec(
                        displayTables,
                        gamestate.tables,
                        delegate(ulong id, ref Transformation display, ulong id2, ref Transformation transform)
                        {
                            var positionError = display.position - transform.position;
                            var rotationDisplay = display.rotation;
                            var rotationTransform = transform.rotation;

                            // Only jumps longer than 0.5 units are recorded. The stored error is
                            // the displayed position minus the new state position, and the
                            // rotation is the displayed rotation divided by the state rotation. A
                            // new jump replaces any error still fading for that entity.
                            if (positionError.LengthSquared() > positionErrorThresholdSquared)
                            {
                                if (displayTables.transformationError.Exists(id))
                                {
                                    var error = displayTables.transformationError.GetCopy(id);
                                    error.position = positionError;
                                    error.rotation = rotationDisplay / rotationTransform;
                                    displayTables.transformationError.AddReplace(id, ref error);
                                }
                                else
                                {
                                    displayTables.transformationError.Add(
                                        id,
                                        new Transformation
                                        {
                                            position = positionError,
                                            rotation = rotationDisplay / rotationTransform
                                        });
                                }
                            }
                        }
                    );
                };
        }

        private void MakeUpdateDisplayTablesMembership()
        {
            // The comparer fills its deleted and added tables with the differences between the
            // displayed and the state transformation tables, and these two queries walk them.
            var queryDeleted = new Query()
                .Join<CompareTables>().Components<CompareComponent>(ts => ts.deleted)
                .Prepare(queryExecutor);

            var queryAdded = new Query()
                .Join<CompareTables>().Components<CompareComponent>(ts => ts.added)
                .Join<GameStateTables>().Components<Transformation>(ts => ts.transformation)
                .Prepare(queryExecutor);

            UpdateDisplayTablesMembership =
                () =>
                {
                    gamestate.comparer.Compare(displayTables.transformation, gamestate.tables.transformation, false);

                    queryDeleted.Exec(
                        gamestate.comparer.tables,
                        delegate(ulong delId, ref CompareComponent del)
                        {
                            // Removing the error row as well keeps the error table free of IDs
                            // that are no longer displayed.
                            displayTables.transformation.Delete(delId);
                            displayTables.transformationError.Delete(delId);
                        }
                    );

                    queryAdded.Exec(
                        gamestate.comparer.tables,
                        gamestate.tables,
                        delegate(ulong addId, ref CompareComponent add, ulong id, ref Transformation trans)
                        {
                            // New entities start exactly at their state pose, so they have no
                            // error to fade.
                            displayTables.transformation.Add(
                                id,
                                new Transformation
                                {
                                    position = trans.position,
                                    rotation = trans.rotation
                                });
                        }
                    );
                };
        }

        private void MakeUpdateDisplayTablesValues()
        {
            // Walks the kept entities, those present both in the display tables and in the state,
            // with both transforms available.
            var queryKept = new Query()
                .Join<CompareTables>().Components<CompareComponent>(ts => ts.kept)
                .Join<DisplayTables>().Components<Transformation>(ts => ts.transformation)
                .Join<GameStateTables>().Components<Transformation>(ts => ts.transformation)
                .Prepare(queryExecutor);

            UpdateDisplayTablesValues =
                dt =>
                {
                    // Recomputed here because the membership step has already changed the display
                    // table earlier in the same Update.
                    gamestate.comparer.Compare(displayTables.transformation, gamestate.tables.transformation, true);

                    // Error rows that reach zero are deleted through a deferred deleter, because
                    // the table is being changed while the query runs. Commit applies the
                    // deletions after the walk.
                    var errorDeleter = displayTables.GetDeferredDeleter(displayTables.transformationError);
                    var fixSpeed = translationCorrectionSpeed * dt;

                    queryKept.Exec(
                        gamestate.comparer.tables,
                        displayTables,
                        gamestate.tables,
                        delegate(ulong keptId, ref CompareComponent kept, ulong displayId, ref Transformation display, ulong id, ref Transformation transform)
                        {
                            // The display first takes the state pose, and only the remaining
                            // position error is added on top. The displayed rotation comes
                            // straight from the state, while the rotation error is only scaled and
                            // stored.
                            display.position = transform.position;
                            display.rotation = transform.rotation;

                            if (displayTables.transformationError.Exists(displayId))
                            {
                                var error = displayTables.transformationError.GetCopy(displayId);

                                // Comparing squared lengths avoids a square root. When less than
                                // one step is left, the error snaps to zero instead of
                                // overshooting past it.
                                if (error.position.LengthSquared() <= fixSpeed * fixSpeed)
                                {
                                    error.position = Vector3.Zero;
                                }
                                else
                                {
                                    error.position -= fixSpeed * Vector3.Normalize(error.position);
                                }

                                error.rotation.X *= rotationCorrectionFactor;
                                error.rotation.Y *= rotationCorrectionFactor;
                                error.rotation.Z *= rotationCorrectionFactor;

                                // The reduced error is added, so the displayed position moves
                                // toward the state position each frame. For example, a 1.0 error
                                // at fixSpeed 0.2 shows 0.8 ahead of the state.
                                display.position += error.position;

                                // The row is removed only when the position error is exactly zero,
                                // which the snap above guarantees once the error is small enough.
                                if (error.position.LengthSquared() == 0)
                                {
                                    errorDeleter.Delete(displayId);
                                }
                                else
                                {
                                    displayTables.transformationError.AddReplace(displayId, ref error);
                                }
                            }
                        }
                    );

                    displayTables.Commit();
                };
        }

        /// <summary>
        /// Moves the offset toward zero by at most the step for this frame and never past zero. For
        /// example, 0.3 with a step of 0.029 becomes 0.271, and 0.01 becomes 0.
        /// </summary>
        private void CorrectCameraYOffset(float dt)
        {
            float delta = dt * cameraYOffsetCorrectionSpeed;
            if (cameraYOffset > 0)
                cameraYOffset = Math.Max(0, cameraYOffset - delta);
            else
            if (cameraYOffset < 0)
                cameraYOffset = Math.Min(0, cameraYOffset + delta);
        }

        /// <summary>
        /// Matches the exact runtime type only, so a subclass of T is not found. Returns null when
        /// no manager of that type is registered.
        /// </summary>
        public T GetManager<T>() where T : Managers.Game.Manager
        {
            return managers.FirstOrDefault(m => m.GetType() == typeof(T)) as T;
        }

        public AvatarManager GetAvatarManager()
        {
            return avatarManager;
        }

        /// <summary>
        /// Becomes true once Sync sees the worker's match result, and it never reverts.
        /// </summary>
        public bool IsFinished()
        {
            return matchResultRecieved;
        }

        public int GetRespawnTime()
        {
            return respawnTime;
        }

        /// <summary>
        /// Waits at most 2 ms for the worker's lock. If the lock is busy, the whole exchange is
        /// skipped for this frame, and the local copies and local input keep their previous values.
        /// </summary>
        private void Sync()
        {
            if (Monitor.TryEnter(worker.LockObject, 2))
            {
                try
                {
                    // A known match ID on this side with a zero ID on the worker triggers a
                    // rejoin. Clearing matchId here keeps the branch from running again on later
                    // frames.
                    if (matchId != 0 && worker.matchId == 0)
                    {
                        //looks like lost connection between processes, need to rejoin
                        ToBattleStatusMessage.text = "Поиск матча";
                        Log.Warning(LogTag.GAME, "Trying to match next reconnect", matchId);
                        matchId = 0;

                        // On success the worker receives the new match ID and is told to restart.
                        // On failure the client returns to the main menu.
                        LobbyNet.instance.Play(
                            SceneManager.CurrentSceneName,
                            confirmedScene =>
                            {
                                Log.Log(LogTag.GAME, "Match next reconnect", matchId);
                                worker.matchId = LobbyNet.instance.CurrentMatchId;
                                worker.forceRestart = true;
                            },
                            () =>
                            {
                                Log.Error(LogTag.GAME, "Match next reconnect failed, process to main menu", LobbyNet.instance.CurrentMatchId);
                                SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
                            });
                    }

                    // Copies the worker's tables into the main-thread state. Everything else in
                    // the frame reads this copy.
                    gamestate.CopyTables(worker.gamestate);

                    // Reacts only to the change from no result to result, so the health merge and
                    // the finish event happen once per match.
                    if (!matchResultRecieved && worker.matchResultRecieved)
                    {
                        matchResultRecieved = true;

                        LobbyNet.instance.Users.possessionHealth.Merge(worker.possessionHealthUpdate);

                        var redScore = gamestate.matchState.teamScore.GetCopy(1).score;
                        var blueScore = gamestate.matchState.teamScore.GetCopy(2).score;

                        var localTeam = (ulong)0;

                        if (localClientID != 0)
                        {
                            localTeam = gamestate.tables.client.GetCopy(localClientID).team;
                        }

                        var analEvent = new GameEvent("matchFinish");
                        analEvent.AddParam("reason", "end");
                        analEvent.AddParam("duration", instance.GetMatchSeconds());
                        ClientAnalytics.instance.SendEvent(analEvent);
                    }

                    // A change in replay mode invalidates every visual tied to the old view. The
                    // avatar, corpses, death markers and pickups are reset, and the display tables
                    // are rebuilt in this same Update.
                    if (replayMode != worker.replayMode)
                    {
                        if (!replayMode)
                        {
                            //clean existing interpolated avatar
                            avatarManager.RemoveAvatar(worker.localAvatarID);
                        }
                        else
                        {
                            //clean local interpolated avatar
                            avatarManager.RemoveAvatar(localAvatarID);
                        }

                        avatarManager.ForceDeleteCorpses();
                        GetManager<PlayerNickManager>().RemoveDeathMarkers();
                        GetManager<PickupManager>().Reset();

                        forceRefreshDisplayTables = true;
                    }

                    localClientID = worker.localClientID;
                    localAvatarID = worker.localAvatarID;
                    localTime = worker.localTime;
                    lastReceivedTime = worker.lastReceivedTime;
                    replayMode = worker.replayMode;

                    deathTime = worker.deathTime;
                    respawnCount = worker.respawnCount;
                    GSCurrentTimeout = worker.GSCurrentTimeout;
                    DataCurrentTimeout = worker.DataCurrentTimeout;

                    if (worker.gsTimeout && !gsTimeout)
                    {
                        var analEvent = new GameEvent("matchFinish");
                        analEvent.AddParam("reason", "disconnect");
                        analEvent.AddParam("duration", instance.GetMatchSeconds());
                        ClientAnalytics.instance.SendEvent(analEvent);

                        SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
                        gsTimeout = true;
                    }

                    // The local fallSpeed keeps the largest value seen, while the camera offset
                    // adds up and is clamped to ±0.325. The worker's fields are then zeroed, so
                    // each amount it gathered between syncs is used only once.
                    fallSpeed = worker.fallSpeed > fallSpeed ? worker.fallSpeed : fallSpeed;
                    cameraYOffset = Mathf.Clamp(cameraYOffset + worker.cameraYOffset, -0.325f, 0.325f);
                    worker.fallSpeed = 0f;
                    worker.cameraYOffset = 0f;

                    isPacketLoss = worker.isPacketLoss;
                    isHighPing = worker.isHighPing;
                    prokrutka = worker.prokrutka;
                    podkrutka = worker.podkrutka;
                    netLerpTime = worker.netLerpTime;
                    netServerTime = worker.netServerTime;
                    netLeadTime = worker.netLeadTime;
                    serverFutureCommandsMin = worker.serverFutureCommandsMin;
                    serverFutureCommandsMax = worker.serverFutureCommandsMax;
                    idleTickCount = worker.idleTickCount;
                    extrapolatedTickCount = worker.extrapolatedTickCount;
                    serverCommandLoss = worker.serverCommandLoss;
                    mispredicted = worker.mispredicted;
                    applyTimeout = worker.applyTimeout;
                    applyLagMin = worker.applyLagMin;
                    applyLagMax = worker.applyLagMax;
                    debugShowLead = worker.debugShowLead;
                    debugShowTicksPerFrame = worker.debugShowTicksPerFrame;
                    debugShowRawTicksPerFrame = worker.debugShowRawTicksPerFrame;
                    packetsSentLost = worker.packetsSentLost;
                    packetsRecvLost = worker.packetsRecvLost;
                    totalIncomingBytesPerSecGamestate = worker.totalIncomingBytesPerSecGamestate;
                    totalIncomingBytesPerSecMatchstate = worker.totalIncomingBytesPerSecMatchstate;
                    totalIncomingBytesPerSecAchievements = worker.totalIncomingBytesPerSecAchievements;
                    totalOutgoingBytesPerSecCmd = worker.totalOutgoingBytesPerSecCmd;
                    totalOutgoingCountCommand = worker.totalOutgoingCountCommand;
                    totalOutgoingCountCommandSelf = worker.totalOutgoingCountCommandSelf;
                    totalCommandSize = worker.totalCommandSize;

                    respawnTime = worker.GetRespawnTime();

                    // Looked up before the guard below, because the camera can be null before the
                    // local avatar exists.
                    var cam = GetManager<AvatarManager>().LocalAvatarCamera;

                    if (!replayMode && localAvatarID != 0 && cam != null)
                    {
                        //calculate hitBoxType for hitmarker
                        localInput.hitBoxType = HitBoxType.Torso;
                        localInput.hitMannequinID = 0;
                        RaycastHit hit;
                        // Casts 1000 units from the local camera along the avatar's barrel
                        // direction from the game state, against colliders on layer 12 only. The
                        // name checks ignore case because the name is lower-cased first. A hit
                        // name ending in head, arm, thigh or calf picks that hit box, and any
                        // other hit stays Torso.
                        if(UnityEngine.Physics.Raycast(GetManager<AvatarManager>().LocalAvatarCamera.transform.position, gamestate.tables.barrelDirection.GetCopy(localAvatarID).gunDirection.ToUnity(), out hit, 1000, 1 << 12)) {
                            string objName = hit.collider.gameObject.name.ToLower();
                            if (objName.EndsWith("head"))
                                localInput.hitBoxType = HitBoxType.Head;
                            else
                            if (objName.EndsWith("arm"))
                                localInput.hitBoxType = HitBoxType.Arms;
                            else
                            if (objName.EndsWith("thigh") || objName.EndsWith("calf"))
                                localInput.hitBoxType = HitBoxType.Legs;
                            // The mannequin ID comes from the Character found above the hit
                            // collider, and it stays 0 when there is none.
                            Character ch = hit.collider.GetComponentInParent<Character>();
                            if (ch)
                                localInput.hitMannequinID = ch.id;
                        }
                    }

                    // Handed over inside the lock so the worker thread never sees input while this
                    // thread is still writing it.
                    worker.localInput = localInput;

                    // A one-shot request from the worker. It is cleared before the screen is
                    // hidden, so it is acted on once.
                    if (worker.hideLoadingScreen)
                    {
                        worker.hideLoadingScreen = false;
                        SceneManager.HideLoadingScreen();
                    }
                }
                finally
                {
                    Monitor.Exit(worker.LockObject);
                }
            }
        }

        /// <summary>
        /// Rounds to the nearest whole second. 1499 ms gives 1.999, which truncates to 1, while
        /// 1500 ms gives 2.
        /// </summary>
        public int GetMatchSeconds()
        {
            // actually match has no seconds, it has periods and ticks, but for analytics event need nice time interval to compare. in seconds.
            return (int)(timer.ElapsedMilliseconds / 1000.0f + 0.5f);
        }
    }
}
