/*
 * Builds weapon resource names by appending fixed suffixes to a weapon name, and wires a weapon's
 * own animation clips into a shared animator. InitializeWeaponAnimator loads the base controller
 * and wraps it in an override controller. It fills each slot through GetWeaponAnimationClip, which
 * pairs the WeaponAnimation component's two arrays by index.
 */
using System;
using Common;
using UnityEngine;

namespace GameClient.Inventory.Weapons
{
    public static class WeaponUtility
    {
        /// <summary>
        /// Suffixes appended to a weapon name, e.g. "rifle" gives "rifle_model" and
        /// "rifle_arsenalpos".
        /// </summary>
        public const string WeaponModelDescriptionFileNameExtension = "_model";
        public const string WeaponSpriteFileNameExtension = "_sprite";

        public const string WeaponArsenalPositionFileNameExtension = "_arsenalpos";
        public static AnimationClip GetWeaponAnimationClip(WeaponAnimation weaponAnimationComponent, 
            WeaponAnimationClipType clipType)
        {
            //First make sure there are animations 
            if (weaponAnimationComponent.animationTypes == null || weaponAnimationComponent.animationClips == null)
            {
                return null;
            }
            //then find animation with the given type
            for(int i = 0; i < weaponAnimationComponent.animationTypes.Length; ++i)
            {
                // The arrays are parallel: the first type equal to clipType picks the clip at the
                // same index. If the clip array is shorter, the result is null: with two types and
                // one clip, a match at index 1 returns null. No match also returns null.
                if (weaponAnimationComponent.animationTypes[i] == clipType)
                {
                    if (weaponAnimationComponent.animationClips.Length <= i)
                    {
                        return null;
                    }
                    return weaponAnimationComponent.animationClips[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Format the description name so it can be sent to the server
        /// </summary>
        /// <param name="weaponName"></param>
        /// <returns></returns>
        public static string GetWeaponModelDescriptionName(string weaponName)
        {
            return weaponName + WeaponModelDescriptionFileNameExtension;
        }

        public static string GetWeaponSpriteFileNameExtension(string weaponName)
        {
            // Unlike the other two helpers this returns a full file name, e.g. "rifle" gives
            // "rifle_sprite.png".
            return weaponName + WeaponSpriteFileNameExtension + ".png";
        }

        public static string GetWeaponArsenalPositionFileNameExtension(string weaponName)
        {
            return weaponName + WeaponArsenalPositionFileNameExtension;
        }

        public class WeaponModInfo
        {
            public string name;
            public WeaponModifierSlot slot;
        }

        public static void InitializeWeaponAnimator(GameObject weaponObject,
            out int baseLayerIndex, out int reloadLayerIndex, out int shotLayerIndex)
        {
            // The override controller is installed first, so the three layer indices come from the
            // controller the weapon will actually run.
            InitializeWeaponAnimator(weaponObject);
            Animator animator = weaponObject.GetComponent<Animator>();
            baseLayerIndex = animator.GetLayerIndex("Base");
            reloadLayerIndex = animator.GetLayerIndex("Reload");
            shotLayerIndex = animator.GetLayerIndex("Shot");
        }

        public static void InitializeWeaponAnimator(GameObject weaponObject)
        {
            Animator animator = weaponObject.GetComponent<Animator>();
            WeaponAnimation weaponAnimation = weaponObject.GetComponent<WeaponAnimation>();

            // Every weapon shares the base controller at Resources path Animators/Weapon; only its
            // clips are swapped per weapon.
            RuntimeAnimatorController runtimeAnimatorController = UnityEngine.Resources.Load<RuntimeAnimatorController>("Animators/Weapon");
            AnimatorOverrideController controller = new AnimatorOverrideController { name = "Override weapon controller", runtimeAnimatorController = runtimeAnimatorController };

            foreach (var clip in runtimeAnimatorController.animationClips)
            {
                // Each clip name in the base controller must exactly match a
                // WeaponAnimationClipType member name. Otherwise Enum.Parse throws before the
                // animator gets the new controller.
                var typeOfAnimClip = (WeaponAnimationClipType)Enum.Parse(typeof(WeaponAnimationClipType), clip.name);
                AnimationClip weaponClip = GetWeaponAnimationClip(weaponAnimation, typeOfAnimClip);
                // A weapon without a clip of this type puts null into the slot.
                controller[clip.name] = weaponClip;
            }

            animator.runtimeAnimatorController = controller;
            // A zero-time update applies the new controller at once instead of on the next frame.
            animator.Update(0.0f);
        }
    }
}
