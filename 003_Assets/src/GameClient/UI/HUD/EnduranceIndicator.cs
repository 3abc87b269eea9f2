/*
 * Shows the local avatar's endurance as a fill bar that fades in as endurance drops. Init builds a
 * per-frame delegate from a prepared query. Each Update runs that delegate to refresh
 * endurancePercent, then derives alpha, fill amount and tint from it. Init must run before any
 * Update, since the static delegate starts null.
 */
using ES;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Game;

namespace GameClient.UI.HUD
{
	public class EnduranceIndicator : MonoBehaviour
	{
		/// <summary>
		/// Below this fraction the bar is fully opaque and its tint starts moving toward red.
		/// </summary>
		const float HideThreshold = 0.7f;

		#region Unity objects
		CanvasGroup canvasGroup;
		Image progressImage;
		#endregion Unity objects


		float endurancePercent = 1;


		static System.Action<EnduranceIndicator> UpdateEnduranceIndicator;


		public static void Init(QueryExecutor queryExecutor)
		{
			UpdateEnduranceIndicator = MakeProcessorUpdateEnduranceIndicator(queryExecutor);
		}


		static System.Action<EnduranceIndicator> MakeProcessorUpdateEnduranceIndicator(QueryExecutor queryExecutor)
		{
			var query = new ES.Query()
				.Join<IdTables>()
				.Components<EmptyIdComponent>(ts => ts.ids)
				.Join<GameStateTables>()
				.Components<Endurance, CharacterSheetParams>(ts => ts.endurance, ts => ts.characterSheetParams)
				.Prepare(queryExecutor);

			var helperList = new IdTables();
			return (self) =>
				{
					// Reset to full every frame, so replay mode, no local avatar or no matching
					// row leaves the bar at alpha 0.
					self.endurancePercent = 1;
					if (GameMatch.instance.replayMode || GameMatch.instance.localAvatarID == 0)
					{
						return;
					}

					var gamestate = GameMatch.instance.gamestate;
					var ts = gamestate.tables;

					// The one-id helper table drives the join, limiting it to the local avatar's
					// row.
					helperList.ids.Clear();
					helperList.ids.Add(GameMatch.instance.localAvatarID);

					query.Exec(helperList, ts, (ulong characterId, ref EmptyIdComponent empty, ulong avatarId, ref Endurance endurance, ref CharacterSheetParams charSheetParams) =>
					{
						self.endurancePercent = endurance.endurance / charSheetParams.endurance;
					});
				};
		}

		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0.00f;
			progressImage = transform.FindChild("Progress").GetComponent<Image>();
		}

		// Update is called once per frame
		void Update()
		{
			UpdateEnduranceIndicator(this);

			if (endurancePercent < HideThreshold)
			{
				canvasGroup.alpha = 1.0f;
			}
			else
			{
				// Linear fade between the threshold and full: 0.85 gives 1 - 0.15/0.3 = 0.5, and
				// 1.0 gives 0.
				canvasGroup.alpha = 1 - ((endurancePercent - HideThreshold) / (1 - HideThreshold));
			}

			progressImage.fillAmount = endurancePercent;
			// White at or above 0.7; at 0.35 the colour is halfway between red and white.
			progressImage.color = Color.Lerp(Color.red, Color.white, Mathf.Clamp01(endurancePercent / HideThreshold));
		}
	}
}
