// Stand-in for BEPUphysics.Entities.Entity of the BEPUphysics v1 engine (not served by the registries here): a body
// with a position, an orientation and a velocity; dynamic when it has a mass; how far it reaches below its centre
// and whether it rests on something after the last update.
using BEPUutilities;

namespace BEPUphysics.Entities
{
    public abstract class Entity : ISpaceObject
    {
        public Vector3 Position { get; set; }
        public Quaternion Orientation { get; set; } = new Quaternion(0, 0, 0, 1);
        public Vector3 LinearVelocity { get; set; }
        public float Mass { get; private set; }
        public bool IsDynamic { get { return Mass > 0; } }

        internal bool HasSupport;
        internal abstract float HalfHeight { get; }

        protected Entity(Vector3 position, float mass)
        {
            Position = position;
            Mass = mass;
        }

        public virtual bool RayCast(Ray ray, float maximumLength, out RayHit hit)
        {
            hit = new RayHit();
            return false;
        }
    }
}
