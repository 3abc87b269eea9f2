// Stand-in for BEPUutilities.Quaternion of the BEPUphysics v1 math library (not served by the registries here):
// the members that the project calls, with real math.
namespace BEPUutilities
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static void Transform(ref Vector3 v, ref Quaternion rotation, out Vector3 result)
        {
            // v + 2w(q x v) + 2q x (q x v)
            float tx = 2 * (rotation.Y * v.Z - rotation.Z * v.Y);
            float ty = 2 * (rotation.Z * v.X - rotation.X * v.Z);
            float tz = 2 * (rotation.X * v.Y - rotation.Y * v.X);
            result = new Vector3(
                v.X + rotation.W * tx + (rotation.Y * tz - rotation.Z * ty),
                v.Y + rotation.W * ty + (rotation.Z * tx - rotation.X * tz),
                v.Z + rotation.W * tz + (rotation.X * ty - rotation.Y * tx));
        }

        public static void Conjugate(ref Quaternion quaternion, out Quaternion result)
        {
            result = new Quaternion(-quaternion.X, -quaternion.Y, -quaternion.Z, quaternion.W);
        }

        // a / b: the rotation a after undoing b (a * conjugate of unit b)
        public static Quaternion operator /(Quaternion a, Quaternion b)
        {
            Quaternion c;
            Conjugate(ref b, out c);
            return new Quaternion(
                a.W * c.X + a.X * c.W + a.Y * c.Z - a.Z * c.Y,
                a.W * c.Y - a.X * c.Z + a.Y * c.W + a.Z * c.X,
                a.W * c.Z + a.X * c.Y - a.Y * c.X + a.Z * c.W,
                a.W * c.W - a.X * c.X - a.Y * c.Y - a.Z * c.Z);
        }

        public static bool operator ==(Quaternion a, Quaternion b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
        }

        public static bool operator !=(Quaternion a, Quaternion b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Quaternion && this == (Quaternion)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919) ^ (W.GetHashCode() * 104729);
        }

        public override string ToString()
        {
            return "{" + X + ", " + Y + ", " + Z + ", " + W + "}";
        }
    }
}
