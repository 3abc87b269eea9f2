/*
 * Grenade throw: explosionTime as a float, item id and owner.
 */
namespace Common.Game
{
    public struct ThrowGrenade: ES.IComponent
    {
        public float explosionTime;
        public ulong itemId;
        public ulong owner;
    }
}
