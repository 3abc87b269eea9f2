// Stand-in for BEPUutilities.Vector4 of the BEPUphysics v1 math library (not served by the registries here):
// the members that the project calls.
namespace BEPUutilities
{
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
