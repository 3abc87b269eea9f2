/*
 * Weapon firing state: owner avatar, burst flag, next shot moment, next shot number in the burst
 * and time of the next burst.
 */
namespace Common.Game
{
    public struct Weapon: ES.IComponent
    {
        public bool isBurst;
        public float nextShotMoment;
        [Size(7)]
        public uint nextShotNumberInFireBurst;
        [ES.Constraints.Refer("avatar")]
        public ulong owner;
        [Size(24)]
        public int timeOfNextBurst;
    }
}
