/*
 * Damage marker for one avatar, holding a damagePosition vector and a createdTime.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct DamageMarker: ES.IComponent
    {
        [ES.Constraints.Refer("avatar")]
        public ulong avatar;
        [Size(24)]
        public int createdTime;
        [Size(1, 5, 10)]
        public Vector3 damagePosition;
    }
}
