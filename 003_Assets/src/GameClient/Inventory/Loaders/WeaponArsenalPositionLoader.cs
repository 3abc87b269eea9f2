/*
 * Places this object at the arsenal pose stored for the current weapon. Each frame it checks
 * whether the WeaponLoader on the same object has changed; on a change it subscribes to that
 * loader's OnWeaponCreated. Each weapon creation loads the weapon's arsenal position description,
 * deserializes it and copies its position and rotation onto this transform.
 */
using UnityEngine;
using GameClient.Inventory.Weapons;
using GameClient.Resources;
using Common;

namespace GameClient.Inventory.Loaders
{
    public class WeaponArsenalPositionLoader : MonoBehaviour
    {
        public int priority = 0;
        private WeaponLoader weaponLoader = null;

        private Subscription subscription = null;

        void OnDestroy()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }
        }

        void Update()
        {
            // Looked up every frame; nothing further happens until a different loader instance is
            // found.
            var loader = GetComponent<WeaponLoader>();
            if (loader == weaponLoader)
            {
                return;
            }

            if (subscription != null)
            {
                subscription.Unsubscribe();
            }

            weaponLoader = loader;
            // The handler stays attached to this loader, so every later weapon it creates triggers
            // a new position load.
            weaponLoader.OnWeaponCreated += delegate(WeaponLoader l)
            {
                subscription = ResourceManager.LoadBytes(ResourceUtility.GetAbsolutePathForResource(
                GameConfig.ConfigStorage.resourceUrl,
                WeaponUtility.GetWeaponArsenalPositionFileNameExtension(l.ItemName),
                Resources.ResourceType.Weapon,
                ResourceFormat.Description), ResourceLoader.Flags.None,
                    (url, array) =>
                    {
                        WeaponArsenalPosition position = Utility.DeserializeCustomObject<WeaponArsenalPosition>(array, WeaponArsenalPosition.ExtraTypes);
                        transform.position = position.position;
                        transform.rotation = position.rotation;
                    }, priority);
            };

        }
    }
}
