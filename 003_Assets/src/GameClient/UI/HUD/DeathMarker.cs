/*
 * Draws a screen-space image that follows a fixed world Position as seen by the local avatar's
 * camera, fading in and out over a set lifetime. When the lifetime ends, it asks its
 * PlayerNickManager to remove it by Id.
 */
using Common;
using GameClient.Managers.Game;
using GameClient.Player;
using GameClient.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  public class DeathMarker : MonoBehaviour
  {
    public const float lifeTime = 5.0f;
    public const float showHideTime = 1.0f;

    private Image image;
    private RectTransform rectTransform;
    private float time;
    /// <summary>
    /// Cached 1 / showHideTime, so the fades can multiply instead of divide.
    /// </summary>
    private float invShowHideTime;

    public ulong Id { get; set; }

    public PlayerNickManager Manager { private get; set; }

    public AvatarManager AvatarManager;

    public Vector3 Position { get; set; }

    void Awake()
    {
      invShowHideTime = 1 / showHideTime;
      image = GetComponent<Image>();
      rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Alpha rises over the first second and falls over the last. For example, at time 4.5 the
    /// alpha is (5 - 4.5) * 1 = 0.5. After 5 seconds the marker asks Manager to remove it.
    /// </summary>
    void LateUpdate()
    {
      time += Time.deltaTime;
      if (time > lifeTime)
      {
        Manager.RemoveDeathMarker(Id);
        return;
      }
      if (time < showHideTime)
      {
        image.color = new Color(1, 1, 1, time * invShowHideTime);
      }
      else if (time > lifeTime - showHideTime)
      {
        image.color = new Color(1, 1, 1, (lifeTime - time) * invShowHideTime);
      }
      else if (image.color.a < 1)
      {
        image.color = Color.white;
      }
      Camera cam = AvatarManager.LocalAvatarCamera;
      if (cam != null)
      {
        // A negative dot product means the point lies behind the camera. WorldToScreenPoint would
        // still return a position, so the image is hidden instead.
        bool isBehind = Vector3.Dot(cam.transform.forward, Position - cam.transform.position) < 0;
        image.enabled = !isBehind;
        rectTransform.position = cam.WorldToScreenPoint(Position);
      }
    }
  }
}
