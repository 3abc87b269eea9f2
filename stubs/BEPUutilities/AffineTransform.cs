// Stand-in for BEPUutilities.AffineTransform of the BEPUphysics v1 math library (not served by the registries here):
// the members that the project calls.
namespace BEPUutilities
{
    /// <summary>
    /// Keeps the three parts as given, unlike BEPUphysics, which folds scaling and orientation into
    /// a LinearTransform matrix.
    /// </summary>
    public struct AffineTransform
    {
        public Vector3 Scaling;
        public Quaternion Orientation;
        public Vector3 Translation;

        public AffineTransform(Vector3 scaling, Quaternion orientation, Vector3 translation)
        {
            Scaling = scaling;
            Orientation = orientation;
            Translation = translation;
        }
    }
}
