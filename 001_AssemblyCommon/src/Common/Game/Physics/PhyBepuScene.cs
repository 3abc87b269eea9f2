/*
 * Builds a BEPU space from scene descriptions and keeps one BEPU character controller per
 * character in the game state. GeneratePhysicsProcessors must run first, because it prepares the
 * queries and creates placeControllers and moveControllers, which setControllers and the move
 * processor call. setControllers removes controllers of characters no longer in the state and
 * places the rest. The move step advances the whole space by one tick but writes results back only
 * for the local controller. RegisterWWW reports bodies and controllers through the debug server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BEPUphysics;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.Entities.Prefabs;
using BEPUutilities;
using Common.Debug;
using ES;

namespace Common.Game.Physics
{
    // сцена BEPU: тела карты из описаний .bepu и контроллеры персонажей из состояния игры
    public class PhyBepuScene
    {
        // длительность тика матча (30 Гц)
        const float TimeStep = 1f / Ticks.PerSecond;

        public ILogger logger;

        /// <summary>
        /// Kept after construction only for the debug report.
        /// </summary>
        readonly PhyBepuDesc[] descs;
        readonly Space space = new Space();
        readonly Dictionary<ulong, BEPUphysics.Character.CharacterController> controllers = new Dictionary<ulong, BEPUphysics.Character.CharacterController>();
        /// <summary>
        /// Id of the only controller whose simulated result is written back; 0 until
        /// SetLocalController is called.
        /// </summary>
        ulong localController;
        /// <summary>
        /// Both stay null until GeneratePhysicsProcessors runs.
        /// </summary>
        Action<GameState> placeControllers;
        Action<GameState> moveControllers;

        public PhyBepuScene(PhyBepuBackend backend, PhyBepuDesc[] descs)
        {
            this.descs = descs;
            logger = backend.boss.monitor.Log;

            // Each description adds one body; a type the switch doesn't list adds nothing.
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
                        // Meshes and terrain are placed through one affine transform built from
                        // scale, orientation and position.
                        space.Add(new StaticMesh(desc.meshVertices, desc.meshTriangles, new AffineTransform(desc.scale, desc.orientation, desc.position)));
                        break;
                    case BepuEntityType.Terrain:
                        space.Add(new Terrain(desc.heights, new AffineTransform(desc.scale, desc.orientation, desc.position)));
                        break;
                }
            }
            logger.Log(LogTag.Physics, $"scene created: {descs.Length} bodies");
        }

        public void GeneratePhysicsProcessors(QueryExecutor queryExecutor)
        {
            var placeQuery =
                new Query().
                    Join<GameStateTables>().Components<CharacterController, CharacterControllerDesc>(ts => ts.characterController, ts => ts.characterControllerDesc).
                    Prepare(queryExecutor);
            var moveQuery =
                new Query().
                    Join<GameStateTables>().Components<CharacterController, CharacterControllerDesc, Transformation>(ts => ts.characterController, ts => ts.characterControllerDesc, ts => ts.transformation).
                    Prepare(queryExecutor);

            // контроллер каждого персонажа стоит там, где его держит состояние (позиция - ноги)
            placeControllers = (gs) =>
            {
                placeQuery.Exec(gs.tables, (ulong id, ref CharacterController ctrl, ref CharacterControllerDesc desc) =>
                {
                    // A controller is created the first time its id is seen, sized from the
                    // description's stand height and radius.
                    BEPUphysics.Character.CharacterController controller;
                    if (!controllers.TryGetValue(id, out controller))
                    {
                        controller = new BEPUphysics.Character.CharacterController(height: desc.standHeight, radius: desc.radius);
                        space.Add(controller);
                        controllers.Add(id, controller);
                    }
                    // The state holds the feet and the body holds its centre, so the body sits
                    // half a stand height higher: feet at Y 2 with standHeight 1.8 give a body
                    // centre at Y 2.9.
                    controller.Body.Position = new Vector3(ctrl.position.X, ctrl.position.Y + desc.standHeight / 2, ctrl.position.Z);
                    controller.Body.LinearVelocity = ctrl.velocity;
                });
            };

            // локальный контроллер движется со своей скоростью под тяжестью и встаёт на опору
            moveControllers = (gs) =>
            {
                moveQuery.Exec(gs.tables, (ulong id, ref CharacterController ctrl, ref CharacterControllerDesc desc, ref Transformation transformation) =>
                {
                    BEPUphysics.Character.CharacterController controller;
                    // Rows for any other character, or for one without a controller yet, are left
                    // untouched.
                    if (id != localController || !controllers.TryGetValue(id, out controller))
                        return;

                    // Ground state, feet height and downward speed are read before the step so
                    // landing and stepping can be detected after it.
                    var wasOnGround = ctrl.isOnGround;
                    var fromY = ctrl.position.Y;
                    var fallSpeed = -controller.Body.LinearVelocity.Y;
                    // Gravity is space-wide, so it is set from this character's description just
                    // before stepping.
                    space.ForceUpdater.Gravity = new Vector3(0, -desc.gravity, 0);
                    // This steps every body and controller in the space, not just the local one.
                    space.Update(TimeStep);

                    var body = controller.Body.Position;
                    ctrl.position = new Vector3(body.X, body.Y - desc.standHeight / 2, body.Z);
                    ctrl.velocity = controller.Body.LinearVelocity;
                    ctrl.isOnGround = controller.SupportFinder.HasSupport;
                    // Fall speed is reported only on the tick the controller lands: a Y velocity
                    // of -5 before the step gives 5; otherwise it is 0.
                    ctrl.fallSpeed = !wasOnGround && ctrl.isOnGround ? fallSpeed : 0;
                    // Step offset is the height change while the controller stays supported, e.g.
                    // feet moving from 2.0 to 2.3 give 0.3.
                    ctrl.stepOffset = wasOnGround && ctrl.isOnGround ? ctrl.position.Y - fromY : 0;
                    transformation.position = ctrl.position;
                });
            };
        }

        [ProcessorMaker(ProcessorName.PROCESSOR_MOVE_CHARACTER_CONTROLLERS)]
        public Action<GameState> MakeProcessorMoveCharacterControllers(QueryExecutor queryExecutor)
        {
            // Returns the delegate built in GeneratePhysicsProcessors, which is null if that
            // method hasn't run yet.
            return moveControllers;
        }

        // контроллеры персонажей по состоянию: новые создаются, ушедшие убираются, остальные ставятся на место
        public void setControllers(GameState gs)
        {
            // ToList fixes the ids to remove before the dictionary changes, since it can't be
            // modified while its keys are being enumerated.
            foreach (var id in controllers.Keys.Where(id => !gs.tables.characterController.Exists(id)).ToList())
            {
                space.Remove(controllers[id]);
                controllers.Remove(id);
            }
            placeControllers(gs);
        }

        public void SetLocalController(ulong id)
        {
            localController = id;
        }

        public void RegisterWWW(AutoServer.Server www, Editor editor)
        {
            www.AddHandler("/physics/scene/", (req) =>
            {
                var str = new StringBuilder();
                // The output is a JavaScript-style literal with unquoted keys, single-quoted
                // strings and trailing commas.
                str.Append("{\n\tbodies:[");
                foreach (var desc in descs)
                    str.AppendFormat("\n\t\t{{type:'{0}', position:'{1}', orientation:'{2}'}},", desc.type, desc.position, desc.orientation);
                str.Append("\n\t],\n\tcontrollers:[");
                foreach (var c in controllers)
                    str.AppendFormat("\n\t\t{{id:{0}, local:{1}, position:'{2}', support:{3}}},", c.Key, c.Key == localController, c.Value.Body.Position, c.Value.SupportFinder.HasSupport);
                str.Append("\n\t]\n}");
                return str.ToString();
            });
        }
    }
}
