/*
 * Component carrying one avatar id for loadout equipping.
 */
namespace Common.Game
{
    public struct EquipAvatarLoadout: ES.IComponent
    {
        public ulong avatar;
    }
}
