/*
 * Keeps one minimap marker per avatar in the game state. Each frame the update closure compares a
 * table of marker handlers with the avatar table: added avatars get a marker typed as local
 * player, friend or enemy by team, and deleted ones have their markers destroyed and rows removed.
 * A change of local avatar first wipes every marker so all are rebuilt against the new team.
 */
using System;
using Common.Game;
using GameClient.UI.HUD;
using UnityEngine;
using ES;

namespace GameClient.Managers.Game
{
    public class MiniMapMarkerManager : Manager
    {
        /// <summary>
        /// Row of the handler table, keyed by avatar id, holding the marker to destroy when the
        /// avatar goes.
        /// </summary>
        private struct MiniMapMarkerHandler : IComponent
        {
            public MiniMapMarker marker;
        }

        private class MiniMapMarkerHandlers : TableSet<MiniMapMarkerHandlers>
        {
           	public Table<MiniMapMarkerHandler> hTable;
        }

        private readonly AvatarManager avatarManager;
        private readonly Action updateManager;

        // for recreate markers when change localPlayer 
        private ulong prevLocalAvatar  = 0;

        // gameobjects handlers
        private MiniMapMarkerHandlers handlers = new MiniMapMarkerHandlers();

        public MiniMapMarkerManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
        {
            name = "MiniMapMarkerManager";
            avatarManager = gameMatch.GetManager<AvatarManager>();
            // The queries are prepared once here and reused by the closure every frame.
            updateManager = MakeProcessorUpdateManager(queryExecutor);
        }

        public override void FrameUpdate()
        {
            updateManager();
        }

        private Action MakeProcessorUpdateManager(QueryExecutor queryExecutor)
        {
            // queryAll visits every handler, queryAdd pairs each added id with its avatar row, and
            // queryDel pairs each deleted id with its handler row.
            var queryAll = new Query()
                .Join<MiniMapMarkerHandlers>()
                .Components<MiniMapMarkerHandler>(ts => ts.hTable)
                .Prepare(queryExecutor);

            var queryAdd = new Query()
                .Join<CompareTables>()
                .Components<CompareComponent>(ts => ts.added)
                .Join<GameStateTables>()
                .Components<Common.Game.Avatar>(ts => ts.avatar)
                .Prepare(queryExecutor);

            var queryDel = new Query()
                .Join<CompareTables>()
                .Components<CompareComponent>(ts => ts.deleted)
                .Join<MiniMapMarkerHandlers>()
                .Components<MiniMapMarkerHandler>(ts => ts.hTable)
                .Prepare(queryExecutor);

            return () =>
            {
                // Runs before the zero check below, so when the local avatar id drops to 0 all
                // markers are still destroyed and the table cleared.
                if (prevLocalAvatar != gameMatch.localAvatarID)
                {
                    queryAll.Exec(handlers, (ulong handlerId, ref MiniMapMarkerHandler handler) =>
                    {
                        handler.marker.DestroyMarker();
                    });

                    handlers.Clear();
                    prevLocalAvatar = gameMatch.localAvatarID;
                }

                if (gameMatch.localClientID == 0 || gameMatch.localAvatarID == 0) // don't render without local avatar
                    return;

                GameState gamestate = gameMatch.gamestate;
                // Fills comparer.tables.added and deleted, which the two queries below read.
                gamestate.comparer.Compare(handlers.hTable, gamestate.tables.avatar, false);

                if (gamestate.comparer.tables.added.Empty() == false)
                {
                    // Read once per batch through avatar, then client, then team.
                    ulong localTeam = gameMatch.gamestate.tables.client.GetCopy(
                        gameMatch.gamestate.tables.avatar.GetCopy(gameMatch.localAvatarID).client).team;

                    queryAdd.Exec(gamestate.comparer.tables, gamestate.tables, (ulong addId, ref CompareComponent add, ulong avatarId, ref Common.Game.Avatar avatar) =>
                    {
                        MiniMapMarker.MarkerType markerType;
                        if (gameMatch.localAvatarID == addId)
                            markerType = MiniMapMarker.MarkerType.LocalPlayer;
                        else
                        {
                            Player.AvatarDescription attachableAvatar = avatarManager.GetAvatarDescription(addId);
                            ulong avatarTeam = gameMatch.gamestate.tables.client.GetCopy(attachableAvatar.clientID).team;
                            // A remote avatar whose client shares the local team id is a friend,
                            // any other an enemy.
                            markerType = localTeam == avatarTeam ? MiniMapMarker.MarkerType.RemotePlayerFriend : MiniMapMarker.MarkerType.RemotePlayerEnemy;
                        }

                        MiniMapMarker marker = MiniMapMarker.AddMiniMapMarker(addId, markerType);
                        // A null marker leaves no row for that avatar in the table.
                        if (marker != null)
                        {
                            handlers.hTable.Add(avatarId, new MiniMapMarkerHandler {marker = marker});
                        }
                    });
                }

                if (gamestate.comparer.tables.deleted.Empty() == false)
                {
                    // Removals are queued so hTable is not changed while queryDel walks it; Commit
                    // applies them.
                    var deleter = handlers.GetDeferredDeleter(handlers.hTable);

                    queryDel.Exec(gamestate.comparer.tables, handlers,
                        (ulong delId, ref CompareComponent del, ulong handlerId, ref MiniMapMarkerHandler handler) =>
                        {
                            handler.marker.DestroyMarker();
                            deleter.Delete(handlerId);
                        });

                    handlers.Commit();
                }
            };
        }
    }
}
