/*
 * Flashes a kill marker when a new death log entry credits the local client, then fades it out.
 * Init prepares the filtered query. Each Update runs it, which may set alpha to 1, and then lowers
 * alpha by HideSpeed per unscaled second.
 */
using ES;
using Common;
using Common.Game;
using UnityEngine;

namespace GameClient.UI.HUD
{
	public class KillIndicator : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Highest death log id already flashed. Only larger ids flash, so each entry flashes once.
		/// Because it starts at 0, matching entries with nonzero ids flash on the first run.
		/// </summary>
		ulong lastIndicatorId;

		const float HideSpeed = 1.0f;

		#region Unity objects
		CanvasGroup canvasGroup;
		#endregion Unity objects

		static System.Action<KillIndicator> UpdateKillIndicators;
		Audio.AudioEvent2D killIndicatorSound;

		public static void Init(QueryExecutor queryExecutor)
		{
			UpdateKillIndicators = MakeProcessorUpdateKillIndicators(queryExecutor);
		}

		static System.Action<KillIndicator> MakeProcessorUpdateKillIndicators(QueryExecutor queryExecutor)
		{
			// Keeps only deaths whose killer is the local client, excluding Propagation damage.
			var queryKiller = new ES.Query()
				.Join<GameStateTables>()
				.Components<Common.Game.DeathLog>(ts => ts.deathLog, (Common.Game.DeathLog c) => (c.killerClientId == GameMatch.instance.localClientID && c.dmgType != Damage.DamageType.Propagation))
				.Prepare(queryExecutor);

			return (self) =>
				{
					var ts = GameMatch.instance.gamestate.tables;

					queryKiller.Exec(ts, (ulong deathlogId, ref Common.Game.DeathLog deathLog) =>
					{
						if (deathlogId > self.lastIndicatorId)
						{
							self.lastIndicatorId = deathlogId;
							self.canvasGroup.alpha = 1;
						}
					});
				};
		}

		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0.00f;
		}

		// Update is called once per frame
		void Update()
		{
			UpdateKillIndicators(this);
			// With HideSpeed 1, a full flash fades to zero in one second, regardless of time
			// scale.
			canvasGroup.alpha = Mathf.Clamp01(canvasGroup.alpha - HideSpeed * Time.unscaledDeltaTime);
		}
	}
}
