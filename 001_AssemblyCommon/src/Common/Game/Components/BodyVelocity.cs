/*
 * A component holding a linear velocity whose packed size is (1, 4, 6) instead of the float
 * default (1, 8, 23).
 */
using BEPUutilities;

namespace Common.Game
{
    public struct BodyVelocity: ES.IComponent
    {
        [Size(1, 4, 6)]
        public Vector3 linearVelocity;
    }
}
