/*
 * Keeps Unity mine objects in step with the game state's mine table. The constructor builds one
 * per-frame closure from two prepared queries, and FrameUpdate runs it. Each run diffs the local
 * handle table against the state's mine table. Added mines are joined with their transform and
 * owning avatar, and a prefab is spawned only when the visibility rule passes. Deleted mines have
 * their handle removed and their object destroyed.
 */
using System;
using UnityEngine;

namespace GameClient.Managers.Game
{
    public class MineManager : Manager
    {
        /// <summary>
        /// Handles keyed by mine ID; this is the side the comparer diffs against the state's mine
        /// table.
        /// </summary>
        readonly Handles handles = new Handles();

        System.Action updateMines;

        GameObject minePrefab;

        private struct MineHandle : ES.IComponent
        {
            public GameObject gameObject;
        }

        class Handles : ES.TableSet<Handles>
        {
            public ES.Table<MineHandle> mine;
        }

        public MineManager(GameMatch gameMatch, ES.QueryExecutor queryExecutor) : base(gameMatch)
        {
            name = "MineManager";
            updateMines = MakeProcessorUpdateMines(queryExecutor);
            minePrefab = UnityEngine.Resources.Load("Prefabs/Mine/Mine") as GameObject;
        }

        public override void FrameUpdate()
        {
            updateMines();
        }

        System.Action MakeProcessorUpdateMines(ES.QueryExecutor queryExecutor)
        {
            // Per added mine, joins its transform and Mine row, then follows Mine.owner to that
            // avatar's character sheet and Avatar rows.
            var query = new ES.Query()
                .Join<ES.CompareTables>().Components((ES.CompareTables ts) => ts.added)
                .Join<Common.Game.GameStateTables>().Components((Common.Game.GameStateTables ts) => ts.transformation, (Common.Game.GameStateTables ts) => ts.mine)
                .Join<Common.Game.GameStateTables>((Common.Game.GameStateTables ts) => ts.mine, (Common.Game.Mine c) => c.owner)
                .Components((Common.Game.GameStateTables ts) => ts.characterSheetParams, (Common.Game.GameStateTables ts) => ts.avatar)
                .Prepare(queryExecutor);

            var queryClear = new ES.Query()
                .Join<ES.CompareTables>().Components((ES.CompareTables ts) => ts.deleted)
                .Join<Handles>().Components((Handles ts) => ts.mine)
                .Prepare(queryExecutor);

            return () =>
            {
                // Nothing runs while the local client ID is 0, so the client lookup below never
                // uses that ID.
                if (GameMatch.instance.localClientID == 0) return;
                var gamestate = GameMatch.instance.gamestate;

                // Fills comparer.tables.added and deleted, which drive the two passes below.
                gamestate.comparer.Compare(handles.mine, gamestate.tables.mine, false);

                if (gamestate.comparer.tables.added.Count > 0)
                {
                    var team = gamestate.tables.client.GetCopy(GameMatch.instance.localClientID).team;

                    query.Exec(gamestate.comparer.tables, gamestate.tables, gamestate.tables, (ulong addedID, ref ES.CompareComponent compareComponent, ulong mineID, ref Common.Game.Transformation transform, ref Common.Game.Mine mine, ulong avatarID, ref Common.CharacterSheetParams charSheetParams, ref Common.Game.Avatar avatar) =>
                    {
                        GameObject gameObject = null;

                        // Shown if the owner is the local avatar, or the owner's sheet has
                        // seeAllyTraps > 0 on the local team, or seeEnemyTraps > 0 on another
                        // team.
                        if ((GameMatch.instance.localAvatarID == avatarID) || ((team == avatar.team) && (charSheetParams.seeAllyTraps > 0)) || ((team != avatar.team) && (charSheetParams.seeEnemyTraps > 0)))
                        {
                            gameObject = UnityEngine.Object.Instantiate(minePrefab, Geom.ToUnity(transform.position), Geom.ToUnity(transform.rotation)) as GameObject;
                            gameObject.AddComponent<Character>().id = mineID;
                        }

                        // Recorded even when gameObject stays null, so the handle table still
                        // mirrors the state and the mine is not reported as added again.
                        handles.mine.Add(mineID, new MineHandle() { gameObject = gameObject });
                    });
                }

                if (gamestate.comparer.tables.deleted.Count > 0)
                {
                    // Deletions are deferred because queryClear is iterating handles.mine; Commit
                    // applies them.
                    var deleter = handles.GetDeferredDeleter(handles.mine);

                    queryClear.Exec(gamestate.comparer.tables, handles, (ulong deletedID, ref ES.CompareComponent compareComponent, ulong mineID, ref MineHandle mineHandle) =>
                    {
                        deleter.Delete(deletedID);
                        UnityEngine.Object.Destroy(mineHandle.gameObject);
                    });

                    handles.Commit();
                }
            };
        }
    }
}
