/*
 * Placed beacon component recording its owner's avatar id.
 */
namespace Common.Game
{
    public struct Beacon: ES.IComponent
    {
        [ES.Constraints.Refer("avatar")]
        public ulong owner;
    }
}
