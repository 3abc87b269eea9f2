using Common;
using Common.Game;
using UnityEngine;

namespace GameClient.Player.HUD
{
	/// <summary>
	/// Effect of bleeding from slashes.
	/// </summary>
	public class BleedEffect : MonoBehaviour
	{
		private float targetBloodAmount;
		private float currentBloodAmount;
		private PostProcessing effects;

		private void Awake()
		{
			effects = GetComponent<PostProcessing>();
			effects.blood.enabled = true;
		}

		private void Update()
		{
			// Getting my player health.
			GameStateTables tables = GameMatch.instance.gamestate.tables;
			ulong id = GameMatch.instance.localAvatarID;

			if (!tables.health.Exists(id))
			{
				// The lerp below is skipped, so the shown intensity keeps its last value.
				targetBloodAmount = 0f;
				return;
			}

			Health health = tables.health.GetCopy(id);

			// Calculating target blood amount from health percentage.
			targetBloodAmount = Mathf.Clamp01(1f - (float)health.hp / health.maxHp);

			// Calculating actual blood amount for lerp effect.
			float bloodChangeSpeed = 1 / 0.1f;
			// The blend factor is 10 times frame time, so at 60 fps about 17% of the gap closes
			// each frame. Frames of 0.1 s or longer snap straight to the target.
			currentBloodAmount = Mathf.Lerp(currentBloodAmount, targetBloodAmount, Time.deltaTime * bloodChangeSpeed);

			// Applying blood amount to post processing effect.
			effects.blood.bloodIntensity = currentBloodAmount;
		}
	}
}
