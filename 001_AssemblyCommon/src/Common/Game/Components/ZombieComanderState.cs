/*
 * Zombie commander state holding one spawnTime int.
 */
namespace Common.Game
{
    public struct ZombieComanderState: ES.IComponent
    {
        [Size(24)]
        public int spawnTime;
    }
}
