// Stand-in for BEPUphysics.Space of the BEPUphysics v1 engine (not served by the registries here): the bodies of a
// scene; an update moves the dynamic entities by their velocity under gravity and rests them on what a ray cast down
// from where they were finds (boxes and spheres); ray casts hit boxes and spheres.
using System;
using System.Collections.Generic;
using BEPUphysics.Entities;
using BEPUutilities;

namespace BEPUphysics
{
    public class Space
    {
        public readonly ForceUpdater ForceUpdater = new ForceUpdater();
        public readonly List<Entity> Entities = new List<Entity>();
        private readonly List<ISpaceObject> objects = new List<ISpaceObject>();

        public void Add(ISpaceObject spaceObject)
        {
            objects.Add(spaceObject);
            if (spaceObject is Entity)
                Entities.Add((Entity)spaceObject);
            if (spaceObject is Character.CharacterController)
                Entities.Add(((Character.CharacterController)spaceObject).Body);
        }

        public void Remove(ISpaceObject spaceObject)
        {
            objects.Remove(spaceObject);
            if (spaceObject is Entity)
                Entities.Remove((Entity)spaceObject);
            if (spaceObject is Character.CharacterController)
                Entities.Remove(((Character.CharacterController)spaceObject).Body);
        }

        /// <summary>
        /// Unlike the library, which splits dt into fixed time steps and resolves contacts, this
        /// stub takes one step of exactly dt and only rests bodies on a hit below.
        /// </summary>
        public void Update(float dt)
        {
            foreach (var entity in Entities)
            {
                if (!entity.IsDynamic)
                    continue;
                var from = entity.Position;
                var g = ForceUpdater.Gravity;
                var v = entity.LinearVelocity;
                v = new Vector3(v.X + g.X * dt, v.Y + g.Y * dt, v.Z + g.Z * dt);
                var to = new Vector3(from.X + v.X * dt, from.Y + v.Y * dt, from.Z + v.Z * dt);

                entity.HasSupport = false;
                var down = new Ray(new Vector3(to.X, from.Y, to.Z), new Vector3(0, -1, 0));
                RayCastResult result;
                if (RayCast(down, from.Y - to.Y + entity.HalfHeight, e => e != entity, out result))
                {
                    to.Y = result.HitData.Location.Y + entity.HalfHeight;
                    if (v.Y < 0)
                        v.Y = 0;
                    entity.HasSupport = true;
                }
                entity.Position = to;
                entity.LinearVelocity = v;
            }
        }

        public bool RayCast(Ray ray, float maximumLength, out RayCastResult result)
        {
            return RayCast(ray, maximumLength, e => true, out result);
        }

        /// <summary>
        /// The library's filter receives broad-phase entries; here it sees only entities, so added
        /// static meshes and terrains are never hit.
        /// </summary>
        public bool RayCast(Ray ray, float maximumLength, Func<Entity, bool> filter, out RayCastResult result)
        {
            result = new RayCastResult();
            bool found = false;
            foreach (var entity in Entities)
            {
                RayHit hit;
                if (filter(entity) && entity.RayCast(ray, maximumLength, out hit) && (!found || hit.T < result.HitData.T))
                {
                    result.HitData = hit;
                    result.HitObject = entity;
                    found = true;
                }
            }
            return found;
        }
    }
}
