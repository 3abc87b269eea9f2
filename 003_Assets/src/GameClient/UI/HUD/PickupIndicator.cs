/*
 * Tracks whether the local avatar stands by a drop it may take and how long the FirstAidKit button
 * has been held there. Each Update first syncs the GUI pickup button with canPickup from the
 * previous frame. It then runs the delegate built by Init, which recomputes canPickup, holdTime
 * and keyPressed. Finally it fades the group and fills the progress image from those values. The
 * static instance field keeps the last awakened indicator.
 */
using ES;
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Game;
using UnityStandardAssets.CrossPlatformInput;
using GameClient.Managers;

namespace GameClient.UI.HUD
{
	public class PickupIndicator : MonoBehaviour
	{
		const float HoldDuration = 2.5f;
		const float HideSpeed = 2.5f;

		#region Unity objects

		CanvasGroup canvasGroup;
		Image progressImage;

		#endregion Unity objects

		bool canPickup;

		public float holdTime;
		static System.Action<PickupIndicator> UpdatePickupIndicators = null;
		public bool keyPressed;
		public static PickupIndicator instance;

		public static void Init(QueryExecutor queryExecutor)
		{
			UpdatePickupIndicators = MakeProcessorUpdatePickupIndicators(queryExecutor);
		}

		static System.Action<PickupIndicator> MakeProcessorUpdatePickupIndicators(QueryExecutor queryExecutor)
		{
			var query = new ES.Query()
				.Join<GameStateTables>()
				.Components<Drop, Transformation>(ts =>ts.drop, ts => ts.transformation)
					.Prepare(queryExecutor);

			return (self) =>
			{
				// Both flags are rebuilt every frame, so keyPressed is true only while the hold
				// had already passed HoldDuration before this frame.
				self.canPickup = false;
				self.keyPressed = false;

				var ts = GameMatch.instance.gamestate.tables;
				ulong localTeam = 0;

				Common.Game.Avatar localAvatar = new Common.Game.Avatar();
				if (ts.avatar.TryGetCopy(GameMatch.instance.localAvatarID, ref localAvatar))
				{
					localTeam = localAvatar.team;
				}
				else
				{
					// Without a local avatar row there is nothing to pick up, and any hold in
					// progress is dropped.
					self.canPickup = false;
					self.holdTime = 0;
					return;
				}

				bool held = false;

				query.Exec(ts, (ulong dropId, ref Drop drop, ref Transformation transform) =>
				{
					// Drops of team 0 are open to every team.
					if (drop.team == localTeam || drop.team == 0)
					{
						var localTransformData = new Transformation();
						if (GameMatch.instance.gamestate.tables.transformation.TryGetCopy(GameMatch.instance.localAvatarID, ref localTransformData))
						{
							var a = localTransformData.position;
							a.Y = 0;
							var b = transform.position;
							b.Y = 0;
							// A drop qualifies when it is within 0.9 on the ground plane and less
							// than 1.8 apart vertically, and it was not dropped by the local
							// avatar.
							if (BEPUutilities.Vector3.Distance(a, b) <= 0.9f)
								if (Mathf.Abs(localTransformData.position.Y - transform.position.Y) < 1.8f)
									if (drop.owner != GameMatch.instance.localAvatarID)
									{
										self.canPickup = true;

										// Ensure keyPressed becomes true only after HoldDuration
										if (self.holdTime > HoldDuration)
										{
											self.keyPressed = true;
										}

										if (CrossPlatformInputManager.GetButton("FirstAidKit"))
										{
											self.holdTime += Time.unscaledDeltaTime;
											held = true;
										}
									}
						}
					}
				});

				// Releasing the button or leaving every qualifying drop restarts the hold from
				// zero.
				if (!held) { self.holdTime = 0; }
			};
		}

		void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0.00f;
			progressImage = transform.FindChild("Progress").GetComponent<Image>();
			instance = this;
		}

		// Update is called once per frame
		void Update()
		{
			// This runs before the delegate, so the button follows the canPickup value from the
			// last frame.
			if (GuiManager.Instance.pickupButton.activeSelf != canPickup)
			{
				GuiManager.Instance.pickupButton.SetActive(canPickup);
			}

			UpdatePickupIndicators(this);

			float dir = canPickup ? HoldDuration : -HoldDuration;
			// Alpha changes at 2.5 per second, so a full fade in or out takes 0.4 s.
			canvasGroup.alpha = Mathf.Clamp01(canvasGroup.alpha + dir * Time.unscaledDeltaTime);

			progressImage.fillAmount = Mathf.Clamp01(holdTime / HoldDuration);
		}
	}
}
