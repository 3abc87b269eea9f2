/*
 * Data read from weapon mod description resources. WeaponModDescription says whether the entry is
 * a mod, which model, sight texture and scope mod to load, where an optional camera aim point
 * sits, and which slots exist. Each WeaponSlot places one slot.
 */
using System;

using UnityEngine;

using Common;

namespace GameClient.Inventory.Weapons
{
    public class WeaponModDescription
    {
        /// <summary>
        /// Passed with the bytes to Utility.DeserializeCustomObject so these non-primitive field
        /// types can be read.
        /// </summary>
        public readonly static Type[] ExtraTypes = new Type[] { typeof(Vector3), typeof(Quaternion),
            typeof(WeaponModType), typeof(WeaponSlot), typeof(WeaponSlot.SlotMode), typeof(WeaponModifierSlot) };

        public WeaponModType weaponModType;
        public string modelName;
        public bool useOverrideCameraAimPoint;
        public Vector3 overrideCameraAimPointPos = Vector3.zero;
        public Quaternion overrideCameraAimPointRot = Quaternion.identity;
        public string overrideCameraAimPointTransformPath;
        /// <summary>
        /// Starts at 60; it is read through WeaponModLoader.CameraFov.
        /// </summary>
        public float overrideCameraAimPointFov = 60;
        public string advancedModForScope;
        public string sightTexture;
        public WeaponSlot[] weaponSlots = new WeaponSlot[]{

        };
    }

    public class WeaponSlot
    {
        public WeaponModifierSlot slotType;
        public WeaponSlot.SlotMode slotMode;
        public enum SlotMode
        {
            Male,
            Female
        }
        /// <summary>
        /// Local placement under the transform found at transformPath, or under the model root when
        /// that path is not found.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public string transformPath;
    }
}
