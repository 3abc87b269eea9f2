/*
 * Builds the armor lists shown in the clothes panel: the player's owned clothes, the items
 * equipped in the first loadout keyed by slot, and every armor item from the catalog.
 * OnUserInfoRefresh rebuilds all three from LobbyNet's current profile and ItemsManager. The
 * Possesed and EquippedItems getters call it on first read, and AllClothes builds its own list on
 * first read. FindItemInPossessed is a binary search over Possesed, and ItemsListComparer uses it
 * to put owned armor ahead of unowned armor.
 */
using System.Collections.Generic;
using Common;
using GameClient.Resources;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Models.ArsenalWindow
{
    public class ClothesPanelModel
    {
		/// <summary>
		/// OnUserInfoRefresh sets this. Until then, the Possesed and EquippedItems getters start a
		/// refresh, so callers never get the empty initial collections.
		/// </summary>
		private bool wasRefreshed = false;

		List<EquipItemPossession> possesed = new List<EquipItemPossession>();
		public List<EquipItemPossession> Possesed
		{
			get
			{
				if (!wasRefreshed)
				{
					OnUserInfoRefresh();
				}
				return possesed;
			}
		}

		Dictionary<Common.EquipmentSlot, EquipItemPossession> equippedItems = new Dictionary<EquipmentSlot, EquipItemPossession>();
		public Dictionary<Common.EquipmentSlot, EquipItemPossession> EquippedItems
		{
			get
			{
				if (!wasRefreshed)
				{
					OnUserInfoRefresh();
				}
				return equippedItems;
			}
		}

		public EquipItemInfo selectedItem;

		private List<EquipItemInfo> allClothes;
		public List<EquipItemInfo> AllClothes
		{
			get
			{
				// The list is built here only once. Later OnUserInfoRefresh calls clear and refill
				// this same list.
				if (allClothes == null)
				{
					allClothes = new List<EquipItemInfo>();
					foreach (var eqItem in ItemsManager.Instance.EquipItems)
					{
						if (eqItem.ItemCategory == ItemCategory.Armor)
						{
							allClothes.Add(eqItem);
						}
					}
					// The comparer calls FindItemInPossessed, so the owned-first order depends on
					// what Possesed holds at the moment of sorting.
					allClothes.Sort(ItemsListComparer);
				}
				return allClothes;
			}
		}

		public void OnUserInfoRefresh()
		{
			wasRefreshed = true;
			if (allClothes == null)
			{
				allClothes = new List<EquipItemInfo>();
			}
			if (possesed == null)
			{
				possesed = new List<EquipItemPossession>();
			}
			if (equippedItems == null)
			{
				equippedItems = new Dictionary<EquipmentSlot, EquipItemPossession>();
			}
			allClothes.Clear();
			equippedItems.Clear();
			possesed.Clear();
			// Only clothes-type possessions go into possesed, but every possession is checked
			// against the first loadout. EquippedItems may therefore hold items of other resource
			// types, and a later item in the same slot replaces an earlier one.
			foreach (var eqItem in LobbyNet.instance.CurrentProfile.EquipItemPossessions)
			{
				if (eqItem.ResourceType == ResourceType.Clothes)
				{
					possesed.Add(eqItem);
				}
				// Keeps possesed in ascending Id order, which the binary search in
				// FindItemInPossessed needs.
				possesed.Sort((EquipItemPossession item1, EquipItemPossession item2) => item1.Id.CompareTo(item2.Id));
				if (LobbyNet.instance.CurrentProfile.Loadouts[0].IsContainsItem(eqItem))
				{
					equippedItems[eqItem.Slot] = eqItem;
				}
			}
			foreach (var eqItem in ItemsManager.Instance.EquipItems)
			{
				if (eqItem.ItemCategory == ItemCategory.Armor)
				{
					allClothes.Add(eqItem);
				}
			}
			allClothes.Sort(ItemsListComparer);
		}

		public EquipItemPossession FindItemInPossessed(ulong itemId)
		{
			// Binary search that needs Possesed in ascending Id order. Example with Ids 3, 7, 9
			// and itemId 9: begin is 0 and end is 2, so middle is 1. That entry holds 7 < 9, so
			// begin becomes 2. The loop stops with begin == end, and the final check at index 2
			// returns the match.
			int endIndex = Possesed.Count - 1;
			int beginIndex = 0;
			int middleIndex = 0;
			if (Possesed.Count == 0)
			{
				return null;
			}
			// An Id below the first entry or above the last cannot be in the list, so the search
			// returns null at once.
			if (Possesed[0].Id > itemId)
			{
				return null;
			}
			if (Possesed[Possesed.Count - 1].Id < itemId)
			{
				return null;
			}
			while (beginIndex < endIndex)
			{
				middleIndex = beginIndex + ((endIndex - beginIndex) / 2);
				if (itemId == Possesed[middleIndex].Id)
				{
					return Possesed[middleIndex];
				}
				else if (itemId < Possesed[middleIndex].Id)
				{
					endIndex = middleIndex;
				}
				else
				{
					beginIndex = middleIndex + 1;
				}
			}
			if (Possesed[endIndex].Id == itemId)
			{
				return Possesed[endIndex];
			}
			return null;
		}

		/// <summary>
		/// Puts null items first, then owned armor before unowned armor. Within each group it
		/// orders by LevelRequirement ascending and, on a tie, by craft recipe soft-currency cost.
		/// </summary>
		private int ItemsListComparer(EquipItemInfo item1, EquipItemInfo item2)
		{
			if (item1 == null)
			{
				return item2 == null ? 0 : -1;
			}
			if (item2 == null)
			{
				return 1;
			}
			if (FindItemInPossessed(item1.Id) == null)
			{
				if (FindItemInPossessed(item2.Id) == null)
				{
					int levelComparsion = item1.LevelRequirement.CompareTo(item2.LevelRequirement);
					if (levelComparsion == 0)
					{
						return item1.CraftRecipe.SoftCurrency.CompareTo(item2.CraftRecipe.SoftCurrency);
					}
					return levelComparsion;
				}
				return 1;
			}
			else if (FindItemInPossessed(item2.Id) == null)
			{
				return -1;
			}
			int fullyRepairedComparsion = item1.LevelRequirement.CompareTo(item2.LevelRequirement);
			if (fullyRepairedComparsion == 0)
			{
				return item1.CraftRecipe.SoftCurrency.CompareTo(item2.CraftRecipe.SoftCurrency);
			}
			return fullyRepairedComparsion;
		}
	}
}
