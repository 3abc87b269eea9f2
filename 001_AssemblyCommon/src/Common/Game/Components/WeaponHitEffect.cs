/*
 * Hit effect: shooter, origin, direction and an int hitType.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct WeaponHitEffect: ES.IComponent
    {
        public Vector3 direction;
        public int hitType;
        public Vector3 origin;
        public ulong shooter;
    }
}
