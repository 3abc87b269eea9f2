/*
 * Turns hits on the local avatar into a short sideways flinch that Rotate applies on top of a
 * given rotation. Each frame a private handle table is diffed against the game state's flinch
 * table, so each flinch is read only once, when it first appears. When the combined kick is large
 * enough it becomes a capped rotation and restarts a rise-and-fall weight ramp. A flinch still
 * running at that point is folded into prevRotations, which fades on its own weight.
 */
using Common.Game;
using ES;
using GameClient.Analytics;
using GameClient.Network;
using Common;
using GameClient.UI;
using static Common.Lobby.Protocol.C2L;
using UnityEngine;

namespace GameClient.Managers.Game
{
	public partial class FlinchManager : Manager
	{

		readonly Handles handles = new Handles();

		System.Action updateFlinch;

		class Handles : ES.TableSet<Handles>
		{
			public Table<FlinchHandle> flinchTable;
		}

		Quaternion prevRotations = Quaternion.identity;
		Quaternion newRotation = Quaternion.identity;
        Quaternion rotation = Quaternion.identity;
        float weight;
        float prevWeight;
        /// <summary>
        /// progress runs from 0 to 2, and weight follows a triangle over it: 0.4 gives 0.4 and 1.5
        /// gives 0.5. The starting value of 2 means no flinch is active.
        /// </summary>
        float progress = 2;

        /// <summary>
        /// Blends in the leftover earlier flinch by prevWeight, then the current flinch by weight.
        /// With both weights at 0, the input rotation comes back unchanged.
        /// </summary>
        public Quaternion Rotate(Quaternion currentRotation)
        {
            rotation = Quaternion.Lerp(currentRotation, prevRotations * currentRotation, prevWeight);
            rotation = Quaternion.Lerp(rotation, newRotation * currentRotation, weight);
            return rotation;
        }


		public FlinchManager(GameMatch gameMatch, QueryExecutor queryExecutor)
			: base(gameMatch)
		{
			name = "FilnchManager"; 
			updateFlinch = MakeProcessorUpdateFlinch(queryExecutor);
		}

		public override void FrameUpdate()
		{
            if (GameMatch.instance.localAvatarID != 0)
            {
                updateFlinch();
            }

        }


		
		public System.Action MakeProcessorUpdateFlinch(QueryExecutor queryExecutor)
		{
			var query = new Query()
				.Join<CompareTables>()
					.Components<CompareComponent>(ts => ts.added)
				.Join<GameStateTables>()
					.Components<Common.Game.Flinch>(ts => ts.flinch)
				.Prepare(queryExecutor);

			var queryClear = new Query()
				.Join<CompareTables>()
					.Components<CompareComponent>(ts => ts.deleted)
				.Prepare(queryExecutor);
			

			return () =>
			{
				var gameMatch = GameMatch.instance;
                Common.CharacterSheetParams charSheetParams = default(Common.CharacterSheetParams);
                // If the local avatar has no sheet values, the frame is skipped, including the
                // decay at the end.
                if (!gameMatch.gamestate.tables.characterSheetParams.TryGetCopy(gameMatch.localAvatarID, ref charSheetParams))
				{
                    return;
				}

				gameMatch.gamestate.comparer.Compare(handles.flinchTable, gameMatch.gamestate.tables.flinch, false);

				Common.Game.Transformation pt = default(Common.Game.Transformation);
				if(!gameMatch.gamestate.comparer.tables.added.Empty() && 
					gameMatch.displayTables.transformation.TryGetCopy(gameMatch.localAvatarID, ref pt))
				{
					Vector3 kick = Vector3.zero;

					query.Exec(gameMatch.gamestate.comparer.tables, gameMatch.gamestate.tables,
						(ulong addedID, ref CompareComponent added,
						 	ulong flinchID, ref Common.Game.Flinch flinch) =>
					{
						handles.flinchTable.Add(addedID);

						if(flinch.victim == gameMatch.localAvatarID)
						{
							Vector3 d = Geom.ToUnity(flinch.direction);
							// Crossing the hit direction with up gives a horizontal vector at
							// right angles to the hit. Kicks from all of this frame's hits on the
							// local avatar are summed.
							Vector3 v = Vector3.Cross(Vector3.up, d).normalized;
							kick += v * flinch.damage * charSheetParams.flinchAmountPerDamageUnit;
						}
					});


					float flinchAmount = kick.sqrMagnitude;
					if(flinchAmount > 0.00001f)
					{
						flinchAmount = Mathf.Sqrt(flinchAmount);
						// For a unit quaternion, the conjugate is the inverse, so this maps the
						// kick into the avatar's local space. The magnitude, capped by
						// flinchLimit, becomes the angle in degrees for AngleAxis.
						Quaternion orientationInverse = new Quaternion(-pt.rotation.X, -pt.rotation.Y, -pt.rotation.Z, pt.rotation.W);
						Vector3 axis = orientationInverse * (kick / flinchAmount);
						flinchAmount = Mathf.Min(flinchAmount, charSheetParams.flinchLimit);
                        // A flinch still running is merged into prevRotations, weighted by its
                        // share of the total weight. If prevWeight is 0, W is 1 and prevRotations
                        // takes the old newRotation.
                        if (weight > 0)
                        {
                            float W = weight / (weight + prevWeight);
                            prevRotations = Quaternion.Lerp(prevRotations, newRotation, W);
                            prevWeight += weight;
                            weight = 0;
                        }
                        // weight is 0 here in both branches, so progress restarts at 0.
                        progress = weight * 0.5f;
                        newRotation = Quaternion.AngleAxis(flinchAmount, axis);
					}
				}

				var deleter = handles.GetDeferredDeleter(handles.flinchTable);
				queryClear.Exec(gameMatch.gamestate.comparer.tables, (ulong id, ref CompareComponent empty) => deleter.Delete(id));
				deleter.Commit();
                // Example: flinchSpeed 4 at 0.05 s per frame gives 0.2 per frame. weight then
                // peaks at 1 after five frames and is back to 0 after ten, while prevWeight drops
                // by 0.2 per frame but never below 0.
                float deltaFlinch = charSheetParams.flinchSpeed * Time.deltaTime;

                prevWeight -= Mathf.Min(prevWeight, deltaFlinch);

                progress += deltaFlinch;
                if (progress > 2)
                    progress = 2;
                weight = progress > 1 ? 2 - progress : progress;
            };
		}

	}
}
