/*
 * Flashes the hit indicator and plays its sound whenever the game state holds a hit indicator
 * record whose shooter is the local avatar and which is newer than the last one shown. Init must
 * run before any Update, because it builds the prepared query held in a static field that all
 * instances share. Each Update runs that query and then fades the alpha back toward zero.
 */
using System;
using ES;
using Common.Game;
using GameClient.Audio;
using GameClient.Resources;
using UnityEngine;

namespace GameClient.UI.HUD
{
	public class HitIndicator : MonoBehaviour
	{
		private const float HideSpeed = 1; //alpha per second

		/// <summary>
		/// Newest createdTime already shown; records at or below it are skipped, so each record
		/// triggers the flash and sound once.
		/// </summary>
		float lastIndicatorTime = 0;
		CanvasGroup canvasGroup;

		static Action<HitIndicator> UpdateHitIndicators;

		private AudioEvent2D hitIndicatorSound;

		//Static setup-steps....
		public static void Init(QueryExecutor queryExecutor)
		{
			UpdateHitIndicators = MakeProcessorUpdateHitIndicators(queryExecutor);
		}

		static Action<HitIndicator> MakeProcessorUpdateHitIndicators(QueryExecutor queryExecutor)
		{
			Query.Entity1JoinTo0By0<GameStateTables>.E1Components1f<Common.Game.HitIndicator>.Prepared query = new
				Query().Join<GameStateTables>()
				.Components(
					(GameStateTables ts) => ts.hitIndicator,
					(Common.Game.HitIndicator c) => c.shooter == GameMatch.instance.localAvatarID)
				.Prepare(queryExecutor);
			return (HitIndicator self) =>
			{
				var gs = GameMatch.instance.gamestate.tables;
				query.Exec(gs, (ulong indicatorId, ref Common.Game.HitIndicator hitIndicator) =>
				{
					if (hitIndicator.createdTime > self.lastIndicatorTime)
					{
						self.lastIndicatorTime = hitIndicator.createdTime;
						self.canvasGroup.alpha = 1;
						self.hitIndicatorSound.AudioHandle.Play();
					}
				});
			};
		}

		private void Awake()
		{
			this.canvasGroup = GetComponent<CanvasGroup>();
			this.canvasGroup.alpha = 0;
			
			var hitIndicatorClip = AudioClipStore.Add("hit_indicator", ResourceType.General);
			var hitIndicatorHandle = new MultipleAudioHandle(hitIndicatorClip,
				MixerGroupManager.GetGroup(MixerGroupManager.Group.HitIndicator));
			this.hitIndicatorSound = new AudioEvent2D(hitIndicatorHandle);
		}

		void Update()
		{
			UpdateHitIndicators(this);
			// With HideSpeed at 1, a full flash fades out over one second of real time, regardless
			// of time scale.
			this.canvasGroup.alpha = Mathf.Clamp01(this.canvasGroup.alpha - HideSpeed * Time.unscaledDeltaTime);
		}
	}
}
