/*
 * Converts vectors, quaternions and 4x4 matrices between Unity and BEPUutilities types by copying
 * components one by one, and gives most conversions both a returning form and an out or ref form
 * that fills a caller's variable. The matrix conversions transpose, which matches BEPU's
 * row-vector layout to Unity's column-vector one. ToBepu and ToUnity for matrices are exact
 * inverses of each other. The Vector3 and Quaternion ToUnity overloads that return a value, and
 * ToEuler, are extension methods.
 */
using UnityEngine;
using BEPUutilities;

namespace GameClient
{
    public static class Geom
    {
        public static BEPUutilities.Vector2 ToBepu(UnityEngine.Vector2 v)
        {
            return new BEPUutilities.Vector2(v.x, v.y);
        }
        public static void ToBepu(UnityEngine.Vector2 v, out BEPUutilities.Vector2 result)
        {
            result.X = v.x;
            result.Y = v.y;
        }

        public static BEPUutilities.Vector3 ToBepu(UnityEngine.Vector3 v)
        {
            return new BEPUutilities.Vector3(v.x, v.y, v.z);
        }
        public static void ToBepu(UnityEngine.Vector3 v, out BEPUutilities.Vector3 result)
        {
            result.X = v.x;
            result.Y = v.y;
            result.Z = v.z;
        }

        public static BEPUutilities.Vector4 ToBepu(UnityEngine.Vector4 v)
        {
            return new BEPUutilities.Vector4(v.x,v.y,v.z,v.w);
        }
        /// <summary>
        /// Unlike the neighbouring overloads this one takes ref, so the caller must pass an already
        /// assigned variable; all four components are overwritten.
        /// </summary>
        public static void ToBepu(UnityEngine.Vector4 v, ref BEPUutilities.Vector4 result)
        {
            result.X = v.x;
            result.Y = v.y;
            result.Z = v.z;
            result.W = v.w;
        }

        public static BEPUutilities.Quaternion ToBepu(UnityEngine.Quaternion q)
        {
            return new BEPUutilities.Quaternion(q.x,q.y,q.z,q.w);
        }
        public static void ToBepu(UnityEngine.Quaternion q, out BEPUutilities.Quaternion result)
        {
            result.X = q.x;
            result.Y = q.y;
            result.Z = q.z;
            result.W = q.w;
        }

        public static Matrix ToBepu(UnityEngine.Matrix4x4 m)
        {
            // Unity column j becomes BEPU row j+1; for example the translation x in m03 lands in
            // M41, where BEPU keeps translation.
            return new Matrix(m.m00, m.m10, m.m20, m.m30,
                                m.m01, m.m11, m.m21, m.m31,
                                m.m02, m.m12, m.m22, m.m32,
                                m.m03, m.m13, m.m23, m.m33);
        }
        public static void ToBepu(UnityEngine.Matrix4x4 m, out Matrix result)
        {
            result.M11 = m.m00;
            result.M12 = m.m10;
            result.M13 = m.m20;
            result.M14 = m.m30;

            result.M21 = m.m01;
            result.M22 = m.m11;
            result.M23 = m.m21;
            result.M24 = m.m31;

            result.M31 = m.m02;
            result.M32 = m.m12;
            result.M33 = m.m22;
            result.M34 = m.m32;

            result.M41 = m.m03;
            result.M42 = m.m13;
            result.M43 = m.m23;
            result.M44 = m.m33;
        }

        public static UnityEngine.Vector2 ToUnity(BEPUutilities.Vector2 v)
        {
            return new UnityEngine.Vector2(v.X, v.Y);
        }
        public static void ToUnity(BEPUutilities.Vector2 v, out UnityEngine.Vector2 result)
        {
            result.x = v.X;
            result.y = v.Y;
        }

        public static UnityEngine.Vector3 ToUnity(this BEPUutilities.Vector3 v)
        {
            return new UnityEngine.Vector3(v.X, v.Y, v.Z);
        }
        /// <summary>
        /// Takes ref rather than out, so the target must be assigned before the call; x, y and z
        /// are all overwritten.
        /// </summary>
        public static void ToUnity(BEPUutilities.Vector3 v, ref UnityEngine.Vector3 result)
        {
            result.x = v.X;
            result.y = v.Y;
            result.z = v.Z;
        }

        public static UnityEngine.Vector4 ToUnity(BEPUutilities.Vector4 v)
        {
            return new UnityEngine.Vector4(v.X, v.Y, v.Z, v.W);
        }
        public static void ToUnity(BEPUutilities.Vector4 v, out UnityEngine.Vector4 result)
        {
            result.x = v.X;
            result.y = v.Y;
            result.z = v.Z;
            result.w = v.W;
        }

        public static UnityEngine.Quaternion ToUnity(this BEPUutilities.Quaternion q)
        {
            return new UnityEngine.Quaternion(q.X, q.Y, q.Z, q.W);
        }
        public static void ToUnity(BEPUutilities.Quaternion q, out UnityEngine.Quaternion result)
        {
            result.x = q.X;
            result.y = q.Y;
            result.z = q.Z;
            result.w = q.W;
        }

        /// <summary>
        /// Goes through the out overload below so both forms share one element mapping.
        /// </summary>
        public static UnityEngine.Matrix4x4 ToUnity(BEPUutilities.Matrix m)
        {
            UnityEngine.Matrix4x4 result;
            ToUnity(m,out result);
            return result;
        }
        /// <summary>
        /// Builds the rotation that looks along dir and returns its Euler angles in degrees as
        /// Unity reports them, each in the range 0 to 360.
        /// </summary>
        public static BEPUutilities.Vector3 ToEuler(this BEPUutilities.Vector3 dir)
        {
            var eulers = UnityEngine.Quaternion.LookRotation(ToUnity(dir)).eulerAngles;
            return new BEPUutilities.Vector3(eulers.x, eulers.y, eulers.z);
        }
        public static void ToUnity(BEPUutilities.Matrix m, out UnityEngine.Matrix4x4 result)
        {
            // Inverse of the ToBepu mapping: Unity m0j is taken from BEPU M(j+1)1, so m03 receives
            // M41 again.
            result.m00 = m.M11;
            result.m01 = m.M21;
            result.m02 = m.M31;
            result.m03 = m.M41;
            result.m10 = m.M12;
            result.m11 = m.M22;
            result.m12 = m.M32;
            result.m13 = m.M42;
            result.m20 = m.M13;
            result.m21 = m.M23;
            result.m22 = m.M33;
            result.m23 = m.M43;
            result.m30 = m.M14;
            result.m31 = m.M24;
            result.m32 = m.M34;
            result.m33 = m.M44;
        }
    }
}
