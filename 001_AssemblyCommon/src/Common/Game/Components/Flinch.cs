/*
 * Flinch on a victim avatar: a damage amount, a direction vector and the time.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct Flinch: ES.IComponent
    {
        [Size(1, 4, 6)]
        public float damage;
        [Size(1, 4, 6)]
        public Vector3 direction;
        [Size(24)]
        public int time;
        [ES.Constraints.Refer("avatar")]
        public ulong victim;
    }
}
