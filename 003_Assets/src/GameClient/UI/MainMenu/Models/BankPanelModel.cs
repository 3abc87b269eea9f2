/*
 * Holds bank panel price data read from LobbyNet's item and user tables. PremiumProductPriceInfo
 * is filled on demand from active bundle subscriptions. Each product gets its duration, bundle
 * name, and price ids for hard currency and for one other currency, and the list is sorted by
 * duration. GetItemPossessionAmount reads how much of one item the player owns from the user
 * possession table.
 */
using System;
using System.Collections.Generic;
using Common;
using GameClient;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Models
{
    public class BankPanelModel
    {
		
		private const int VIP_PRODUCT_ID = 2;

		private List<CurrencyProductPriceInfo> hardCurrencyProductInfo = new List<CurrencyProductPriceInfo>();

		public List<CurrencyProductPriceInfo> HardCurrencyProductsInfo { get { return hardCurrencyProductInfo;  } }

		private List<CurrencyProductPriceInfo> softCurrencyProductInfo = new List<CurrencyProductPriceInfo>();

		public List<CurrencyProductPriceInfo> SoftCurrencyProductsInfo { get { return softCurrencyProductInfo; } }

		private List<PremiumProductPriceInfo> premiumProductPriceInfo = new List<PremiumProductPriceInfo>();

		public List<PremiumProductPriceInfo> PremiumProductPriceInfo
		{
			get 
			{
				// An empty list counts as not yet filled, so with no active subscriptions the fill
				// runs again on every read.
				if (premiumProductPriceInfo.Count == 0)
				{
					FillPremiumProductPriceInfo();
				}
				return premiumProductPriceInfo; 
			}
		}

		public int GetItemPossessionAmount(ulong itemId)
		{
			Possession possession = new Possession();
			// Takes the first possession record whose item matches itemId, then reads that record
			// by its id through TryGetCopy to get its amount.
			ulong possId = LobbyNet.instance.Users.possession.First(pos => pos.item == itemId);
			LobbyNet.instance.Users.possession.TryGetCopy(possId, ref possession);
			return possession.amount;
		}

		private void FillPremiumProductPriceInfo()
		{
			ulong[] subsIds = LobbyNet.instance.Items.bundleSubscriptionStatusContent.ids;
			foreach (ulong subId in subsIds)
			{
				BundleSubscriptionStatusContent subsContent = new BundleSubscriptionStatusContent();
				LobbyNet.instance.Items.bundleSubscriptionStatusContent.TryGetCopy(subId, ref subsContent);
				// Only subscriptions with Active status become products, and the bundle is read
				// under the same id as the subscription status.
				if (subsContent.status == (ulong)SubscriptionStatus.Active)
				{
					Bundle premiumBundle = new Bundle();
					LobbyNet.instance.Items.bundle.TryGetCopy(subId, ref premiumBundle);
					PremiumProductPriceInfo premItem = new PremiumProductPriceInfo();
					// The duration is in seconds: 86400 gives a one-day TimeSpan.
					premItem.Duration = new TimeSpan(0, 0, subsContent.duration);
					premItem.BundleName = premiumBundle.name;
					List<PriceContent> priceContent = ItemsManager.Instance.GetPriceContentByBundleId(subId);
					foreach(var priceItem in priceContent)
					{
						// Any price row not in hard currency is taken as the alternative price; if
						// a bundle has several such rows, the last one read wins.
						if (priceItem.currency == ItemsManager.Instance.HardCurrencyId)
						{
							premItem.HardCurrencyCost = priceItem.amount;
							premItem.HardCurrencyPriceId = priceItem.price;
						}
						else
						{
							premItem.AlternativeCurrencyId = priceItem.currency;
							premItem.AlternativeCurrencyPriceId = priceItem.price;
						}
					}
					// A zero price id means no row of that kind was seen. The product is still
					// added, and only a warning is logged.
					if (premItem.HardCurrencyPriceId == 0)
					{
						ClientMonitor.logger.Warning(Common.Debug.LogTag.Desktop, "Premium bundle " + premItem.BundleName + "doesn't have price with hardCurrency in priceContent");
					}
					if (premItem.AlternativeCurrencyPriceId == 0)
					{
						ClientMonitor.logger.Warning(Common.Debug.LogTag.Desktop, "Premium bundle " + premItem.BundleName + "doesn't have price with premiumItem in priceContent");
					}
					premiumProductPriceInfo.Add(premItem);
				}
			}

			// Shortest duration first.
			premiumProductPriceInfo.Sort((product1, product2) => product1.Duration.CompareTo(product2.Duration));
		}

	}
}
