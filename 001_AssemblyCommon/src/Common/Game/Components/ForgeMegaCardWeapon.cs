/*
 * Component holding an item id, a level and a weapon id.
 */
namespace Common.Game
{
    public struct ForgeMegaCardWeapon: ES.IComponent
    {
        public ulong item;
        public int level;
        public ulong weapon;
    }
}
