/*
 * Places and turns one avatar's icon on the minimap each frame, in a view centered on the local
 * avatar and turned with its yaw. AddMiniMapMarker picks a prefab path by marker type, parents the
 * instance under the canvas's MiniMap object and runs UpdateMarker at once so the first frame is
 * already placed. UpdateMarker reads both avatars' positions and yaws and fades the icon in or
 * out. Once the minimap is loaded, it hands map coordinates to UpdateMarkerPositionAndRotation,
 * which rotates and clamps the offset into the viewport.
 */
using Common.Debug;
using GameClient.Managers.Game;
using GameClient.Player;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameClient.Managers;

namespace GameClient.UI.HUD
{
	/// <summary>
	/// Содержит функции для работы с иконкой на миникарте
	/// Позволяет рассчитать позицию игрока и положение иконки относительно игрока
	/// </summary>
	public class MiniMapMarker : MonoBehaviour
	{
		public enum MarkerType : byte
		{
			LocalPlayer = 0,
			RemotePlayerFriend = 1,
			RemotePlayerEnemy = 2
		};
		/// <summary>
		/// Alpha per second: a fade-in from 0 to full takes 0.1 s, and a fade-out takes 2 s.
		/// </summary>
		private const float ShowSpeed = 10;  // per second
		private const float HideSpeed = 0.5f;  // per second

		public ulong id = 0;
		public MarkerType markerType;

		private Image image;
		private RectTransform rectTransform;

		/// <summary>
		/// Загрузка префаба иконки на минимапу
		/// </summary>
		public static MiniMapMarker AddMiniMapMarker(ulong id, MarkerType markerType)
		{
			string markerPrefabPath = "Prefabs/UI/HUD/MiniMapMarkers/";

			// A value outside the three cases leaves just the folder path.
			switch (markerType)
			{
				case MarkerType.LocalPlayer:
					markerPrefabPath += "LocalPlayerMarker";
					break;

				case MarkerType.RemotePlayerFriend:
					markerPrefabPath += "RemotePlayerFriendMarker";
					break;

				case MarkerType.RemotePlayerEnemy:
					markerPrefabPath += "RemotePlayerEnemyMarker";
					break;
			}
			GameObject markerPrefab = UnityEngine.Resources.Load<GameObject>(markerPrefabPath);
			if (markerPrefab == null)
			{
				string errorMsg = "Could not load mini map marker! Resource path: \"" + markerPrefabPath + "\"";
				Debug.LogError(errorMsg);
				ClientMonitor.logger.Fatal(
					LogTag.CLIENT, errorMsg
				);
				return null;
			}
			GameObject markerObject = Instantiate(
				 markerPrefab, Vector3.zero, Quaternion.identity
			) as GameObject;
			RectTransform markerRectTransform = markerObject.GetComponent<RectTransform>();
			markerRectTransform.SetParent(
				GuiManager.GuiCanvas.transform.Find("MiniMap").GetComponent<RectTransform>()
			);
			markerRectTransform.localPosition = Vector3.zero;
			markerRectTransform.localRotation = Quaternion.identity;
			markerRectTransform.localScale = Vector3.one;

			// Awake clamps the icon's alpha to 0, so it starts hidden and fades in.
			MiniMapMarker marker = markerObject.AddComponent<MiniMapMarker>();
			marker.id = id;
			marker.markerType = markerType;
			marker.UpdateMarker();
			return marker;
		}

		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			image = transform.Find("Image").GetComponent<Image>();
			AddAlphaToImage(-1);
		}

		///<summary>
		///уничтожение иконки на миникарте
		///</summary>
		public void DestroyMarker()
		{
			// Disabling stops LateUpdate from running again before Destroy takes effect at the end
			// of the frame.
			enabled = false;
			Destroy(gameObject);
		}

		private void AddAlphaToImage(float alpha)
		{
			float alphaValue = image.color.a;
			alphaValue = Mathf.Clamp(alphaValue + alpha, 0, 1);
			image.color = new Color(image.color.r, image.color.g, image.color.b, alphaValue);
		}

		private void LateUpdate()
		{
			UpdateMarker();
		}

		///<summary>
		///Обновление иконки на миникарте
		///</summary>
		private void UpdateMarker()
		{
			// Own and allied icons fade in every frame; combined with the fade-out below they
			// still gain 9.5 alpha per second, so only enemy icons can fade away.
			if (markerType != MarkerType.RemotePlayerEnemy)
			{
				AddAlphaToImage(ShowSpeed * Time.deltaTime);
			}

			Vector2 localPosition;
			float localRotation;

			AvatarManager avatarManager = GameMatch.instance.GetManager<AvatarManager>();
			AvatarDescription localAvatarDescription = avatarManager.LocalAvatarDescription;
			// Without a local avatar the view centers on the world origin with no turn.
			if (localAvatarDescription == null)
			{
				localPosition = Vector2.zero;
				localRotation = 0;
			}
			else
			{
				Transform localObjectTransform = localAvatarDescription.transform;
				localPosition = new Vector2(
					localObjectTransform.position.x,
					localObjectTransform.position.z
				);
				localRotation = localObjectTransform.rotation.eulerAngles.y;
			}

			AvatarDescription avatarDescription =
				avatarManager.GetAvatarDescription(id);
			// With no avatar for this id, the icon stays where it was.
			if (avatarDescription == null)
			{
				return;
			}

			// An enemy shows while it has a shot effect in the table, or while a detected row
			// links the local avatar as pry to this id as naked.
			if (GameMatch.instance.gamestate.tables.weaponShotEffect.Any(s => s.shooter == id) ||
				GameMatch.instance.gamestate.tables.detected.Any(c => c.pry == GameMatch.instance.localAvatarID && c.naked == id))
			{
				AddAlphaToImage(ShowSpeed * Time.deltaTime);
			}
			else
			{
				AddAlphaToImage(-HideSpeed * Time.deltaTime);
			}

			Vector2 markerPosition = new Vector2(
				avatarDescription.transform.position.x,
				avatarDescription.transform.position.z
			);
			float markerRotation = avatarDescription.transform.rotation.eulerAngles.y;
			if (MiniMapManager.IsMiniMapLoaded())
			{
				UpdateMarkerPositionAndRotation(
				MiniMapManager.GlobalPositionToMap(localPosition),
				localRotation,
				MiniMapManager.GlobalPositionToMap(markerPosition),
				markerRotation);
			}
		}

		///<summary>
		///Обновление положения и направления иконки на миникарте
		///</summary>
		private void UpdateMarkerPositionAndRotation(
			Vector2 localPosition, float localRotationInDeg,
			Vector2 markerPosition, float markerRotationInDeg)
		{
			float miniMapScale = MiniMapManager.GetMiniMapScale();

			Vector2 globalDeltaPosition = markerPosition - localPosition;
			globalDeltaPosition *= miniMapScale;

			// Icon turn relative to the local avatar; both facing the same yaw gives 0.
			float rotationDelta = localRotationInDeg - markerRotationInDeg;

			float localRotationInRad = localRotationInDeg * Mathf.Deg2Rad;
			float sinLocalRotation = Mathf.Sin(localRotationInRad);
			float cosLocalRotation = Mathf.Cos(localRotationInRad);
			// Rotates the scaled offset by the local yaw: with yaw 90 an offset of (1, 0) becomes
			// (0, 1), straight up.
			float deltaX = globalDeltaPosition.x * cosLocalRotation - globalDeltaPosition.y * sinLocalRotation;  //don't look, it's a concealed rotation
			float deltaY = globalDeltaPosition.y * cosLocalRotation + globalDeltaPosition.x * sinLocalRotation;

			// clamp marker inside viewport
			Vector2 viewportSize = MiniMapManager.GetMiniMapViewPortSize() / 2;
			// Each axis is clamped to half the viewport, so a far icon sticks to the rectangle's
			// edge.
			rectTransform.localPosition = new Vector2(
				Mathf.Clamp(deltaX, -viewportSize.x, viewportSize.x),
				Mathf.Clamp(deltaY, -viewportSize.y, viewportSize.y)
			);
			rectTransform.localRotation = Quaternion.Euler(0, 0, rotationDelta);
		}
	}
}
