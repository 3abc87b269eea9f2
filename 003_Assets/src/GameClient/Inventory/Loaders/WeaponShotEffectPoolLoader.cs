/*
 * One-shot helper that waits until its weapon loader has a description, then asks the match's
 * EffectManager for shot effect pools for the first-person, first-person aiming and third-person
 * effects, and removes itself. It also removes itself once the weapon loader is gone.
 */
using System;
using GameClient.Managers.Game;
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
    public class WeaponShotEffectPoolLoader : MonoBehaviour
    {
        public WeaponLoader weaponLoader;

        private void Update()
        {
            if (weaponLoader == null)
            {
                Destroy(this);
                return;
            }
            if (weaponLoader.Description == null)
            {
                // Keeps polling every frame until the description exists.
                return;
            }
            EffectManager effectManager = GameMatch.instance.GetManager<EffectManager>();
            CreatePool(weaponLoader.Description.firstPersonShotEffect.resourceName, true, effectManager);
            CreatePool(weaponLoader.Description.firstPersonInAimShotEffect, true, effectManager);
            CreatePool(weaponLoader.Description.thirdPersonShotEffect.resourceName, false, effectManager);
            Destroy(this);
        }

        private void CreatePool(string effectName, bool isFirstPerson, EffectManager effectManager)
        {
            // Effects without a name get no pool.
            if (String.IsNullOrEmpty(effectName))
            {
                return;
            }
            effectManager.CreateWeaponParticlesShotEffectPool(effectName, isFirstPerson);
        }
    }
}
