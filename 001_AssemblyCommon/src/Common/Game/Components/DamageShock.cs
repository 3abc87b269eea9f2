/*
 * Shock on one avatar: a float amount with a startTime and an endTime.
 */
namespace Common.Game
{
    public struct DamageShock: ES.IComponent
    {
        [Size(1, 4, 6)]
        public float amount;
        [ES.Constraints.Refer("avatar")]
        public ulong avatar;
        [Size(24)]
        public int endTime;
        [Size(24)]
        public int startTime;
    }
}
