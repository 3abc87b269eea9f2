/*
 * A third-person weapon loader that roots the weapon at its own transform, turns IK off and
 * ignores the description's stored position and rotation.
 */
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
    public class ThirdPersonWeaponLoaderFree : ThirdPersonWeaponLoader
    { 

        protected override Transform GetRootTransform()
        {
            return transform;
        }

        protected override bool EnabledIk()
        {
            return false;
        }

        protected override bool UseDescriptionPositionAndRotation()
        {
            return false;
        }
    }
}
