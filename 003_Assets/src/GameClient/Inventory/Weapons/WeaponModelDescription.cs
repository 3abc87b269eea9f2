using System;
using UnityEngine;

namespace GameClient.Inventory.Weapons
{
    public class WeaponModelDescription
    {
        /// <summary>
        /// Lists the field types this class uses (vectors, quaternions, shot effects) alongside the
        /// class itself.
        /// </summary>
        public static readonly Type[] ExtraTypes = new Type[]
            {
                typeof (WeaponModelDescription),
                typeof (Vector3),
                typeof (Quaternion),
                typeof(WeaponShotEffect)
            };

        public string firstPersonWeaponModelResourceName = "";

        public string firstPersonWeaponAnimationResourceName = "";

        public string thirdPersonWeaponModelResourceName = "";

        public string cameraReloadAnimationResourceName = "";

        public string cameraReloadFullAnimationResourceName = "";

        /// <summary>
        /// Unset rotations stay at the all-zero quaternion, not Quaternion.identity, so each
        /// description needs to set them.
        /// </summary>
        public Vector3 firstPersonDefaultPos;
        public Quaternion firstPersonDefaultRot;

        public Vector3 firstPersonAimPos;
        public Quaternion firstPersonAimRot;

        /// <summary>
        /// Both field-of-view values default to 60, so aiming changes the view only when a
        /// description sets aimFov.
        /// </summary>
        public float defaultFov = 60f;

        public float aimFov = 60f;

        //the offset of the weapon inside the third person hand (no-aim animationstate)
        public Vector3 thirdPersonDefaultWeaponPos;
        public Quaternion thirdPersonDefaultWeaponRot;

        /// <summary>
        /// Defaults to unit scale, so a description without a scale keeps the model's size.
        /// </summary>
        public Vector3 scale = new Vector3(1, 1, 1);

        /// <summary>
        /// first Path: RootPath, then StandardPath, then specific Path if needed...
        /// </summary>
        public string thirdPersonWeaponTransformPath = "";  //must have

        /// <summary>
        /// Shot effects start as instances rather than null, so their fields can be read even when
        /// a description leaves them out.
        /// </summary>
        public WeaponShotEffect firstPersonShotEffect = new WeaponShotEffect();

        public WeaponShotEffect thirdPersonShotEffect = new WeaponShotEffect();


		public WeaponShotEffect firstPersonTracer = new WeaponShotEffect();
		
		public WeaponShotEffect thirdPersonTracer = new WeaponShotEffect();
        public float shotEffectTime = 0.3f;

        public string firstPersonInAimShotEffect = "";          //not necessary

        public string leftHandTransformPath = "";               //must have

        public bool enableLeftHandIk;

        //the offset of the left hand, regarding the weapon
        public Vector3 leftHandPos;
        public Quaternion leftHandRot;

        public string rightHandTransformPath = "";              //must have

        public bool enableRightHandIk;

        //the offset of the right hand, regarding the left hand
        public Vector3 rightHandPos;
        public Quaternion rightHandRot;

        /// <summary>
        /// a sound effect that will be played when the weapon will be
        /// taken out of the holster (equipping sound)
        /// </summary>
        public string weaponShowSoundEffect = "";

        /// <summary>
        /// a sound effect that will be played when the weapon will be
        /// removed in the holster
        /// </summary>
        public string weaponHideSoundEffect = "";

        /// <summary>
        /// a sound effect that will be played when the weapon is firing
        /// </summary>
        public string weaponShotSoundEffect = "";

        /// <summary>
        /// Defaults to 1, meaning a single shot sound.
        /// </summary>
        public int weaponShotSoundEffectVariations = 1;

        public string weaponReloadSoundEffect = "";


        //reload offsets

        public string reloadUnloadMagSound = "";

        /// <summary>
        /// The default offsets rise in reload order: unload at 0.2, load at 1.3, bolt pull at 1.8.
        /// </summary>
        public float reloadUnloadMagSoundOffset = 0.2f;

        public string reloadLoadMagSound = "";

        public float reloadLoadMagSoundOffset = 1.3f;

        public string reloadBoltPullSound = "";

        public float reloadBoltPullSoundOffset = 1.8f;

        //reload OaO offsets

        public string reloadOneByOneStart = "";

        public float reloadOneByOneStartOffset = 0f;

        public string reloadOneByOneCycle = "";

        public float reloadOneByOneCycleOffset = 0.5f;

        public string reloadOneByOneEnd = "";

        public float reloadOneByOneEndOffset = 0f;

        /// <summary>
        /// Position and rotation start at zero; the rotation is the all-zero quaternion until it is
        /// set.
        /// </summary>
        public class WeaponShotEffect
        {
            public string resourceName = "";

            public Vector3 position;

            public Quaternion rotation;

            /// <summary>
            /// first Path: RootPath, then StandardPath, then specific Path if needed...
            /// </summary>
            public string transformPath = "";
        }

    }

}
