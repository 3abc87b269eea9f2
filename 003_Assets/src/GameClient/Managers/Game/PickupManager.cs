/*
 * Mirrors the game state's drop entities as pickup objects for the local player. The constructor
 * prepares two queries and loads an ammo and a health prefab, keeping each prefab's own position
 * as a spawn offset. Each frame, once the local client ID is non-zero, the handle table is
 * compared with the drop table. Added drops visible to the local avatar's team get an object;
 * deleted drops have their object destroyed and their handle removed. Reset destroys every spawned
 * object and empties the handle table.
 */
namespace GameClient.Managers.Game
{
    using Common;
    using Common.Game;
    using ES;
    using UnityEngine;

    public class PickupManager : Manager
    {
        private readonly Handles handles = new Handles();
        System.Action updatePickups;

        GameObject pickupAmmoPrefab;
        /// <summary>
        /// The prefab's own position is added to every spawned drop position, so the model sits at
        /// that offset from the drop point.
        /// </summary>
        Vector3 pickupAmmoOffset;

        GameObject pickupHealthPrefab;
        Vector3 pickupHealthOffset;

        public PickupManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
        {
            name = "PickupManager";

            updatePickups = MakeProcessorUpdatePickups(queryExecutor);

            pickupAmmoPrefab = Resources.Load("Prefabs/Pickup/Drop_box_v2") as GameObject;
            pickupAmmoOffset = pickupAmmoPrefab.transform.position;

            pickupHealthPrefab = Resources.Load("Prefabs/Pickup/Drop_medical_kit_v2") as GameObject;
            pickupHealthOffset = pickupHealthPrefab.transform.position;
        }

        public void Reset()
        {
            // Walks the table's data array by index up to Count, then clears the table.
            for (int i = 0; i < handles.pickup.Count; i++)
            {
                GameObject.Destroy(handles.pickup.data[i].gameObject);
            }

            handles.pickup.Clear();
        }

        public override void FrameUpdate()
        {
            updatePickups();
        }

        private System.Action MakeProcessorUpdatePickups(QueryExecutor queryExecutor)
        {
            // Joins the comparer's added rows with each drop and its transformation.
            var query = new Query().Join<CompareTables>().Components
                                   (
                                       ts => ts.added
                                   )
                                   .Join<GameStateTables>().Components
                                   (
                                       ts => ts.drop,
                                       ts => ts.transformation
                                   )
                                   .Prepare(queryExecutor);


            // Joins the comparer's deleted rows with existing pickup handles.
            var queryClear = new Query().Join<CompareTables>().Components
                                        (
                                            ts => ts.deleted
                                        )
                                        .Join<Handles>().Components
                                        (
                                            ts => ts.pickup
                                        )
                                        .Prepare(queryExecutor);

            return () =>
            {
                if (GameMatch.instance.localClientID == 0)
                {
                    return;
                }

                // The team stays 0 when the local avatar is not in the avatar table.
                ulong localTeam = 0;
                Common.Game.Avatar avatar = new Common.Game.Avatar();
                if (GameMatch.instance.gamestate.tables.avatar.TryGetCopy(GameMatch.instance.localAvatarID, ref avatar))
                {
                    localTeam = avatar.team;
                }

                GameState gameState = GameMatch.instance.gamestate;

                // Produces the added and deleted tables read below; their counts let a frame with
                // no changes skip both queries.
                gameState.comparer.Compare(handles.pickup, gameState.tables.drop, false);

                if (gameState.comparer.tables.added.Count > 0)
                {
                    ulong localTeamID = gameState.tables.client.GetCopy(GameMatch.instance.localClientID).team;
                    query.Exec(gameState.comparer.tables, gameState.tables,
                        delegate(ulong addedID, ref CompareComponent compareComponent, ulong dropID,
                            ref Drop drop, ref Transformation transform)
                        {
                            // Drops of another team are not spawned, while team 0 drops show for
                            // everyone. Example: localTeam 2 shows team 0 and team 2 drops but
                            // skips team 1; with no avatar, localTeam is 0 and only team 0 drops
                            // pass.
                            if (drop.team != localTeam && drop.team != 0)
                                return;

                            GameObject pickupGameObject = null;
                            // Any drop type other than Ammo gets the health prefab.
                            if (drop.type == Drop.DropType.Ammo)
                            {
                                pickupGameObject = GameObject.Instantiate<GameObject>(pickupAmmoPrefab);
                                pickupGameObject.transform.position = Geom.ToUnity(transform.position) + pickupAmmoOffset;
                            }
                            else
                            {
                                pickupGameObject = GameObject.Instantiate<GameObject>(pickupHealthPrefab);
                                pickupGameObject.transform.position = Geom.ToUnity(transform.position) + pickupHealthOffset;
                            }

                            // Only spawned drops get a handle, keyed by drop ID.
                            handles.pickup.Add(dropID, new PickupHandle {gameObject = pickupGameObject});
                        });
                }

                if (gameState.comparer.tables.deleted.Count > 0)
                {
                    // Handle removals are queued on the deferred deleter during the query, and
                    // each deleted drop's object is destroyed as it is found.
                    DeferredDeleter deleter = handles.GetDeferredDeleter(handles.pickup);

                    queryClear.Exec(gameState.comparer.tables, handles,
                        delegate(ulong deletedID, ref CompareComponent compareComponent, ulong mineID,
                            ref PickupHandle pickupHandle)
                        {
                            deleter.Delete(deletedID);
                            GameObject.Destroy(pickupHandle.gameObject);
                        });

                    handles.Commit();
                }
            };
        }

        private class Handles : TableSet<Handles>
        {
            public Table<PickupHandle> pickup;
        }

        /// <summary>
        /// Table row owning the scene object spawned for one drop.
        /// </summary>
        private struct PickupHandle : IComponent
        {
            public GameObject gameObject;
        }
    }
}
