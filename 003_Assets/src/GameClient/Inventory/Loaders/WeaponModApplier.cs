/*
 * Attaches loaded weapon mods to a weapon once every loader is ready. A coroutine started in Start
 * first waits for the weapon loader's Weapon. It then polls each WeaponModLoader, and any scope
 * loader one of them spawned, every frame until all report Loaded. Next it maps each slot type to
 * the last female slot seen for it. Finally it moves each mod so its male slot meets the matching
 * female slot, activates the mod and removes the male marker. SetWeaponLoader must be called
 * before Start runs, since Apply reads weaponLoader at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Rendering;

using Common;

using GameClient.Inventory.Weapons;
using GameClient.Player;

namespace GameClient.Inventory.Loaders
{
    public class WeaponModApplier : MonoBehaviour
    {
        private WeaponLoader weaponLoader;
        /// <summary>
        /// When assigned, even as an empty array, this is used instead of the WeaponModLoader
        /// components on this GameObject.
        /// </summary>
        public WeaponModLoader[] customWeaponModLoaders;

        private void Start()
        {
            StartCoroutine(Apply());
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        public void SetWeaponLoader(WeaponLoader loader)
        {
            weaponLoader = loader;
        }

        private IEnumerator Apply()
        {
            while (weaponLoader.Weapon == null)
            {
                yield return new WaitForEndOfFrame();
            }

            bool loaded = false;
            WeaponModLoader[] loaders;

            if (customWeaponModLoaders != null)
            {
                loaders = customWeaponModLoaders;
            }
            else
            {
                loaders = GetComponents<WeaponModLoader>();
            }

            // Each pass starts with loaded set to true. Any loader whose model or sight texture is
            // still pending, or whose scope loader is still pending, sets it back and costs a
            // frame. With no loaders the loop ends at once.
            while (!loaded)
            {
                loaded = true;

                foreach (WeaponModLoader loader in loaders)
                {
                    if (!loader.Loaded ||
                        loader.AdvancedModForScope != null && !loader.AdvancedModForScope.Loaded)
                    {
                        loaded = false;
                        break;
                    }
                }

                if (loaded)
                {
                    // continue re-tests the while condition, which now ends the loop without
                    // waiting another frame.
                    continue;
                }

                yield return new WaitForEndOfFrame();
            }

            List<WeaponModLoader> allWeaponModLoaders = new List<WeaponModLoader>();
            allWeaponModLoaders.AddRange(loaders);
            // Scope loaders are added only when they are not already in loaders, so none is
            // processed twice.
            IEnumerable<WeaponModLoader> customEnum = loaders.Where(w => w.AdvancedModForScope != null && !loaders.Contains(w.AdvancedModForScope));
            allWeaponModLoaders.AddRange(customEnum.Select(w => w.AdvancedModForScope));

            Dictionary<WeaponModifierSlot, Transform> weaponSlots = new Dictionary<WeaponModifierSlot, Transform>();

            foreach (WeaponModLoader loader in allWeaponModLoaders)
            {
                List<WeaponModLoader.Slot> femaleSlots = loader.slots.FindAll(s => s.weaponSlot.slotMode == WeaponSlot.SlotMode.Female);
                foreach (WeaponModLoader.Slot femaleSlot in femaleSlots)
                {
                    // Removing before adding lets a later loader's female slot replace an earlier
                    // one of the same type instead of throwing on a duplicate key.
                    weaponSlots.Remove(femaleSlot.weaponSlot.slotType);
                    weaponSlots.Add(femaleSlot.weaponSlot.slotType, femaleSlot.gameObject.transform);
                }
            }

            foreach (WeaponModLoader loader in allWeaponModLoaders)
            {
                WeaponModLoader.Slot maleSlot = loader.slots.FirstOrDefault(s => s.weaponSlot.slotMode == WeaponSlot.SlotMode.Male);
                if (maleSlot == null)
                {
                    continue;
                }

                Transform unitySlot = maleSlot.gameObject.transform;
                Transform femaleSlot;
                if (!weaponSlots.TryGetValue(maleSlot.weaponSlot.slotType, out femaleSlot))
                {
                    continue;
                }

                Transform unityMod = loader.modInstance.transform;

                // The mod is offset by the negated male slot position, turned by the inverse slot
                // rotation and scaled by the mod's local scale. Example: a male slot at local (0,
                // 0, 0.1) with identity rotation on a mod of scale (2, 2, 2) gives local position
                // (0, 0, -0.2), which puts the slot at the female slot's origin.
                Quaternion modRotationInvert = Quaternion.Inverse(unitySlot.localRotation);
                Vector3 scale = unityMod.localScale;
                Vector3 position = modRotationInvert * -unitySlot.localPosition;

                unityMod.localPosition = new Vector3(position.x * scale.x, position.y * scale.y, position.z * scale.z);
                unityMod.localRotation = modRotationInvert;
                // worldPositionStays false keeps the local values just set, now relative to the
                // female slot.
                unityMod.SetParent(femaleSlot, false);

                loader.modInstance.SetActive(true);

                // This is an exact type match, so subclasses of FirstPersonWeaponLoader skip the
                // layer and FOV setup.
                if (weaponLoader.GetType() == typeof(FirstPersonWeaponLoader))
                {
                    loader.modInstance.SetLayerRecursively(LayersController.Weapon);
                    WeaponFovController.SetCustomMVP(loader.modInstance, false);
                }

                Destroy(maleSlot.gameObject);
            }
        }
    }
}
