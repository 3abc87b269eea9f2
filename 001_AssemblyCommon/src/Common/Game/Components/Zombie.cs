/*
 * Zombie component: desc id, spawn type, a State among eight named values, and a time. The state
 * field is marked Size(4) and the spawnType field Size(1).
 */
namespace Common.Game
{
    public struct Zombie: ES.IComponent
    {
        public enum State
        {
            invisible,
            qteAttack,
            qteLost,
            qteReady,
            readyToRespawn,
            rotateLeft,
            rotateRight,
            walkingAmbulant
        }

        public ulong desc;
        [Size(1)]
        public ZombieSpawnPoint.SpawnType spawnType;
        [Size(4)]
        public Zombie.State state;
        [Size(24)]
        public int time;
    }
}
