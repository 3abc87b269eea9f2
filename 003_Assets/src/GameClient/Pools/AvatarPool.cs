/*
 * Pre-builds and recycles third-person avatar objects. Each object is assembled in code with
 * loaders for skin, animation, clothes, weapons and optional weapon mods, plus description, sway,
 * animation, sound, collider and aim components. An AvatarItem wraps each object and caches these
 * references. Put parks an item in a disabled, hidden state at the front of a linked list, and Get
 * takes the front item and restarts animation, so the most recently returned avatar is reused
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using GameClient.Inventory.Controllers;
using GameClient.Inventory.Loaders;
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Player;
using GameClient.UI.HUD;

namespace GameClient.Pools {
  public class AvatarPool {
    /// <summary>
    /// These constructor settings are shared by every avatar the pool builds, so all items get the
    /// same clothes and weapon list.
    /// </summary>
    private readonly string[] clothes;
    private readonly KeyValuePair<ulong, string>[] weapons;
    private readonly bool loadWeaponMods;
    private readonly bool isDefaultAvatar;

    public int Count {
      get {
        return items.Count;
      }
    }

    /// <summary>
    /// Checks only the front item, which is the one Get returns next. An empty pool is never ready.
    /// </summary>
    public bool Ready {
      get {
        if (Count == 0) {
          return false;
        }

        AvatarItem item = items.First.Value;

        foreach (ThirdPersonClothesLoader clothesLoader in item.clothesLoaders) {
          if (clothesLoader.Clothes == null) {
            return false;
          }
        }

        foreach (ThirdPersonWeaponLoader weaponLoader in item.weaponLoaders) {
          if (weaponLoader.Weapon == null) {
            return false;
          }
        }

        // Mod loaders must be both loaded and applied. An item with no mod loaders passes this
        // check.
        foreach (WeaponModLoader weaponModLoader in item.weaponModLoaders) {
          if (!weaponModLoader.Loaded || !weaponModLoader.Applied) {
            return false;
          }
        }

        return true;
      }
    }

    readonly LinkedList<AvatarItem> items = new LinkedList<AvatarItem>();

    public AvatarPool(int initialSize, string[] clothes, KeyValuePair<ulong, string>[] weapons, bool loadWeaponMods, bool isDefaultAvatar) {
      this.clothes = clothes;
      this.weapons = weapons;
      this.loadWeaponMods = loadWeaponMods;
      this.isDefaultAvatar = isDefaultAvatar;

      // Each object created here goes through Put, so the pool starts with initialSize parked
      // items.
      for (int i = 0; i < initialSize; ++i) {
        Instantiate();
      }
    }

    /// <summary>
    /// Builds one avatar and parks it in the pool. AvatarPoolInfo on the object links it back to
    /// its AvatarItem.
    /// </summary>
    private void Instantiate() {
      GameObject objectInstance = new GameObject("AvatarPoolObject");

      AvatarPoolInfo poolInfo = objectInstance.AddComponent<AvatarPoolInfo>();

      var skinAnimationLoader = objectInstance.AddComponent<AvatarSkinAnimationLoader>();
      skinAnimationLoader.ItemName = "default"; // animations for default character are not included in gamestate

      var skinModelLoader = objectInstance.AddComponent<SkinModelLoader>();
      skinModelLoader.delayed = !isDefaultAvatar;
      skinModelLoader.ItemName = "default";

      var itemLoader = objectInstance.AddComponent<HandsItemModelLoader>(); // We will need it in the future update
      itemLoader.ItemRoot = Utility.FindChildRecursively(objectInstance.transform, "itemDummy");
      itemLoader.ItemName = "item_knife_default";

      var clothesLoaders = new List<ThirdPersonClothesLoader>(clothes.Length);
      foreach (var clothesItem in clothes) {
        var clothesLoader = objectInstance.AddComponent<ThirdPersonClothesLoader>();
        clothesLoader.delayed = !isDefaultAvatar;
        clothesLoader.ItemName = clothesItem;
        clothesLoaders.Add(clothesLoader);
      }

      var avatarDescription = objectInstance.AddComponent<AvatarDescription>();
      avatarDescription.nickAbove = AddNickAbove();
      avatarDescription.deathMarker = AddDeathMarker();

      var weaponLoaders = new List<ThirdPersonWeaponLoader>(weapons.Length);
      // Each weapon entry adds its own WeaponDescription, ThirdPersonWeaponLoader and shot effect
      // pool loader to the same object. The entry's key becomes the description id, and its value
      // names the item to load.
      foreach (var pair in weapons) {
        var weaponDescription = objectInstance.AddComponent<WeaponDescription>();
        weaponDescription.id = pair.Key;
        avatarDescription.weaponDescriptions.Add(weaponDescription);

        var weaponLoader = objectInstance.AddComponent<ThirdPersonWeaponLoader>();
        weaponLoader.delayed = !isDefaultAvatar;
        weaponDescription.weaponLoader = weaponLoader;
        weaponLoader.ItemName = pair.Value;
        weaponLoaders.Add(weaponLoader);

        objectInstance.AddComponent<WeaponShotEffectPoolLoader>().weaponLoader = weaponLoader;

        if (loadWeaponMods) {
          var userAvatarManager = GameMatch.instance.GetManager<AvatarManager>();
          userAvatarManager.LoadWeaponMods(weaponDescription, 0); // We add a placeholder default - to ensure applying mods to the right weapons
        }

        // WeaponDescription starts enabled, so this call takes effect: the weapon is hidden now,
        // or as soon as its loader produces it.
        weaponDescription.WeaponEnabled = false;
      }

      var moveSway = objectInstance.AddComponent<MoveSway>();

      var animationController = objectInstance.AddComponent<CharacterAnimationController>();
      animationController.enabled = false;

      var playerSoundController = objectInstance.AddComponent<PlayerSoundController>();
      playerSoundController.enabled = false;

      objectInstance.layer = 11;

      var capsuleCollider = objectInstance.AddComponent<CapsuleCollider>();
      // The center sits at half the height, 0.9 above the pivot, so the 1.8-tall capsule spans
      // from the pivot up to 1.8.
      capsuleCollider.height = 1.8f;
      capsuleCollider.radius = 0.3f;
      capsuleCollider.center = new Vector3(0.0f, capsuleCollider.height * 0.5f, 0.0f);
      avatarDescription.capsuleCollider = capsuleCollider;
      // The collider, like the animation and sound controllers, stays disabled in the freshly
      // built avatar.
      capsuleCollider.enabled = false;

      avatarDescription.HeadBone = objectInstance.transform.Find(AvatarManager.AvatarHeadBonePath);
      // A child must exist at AvatarHeadBonePath at this point, since a component is added to it
      // directly.
      var headShotAnimation = avatarDescription.HeadBone.gameObject.AddComponent<HeadShotAnimation>();

      var aimObject = new GameObject("AimObject");
      aimObject.transform.localPosition = Vector3.zero;
      aimObject.transform.localRotation = Quaternion.identity;
      aimObject.layer = 20;
      // A trigger sphere of radius 3, centered about 1.25 above the pivot, added as a child on its
      // own layer.
      var sphereCollider = aimObject.AddComponent<SphereCollider>();
      sphereCollider.isTrigger = true;
      sphereCollider.radius = 3.0f;
      sphereCollider.center = new Vector3(0.0f, 1.254281f, 0.0f);
      aimObject.transform.SetParent(objectInstance.transform, false);
      avatarDescription.aimObject = aimObject;
      avatarDescription.isDefault = isDefaultAvatar;

      var item = new AvatarItem {
        pool = this,
        avatarGameObject = objectInstance,
        skinModelLoader = skinModelLoader,
        skinAnimationLoader = skinAnimationLoader,
        avatarDescription = avatarDescription,
        moveSway = moveSway,
        characterAnimationController = animationController,
        playerSoundController = playerSoundController,
        headShotAnimation = headShotAnimation,
        clothesLoaders = clothesLoaders.ToArray(),
        weaponLoaders = weaponLoaders.ToArray(),
        weaponModLoaders = objectInstance.GetComponents<WeaponModLoader>()
      };
      poolInfo.avatarPoolItem = item;

      Put(item);
    }

    /// <summary>
    /// Instantiates the nick label prefab under the game overlay, resets its local transform and
    /// leaves it inactive. If the prefab is missing, it logs a fatal error and returns null.
    /// </summary>
    public NickAbove AddNickAbove() {
      var prefab = UnityEngine.Resources.Load<NickAbove>("Prefabs/UI/HUD/NickAbove");

      if (prefab != null) {
        var nickAbove = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as NickAbove;

        var rect = nickAbove.GetComponent<RectTransform>();
        rect.SetParent(GuiManager.GameOverlayParent);
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        nickAbove.gameObject.SetActive(false);
        return nickAbove;
      }

      string errorMessage = string.Format("Cannot load NickAbove prefab! Resource path: '{0}' ", "Prefabs/UI/HUD/NickAbove");
      GameMatch.Log.Fatal(Common.Debug.LogTag.LOCAL_AVATAR, errorMessage, 0);

      return null;
    }

    /// <summary>
    /// Same setup for the death marker, but a missing prefab returns null without logging.
    /// </summary>
    public DeathMarker AddDeathMarker() {
      var prefab = UnityEngine.Resources.Load<UI.HUD.DeathMarker>("Prefabs/UI/HUD/DeathMarker");

      if (prefab != null) {
        var deathMarker = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as UI.HUD.DeathMarker;

        var rect = deathMarker.GetComponent<RectTransform>();
        rect.SetParent(GuiManager.GameOverlayParent);
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        deathMarker.gameObject.SetActive(false);
        return deathMarker;
      }

      return null;
    }

    public AvatarItem Get() {
      // An empty pool grows by one: Instantiate parks the new item at the front, where it is taken
      // next.
      if (items.Count == 0) {
        Debug.LogError("Avatar pool is empty! Instantiate new object!");
        Instantiate();
      }

      LinkedListNode<AvatarItem> node = items.First;
      items.RemoveFirst();

      AvatarItem result = node.Value;
      // Makes the item visible in the hierarchy with ragdoll off and the animator and head shot
      // animation enabled. Sway, sound, the animation controller, the description and the weapons,
      // which Put disabled, are left for the caller to enable.
      result.avatarGameObject.hideFlags = HideFlags.None;
      result.skinAnimationLoader.RagdollEnabled = false;
      result.skinAnimationLoader.Animator.enabled = true;
      result.headShotAnimation.enabled = true;
      result.skinAnimationLoader.ResetAnimator();

      return result;
    }

    /// <summary>
    /// Returns an item to the pool with weapons hidden, behaviour components disabled and the nick
    /// hidden. The item is detached from any parent, placed at a fixed point below the origin and
    /// hidden in the hierarchy.
    /// </summary>
    public void Put(AvatarItem item) {
      var weaponDescriptions = item.avatarGameObject.GetComponents<WeaponDescription>();
      foreach (var description in weaponDescriptions) {
        description.WeaponEnabled = false;
      }

      item.moveSway.enabled = false;
      item.playerSoundController.enabled = false;
      item.characterAnimationController.enabled = false;
      item.avatarDescription.nickAbove.HideNick();
      item.avatarDescription.enabled = false;
      item.avatarGameObject.transform.parent = null;
      item.skinAnimationLoader.RagdollEnabled = false;

      // The animator is enabled only for this zero-time update and stays disabled while pooled.
      // Get re-enables it.
      item.skinAnimationLoader.Animator.enabled = true;
      item.skinAnimationLoader.Animator.Update(0); // Otherwise the animation won't be reset - it will be old
      item.skinAnimationLoader.Animator.enabled = false;

      item.avatarGameObject.transform.position = new Vector3(0.0f, -136.0f, 0.0f);
      item.avatarGameObject.hideFlags = HideFlags.HideInHierarchy;
      // Front insertion makes this pool last-in, first-out.
      items.AddFirst(item);
    }

    /// <summary>
    /// Caches the components of one pooled avatar. pool points back to the owning AvatarPool.
    /// </summary>
    public class AvatarItem {
      public AvatarPool pool;
      public GameObject avatarGameObject;
      public SkinModelLoader skinModelLoader;
      public AvatarSkinAnimationLoader skinAnimationLoader;
      public HandsItemModelLoader itemLoader;
      public MoveSway moveSway;
      public CharacterAnimationController characterAnimationController;
      public PlayerSoundController playerSoundController;
      public HeadShotAnimation headShotAnimation;
      public AvatarDescription avatarDescription;
      public ThirdPersonClothesLoader[] clothesLoaders = null;
      public ThirdPersonWeaponLoader[] weaponLoaders = null;
      public WeaponModLoader[] weaponModLoaders = null;
    }
  }
}
