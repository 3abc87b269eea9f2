// Stand-in for BEPUphysics.Entities.Prefabs.Capsule of the BEPUphysics v1 engine (not served by the registries here):
// a capsule of a length between the centres of its end spheres and a radius, upright around its position.
using BEPUutilities;

namespace BEPUphysics.Entities.Prefabs
{
    public class Capsule : Entity
    {
        public float Length;
        public float Radius;

        public Capsule(Vector3 position, float length, float radius) : base(position, 0)
        {
            Length = length;
            Radius = radius;
        }

        internal override float HalfHeight { get { return Length / 2 + Radius; } }
    }
}
