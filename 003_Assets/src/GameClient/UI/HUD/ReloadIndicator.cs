/*
 * Shows reload progress for the local avatar's current weapon as a bar that fades in, holds and
 * fades out. Init prepares a query that goes from the local avatar id to its CurrentWeapon row,
 * then from that weapon id to its Reloading row. Each Update runs the delegate to refresh
 * reloadPercent, then maps that value to alpha and fill. Init must run before any Update.
 */
using ES;
using Common;
using Common.Game;
using UnityEngine;
using UnityEngine.UI;


namespace GameClient.UI.HUD
{
	public class ReloadIndicator : UnityEngine.MonoBehaviour
	{
		const float HideSpeed = 1.0f;
		const float HideThreshold1 = 0.2f;
		const float HideThreshold2 = 0.62f;

		#region Unity objects
		CanvasGroup canvasGroup;
		Image progressImage;
		#endregion Unity objects

		static System.Action<ReloadIndicator> UpdateReloadIndicator;

		/// <summary>
		/// Start is the local time when a new end time was first seen; 0 and 0 mean no tracked
		/// reload.
		/// </summary>
		int reloadStartTime;
		int reloadEndTime;
		float reloadPercent;


		public static void Init(QueryExecutor queryExecutor)
		{
			UpdateReloadIndicator = MakeProcessorUpdateReloadIndicator(queryExecutor);
		}


		static System.Action<ReloadIndicator> MakeProcessorUpdateReloadIndicator(QueryExecutor queryExecutor)
		{
			var query = new ES.Query()
				.Join<IdTables>()
				.Components<EmptyIdComponent>(ts => ts.ids)
				.Join<GameStateTables>()
				.Components<CurrentWeapon>(ts => ts.currentWeapon)
				.Join<GameStateTables>(ts => ts.currentWeapon, (CurrentWeapon c) => c.weapon)
				.Components<Reloading>(ts => ts.reloading)
				.Prepare(queryExecutor);


			var helperList = new IdTables();
			return (self) =>
				{
					// Reset each frame, so replay mode, no local avatar or no matching row hides
					// the bar.
					self.reloadPercent = 0;
					if (GameMatch.instance.replayMode || GameMatch.instance.localAvatarID == 0)
					{
						return;
					}

					var gamestate = GameMatch.instance.gamestate;
					var ts = gamestate.tables;

					helperList.ids.Clear();
					helperList.ids.Add(GameMatch.instance.localAvatarID);

					query.Exec(helperList, ts, ts, (ulong characterId, ref EmptyIdComponent empty, ulong avatarId, ref CurrentWeapon currentWeapon, ulong weaponId, ref Reloading reloading) =>
					{
						if (reloading.state == Reloading.State.Ready ||
							reloading.state == Reloading.State.Reloading ||
							reloading.state == Reloading.State.PlayerWantsReload)
						{
							// A changed end time marks a new reload, so the start is stamped with
							// the current local time.
							if (self.reloadEndTime != reloading.endTime)
							{
								self.reloadStartTime = GameMatch.instance.localTime;
								self.reloadEndTime = reloading.endTime;
							}

							// Skips the division when both times match, as they do at 0 after a
							// reset.
							if (self.reloadStartTime != self.reloadEndTime)
							{
								// Start 100, end 300 and local time 150 give 50/200 = 0.25.
								self.reloadPercent = (float)(GameMatch.instance.localTime - self.reloadStartTime) / (self.reloadEndTime - self.reloadStartTime);
							}
						}
						else
						{
							// Any other state clears the timing, so the next reload is stamped
							// afresh.
							self.reloadStartTime = 0;
							self.reloadEndTime = 0;
							self.reloadPercent = 0;
						}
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
			UpdateReloadIndicator(this);

			if (reloadPercent < HideThreshold1)
			{
				// Fades in over the first 20% of the reload, so 0.1 gives alpha 0.5.
				canvasGroup.alpha = reloadPercent / HideThreshold1;
			}
			else if (reloadPercent < HideThreshold2)
			{
				canvasGroup.alpha = 1;
			}
			else
			{
				// Fades out over the last 38%: 0.81 gives 0.19/0.38 = 0.5, and 1.0 gives 0.
				canvasGroup.alpha = (1 - reloadPercent) / (1 - HideThreshold2);
			}

			progressImage.fillAmount = reloadPercent;
		}
	}
}
