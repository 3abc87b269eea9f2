/*
 * Describes a chest for sale, built from a bundle id. The constructor asks ItemsManager for the
 * chest's possible contents and its price rows. It splits the price into hard and soft currency
 * amounts and wraps them in a Recipe. Chests compare by Id, which the base constructor fixes at 0.
 */
using Common;
using GameClient.Resources;
using GameClient.UI.MainMenu;
using System;
using System.Collections.Generic;

namespace GameClient.UI.MainMenu { 
	public class ChestItemInfo : BaseItemInfo, IComparable<ChestItemInfo>, IChestItemInfo
	{
		public ChestItemInfo(ulong bundleId, string name) : base(0, name,EquipmentSlot.None, ResourceType.Chest, ItemCategory.Chest)
        {
			InsideContent = ItemsManager.Instance.GetChestInsideContentByBundleId(bundleId);

			var priceId = ItemsManager.Instance.GetPriceContentByBundleId(bundleId);
			var hardCost = 0;
			var softCost = 0;
            ulong id = 0;
			// Each row overwrites the matching amount and the price id, so with several rows the
			// last one wins. With no rows, id stays 0, only an error is logged and Recipe stays
			// null.
			foreach (var price in priceId)
			{
				if (price.currency == ItemsManager.Instance.HardCurrencyId)
					hardCost = price.amount;
                else if (price.currency == ItemsManager.Instance.SoftCurrencyId)
                    softCost = price.amount;
                id = price.price;
			}
            if (id != 0)
            {
                Recipe = new Recipe(null, 0, id, hardCost, softCost);
            }
            else
            {
                ClientMonitor.logger.Error(Common.Debug.LogTag.Game, "Chest doesn't have recipe! name: " + name + ", bundleId " + bundleId);
            }
		}

		public List<RandomItemPossession> InsideContent { get; private set; }
		public Recipe Recipe { get; private set; }

		public int CompareTo(ChestItemInfo itemInfo)
		{
			return Id.CompareTo(itemInfo.Id);
		}
    }
}
