/*
 * Kill record with enemy mask, enemy team, killer client and an endTime.
 */
namespace Common.Game
{
    public struct KilledEnemy: ES.IComponent
    {
        [Size(24)]
        public int endTime;
        public int enemyMask;
        public ulong enemyTeam;
        public ulong killerClient;
    }
}
