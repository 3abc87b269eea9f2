/*
 * Packs each user-data component field by field into a BitPacker with fixed widths, reads the
 * fields back, and compares two values. Each DoCUnpack reads in exactly the order and with the
 * widths its DoCPack writes, and changing one without the other misaligns every later field.
 * DoCompare leaves out every DateTime field packed here: ActiveExtractor.endTime,
 * CurrentSubscriptionStatus.expireTime and Possession.expireTime. Values that differ only in those
 * fields compare equal.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCPack(
		ref Common.Account a,
		BitPacker p
	) {
		// The second argument to PackString differs per field (2048 here, 512 for login), and
		// DoCUnpack passes back the same number for each field.
		p.PackString(a.avatarUrl, 2048);
		p.PackString(a.login, 512);
		// sessionNum takes all 32 bits, so the width does not restrict which int values can be
		// written.
		p.PackSInt32(a.sessionNum, 32);
	}

	public static void DoCUnpack(
		ref Common.Account a,
		BitPacker p
	) {
		a.avatarUrl = p.UnpackString(2048);
		a.login = p.UnpackString(512);
		a.sessionNum = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Account a,
		ref Common.Account b
	) {
		// This compares login before avatarUrl, unlike the pack order; only the order in which the
		// && chain stops early differs.
		return a.login == b.login
			&& a.avatarUrl == b.avatarUrl
			&& a.sessionNum == b.sessionNum;
	}

	public static void DoCPack(
		ref Common.ActiveExtractor a,
		BitPacker p
	) {
		// IDs such as account and extract are written as full 64-bit unsigned values here, not
		// with the ID routines the column patcher uses.
		p.PackUInt64(a.account, 64);
		p.PackDateTime(a.endTime, 64);
		p.PackUInt64(a.extract, 64);
		p.PackSInt32(a.slot, 32);
	}

	public static void DoCUnpack(
		ref Common.ActiveExtractor a,
		BitPacker p
	) {
		a.account = p.UnpackUInt64(64);
		a.endTime = p.UnpackDateTime(64);
		a.extract = p.UnpackUInt64(64);
		a.slot = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.ActiveExtractor a,
		ref Common.ActiveExtractor b
	) {
		// endTime is not compared, so two extractors that differ only in end time count as equal.
		return a.account == b.account
			&& a.extract == b.extract
			&& a.slot == b.slot;
	}

	public static void DoCPack(
		ref Common.CurrentSubscriptionStatus a,
		BitPacker p
	) {
		p.PackDateTime(a.expireTime, 64);
		p.PackUInt64(a.status, 64);
	}

	public static void DoCUnpack(
		ref Common.CurrentSubscriptionStatus a,
		BitPacker p
	) {
		a.expireTime = p.UnpackDateTime(64);
		a.status = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.CurrentSubscriptionStatus a,
		ref Common.CurrentSubscriptionStatus b
	) {
		// Only status decides equality; expireTime is ignored.
		return a.status == b.status;
	}

	public static void DoCPack(
		ref Common.Equipped a,
		BitPacker p
	) {
		p.PackUInt64(a.loadout, 64);
		p.PackUInt64(a.possession, 64);
		// slot gets 9 bits, which hold 512 distinct values, 0 through 511, so the slot's uint
		// value has to stay within that range.
		p.PackUInt32((uint)a.slot, 9);
	}

	public static void DoCUnpack(
		ref Common.Equipped a,
		BitPacker p
	) {
		a.loadout = p.UnpackUInt64(64);
		a.possession = p.UnpackUInt64(64);
		a.slot = (Common.EquipmentSlot)p.UnpackUInt32(9);
	}

	public static bool DoCompare(
		ref Common.Equipped a,
		ref Common.Equipped b
	) {
		return a.loadout == b.loadout
			&& a.possession == b.possession
			&& a.slot == b.slot;
	}

	public static void DoCPack(
		ref Common.FittedWeaponModifier a,
		BitPacker p
	) {
		p.PackUInt64(a.loadout, 64);
		p.PackUInt64(a.modifierPossession, 64);
		p.PackUInt64(a.weaponPossession, 64);
	}

	public static void DoCUnpack(
		ref Common.FittedWeaponModifier a,
		BitPacker p
	) {
		a.loadout = p.UnpackUInt64(64);
		a.modifierPossession = p.UnpackUInt64(64);
		a.weaponPossession = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.FittedWeaponModifier a,
		ref Common.FittedWeaponModifier b
	) {
		return a.loadout == b.loadout
			&& a.weaponPossession == b.weaponPossession
			&& a.modifierPossession == b.modifierPossession;
	}

	public static void DoCPack(
		ref Common.GrantedAchievement a,
		BitPacker p
	) {
		p.PackUInt64(a.account, 64);
		p.PackUInt64(a.achievement, 64);
		// The widths 1, 8 and 23 sum to 32, the size of a float, and DoCUnpack must pass the same
		// three numbers.
		p.PackSingle(a.amount, 1, 8, 23);
	}

	public static void DoCUnpack(
		ref Common.GrantedAchievement a,
		BitPacker p
	) {
		a.account = p.UnpackUInt64(64);
		a.achievement = p.UnpackUInt64(64);
		a.amount = p.UnpackSingle(1, 8, 23);
	}

	public static bool DoCompare(
		ref Common.GrantedAchievement a,
		ref Common.GrantedAchievement b
	) {
		// amount uses float equality, so a NaN amount never equals itself, and 0.0 equals -0.0.
		return a.achievement == b.achievement
			&& a.account == b.account
			&& a.amount == b.amount;
	}

	public static void DoCPack(
		ref Common.Loadout a,
		BitPacker p
	) {
		p.PackUInt64(a.account, 64);
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.Loadout a,
		BitPacker p
	) {
		a.account = p.UnpackUInt64(64);
		a.name = p.UnpackString(256);
	}

	public static bool DoCompare(
		ref Common.Loadout a,
		ref Common.Loadout b
	) {
		return a.account == b.account
			&& a.name == b.name;
	}

	public static void DoCPack(
		ref Common.Possession a,
		BitPacker p
	) {
		p.PackUInt64(a.account, 64);
		p.PackSInt32(a.amount, 32);
		p.PackDateTime(a.expireTime, 64);
		p.PackUInt64(a.item, 64);
		// lease gets a single bit, so its uint value must be 0 or 1.
		p.PackUInt32((uint)a.lease, 1);
	}

	public static void DoCUnpack(
		ref Common.Possession a,
		BitPacker p
	) {
		a.account = p.UnpackUInt64(64);
		a.amount = p.UnpackSInt32(32);
		a.expireTime = p.UnpackDateTime(64);
		a.item = p.UnpackUInt64(64);
		a.lease = (Common.LeaseKind)p.UnpackUInt32(1);
	}

	public static bool DoCompare(
		ref Common.Possession a,
		ref Common.Possession b
	) {
		// expireTime is left out, so possessions that differ only in expiry compare equal.
		return a.account == b.account
			&& a.item == b.item
			&& a.amount == b.amount
			&& a.lease == b.lease;
	}

	public static void DoCPack(
		ref Common.PossessionHealth a,
		BitPacker p
	) {
		// health is written in 8 bits, far fewer than its int type holds, so only values the
		// packer can store in 8 bits come back unchanged.
		p.PackSInt32(a.health, 8);
	}

	public static void DoCUnpack(
		ref Common.PossessionHealth a,
		BitPacker p
	) {
		a.health = p.UnpackSInt32(8);
	}

	public static bool DoCompare(
		ref Common.PossessionHealth a,
		ref Common.PossessionHealth b
	) {
		return a.health == b.health;
	}

	public static void DoCPack(
		ref Common.PossessionUpgrade a,
		BitPacker p
	) {
		// level keeps all 32 bits, unlike health.
		p.PackSInt32(a.level, 32);
	}

	public static void DoCUnpack(
		ref Common.PossessionUpgrade a,
		BitPacker p
	) {
		a.level = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.PossessionUpgrade a,
		ref Common.PossessionUpgrade b
	) {
		return a.level == b.level;
	}

	public static void DoCPack(
		ref Common.Rating a,
		BitPacker p
	) {
		p.PackUInt64(a.league, 64);
		p.PackSInt32(a.score, 32);
	}

	public static void DoCUnpack(
		ref Common.Rating a,
		BitPacker p
	) {
		a.league = p.UnpackUInt64(64);
		a.score = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.Rating a,
		ref Common.Rating b
	) {
		// score is checked before league, and both must match.
		return a.score == b.score
			&& a.league == b.league;
	}
}
