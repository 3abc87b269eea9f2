/*
 * View direction and rotation; GameState copies dir into BarrelDirection.gunDirection.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct Look: ES.IComponent
    {
        [Size(1, 5, 6)]
        public Vector3 dir;
        [Size(0, 5, 6)]
        public Quaternion rotation;
    }
}
