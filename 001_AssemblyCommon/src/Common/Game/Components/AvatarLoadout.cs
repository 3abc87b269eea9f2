/*
 * Holds the loadout id an avatar uses, under a Refer("users", "loadout") constraint.
 */
namespace Common.Game
{
    public struct AvatarLoadout: ES.IComponent
    {
        [ES.Constraints.Refer("users", "loadout")]
        public ulong loadout;
    }
}
