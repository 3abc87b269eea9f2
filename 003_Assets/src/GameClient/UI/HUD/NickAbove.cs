/*
 * Draws one avatar's name tag, ally marker and, for non-allies, health and armor bars at the
 * screen point above its head bone. LateUpdate first fades the tag by the visibility decided on
 * the previous frame, then places the tag and works out the new visibility. A tag marked IsSelf is
 * always shown, an ally's only when a ray from the camera reaches its body first, and an enemy's
 * only while Manager reports it under the crosshair. Manager, AvatarManager and AvatarDescription
 * are set from outside and read every frame.
 */
using Common;
using Common.Debug;
using Common.Game;
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Player;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
	/// <summary>
	/// Класс, показывающий ник пользователя над ним
	/// </summary>
	public class NickAbove : MonoBehaviour
	{
		public readonly Color AlliedNickColor = new Color32(50, 147, 234, 255);
		public readonly Color EnemyNickColor = new Color32(189, 51, 24, 255);

		public const int maxNickLength = 12;
		public const uint EnemyNickVisibiltyDistance = 20;
		public const float BaseShowSpeed = 10;

		public ulong AvatarId { get; set; }
		public PlayerNickManager Manager;
		public AvatarManager AvatarManager;
		public AvatarDescription AvatarDescription { get; set; }
		public Vector3 NickPosition { get; private set; }

		public bool IsAlly;
		public bool IsSelf;
		public string Name;

		private Text nickText;
		private RectTransform healthSlider;
		private RectTransform armorSlider;
		private RectTransform rectTransform;
		private CanvasGroup nameCanvasGroup;
		private Image markerImage;
		private Image youKilledImage;
		private bool isBehindCamera;
		private bool isVisible;
		private float showSpeed;


		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			nickText = transform.Find("Nick/Name").GetComponent<Text>();
			healthSlider = transform.Find("Nick/Health/Fill") as RectTransform;
			armorSlider = transform.Find("Nick/Armor/Fill") as RectTransform;
			markerImage = transform.Find("AllyMarker").GetComponent<Image>();
			youKilledImage = transform.Find("Nick/YouKilledMarker").GetComponent<Image>();
			nameCanvasGroup = transform.Find("Nick").GetComponent<CanvasGroup>();
			isVisible = false;
			isBehindCamera = true;
			showSpeed = BaseShowSpeed;
			NickPosition = new Vector3();
			markerImage.color = AlliedNickColor;
		}

		public void HideNick()
		{
			isVisible = false;
			nameCanvasGroup.alpha = 0;
		}

		private void AddAlpha(float deltaAlpha)
		{
			nameCanvasGroup.alpha = Mathf.Clamp(nameCanvasGroup.alpha + deltaAlpha, 0, 1);
		}

		private void LateUpdate()
		{
			// Uses isVisible from the last frame, so a change shows one frame later at 10 alpha
			// per second, reaching full in 0.1 s.
			AddAlpha((isVisible ? 1 : -1) * showSpeed * Time.deltaTime);
			if (Manager == null)
			{
				GameMatch.Log.Error(LogTag.CLIENT, "Impossible happened!");
				return;
			}
			Camera playerCamera = AvatarManager.LocalAvatarCamera;
			if (AvatarDescription == null || playerCamera == null)
			{
				nameCanvasGroup.alpha = 0;
				markerImage.enabled = false;
				return;
			}
			NickPosition = AvatarDescription.transform.position;
			// Tag anchor: 0.2 units against the head bone's right axis and 0.1 units up.
			Vector3 position = AvatarDescription.HeadBone.position - AvatarDescription.HeadBone.right * 0.2f
				+ Vector3.up * 0.1f;
			if (AvatarDescription.HeadBone == null)
			{
				GameMatch.Log.Error(LogTag.CLIENT, "Avatar head bone is not set");
			}
			// WorldToScreenPoint still returns a point for positions behind the camera, so a
			// negative dot product is used to hide the tag there.
			isBehindCamera = Vector3.Dot(playerCamera.transform.forward, position - playerCamera.transform.position) < 0;
			rectTransform.position = playerCamera.WorldToScreenPoint(position);
			nickText.enabled = !isBehindCamera;
			markerImage.enabled = !isBehindCamera && IsAlly;
			if (isBehindCamera)
			{
				nameCanvasGroup.alpha = 0;
				return;
			}
			// In replay mode the IsSelf tag swaps its name text for the kill image.
			if (IsSelf && GameMatch.instance.replayMode)
			{
				if (!youKilledImage.enabled)
				{
					youKilledImage.enabled = true;
					nickText.enabled = false;
				}
			}
			else
			{
				if (youKilledImage.enabled)
					youKilledImage.enabled = false;
			}

			Health health = new Health();
			// Bars are only handled for non-allies with a health row. Zero hides a bar; otherwise
			// its fill scales by the ratio, so hp 30 of 100 gives 0.3, and Max(…, 1) keeps a zero
			// maximum from dividing by zero.
			if (GameMatch.instance.gamestate.tables.health.TryGetCopy(AvatarDescription.id, ref health) && !IsAlly)
			{
				if (health.hp == 0)
				{
					if (healthSlider.parent.gameObject.activeSelf)
					{
						healthSlider.parent.gameObject.SetActive(false);
					}
				}
				else
				{
					if (!healthSlider.parent.gameObject.activeSelf)
					{
						healthSlider.parent.gameObject.SetActive(true);
					}
					healthSlider.localScale = new Vector3((float)health.hp / Mathf.Max(health.maxHp, 1), 1, 1);
				}
				if (health.ap == 0)
				{
					if (armorSlider.parent.gameObject.activeSelf)
					{
						armorSlider.parent.gameObject.SetActive(false);
					}
				}
				else
				{
					if (!armorSlider.parent.gameObject.activeSelf)
					{
						armorSlider.parent.gameObject.SetActive(true);
					}
					armorSlider.localScale = new Vector3((float)health.ap / Mathf.Max(health.maxAp, 1), 1, 1);
				}
			}
			// Text, color and active states are written only when they change.
			if (nickText.text != Name)
			{
				nickText.text = Name;
			}
			Color color = IsAlly ? AlliedNickColor : EnemyNickColor;
			if (nickText.color != color)
			{
				nickText.color = color;
			}
			if (IsSelf)
			{
				isVisible = true;
				return;
			}
			if (IsAlly)
			{
				if (armorSlider.parent.gameObject.activeSelf)
				{
					armorSlider.parent.gameObject.SetActive(false);
				}
				if (healthSlider.parent.gameObject.activeSelf)
				{
					healthSlider.parent.gameObject.SetActive(false);
				}
				isVisible = false;
				Vector3 direction = AvatarDescription.HeadBone.position - playerCamera.transform.position;
				float magnitude = direction.magnitude;
				// A near-zero distance is skipped, since it cannot be normalized into a direction.
				if (magnitude > 0.01)
				{
					direction /= magnitude;
					RaycastHit hit;
					// The ray hits players' rigidbodies and the ground within 1000 units, so
					// terrain or another player in front hides the ally's tag.
					if (UnityEngine.Physics.Raycast(playerCamera.transform.position, direction, out hit,
						1000, ((int)PhysicsLayers.RigidbodiesOfPlayers | (int)PhysicsLayers.Ground)))
					{
						AvatarDescription avatarDescription = hit.collider.gameObject.GetComponent<AvatarDescription>();
						if (avatarDescription == AvatarDescription)
						{
							isVisible = true;
							return;
						}
					}
				}
			}
			else
			{
				// showSpeed is reset each frame to the base rate.
				isVisible = Manager.AvatarUnderCrosshairId == AvatarId;
				showSpeed = BaseShowSpeed;
			}
		}
	}
}
