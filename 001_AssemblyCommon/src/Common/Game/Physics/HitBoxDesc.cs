/*
 * Hit box component: a HitBoxType marked Size(3), a ulong mannequinDesc, and BEPU vector and
 * quaternion placement and size.
 */
using BEPUutilities;

namespace Common.Game.Physics
{
    public struct HitBoxDesc: ES.IComponent
    {
        [Size(3)]
        public HitBoxType hitBoxType;
        public ulong mannequinDesc;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 size;
    }
}
