/*
 * Manages the item-related tables as one unit: allocating fresh tables, emptying them, copying
 * every table from another set and merging another set's tables in. The four methods walk the same
 * fields in the same order. Each pairs a field of a with the same-named field of b, so a table
 * added to ItemTables needs a line in all four or that operation will pass it by.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Replaces every table field with a new, empty Table object rather than emptying the old ones,
	/// so code still holding an old table keeps seeing its old rows. Clear, Copy and Merge call
	/// methods on each field, so each field must already hold a table, which this method provides.
	/// </summary>
	public static void DoResetTableSet(
		ItemTables a
	) {
		// Each line here creates an independent empty table, so the allocation order has no effect
		// on the result.
		a.achievement = new Table<Achievement>();
		a.achievementAward = new Table<AchievementAward>();
		a.beacon = new Table<Beacon>();
		a.bundle = new Table<Bundle>();
		a.bundleAward = new Table<BundleAward>();
		a.bundleCategory = new Table<BundleCategory>();
		a.bundleCategoryMembership = new Table<BundleCategoryMembership>();
		a.bundleContent = new Table<BundleContent>();
		a.bundleGuaranteedItemLevel = new Table<BundleGuaranteedItemLevel>();
		a.bundleItemLevelPool = new Table<BundleItemLevelPool>();
		a.bundleItemPool = new Table<BundleItemPool>();
		a.bundleItemPoolAmount = new Table<BundleItemPoolAmount>();
		a.bundleRatingContent = new Table<BundleRatingContent>();
		a.bundleRequirement = new Table<BundleRequirement>();
		a.bundleRequirementUpgrade = new Table<BundleRequirementUpgrade>();
		a.bundleSubscriptionStatusContent = new Table<BundleSubscriptionStatusContent>();
		a.bundleUnit = new Table<BundleUnit>();
		a.bundleUnitContent = new Table<BundleUnitContent>();
		a.bundleUpgrade = new Table<BundleUpgrade>();
		a.category = new Table<Category>();
		a.categoryMembership = new Table<CategoryMembership>();
		a.clothes = new Table<Clothes>();
		a.clothesDisplayStats = new Table<ClothesDisplayStats>();
		a.defaultItemSet = new Table<DefaultItemSet>();
		// displayNameRU is the one field here whose name does not follow its row type; it holds a
		// Table<DisplayName>, and every method below refers to it by this field name.
		a.displayNameRU = new Table<DisplayName>();
		a.equipRequirement = new Table<EquipRequirement>();
		a.extract = new Table<Extract>();
		a.extractor = new Table<Extractor>();
		a.grenade = new Table<Grenade>();
		a.item = new Table<Item>();
		a.killReward = new Table<KillReward>();
		a.league = new Table<League>();
		a.leagueAward = new Table<LeagueAward>();
		a.mine = new Table<Mine>();
		a.price = new Table<Price>();
		a.priceContent = new Table<PriceContent>();
		a.productGoogle = new Table<ProductGoogle>();
		a.productVk = new Table<ProductVk>();
		a.repairItem = new Table<RepairItem>();
		a.subscriptionStatus = new Table<SubscriptionStatus>();
		a.subscriptionStatusAwardMultiplier = new Table<SubscriptionStatusAwardMultiplier>();
		a.upgrade = new Table<Upgrade>();
		a.weapon = new Table<Weapon>();
		a.weaponDisplayStats = new Table<WeaponDisplayStats>();
		a.weaponModifier = new Table<WeaponModifier>();
		a.weaponModifierFit = new Table<WeaponModifierFit>();
	}

	/// <summary>
	/// Empties each table in place, keeping the same Table objects, so any other reference to them
	/// sees them become empty.
	/// </summary>
	public static void DoClearTableSet(
		ItemTables a
	) {
		// Tables are cleared in the order they are allocated in DoResetTableSet; if a field is
		// null, the call throws there, the tables above it stay cleared and those below keep their
		// rows.
		a.achievement.Clear();
		a.achievementAward.Clear();
		a.beacon.Clear();
		a.bundle.Clear();
		a.bundleAward.Clear();
		a.bundleCategory.Clear();
		a.bundleCategoryMembership.Clear();
		a.bundleContent.Clear();
		a.bundleGuaranteedItemLevel.Clear();
		a.bundleItemLevelPool.Clear();
		a.bundleItemPool.Clear();
		a.bundleItemPoolAmount.Clear();
		a.bundleRatingContent.Clear();
		a.bundleRequirement.Clear();
		a.bundleRequirementUpgrade.Clear();
		a.bundleSubscriptionStatusContent.Clear();
		a.bundleUnit.Clear();
		a.bundleUnitContent.Clear();
		a.bundleUpgrade.Clear();
		a.category.Clear();
		a.categoryMembership.Clear();
		a.clothes.Clear();
		a.clothesDisplayStats.Clear();
		a.defaultItemSet.Clear();
		// Cleared under its field name displayNameRU like any other table, although its rows are
		// of type DisplayName.
		a.displayNameRU.Clear();
		a.equipRequirement.Clear();
		a.extract.Clear();
		a.extractor.Clear();
		a.grenade.Clear();
		a.item.Clear();
		a.killReward.Clear();
		a.league.Clear();
		a.leagueAward.Clear();
		a.mine.Clear();
		a.price.Clear();
		a.priceContent.Clear();
		a.productGoogle.Clear();
		a.productVk.Clear();
		a.repairItem.Clear();
		a.subscriptionStatus.Clear();
		a.subscriptionStatusAwardMultiplier.Clear();
		a.upgrade.Clear();
		a.weapon.Clear();
		a.weaponDisplayStats.Clear();
		a.weaponModifier.Clear();
		a.weaponModifierFit.Clear();
	}

	/// <summary>
	/// Copies from b into a, table by table; a is the destination, so swapping the arguments
	/// overwrites the source set instead.
	/// </summary>
	public static void DoCopyTableSet(
		ItemTables a,
		ItemTables b
	) {
		// a.achievement receives b.achievement's rows, and the same same-field pairing holds for
		// every line below, so each Copy runs on tables of one row type.
		a.achievement.Copy(b.achievement);
		a.achievementAward.Copy(b.achievementAward);
		a.beacon.Copy(b.beacon);
		a.bundle.Copy(b.bundle);
		a.bundleAward.Copy(b.bundleAward);
		a.bundleCategory.Copy(b.bundleCategory);
		a.bundleCategoryMembership.Copy(b.bundleCategoryMembership);
		a.bundleContent.Copy(b.bundleContent);
		a.bundleGuaranteedItemLevel.Copy(b.bundleGuaranteedItemLevel);
		a.bundleItemLevelPool.Copy(b.bundleItemLevelPool);
		a.bundleItemPool.Copy(b.bundleItemPool);
		a.bundleItemPoolAmount.Copy(b.bundleItemPoolAmount);
		a.bundleRatingContent.Copy(b.bundleRatingContent);
		a.bundleRequirement.Copy(b.bundleRequirement);
		a.bundleRequirementUpgrade.Copy(b.bundleRequirementUpgrade);
		a.bundleSubscriptionStatusContent.Copy(b.bundleSubscriptionStatusContent);
		a.bundleUnit.Copy(b.bundleUnit);
		a.bundleUnitContent.Copy(b.bundleUnitContent);
		a.bundleUpgrade.Copy(b.bundleUpgrade);
		a.category.Copy(b.category);
		a.categoryMembership.Copy(b.categoryMembership);
		a.clothes.Copy(b.clothes);
		a.clothesDisplayStats.Copy(b.clothesDisplayStats);
		a.defaultItemSet.Copy(b.defaultItemSet);
		// Both sides use the displayNameRU field, so the Table<DisplayName> of b is copied into
		// the Table<DisplayName> of a.
		a.displayNameRU.Copy(b.displayNameRU);
		a.equipRequirement.Copy(b.equipRequirement);
		a.extract.Copy(b.extract);
		a.extractor.Copy(b.extractor);
		a.grenade.Copy(b.grenade);
		a.item.Copy(b.item);
		a.killReward.Copy(b.killReward);
		a.league.Copy(b.league);
		a.leagueAward.Copy(b.leagueAward);
		a.mine.Copy(b.mine);
		a.price.Copy(b.price);
		a.priceContent.Copy(b.priceContent);
		a.productGoogle.Copy(b.productGoogle);
		a.productVk.Copy(b.productVk);
		a.repairItem.Copy(b.repairItem);
		a.subscriptionStatus.Copy(b.subscriptionStatus);
		a.subscriptionStatusAwardMultiplier.Copy(b.subscriptionStatusAwardMultiplier);
		a.upgrade.Copy(b.upgrade);
		a.weapon.Copy(b.weapon);
		a.weaponDisplayStats.Copy(b.weaponDisplayStats);
		a.weaponModifier.Copy(b.weaponModifier);
		a.weaponModifierFit.Copy(b.weaponModifierFit);
	}

	/// <summary>
	/// Calls Merge on each of a's tables with b's same-named table as the argument, so a is the set
	/// that receives.
	/// </summary>
	public static void DoMergeTableSet(
		ItemTables a,
		ItemTables b
	) {
		// As in the other methods, the pairing is by field name; a line that named a different
		// field on each side would mix two tables.
		a.achievement.Merge(b.achievement);
		a.achievementAward.Merge(b.achievementAward);
		a.beacon.Merge(b.beacon);
		a.bundle.Merge(b.bundle);
		a.bundleAward.Merge(b.bundleAward);
		a.bundleCategory.Merge(b.bundleCategory);
		a.bundleCategoryMembership.Merge(b.bundleCategoryMembership);
		a.bundleContent.Merge(b.bundleContent);
		a.bundleGuaranteedItemLevel.Merge(b.bundleGuaranteedItemLevel);
		a.bundleItemLevelPool.Merge(b.bundleItemLevelPool);
		a.bundleItemPool.Merge(b.bundleItemPool);
		a.bundleItemPoolAmount.Merge(b.bundleItemPoolAmount);
		a.bundleRatingContent.Merge(b.bundleRatingContent);
		a.bundleRequirement.Merge(b.bundleRequirement);
		a.bundleRequirementUpgrade.Merge(b.bundleRequirementUpgrade);
		a.bundleSubscriptionStatusContent.Merge(b.bundleSubscriptionStatusContent);
		a.bundleUnit.Merge(b.bundleUnit);
		a.bundleUnitContent.Merge(b.bundleUnitContent);
		a.bundleUpgrade.Merge(b.bundleUpgrade);
		a.category.Merge(b.category);
		a.categoryMembership.Merge(b.categoryMembership);
		a.clothes.Merge(b.clothes);
		a.clothesDisplayStats.Merge(b.clothesDisplayStats);
		a.defaultItemSet.Merge(b.defaultItemSet);
		// displayNameRU is merged into displayNameRU, matching its pairing in Reset, Clear and
		// Copy.
		a.displayNameRU.Merge(b.displayNameRU);
		a.equipRequirement.Merge(b.equipRequirement);
		a.extract.Merge(b.extract);
		a.extractor.Merge(b.extractor);
		a.grenade.Merge(b.grenade);
		a.item.Merge(b.item);
		a.killReward.Merge(b.killReward);
		a.league.Merge(b.league);
		a.leagueAward.Merge(b.leagueAward);
		a.mine.Merge(b.mine);
		a.price.Merge(b.price);
		a.priceContent.Merge(b.priceContent);
		a.productGoogle.Merge(b.productGoogle);
		a.productVk.Merge(b.productVk);
		a.repairItem.Merge(b.repairItem);
		a.subscriptionStatus.Merge(b.subscriptionStatus);
		a.subscriptionStatusAwardMultiplier.Merge(b.subscriptionStatusAwardMultiplier);
		a.upgrade.Merge(b.upgrade);
		a.weapon.Merge(b.weapon);
		a.weaponDisplayStats.Merge(b.weaponDisplayStats);
		a.weaponModifier.Merge(b.weaponModifier);
		a.weaponModifierFit.Merge(b.weaponModifierFit);
	}
}
