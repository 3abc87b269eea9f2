// Stand-in for BEPUphysics.BroadPhaseEntries.Terrain of the BEPUphysics v1 engine (not served by the registries
// here): a height field placed by its world transform; held by a space, not hit by rays here.
using BEPUutilities;

namespace BEPUphysics.BroadPhaseEntries
{
    public class Terrain : ISpaceObject
    {
        public readonly float[,] Heights;
        public AffineTransform WorldTransform;

        public Terrain(float[,] heights, AffineTransform worldTransform)
        {
            Heights = heights;
            WorldTransform = worldTransform;
        }
    }
}
