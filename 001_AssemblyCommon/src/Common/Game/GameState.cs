/*
 * Holds a match's table sets and an int tick counter, and builds the processors that run over
 * them. Static Make methods return delegates over a GameState, and RunProcessors applies them in
 * array order, so each one reads the writes of those before it. CopyTables pulls state from
 * another instance. The character-sheet and barrel processors rebuild their tables from empty, and
 * the barrel processor reads characterSheetParams, so running the sheet processor first in a tick
 * gives it that tick's heights.
 */
using System;
using AutoServer;
using Common.Debug;
using Common.Game.Commands;
using Common.Game.Input;
using ES;

namespace Common.Game
{
    // состояние матча: таблицы игры, матча, профилей, предметов, карт и ввода; время тика
    public class GameState
    {
        /// <summary>
        /// In the code shown, this only chooses the word that ProduceCardsActions logs.
        /// </summary>
        public static bool usePregeneratedCardActions;

        /// <summary>
        /// Only this field gets a default when null; the other sets are kept as passed, and
        /// CopyTables reads Version on several of them.
        /// </summary>
        public GameStateTables tables;
        public MatchStateTables matchState;
        public UserTables profiles;
        public ItemTables items;
        public CardTables cards;
        public AchievementTables pendingAchievements;
        public InputActionTables inputActions;
        public PhyDescTables phyDescTables;
        public NavAgentTables navAgents;
        public TableComparer comparer;
        /// <summary>
        /// Tick counter: StartTick increments it and CopyTables overwrites it with the source's
        /// value.
        /// </summary>
        public int Time;

        /// <summary>
        /// May be null; ProduceCardsActions checks it before logging.
        /// </summary>
        protected ES.Monitor monitor;
        // карта -> действие, которое она даёт аватару (ProduceCardsActions)
        public System.Collections.Generic.Dictionary<ulong, Card> cardActions = new System.Collections.Generic.Dictionary<ulong, Card>();

        public GameState(ES.Monitor monitor, TableComparer comparer, PhyDescTables phyDescTables, UserTables profiles, ItemTables items,
                         CardTables cards, MatchStateTables matchState, InputActionTables inputActions, NavAgentTables navAgents,
                         AchievementTables pendingAchievements, GameStateTables tables)
        {
            this.monitor = monitor;
            this.comparer = comparer;
            this.phyDescTables = phyDescTables;
            this.profiles = profiles;
            this.items = items;
            this.cards = cards;
            this.matchState = matchState;
            this.inputActions = inputActions;
            this.navAgents = navAgents;
            this.pendingAchievements = pendingAchievements;
            this.tables = tables ?? new GameStateTables();
        }

        // копия состояния другого потока (GameMatch берёт состояние у GameMatchWorker)
        public void CopyTables(GameState gs)
        {
            // Game tables are copied on every call, while the sets below are copied only when
            // their Version differs, which skips unchanged sets. phyDescTables, inputActions and
            // navAgents are never copied here.
            tables.Copy(gs.tables);
            // Any difference in Version triggers a copy, not only a newer source version.
            if (matchState.Version != gs.matchState.Version)
                matchState.Copy(gs.matchState);
            if (profiles.Version != gs.profiles.Version)
                profiles.Copy(gs.profiles);
            if (items.Version != gs.items.Version)
                items.Copy(gs.items);
            if (cards.Version != gs.cards.Version)
                cards.Copy(gs.cards);
            if (pendingAchievements.Version != gs.pendingAchievements.Version)
                pendingAchievements.Copy(gs.pendingAchievements);
            Time = gs.Time;
        }

        public void StartTick()
        {
            Time++;
        }

        /// <summary>
        /// Runs each action once on this state in array order; an exception stops the remaining
        /// actions.
        /// </summary>
        public void RunProcessors(Action<GameState>[] actions)
        {
            foreach (var action in actions)
            {
                action(this);
            }
        }

        // карты, которые будут применяться в тиках матча
        public void ProduceCardsActions()
        {
            // Cleared first so that cards no longer in the table drop out; for a duplicate id in
            // the card table, the last row's data wins.
            cardActions.Clear();
            for (int i = 0; i < cards.card.count; i++)
            {
                cardActions[cards.card.ids[i]] = cards.card.data[i];
            }
            if (monitor != null)
                monitor.Log.Log(LogTag.MATCH, $"card actions: {cardActions.Count} ({(usePregeneratedCardActions ? "pregenerated" : "generated")})");
        }

        public void RegisterWWW(AutoServer.Server www, Editor editor, Func<string, Func<string, string>, string> postHook)
        {
            // The lambda reads tables each time the editor calls it, so it sees the field's
            // current value even after reassignment.
            editor.AddTableSetEdit("state", () => tables, postHook);
            // postHook receives the request and a function that renders Time as text; its result
            // is the handler's reply.
            www.AddHandler("/state/time/", (req) => postHook(req, r => Time.ToString()));
        }

        // действия ввода аватара из команды клиента: по нажатой в этом тике кнопке (против кнопок прошлой команды)
        public static Action<GameState, Command, Buttons> MakeProducerInputActions(QueryExecutor queryExecutor)
        {
            // Prepared once when the producer is made, then reused by every call of the returned
            // delegate.
            var query =
                new Query().
                    Join<GameStateTables>().Components<Avatar>(ts => ts.avatar).
                    Prepare(queryExecutor);

            return (gs, command, prevButtons) =>
            {
                // A command with alive false produces no actions.
                if (!command.alive)
                    return;
                // Example: with previous buttons A and current buttons A|B, pressed is B, so a
                // held A adds nothing; releasing a button adds nothing.
                var pressed = command.buttons & ~prevButtons;
                if (pressed == Buttons.None)
                    return;
                query.Exec(gs.tables, (ulong avatarID, ref Avatar avatar) =>
                {
                    // Every avatar owned by the command's client gets a row whose id is count+1,
                    // so ids restart at 1 after the clear processor empties the table. The row
                    // records the avatar and the time, not which button was pressed.
                    if (avatar.client == command.client)
                        gs.inputActions.inputAction.Add((ulong)gs.inputActions.inputAction.count + 1, new InputAction { avatar = avatarID, time = command.time });
                });
            };
        }

        public static Action<GameState> MakeProcessorClearActions(QueryExecutor queryExecutor)
        {
            // Empties every InputAction row, including those the producer added this tick.
            return gs => gs.inputActions.inputAction.Clear();
        }

        // параметры персонажа аватаров: базовые параметры карты его листа персонажа (сервер присылает только карту)
        [ProcessorMaker(ProcessorName.PROCESSOR_CHARACTER_SHEET_PARAMS)]
        public static Action<GameState> MakeProcessorCharacterSheetParams(QueryExecutor queryExecutor)
        {
            // Rebuilds characterSheetParams from empty each run, keyed by character sheet id; a
            // sheet whose card has no base params gets no row.
            return gs =>
            {
                var sheets = gs.tables.characterSheet;
                var sheetParams = new CharacterSheetParams();
                gs.tables.characterSheetParams.Clear();
                for (int i = 0; i < sheets.count; i++)
                {
                    if (gs.cards.baseCharacterSheetParams.TryGetCopy(sheets.data[i].card, ref sheetParams))
                        gs.tables.characterSheetParams.Add(sheets.ids[i], ref sheetParams);
                }
            };
        }

        // направление ствола аватаров: по взгляду, с высоты аватара (avatarHeight его параметров) над его положением
        [ProcessorMaker(ProcessorName.PROCESSOR_BARREL_DIRECTION)]
        public static Action<GameState> MakeProcessorBarrelDirection(QueryExecutor queryExecutor)
        {
            // Rebuilds barrelDirection from empty each run; a look row with no transformation row
            // of the same id gets no barrel entry.
            return gs =>
            {
                var looks = gs.tables.look;
                var transformation = new Transformation();
                gs.tables.barrelDirection.Clear();
                for (int i = 0; i < looks.count; i++)
                {
                    if (!gs.tables.transformation.TryGetCopy(looks.ids[i], ref transformation))
                        continue;
                    // Created fresh on each iteration so that a failed lookup leaves newly
                    // constructed values rather than the previous avatar's height. The
                    // transformation variable can be reused because a failed lookup skips the row.
                    var sheetParams = new CharacterSheetParams();
                    gs.tables.characterSheetParams.TryGetCopy(looks.ids[i], ref sheetParams);
                    var position = transformation.position;
                    // Example: position (1, 0, 2) with avatarHeight 1.7 gives gunPosition (1, 1.7,
                    // 2).
                    gs.tables.barrelDirection.Add(looks.ids[i], new BarrelDirection
                    {
                        gunDirection = looks.data[i].dir,
                        gunHeight = sheetParams.avatarHeight,
                        gunPosition = new BEPUutilities.Vector3(position.X, position.Y + sheetParams.avatarHeight, position.Z)
                    });
                }
            };
        }
    }
}
