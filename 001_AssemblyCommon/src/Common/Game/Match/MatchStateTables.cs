/*
 * Table set for match-wide data: settings, state, scoring rules, teams and team scores. bestScore,
 * liveScore and totalScore all hold ClientScore, so they share one layout and differ only by
 * table.
 */
namespace Common.Game
{
    public class MatchStateTables : ES.TableSet<MatchStateTables>
    {
        public ES.Table<ClientScore> bestScore;
        public ES.Table<ClientScore> liveScore;
        public ES.Table<MatchSettings> matchSettings;
        public ES.Table<MatchState> matchState;
        public ES.Table<ScoringSettings> scoringSettings;
        public ES.Table<Team> team;
        public ES.Table<TeamScore> teamScore;
        public ES.Table<ClientScore> totalScore;
    }
}
