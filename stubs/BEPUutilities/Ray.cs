// Stand-in for BEPUutilities.Ray of the BEPUphysics v1 math library (not served by the registries here):
// the members that the project calls.
namespace BEPUutilities
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }
    }
}
