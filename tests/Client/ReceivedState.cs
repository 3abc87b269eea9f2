using Common;
using Common.Game;
using ES;
using GameClient;

namespace Tests.ClientJobs
{
    // A GameMatch without its worker thread whose game state receives the server's tables whole through the project's
    // packers, as GameMatchBase applies a full state.
    static class ReceivedState
    {
        public static GameMatch NewMatch()
        {
            var match = new GameMatch(new Net());
            // Every kind of table starts empty, so Receive can fill any of them into this game
            // state.
            match.gamestate = new GameState(new MatchMonitor(), new TableComparer(), new PhyDescTables(), new UserTables(),
                new ItemTables(), new CardTables(), new MatchStateTables(), new InputActionTables(), new NavAgentTables(),
                new AchievementTables(), null);
            return match;
        }

        public static void Receive<T>(T sent, T received) where T : TableSet<T>, new()
        {
            // The full pack is written to and read from one 64 KiB buffer, both starting at its
            // beginning, so the sent set must fit in it.
            var data = new byte[1 << 16];
            TableSetPacker.PackFull(sent, new BitPacker(data));
            TableSetPacker.UnpackFull(received, new BitPacker(data));
        }
    }
}
