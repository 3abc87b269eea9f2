/*
 * Zombie commander limits: maxZombieAmount and minSpawTimeout ints.
 */
namespace Common.Game
{
    public struct ZombieCommanderDesc: ES.IComponent
    {
        public int maxZombieAmount;
        public int minSpawTimeout;
    }
}
