/*
 * Pairs two avatar ids, pry and naked, both under Refer("avatar").
 */
namespace Common.Game
{
    public struct Detected: ES.IComponent
    {
        [ES.Constraints.Refer("avatar")]
        public ulong naked;
        [ES.Constraints.Refer("avatar")]
        public ulong pry;
    }
}
