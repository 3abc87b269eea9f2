/*
 * Base for components that load an item by name. Assigning a different ItemName calls
 * ItemNameChanged, which subclasses override to load GetResourceName, by default the item name
 * itself.
 */
namespace GameClient.Inventory.Loaders
{
    using UnityEngine;

    public abstract class ItemLoader : MonoBehaviour
    {
        public int priority;

        string itemName;

        public string ItemName
        {
            get { return itemName; }
            set
            {
                if (itemName == value) return;
                itemName = value;
                ItemNameChanged();
            }
        }

        /// <summary>
        /// Progress and loading weight are 0 unless a subclass reports them.
        /// </summary>
        public virtual float AbsoluteProgress()
        {
            return 0;
        }

        public virtual float LoadingWeight()
        {
            return 0;
        }

        protected abstract void OnDestroy();
        protected virtual void ItemNameChanged()
        {
        }

        protected virtual string GetResourceName()
        {
            return itemName;
        }
    }
}
