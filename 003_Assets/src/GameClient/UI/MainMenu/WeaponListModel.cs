/*
 * Holds state for level search and for the arsenal weapon list. WeaponListModel collects the
 * player's primary weapons and lists every non-lease primary weapon from the catalog, ordered by
 * ownership and cost. It reports the damage penalty of the equipped weapon. It also builds, from
 * ItemsManager bundles and prices, the cost of opening each arsenal group, and its requirement
 * properties return the entry for the group after the player's current one. The constructor runs
 * UpdatePossessedWeapons, which fills those requirements and the sorted possession list.
 */
using System;
using System.Collections.Generic;
using Common;
using GameClient.Network;
using GameClient.Resources;
using GameClient.UI.MainMenu.Models.ArsenalWindow;

namespace GameClient.UI.MainMenu
{
	public class SelectLevelPanelModel
	{
		public bool isSearching;
		public List<string> SearchTarget = new List<string>();
		public readonly int TimeForAutoSearch;
	}
}

namespace GameClient.UI.MainMenu
{
	public class WeaponListModel
	{
		/// <summary>
		/// Cost to open one arsenal group: upgrade points with their price id, and a hard-currency
		/// amount with forciblyPurchaisePriceId.
		/// </summary>
		public class ArsenalGroupOpenRequirement
		{
			public int upgradePoints;
			public int currencyAmount;
			public ulong priceId;
			public ulong forciblyPurchaisePriceId;
		}

		public List<EquipItemPossession> PossessedWeapons = new List<EquipItemPossession>();

		public List<EquipItemPossessionButton> WeaponsInGrid = new List<EquipItemPossessionButton>();

		public EquipItemPossession EquippedWeapon
		{
			get
			{
				// Primary weapon slot of the current loadout.
				return LobbyNet.instance.CurrentProfile.CurrentLoadout.Content[EquipmentSlot.PrimaryWeapon];
			}
		}

		private List<EquipItemInfo> allWeapons = new List<EquipItemInfo>();
		public List<EquipItemInfo> AllWeapons
		{
			get
			{
				// The list is filled only while it is empty. The sort below still runs on every
				// read, so changes in what the player owns reorder it.
				if (allWeapons.Count == 0)
				{
					foreach (var eqItem in ItemsManager.Instance.EquipItems)
					{
						if (eqItem.Slot == EquipmentSlot.PrimaryWeapon && !(eqItem is LeaseEquipItemInfo))
						{
							allWeapons.Add(eqItem);
						}
					}
				}
				allWeapons.Sort(CompareItemsByCost);
				return allWeapons;
			}
		}

		public int GroupsMaxAmount
		{
			get
			{
				// The maximum number of groups is the possession limit of the arsenal group item.
				return ItemsManager.Instance.GetItemById(ItemsManager.Instance.ArsenalGroupId).possessionLimit;
			}
		}

		public int UsersArsenalGroup
		{
			get
			{
				return LobbyNet.instance.CurrentProfile.ArsenalGroup;
			}
		}

		public int UpgradePointsRequirement
		{
			get
			{
				if (arsenalGroupsOpenRequirements == null)
				{
					FillArsenalGroupRequirements();
				}
				// Entries are keyed by group number, so UsersArsenalGroup + 1 is the next group.
				// At group 2 of 4 this reads entry 3; at group 4 it returns 0. A missing key
				// throws KeyNotFoundException.
				if (UsersArsenalGroup < GroupsMaxAmount)
				{
					return arsenalGroupsOpenRequirements[UsersArsenalGroup + 1].upgradePoints;
				}
				return 0;
			}
		}

		public ulong GroupOpenPriceId
		{
			get
			{
				if (arsenalGroupsOpenRequirements == null)
				{
					FillArsenalGroupRequirements();
				}
				if (UsersArsenalGroup < GroupsMaxAmount)
				{
					return arsenalGroupsOpenRequirements[UsersArsenalGroup + 1].priceId;
				}
				return 0;
			}
		}

		public int CurrencyRequirement
		{
			get
			{
				if (arsenalGroupsOpenRequirements == null)
				{
					FillArsenalGroupRequirements();
				}
				if (UsersArsenalGroup < GroupsMaxAmount)
				{
					return arsenalGroupsOpenRequirements[UsersArsenalGroup + 1].currencyAmount;
				}
				return 0;
			}
		}

		public ulong GroupBuyPriceId
		{
			get
			{
				if (arsenalGroupsOpenRequirements == null)
				{
					FillArsenalGroupRequirements();
				}
				if (UsersArsenalGroup < GroupsMaxAmount)
				{
					return arsenalGroupsOpenRequirements[UsersArsenalGroup + 1].forciblyPurchaisePriceId;
				}
				return 0;
			}
		}

		private Dictionary<int, ArsenalGroupOpenRequirement> arsenalGroupsOpenRequirements;

		public Dictionary<int, ArsenalGroupOpenRequirement> GroupsRequirements
		{
			get
			{
				if (arsenalGroupsOpenRequirements == null)
				{
					FillArsenalGroupRequirements();
				}
				return arsenalGroupsOpenRequirements;
			}
		}

		public WeaponListModel()
		{
			UpdatePossessedWeapons();
		}

		public void UpdatePossessedWeapons()
		{
			// Requirements are refilled into the existing dictionary, which updates entries rather
			// than clearing them.
			FillArsenalGroupRequirements();
			PossessedWeapons.Clear();
			foreach (var eqItem in LobbyNet.instance.CurrentProfile.EquipItemPossessions)
			{
				if (eqItem.Slot == EquipmentSlot.PrimaryWeapon)
				{
					PossessedWeapons.Add(eqItem);
				}
			}
			// FindItemInPossessed needs PossessedWeapons in ascending Id order, and this default
			// sort has to provide that order.
			PossessedWeapons.Sort();
		}

		public EquipItemPossession FindItemInPossessed(ulong itemId)
		{
			// Binary search by Id. It returns null for an empty list or for an Id below the first
			// entry or above the last.
			int endIndex = PossessedWeapons.Count - 1;
			int beginIndex = 0;
			int middleIndex = 0;
			if (PossessedWeapons.Count == 0)
			{
				return null;
			}
			if (PossessedWeapons[0].Id > itemId)
			{
				return null;
			}
			if (PossessedWeapons[PossessedWeapons.Count - 1].Id < itemId)
			{
				return null;
			}
			while (beginIndex < endIndex)
			{
				middleIndex = beginIndex + ((endIndex - beginIndex) / 2);
				if (itemId == PossessedWeapons[middleIndex].Id)
				{
					return PossessedWeapons[middleIndex];
				}
				else if (itemId < PossessedWeapons[middleIndex].Id)
				{
					endIndex = middleIndex;
				}
				else
				{
					beginIndex = middleIndex + 1;
				}
			}
			if (PossessedWeapons[endIndex].Id == itemId)
			{
				return PossessedWeapons[endIndex];
			}
			return null;
		}

		/// <summary>
		/// Проверка оружия на поломку
		/// </summary>
		/// <returns>Штраф к урону</returns>
		public int GetWeaponDamageReduce()
		{
			// A health of 65 falls in the 60 to 79 band and returns WornDamageReduce; anything
			// below 60 gives BrokenDamageReduce.
			int weaponHealth = EquippedWeapon.Health;
			if (weaponHealth >= 80)
			{
				return 0;
			}
			else if (weaponHealth >= 60)
			{
				return EquipItemInfo.WornDamageReduce;
			}
			else
			{
				return EquipItemInfo.BrokenDamageReduce;
			}
		}

		/// <summary>
		/// Puts null items first, then owned weapons before unowned ones. Within each group it
		/// orders by craft-recipe soft-currency cost ascending, and finally by name.
		/// </summary>
		private int CompareItemsByCost(EquipItemInfo item1, EquipItemInfo item2)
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
					if (item1.CraftRecipe.SoftCurrency > item2.CraftRecipe.SoftCurrency)
					{
						return 1;
					}
					else if (item1.CraftRecipe.SoftCurrency < item2.CraftRecipe.SoftCurrency)
					{
						return -1;
					}
					return item1.Name.CompareTo(item2.Name);
				}
				return 1;
			}
			else if (FindItemInPossessed(item2.Id) == null)
			{
				return -1;
			}
			if (item1.CraftRecipe.SoftCurrency > item2.CraftRecipe.SoftCurrency)
			{
				return 1;
			}
			else if (item1.CraftRecipe.SoftCurrency < item2.CraftRecipe.SoftCurrency)
			{
				return -1;
			}
			return item1.Name.CompareTo(item2.Name);
		}

		private void FillArsenalGroupRequirements()
		{
			// Each bundle that contains the arsenal group item describes how one group is opened.
			var bundleContents = ItemsManager.Instance.GetBundleContentByItemId(ItemsManager.Instance.ArsenalGroupId);
			List<PriceContent> priceContent;
			foreach (var bundle in bundleContents)
			{
				priceContent = ItemsManager.Instance.GetPriceContentByBundleId(bundle.bundle);
				int count = 0;
				int resetPoints = 0;
				ulong forciblyPrice = 0;
				foreach (var req in ItemsManager.Instance.GetBundleRequirementsByBundle(bundle.bundle))
				{
					if (req.item == ItemsManager.Instance.ArsenalGroupId)
					{
						// The requirement holds the group count before the purchase, so an amount
						// of 2 means the bundle opens group 3.
						count = req.amount + 1;
					}
					else if (req.item == ItemsManager.Instance.UpgradePointsId)
					{
						resetPoints = req.amount;
						// The price id used with upgrade points is that of the first price whose
						// bundle is this bundle.
						forciblyPrice = LobbyNet.instance.Items.price.First(price => price.bundle == bundle.bundle);
					}
				}
				if (arsenalGroupsOpenRequirements == null)
				{
					arsenalGroupsOpenRequirements = new Dictionary<int, ArsenalGroupOpenRequirement>();
				}
				// Bundles that open the same group merge into one entry.
				if (!arsenalGroupsOpenRequirements.ContainsKey(count))
				{
					arsenalGroupsOpenRequirements.Add(count, new ArsenalGroupOpenRequirement());
				}
				if (resetPoints != 0)
				{
					arsenalGroupsOpenRequirements[count].upgradePoints = resetPoints;
					arsenalGroupsOpenRequirements[count].priceId = forciblyPrice;
				}
				foreach (var price in priceContent)
				{
					// Price rows in upgrade points override the values taken from the requirement.
					// Hard-currency rows give the outright purchase amount and its price id.
					if (price.currency == ItemsManager.Instance.UpgradePointsId)
					{
						arsenalGroupsOpenRequirements[count].upgradePoints = (int)price.amount;
						arsenalGroupsOpenRequirements[count].priceId = (price.price);
					}
					else if (price.currency == ItemsManager.Instance.HardCurrencyId)
					{
						arsenalGroupsOpenRequirements[count].currencyAmount = (int)price.amount;
						arsenalGroupsOpenRequirements[count].forciblyPurchaisePriceId = (price.price);
					}
				}
			}
			// A null dictionary here means no bundle contains the arsenal group item. The error is
			// logged and then thrown, so the constructor fails.
			if (arsenalGroupsOpenRequirements == null)
			{
				ClientMonitor.instance.Log.Error(Common.Debug.LogTag.Desktop, "Arsenal group requirements wasn't filled, check bundles for arsenal group ugrade");
				throw new Exception("Arsenal group requirements wasn't filled, check bundles for arsenal group ugrade");
			}
		}
	}
}
