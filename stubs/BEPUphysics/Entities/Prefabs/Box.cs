// Stand-in for BEPUphysics.Entities.Prefabs.Box of the BEPUphysics v1 engine (not served by the registries here):
// a box of width (x), height (y) and length (z) around its position, turned by its orientation; rays from outside hit
// its faces.
using System;
using BEPUutilities;

namespace BEPUphysics.Entities.Prefabs
{
    /// <summary>
    /// A box body sized by width, height and length, with no mass unless one is passed. Its ray
    /// test turns the ray into the box's own frame, clips it against each pair of faces, and
    /// reports the nearest entry face, with the normal turned back to world space.
    /// </summary>
    public class Box : Entity
    {
        public float Width;
        public float Height;
        public float Length;

        public Box(Vector3 position, float width, float height, float length) : this(position, width, height, length, 0)
        {
        }

        public Box(Vector3 position, float width, float height, float length, float mass) : base(position, mass)
        {
            Width = width;
            Height = height;
            Length = length;
        }

        internal override float HalfHeight { get { return Height / 2; } }

        public override bool RayCast(Ray ray, float maximumLength, out RayHit hit)
        {
            hit = new RayHit();
            // the ray in the box's own frame
            var orientation = Orientation;
            Quaternion inverse;
            Quaternion.Conjugate(ref orientation, out inverse);
            var offset = new Vector3(ray.Position.X - Position.X, ray.Position.Y - Position.Y, ray.Position.Z - Position.Z);
            var direction = ray.Direction;
            Vector3 o, d;
            Quaternion.Transform(ref offset, ref inverse, out o);
            Quaternion.Transform(ref direction, ref inverse, out d);

            float[] origin = { o.X, o.Y, o.Z };
            float[] dir = { d.X, d.Y, d.Z };
            float[] half = { Width / 2, Height / 2, Length / 2 };
            float tMin = 0, tMax = maximumLength;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (Math.Abs(origin[i]) > half[i])
                        return false;
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / dir[i];
                float t2 = (half[i] - origin[i]) / dir[i];
                float s = -1;
                if (t1 > t2)
                {
                    var t = t1; t1 = t2; t2 = t;
                    s = 1;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                    return false;
            }
            if (axis < 0)
                return false;

            var normal = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            Quaternion.Transform(ref normal, ref orientation, out hit.Normal);
            hit.T = tMin;
            hit.Location = new Vector3(ray.Position.X + ray.Direction.X * tMin, ray.Position.Y + ray.Direction.Y * tMin, ray.Position.Z + ray.Direction.Z * tMin);
            return true;
        }
    }
}
