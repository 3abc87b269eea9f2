/*
 * Holds the consumable data for the arsenal window: the catalogue of consumable items, the
 * player's owned consumables sorted by id, and the first loadout's equipped items by slot.
 * RefreshUserInfo rebuilds all three from the lobby profile and ItemsManager. The Possesed and
 * EquippedItems getters run it on first access. The catalogue is ordered by ItemsListComparer,
 * which calls FindItemInPossessed, a binary search that only works while the owned list is sorted
 * by id. For that reason the owned list is filled before the catalogue is sorted.
 */
using System.Collections.Generic;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Models.ArsenalWindow
{
    public sealed class ConsumablesModel
    {
        public EquipItemInfo selectedItem;
        private List<EquipItemInfo> allItems;
        private List<EquipItemPossession> possesed = new List<EquipItemPossession>();
        private Dictionary<Common.EquipmentSlot, EquipItemPossession> equippedItems = new Dictionary<Common.EquipmentSlot, EquipItemPossession>();
        /// <summary>
        /// Set at the start of RefreshUserInfo, so the getters refresh only once and the sort,
        /// which reads Possesed, doesn't call RefreshUserInfo again.
        /// </summary>
        private bool wasRefreshed = false;

        public List<EquipItemPossession> Possesed
        {
            get
            {
                if (!wasRefreshed)
                    RefreshUserInfo();
                return possesed;
            }
        }

        public Dictionary<Common.EquipmentSlot, EquipItemPossession> EquippedItems
        {
            get
            {
                if (!wasRefreshed)
                    RefreshUserInfo();
                return equippedItems;
            }
        }

        public List<EquipItemInfo> AllItems
        {
            get
            {   
                if (allItems == null)
                {
                    allItems = new List<EquipItemInfo>();                   
                    foreach (EquipItemInfo i in ItemsManager.Instance.EquipItems)
                    {
                        if (i.ItemCategory != ItemCategory.Consumables)
                            continue;
                            allItems.Add(i);
                    }
                    allItems.Sort(ItemsListComparer);
                }
                return allItems;
            }
        }

        public void RefreshUserInfo()
        {
            wasRefreshed = true;
            if (allItems == null)
                allItems = new List<EquipItemInfo>();
            if (possesed == null)
                possesed = new List<EquipItemPossession>();
            if (equippedItems == null)
                equippedItems = new Dictionary<Common.EquipmentSlot, EquipItemPossession>();
            allItems.Clear();
            equippedItems.Clear();
            possesed.Clear();

            foreach (var i in LobbyNet.instance.CurrentProfile.EquipItemPossessions)
            {
                if (i.ItemCategory == ItemCategory.Consumables)
                   possesed.Add(i);
                // Kept sorted by Id so FindItemInPossessed can binary-search it.
                possesed.Sort((item1, item2) => { return item1.Id.CompareTo(item2.Id); });

                // Every possession in the first loadout is recorded by slot; a later item in the
                // same slot replaces an earlier one.
                if (LobbyNet.instance.CurrentProfile.Loadouts[0].IsContainsItem(i))
                    equippedItems[i.Slot] = i;
            }

            foreach (EquipItemInfo i in ItemsManager.Instance.EquipItems)
            {
                if (i.ItemCategory != ItemCategory.Consumables)
                    continue;
                allItems.Add(i);
            }
            allItems.Sort(ItemsListComparer);
        }

        /// <summary>
        /// Binary search over Possesed in ascending Id order, where low is the upper index and high
        /// the lower. For example, with ids [2,5,9] and a search for 4: middle 1 holds 5, which is
        /// greater than 4, so low becomes 1. Middle 0 holds 2, which is less than 4, so high
        /// becomes 1. The loop ends, Possesed[1] is 5, and null is returned.
        /// </summary>
        public EquipItemPossession FindItemInPossessed(ulong itemId)
        {
            int low = Possesed.Count - 1;
            int high = 0;
            int middle = 0;
            if (Possesed.Count == 0)
                return null;
            // Ids below the first or above the last owned id return early.
            if (Possesed[0].Id > itemId)
                return null;
            if (Possesed[Possesed.Count - 1].Id < itemId)
                return null;
            while (high < low)
            {
                middle = high + (low - high) / 2;
                if (itemId == Possesed[middle].Id)
                    return Possesed[middle];
                else if (itemId < Possesed[middle].Id)
                    low = middle;
                else
                    high = middle + 1;
            }
            if (Possesed[low].Id == itemId)
                return Possesed[low];
            return null;
        }

        /// <summary>
        /// Orders null before non-null, then owned before unowned, then by LevelRequirement, then
        /// by CraftRecipe.SoftCurrency. For example, an owned level-10 item sorts before an unowned
        /// level-1 one.
        /// </summary>
        private int ItemsListComparer(EquipItemInfo item1, EquipItemInfo item2)
        {
            if (item1 == null)
            {
                if (item2 == null)
                    return 0;
                else
                    return -1;
            }

            if (item2 == null)
                return 1;

            if (FindItemInPossessed(item1.Id) != null)
            {
                if (FindItemInPossessed(item2.Id) == null)
                    return -1;
                int result = item1.LevelRequirement.CompareTo(item2.LevelRequirement);
                if (result == 0)
                    return item1.CraftRecipe.SoftCurrency.CompareTo(item2.CraftRecipe.SoftCurrency);
                return result;
            }

            if (FindItemInPossessed(item2.Id) != null)
                return 1;

            int result2 = item1.LevelRequirement.CompareTo(item2.LevelRequirement);
            if (result2 == 0)
                return item1.CraftRecipe.SoftCurrency.CompareTo(item2.CraftRecipe.SoftCurrency);

            return result2;
        }
    }
}
