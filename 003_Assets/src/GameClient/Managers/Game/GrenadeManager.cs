/*
 * Mirrors the game state's grenades as scene objects each frame. The constructor prepares three
 * queries and loads one grenade prefab. The returned action compares the grenade handle table with
 * the game state's grenade table and spawns an object for each added grenade at its
 * transformation. It destroys the objects of deleted grenades, then moves each remaining object to
 * its current position while spinning it by its velocity. Handles are keyed by grenade ID, and
 * nothing runs while the local client ID is zero.
 */
namespace GameClient.Managers.Game
{
    using Common;
    using Common.Game;
    using UnityEngine;
    using ES;
    using Debug = UnityEngine.Debug;
    using Random = UnityEngine.Random;

    public class GrenadeManager : Manager
    {
        /// <summary>
        /// Maps grenade ID to spawned GameObject; only the update action adds or removes entries.
        /// </summary>
        private readonly Handles handles = new Handles();
        System.Action updateGrenades;

        GameObject grenadePrefab;

        public GrenadeManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
        {
            name = "GrenadeManager";

            updateGrenades = MakeProcessorUpdateGrenades(queryExecutor);

            grenadePrefab = Resources.Load("Prefabs/Grenade/F1_grenade_tpn") as GameObject;
        }

        public override void FrameUpdate()
        {
            updateGrenades();            
        }

        private System.Action MakeProcessorUpdateGrenades(QueryExecutor queryExecutor)
        {
            // Joins the comparer's added rows with each grenade's transformation.
            var query = new Query().Join<CompareTables>().Components
                                   (
                                       ts => ts.added
                                   )
                                   .Join<GameStateTables>().Components
                                   (
                                       ts => ts.transformation
                                   )
                                   .Prepare(queryExecutor);

            // Joins the comparer's deleted rows with existing handles to find the objects to
            // destroy.
            var queryClear = new Query().Join<CompareTables>().Components
                                        (
                                            ts => ts.deleted
                                        )
                                        .Join<Handles>().Components
                                        (
                                            ts => ts.grenade
                                        )
                                        .Prepare(queryExecutor);

            // Joins every handle with its transformation and body velocity for per-frame movement.
            var queryAll = new Query().Join<Handles>().Components
                                      (
                                          ts => ts.grenade
                                      )
                                      .Join<GameStateTables>().Components
                                      (
                                          ts => ts.transformation,
                                          ts => ts.bodyVelocity
                                      )
                                      .Prepare(queryExecutor);

            return () =>
            {
                if (GameMatch.instance.localClientID == 0)
                {
                    return;
                }

                var gameState = GameMatch.instance.gamestate;

                // Produces the added and deleted tables that the next two queries read.
                gameState.comparer.Compare(handles.grenade, gameState.tables.grenade, false);

                ulong localTeam = gameState.tables.client.GetCopy(GameMatch.instance.localClientID).team;

                query.Exec(gameState.comparer.tables, gameState.tables,
                    delegate(ulong addedID, ref CompareComponent compareComponent, ulong grenadeID,
                        ref Transformation transform)
                    {
                        GameObject grenadeGameObject = null;
                        grenadeGameObject = GameObject.Instantiate(grenadePrefab, Geom.ToUnity(transform.position), Geom.ToUnity(transform.rotation)) as GameObject;
                        handles.grenade.Add(grenadeID, new GrenadeHandle { gameObject = grenadeGameObject });
                    });

                // Removals are queued on the deferred deleter and applied by Commit after the
                // query, so the handle table is not changed while the query walks it.
                var deleter = handles.GetDeferredDeleter(handles.grenade);
                queryClear.Exec(gameState.comparer.tables, handles,
                    delegate(ulong deletedID, ref CompareComponent compareComponent, ulong grenadeID,
                        ref GrenadeHandle grenadeHandle)
                    {
                        deleter.Delete(deletedID);
                        GameObject.Destroy(grenadeHandle.gameObject);
                    });

                deleter.Commit();

                queryAll.Exec(handles, gameState.tables,
                    delegate(ulong grenadeID, ref GrenadeHandle grenadeHandle, ulong transformID,
                        ref Transformation transform, ref BodyVelocity bodyVelocity)
                    {
                        grenadeHandle.gameObject.transform.position = Geom.ToUnity(transform.position);
                        // Rotation compounds each frame by Euler angles taken from the velocity
                        // times a random 70 to 100. For example, velocity (0, 0, 1) with
                        // Random.value 0.5 adds an 85 degree turn about z.
                        var force = Geom.ToUnity(bodyVelocity.linearVelocity)*(70 + Random.value*30);
                        grenadeHandle.gameObject.transform.rotation *= Quaternion.Euler(force);
                    });
            };
        }

        struct GrenadeHandle : IComponent
        {
            public GameObject gameObject;
        }

        class Handles : TableSet<Handles>
        {
            public Table<GrenadeHandle> grenade;
        }
    }
}
