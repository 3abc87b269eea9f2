/*
 * Placed mine: owning avatar id and position vector.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct Mine: ES.IComponent
    {
        [ES.Constraints.Refer("avatar")]
        public ulong owner;
        [Size(1, 4, 7)]
        public Vector3 position;
    }
}
