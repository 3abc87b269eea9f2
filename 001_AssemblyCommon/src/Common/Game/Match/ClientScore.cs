/*
 * Per-client match statistics as one component: int counters, plus float distances for flying,
 * running and walking.
 */
namespace Common.Game
{
    public struct ClientScore: ES.IComponent
    {
        public int aimedShots;
        /// <summary>
        /// aliveTime and playingTime are the only fields in this struct marked Size(24), the same
        /// size used on time fields in MatchState and the protocol messages.
        /// </summary>
        [Size(24)]
        public int aliveTime;
        public int assists;
        public int avatarKills;
        public int bestKillStreak;
        public int crouchTime;
        public int damage;
        public int deaths;
        public float flyDistance;
        public int headshots;
        public int hipShots;
        public int hits;
        public int jumpCount;
        public int killedEnemyTeam;
        public int kills;
        [Size(24)]
        public int playingTime;
        public int qteDeaths;
        public int qteKills;
        public int regeneration;
        public int rescuedTeam;
        public int rescues;
        public float runDistance;
        public int score;
        public int shots;
        public float walkDistance;
        public int zombieKills;
    }
}
