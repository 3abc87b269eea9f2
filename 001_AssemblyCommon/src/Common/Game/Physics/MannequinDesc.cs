/*
 * Mannequin position, rotation, size and MannequinType, with the type marked Size(2).
 */
using BEPUutilities;

namespace Common.Game.Physics
{
    public struct MannequinDesc: ES.IComponent
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 size;
        [Size(2)]
        public MannequinType type;
    }
}
