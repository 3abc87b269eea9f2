/*
 * Supplies the chest list for the chests panel, plus fields for the chosen chest's price id, costs
 * and selected item, which callers set.
 */
using System.Collections.Generic;
using Common;
using GameClient;
using UnityEngine;

namespace GameClient.UI.MainMenu.Models
{
using ES;

	public class ChestsPanelModel
	{
		private List<ChestItemInfo> availableChests = new List<ChestItemInfo>();
		public List<ChestItemInfo> AvailableChests
		{
			get
			{
				// An empty list triggers RefreshUserInfo, which takes ItemsManager's chest items
				// and sorts them by recipe soft-currency cost, cheapest first.
				if (availableChests.Count == 0)
				{
					RefreshUserInfo();
				}
				return availableChests;
			}
		}

		public ulong ChosedItemPriceId;

		public int ChoosedItemHardCurrencyCost;

		public int ChoosedItemSoftCurrencyCost;

		public BaseItemInfo selectedItem;

		public void RefreshUserInfo()
		{
			availableChests = ItemsManager.Instance.ChestItems;
			availableChests.Sort((ChestItemInfo chest1, ChestItemInfo chest2) => chest1.Recipe.SoftCurrency.CompareTo(chest2.Recipe.SoftCurrency));
		}
	}
}
