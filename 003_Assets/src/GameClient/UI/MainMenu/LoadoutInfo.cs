/*
 * Plain data holders the main menu uses to describe possessions, active extractors, equip targets
 * and loadouts.
 */
using System.Collections.Generic;
using Common;

namespace GameClient.UI.MainMenu
{
    public class PossessionInfo
    {
        public ulong PossesionId;
    }

    public class ActiveExtractorInfo 
    {
        public ulong Id;
        public ActiveExtractor Extractor;
    }

    public class EquipInfo
    {
        public PossessionInfo Posession;
        public EquipmentSlot Slot;
    }

    public class LoadoutInfo
    {
        public string Name;
        public ulong Id;

        /// <summary>
        /// Maps each equipment slot to the possession placed in it, so a slot holds at most one
        /// item.
        /// </summary>
        public Dictionary<EquipmentSlot, EquipItemPossession> Content = new Dictionary<EquipmentSlot, EquipItemPossession>();

        /// <summary>
        /// True only when the item's slot holds an entry with the same Id; an empty slot, or a
        /// different item in that slot, gives false.
        /// </summary>
        public bool IsContainsItem(EquipItemPossession item)
        {
            return Content.ContainsKey(item.Slot) && Content[item.Slot].Id == item.Id;
        }
    }
}
