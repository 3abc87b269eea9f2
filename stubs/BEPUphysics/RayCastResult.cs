// Stand-in for BEPUphysics.RayCastResult and BEPUutilities.RayHit of the BEPUphysics v1 engine (not served by the
// registries here): what a ray cast hit, where, and how far along the ray.
using BEPUutilities;

namespace BEPUphysics
{
    public struct RayHit
    {
        public Vector3 Location;
        public Vector3 Normal;
        public float T;
    }

    public struct RayCastResult
    {
        public RayHit HitData;
        public ISpaceObject HitObject;
    }
}
