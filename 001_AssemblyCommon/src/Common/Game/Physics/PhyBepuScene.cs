using System.Collections.Generic;
using System.Text;
using BEPUphysics;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.Entities.Prefabs;
using BEPUutilities;
using Common.Debug;

namespace Common.Game.Physics
{
    // сцена BEPU: тела карты из описаний .bepu
    public class PhyBepuScene
    {
        public ILogger logger;

        readonly PhyBepuBackend backend;
        readonly PhyBepuDesc[] descs;
        readonly Space space = new Space();

        public PhyBepuScene(PhyBepuBackend backend, PhyBepuDesc[] descs)
        {
            this.backend = backend;
            this.descs = descs;
            logger = backend.boss.monitor.Log;

            foreach (var desc in descs)
            {
                switch (desc.type)
                {
                    case BepuEntityType.Box:
                        space.Add(new Box(desc.position, desc.width, desc.height, desc.length) { Orientation = desc.orientation });
                        break;
                    case BepuEntityType.Sphere:
                        space.Add(new Sphere(desc.position, desc.radius, desc.mass) { Orientation = desc.orientation });
                        break;
                    case BepuEntityType.Capsule:
                        space.Add(new Capsule(desc.position, desc.length, desc.radius) { Orientation = desc.orientation });
                        break;
                    case BepuEntityType.StaticMesh:
                        space.Add(new StaticMesh(desc.meshVertices, desc.meshTriangles, new AffineTransform(desc.scale, desc.orientation, desc.position)));
                        break;
                    case BepuEntityType.Terrain:
                        space.Add(new Terrain(desc.heights, new AffineTransform(desc.scale, desc.orientation, desc.position)));
                        break;
                }
            }
            logger.Log(LogTag.Physics, $"scene created: {descs.Length} bodies");
        }

        public void GeneratePhysicsProcessors(ES.QueryExecutor queryExecutor)
        {
        }

        public void SetLocalController(ulong id)
        {
        }

        public void RegisterWWW(AutoServer.Server www, Editor editor)
        {
            www.AddHandler("/physics/scene/", (req) =>
            {
                var str = new StringBuilder();
                str.Append("[");
                foreach (var desc in descs)
                    str.AppendFormat("\n\t{{type:'{0}', position:'{1}', orientation:'{2}'}},", desc.type, desc.position, desc.orientation);
                str.Append("\n]");
                return str.ToString();
            });
        }
    }
}
