/*
 * Zombie spawn data: zombie, locator, movement and QTE description ids, plus position, direction
 * and spawn type.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct SpawnZombie: ES.IComponent
    {
        public ulong desc;
        public Vector3 direction;
        public ulong locatorDesc;
        public ulong movDesc;
        public Vector3 position;
        public ulong qteDesc;
        [Size(1)]
        public ZombieSpawnPoint.SpawnType spawnType;
    }
}
