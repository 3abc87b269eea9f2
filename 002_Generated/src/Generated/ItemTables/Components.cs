/*
 * Turns each item-table component into bits and back, and tests two values of one component type
 * for equality. Every component type has three overloads. DoCPack writes the fields to the
 * BitPacker, DoCUnpack reads them back into the caller's variable through the ref parameter, and
 * DoCompare checks the fields one by one. The stream carries no field names or type tags, so a
 * pack and unpack pair must visit the same fields in the same order with the same width arguments.
 * In every pair here the fields are ordered alphabetically by name, so a new field goes at its
 * sorted position on both sides.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// The single string field uses the width argument 512, and DoCUnpack passes the same 512. The
	/// two must change together or the stream formats stop agreeing.
	/// </summary>
	public static void DoCPack(
		ref Common.Achievement a,
		BitPacker p
	) {
		p.PackString(a.name, 512);
	}

	public static void DoCUnpack(
		ref Common.Achievement a,
		BitPacker p
	) {
		a.name = p.UnpackString(512);
	}

	/// <summary>
	/// For strings, == compares contents rather than references, and two null names count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Achievement a,
		ref Common.Achievement b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// The award is written at its full 64 bits, so any ulong value comes back unchanged.
	/// </summary>
	public static void DoCPack(
		ref Common.AchievementAward a,
		BitPacker p
	) {
		p.PackUInt64(a.award, 64);
	}

	public static void DoCUnpack(
		ref Common.AchievementAward a,
		BitPacker p
	) {
		a.award = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.AchievementAward a,
		ref Common.AchievementAward b
	) {
		return a.award == b.award;
	}

	/// <summary>
	/// Beacon packs no fields. Pack writes nothing and unpack reads nothing, so it adds zero bits
	/// to the stream.
	/// </summary>
	public static void DoCPack(
		ref Common.Beacon a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref Common.Beacon a,
		BitPacker p
	) {
	}

	/// <summary>
	/// With no fields to check, any two Beacon values are equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Beacon a,
		ref Common.Beacon b
	) {
		return true;
	}

	/// <summary>
	/// Bundle, BundleCategory, Category and SubscriptionStatus all pack one name string with width
	/// 256, so their encoded forms have the same shape.
	/// </summary>
	public static void DoCPack(
		ref Common.Bundle a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.Bundle a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
	}

	public static bool DoCompare(
		ref Common.Bundle a,
		ref Common.Bundle b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// BundleAward is empty like Beacon, so it writes nothing and reads nothing.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleAward a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref Common.BundleAward a,
		BitPacker p
	) {
	}

	/// <summary>
	/// Any two BundleAward values compare equal, because there is no field to tell them apart.
	/// </summary>
	public static bool DoCompare(
		ref Common.BundleAward a,
		ref Common.BundleAward b
	) {
		return true;
	}

	public static void DoCPack(
		ref Common.BundleCategory a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.BundleCategory a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
	}

	public static bool DoCompare(
		ref Common.BundleCategory a,
		ref Common.BundleCategory b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// The bundle id goes before the category id, 128 bits in all, and the unpack side reads them
	/// in the same order.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleCategoryMembership a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
		p.PackUInt64(a.category, 64);
	}

	public static void DoCUnpack(
		ref Common.BundleCategoryMembership a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
		a.category = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.BundleCategoryMembership a,
		ref Common.BundleCategoryMembership b
	) {
		return a.bundle == b.bundle
			&& a.category == b.category;
	}

	/// <summary>
	/// Layout is amount, bundle, item, leaseDuration, which is 32 + 64 + 64 + 32 = 192 bits. Both
	/// int fields are signed 32-bit, so negative values also come back unchanged.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleContent a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.bundle, 64);
		p.PackUInt64(a.item, 64);
		p.PackSInt32(a.leaseDuration, 32);
	}

	/// <summary>
	/// Reads must follow the pack order exactly. If amount and bundle swapped places, the 32-bit
	/// read would take the first half of a 64-bit field, and every later field would shift.
	/// </summary>
	public static void DoCUnpack(
		ref Common.BundleContent a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.bundle = p.UnpackUInt64(64);
		a.item = p.UnpackUInt64(64);
		a.leaseDuration = p.UnpackSInt32(32);
	}

	/// <summary>
	/// The checks run in a different order from the pack order. That does not change the result; it
	/// only decides which mismatch stops the &amp;&amp; chain first.
	/// </summary>
	public static bool DoCompare(
		ref Common.BundleContent a,
		ref Common.BundleContent b
	) {
		return a.bundle == b.bundle
			&& a.item == b.item
			&& a.amount == b.amount
			&& a.leaseDuration == b.leaseDuration;
	}

	/// <summary>
	/// BundleItemLevelPool uses this same layout of amount, bundle and level (128 bits), so nothing
	/// in the bits themselves tells one type from the other.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleGuaranteedItemLevel a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.bundle, 64);
		p.PackSInt32(a.level, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleGuaranteedItemLevel a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.bundle = p.UnpackUInt64(64);
		a.level = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleGuaranteedItemLevel a,
		ref Common.BundleGuaranteedItemLevel b
	) {
		return a.bundle == b.bundle
			&& a.level == b.level
			&& a.amount == b.amount;
	}

	public static void DoCPack(
		ref Common.BundleItemLevelPool a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.bundle, 64);
		p.PackSInt32(a.level, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleItemLevelPool a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.bundle = p.UnpackUInt64(64);
		a.level = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleItemLevelPool a,
		ref Common.BundleItemLevelPool b
	) {
		return a.bundle == b.bundle
			&& a.level == b.level
			&& a.amount == b.amount;
	}

	/// <summary>
	/// The string comes last, after 96 bits of fixed-width fields. Its width argument of 512 must
	/// match the one in DoCUnpack.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleItemPool a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.bundle, 64);
		p.PackString(a.itemName, 512);
	}

	public static void DoCUnpack(
		ref Common.BundleItemPool a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.bundle = p.UnpackUInt64(64);
		a.itemName = p.UnpackString(512);
	}

	public static bool DoCompare(
		ref Common.BundleItemPool a,
		ref Common.BundleItemPool b
	) {
		return a.bundle == b.bundle
			&& a.itemName == b.itemName
			&& a.amount == b.amount;
	}

	/// <summary>
	/// The only field is a signed 32-bit amount.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleItemPoolAmount a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleItemPoolAmount a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleItemPoolAmount a,
		ref Common.BundleItemPoolAmount b
	) {
		return a.amount == b.amount;
	}

	/// <summary>
	/// 64-bit bundle then signed 32-bit rating, 96 bits in total.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleRatingContent a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
		p.PackSInt32(a.rating, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleRatingContent a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
		a.rating = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleRatingContent a,
		ref Common.BundleRatingContent b
	) {
		return a.bundle == b.bundle
			&& a.rating == b.rating;
	}

	/// <summary>
	/// The enum is cast to uint and packed into 2 bits, so only values 0 to 3 fit. Total size is 32
	/// + 64 + 2 + 64 = 162 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleRequirement a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.bundle, 64);
		p.PackUInt32((uint)a.comparisonOperator, 2);
		p.PackUInt64(a.item, 64);
	}

	public static void DoCUnpack(
		ref Common.BundleRequirement a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.bundle = p.UnpackUInt64(64);
		// The 2-bit value is cast straight back to the enum, with no range check here.
		a.comparisonOperator = (Common.BundleRequirementComparisonOperator)p.UnpackUInt32(2);
		a.item = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.BundleRequirement a,
		ref Common.BundleRequirement b
	) {
		return a.bundle == b.bundle
			&& a.item == b.item
			&& a.amount == b.amount
			&& a.comparisonOperator == b.comparisonOperator;
	}

	/// <summary>
	/// This uses the same 2-bit operator field as BundleRequirement, followed by a signed 32-bit
	/// level. The two types must keep the same width for the shared enum.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleRequirementUpgrade a,
		BitPacker p
	) {
		p.PackUInt32((uint)a.comparisonOperator, 2);
		p.PackSInt32(a.level, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleRequirementUpgrade a,
		BitPacker p
	) {
		a.comparisonOperator = (Common.BundleRequirementComparisonOperator)p.UnpackUInt32(2);
		a.level = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleRequirementUpgrade a,
		ref Common.BundleRequirementUpgrade b
	) {
		return a.level == b.level
			&& a.comparisonOperator == b.comparisonOperator;
	}

	/// <summary>
	/// The duration is a signed 32-bit value and the status a 64-bit id, in that order.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleSubscriptionStatusContent a,
		BitPacker p
	) {
		p.PackSInt32(a.duration, 32);
		p.PackUInt64(a.status, 64);
	}

	public static void DoCUnpack(
		ref Common.BundleSubscriptionStatusContent a,
		BitPacker p
	) {
		a.duration = p.UnpackSInt32(32);
		a.status = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.BundleSubscriptionStatusContent a,
		ref Common.BundleSubscriptionStatusContent b
	) {
		return a.status == b.status
			&& a.duration == b.duration;
	}

	/// <summary>
	/// 64-bit bundle id then signed 32-bit minimumCount.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleUnit a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
		p.PackSInt32(a.minimumCount, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleUnit a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
		a.minimumCount = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleUnit a,
		ref Common.BundleUnit b
	) {
		return a.bundle == b.bundle
			&& a.minimumCount == b.minimumCount;
	}

	/// <summary>
	/// Two 64-bit ids sort before value, so value goes last; 160 bits in all.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleUnitContent a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
		p.PackUInt64(a.bundleUnit, 64);
		p.PackSInt32(a.value, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleUnitContent a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
		a.bundleUnit = p.UnpackUInt64(64);
		a.value = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleUnitContent a,
		ref Common.BundleUnitContent b
	) {
		return a.bundleUnit == b.bundleUnit
			&& a.bundle == b.bundle
			&& a.value == b.value;
	}

	/// <summary>
	/// The bundle and item ids come first, then a signed 32-bit level.
	/// </summary>
	public static void DoCPack(
		ref Common.BundleUpgrade a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
		p.PackUInt64(a.item, 64);
		p.PackSInt32(a.level, 32);
	}

	public static void DoCUnpack(
		ref Common.BundleUpgrade a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
		a.item = p.UnpackUInt64(64);
		a.level = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.BundleUpgrade a,
		ref Common.BundleUpgrade b
	) {
		return a.bundle == b.bundle
			&& a.item == b.item
			&& a.level == b.level;
	}

	public static void DoCPack(
		ref Common.Category a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.Category a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
	}

	public static bool DoCompare(
		ref Common.Category a,
		ref Common.Category b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// The category id is packed before the item id, because the fields sort that way by name.
	/// DoCompare checks item first, which does not affect the result.
	/// </summary>
	public static void DoCPack(
		ref Common.CategoryMembership a,
		BitPacker p
	) {
		p.PackUInt64(a.category, 64);
		p.PackUInt64(a.item, 64);
	}

	public static void DoCUnpack(
		ref Common.CategoryMembership a,
		BitPacker p
	) {
		a.category = p.UnpackUInt64(64);
		a.item = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.CategoryMembership a,
		ref Common.CategoryMembership b
	) {
		return a.item == b.item
			&& a.category == b.category;
	}

	/// <summary>
	/// Clothes has no packed fields and adds zero bits.
	/// </summary>
	public static void DoCPack(
		ref Common.Clothes a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref Common.Clothes a,
		BitPacker p
	) {
	}

	/// <summary>
	/// Any two Clothes values are equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Clothes a,
		ref Common.Clothes b
	) {
		return true;
	}

	/// <summary>
	/// Each float is passed the split 1, 8, 23, which matches the sign, exponent and mantissa
	/// widths of a 32-bit IEEE 754 float. Six of them take 6 × 32 = 192 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.ClothesDisplayStats a,
		BitPacker p
	) {
		p.PackSingle(a.characteristic1, 1, 8, 23);
		p.PackSingle(a.characteristic2, 1, 8, 23);
		p.PackSingle(a.characteristic3, 1, 8, 23);
		p.PackSingle(a.characteristic4, 1, 8, 23);
		p.PackSingle(a.characteristic5, 1, 8, 23);
		p.PackSingle(a.characteristic6, 1, 8, 23);
	}

	public static void DoCUnpack(
		ref Common.ClothesDisplayStats a,
		BitPacker p
	) {
		a.characteristic1 = p.UnpackSingle(1, 8, 23);
		a.characteristic2 = p.UnpackSingle(1, 8, 23);
		a.characteristic3 = p.UnpackSingle(1, 8, 23);
		a.characteristic4 = p.UnpackSingle(1, 8, 23);
		a.characteristic5 = p.UnpackSingle(1, 8, 23);
		a.characteristic6 = p.UnpackSingle(1, 8, 23);
	}

	/// <summary>
	/// Float == is exact. A NaN characteristic makes the whole comparison false even against
	/// itself, while 0.0 and -0.0 compare equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.ClothesDisplayStats a,
		ref Common.ClothesDisplayStats b
	) {
		return a.characteristic1 == b.characteristic1
			&& a.characteristic2 == b.characteristic2
			&& a.characteristic3 == b.characteristic3
			&& a.characteristic4 == b.characteristic4
			&& a.characteristic5 == b.characteristic5
			&& a.characteristic6 == b.characteristic6;
	}

	/// <summary>
	/// The bool is stored as a single bit, 1 for true and 0 for false, between the 32-bit amount
	/// and the 64-bit item id.
	/// </summary>
	public static void DoCPack(
		ref Common.DefaultItemSet a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackByte((byte)(a.equip ? 1 : 0), 1);
		p.PackUInt64(a.item, 64);
	}

	public static void DoCUnpack(
		ref Common.DefaultItemSet a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		// Any nonzero value reads as true, although pack only ever writes 0 or 1.
		a.equip = p.UnpackByte(1) != 0;
		a.item = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.DefaultItemSet a,
		ref Common.DefaultItemSet b
	) {
		return a.item == b.item
			&& a.amount == b.amount
			&& a.equip == b.equip;
	}

	/// <summary>
	/// DisplayName uses width 384, unlike the 256 or 512 of the other name strings, and the unpack
	/// side must match it.
	/// </summary>
	public static void DoCPack(
		ref Common.DisplayName a,
		BitPacker p
	) {
		p.PackString(a.name, 384);
	}

	public static void DoCUnpack(
		ref Common.DisplayName a,
		BitPacker p
	) {
		a.name = p.UnpackString(384);
	}

	public static bool DoCompare(
		ref Common.DisplayName a,
		ref Common.DisplayName b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// amount, item, requirement, 32 + 64 + 64 = 160 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.EquipRequirement a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.item, 64);
		p.PackUInt64(a.requirement, 64);
	}

	public static void DoCUnpack(
		ref Common.EquipRequirement a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.item = p.UnpackUInt64(64);
		a.requirement = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.EquipRequirement a,
		ref Common.EquipRequirement b
	) {
		return a.item == b.item
			&& a.requirement == b.requirement
			&& a.amount == b.amount;
	}

	/// <summary>
	/// A 64-bit bundle id followed by a signed 32-bit duration.
	/// </summary>
	public static void DoCPack(
		ref Common.Extract a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
		p.PackSInt32(a.duration, 32);
	}

	public static void DoCUnpack(
		ref Common.Extract a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
		a.duration = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Extract a,
		ref Common.Extract b
	) {
		return a.duration == b.duration
			&& a.bundle == b.bundle;
	}

	/// <summary>
	/// The slot is a full signed 32-bit int, not a narrow bit field like the enum slots elsewhere.
	/// </summary>
	public static void DoCPack(
		ref Common.Extractor a,
		BitPacker p
	) {
		p.PackSInt32(a.slot, 32);
	}

	public static void DoCUnpack(
		ref Common.Extractor a,
		BitPacker p
	) {
		a.slot = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Extractor a,
		ref Common.Extractor b
	) {
		return a.slot == b.slot;
	}

	/// <summary>
	/// A single float in the 1, 8, 23 layout.
	/// </summary>
	public static void DoCPack(
		ref Common.Grenade a,
		BitPacker p
	) {
		p.PackSingle(a.activationTime, 1, 8, 23);
	}

	public static void DoCUnpack(
		ref Common.Grenade a,
		BitPacker p
	) {
		a.activationTime = p.UnpackSingle(1, 8, 23);
	}

	public static bool DoCompare(
		ref Common.Grenade a,
		ref Common.Grenade b
	) {
		return a.activationTime == b.activationTime;
	}

	/// <summary>
	/// The name comes first, then the signed limit, then slotMask in 9 bits, so only EquipmentSlot
	/// values 0 to 511 fit. The Equip and Unequip messages use the same 9-bit width for this enum.
	/// </summary>
	public static void DoCPack(
		ref Common.Item a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
		p.PackSInt32(a.possessionLimit, 32);
		p.PackUInt32((uint)a.slotMask, 9);
	}

	public static void DoCUnpack(
		ref Common.Item a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
		a.possessionLimit = p.UnpackSInt32(32);
		a.slotMask = (Common.EquipmentSlot)p.UnpackUInt32(9);
	}

	public static bool DoCompare(
		ref Common.Item a,
		ref Common.Item b
	) {
		return a.name == b.name
			&& a.possessionLimit == b.possessionLimit
			&& a.slotMask == b.slotMask;
	}

	/// <summary>
	/// A signed 32-bit limit followed by a float multiplier, 64 bits in all.
	/// </summary>
	public static void DoCPack(
		ref Common.KillReward a,
		BitPacker p
	) {
		p.PackSInt32(a.rewardLimit, 32);
		p.PackSingle(a.rewardMultiplier, 1, 8, 23);
	}

	public static void DoCUnpack(
		ref Common.KillReward a,
		BitPacker p
	) {
		a.rewardLimit = p.UnpackSInt32(32);
		a.rewardMultiplier = p.UnpackSingle(1, 8, 23);
	}

	/// <summary>
	/// The multiplier check uses exact float equality, with the NaN and negative-zero behaviour
	/// described for ClothesDisplayStats.
	/// </summary>
	public static bool DoCompare(
		ref Common.KillReward a,
		ref Common.KillReward b
	) {
		return a.rewardLimit == b.rewardLimit
			&& a.rewardMultiplier == b.rewardMultiplier;
	}

	/// <summary>
	/// Two signed 32-bit ratings, decrease before increase.
	/// </summary>
	public static void DoCPack(
		ref Common.League a,
		BitPacker p
	) {
		p.PackSInt32(a.decreaseRating, 32);
		p.PackSInt32(a.increaseRating, 32);
	}

	public static void DoCUnpack(
		ref Common.League a,
		BitPacker p
	) {
		a.decreaseRating = p.UnpackSInt32(32);
		a.increaseRating = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.League a,
		ref Common.League b
	) {
		return a.decreaseRating == b.decreaseRating
			&& a.increaseRating == b.increaseRating;
	}

	/// <summary>
	/// The only field is a 64-bit extract id.
	/// </summary>
	public static void DoCPack(
		ref Common.LeagueAward a,
		BitPacker p
	) {
		p.PackUInt64(a.extract, 64);
	}

	public static void DoCUnpack(
		ref Common.LeagueAward a,
		BitPacker p
	) {
		a.extract = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.LeagueAward a,
		ref Common.LeagueAward b
	) {
		return a.extract == b.extract;
	}

	/// <summary>
	/// Two floats, activationTime before detectionRange, 64 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.Mine a,
		BitPacker p
	) {
		p.PackSingle(a.activationTime, 1, 8, 23);
		p.PackSingle(a.detectionRange, 1, 8, 23);
	}

	public static void DoCUnpack(
		ref Common.Mine a,
		BitPacker p
	) {
		a.activationTime = p.UnpackSingle(1, 8, 23);
		a.detectionRange = p.UnpackSingle(1, 8, 23);
	}

	public static bool DoCompare(
		ref Common.Mine a,
		ref Common.Mine b
	) {
		return a.detectionRange == b.detectionRange
			&& a.activationTime == b.activationTime;
	}

	public static void DoCPack(
		ref Common.Price a,
		BitPacker p
	) {
		p.PackUInt64(a.bundle, 64);
	}

	public static void DoCUnpack(
		ref Common.Price a,
		BitPacker p
	) {
		a.bundle = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Price a,
		ref Common.Price b
	) {
		return a.bundle == b.bundle;
	}

	/// <summary>
	/// Layout is amount, currency, price, 160 bits. The 64-bit price field here is an id, separate
	/// from the Price component's own bundle field.
	/// </summary>
	public static void DoCPack(
		ref Common.PriceContent a,
		BitPacker p
	) {
		p.PackSInt32(a.amount, 32);
		p.PackUInt64(a.currency, 64);
		p.PackUInt64(a.price, 64);
	}

	public static void DoCUnpack(
		ref Common.PriceContent a,
		BitPacker p
	) {
		a.amount = p.UnpackSInt32(32);
		a.currency = p.UnpackUInt64(64);
		a.price = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.PriceContent a,
		ref Common.PriceContent b
	) {
		return a.price == b.price
			&& a.currency == b.currency
			&& a.amount == b.amount;
	}

	/// <summary>
	/// ProductGoogle has no fields. It packs to nothing, and any two values compare equal.
	/// </summary>
	public static void DoCPack(
		ref Common.ProductGoogle a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref Common.ProductGoogle a,
		BitPacker p
	) {
	}

	public static bool DoCompare(
		ref Common.ProductGoogle a,
		ref Common.ProductGoogle b
	) {
		return true;
	}

	/// <summary>
	/// The name string with width 512 comes before a signed 32-bit price.
	/// </summary>
	public static void DoCPack(
		ref Common.ProductVk a,
		BitPacker p
	) {
		p.PackString(a.name, 512);
		p.PackSInt32(a.price, 32);
	}

	public static void DoCUnpack(
		ref Common.ProductVk a,
		BitPacker p
	) {
		a.name = p.UnpackString(512);
		a.price = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.ProductVk a,
		ref Common.ProductVk b
	) {
		return a.name == b.name
			&& a.price == b.price;
	}

	/// <summary>
	/// Three signed 32-bit ints in name order, 96 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.RepairItem a,
		BitPacker p
	) {
		p.PackSInt32(a.costLimit, 32);
		p.PackSInt32(a.fragility, 32);
		p.PackSInt32(a.repairCost, 32);
	}

	public static void DoCUnpack(
		ref Common.RepairItem a,
		BitPacker p
	) {
		a.costLimit = p.UnpackSInt32(32);
		a.fragility = p.UnpackSInt32(32);
		a.repairCost = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.RepairItem a,
		ref Common.RepairItem b
	) {
		return a.repairCost == b.repairCost
			&& a.costLimit == b.costLimit
			&& a.fragility == b.fragility;
	}

	public static void DoCPack(
		ref Common.SubscriptionStatus a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.SubscriptionStatus a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
	}

	public static bool DoCompare(
		ref Common.SubscriptionStatus a,
		ref Common.SubscriptionStatus b
	) {
		return a.name == b.name;
	}

	/// <summary>
	/// A float sits between two 64-bit ids, 64 + 32 + 64 = 160 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.SubscriptionStatusAwardMultiplier a,
		BitPacker p
	) {
		p.PackUInt64(a.item, 64);
		p.PackSingle(a.multiplier, 1, 8, 23);
		p.PackUInt64(a.status, 64);
	}

	public static void DoCUnpack(
		ref Common.SubscriptionStatusAwardMultiplier a,
		BitPacker p
	) {
		a.item = p.UnpackUInt64(64);
		a.multiplier = p.UnpackSingle(1, 8, 23);
		a.status = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.SubscriptionStatusAwardMultiplier a,
		ref Common.SubscriptionStatusAwardMultiplier b
	) {
		return a.status == b.status
			&& a.item == b.item
			&& a.multiplier == b.multiplier;
	}

	/// <summary>
	/// Upgrade carries no packed data, and every pair of Upgrade values compares equal.
	/// </summary>
	public static void DoCPack(
		ref Common.Upgrade a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref Common.Upgrade a,
		BitPacker p
	) {
	}

	public static bool DoCompare(
		ref Common.Upgrade a,
		ref Common.Upgrade b
	) {
		return true;
	}

	/// <summary>
	/// slotMask uses 4 bits, so only WeaponModifierSlot values 0 to 15 fit. WeaponModifier.slot
	/// uses the same enum at the same width.
	/// </summary>
	public static void DoCPack(
		ref Common.Weapon a,
		BitPacker p
	) {
		p.PackUInt32((uint)a.slotMask, 4);
	}

	public static void DoCUnpack(
		ref Common.Weapon a,
		BitPacker p
	) {
		a.slotMask = (Common.WeaponModifierSlot)p.UnpackUInt32(4);
	}

	public static bool DoCompare(
		ref Common.Weapon a,
		ref Common.Weapon b
	) {
		return a.slotMask == b.slotMask;
	}

	/// <summary>
	/// Six floats come first (192 bits), then level and the weapon id, 288 bits in total. The first
	/// six fields are laid out exactly like ClothesDisplayStats.
	/// </summary>
	public static void DoCPack(
		ref Common.WeaponDisplayStats a,
		BitPacker p
	) {
		p.PackSingle(a.characteristic1, 1, 8, 23);
		p.PackSingle(a.characteristic2, 1, 8, 23);
		p.PackSingle(a.characteristic3, 1, 8, 23);
		p.PackSingle(a.characteristic4, 1, 8, 23);
		p.PackSingle(a.characteristic5, 1, 8, 23);
		p.PackSingle(a.characteristic6, 1, 8, 23);
		p.PackSInt32(a.level, 32);
		p.PackUInt64(a.weapon, 64);
	}

	public static void DoCUnpack(
		ref Common.WeaponDisplayStats a,
		BitPacker p
	) {
		a.characteristic1 = p.UnpackSingle(1, 8, 23);
		a.characteristic2 = p.UnpackSingle(1, 8, 23);
		a.characteristic3 = p.UnpackSingle(1, 8, 23);
		a.characteristic4 = p.UnpackSingle(1, 8, 23);
		a.characteristic5 = p.UnpackSingle(1, 8, 23);
		a.characteristic6 = p.UnpackSingle(1, 8, 23);
		a.level = p.UnpackSInt32(32);
		a.weapon = p.UnpackUInt64(64);
	}

	/// <summary>
	/// The integer fields are checked before the floats, so a differing weapon or level ends the
	/// check before any float comparison.
	/// </summary>
	public static bool DoCompare(
		ref Common.WeaponDisplayStats a,
		ref Common.WeaponDisplayStats b
	) {
		return a.weapon == b.weapon
			&& a.level == b.level
			&& a.characteristic1 == b.characteristic1
			&& a.characteristic2 == b.characteristic2
			&& a.characteristic3 == b.characteristic3
			&& a.characteristic4 == b.characteristic4
			&& a.characteristic5 == b.characteristic5
			&& a.characteristic6 == b.characteristic6;
	}

	public static void DoCPack(
		ref Common.WeaponModifier a,
		BitPacker p
	) {
		// The same 4-bit WeaponModifierSlot field as Weapon.slotMask, so values above 15 do not
		// fit.
		p.PackUInt32((uint)a.slot, 4);
	}

	public static void DoCUnpack(
		ref Common.WeaponModifier a,
		BitPacker p
	) {
		a.slot = (Common.WeaponModifierSlot)p.UnpackUInt32(4);
	}

	public static bool DoCompare(
		ref Common.WeaponModifier a,
		ref Common.WeaponModifier b
	) {
		return a.slot == b.slot;
	}

	/// <summary>
	/// The modifier id goes before the weapon id, 128 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.WeaponModifierFit a,
		BitPacker p
	) {
		p.PackUInt64(a.modifier, 64);
		p.PackUInt64(a.weapon, 64);
	}

	public static void DoCUnpack(
		ref Common.WeaponModifierFit a,
		BitPacker p
	) {
		a.modifier = p.UnpackUInt64(64);
		a.weapon = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.WeaponModifierFit a,
		ref Common.WeaponModifierFit b
	) {
		return a.weapon == b.weapon
			&& a.modifier == b.modifier;
	}
}
