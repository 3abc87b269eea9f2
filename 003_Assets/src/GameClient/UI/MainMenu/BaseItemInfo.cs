/*
 * Holds the identity and classification shared by every item kind in the menu: id, display name,
 * equipment slot, resource type and category. Subclasses can reassign these through the protected
 * setters after construction.
 */
using GameClient.Resources;
using Common;

namespace GameClient.UI.MainMenu
{
    public class BaseItemInfo
    {
        /// <summary>
        /// Copies only the five base fields, so subclass data of the source item is not carried
        /// over.
        /// </summary>
        public BaseItemInfo(BaseItemInfo item)
        {
            Id = item.Id;
            Name = item.Name;
            Slot = item.Slot;
            ResourceType = item.ResourceType;
            ItemCategory = item.ItemCategory;
        }

        public BaseItemInfo(ulong id, string name, EquipmentSlot slot, ResourceType resourceType, ItemCategory category)
        {
            Id = id;
            Name = name;
            Slot = slot;
            ResourceType = resourceType;
            ItemCategory = category;
        }

        public ulong Id { get; protected set; }
        public string Name { get; protected set; }
        public EquipmentSlot Slot { get; protected set; }
        public ResourceType ResourceType { get; protected set; }
        public ItemCategory ItemCategory { get; protected set; }
    }
}
