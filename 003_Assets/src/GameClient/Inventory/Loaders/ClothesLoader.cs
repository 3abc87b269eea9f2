/*
 * Base for loaders of clothing resources. It fixes the resource type to clothes, holds the spawned
 * clothing objects, and lets subclasses raise created and destroyed notifications that pass the
 * loader itself to listeners.
 */
using GameClient.Resources;
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
    public abstract class ClothesLoader : ItemDescriptionBytesLoader
    {
        public delegate void ClothesChange(ClothesLoader clothesLoader);
        public event ClothesChange OnClothesCreated;
        public event ClothesChange OnClothesDestroyed;

        public GameObject[] Clothes { get; protected set; }

        protected override ResourceType GetResourceType()
        {
            return ResourceType.Clothes;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Dropping all subscribers on destroy means listeners are no longer called through,
            // and the event no longer holds references to them from, a destroyed loader.
            OnClothesCreated = null;
            OnClothesDestroyed = null;
        }

        protected void ClothesCreated()
        {
            if (OnClothesCreated != null)
            {
                OnClothesCreated(this);
            }
        }

        protected void ClothesDestroyed()
        {
            if (OnClothesDestroyed != null)
            {
                OnClothesDestroyed(this);
            }
        }
    }
}
