// Stand-in for BEPUphysics.Entities.Prefabs.Sphere of the BEPUphysics v1 engine (not served by the registries here):
// a sphere around its position; rays from outside hit its surface.
using System;
using BEPUutilities;

namespace BEPUphysics.Entities.Prefabs
{
    public class Sphere : Entity
    {
        public float Radius;

        public Sphere(Vector3 position, float radius) : this(position, radius, 0)
        {
        }

        public Sphere(Vector3 position, float radius, float mass) : base(position, mass)
        {
            Radius = radius;
        }

        internal override float HalfHeight { get { return Radius; } }

        public override bool RayCast(Ray ray, float maximumLength, out RayHit hit)
        {
            hit = new RayHit();
            var m = new Vector3(ray.Position.X - Position.X, ray.Position.Y - Position.Y, ray.Position.Z - Position.Z);
            var d = ray.Direction;
            float a = d.X * d.X + d.Y * d.Y + d.Z * d.Z;
            float b = m.X * d.X + m.Y * d.Y + m.Z * d.Z;
            float c = m.X * m.X + m.Y * m.Y + m.Z * m.Z - Radius * Radius;
            float discriminant = b * b - a * c;
            // A ray that starts inside or on the sphere (c <= 0) gets no hit in this stub, while
            // BEPUphysics' sphere ray test clamps T to 0 and reports a hit at the ray's start.
            if (a == 0 || c <= 0 || discriminant < 0)
                return false;
            float t = (-b - (float)Math.Sqrt(discriminant)) / a;
            if (t < 0 || t > maximumLength)
                return false;

            hit.T = t;
            hit.Location = new Vector3(ray.Position.X + d.X * t, ray.Position.Y + d.Y * t, ray.Position.Z + d.Z * t);
            var n = new Vector3(hit.Location.X - Position.X, hit.Location.Y - Position.Y, hit.Location.Z - Position.Z);
            float length = (float)Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
            if (length > 0)
                hit.Normal = new Vector3(n.X / length, n.Y / length, n.Z / length);
            return true;
        }
    }
}
