// Stand-in for BEPUphysics.Entities.Prefabs.Cylinder of the BEPUphysics v1 engine (not served by the registries here):
// an upright cylinder of a height and a radius around its position (the body of a character controller).
using BEPUutilities;

namespace BEPUphysics.Entities.Prefabs
{
    public class Cylinder : Entity
    {
        public float Height;
        public float Radius;

        public Cylinder(Vector3 position, float height, float radius, float mass) : base(position, mass)
        {
            Height = height;
            Radius = radius;
        }

        internal override float HalfHeight { get { return Height / 2; } }
    }
}
