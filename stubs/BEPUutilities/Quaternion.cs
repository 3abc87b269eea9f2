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

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
                a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
        }

        // a / b: the rotation that turns b into a (a * b⁻¹, for unit quaternions)
        public static Quaternion operator /(Quaternion a, Quaternion b)
        {
            Quaternion inverse;
            Conjugate(ref b, out inverse);
            return a * inverse;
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
