/*
 * Kill award row with an index and the victim's primary weapon id.
 */
namespace Common.Game
{
    public struct Kill: ES.IComponent
    {
        public int index;
        public ulong victimPrimaryWeapon;
    }
}
