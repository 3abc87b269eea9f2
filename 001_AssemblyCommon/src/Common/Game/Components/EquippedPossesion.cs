/*
 * Holds one possession id under a Refer("users", "possession") constraint.
 */
namespace Common.Game
{
    public struct EquippedPossesion: ES.IComponent
    {
        [ES.Constraints.Refer("users", "possession")]
        public ulong possession;
    }
}
