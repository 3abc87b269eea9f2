/*
 * Links a weapon modifier item to a weapon, with both fields under Refer constraints.
 */
namespace Common.Game
{
    public struct WeaponMod: ES.IComponent
    {
        [ES.Constraints.Refer("items", "weaponModifier")]
        public ulong mod;
        [ES.Constraints.Refer("weapon")]
        public ulong weapon;
    }
}
