/*
 * One body from .bepu data, where type decides which fields PhyBepu fills: a Sphere gets radius,
 * position, orientation and mass, while heights and both mesh arrays stay null.
 */
using BEPUutilities;

namespace Common.Game.Physics
{
    public struct PhyBepuDesc
    {
        public BepuEntityType type;
        public float width;
        public float height;
        public float length;
        public float radius;
        public float mass;
        public Vector3 position;
        public Quaternion orientation;
        public Vector3 scale;
        public float[,] heights;
        public Vector3[] meshVertices;
        public int[] meshTriangles;
    }
}
