/*
 * Zombie settings: charge and walk speeds, eat, idle and spawn times, height, maxFollowPath, maxHp
 * and waypoint radius.
 */
namespace Common.Game
{
    public struct ZombieDesc: ES.IComponent
    {
        public float chargeSpeed;
        public float eatTime;
        public float height;
        public float idleTime;
        public float maxFollowPath;
        public int maxHp;
        public float spawnTime;
        public float walkSpeed;
        public float waypointRadius;
    }
}
