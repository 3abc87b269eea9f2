/*
 * Compares two ItemTables sets table by table and then column by column. Diff runs once for every
 * table, pairing each table of the first set with the same table of the second. ProcessPatch then
 * runs for chosen columns, each picked by index from TableColumnsPatcher<T>.diff. Before most
 * calls sizeAttr.bits gets a fixed width or, for a column that refers to another table,
 * columnPatcher.referredIDs and referredIDCount point at that table in the second set and the
 * width comes from its row count. Nothing is reset between calls, so each step starts from what
 * the step before left.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Fills in the comparison of set1 against set2 for the item tables. set1 gives the first table
	/// argument of every call and set2 the second. Reference columns always take their referred IDs
	/// from set2.
	/// </summary>
	public static void DoDiff(TablePacker self, int time, TableSet<ItemTables> set1, TableSet<ItemTables> set2)
	{
		// Both sets are viewed as ItemTables so each table can be reached through its own field,
		// such as t1.bundle and t2.bundle.
		ItemTables t1 = (ItemTables)set1;
		ItemTables t2 = (ItemTables)set2;
		// Shared state for the column steps below. referredIDs and referredIDCount are assigned
		// only before reference columns and keep their last values afterwards.
		var columnPatcher = self.columnPatcher;
		// Local handle on the patcher's size setting. Its bits value is assigned before most
		// ProcessPatch calls, and steps that assign nothing keep the previous value.
		var sizeAttr = columnPatcher.size;

		// Table-level pass, in the same table order as the column pass below. Every Diff call here
		// finishes before the first ProcessPatch call. Beacon, Clothes and ProductGoogle appear
		// only in this pass and have no column step later.
		self.Diff(TableId.Achievement														, t1.achievement										, t2.achievement													);
		self.Diff(TableId.AchievementAward													, t1.achievementAward									, t2.achievementAward												);
		self.Diff(TableId.Beacon															, t1.beacon												, t2.beacon															);
		self.Diff(TableId.Bundle															, t1.bundle												, t2.bundle															);
		self.Diff(TableId.BundleAward														, t1.bundleAward										, t2.bundleAward													);
		self.Diff(TableId.BundleCategory													, t1.bundleCategory										, t2.bundleCategory													);
		self.Diff(TableId.BundleCategoryMembership											, t1.bundleCategoryMembership							, t2.bundleCategoryMembership										);
		self.Diff(TableId.BundleContent														, t1.bundleContent										, t2.bundleContent													);
		self.Diff(TableId.BundleGuaranteedItemLevel											, t1.bundleGuaranteedItemLevel							, t2.bundleGuaranteedItemLevel										);
		self.Diff(TableId.BundleItemLevelPool												, t1.bundleItemLevelPool								, t2.bundleItemLevelPool											);
		self.Diff(TableId.BundleItemPool													, t1.bundleItemPool										, t2.bundleItemPool													);
		self.Diff(TableId.BundleItemPoolAmount												, t1.bundleItemPoolAmount								, t2.bundleItemPoolAmount											);
		self.Diff(TableId.BundleRatingContent												, t1.bundleRatingContent								, t2.bundleRatingContent											);
		self.Diff(TableId.BundleRequirement													, t1.bundleRequirement									, t2.bundleRequirement												);
		self.Diff(TableId.BundleRequirementUpgrade											, t1.bundleRequirementUpgrade							, t2.bundleRequirementUpgrade										);
		self.Diff(TableId.BundleSubscriptionStatusContent									, t1.bundleSubscriptionStatusContent					, t2.bundleSubscriptionStatusContent								);
		self.Diff(TableId.BundleUnit														, t1.bundleUnit											, t2.bundleUnit														);
		self.Diff(TableId.BundleUnitContent													, t1.bundleUnitContent									, t2.bundleUnitContent												);
		self.Diff(TableId.BundleUpgrade														, t1.bundleUpgrade										, t2.bundleUpgrade													);
		self.Diff(TableId.Category															, t1.category											, t2.category														);
		self.Diff(TableId.CategoryMembership												, t1.categoryMembership									, t2.categoryMembership												);
		self.Diff(TableId.Clothes															, t1.clothes											, t2.clothes														);
		self.Diff(TableId.ClothesDisplayStats												, t1.clothesDisplayStats								, t2.clothesDisplayStats											);
		self.Diff(TableId.DefaultItemSet													, t1.defaultItemSet										, t2.defaultItemSet													);
		// The RU display-name table is compared under its own TableId. Its column step further
		// down takes its column list from TableColumnsPatcher<DisplayName>.
		self.Diff(TableId.DisplayNameRU														, t1.displayNameRU										, t2.displayNameRU													);
		self.Diff(TableId.EquipRequirement													, t1.equipRequirement									, t2.equipRequirement												);
		self.Diff(TableId.Extract															, t1.extract											, t2.extract														);
		self.Diff(TableId.Extractor															, t1.extractor											, t2.extractor														);
		self.Diff(TableId.Grenade															, t1.grenade											, t2.grenade														);
		self.Diff(TableId.Item																, t1.item												, t2.item															);
		self.Diff(TableId.KillReward														, t1.killReward											, t2.killReward														);
		self.Diff(TableId.League															, t1.league												, t2.league															);
		self.Diff(TableId.LeagueAward														, t1.leagueAward										, t2.leagueAward													);
		self.Diff(TableId.Mine																, t1.mine												, t2.mine															);
		self.Diff(TableId.Price																, t1.price												, t2.price															);
		self.Diff(TableId.PriceContent														, t1.priceContent										, t2.priceContent													);
		self.Diff(TableId.ProductGoogle														, t1.productGoogle										, t2.productGoogle													);
		self.Diff(TableId.ProductVk															, t1.productVk											, t2.productVk														);
		self.Diff(TableId.RepairItem														, t1.repairItem											, t2.repairItem														);
		self.Diff(TableId.SubscriptionStatus												, t1.subscriptionStatus									, t2.subscriptionStatus												);
		self.Diff(TableId.SubscriptionStatusAwardMultiplier									, t1.subscriptionStatusAwardMultiplier					, t2.subscriptionStatusAwardMultiplier								);
		self.Diff(TableId.Upgrade															, t1.upgrade											, t2.upgrade														);
		self.Diff(TableId.Weapon															, t1.weapon												, t2.weapon															);
		self.Diff(TableId.WeaponDisplayStats												, t1.weaponDisplayStats									, t2.weaponDisplayStats												);
		self.Diff(TableId.WeaponModifier													, t1.weaponModifier										, t2.weaponModifier													);
		// Last table-level comparison. The column pass below follows the same order, table by
		// table.
		self.Diff(TableId.WeaponModifierFit													, t1.weaponModifierFit									, t2.weaponModifierFit												);

		// ITEMS

		sizeAttr.bits = 512;
		// Fixed 512-bit width. No referred IDs are assigned before this call, so
		// columnPatcher.referredIDs still holds whatever it held on entry.
		self.ProcessPatch(TableId.Achievement												, t1.achievement										, t2.achievement													, TableColumnsPatcher<Achievement>.diff[0]);

		// First reference column. The referred IDs and count come from t2.bundle, the second set,
		// and the width is derived from that count. Adding rows to the bundle table in set2 can
		// therefore change the width of every column that points at bundles.
		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.AchievementAward											, t1.achievementAward									, t2.achievementAward												, TableColumnsPatcher<AchievementAward>.diff[0]);

		// Width goes back to a fixed value. Without this line the Bundle column would keep the
		// width derived from the bundle count just above.
		sizeAttr.bits = 256;
		self.ProcessPatch(TableId.Bundle													, t1.bundle												, t2.bundle															, TableColumnsPatcher<Bundle>.diff[0]);

		// Set to 256 again even though the previous step used 256. Each block states its own
		// width, so the block can be moved without inheriting a value.
		sizeAttr.bits = 256;
		self.ProcessPatch(TableId.BundleCategory											, t1.bundleCategory										, t2.bundleCategory													, TableColumnsPatcher<BundleCategory>.diff[0]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		// BundleCategoryMembership has two reference columns. Column 0 points at bundles and
		// column 1, below, at bundle categories.
		self.ProcessPatch(TableId.BundleCategoryMembership									, t1.bundleCategoryMembership							, t2.bundleCategoryMembership										, TableColumnsPatcher<BundleCategoryMembership>.diff[0]);

		// Before column 1 the patcher is re-aimed at t2.bundleCategory. If this block were left
		// out, column 1 would still resolve against the bundle IDs set for column 0.
		columnPatcher.referredIDs = t2.bundleCategory.ids;
		columnPatcher.referredIDCount = t2.bundleCategory.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleCategoryMembership									, t1.bundleCategoryMembership							, t2.bundleCategoryMembership										, TableColumnsPatcher<BundleCategoryMembership>.diff[1]);

		// BundleContent mixes plain and reference columns. Column 0 is a fixed 32-bit value and
		// needs its own width, because the previous step left a derived one.
		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleContent												, t1.bundleContent										, t2.bundleContent													, TableColumnsPatcher<BundleContent>.diff[0]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		// Column 1 of BundleContent points at bundles.
		self.ProcessPatch(TableId.BundleContent												, t1.bundleContent										, t2.bundleContent													, TableColumnsPatcher<BundleContent>.diff[1]);

		// Column 2 of BundleContent points at items. The item table's count replaces the bundle
		// count, so the width is recomputed for this column alone.
		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleContent												, t1.bundleContent										, t2.bundleContent													, TableColumnsPatcher<BundleContent>.diff[2]);

		// Column 3 returns to a fixed 32 bits after the derived item width.
		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleContent												, t1.bundleContent										, t2.bundleContent													, TableColumnsPatcher<BundleContent>.diff[3]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleGuaranteedItemLevel									, t1.bundleGuaranteedItemLevel							, t2.bundleGuaranteedItemLevel										, TableColumnsPatcher<BundleGuaranteedItemLevel>.diff[0]);

		// BundleGuaranteedItemLevel follows the pattern fixed, bundle reference, fixed. Each width
		// is set right before its call.
		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleGuaranteedItemLevel									, t1.bundleGuaranteedItemLevel							, t2.bundleGuaranteedItemLevel										, TableColumnsPatcher<BundleGuaranteedItemLevel>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleGuaranteedItemLevel									, t1.bundleGuaranteedItemLevel							, t2.bundleGuaranteedItemLevel										, TableColumnsPatcher<BundleGuaranteedItemLevel>.diff[2]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleItemLevelPool										, t1.bundleItemLevelPool								, t2.bundleItemLevelPool											, TableColumnsPatcher<BundleItemLevelPool>.diff[0]);

		// BundleItemLevelPool column 1 points at bundles. Columns 0 and 2 around it use fixed
		// 32-bit widths.
		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleItemLevelPool										, t1.bundleItemLevelPool								, t2.bundleItemLevelPool											, TableColumnsPatcher<BundleItemLevelPool>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleItemLevelPool										, t1.bundleItemLevelPool								, t2.bundleItemLevelPool											, TableColumnsPatcher<BundleItemLevelPool>.diff[2]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleItemPool											, t1.bundleItemPool										, t2.bundleItemPool													, TableColumnsPatcher<BundleItemPool>.diff[0]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		// BundleItemPool column 1 points at bundles. Its column 2 uses the wide 512-bit setting
		// next.
		self.ProcessPatch(TableId.BundleItemPool											, t1.bundleItemPool										, t2.bundleItemPool													, TableColumnsPatcher<BundleItemPool>.diff[1]);

		// Fixed 512 bits. This is the same width as the Achievement column above.
		sizeAttr.bits = 512;
		self.ProcessPatch(TableId.BundleItemPool											, t1.bundleItemPool										, t2.bundleItemPool													, TableColumnsPatcher<BundleItemPool>.diff[2]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleItemPoolAmount										, t1.bundleItemPoolAmount								, t2.bundleItemPoolAmount											, TableColumnsPatcher<BundleItemPoolAmount>.diff[0]);

		// BundleRatingContent starts with a reference column. The bundle IDs are set even though
		// the BundleItemPoolAmount step before it assigned no referred IDs.
		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleRatingContent										, t1.bundleRatingContent								, t2.bundleRatingContent											, TableColumnsPatcher<BundleRatingContent>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleRatingContent										, t1.bundleRatingContent								, t2.bundleRatingContent											, TableColumnsPatcher<BundleRatingContent>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleRequirement											, t1.bundleRequirement									, t2.bundleRequirement												, TableColumnsPatcher<BundleRequirement>.diff[0]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleRequirement											, t1.bundleRequirement									, t2.bundleRequirement												, TableColumnsPatcher<BundleRequirement>.diff[1]);

		// Fixed 2-bit width for BundleRequirement column 2. Column 3 after it switches to an
		// item-count width.
		sizeAttr.bits = 2;
		self.ProcessPatch(TableId.BundleRequirement											, t1.bundleRequirement									, t2.bundleRequirement												, TableColumnsPatcher<BundleRequirement>.diff[2]);

		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleRequirement											, t1.bundleRequirement									, t2.bundleRequirement												, TableColumnsPatcher<BundleRequirement>.diff[3]);

		sizeAttr.bits = 2;
		// BundleRequirementUpgrade column 0 also uses 2 bits. It sets the width itself rather than
		// relying on the item-derived width left by the step above.
		self.ProcessPatch(TableId.BundleRequirementUpgrade									, t1.bundleRequirementUpgrade							, t2.bundleRequirementUpgrade										, TableColumnsPatcher<BundleRequirementUpgrade>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleRequirementUpgrade									, t1.bundleRequirementUpgrade							, t2.bundleRequirementUpgrade										, TableColumnsPatcher<BundleRequirementUpgrade>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleSubscriptionStatusContent							, t1.bundleSubscriptionStatusContent					, t2.bundleSubscriptionStatusContent								, TableColumnsPatcher<BundleSubscriptionStatusContent>.diff[0]);

		// Points at t2.subscriptionStatus. This table is compared later in the order, but its IDs
		// are read from set2 here, so the order of tables does not decide which IDs are available.
		columnPatcher.referredIDs = t2.subscriptionStatus.ids;
		columnPatcher.referredIDCount = t2.subscriptionStatus.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleSubscriptionStatusContent							, t1.bundleSubscriptionStatusContent					, t2.bundleSubscriptionStatusContent								, TableColumnsPatcher<BundleSubscriptionStatusContent>.diff[1]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		// BundleUnit column 0 refers to bundles.
		self.ProcessPatch(TableId.BundleUnit												, t1.bundleUnit											, t2.bundleUnit														, TableColumnsPatcher<BundleUnit>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleUnit												, t1.bundleUnit											, t2.bundleUnit														, TableColumnsPatcher<BundleUnit>.diff[1]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleUnitContent 										, t1.bundleUnitContent									, t2.bundleUnitContent												, TableColumnsPatcher<BundleUnitContent>.diff[0]);

		// BundleUnitContent column 1 points at the bundleUnit table. The width comes from the
		// number of BundleUnit rows in set2.
		columnPatcher.referredIDs = t2.bundleUnit.ids;
		columnPatcher.referredIDCount = t2.bundleUnit.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleUnitContent 										, t1.bundleUnitContent									, t2.bundleUnitContent												, TableColumnsPatcher<BundleUnitContent>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleUnitContent 										, t1.bundleUnitContent									, t2.bundleUnitContent												, TableColumnsPatcher<BundleUnitContent>.diff[2]);

		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleUpgrade												, t1.bundleUpgrade										, t2.bundleUpgrade													, TableColumnsPatcher<BundleUpgrade>.diff[0]);

		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.BundleUpgrade												, t1.bundleUpgrade										, t2.bundleUpgrade													, TableColumnsPatcher<BundleUpgrade>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.BundleUpgrade												, t1.bundleUpgrade										, t2.bundleUpgrade													, TableColumnsPatcher<BundleUpgrade>.diff[2]);

		// Category column 0 has a fixed 256-bit width. The next table refers back to the category
		// table.
		sizeAttr.bits = 256;
		self.ProcessPatch(TableId.Category													, t1.category											, t2.category														, TableColumnsPatcher<Category>.diff[0]);

		// CategoryMembership column 0 points at categories and column 1 at items. Each column gets
		// its own IDs and width.
		columnPatcher.referredIDs = t2.category.ids;
		columnPatcher.referredIDCount = t2.category.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.CategoryMembership										, t1.categoryMembership									, t2.categoryMembership												, TableColumnsPatcher<CategoryMembership>.diff[0]);

		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.CategoryMembership										, t1.categoryMembership									, t2.categoryMembership												, TableColumnsPatcher<CategoryMembership>.diff[1]);

		// No width or referred IDs are assigned for ClothesDisplayStats. All six columns run with
		// the bits value derived from the item count at the step above and with columnPatcher
		// still pointing at the item IDs. Moving this group changes what these calls see.
		self.ProcessPatch(TableId.ClothesDisplayStats										, t1.clothesDisplayStats								, t2.clothesDisplayStats											, TableColumnsPatcher<ClothesDisplayStats>.diff[0]);

		self.ProcessPatch(TableId.ClothesDisplayStats										, t1.clothesDisplayStats								, t2.clothesDisplayStats											, TableColumnsPatcher<ClothesDisplayStats>.diff[1]);

		self.ProcessPatch(TableId.ClothesDisplayStats										, t1.clothesDisplayStats								, t2.clothesDisplayStats											, TableColumnsPatcher<ClothesDisplayStats>.diff[2]);

		self.ProcessPatch(TableId.ClothesDisplayStats										, t1.clothesDisplayStats								, t2.clothesDisplayStats											, TableColumnsPatcher<ClothesDisplayStats>.diff[3]);

		self.ProcessPatch(TableId.ClothesDisplayStats										, t1.clothesDisplayStats								, t2.clothesDisplayStats											, TableColumnsPatcher<ClothesDisplayStats>.diff[4]);

		self.ProcessPatch(TableId.ClothesDisplayStats										, t1.clothesDisplayStats								, t2.clothesDisplayStats											, TableColumnsPatcher<ClothesDisplayStats>.diff[5]);

		// DefaultItemSet column 0 is fixed at 32 bits. Column 1 assigns nothing and so also runs
		// at 32 bits.
		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.DefaultItemSet											, t1.defaultItemSet										, t2.defaultItemSet													, TableColumnsPatcher<DefaultItemSet>.diff[0]);

		self.ProcessPatch(TableId.DefaultItemSet											, t1.defaultItemSet										, t2.defaultItemSet													, TableColumnsPatcher<DefaultItemSet>.diff[1]);

		// Column 2 of DefaultItemSet points at items.
		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.DefaultItemSet											, t1.defaultItemSet										, t2.defaultItemSet													, TableColumnsPatcher<DefaultItemSet>.diff[2]);

		// Fixed 384-bit width for the RU display-name column. The column list comes from the
		// DisplayName patcher, not from one named after the RU table.
		sizeAttr.bits = 384;
		self.ProcessPatch(TableId.DisplayNameRU												, t1.displayNameRU										, t2.displayNameRU													, TableColumnsPatcher<DisplayName>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.EquipRequirement											, t1.equipRequirement									, t2.equipRequirement												, TableColumnsPatcher<EquipRequirement>.diff[0]);

		// EquipRequirement columns 1 and 2 both point at items. The same IDs and width are
		// assigned again before column 2, which keeps each block self-contained.
		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.EquipRequirement											, t1.equipRequirement									, t2.equipRequirement												, TableColumnsPatcher<EquipRequirement>.diff[1]);

		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.EquipRequirement											, t1.equipRequirement									, t2.equipRequirement												, TableColumnsPatcher<EquipRequirement>.diff[2]);

		// Extract column 0 points at bundles. Column 1 goes back to 32 bits.
		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.Extract													, t1.extract											, t2.extract														, TableColumnsPatcher<Extract>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.Extract													, t1.extract											, t2.extract														, TableColumnsPatcher<Extract>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.Extractor													, t1.extractor											, t2.extractor														, TableColumnsPatcher<Extractor>.diff[0]);

		// Grenade assigns nothing and runs with the 32-bit width set for Extractor just above.
		self.ProcessPatch(TableId.Grenade													, t1.grenade											, t2.grenade														, TableColumnsPatcher<Grenade>.diff[0]);

		sizeAttr.bits = 256;
		// Item has three columns with fixed widths of 256, 32 and 9 bits, set one after another.
		self.ProcessPatch(TableId.Item														, t1.item												, t2.item															, TableColumnsPatcher<Item>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.Item														, t1.item												, t2.item															, TableColumnsPatcher<Item>.diff[1]);

		sizeAttr.bits = 9;
		self.ProcessPatch(TableId.Item														, t1.item												, t2.item															, TableColumnsPatcher<Item>.diff[2]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.KillReward												, t1.killReward											, t2.killReward														, TableColumnsPatcher<KillReward>.diff[0]);

		// KillReward column 1 assigns nothing and keeps the 32 bits set for column 0.
		self.ProcessPatch(TableId.KillReward												, t1.killReward											, t2.killReward														, TableColumnsPatcher<KillReward>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.League													, t1.league												, t2.league															, TableColumnsPatcher<League>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.League													, t1.league												, t2.league															, TableColumnsPatcher<League>.diff[1]);

		// LeagueAward column 0 points at the extract table of set2, with the width derived from
		// the number of Extract rows.
		columnPatcher.referredIDs = t2.extract.ids;
		columnPatcher.referredIDCount = t2.extract.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.LeagueAward												, t1.leagueAward										, t2.leagueAward													, TableColumnsPatcher<LeagueAward>.diff[0]);

		// Both Mine columns assign nothing. They run with the width derived from the extract count
		// and with referredIDs still set to extract IDs from the LeagueAward step.
		self.ProcessPatch(TableId.Mine														, t1.mine												, t2.mine															, TableColumnsPatcher<Mine>.diff[0]);

		self.ProcessPatch(TableId.Mine														, t1.mine												, t2.mine															, TableColumnsPatcher<Mine>.diff[1]);

		// Price column 0 points at bundles.
		columnPatcher.referredIDs = t2.bundle.ids;
		columnPatcher.referredIDCount = t2.bundle.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.Price														, t1.price												, t2.price															, TableColumnsPatcher<Price>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.PriceContent												, t1.priceContent										, t2.priceContent													, TableColumnsPatcher<PriceContent>.diff[0]);

		// PriceContent column 1 points at items and column 2 at the price table. The IDs and width
		// change between the two calls.
		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.PriceContent												, t1.priceContent										, t2.priceContent													, TableColumnsPatcher<PriceContent>.diff[1]);

		columnPatcher.referredIDs = t2.price.ids;
		columnPatcher.referredIDCount = t2.price.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.PriceContent												, t1.priceContent										, t2.priceContent													, TableColumnsPatcher<PriceContent>.diff[2]);

		// ProductVk has two fixed-width columns, 512 and then 32 bits. ProductGoogle was compared
		// in the table pass but has no column step.
		sizeAttr.bits = 512;
		self.ProcessPatch(TableId.ProductVk													, t1.productVk											, t2.productVk														, TableColumnsPatcher<ProductVk>.diff[0]);
		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.ProductVk													, t1.productVk											, t2.productVk														, TableColumnsPatcher<ProductVk>.diff[1]);

		sizeAttr.bits = 32;
		// RepairItem sets 32 bits before each of its three columns even though the value does not
		// change.
		self.ProcessPatch(TableId.RepairItem												, t1.repairItem											, t2.repairItem														, TableColumnsPatcher<RepairItem>.diff[0]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.RepairItem												, t1.repairItem											, t2.repairItem														, TableColumnsPatcher<RepairItem>.diff[1]);

		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.RepairItem												, t1.repairItem											, t2.repairItem														, TableColumnsPatcher<RepairItem>.diff[2]);

		// SubscriptionStatus column 0 is fixed at 256 bits.
		sizeAttr.bits = 256;
		self.ProcessPatch(TableId.SubscriptionStatus										, t1.subscriptionStatus									, t2.subscriptionStatus												, TableColumnsPatcher<SubscriptionStatus>.diff[0]);

		// SubscriptionStatusAwardMultiplier column 0 points at items. Column 1 assigns nothing and
		// so runs with the same item IDs and derived width.
		columnPatcher.referredIDs = t2.item.ids;
		columnPatcher.referredIDCount = t2.item.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.SubscriptionStatusAwardMultiplier							, t1.subscriptionStatusAwardMultiplier					, t2.subscriptionStatusAwardMultiplier								, TableColumnsPatcher<SubscriptionStatusAwardMultiplier>.diff[0]);

		self.ProcessPatch(TableId.SubscriptionStatusAwardMultiplier							, t1.subscriptionStatusAwardMultiplier					, t2.subscriptionStatusAwardMultiplier								, TableColumnsPatcher<SubscriptionStatusAwardMultiplier>.diff[1]);

		// Column 2 is re-aimed at subscription statuses, with the width derived from their count
		// in set2.
		columnPatcher.referredIDs = t2.subscriptionStatus.ids;
		columnPatcher.referredIDCount = t2.subscriptionStatus.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.SubscriptionStatusAwardMultiplier							, t1.subscriptionStatusAwardMultiplier					, t2.subscriptionStatusAwardMultiplier								, TableColumnsPatcher<SubscriptionStatusAwardMultiplier>.diff[2]);

		// Weapon column 0 is fixed at 4 bits.
		sizeAttr.bits = 4;
		self.ProcessPatch(TableId.Weapon													, t1.weapon											, t2.weapon														, TableColumnsPatcher<Weapon>.diff[0]);

		// WeaponDisplayStats columns 0 to 5 assign nothing. They all run with the 4-bit width left
		// by the Weapon step, and referredIDs still holds the subscription-status IDs set earlier.
		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[0]);

		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[1]);

		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[2]);

		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[3]);

		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[4]);

		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[5]);

		// Column 6 sets its own 32-bit width, replacing the inherited 4.
		sizeAttr.bits = 32;
		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[6]);

		// Column 7 points at the weapon table, with the width derived from the weapon count in
		// set2.
		columnPatcher.referredIDs = t2.weapon.ids;
		columnPatcher.referredIDCount = t2.weapon.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.WeaponDisplayStats										, t1.weaponDisplayStats									, t2.weaponDisplayStats												, TableColumnsPatcher<WeaponDisplayStats>.diff[7]);

		// WeaponModifier column 0 is fixed at 4 bits.
		sizeAttr.bits = 4;
		self.ProcessPatch(TableId.WeaponModifier											, t1.weaponModifier										, t2.weaponModifier													, TableColumnsPatcher<WeaponModifier>.diff[0]);

		// WeaponModifierFit column 0 points at weapon modifiers and column 1 at weapons.
		columnPatcher.referredIDs = t2.weaponModifier.ids;
		columnPatcher.referredIDCount = t2.weaponModifier.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.WeaponModifierFit											, t1.weaponModifierFit									, t2.weaponModifierFit												, TableColumnsPatcher<WeaponModifierFit>.diff[0]);

		// After this last step columnPatcher is left pointing at the weapon IDs, and sizeAttr.bits
		// holds the width derived from the weapon count.
		columnPatcher.referredIDs = t2.weapon.ids;
		columnPatcher.referredIDCount = t2.weapon.count;
		sizeAttr.bits = Utility.CalcUsedBits(columnPatcher.referredIDCount);
		self.ProcessPatch(TableId.WeaponModifierFit											, t1.weaponModifierFit									, t2.weaponModifierFit												, TableColumnsPatcher<WeaponModifierFit>.diff[1]);
	}
}
