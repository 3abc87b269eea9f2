/*
 * Drives the crosshair each frame from the local avatar's state. A camera raycast picks the color:
 * green for allies, red for enemies, yellow for other hits on layer 12, and white otherwise. Enemy
 * and yellow hits beyond the weapon's maximum distance mark the target as out of range. The spread
 * value pushes the four arms outward. Aiming down sights fades the crosshair, and the out-of-range
 * indicator fades in or out on its own.
 */
using Common;
using Common.Game;
using GameClient.Managers.Game;
using GameClient.Player;
using GameClient.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  public class Sight : MonoBehaviour
  {
    private const float HideSpeed = 2.5f;
    private const float OutOfRangeHideSpeed = 2.0f;

    /// <summary>
    /// Screen units per unit of spread. For example, a spread of 2 places each arm 28 units from
    /// the center.
    /// </summary>
    private float multiplier;

    private CanvasGroup canvasGroup;

    private GameObject up;
    private GameObject down;
    private GameObject left;
    private GameObject right;

    private Image upImage;
    private Image downImage;
    private Image leftImage;
    private Image rightImage;

    private Image upCircleImage;
    private Image downCircleImage;
    private Image leftCircleImage;
    private Image rightCircleImage;

    private CanvasRenderer outOfRangeIndicator;
    private bool isOutOfRange;

    /// <summary>
    /// Starts at black so that the SetColor(Color.white) call in Awake differs and really paints
    /// the images.
    /// </summary>
    private Color color = Color.black;

    private AvatarManager avatarManager;
    
    /// <summary>
    /// Writes to the eight images only when the color changes, which avoids repeating the work
    /// every frame.
    /// </summary>
    void SetColor(Color c)
    {
      if (color != c)
      {
        color = c;
        upImage.color = c;
        downImage.color = c;
        leftImage.color = c;
        rightImage.color = c;
        upCircleImage.color = c;
        downCircleImage.color = c;
        leftCircleImage.color = c;
        rightCircleImage.color = c;
      }
    }

    void Awake()
    {
      canvasGroup = GetComponent<CanvasGroup>();
      up = transform.FindChild("Up").gameObject;
      down = transform.FindChild("Down").gameObject;
      left = transform.FindChild("Left").gameObject;
      right = transform.FindChild("Right").gameObject;

      upImage = up.transform.Find("Image").GetComponent<Image>();
      downImage = down.transform.Find("Image").GetComponent<Image>();
      leftImage = left.transform.Find("Image").GetComponent<Image>();
      rightImage = right.transform.Find("Image").GetComponent<Image>();
      
      upCircleImage = up.transform.Find("ImageCircle").GetComponent<Image>();
      downCircleImage = down.transform.Find("ImageCircle").GetComponent<Image>();
      leftCircleImage = left.transform.Find("ImageCircle").GetComponent<Image>();
      rightCircleImage = right.transform.Find("ImageCircle").GetComponent<Image>();

      outOfRangeIndicator = transform.FindChild("OutOfRangeIndicator").GetComponent<CanvasRenderer>();
      outOfRangeIndicator.SetAlpha(0.0f);

      upImage.enabled = false;
      downImage.enabled = false;
      leftImage.enabled = false;
      rightImage.enabled = false;
      
      upCircleImage.enabled = false;
      downCircleImage.enabled = false;
      leftCircleImage.enabled = false;
      rightCircleImage.enabled = false;


      SetColor(Color.white);
      multiplier = 14f;
    }

    void Update()
    {
      // Reset each frame, so the indicator fades out whenever the checks below do not set it,
      // including frames with no local avatar.
      isOutOfRange = false;
      if (avatarManager == null)
      {
        avatarManager = GameMatch.instance.GetManager<AvatarManager>();
      }
      AvatarDescription avatarDescription = avatarManager.LocalAvatarDescription;
      if (avatarDescription != null && GameMatch.instance.localAvatarID != 0)
      {
        Transform camTransform = avatarManager.LocalAvatarCameraWithWeaponCamera.CameraRootObject.transform;

        // Without character params the distance stays at float.MaxValue, so no hit can count as
        // out of range.
        float weaponMaxDistance = float.MaxValue;
        CharacterSheetParams characterSheetParams = new CharacterSheetParams();
        if (GameMatch.instance.gamestate.tables.characterSheetParams.TryGetCopy(GameMatch.instance.localAvatarID, ref characterSheetParams))
        {
          weaponMaxDistance = characterSheetParams.weaponMaxDistance;
        }
        RaycastHit hit;
        // The ray goes 1000 units from the camera root and tests only layers 0 and 12. A layer 0
        // hit stays white, but it still blocks avatars behind it.
        if (UnityEngine.Physics.Raycast(camTransform.position, camTransform.forward, out hit, 1000, 1 << 0 | 1 << 12))
        {
          if (hit.collider.gameObject.layer == 12)
          {
            AvatarDescription hitAvatarDesc = hit.collider.GetComponentInParent<AvatarDescription>();
            if (hitAvatarDesc)
            {
              if (hitAvatarDesc.nickAbove.IsAlly)
              {
                SetColor(Color.green);
              }
              else
              {
                SetColor(Color.red);
                isOutOfRange = hit.distance > weaponMaxDistance;
              }
            }
            else
            {
              SetColor(Color.yellow);
              isOutOfRange = hit.distance > weaponMaxDistance;
            }
          }
          else
          {
            SetColor(Color.white);
          }
        }
        else
        {
          SetColor(Color.white);
        }

        SpreadState spreadState = new SpreadState();
        // The lookup result is ignored. If it fails, the freshly constructed value is used.
        GameMatch.instance.gamestate.tables.spreadState.TryGetCopy(GameMatch.instance.localAvatarID, ref spreadState);

        CharacterSheetParams characterSheetParams1 = new CharacterSheetParams();
        if (GameMatch.instance.gamestate.tables.characterSheetParams.TryGetCopy(GameMatch.instance.localAvatarID, ref characterSheetParams1))
        {
          // Weapons that fire more than one bullet per shot use the circle images. Others use the
          // line images.
          bool showCircle = characterSheetParams1.bulletsPerShot > 1;

          upCircleImage.enabled = showCircle;
          downCircleImage.enabled = showCircle;
          leftCircleImage.enabled = showCircle;
          rightCircleImage.enabled = showCircle;

          upImage.enabled = !upCircleImage.enabled;
          downImage.enabled = !downCircleImage.enabled;
          leftImage.enabled = !leftCircleImage.enabled;
          rightImage.enabled = !rightCircleImage.enabled;
        }
        else
        {
          upImage.enabled = false;
          downImage.enabled = false;
          leftImage.enabled = false;
          rightImage.enabled = false;

          upCircleImage.enabled = false;
          downCircleImage.enabled = false;
          leftCircleImage.enabled = false;
          rightCircleImage.enabled = false;
        }
        // While aiming down sights, alpha falls by 2.5 per scaled second. Otherwise it rises at
        // the same rate.
        canvasGroup.alpha =
          Mathf.Clamp01(canvasGroup.alpha + (spreadState.isAds ? -1 : 1) * HideSpeed * Time.deltaTime);
        up.transform.localPosition = new Vector3(0, spreadState.currentSpread * multiplier, 0);
        down.transform.localPosition = new Vector3(0, -spreadState.currentSpread * multiplier, 0);
        left.transform.localPosition = new Vector3(-spreadState.currentSpread * multiplier, 0, 0);
        right.transform.localPosition = new Vector3(spreadState.currentSpread * multiplier, 0, 0);
      }
      // The indicator moves toward 1 or 0 at 2 per unscaled second, so about half a second for a
      // full change.
      float alphaAdjustment = isOutOfRange ? OutOfRangeHideSpeed : -OutOfRangeHideSpeed; 
      outOfRangeIndicator.SetAlpha(Mathf.Clamp01(outOfRangeIndicator.GetAlpha() + alphaAdjustment * Time.unscaledDeltaTime));
    }
  }
}
