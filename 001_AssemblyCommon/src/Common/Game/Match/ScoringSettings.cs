/*
 * Personal and team reward amounts for avatar and zombie kills, plus teamScoreToWin, all as int.
 */
namespace Common.Game
{
    public struct ScoringSettings: ES.IComponent
    {
        public int personalRewardForAvatar;
        public int personalRewardForZombie;
        public int teamRewardForAvatar;
        public int teamRewardForZombie;
        public int teamScoreToWin;
    }
}
