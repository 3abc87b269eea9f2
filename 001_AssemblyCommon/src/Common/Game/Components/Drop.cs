/*
 * Dropped item with owner and team ids; DropType has Ammo as its only value.
 */
namespace Common.Game
{
    public struct Drop: ES.IComponent
    {
        public enum DropType
        {
            Ammo
        }

        public ulong owner;
        public ulong team;
        [Size(1)]
        public Drop.DropType type;
    }
}
