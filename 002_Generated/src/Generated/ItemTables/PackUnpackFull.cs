/*
 * Packs and unpacks an entire ItemTables set through a BitPacker, one table at a time, with
 * nothing else written or read between tables. Both methods cast the generic TableSet to
 * ItemTables and then hand each of its 46 table fields to TablePacker. The tables go in the same
 * alphabetical order of field name in both methods. That order is the only thing in this code that
 * lines up a packed table with the field it is unpacked into. A table added or removed must change
 * both lists at the same position.
 */
using Common;
using ES;

public static partial class ILGenerated
{
	/// <summary>
	/// Writes every table of the set to the packer with TablePacker.PackFull, so the output holds
	/// the whole item data rather than only changes.
	/// </summary>
	public static void DoPackFull(TableSet<ItemTables> tableset, BitPacker bitpacker)
	{
		// The cast reaches the concrete table fields, so the set passed in must really be an
		// ItemTables instance.
		ItemTables tables = (ItemTables)tableset;
		// Each call writes after the previous table's data in the shared packer. Moving a line
		// here without moving its partner in DoUnpackFull would make the reader fill the wrong
		// tables.
		TablePacker.PackFull(tables.achievement, bitpacker);
		TablePacker.PackFull(tables.achievementAward, bitpacker);
		TablePacker.PackFull(tables.beacon, bitpacker);
		TablePacker.PackFull(tables.bundle, bitpacker);
		TablePacker.PackFull(tables.bundleAward, bitpacker);
		TablePacker.PackFull(tables.bundleCategory, bitpacker);
		TablePacker.PackFull(tables.bundleCategoryMembership, bitpacker);
		TablePacker.PackFull(tables.bundleContent, bitpacker);
		TablePacker.PackFull(tables.bundleGuaranteedItemLevel, bitpacker);
		TablePacker.PackFull(tables.bundleItemLevelPool, bitpacker);
		TablePacker.PackFull(tables.bundleItemPool, bitpacker);
		TablePacker.PackFull(tables.bundleItemPoolAmount, bitpacker);
		TablePacker.PackFull(tables.bundleRatingContent, bitpacker);
		TablePacker.PackFull(tables.bundleRequirement, bitpacker);
		TablePacker.PackFull(tables.bundleRequirementUpgrade, bitpacker);
		TablePacker.PackFull(tables.bundleSubscriptionStatusContent, bitpacker);
		TablePacker.PackFull(tables.bundleUnit, bitpacker);
		TablePacker.PackFull(tables.bundleUnitContent, bitpacker);
		TablePacker.PackFull(tables.bundleUpgrade, bitpacker);
		TablePacker.PackFull(tables.category, bitpacker);
		TablePacker.PackFull(tables.categoryMembership, bitpacker);
		TablePacker.PackFull(tables.clothes, bitpacker);
		TablePacker.PackFull(tables.clothesDisplayStats, bitpacker);
		TablePacker.PackFull(tables.defaultItemSet, bitpacker);
		// displayNameRU sorts after defaultItemSet and before equipRequirement. DoUnpackFull must
		// keep it at this same position.
		TablePacker.PackFull(tables.displayNameRU, bitpacker);
		TablePacker.PackFull(tables.equipRequirement, bitpacker);
		TablePacker.PackFull(tables.extract, bitpacker);
		TablePacker.PackFull(tables.extractor, bitpacker);
		TablePacker.PackFull(tables.grenade, bitpacker);
		TablePacker.PackFull(tables.item, bitpacker);
		TablePacker.PackFull(tables.killReward, bitpacker);
		TablePacker.PackFull(tables.league, bitpacker);
		TablePacker.PackFull(tables.leagueAward, bitpacker);
		TablePacker.PackFull(tables.mine, bitpacker);
		TablePacker.PackFull(tables.price, bitpacker);
		TablePacker.PackFull(tables.priceContent, bitpacker);
		TablePacker.PackFull(tables.productGoogle, bitpacker);
		TablePacker.PackFull(tables.productVk, bitpacker);
		TablePacker.PackFull(tables.repairItem, bitpacker);
		TablePacker.PackFull(tables.subscriptionStatus, bitpacker);
		TablePacker.PackFull(tables.subscriptionStatusAwardMultiplier, bitpacker);
		TablePacker.PackFull(tables.upgrade, bitpacker);
		TablePacker.PackFull(tables.weapon, bitpacker);
		TablePacker.PackFull(tables.weaponDisplayStats, bitpacker);
		TablePacker.PackFull(tables.weaponModifier, bitpacker);
		// weaponModifierFit is written last. Any new table that sorts after it goes below this
		// line and at the matching spot in DoUnpackFull.
		TablePacker.PackFull(tables.weaponModifierFit, bitpacker);
	}

	/// <summary>
	/// Reads a full table set from the packer into the existing table objects of the given set, so
	/// those tables must already exist before this is called.
	/// </summary>
	public static void DoUnpackFull(TableSet<ItemTables> tableset, BitPacker bitpacker)
	{
		// Same cast as in DoPackFull. The tables are filled in place rather than replaced.
		ItemTables tables = (ItemTables)tableset;
		// Reads tables in exactly the order DoPackFull wrote them, starting with achievement. The
		// packer must be positioned at the data DoPackFull produced.
		TablePacker.UnpackFull(tables.achievement, bitpacker);
		TablePacker.UnpackFull(tables.achievementAward, bitpacker);
		TablePacker.UnpackFull(tables.beacon, bitpacker);
		TablePacker.UnpackFull(tables.bundle, bitpacker);
		TablePacker.UnpackFull(tables.bundleAward, bitpacker);
		TablePacker.UnpackFull(tables.bundleCategory, bitpacker);
		TablePacker.UnpackFull(tables.bundleCategoryMembership, bitpacker);
		TablePacker.UnpackFull(tables.bundleContent, bitpacker);
		TablePacker.UnpackFull(tables.bundleGuaranteedItemLevel, bitpacker);
		TablePacker.UnpackFull(tables.bundleItemLevelPool, bitpacker);
		TablePacker.UnpackFull(tables.bundleItemPool, bitpacker);
		TablePacker.UnpackFull(tables.bundleItemPoolAmount, bitpacker);
		TablePacker.UnpackFull(tables.bundleRatingContent, bitpacker);
		TablePacker.UnpackFull(tables.bundleRequirement, bitpacker);
		TablePacker.UnpackFull(tables.bundleRequirementUpgrade, bitpacker);
		TablePacker.UnpackFull(tables.bundleSubscriptionStatusContent, bitpacker);
		TablePacker.UnpackFull(tables.bundleUnit, bitpacker);
		TablePacker.UnpackFull(tables.bundleUnitContent, bitpacker);
		TablePacker.UnpackFull(tables.bundleUpgrade, bitpacker);
		TablePacker.UnpackFull(tables.category, bitpacker);
		TablePacker.UnpackFull(tables.categoryMembership, bitpacker);
		TablePacker.UnpackFull(tables.clothes, bitpacker);
		TablePacker.UnpackFull(tables.clothesDisplayStats, bitpacker);
		TablePacker.UnpackFull(tables.defaultItemSet, bitpacker);
		// Kept at the same position as its pack call between defaultItemSet and equipRequirement.
		// Otherwise the data meant for one table would be read into its neighbour.
		TablePacker.UnpackFull(tables.displayNameRU, bitpacker);
		TablePacker.UnpackFull(tables.equipRequirement, bitpacker);
		TablePacker.UnpackFull(tables.extract, bitpacker);
		TablePacker.UnpackFull(tables.extractor, bitpacker);
		TablePacker.UnpackFull(tables.grenade, bitpacker);
		TablePacker.UnpackFull(tables.item, bitpacker);
		TablePacker.UnpackFull(tables.killReward, bitpacker);
		TablePacker.UnpackFull(tables.league, bitpacker);
		TablePacker.UnpackFull(tables.leagueAward, bitpacker);
		TablePacker.UnpackFull(tables.mine, bitpacker);
		TablePacker.UnpackFull(tables.price, bitpacker);
		TablePacker.UnpackFull(tables.priceContent, bitpacker);
		TablePacker.UnpackFull(tables.productGoogle, bitpacker);
		TablePacker.UnpackFull(tables.productVk, bitpacker);
		TablePacker.UnpackFull(tables.repairItem, bitpacker);
		TablePacker.UnpackFull(tables.subscriptionStatus, bitpacker);
		TablePacker.UnpackFull(tables.subscriptionStatusAwardMultiplier, bitpacker);
		TablePacker.UnpackFull(tables.upgrade, bitpacker);
		TablePacker.UnpackFull(tables.weapon, bitpacker);
		TablePacker.UnpackFull(tables.weaponDisplayStats, bitpacker);
		TablePacker.UnpackFull(tables.weaponModifier, bitpacker);
		// weaponModifierFit is read last, after which the packer sits just past the full item
		// data.
		TablePacker.UnpackFull(tables.weaponModifierFit, bitpacker);
	}
}
