/*
 * Shows HUD damage markers for damage aimed at the local avatar, drawing HUD objects from a fixed
 * pool. Each frame, the stored closure first checks whether the local avatar has changed. It then
 * compares its handler table with the game-state damage-marker table. Added entries for the local
 * avatar take a pooled marker placed at the damage position. Deleted entries hide their marker and
 * have their handler row removed.
 */
using System;
using System.Collections.Generic;
using ES;
using Common.Game;
using GameClient.UI.HUD;
using DamageMarker = GameClient.UI.HUD.DamageMarker;

namespace GameClient.Managers.Game
{
	public class DamageMarkerManager : Manager
	{
		/// <summary>
		/// Eight markers are created up front. GetFromPool cycles through them, so the ninth
		/// request reuses the first marker.
		/// </summary>
		private const int PoolSize = 8;

		private struct DamageMarkerHandler : IComponent
		{
			public DamageMarker marker;
		}

		private class DamageMarkerHandlers : TableSet<DamageMarkerHandlers>
		{
			public Table<DamageMarkerHandler> hTable;
		}

		/// <summary>
		/// Maps a game-state damage-marker id to the HUD marker shown for it. Only markers whose
		/// avatar is the local avatar get a row.
		/// </summary>
		private DamageMarkerHandlers handlers = new DamageMarkerHandlers();

		private readonly Action RefreshDamageMarkers;
		/// <summary>
		/// The local avatar id seen in the previous frame. A change triggers a full reset.
		/// </summary>
		private ulong prevLocalAvatar = 0;
		private readonly Queue<DamageMarker> pool = new Queue<DamageMarker>();

		public DamageMarkerManager(GameMatch gameMatch, QueryExecutor queryExecutor) : base(gameMatch)
		{
			name = "DamageMarkerManager";

			RefreshDamageMarkers = MakeProcessorRefreshDamageMarkers(queryExecutor);

			for(var i = 0; i < PoolSize; i++)
			{
				pool.Enqueue(DamageMarker.AddDamageMarker());
			}
		}

		public override void FrameUpdate()
		{
			RefreshDamageMarkers();
		}

		private Action MakeProcessorRefreshDamageMarkers(QueryExecutor queryExecutor)
		{
			var queryAll = new Query()
				.Join<DamageMarkerHandlers>()
				.Components<DamageMarkerHandler>(ts => ts.hTable)
				.Prepare(queryExecutor);

			var queryAdd = new Query()
				.Join<CompareTables>()
				.Components<CompareComponent>(ts => ts.added)
				.Join<GameStateTables>()
				.Components<Common.Game.DamageMarker>(ts => ts.damageMarker)
				.Prepare(queryExecutor);

			var queryDel = new Query()
				.Join<CompareTables>()
				.Components<CompareComponent>(ts => ts.deleted)
				.Join<DamageMarkerHandlers>()
				.Components<DamageMarkerHandler>(ts => ts.hTable)
				.Prepare(queryExecutor);

			return () =>
			{
				// When the local avatar changes, every shown marker is disabled and the table is
				// emptied, so the Compare below sees all current damage markers afresh for the new
				// avatar.
				if (prevLocalAvatar != gameMatch.localAvatarID)
				{
					queryAll.Exec(handlers, (ulong handleId, ref DamageMarkerHandler handler) =>
					{
						handler.marker.DisableMarker();
					});

					handlers.Clear();
				}

				prevLocalAvatar = gameMatch.localAvatarID;

				// Compare gets the handler table and the game-state damage-marker table. Its added
				// and deleted result tables drive the two passes below.
				gameMatch.gamestate.comparer.Compare(handlers.hTable, gameMatch.gamestate.tables.damageMarker, false);

				if (!gameMatch.gamestate.comparer.tables.added.Empty())
				{
					queryAdd.Exec(gameMatch.gamestate.comparer.tables, gameMatch.gamestate.tables, (ulong addId, ref CompareComponent add, ulong damageMarkerId, ref Common.Game.DamageMarker damageMarker) =>
					{
						// Markers that belong to other avatars are skipped and get no handler row.
						if (gameMatch.localAvatarID == damageMarker.avatar)
						{
							var marker = GetFromPool(damageMarkerId);
							marker.SetPosition(damageMarker.damagePosition.ToUnity());

							handlers.hTable.Add(damageMarkerId, new DamageMarkerHandler(){marker = marker});
						}
					});
				}

				if (!gameMatch.gamestate.comparer.tables.deleted.Empty())
				{
					// Rows are removed through a deferred deleter so they do not disappear while
					// queryDel is still iterating. Commit applies the removals.
					var deleter = handlers.GetDeferredDeleter(handlers.hTable);

					queryDel.Exec(gameMatch.gamestate.comparer.tables, handlers, (ulong delId, ref CompareComponent del, ulong handlerId, ref DamageMarkerHandler handler) =>
					{
						handler.marker.HideMarker(delId);
						deleter.Delete(delId);
					});

					handlers.Commit();
				}
			};
		}

		private DamageMarker GetFromPool(ulong id)
		{
			// The dequeued marker goes straight back to the tail. With 8 markers, the call after
			// the eighth returns the first one again, even if it is still visible.
			var marker = pool.Dequeue();
			pool.Enqueue(marker);
			marker.Id = id;
			return marker;
		}
	}
}
