// Stand-in for the item and card catalogue that the game's lobby server loads from its database: a small plain
// catalogue built in memory (currencies, experience and levels, upgrade points and arsenal groups, a few weapons and
// clothes with their shop bundles, prices, upgrades and repair costs, a leasable weapon, a consumable, materials,
// extractor slots and a chest that extracts, chest packs of the store, the premium subscription, the bank's gold and
// credits products, the match awards and kill rewards, the default item set of new players, the leagues with their
// awards, the weapon state cards, the base character sheet card).
using Common;

namespace Servers
{
	public class Catalogue
	{
		// the premium status: the client's BankPanelModel looks its bundles up as (ulong)SubscriptionStatus.Active
		public const ulong PremiumStatus = SubscriptionStatus.Active;

		public readonly ItemTables items = new ItemTables();
		public readonly CardTables cards = new CardTables();
		public readonly ulong hardCurrency, softCurrency, experience, level;
		// the award bundles of a match (LobbyServer.MatchEnded)
		public readonly ulong victoryAward, defeatAward, killAward;
		// the base character sheet card of the avatars (GameServerMatch)
		public readonly ulong characterSheet;
		ulong lastId;

		public Catalogue()
		{
			hardCurrency = AddItem("hard currency", int.MaxValue, EquipmentSlot.None);
			softCurrency = AddItem("soft currency", int.MaxValue, EquipmentSlot.None);
			experience = AddItem("experience", int.MaxValue, EquipmentSlot.None);
			level = AddItem("player level", int.MaxValue, EquipmentSlot.None);
			var upgradePoints = AddItem("upgrade points", int.MaxValue, EquipmentSlot.None);
			var arsenalGroup = AddItem("arsenal group", 2, EquipmentSlot.None);
			var mp5 = AddWeapon("mp5", EquipmentSlot.PrimaryWeapon, 28, 700, 30);
			var ak74 = AddWeapon("ak74", EquipmentSlot.PrimaryWeapon, 35, 600, 30);
			var svd = AddWeapon("svd", EquipmentSlot.PrimaryWeapon, 80, 60, 10);
			var glock = AddWeapon("glock", EquipmentSlot.SecondaryWeapon, 20, 400, 17);
			var helmet = AddClothes("helmet_light", EquipmentSlot.Helmet, 10);
			var vest = AddClothes("vest_light", EquipmentSlot.BodyGear, 20);
			var pants = AddClothes("pants_light", EquipmentSlot.Pants, 5);
			var grenade = AddItem("grenade_rgd5", 10, EquipmentSlot.ActiveConsumable0);
			items.grenade.Add(grenade, new Grenade { activationTime = 3 });
			var steel = AddItem("steel", int.MaxValue, EquipmentSlot.None);
			var carbon = AddItem("carbon", int.MaxValue, EquipmentSlot.None);
			var extractors = new ulong[3];
			for (int slot = 0; slot < extractors.Length; slot++)
			{
				extractors[slot] = AddItem("extractor_" + (slot + 1), 1, EquipmentSlot.None);
				items.extractor.Add(extractors[slot], new Extractor { slot = slot });
			}
			var chest = AddItem("chest_small", int.MaxValue, EquipmentSlot.None);

			AddCategory("hard_currency", hardCurrency);
			AddCategory("soft_currency", softCurrency);
			AddCategory("experience", experience);
			AddCategory("level", level);
			AddCategory("upgrade_points", upgradePoints);
			AddCategory("arsenal_group", arsenalGroup);
			var material = AddCategory("material", steel);
			items.categoryMembership.Add(++lastId, new CategoryMembership { item = carbon, category = material });
			var extractor = AddCategory("extractor", extractors[0]);
			for (int slot = 1; slot < extractors.Length; slot++)
				items.categoryMembership.Add(++lastId, new CategoryMembership { item = extractors[slot], category = extractor });

			// every weapon stands in an arsenal group (its bundle's requirement): the mp5 and the glock in the first
			foreach (var weaponBundle in new[] { AddBundle("mp5", mp5, 1, softCurrency, 1000), AddBundle("glock", glock, 1, softCurrency, 500) })
				items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = weaponBundle, item = arsenalGroup, amount = 1 });
			AddBundle("helmet_light", helmet, 1, softCurrency, 300);
			AddBundle("vest_light", vest, 1, softCurrency, 400);
			AddBundle("pants_light", pants, 1, softCurrency, 200);
			AddBundle("grenade_rgd5", grenade, 3, softCurrency, 150);
			AddBundle("steel", steel, 1, softCurrency, 20);
			AddBundle("carbon", carbon, 1, softCurrency, 40);
			AddBundle("extractor_2", extractors[1], 1, hardCurrency, 20);

			// carbon from two steel and credits (the client's material upgrade)
			var carbonFromSteel = AddBundle("carbon_from_steel", carbon, 1, softCurrency, 10);
			AddPrice(carbonFromSteel, steel, 2, items.price.First(p => p.bundle == carbonFromSteel));

			// the ak74 takes the second arsenal group
			var ak74Bundle = AddBundle("ak74", ak74, 1, hardCurrency, 50);
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = ak74Bundle, item = arsenalGroup, amount = 2 });
			var group2 = AddBundle("arsenal_group_2", arsenalGroup, 1, upgradePoints, 10);
			AddPrice(group2, hardCurrency, 30);
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = group2, item = arsenalGroup, amount = 1, comparisonOperator = BundleRequirementComparisonOperator.Equal });

			// the mp5's second level: steel and credits, from the first level
			var mp5Upgrade = AddBundle("mp5_level_2", 0, 0, softCurrency, 200);
			AddPrice(mp5Upgrade, steel, 5, items.price.First(p => p.bundle == mp5Upgrade));
			items.bundleUpgrade.Add(++lastId, new BundleUpgrade { bundle = mp5Upgrade, item = mp5, level = 2 });
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = mp5Upgrade, item = mp5, amount = 1 });
			items.bundleRequirementUpgrade.Add(lastId, new BundleRequirementUpgrade { level = 1, comparisonOperator = BundleRequirementComparisonOperator.Equal });
			items.weaponDisplayStats.Add(++lastId, new WeaponDisplayStats { weapon = mp5, level = 2, characteristic1 = 32, characteristic2 = 700, characteristic3 = 30 });

			// the svd is leased for a day or a week, for gold only
			AddLease("svd_day", svd, 24 * 3600, 10);
			AddLease("svd_week", svd, 7 * 24 * 3600, 50);

			// repair: the ak74 costs 2 credits a point of health; kills with the mp5 pay up to 15 times
			items.repairItem.Add(ak74, new RepairItem { repairCost = 2, costLimit = 20, fragility = 2 });
			items.killReward.Add(mp5, new KillReward { rewardLimit = 15, rewardMultiplier = 1 });

			// the small chest, of the store and of the extractors: a steel or a carbon pack, and 100 credits
			var steelPack = AddBundle("steel_pack", steel, 5, 0, 0);
			var carbonPack = AddBundle("carbon_pack", carbon, 3, 0, 0);
			var creditsPack = AddBundle("credits_pack", softCurrency, 50, 0, 0);
			var chestPack = AddBundle("chest_small", 0, 0, hardCurrency, 15);
			AddBundleUnit(chestPack, 0, steelPack, 100);
			AddBundleUnit(chestPack, 0, carbonPack, 100);
			AddBundleUnit(chestPack, 1, creditsPack, 50);
			items.bundleCategory.Add(++lastId, new BundleCategory { name = "chest_pack" });
			items.bundleCategoryMembership.Add(++lastId, new BundleCategoryMembership { bundle = chestPack, category = lastId - 1 });
			items.extract.Add(chest, new Extract { duration = 3600, bundle = chestPack });
			AddBundle("chest_small_extract", chest, 1, softCurrency, 300);

			// the arsenal chest of the store: a weapon of its pool that the player lacks, one in four at the second level
			var arsenalChest = AddBundle("chest_arsenal", 0, 0, hardCurrency, 40);
			items.bundleCategoryMembership.Add(++lastId, new BundleCategoryMembership { bundle = arsenalChest, category = items.bundleCategory.First() });
			items.bundleItemPoolAmount.Add(arsenalChest, new BundleItemPoolAmount { amount = 1 });
			items.bundleItemPool.Add(++lastId, new BundleItemPool { bundle = arsenalChest, itemName = "mp5", amount = 3 });
			items.bundleItemPool.Add(++lastId, new BundleItemPool { bundle = arsenalChest, itemName = "ak74", amount = 1 });
			items.bundleItemPool.Add(++lastId, new BundleItemPool { bundle = arsenalChest, itemName = "glock", amount = 2 });
			items.bundleItemLevelPool.Add(++lastId, new BundleItemLevelPool { bundle = arsenalChest, level = 1, amount = 3 });
			items.bundleItemLevelPool.Add(++lastId, new BundleItemLevelPool { bundle = arsenalChest, level = 2, amount = 1 });

			// the premium subscription: a week for 100 gold or 5000 credits
			items.subscriptionStatus.Add(PremiumStatus, new SubscriptionStatus { name = "premium" });
			var premium = AddBundle("premium_week", 0, 0, hardCurrency, 100);
			AddPrice(premium, softCurrency, 5000);
			items.bundleSubscriptionStatusContent.Add(premium, new BundleSubscriptionStatusContent { status = PremiumStatus, duration = 7 * 24 * 3600 });
			items.subscriptionStatusAwardMultiplier.Add(++lastId, new SubscriptionStatusAwardMultiplier { status = PremiumStatus, item = experience, multiplier = 1.5f });
			items.subscriptionStatusAwardMultiplier.Add(++lastId, new SubscriptionStatusAwardMultiplier { status = PremiumStatus, item = softCurrency, multiplier = 1.5f });

			// the bank's products: gold and credits bundles sold for money through Google Play (productGoogle rows; the store
			// gives their prices, the client's BankController reads each bundle's one currency and amount)
			foreach (var product in new[] { AddBundle("gold_100", hardCurrency, 100, 0, 0), AddBundle("gold_500", hardCurrency, 500, 0, 0), AddBundle("credits_5000", softCurrency, 5000, 0, 0) })
				items.productGoogle.Add(product, new ProductGoogle());

			// the levels: the second at 100 experience with 10 upgrade points, the third at 300 with the third extractor
			AddLevel(2, 100, upgradePoints, 10);
			AddLevel(3, 300, extractors[2], 1);

			// the awards of a match and of a watched ad
			victoryAward = AddAward("match_victory", 100, 100, 20);
			defeatAward = AddAward("match_defeat", 30, 30, -10);
			killAward = AddAward("match_kill", 10, 5, 0);
			AddBundle("ad_reward", hardCurrency, 5, 0, 0);

			AddDefault(hardCurrency, 100, false);
			AddDefault(softCurrency, 1000, false);
			AddDefault(experience, 0, false);
			AddDefault(level, 1, false);
			AddDefault(upgradePoints, 0, false);
			AddDefault(arsenalGroup, 1, false);
			AddDefault(extractors[0], 1, false);
			AddDefault(mp5, 1, true);
			AddDefault(glock, 1, true);
			AddDefault(vest, 1, true);

			// the leagues, numbered from 1 as the client's league pictures are; a victory in any of them puts a chest into an extractor
			items.league.Add(1, new League { decreaseRating = 1, increaseRating = 100 });
			items.league.Add(2, new League { decreaseRating = 80, increaseRating = 250 });
			items.league.Add(3, new League { decreaseRating = 220, increaseRating = 500 });
			for (ulong league = 1; league <= 3; league++)
				items.leagueAward.Add(league, new LeagueAward { extract = chest });

			cards.card.Add(++lastId, new Card { name = PossessionHealthInfo.WEAPON_BRANDNEW_CARD_NAME });
			cards.card.Add(++lastId, new Card { name = PossessionHealthInfo.WEAPON_WORN_CARD_NAME });
			cards.card.Add(++lastId, new Card { name = PossessionHealthInfo.WEAPON_BROKEN_CARD_NAME });

			// the base character sheet: a 1.57 m tall avatar with 100 health and endurance, plain speeds, FOVs and weapon range
			characterSheet = ++lastId;
			cards.card.Add(characterSheet, new Card { name = "character_sheet_default" });
			cards.baseCharacterSheetParams.Add(characterSheet, new CharacterSheetParams
			{
				health = 100, endurance = 100, enduranceRegen = 10, enduranceDepletionRun = 10, enduranceRequiredToRun = 10,
				avatarHeight = 1.57f, avatarHeightChangeSpeed = 1,
				speedLimitForward = 6, speedLimitBackward = 4, speedLimitSide = 4, speedLimitForwardAim = 3, speedLimitBackwardAim = 2, speedLimitSideAim = 2,
				defaultWorldCameraFov = 60, aimWorldCameraFov = 45, weaponMaxDistance = 100, bulletsPerShot = 1,
				flinchAmountPerDamageUnit = 0.1f, flinchSpeed = 10, flinchLimit = 5, seeAllyTraps = 1
			});

			// a version other than that of a new table set (1): the match's main thread copies the worker's items and cards
			// only when their versions differ (GameState.CopyTables), and the worker takes the lobby's
			items.Version = cards.Version = 2;
		}

		public ulong League
		{
			get { return items.league.First(); }
		}

		ulong AddItem(string name, int possessionLimit, EquipmentSlot slotMask)
		{
			items.item.Add(++lastId, new Item { name = name, possessionLimit = possessionLimit, slotMask = slotMask });
			return lastId;
		}

		ulong AddWeapon(string name, EquipmentSlot slot, float damage, float rate, float magazine)
		{
			var id = AddItem(name, 1, slot);
			items.weapon.Add(id, new Weapon());
			items.weaponDisplayStats.Add(++lastId, new WeaponDisplayStats { weapon = id, level = 1, characteristic1 = damage, characteristic2 = rate, characteristic3 = magazine });
			return id;
		}

		ulong AddClothes(string name, EquipmentSlot slot, float armor)
		{
			var id = AddItem(name, 1, slot);
			items.clothes.Add(id, new Clothes());
			items.clothesDisplayStats.Add(id, new ClothesDisplayStats { characteristic1 = armor });
			return id;
		}

		ulong AddCategory(string name, ulong item)
		{
			var category = ++lastId;
			items.category.Add(category, new Category { name = name });
			items.categoryMembership.Add(++lastId, new CategoryMembership { item = item, category = category });
			return category;
		}

		// a bundle of an item (0: none) and its price (currency 0: none, not for sale)
		ulong AddBundle(string name, ulong item, int amount, ulong currency, int cost)
		{
			var bundle = ++lastId;
			items.bundle.Add(bundle, new Bundle { name = name });
			if (item != 0)
				items.bundleContent.Add(++lastId, new BundleContent { bundle = bundle, item = item, amount = amount });
			if (currency != 0)
				AddPrice(bundle, currency, cost);
			return bundle;
		}

		// one more currency of a bundle: a new price, or a line of the given one
		void AddPrice(ulong bundle, ulong currency, int cost, ulong price = 0)
		{
			if (price == 0)
			{
				price = ++lastId;
				items.price.Add(price, new Price { bundle = bundle });
			}
			items.priceContent.Add(++lastId, new PriceContent { price = price, currency = currency, amount = cost });
		}

		void AddLease(string name, ulong item, int seconds, int gold)
		{
			var bundle = AddBundle(name, 0, 0, hardCurrency, gold);
			items.bundleContent.Add(++lastId, new BundleContent { bundle = bundle, item = item, amount = 1, leaseDuration = seconds });
		}

		// a unit of a random bundle: minimumCount of each of its bundles, then bundles drawn for the rest of 100 points
		void AddBundleUnit(ulong bundle, int minimumCount, ulong content, int value)
		{
			var unit = items.bundleUnit.First(u => u.bundle == bundle && u.minimumCount == minimumCount);
			if (unit == 0)
			{
				unit = ++lastId;
				items.bundleUnit.Add(unit, new BundleUnit { bundle = bundle, minimumCount = minimumCount });
			}
			items.bundleUnitContent.Add(++lastId, new BundleUnitContent { bundleUnit = unit, bundle = content, value = value });
		}

		// the level-up bundle: free, one level more at the level before and the experience, with its award
		void AddLevel(int next, int experienceNeeded, ulong award, int amount)
		{
			var bundle = AddBundle("level_" + next, level, 1, 0, 0);
			items.bundleContent.Add(++lastId, new BundleContent { bundle = bundle, item = award, amount = amount });
			items.price.Add(++lastId, new Price { bundle = bundle });
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = bundle, item = level, amount = next - 1, comparisonOperator = BundleRequirementComparisonOperator.Equal });
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = bundle, item = experience, amount = experienceNeeded });
		}

		ulong AddAward(string name, int experienceAmount, int credits, int rating)
		{
			var bundle = AddBundle(name, experience, experienceAmount, 0, 0);
			items.bundleContent.Add(++lastId, new BundleContent { bundle = bundle, item = softCurrency, amount = credits });
			items.bundleAward.Add(bundle, new BundleAward());
			if (rating != 0)
				items.bundleRatingContent.Add(++lastId, new BundleRatingContent { bundle = bundle, rating = rating });
			return bundle;
		}

		void AddDefault(ulong item, int amount, bool equip)
		{
			items.defaultItemSet.Add(++lastId, new DefaultItemSet { item = item, amount = amount, equip = equip });
		}
	}
}
