// Stand-in for BEPUphysics.BroadPhaseEntries.StaticMesh of the BEPUphysics v1 engine (not served by the registries
// here): a fixed triangle mesh placed by its world transform; held by a space, not hit by rays here.
using BEPUutilities;

namespace BEPUphysics.BroadPhaseEntries
{
    public class StaticMesh : ISpaceObject
    {
        public readonly Vector3[] Vertices;
        public readonly int[] Indices;
        public AffineTransform WorldTransform;

        public StaticMesh(Vector3[] vertices, int[] indices, AffineTransform worldTransform)
        {
            Vertices = vertices;
            Indices = indices;
            WorldTransform = worldTransform;
        }
    }
}
