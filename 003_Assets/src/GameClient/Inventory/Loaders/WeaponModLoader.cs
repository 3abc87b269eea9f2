/*
 * Loads one weapon mod, or the weapon's own slot layout, from resource descriptions for
 * WeaponModApplier to use. Load requests a description by name. For a mod, it then requests the
 * model and an optional sight texture, instantiates the model inactive, and builds its slot
 * markers and camera point. For any other type, it builds slots on the modInstance already set and
 * may add a second loader for the scope. Loaded turns true only after the slots exist and the
 * sight texture is no longer loading. LoadByCurrentWeapon waits for the weapon object, uses it as
 * modInstance and then loads by the item name.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Common;

using GameClient.Player;
using GameClient.Resources;
using GameClient.Inventory.Weapons;

namespace GameClient.Inventory.Loaders
{
    public class WeaponModLoader : MonoBehaviour
    {
        /// <summary>
        /// Pairs a slot's description data with the marker GameObject placed on the model.
        /// </summary>
        public class Slot
        {
            public WeaponSlot weaponSlot;
            public GameObject gameObject;
        }

        /// <summary>
        /// Passed as the load priority to every resource request this loader makes.
        /// </summary>
        public int priority;

        public readonly List<Slot> slots = new List<Slot>();

        private WeaponModDescription description;
        public GameObject modInstance;
        private GameObject cameraPoint;
        public bool CameraPointLoaded
        {
            get;
            private set;
        }
        /// <summary>
        /// Set last in CreateSlotsAndCameraPoint, so Loaded never reports true before the slots
        /// list is filled.
        /// </summary>
        private bool modInstanceLoaded;
        public GameObject CameraPoint
        {
            get { return cameraPoint; }
        }
        /// <summary>
        /// Reads the description, so it is only valid after LoadDescription has run.
        /// </summary>
        public float CameraFov
        {
            get { return description.overrideCameraAimPointFov; }
        }
        public Texture2D SniperSightTexture
        {
            get;
            private set;
        }
        /// <summary>
        /// Second loader added to this GameObject when a non-mod description names a scope mod and
        /// the slot list contains Scope; otherwise it stays null.
        /// </summary>
        public WeaponModLoader AdvancedModForScope
        {
            get;
            private set;
        }
        /// <summary>
        /// A loader with no sight texture request counts as loaded as soon as its slots exist.
        /// </summary>
        public bool Loaded
        {
            get { return modInstanceLoaded && (sightTextureSubscription == null || !sightTextureSubscription.Loading); }
        }

        /// <summary>
        /// True once the mod has been parented, as WeaponModApplier does when it attaches it.
        /// </summary>
        public bool Applied
        {
            get { return modInstance != null && modInstance.transform.parent != null; }
        }
        public WeaponModSlotList customWeaponModSlotList;

        private Subscription descriptionSubscription;
        private Subscription modelSubscription;
        private Subscription sightTextureSubscription;

        /// <summary>
        /// Sums progress and weight over the model and sight texture requests only. The description
        /// request is not counted, and with neither request both outputs stay 0.
        /// </summary>
        public void LoadingProgress(out float absoluteProgress, out float weight)
        {
            absoluteProgress = 0.0f;
            weight = 0.0f;

            if (modelSubscription != null)
            {
                absoluteProgress += modelSubscription.AbsoluteProgress();
                weight += modelSubscription.LoadingWeight();
            }

            if (sightTextureSubscription != null)
            {
                absoluteProgress += sightTextureSubscription.AbsoluteProgress();
                weight += sightTextureSubscription.LoadingWeight();
            }
        }

        public void LoadByCurrentWeapon(WeaponLoader weaponLoader)
        {
            StartCoroutine(WaitWeaponInstance(weaponLoader));
        }

        private void OnDestroy()
        {
            // Stopping coroutines first keeps WaitWeaponInstance from calling Load during
            // teardown.
            StopAllCoroutines();

            SniperSightTexture = null;

            if (cameraPoint != null)
            {
                Destroy(cameraPoint);
                cameraPoint = null;
                CameraPointLoaded = false;
            }

            if (descriptionSubscription != null)
            {
                descriptionSubscription.Unsubscribe();
            }

            if (modelSubscription != null)
            {
                modelSubscription.Unsubscribe();
            }

            if (sightTextureSubscription != null)
            {
                sightTextureSubscription.Unsubscribe();
            }

            // When LoadByCurrentWeapon was used, modInstance is the weapon object itself, so the
            // weapon is destroyed here too.
            if (modInstance != null)
            {
                Destroy(modInstance);
                modInstance = null;
            }
        }

        public void Load(string modName)
        {
            // Only one description request is held at a time; a repeated Load drops the earlier
            // one.
            if (descriptionSubscription != null)
            {
                descriptionSubscription.Unsubscribe();
            }

            descriptionSubscription = ResourceManager.LoadBytes(
                ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, modName,
                ResourceType.WeaponMod, ResourceFormat.Description), ResourceLoader.Flags.DontDropOnSceneChange, LoadDescription, priority);
        }

        private void LoadDescription(string url, byte[] bytesArray)
        {
            description = Utility.DeserializeCustomObject<WeaponModDescription>(bytesArray, WeaponModDescription.ExtraTypes);

            // Mod descriptions bring their own model. Other types build on modInstance, which must
            // already be set, as WaitWeaponInstance does.
            if (description.weaponModType == WeaponModType.Mod)
            {
                if (sightTextureSubscription != null)
                {
                    sightTextureSubscription.Unsubscribe();
                }
                if (!string.IsNullOrEmpty(description.sightTexture))
                {
                    sightTextureSubscription = ResourceManager.LoadTexture(
                        ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, description.sightTexture,
                        ResourceType.Weapon, ResourceFormat.Png), ResourceLoader.Flags.DontDropOnSceneChange, (string s, Texture2D texture) =>
                    {
                        // Clamp keeps the sight texture from tiling past its edges.
                        texture.wrapMode = TextureWrapMode.Clamp;
                        SniperSightTexture = texture;
                    }, priority);
                }

                if (modelSubscription != null)
                {
                    modelSubscription.Unsubscribe();
                }
                modelSubscription = ResourceManager.LoadAssets(
                    ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, description.modelName, ResourceType.WeaponMod,
                    ResourceFormat.Model), ResourceLoader.Flags.DontDropOnSceneChange, (string s, UnityEngine.Object[] assets) =>
                    {
                        // Only the first asset is used. It is spawned at the origin and renamed to
                        // the asset's own name, without Unity's clone suffix.
                        modInstance = (GameObject)Instantiate(assets[0], Vector3.zero, Quaternion.identity);
                        modInstance.name = assets[0].name;

                        // Needs to be inactive for the moment.
                        modInstance.SetActive(false);

                        CreateSlotsAndCameraPoint();
                    }, priority);
            }
            else
            {
                if (!string.IsNullOrEmpty(description.advancedModForScope))
                {
                    // The serialized slot list field takes precedence over a WeaponModSlotList
                    // component on this GameObject.
                    WeaponModSlotList tempCustomSlotList = customWeaponModSlotList;
                    if (tempCustomSlotList == null)
                    {
                        tempCustomSlotList = GetComponent<WeaponModSlotList>();
                    }

                    if (tempCustomSlotList.Contains(WeaponModifierSlot.Scope))
                    {
                        // The scope loader shares this GameObject and slot list, keeps the default
                        // priority of 0, and is waited for by WeaponModApplier through
                        // AdvancedModForScope.
                        AdvancedModForScope = gameObject.AddComponent<WeaponModLoader>();
                        AdvancedModForScope.customWeaponModSlotList = tempCustomSlotList;
                        AdvancedModForScope.Load(description.advancedModForScope);
                    }
                }

                CreateSlotsAndCameraPoint();
            }
        }

        private IEnumerator WaitWeaponInstance(WeaponLoader weaponLoader)
        {
            while (weaponLoader.Weapon == null)
            {
                yield return new WaitForEndOfFrame();
            }

            // The weapon becomes modInstance, so the slots from its description are built on the
            // weapon itself.
            modInstance = weaponLoader.Weapon;
            Load(weaponLoader.ItemName);
        }

        private void CreateSlotsAndCameraPoint()
        {
            if (description.useOverrideCameraAimPoint)
            {
                cameraPoint = new GameObject("Camera Point");
                // If the path is not found, Find returns null and the camera point goes on the
                // model root.
                cameraPoint.transform.parent = modInstance.transform.Find(description.overrideCameraAimPointTransformPath) ?? modInstance.transform;
                cameraPoint.transform.localPosition = description.overrideCameraAimPointPos;
                cameraPoint.transform.localRotation = description.overrideCameraAimPointRot;
                CameraPointLoaded = true;
            }

            // Each described slot becomes a marker under the model. Female markers receive other
            // mods, and a male marker is where this model attaches.
            foreach (WeaponSlot descriptionSlot in description.weaponSlots)
            {
                Slot slot = CreateNewSlot(modInstance.transform, descriptionSlot);
                slots.Add(slot);
            }

            modInstanceLoaded = true;
        }

        /// <summary>
        /// Without a description, the slot is Female with the default slot type and its marker
        /// stays unparented at the origin. Otherwise mode, type and placement come from the
        /// description.
        /// </summary>
        public static Slot CreateNewSlot(Transform root, WeaponSlot descriptionSlot = null)
        {
            WeaponSlot slot = new WeaponSlot();
            if (descriptionSlot == null)
            {
                slot.slotMode = WeaponSlot.SlotMode.Female;
            }
            else
            {
                slot.slotMode = descriptionSlot.slotMode;
                slot.slotType = descriptionSlot.slotType;
            }

            GameObject unitySlot = new GameObject();
            // Called before the marker is parented, while it is still a root object.
            DontDestroyOnLoad(unitySlot);
            if (descriptionSlot != null)
            {
                unitySlot.transform.parent = root.Find(descriptionSlot.transformPath) ?? root;
                unitySlot.transform.localPosition = descriptionSlot.position;
                unitySlot.transform.localRotation = descriptionSlot.rotation;
            }

            Slot gameObject = new Slot();
            gameObject.weaponSlot = slot;
            gameObject.gameObject = unitySlot;

            UpdateWeaponSlotGameObjectName(gameObject);

            return gameObject;
        }

        public static void UpdateWeaponSlotGameObjectName(Slot slot)
        {
            // Example: a Female slot of type Scope is named "Female Scope".
            slot.gameObject.name = slot.weaponSlot.slotMode + " " + slot.weaponSlot.slotType;
        }
    }
}
