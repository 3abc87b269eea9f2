/*
 * Position and rotation; the barrel processor raises this position by the avatar's height.
 */
using BEPUutilities;

namespace Common.Game
{
    public struct Transformation: ES.IComponent
    {
        [Size(1, 6, 10)]
        public Vector3 position;
        [Size(0, 5, 8)]
        public Quaternion rotation;
    }
}
