/*
 * Puts a beacon prefab in the scene for each game-state beacon the local client may see. Each
 * frame the comparer diffs a private handle table against the game state's beacon table. Each new
 * beacon is joined with its transform and, through the beacon's owner, with that avatar's team and
 * trap-sight values. Beacons that disappear have their objects destroyed. The handle table mirrors
 * the game state's beacon ids, which lets the comparer report each addition and deletion once.
 */
using Common.Game;
using ES;
using GameClient.Analytics;
using GameClient.Network;
using Common;
using GameClient.UI;
using static Common.Lobby.Protocol.C2L;
using UnityEngine;
using GameClient.Managers;
using GameClient.UI.MainMenu;

namespace GameClient.Managers.Game
{
	public class BeaconManager : Manager
	{

		readonly Handles handles = new Handles();

		System.Action updateBeacons;

		GameObject beaconPrefab;

		public BeaconManager(GameMatch gameMatch, QueryExecutor queryExecutor)
			: base(gameMatch)
		{
			name = "BeaconManager";
			updateBeacons = MakeProcessorUpdateBeacons( queryExecutor);
			beaconPrefab = UnityEngine.Resources.Load("Prefabs/Beacon/Beacon") as GameObject;
		   
		}

		public override void FrameUpdate()
		{
			updateBeacons();
		}

		struct BeaconHandle : IComponent
		{
			public GameObject gameObject;
		}

		class Handles : ES.TableSet<Handles>
		{
			public Table<BeaconHandle> beacon;
		}

		
		System.Action MakeProcessorUpdateBeacons(QueryExecutor queryExecutor)
		{
			var query = new Query()
				.Join<CompareTables>()
					.Components<CompareComponent>(ts => ts.added)
				.Join<GameStateTables>()
					.Components<Transformation, Common.Game.Beacon>(ts => ts.transformation, ts => ts.beacon)
				.Join<GameStateTables>(ts => ts.beacon, c => c.owner)
					.Components<CharacterSheetParams, Common.Game.Avatar>(ts => ts.characterSheetParams, ts => ts.avatar)
				.Prepare(queryExecutor);

			var queryClear = new Query()
				.Join<CompareTables>()
					.Components<CompareComponent>(ts => ts.deleted)
				.Join<Handles>()
					.Components<BeaconHandle>(ts => ts.beacon)
				.Prepare(queryExecutor);



			return () =>
			{
				// A local client id of 0 skips the whole frame and leaves the handle table
				// unchanged.
				if (GameMatch.instance.localClientID == 0)
					return;
				var gs = GameMatch.instance.gamestate;
				gs.comparer.Compare(handles.beacon, gs.tables.beacon, false);

				ulong team = gs.tables.client.GetCopy(GameMatch.instance.localClientID).team;

				query.Exec(gs.comparer.tables, gs.tables, gs.tables,
					(ulong addedID, ref CompareComponent compareComponent,
						ulong beaconID, ref Transformation transform, ref Common.Game.Beacon beacon,
						ulong avatarID, ref CharacterSheetParams charSheetParams, ref Common.Game.Avatar avatar) =>
				{
					GameObject go = null;

					// Visibility is decided only when a beacon first appears. The local avatar's
					// own beacons show, and other beacons show when the owner's ally or enemy
					// trap-sight value, chosen by comparing teams, is above zero. Later changes to
					// these values neither add nor remove the object.
					if (GameMatch.instance.localAvatarID == avatarID ||
						(team == avatar.team && charSheetParams.seeAllyTraps > 0f) ||
						(team != avatar.team && charSheetParams.seeEnemyTraps > 0f))
					{
						go = (GameObject)UnityEngine.Object.Instantiate(beaconPrefab, Geom.ToUnity(transform.position), Geom.ToUnity(transform.rotation));
						go.AddComponent<Character>().id = beaconID;
					}

					
					// The handle is stored even when go is null, so hidden beacons are tracked too
					// and their deletion is still matched.
					handles.beacon.Add(beaconID,
						new BeaconHandle()
						{
							gameObject = go
						});



				});

				// Deletions are deferred and committed after the query, so no rows are removed
				// from the table while it is being read.
				var deleter = handles.GetDeferredDeleter(handles.beacon);
				queryClear.Exec(gs.comparer.tables, handles,
					(ulong deletedID, ref CompareComponent compareComponent,
						ulong mineID, ref BeaconHandle beaconHandle) =>
				{
					deleter.Delete(deletedID);
					UnityEngine.Object.Destroy(beaconHandle.gameObject);
				});
				deleter.Commit();

			};
		}

	}
}
