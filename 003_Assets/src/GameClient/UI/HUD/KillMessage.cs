/*
 * Shows a single HUD panel about the killer, with name, health, armor and equipment icons, and
 * fades it in after it is shown. Awake registers one static instance, hides the panel and disables
 * Update. ShowKillMessage fills the panel and enables Update, which raises the CanvasGroup alpha
 * until it reaches 1 and then disables itself. HideKillMessage resets the alpha, hides the panel
 * and restores the default weapon texture.
 */
using System;
using GameClient.Player;
using GameClient.Resources;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
  public class KillMessage : MonoBehaviour
  {
    private const float ShowSpeed = 1.2f;
    static private KillMessage instance;

    private GameObject killMessageObject;
    private CanvasGroup canvasGroup;
    private Text killerName;
    private Text killerHp;
    private Text killerAp;

    private DownloadableIcon weaponImage;
    private DownloadableIcon capImage;
    private DownloadableIcon jacketImage;
    private DownloadableIcon pantsImage;

    /// <summary>
    /// A second instance throws, because the static calls all go through one instance. OnDestroy
    /// clears it so that a later scene can register again.
    /// </summary>
    void Awake()
    {
      if (instance != null)
        throw new Exception("KillMessage duplicate!");

      instance = this;
      var kmObject = transform.Find("KillMessage");
      killMessageObject = kmObject.gameObject;
      canvasGroup = kmObject.GetComponent<CanvasGroup>();
      canvasGroup.alpha = 0;

      killerName = kmObject.Find("HatBg/Name").GetComponent<Text>();
      killerHp = kmObject.Find("HealthInfo/Health/Text").GetComponent<Text>();
      killerAp = kmObject.Find("HealthInfo/Armor/Text").GetComponent<Text>();

      weaponImage = kmObject.Find("EquipInfo/Weapon/Image").GetComponent<DownloadableIcon>();
      pantsImage = kmObject.Find("EquipInfo/Pants/Image").GetComponent<DownloadableIcon>();
      capImage = kmObject.Find("EquipInfo/Cap/Image").GetComponent<DownloadableIcon>();
      jacketImage = kmObject.Find("EquipInfo/Jacket/Image").GetComponent<DownloadableIcon>();

      killMessageObject.SetActive(false);
      enabled = false;
    }

    void OnDestroy()
    {
      instance = null;
    }

    /// <summary>
    /// An empty killer name hides the panel instead of showing one without a name. Alpha is not
    /// reset here, so the fade continues from wherever it is.
    /// </summary>
    public static void ShowKillMessage(KillerInfo killerInfo)
    {
      if (string.IsNullOrEmpty(killerInfo.KillerName))
      {
        HideKillMessage();
        return;
      }
      
      instance.killerName.text = killerInfo.KillerName;
      instance.killerHp.text = string.Format("{0}/{1}", killerInfo.Health, killerInfo.MaxHealth);
      instance.killerAp.text = string.Format("{0}/{1}", killerInfo.Armor, killerInfo.MaxArmor);

      instance.enabled = true;
      instance.killMessageObject.SetActive(true);

      instance.weaponImage.DownloadIcon(killerInfo.WeaponName, ResourceType.Weapon);
      instance.capImage.DownloadIcon(killerInfo.CapName, ResourceType.Armor);
      instance.jacketImage.DownloadIcon(killerInfo.JacketName, ResourceType.Armor);
      instance.pantsImage.DownloadIcon(killerInfo.PantsName, ResourceType.Armor);
    }

    /// <summary>
    /// Setting alpha to 0 here is what makes the next ShowKillMessage fade in from invisible.
    /// </summary>
    public static void HideKillMessage()
    {
      instance.enabled = false;
      instance.canvasGroup.alpha = 0.0f;
      instance.killMessageObject.SetActive(false);
      instance.SetDefaultKillerWeapon();
    }  
    
    /// <summary>
    /// Alpha rises by 1.2 per unscaled second, so a full fade from 0 takes about 0.83 seconds.
    /// Clamp01 returns exactly 1 at the top, which lets the exact comparison end the fade.
    /// </summary>
    void Update()
    {
      instance.canvasGroup.alpha = Mathf.Clamp01(instance.canvasGroup.alpha + ShowSpeed * Time.unscaledDeltaTime);
      if (instance.canvasGroup.alpha.Equals(1.0f))
      {
        enabled = false;
      }
    }

    void SetDefaultKillerWeapon()
    {
      weaponImage.GetComponent<RawImage>().texture = UnityEngine.Resources.Load<Texture>("Textures/UI/HUD/DefaultWeapon");
    }
  }
}
