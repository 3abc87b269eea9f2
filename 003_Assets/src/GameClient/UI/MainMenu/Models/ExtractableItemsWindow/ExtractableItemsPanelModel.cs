/*
 * Describes the extractor slots: what it takes to open each slot, which slots the player owns, and
 * whether any owned slot is idle. The constructor builds the opening conditions once from
 * ItemsManager bundles. The other members read LobbyNet's current profile on every call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Common;
using GameClient.Managers;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Models.ExtractableItemsWindow
{
	public class ExtractableItemsPanelModel
	{
		public ExtractableItemsPanelModel()
		{
			FillExtractorsOpenConditionInfo();
		}
		ExtractorOpenConditionInfo[] extractorsOpenConditionInfo;

		private void FillExtractorsOpenConditionInfo()
		{
			// The array is indexed by extractor.slot, so every slot number must be below the
			// number of extractors.
			extractorsOpenConditionInfo = new ExtractorOpenConditionInfo[ItemsManager.Instance.ExtractorsInfo.Count];
			foreach(var extractor in ItemsManager.Instance.ExtractorsInfo)
			{
				List<BundleContent> bundleContent = ItemsManager.Instance.GetBundleContentByItemId(extractor.id);
				// A later bundle for the same extractor overwrites the condition written by an
				// earlier one. The exception is a level condition, which ends the search for that
				// extractor.
				foreach (var bContent in bundleContent)
				{
					List<BundleRequirement> bundlesReq = ItemsManager.Instance.GetBundleRequirementsByBundle(bContent.bundle);
					bool hasExperienceReq = false;
					int levelReq = 0;
					foreach (var req in bundlesReq)
					{
						if (req.item == ItemsManager.Instance.LevelId)
						{
							// The stored requirement is one below the level needed: an amount of 4
							// becomes level 5.
							levelReq = req.amount + 1;
						}
						else if (req.item == ItemsManager.Instance.ExperienceId)
						{
							hasExperienceReq = true;
						}
					}
					// A bundle with both a level and an experience requirement opens by level. Any
					// other bundle opens by price.
					if (hasExperienceReq && levelReq != 0)
					{
						extractorsOpenConditionInfo[extractor.slot] = new ExtractorOpenConditionInfo { level = levelReq };
						break;
					}
					int hardCurrency = 0;
					int softCurrency = 0;
					ulong priceId = 0;
					List<PriceContent> priceContent = ItemsManager.Instance.GetPriceContentByBundleId(bContent.bundle);
					foreach (PriceContent pContent in priceContent)
					{
						if (pContent.currency == ItemsManager.Instance.HardCurrencyId)
						{
							hardCurrency = (int)pContent.amount;
						}
						if (pContent.currency == ItemsManager.Instance.SoftCurrencyId)
						{
							softCurrency = (int)pContent.amount;
						}
						// priceId ends up as the price id of the last row read, whatever its
						// currency.
						priceId = pContent.price;
					}
					extractorsOpenConditionInfo[extractor.slot] = new ExtractorOpenConditionInfo { hardCurrency = hardCurrency, softCurrency = softCurrency, priceId = priceId };
				}
			}
		}

		public ExtractorOpenConditionInfo GetExtractorOpenConditionInfo(int index)
		{
			// There is no bounds check, so an index outside the array throws.
			return extractorsOpenConditionInfo[index];
		}

		public List<int> ExtractorPossession
		{
			get
			{
				return LobbyNet.instance.CurrentProfile.ExtractorPossessionsSlots;
			}
		}

		public bool IsExtractorPossessed(int slotIndex)
		{
			// A null slot list is treated as owning no slots.
			if (ExtractorPossession == null)
			{
				return false;
			}
			return ExtractorPossession.Contains(slotIndex);
		}

		public ActiveExtractor[] ExtractorsInfo
		{
			get
			{
				return LobbyNet.instance.CurrentProfile.QueryExtractorsInfo;
			}
		}

		public bool CheckForFreeExtractor()
		{
			bool result = false;
			foreach (var extractorIndex in LobbyNet.instance.CurrentProfile.ExtractorPossessionsSlots)
			{
				// A null from QueryExtractor means nothing is running in that owned slot.
				if (LobbyNet.instance.CurrentProfile.QueryExtractor(extractorIndex) == null)
				{
					return true;
				}
			}
			return result;
		}
	}
}
