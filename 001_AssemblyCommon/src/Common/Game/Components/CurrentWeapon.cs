/*
 * Component holding one weapon id under a Refer("weapon") constraint.
 */
namespace Common.Game
{
    public struct CurrentWeapon: ES.IComponent
    {
        [ES.Constraints.Refer("weapon")]
        public ulong weapon;
    }
}
