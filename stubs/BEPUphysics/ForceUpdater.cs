// Stand-in for BEPUphysics.ForceUpdater of the BEPUphysics v1 engine (not served by the registries here):
// the gravity of a space.
using BEPUutilities;

namespace BEPUphysics
{
    /// <summary>
    /// Here Gravity is only stored and applied to nothing; in BEPUphysics the ForceUpdater applies
    /// it to dynamic entities each step.
    /// </summary>
    public class ForceUpdater
    {
        public Vector3 Gravity;
    }
}
