/*
 * Moves single columns of user-data rows through a ColumnPatcher, with one Diff and one Apply
 * method per field of each row type. Diff packs the value from table2 row i2, and Apply unpacks it
 * back into table2 row i2, so the pairs must run in the same order on both sides. When i1 is -1
 * there is no baseline row and the value is packed alone. Otherwise table1 row i1 supplies a
 * baseline to both Pack and Unpack. String and DateTime columns never read table1 or i1.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffAccountavatarUrl(
		ColumnPatcher cp,
		Table<Common.Account> table1,
		int i1,
		Table<Common.Account> table2,
		int i2
	)
	{
		// Only the new row's URL is passed, so the encoding cannot depend on table1. New rows and
		// existing rows go out the same way.
		cp.PackString(table2.data[i2].avatarUrl);
	}

	public static void DoCApplyAccountavatarUrl(
		ColumnPatcher cp,
		Table<Common.Account> table1,
		int i1,
		Table<Common.Account> table2,
		int i2
	)
	{
		// Reads one string with no baseline and overwrites whatever table2 row i2 held for this
		// field.
		table2.data[i2].avatarUrl = cp.UnpackString();
	}

	public static void DoCDiffAccountlogin(
		ColumnPatcher cp,
		Table<Common.Account> table1,
		int i1,
		Table<Common.Account> table2,
		int i2
	)
	{
		// login takes the same baseline-free path. Since no old value reaches the packer, an
		// unchanged login costs the same as a changed one.
		cp.PackString(table2.data[i2].login);
	}

	public static void DoCApplyAccountlogin(
		ColumnPatcher cp,
		Table<Common.Account> table1,
		int i1,
		Table<Common.Account> table2,
		int i2
	)
	{
		// This must run at the same point in the apply sequence as DoCDiffAccountlogin did in the
		// diff sequence, or the string it reads belongs to another column.
		table2.data[i2].login = cp.UnpackString();
	}

	public static void DoCDiffAccountsessionNum(
		ColumnPatcher cp,
		Table<Common.Account> table1,
		int i1,
		Table<Common.Account> table2,
		int i2
	)
	{
		// An i1 of -1 marks a row with no counterpart in table1. There is no old sessionNum to
		// pass, and table1 must not be indexed.
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].sessionNum);
			return;
		}
		// With a baseline, both the old and new values go to the packer. For example, a sessionNum
		// going from 4 to 5 calls PackSInt32(4, 5).
		cp.PackSInt32(table1.data[i1].sessionNum, table2.data[i2].sessionNum);
	}

	public static void DoCApplyAccountsessionNum(
		ColumnPatcher cp,
		Table<Common.Account> table1,
		int i1,
		Table<Common.Account> table2,
		int i2
	)
	{
		// Apply must take the same branch the diff took. If the sender had i1 == -1 and the
		// receiver does not, the baseline overload reads data written by the one-argument form.
		if (i1 == -1)
		{
			table2.data[i2].sessionNum = cp.UnpackSInt32();
			return;
		}
		// The result can depend on the receiver's table1.data[i1].sessionNum (4 in the example
		// above). That row has to hold the value the sender used as its baseline.
		table2.data[i2].sessionNum = cp.UnpackSInt32(table1.data[i1].sessionNum);
	}

	public static void DoCDiffActiveExtractoraccount(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		// account is an ID column, so it goes through PackID rather than an integer packer. The
		// same -1 rule applies to rows missing from table1.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].account);
			return;
		}
		cp.PackID(table1.data[i1].account, table2.data[i2].account);
	}

	public static void DoCApplyActiveExtractoraccount(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// This writes straight into table2.data, so table2 must already have a row at i2
			// before apply runs; no row is added here.
			table2.data[i2].account = cp.UnpackID();
			return;
		}
		table2.data[i2].account = cp.UnpackID(table1.data[i1].account);
	}

	public static void DoCDiffActiveExtractorendTime(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		// endTime is a DateTime column and skips the i1 check entirely, so table1 is not read even
		// when a baseline row exists.
		cp.PackDateTime(table2.data[i2].endTime);
	}

	public static void DoCApplyActiveExtractorendTime(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		// Reads the DateTime unconditionally, matching the unconditional pack in the diff above.
		table2.data[i2].endTime = cp.UnpackDateTime();
	}

	public static void DoCDiffActiveExtractorextract(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		// extract has the same shape as account: an ID, with table1's extract as the baseline only
		// when the row existed there.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].extract);
			return;
		}
		cp.PackID(table1.data[i1].extract, table2.data[i2].extract);
	}

	public static void DoCApplyActiveExtractorextract(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].extract = cp.UnpackID();
			return;
		}
		// The baseline is the receiver's table1 extract at i1, which must match the sender's.
		table2.data[i2].extract = cp.UnpackID(table1.data[i1].extract);
	}

	public static void DoCDiffActiveExtractorslot(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		// This slot is a plain int and uses PackSInt32, unlike Equipped.slot, which is an enum
		// sent as UInt32.
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].slot);
			return;
		}
		cp.PackSInt32(table1.data[i1].slot, table2.data[i2].slot);
	}

	public static void DoCApplyActiveExtractorslot(
		ColumnPatcher cp,
		Table<Common.ActiveExtractor> table1,
		int i1,
		Table<Common.ActiveExtractor> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slot = cp.UnpackSInt32();
			return;
		}
		// Uses the signed unpacker with table1's slot, mirroring the two-argument PackSInt32 in
		// the diff.
		table2.data[i2].slot = cp.UnpackSInt32(table1.data[i1].slot);
	}

	public static void DoCDiffCurrentSubscriptionStatusexpireTime(
		ColumnPatcher cp,
		Table<Common.CurrentSubscriptionStatus> table1,
		int i1,
		Table<Common.CurrentSubscriptionStatus> table2,
		int i2
	)
	{
		// expireTime is the only field of CurrentSubscriptionStatus packed without a baseline; the
		// status ID below uses one.
		cp.PackDateTime(table2.data[i2].expireTime);
	}

	public static void DoCApplyCurrentSubscriptionStatusexpireTime(
		ColumnPatcher cp,
		Table<Common.CurrentSubscriptionStatus> table1,
		int i1,
		Table<Common.CurrentSubscriptionStatus> table2,
		int i2
	)
	{
		// Reads the DateTime with no reference to table1, matching the diff's single-value pack.
		table2.data[i2].expireTime = cp.UnpackDateTime();
	}

	public static void DoCDiffCurrentSubscriptionStatusstatus(
		ColumnPatcher cp,
		Table<Common.CurrentSubscriptionStatus> table1,
		int i1,
		Table<Common.CurrentSubscriptionStatus> table2,
		int i2
	)
	{
		// status is an ID, so it follows the PackID path: value alone for a new row, old and new
		// otherwise.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].status);
			return;
		}
		cp.PackID(table1.data[i1].status, table2.data[i2].status);
	}

	public static void DoCApplyCurrentSubscriptionStatusstatus(
		ColumnPatcher cp,
		Table<Common.CurrentSubscriptionStatus> table1,
		int i1,
		Table<Common.CurrentSubscriptionStatus> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].status = cp.UnpackID();
			return;
		}
		// i1 must be a valid index into table1.data whenever it is not -1. Any other negative
		// value is passed straight to the indexer.
		table2.data[i2].status = cp.UnpackID(table1.data[i1].status);
	}

	public static void DoCDiffEquippedloadout(
		ColumnPatcher cp,
		Table<Common.Equipped> table1,
		int i1,
		Table<Common.Equipped> table2,
		int i2
	)
	{
		// loadout is an ID handled like the other ID columns, and table1 is consulted only when i1
		// is not -1.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].loadout);
			return;
		}
		cp.PackID(table1.data[i1].loadout, table2.data[i2].loadout);
	}

	public static void DoCApplyEquippedloadout(
		ColumnPatcher cp,
		Table<Common.Equipped> table1,
		int i1,
		Table<Common.Equipped> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].loadout = cp.UnpackID();
			return;
		}
		// Restores loadout relative to table1's loadout at i1, so the rows paired by i1 and i2
		// must be the same ones the diff paired.
		table2.data[i2].loadout = cp.UnpackID(table1.data[i1].loadout);
	}

	public static void DoCDiffEquippedpossession(
		ColumnPatcher cp,
		Table<Common.Equipped> table1,
		int i1,
		Table<Common.Equipped> table2,
		int i2
	)
	{
		// possession follows the same ID scheme as loadout in this row type.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].possession);
			return;
		}
		cp.PackID(table1.data[i1].possession, table2.data[i2].possession);
	}

	public static void DoCApplyEquippedpossession(
		ColumnPatcher cp,
		Table<Common.Equipped> table1,
		int i1,
		Table<Common.Equipped> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].possession = cp.UnpackID();
			return;
		}
		// Reads possession with table1's value as the baseline, in the same call order as the
		// diff.
		table2.data[i2].possession = cp.UnpackID(table1.data[i1].possession);
	}

	public static void DoCDiffEquippedslot(
		ColumnPatcher cp,
		Table<Common.Equipped> table1,
		int i1,
		Table<Common.Equipped> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// The slot enum is cast to uint so it can use the unsigned 32-bit packer; the apply
			// side casts the result back to Common.EquipmentSlot.
			cp.PackUInt32((uint)table2.data[i2].slot);
			return;
		}
		// Both the old and new slots are cast the same way, so the baseline and the value share
		// one unsigned representation.
		cp.PackUInt32((uint)table1.data[i1].slot, (uint)table2.data[i2].slot);
	}

	public static void DoCApplyEquippedslot(
		ColumnPatcher cp,
		Table<Common.Equipped> table1,
		int i1,
		Table<Common.Equipped> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// The cast to Common.EquipmentSlot has no range check, so any uint the patcher yields
			// becomes a slot value, whether or not the enum names it.
			table2.data[i2].slot = (Common.EquipmentSlot)cp.UnpackUInt32();
			return;
		}
		// The baseline is cast to uint before unpacking, mirroring the cast the diff applied to
		// table1's slot.
		table2.data[i2].slot = (Common.EquipmentSlot)cp.UnpackUInt32((uint)table1.data[i1].slot);
	}

	public static void DoCDiffFittedWeaponModifierloadout(
		ColumnPatcher cp,
		Table<Common.FittedWeaponModifier> table1,
		int i1,
		Table<Common.FittedWeaponModifier> table2,
		int i2
	)
	{
		// FittedWeaponModifier.loadout is an ID sent with the usual -1 baseline rule.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].loadout);
			return;
		}
		cp.PackID(table1.data[i1].loadout, table2.data[i2].loadout);
	}

	public static void DoCApplyFittedWeaponModifierloadout(
		ColumnPatcher cp,
		Table<Common.FittedWeaponModifier> table1,
		int i1,
		Table<Common.FittedWeaponModifier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].loadout = cp.UnpackID();
			return;
		}
		table2.data[i2].loadout = cp.UnpackID(table1.data[i1].loadout);
	}

	public static void DoCDiffFittedWeaponModifiermodifierPossession(
		ColumnPatcher cp,
		Table<Common.FittedWeaponModifier> table1,
		int i1,
		Table<Common.FittedWeaponModifier> table2,
		int i2
	)
	{
		// modifierPossession uses the same ID path, with table1's modifierPossession as the
		// baseline when the row existed.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].modifierPossession);
			return;
		}
		cp.PackID(table1.data[i1].modifierPossession, table2.data[i2].modifierPossession);
	}

	public static void DoCApplyFittedWeaponModifiermodifierPossession(
		ColumnPatcher cp,
		Table<Common.FittedWeaponModifier> table1,
		int i1,
		Table<Common.FittedWeaponModifier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].modifierPossession = cp.UnpackID();
			return;
		}
		table2.data[i2].modifierPossession = cp.UnpackID(table1.data[i1].modifierPossession);
	}

	public static void DoCDiffFittedWeaponModifierweaponPossession(
		ColumnPatcher cp,
		Table<Common.FittedWeaponModifier> table1,
		int i1,
		Table<Common.FittedWeaponModifier> table2,
		int i2
	)
	{
		// weaponPossession is the third ID column of this row type and follows the same branch
		// rule.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weaponPossession);
			return;
		}
		cp.PackID(table1.data[i1].weaponPossession, table2.data[i2].weaponPossession);
	}

	public static void DoCApplyFittedWeaponModifierweaponPossession(
		ColumnPatcher cp,
		Table<Common.FittedWeaponModifier> table1,
		int i1,
		Table<Common.FittedWeaponModifier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weaponPossession = cp.UnpackID();
			return;
		}
		// Baseline from table1's weaponPossession; the branch taken must match the diff.
		table2.data[i2].weaponPossession = cp.UnpackID(table1.data[i1].weaponPossession);
	}

	public static void DoCDiffGrantedAchievementaccount(
		ColumnPatcher cp,
		Table<Common.GrantedAchievement> table1,
		int i1,
		Table<Common.GrantedAchievement> table2,
		int i2
	)
	{
		// account in GrantedAchievement is an ID sent with or without table1's value, depending on
		// i1.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].account);
			return;
		}
		cp.PackID(table1.data[i1].account, table2.data[i2].account);
	}

	public static void DoCApplyGrantedAchievementaccount(
		ColumnPatcher cp,
		Table<Common.GrantedAchievement> table1,
		int i1,
		Table<Common.GrantedAchievement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].account = cp.UnpackID();
			return;
		}
		table2.data[i2].account = cp.UnpackID(table1.data[i1].account);
	}

	public static void DoCDiffGrantedAchievementachievement(
		ColumnPatcher cp,
		Table<Common.GrantedAchievement> table1,
		int i1,
		Table<Common.GrantedAchievement> table2,
		int i2
	)
	{
		// achievement is an ID and follows the same baseline choice as account.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].achievement);
			return;
		}
		cp.PackID(table1.data[i1].achievement, table2.data[i2].achievement);
	}

	public static void DoCApplyGrantedAchievementachievement(
		ColumnPatcher cp,
		Table<Common.GrantedAchievement> table1,
		int i1,
		Table<Common.GrantedAchievement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].achievement = cp.UnpackID();
			return;
		}
		table2.data[i2].achievement = cp.UnpackID(table1.data[i1].achievement);
	}

	public static void DoCDiffGrantedAchievementamount(
		ColumnPatcher cp,
		Table<Common.GrantedAchievement> table1,
		int i1,
		Table<Common.GrantedAchievement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// The float amount uses PackSingleFull in both branches, so having a baseline row
			// changes only which overload is called, not the packer family.
			cp.PackSingleFull(table2.data[i2].amount);
			return;
		}
		cp.PackSingleFull(table1.data[i1].amount, table2.data[i2].amount);
	}

	public static void DoCApplyGrantedAchievementamount(
		ColumnPatcher cp,
		Table<Common.GrantedAchievement> table1,
		int i1,
		Table<Common.GrantedAchievement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSingleFull();
			return;
		}
		// The baseline float comes from table1's amount. As with the integer columns, apply must
		// take this branch exactly when the diff did.
		table2.data[i2].amount = cp.UnpackSingleFull(table1.data[i1].amount);
	}

	public static void DoCDiffLoadoutaccount(
		ColumnPatcher cp,
		Table<Common.Loadout> table1,
		int i1,
		Table<Common.Loadout> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// Loadout.account is an ID with the usual -1 baseline rule.
			cp.PackID(table2.data[i2].account);
			return;
		}
		cp.PackID(table1.data[i1].account, table2.data[i2].account);
	}

	public static void DoCApplyLoadoutaccount(
		ColumnPatcher cp,
		Table<Common.Loadout> table1,
		int i1,
		Table<Common.Loadout> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].account = cp.UnpackID();
			return;
		}
		table2.data[i2].account = cp.UnpackID(table1.data[i1].account);
	}

	public static void DoCDiffLoadoutname(
		ColumnPatcher cp,
		Table<Common.Loadout> table1,
		int i1,
		Table<Common.Loadout> table2,
		int i2
	)
	{
		// Loadout.name, like the Account strings, is packed from table2 alone, whatever i1 holds.
		cp.PackString(table2.data[i2].name);
	}

	public static void DoCApplyLoadoutname(
		ColumnPatcher cp,
		Table<Common.Loadout> table1,
		int i1,
		Table<Common.Loadout> table2,
		int i2
	)
	{
		// Overwrites the name with the unpacked string; table1 plays no part.
		table2.data[i2].name = cp.UnpackString();
	}

	public static void DoCDiffPossessionaccount(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// Possession.account is an ID sent relative to table1 only when i1 is not -1.
			cp.PackID(table2.data[i2].account);
			return;
		}
		cp.PackID(table1.data[i1].account, table2.data[i2].account);
	}

	public static void DoCApplyPossessionaccount(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].account = cp.UnpackID();
			return;
		}
		table2.data[i2].account = cp.UnpackID(table1.data[i1].account);
	}

	public static void DoCDiffPossessionamount(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// Possession.amount is a signed int. For example, an amount going from 3 to 0 calls
			// PackSInt32(3, 0).
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	public static void DoCApplyPossessionamount(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		// Rebuilds amount with table1's amount as the baseline; a mismatched table1 row at the
		// receiver would change the result.
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	public static void DoCDiffPossessionexpireTime(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		// expireTime skips the baseline branch like every DateTime column here.
		cp.PackDateTime(table2.data[i2].expireTime);
	}

	public static void DoCApplyPossessionexpireTime(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		table2.data[i2].expireTime = cp.UnpackDateTime();
	}

	public static void DoCDiffPossessionitem(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// item is an ID column handled with the same -1 branch as account.
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	public static void DoCApplyPossessionitem(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].item = cp.UnpackID();
			return;
		}
		table2.data[i2].item = cp.UnpackID(table1.data[i1].item);
	}

	public static void DoCDiffPossessionlease(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// lease is an enum packed through its uint value, using the same cast scheme as
			// Equipped.slot.
			cp.PackUInt32((uint)table2.data[i2].lease);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].lease, (uint)table2.data[i2].lease);
	}

	public static void DoCApplyPossessionlease(
		ColumnPatcher cp,
		Table<Common.Possession> table1,
		int i1,
		Table<Common.Possession> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].lease = (Common.LeaseKind)cp.UnpackUInt32();
			return;
		}
		// Casts both the baseline in and the result out, with no check that the result is a named
		// Common.LeaseKind.
		table2.data[i2].lease = (Common.LeaseKind)cp.UnpackUInt32((uint)table1.data[i1].lease);
	}

	public static void DoCDiffPossessionHealthhealth(
		ColumnPatcher cp,
		Table<Common.PossessionHealth> table1,
		int i1,
		Table<Common.PossessionHealth> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// health is a signed int sent with or without table1's health, depending on i1.
			cp.PackSInt32(table2.data[i2].health);
			return;
		}
		cp.PackSInt32(table1.data[i1].health, table2.data[i2].health);
	}

	public static void DoCApplyPossessionHealthhealth(
		ColumnPatcher cp,
		Table<Common.PossessionHealth> table1,
		int i1,
		Table<Common.PossessionHealth> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].health = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].health = cp.UnpackSInt32(table1.data[i1].health);
	}

	public static void DoCDiffPossessionUpgradelevel(
		ColumnPatcher cp,
		Table<Common.PossessionUpgrade> table1,
		int i1,
		Table<Common.PossessionUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// level uses the signed 32-bit path and the same -1 rule.
			cp.PackSInt32(table2.data[i2].level);
			return;
		}
		cp.PackSInt32(table1.data[i1].level, table2.data[i2].level);
	}

	public static void DoCApplyPossessionUpgradelevel(
		ColumnPatcher cp,
		Table<Common.PossessionUpgrade> table1,
		int i1,
		Table<Common.PossessionUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].level = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].level = cp.UnpackSInt32(table1.data[i1].level);
	}

	public static void DoCDiffRatingleague(
		ColumnPatcher cp,
		Table<Common.Rating> table1,
		int i1,
		Table<Common.Rating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// league is an ID column of Rating with the usual baseline choice.
			cp.PackID(table2.data[i2].league);
			return;
		}
		cp.PackID(table1.data[i1].league, table2.data[i2].league);
	}

	public static void DoCApplyRatingleague(
		ColumnPatcher cp,
		Table<Common.Rating> table1,
		int i1,
		Table<Common.Rating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].league = cp.UnpackID();
			return;
		}
		table2.data[i2].league = cp.UnpackID(table1.data[i1].league);
	}

	public static void DoCDiffRatingscore(
		ColumnPatcher cp,
		Table<Common.Rating> table1,
		int i1,
		Table<Common.Rating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			// score is signed; for example, a row new to table1 (i1 == -1) calls PackSInt32 with
			// only table2's score.
			cp.PackSInt32(table2.data[i2].score);
			return;
		}
		cp.PackSInt32(table1.data[i1].score, table2.data[i2].score);
	}

	public static void DoCApplyRatingscore(
		ColumnPatcher cp,
		Table<Common.Rating> table1,
		int i1,
		Table<Common.Rating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].score = cp.UnpackSInt32();
			return;
		}
		// The baseline is table1's score; the call must line up with DoCDiffRatingscore in the
		// patcher's sequence.
		table2.data[i2].score = cp.UnpackSInt32(table1.data[i1].score);
	}
}
