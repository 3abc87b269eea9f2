/*
 * Declares only the SpawnType enum that Zombie and SpawnZombie use.
 */
namespace Common.Game
{
    public struct ZombieSpawnPoint: ES.IComponent
    {
        public enum SpawnType
        {
        }
    }
}
