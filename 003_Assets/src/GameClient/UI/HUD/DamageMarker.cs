/*
 * Shows an on-screen marker that turns to point from the local avatar toward where damage came
 * from. AddDamageMarker builds one from a resource prefab under the game overlay. SetPosition
 * stores the source point and starts a fast fade-in, and HideMarker starts a slow fade-out only
 * when the Id matches. When the fade reaches zero, DisableMarker switches the object off until
 * SetPosition is called again, and Update turns the marker each frame from the local avatar's yaw.
 */
using Common;
using GameClient.Managers;
using UnityEngine;
using UnityEngine.UI;
using GameClient.Managers.Game;
using GameClient.Player;
using Common.Debug;

namespace GameClient.UI.HUD
{
	/// <summary>
	/// Direction marker of received damage
	/// </summary>
	public class DamageMarker : MonoBehaviour
	{
		/// <summary>
		/// Alpha per second: 10 brings the image from 0 to full in 0.1 s, while 0.5 takes 2 s to
		/// fade it out.
		/// </summary>
		private const float ShowSpeed = 10;  // per second
		private const float HideSpeed = 0.5f;  // per second

		private Image image;
		public ulong Id { get; set; }

		private Vector3 position;
		private bool isVisible;

		private GameObject markerObject;

		public static DamageMarker AddDamageMarker()
		{
			GameObject markerPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/HUD/DamageMarker");
			if (markerPrefab == null)
			{
				Debug.LogError("Could not load damage marker! Resource path: \"Prefabs/UI/HUD/DamageMarker\"");
				GameMatch.Log.Fatal(
					LogTag.CLIENT, "Could not load damage marker! Resource path: \"Prefabs/UI/HUD/DamageMarker\""
				);
				return null;
			}
			GameObject markerGameObject = Instantiate(
				markerPrefab, Vector3.zero, Quaternion.identity
			) as GameObject;
			// Awake only reads the child image and clamps its alpha to 0, so it does not need
			// markerObject, which is set after.
			DamageMarker marker = markerGameObject.AddComponent<DamageMarker>();
			marker.markerObject = markerGameObject;

			RectTransform rectTransform = markerGameObject.GetComponent<RectTransform>();
			rectTransform.SetParent(GuiManager.GameOverlayParent);
			rectTransform.localPosition = Vector3.zero;
			rectTransform.localRotation = Quaternion.identity;
			return marker;
		}

		private void Awake()
		{
			image = transform.Find("Image").GetComponent<Image>();
			AddAlphaToImage(-1);
		}

		public void SetPosition(Vector3 position)
		{
			this.position = position;
			isVisible = true;
			markerObject.SetActive(true);
		}

		public void HideMarker(ulong id)
		{
			// A hide call carrying an older Id leaves a marker that was reused for a newer hit
			// visible.
			if (Id == id)
			{
				isVisible = false;
			}
		}

		public void DisableMarker()
		{
			markerObject.SetActive(false);
			image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
			Id = 0;
		}

		private float AddAlphaToImage(float alpha)
		{
			float alphaValue = image.color.a;
			alphaValue = Mathf.Clamp(alphaValue + alpha, 0, 1);
			image.color = new Color(image.color.r, image.color.g, image.color.b, alphaValue);
			return alphaValue;
		}

		private void Update()
		{
			AvatarDescription localAvatar =
				GameMatch.instance.GetManager<AvatarManager>().LocalAvatarDescription;
			if (localAvatar != null)
			{
				UpdateRotation(localAvatar.transform);
			}
			if (!isVisible)
			{
				float alphaValue = AddAlphaToImage(-HideSpeed * Time.deltaTime);
				// Only a fully faded marker is switched off; the inactive object gets no more
				// Update calls, and its Id is cleared to 0.
				if (alphaValue <= 0)
				{
					DisableMarker();
				}
			}
			else
			{
				AddAlphaToImage(ShowSpeed * Time.deltaTime);
			}
		}

		private void UpdateRotation(Transform avatarTransform)
		{
			// Difference of the avatar's yaw and the yaw toward the source: facing yaw 90 with the
			// source at yaw 0 gives 90 degrees of Z rotation on screen.
			float angle = (avatarTransform.rotation.eulerAngles -
				Quaternion.LookRotation(position - avatarTransform.position).eulerAngles).y;
			transform.localRotation = Quaternion.Euler(0, 0, angle);
		}
	}
}
