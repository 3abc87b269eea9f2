/*
 * Per-column encoders and decoders for catalog rows: each DoCDiff method writes one field of row
 * i2 in table2 into the ColumnPatcher, and its DoCApply twin reads that field back into the same
 * field of table2 row i2. ID, integer, float and enum fields branch on i1: at -1 the value is
 * passed on its own and table1 is never indexed, otherwise the matching table1 field is passed as
 * well. The apply side takes the same branch and, when i1 is a real row, hands the table1 value to
 * the unpack call. String and bool fields ignore table1 and i1 entirely, so they are written the
 * same way for every row. Enum fields travel through the unsigned 32-bit calls by casting to uint
 * and back.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Writes the achievement name from table2 in full; table1 and i1 are not read, so rows with
	/// and without a table1 counterpart encode alike.
	/// </summary>
	public static void DoCDiffAchievementname(
		ColumnPatcher cp,
		Table<Common.Achievement> table1,
		int i1,
		Table<Common.Achievement> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Overwrites the name at table2 row i2 with the next string from the patcher, the reverse of
	/// the diff above.
	/// </summary>
	public static void DoCApplyAchievementname(
		ColumnPatcher cp,
		Table<Common.Achievement> table1,
		int i1,
		Table<Common.Achievement> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Encodes the award ID of row i2, choosing the PackID overload by whether a table1 row exists.
	/// </summary>
	public static void DoCDiffAchievementAwardaward(
		ColumnPatcher cp,
		Table<Common.AchievementAward> table1,
		int i1,
		Table<Common.AchievementAward> table2,
		int i2
	)
	{
		// An i1 of -1 marks a row with no counterpart in table1; this branch never indexes
		// table1.data, so an empty or missing table1 is fine here.
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].award);
			return;
		}
		// Both the table1 ID and the table2 ID are handed to PackID, with the table1 one first.
		cp.PackID(table1.data[i1].award, table2.data[i2].award);
	}

	/// <summary>
	/// Reads the award ID back, supplying the table1 value exactly when the diff side supplied it.
	/// </summary>
	public static void DoCApplyAchievementAwardaward(
		ColumnPatcher cp,
		Table<Common.AchievementAward> table1,
		int i1,
		Table<Common.AchievementAward> table2,
		int i2
	)
	{
		// Must match the diff's branch: if diff used the one-argument PackID, apply has to use the
		// no-argument UnpackID.
		if (i1 == -1)
		{
			table2.data[i2].award = cp.UnpackID();
			return;
		}
		// The result goes into table2; table1 row i1 is only read, never written.
		table2.data[i2].award = cp.UnpackID(table1.data[i1].award);
	}

	/// <summary>
	/// Bundle names go out as full strings regardless of whether an earlier row exists.
	/// </summary>
	public static void DoCDiffBundlename(
		ColumnPatcher cp,
		Table<Common.Bundle> table1,
		int i1,
		Table<Common.Bundle> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Replaces the bundle name in table2 row i2 with the unpacked string; table1 is not consulted.
	/// </summary>
	public static void DoCApplyBundlename(
		ColumnPatcher cp,
		Table<Common.Bundle> table1,
		int i1,
		Table<Common.Bundle> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Category names of bundles are always sent whole, so any i1, including -1, gives the same
	/// output.
	/// </summary>
	public static void DoCDiffBundleCategoryname(
		ColumnPatcher cp,
		Table<Common.BundleCategory> table1,
		int i1,
		Table<Common.BundleCategory> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Restores the bundle category name from the patcher into row i2 of table2.
	/// </summary>
	public static void DoCApplyBundleCategoryname(
		ColumnPatcher cp,
		Table<Common.BundleCategory> table1,
		int i1,
		Table<Common.BundleCategory> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Membership bundle ID; for example with i1 = 3 the call becomes PackID(table1.data[3].bundle,
	/// table2.data[i2].bundle).
	/// </summary>
	public static void DoCDiffBundleCategoryMembershipbundle(
		ColumnPatcher cp,
		Table<Common.BundleCategoryMembership> table1,
		int i1,
		Table<Common.BundleCategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Mirrors the bundle-ID diff; with i1 = 3 it calls UnpackID(table1.data[3].bundle) and stores
	/// the result in row i2.
	/// </summary>
	public static void DoCApplyBundleCategoryMembershipbundle(
		ColumnPatcher cp,
		Table<Common.BundleCategoryMembership> table1,
		int i1,
		Table<Common.BundleCategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Same two-branch ID encoding as the bundle column, applied to the membership's category
	/// reference.
	/// </summary>
	public static void DoCDiffBundleCategoryMembershipcategory(
		ColumnPatcher cp,
		Table<Common.BundleCategoryMembership> table1,
		int i1,
		Table<Common.BundleCategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].category);
			return;
		}
		cp.PackID(table1.data[i1].category, table2.data[i2].category);
	}

	/// <summary>
	/// Fills the category ID of row i2; when i1 is -1 the no-argument UnpackID is used and table1
	/// is left untouched.
	/// </summary>
	public static void DoCApplyBundleCategoryMembershipcategory(
		ColumnPatcher cp,
		Table<Common.BundleCategoryMembership> table1,
		int i1,
		Table<Common.BundleCategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].category = cp.UnpackID();
			return;
		}
		table2.data[i2].category = cp.UnpackID(table1.data[i1].category);
	}

	/// <summary>
	/// Signed 32-bit amount of a bundle content entry; the single-argument overload covers rows
	/// with no counterpart in table1.
	/// </summary>
	public static void DoCDiffBundleContentamount(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Reads the amount through UnpackSInt32, feeding in the table1 amount whenever row i1 exists.
	/// </summary>
	public static void DoCApplyBundleContentamount(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Bundle reference of a content entry, packed as an ID either alone or together with the
	/// table1 value.
	/// </summary>
	public static void DoCDiffBundleContentbundle(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Decodes the content entry's bundle ID; the branch on i1 must match the one its diff
	/// counterpart took.
	/// </summary>
	public static void DoCApplyBundleContentbundle(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Item reference of a bundle content row, encoded the same way as the bundle column beside it.
	/// </summary>
	public static void DoCDiffBundleContentitem(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Sets the item ID in table2 from the patcher, passing table1's item as the argument when i1
	/// names a real row.
	/// </summary>
	public static void DoCApplyBundleContentitem(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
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

	/// <summary>
	/// Lease duration is an int and goes through the signed 32-bit packer, with table1's duration
	/// passed too when i1 is not -1.
	/// </summary>
	public static void DoCDiffBundleContentleaseDuration(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].leaseDuration);
			return;
		}
		cp.PackSInt32(table1.data[i1].leaseDuration, table2.data[i2].leaseDuration);
	}

	/// <summary>
	/// Restores leaseDuration for row i2 through the signed unpacker, paired with the diff above.
	/// </summary>
	public static void DoCApplyBundleContentleaseDuration(
		ColumnPatcher cp,
		Table<Common.BundleContent> table1,
		int i1,
		Table<Common.BundleContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].leaseDuration = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].leaseDuration = cp.UnpackSInt32(table1.data[i1].leaseDuration);
	}

	/// <summary>
	/// Guaranteed-level amount: written alone for a row with no table1 match, otherwise together
	/// with its table1 amount.
	/// </summary>
	public static void DoCDiffBundleGuaranteedItemLevelamount(
		ColumnPatcher cp,
		Table<Common.BundleGuaranteedItemLevel> table1,
		int i1,
		Table<Common.BundleGuaranteedItemLevel> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Reads the guaranteed-level amount into table2; the i1 test selects the overload that takes
	/// the table1 value.
	/// </summary>
	public static void DoCApplyBundleGuaranteedItemLevelamount(
		ColumnPatcher cp,
		Table<Common.BundleGuaranteedItemLevel> table1,
		int i1,
		Table<Common.BundleGuaranteedItemLevel> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Bundle ID of a guaranteed item level, using whichever of the two PackID overloads i1
	/// selects.
	/// </summary>
	public static void DoCDiffBundleGuaranteedItemLevelbundle(
		ColumnPatcher cp,
		Table<Common.BundleGuaranteedItemLevel> table1,
		int i1,
		Table<Common.BundleGuaranteedItemLevel> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Restores that bundle ID; table1 is read only when i1 is not -1.
	/// </summary>
	public static void DoCApplyBundleGuaranteedItemLevelbundle(
		ColumnPatcher cp,
		Table<Common.BundleGuaranteedItemLevel> table1,
		int i1,
		Table<Common.BundleGuaranteedItemLevel> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Level number of the guaranteed entry, sent with the signed 32-bit packer.
	/// </summary>
	public static void DoCDiffBundleGuaranteedItemLevellevel(
		ColumnPatcher cp,
		Table<Common.BundleGuaranteedItemLevel> table1,
		int i1,
		Table<Common.BundleGuaranteedItemLevel> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].level);
			return;
		}
		cp.PackSInt32(table1.data[i1].level, table2.data[i2].level);
	}

	/// <summary>
	/// Reads level into row i2 with UnpackSInt32, given table1's level as argument when a prior row
	/// exists.
	/// </summary>
	public static void DoCApplyBundleGuaranteedItemLevellevel(
		ColumnPatcher cp,
		Table<Common.BundleGuaranteedItemLevel> table1,
		int i1,
		Table<Common.BundleGuaranteedItemLevel> table2,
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

	/// <summary>
	/// Pool amount column; rows lacking a table1 counterpart take the one-argument PackSInt32 path.
	/// </summary>
	public static void DoCDiffBundleItemLevelPoolamount(
		ColumnPatcher cp,
		Table<Common.BundleItemLevelPool> table1,
		int i1,
		Table<Common.BundleItemLevelPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Decodes the pool amount, using the same overload shape that DoCDiffBundleItemLevelPoolamount
	/// used for this row.
	/// </summary>
	public static void DoCApplyBundleItemLevelPoolamount(
		ColumnPatcher cp,
		Table<Common.BundleItemLevelPool> table1,
		int i1,
		Table<Common.BundleItemLevelPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Bundle reference of a level pool entry, encoded as an ID with the usual branch on i1.
	/// </summary>
	public static void DoCDiffBundleItemLevelPoolbundle(
		ColumnPatcher cp,
		Table<Common.BundleItemLevelPool> table1,
		int i1,
		Table<Common.BundleItemLevelPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Writes the decoded bundle ID into level pool row i2 of table2.
	/// </summary>
	public static void DoCApplyBundleItemLevelPoolbundle(
		ColumnPatcher cp,
		Table<Common.BundleItemLevelPool> table1,
		int i1,
		Table<Common.BundleItemLevelPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Pool level, an int column; with i1 = -1 only table2's level is handed to the packer.
	/// </summary>
	public static void DoCDiffBundleItemLevelPoollevel(
		ColumnPatcher cp,
		Table<Common.BundleItemLevelPool> table1,
		int i1,
		Table<Common.BundleItemLevelPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].level);
			return;
		}
		cp.PackSInt32(table1.data[i1].level, table2.data[i2].level);
	}

	/// <summary>
	/// Reads the pool level for row i2, passing table1.data[i1].level when a prior row exists.
	/// </summary>
	public static void DoCApplyBundleItemLevelPoollevel(
		ColumnPatcher cp,
		Table<Common.BundleItemLevelPool> table1,
		int i1,
		Table<Common.BundleItemLevelPool> table2,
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

	/// <summary>
	/// Item pool amount follows the same signed-integer scheme as the level pool amount.
	/// </summary>
	public static void DoCDiffBundleItemPoolamount(
		ColumnPatcher cp,
		Table<Common.BundleItemPool> table1,
		int i1,
		Table<Common.BundleItemPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Restores the item pool amount; the value lands in table2, never in table1.
	/// </summary>
	public static void DoCApplyBundleItemPoolamount(
		ColumnPatcher cp,
		Table<Common.BundleItemPool> table1,
		int i1,
		Table<Common.BundleItemPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Bundle ID of an item pool entry, paired with the table1 row's bundle when i1 is not -1.
	/// </summary>
	public static void DoCDiffBundleItemPoolbundle(
		ColumnPatcher cp,
		Table<Common.BundleItemPool> table1,
		int i1,
		Table<Common.BundleItemPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Decodes the item pool's bundle ID into table2 row i2.
	/// </summary>
	public static void DoCApplyBundleItemPoolbundle(
		ColumnPatcher cp,
		Table<Common.BundleItemPool> table1,
		int i1,
		Table<Common.BundleItemPool> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Item names in a pool are plain strings, written in full with no reference to table1.
	/// </summary>
	public static void DoCDiffBundleItemPoolitemName(
		ColumnPatcher cp,
		Table<Common.BundleItemPool> table1,
		int i1,
		Table<Common.BundleItemPool> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].itemName);
	}

	/// <summary>
	/// Reads the next string into itemName; i1 is unused, so this column needs no prior row.
	/// </summary>
	public static void DoCApplyBundleItemPoolitemName(
		ColumnPatcher cp,
		Table<Common.BundleItemPool> table1,
		int i1,
		Table<Common.BundleItemPool> table2,
		int i2
	)
	{
		table2.data[i2].itemName = cp.UnpackString();
	}

	/// <summary>
	/// Signed amount of a pool-amount row; an i1 of -1 selects the standalone form.
	/// </summary>
	public static void DoCDiffBundleItemPoolAmountamount(
		ColumnPatcher cp,
		Table<Common.BundleItemPoolAmount> table1,
		int i1,
		Table<Common.BundleItemPoolAmount> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Reads the pool-amount row's amount back with the overload matching its diff.
	/// </summary>
	public static void DoCApplyBundleItemPoolAmountamount(
		ColumnPatcher cp,
		Table<Common.BundleItemPoolAmount> table1,
		int i1,
		Table<Common.BundleItemPoolAmount> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Bundle ID tied to a rating entry, packed alone or alongside table1's bundle.
	/// </summary>
	public static void DoCDiffBundleRatingContentbundle(
		ColumnPatcher cp,
		Table<Common.BundleRatingContent> table1,
		int i1,
		Table<Common.BundleRatingContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Restores the rating entry's bundle ID into table2 row i2.
	/// </summary>
	public static void DoCApplyBundleRatingContentbundle(
		ColumnPatcher cp,
		Table<Common.BundleRatingContent> table1,
		int i1,
		Table<Common.BundleRatingContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Rating is an int written through PackSInt32; for example with i1 = 0, table1.data[0].rating
	/// is passed first and table2's rating second.
	/// </summary>
	public static void DoCDiffBundleRatingContentrating(
		ColumnPatcher cp,
		Table<Common.BundleRatingContent> table1,
		int i1,
		Table<Common.BundleRatingContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].rating);
			return;
		}
		cp.PackSInt32(table1.data[i1].rating, table2.data[i2].rating);
	}

	/// <summary>
	/// Reads the rating into row i2, with table1.data[i1].rating as the argument unless i1 is -1.
	/// </summary>
	public static void DoCApplyBundleRatingContentrating(
		ColumnPatcher cp,
		Table<Common.BundleRatingContent> table1,
		int i1,
		Table<Common.BundleRatingContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rating = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].rating = cp.UnpackSInt32(table1.data[i1].rating);
	}

	/// <summary>
	/// Required amount of a bundle requirement, sent as a signed 32-bit value.
	/// </summary>
	public static void DoCDiffBundleRequirementamount(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Decodes the required amount for row i2, choosing the overload by i1.
	/// </summary>
	public static void DoCApplyBundleRequirementamount(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Bundle reference of a requirement, encoded as an ID with the usual i1 branch.
	/// </summary>
	public static void DoCDiffBundleRequirementbundle(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Sets the requirement's bundle ID from the patcher.
	/// </summary>
	public static void DoCApplyBundleRequirementbundle(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// The operator enum is cast to uint so the unsigned packer can carry it; a member whose value
	/// is 2 is sent as 2u.
	/// </summary>
	public static void DoCDiffBundleRequirementcomparisonOperator(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].comparisonOperator);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].comparisonOperator, (uint)table2.data[i2].comparisonOperator);
	}

	/// <summary>
	/// Casts the unpacked uint back to BundleRequirementComparisonOperator; the table1 operator is
	/// cast to uint before being passed in.
	/// </summary>
	public static void DoCApplyBundleRequirementcomparisonOperator(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].comparisonOperator = (Common.BundleRequirementComparisonOperator)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].comparisonOperator = (Common.BundleRequirementComparisonOperator)cp.UnpackUInt32((uint)table1.data[i1].comparisonOperator);
	}

	/// <summary>
	/// Item ID a bundle requirement refers to, encoded with PackID.
	/// </summary>
	public static void DoCDiffBundleRequirementitem(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Restores the required item's ID into row i2.
	/// </summary>
	public static void DoCApplyBundleRequirementitem(
		ColumnPatcher cp,
		Table<Common.BundleRequirement> table1,
		int i1,
		Table<Common.BundleRequirement> table2,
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

	/// <summary>
	/// Upgrade requirements use the same operator enum, carried as uint in both branches.
	/// </summary>
	public static void DoCDiffBundleRequirementUpgradecomparisonOperator(
		ColumnPatcher cp,
		Table<Common.BundleRequirementUpgrade> table1,
		int i1,
		Table<Common.BundleRequirementUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].comparisonOperator);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].comparisonOperator, (uint)table2.data[i2].comparisonOperator);
	}

	/// <summary>
	/// Turns the unpacked uint back into the operator enum; a C# enum cast keeps any value,
	/// including ones with no named member.
	/// </summary>
	public static void DoCApplyBundleRequirementUpgradecomparisonOperator(
		ColumnPatcher cp,
		Table<Common.BundleRequirementUpgrade> table1,
		int i1,
		Table<Common.BundleRequirementUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].comparisonOperator = (Common.BundleRequirementComparisonOperator)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].comparisonOperator = (Common.BundleRequirementComparisonOperator)cp.UnpackUInt32((uint)table1.data[i1].comparisonOperator);
	}

	/// <summary>
	/// Required level for an upgrade, sent as a signed int.
	/// </summary>
	public static void DoCDiffBundleRequirementUpgradelevel(
		ColumnPatcher cp,
		Table<Common.BundleRequirementUpgrade> table1,
		int i1,
		Table<Common.BundleRequirementUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].level);
			return;
		}
		cp.PackSInt32(table1.data[i1].level, table2.data[i2].level);
	}

	/// <summary>
	/// Reads the upgrade's required level back into table2.
	/// </summary>
	public static void DoCApplyBundleRequirementUpgradelevel(
		ColumnPatcher cp,
		Table<Common.BundleRequirementUpgrade> table1,
		int i1,
		Table<Common.BundleRequirementUpgrade> table2,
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

	/// <summary>
	/// Subscription duration as a signed int, with table1's duration passed when a matching row
	/// exists.
	/// </summary>
	public static void DoCDiffBundleSubscriptionStatusContentduration(
		ColumnPatcher cp,
		Table<Common.BundleSubscriptionStatusContent> table1,
		int i1,
		Table<Common.BundleSubscriptionStatusContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].duration);
			return;
		}
		cp.PackSInt32(table1.data[i1].duration, table2.data[i2].duration);
	}

	/// <summary>
	/// Decodes the subscription duration for row i2.
	/// </summary>
	public static void DoCApplyBundleSubscriptionStatusContentduration(
		ColumnPatcher cp,
		Table<Common.BundleSubscriptionStatusContent> table1,
		int i1,
		Table<Common.BundleSubscriptionStatusContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].duration = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].duration = cp.UnpackSInt32(table1.data[i1].duration);
	}

	/// <summary>
	/// The subscription status is stored as an ID, so it goes through PackID rather than the uint
	/// enum path.
	/// </summary>
	public static void DoCDiffBundleSubscriptionStatusContentstatus(
		ColumnPatcher cp,
		Table<Common.BundleSubscriptionStatusContent> table1,
		int i1,
		Table<Common.BundleSubscriptionStatusContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].status);
			return;
		}
		cp.PackID(table1.data[i1].status, table2.data[i2].status);
	}

	/// <summary>
	/// Restores the status ID, reading table1's status only for a real i1.
	/// </summary>
	public static void DoCApplyBundleSubscriptionStatusContentstatus(
		ColumnPatcher cp,
		Table<Common.BundleSubscriptionStatusContent> table1,
		int i1,
		Table<Common.BundleSubscriptionStatusContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].status = cp.UnpackID();
			return;
		}
		table2.data[i2].status = cp.UnpackID(table1.data[i1].status);
	}

	/// <summary>
	/// Bundle ID of a bundle unit row; the form used depends on whether i1 names a table1 row.
	/// </summary>
	public static void DoCDiffBundleUnitbundle(
		ColumnPatcher cp,
		Table<Common.BundleUnit> table1,
		int i1,
		Table<Common.BundleUnit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Writes the decoded bundle ID into the unit row of table2.
	/// </summary>
	public static void DoCApplyBundleUnitbundle(
		ColumnPatcher cp,
		Table<Common.BundleUnit> table1,
		int i1,
		Table<Common.BundleUnit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Minimum count of a unit, a signed int; for example i1 = -1 with minimumCount = 4 yields
	/// PackSInt32(4).
	/// </summary>
	public static void DoCDiffBundleUnitminimumCount(
		ColumnPatcher cp,
		Table<Common.BundleUnit> table1,
		int i1,
		Table<Common.BundleUnit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].minimumCount);
			return;
		}
		cp.PackSInt32(table1.data[i1].minimumCount, table2.data[i2].minimumCount);
	}

	/// <summary>
	/// Reads minimumCount back; the example above is decoded by UnpackSInt32() with no argument.
	/// </summary>
	public static void DoCApplyBundleUnitminimumCount(
		ColumnPatcher cp,
		Table<Common.BundleUnit> table1,
		int i1,
		Table<Common.BundleUnit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].minimumCount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].minimumCount = cp.UnpackSInt32(table1.data[i1].minimumCount);
	}

	/// <summary>
	/// Bundle ID of a unit content row, encoded as an ID.
	/// </summary>
	public static void DoCDiffBundleUnitContentbundle(
		ColumnPatcher cp,
		Table<Common.BundleUnitContent> table1,
		int i1,
		Table<Common.BundleUnitContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Decodes that bundle ID into row i2.
	/// </summary>
	public static void DoCApplyBundleUnitContentbundle(
		ColumnPatcher cp,
		Table<Common.BundleUnitContent> table1,
		int i1,
		Table<Common.BundleUnitContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Reference from a content row to its bundle unit, encoded like any other ID column.
	/// </summary>
	public static void DoCDiffBundleUnitContentbundleUnit(
		ColumnPatcher cp,
		Table<Common.BundleUnitContent> table1,
		int i1,
		Table<Common.BundleUnitContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundleUnit);
			return;
		}
		cp.PackID(table1.data[i1].bundleUnit, table2.data[i2].bundleUnit);
	}

	/// <summary>
	/// Restores the bundleUnit ID for row i2.
	/// </summary>
	public static void DoCApplyBundleUnitContentbundleUnit(
		ColumnPatcher cp,
		Table<Common.BundleUnitContent> table1,
		int i1,
		Table<Common.BundleUnitContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundleUnit = cp.UnpackID();
			return;
		}
		table2.data[i2].bundleUnit = cp.UnpackID(table1.data[i1].bundleUnit);
	}

	/// <summary>
	/// Integer value of a unit content entry, through the signed packer.
	/// </summary>
	public static void DoCDiffBundleUnitContentvalue(
		ColumnPatcher cp,
		Table<Common.BundleUnitContent> table1,
		int i1,
		Table<Common.BundleUnitContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].value);
			return;
		}
		cp.PackSInt32(table1.data[i1].value, table2.data[i2].value);
	}

	/// <summary>
	/// Reads value back, given table1's value only when i1 is not -1.
	/// </summary>
	public static void DoCApplyBundleUnitContentvalue(
		ColumnPatcher cp,
		Table<Common.BundleUnitContent> table1,
		int i1,
		Table<Common.BundleUnitContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].value = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].value = cp.UnpackSInt32(table1.data[i1].value);
	}

	/// <summary>
	/// Bundle an upgrade row points at, packed as an ID.
	/// </summary>
	public static void DoCDiffBundleUpgradebundle(
		ColumnPatcher cp,
		Table<Common.BundleUpgrade> table1,
		int i1,
		Table<Common.BundleUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Sets that bundle ID in table2.
	/// </summary>
	public static void DoCApplyBundleUpgradebundle(
		ColumnPatcher cp,
		Table<Common.BundleUpgrade> table1,
		int i1,
		Table<Common.BundleUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Item targeted by the upgrade, packed as an ID.
	/// </summary>
	public static void DoCDiffBundleUpgradeitem(
		ColumnPatcher cp,
		Table<Common.BundleUpgrade> table1,
		int i1,
		Table<Common.BundleUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Restores the upgrade's item ID.
	/// </summary>
	public static void DoCApplyBundleUpgradeitem(
		ColumnPatcher cp,
		Table<Common.BundleUpgrade> table1,
		int i1,
		Table<Common.BundleUpgrade> table2,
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

	/// <summary>
	/// Upgrade level, a signed 32-bit value.
	/// </summary>
	public static void DoCDiffBundleUpgradelevel(
		ColumnPatcher cp,
		Table<Common.BundleUpgrade> table1,
		int i1,
		Table<Common.BundleUpgrade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].level);
			return;
		}
		cp.PackSInt32(table1.data[i1].level, table2.data[i2].level);
	}

	/// <summary>
	/// Reads the upgrade level into row i2.
	/// </summary>
	public static void DoCApplyBundleUpgradelevel(
		ColumnPatcher cp,
		Table<Common.BundleUpgrade> table1,
		int i1,
		Table<Common.BundleUpgrade> table2,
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

	/// <summary>
	/// Category names are written as full strings; row indices into table1 play no part.
	/// </summary>
	public static void DoCDiffCategoryname(
		ColumnPatcher cp,
		Table<Common.Category> table1,
		int i1,
		Table<Common.Category> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Reads the category name from the patcher into table2.
	/// </summary>
	public static void DoCApplyCategoryname(
		ColumnPatcher cp,
		Table<Common.Category> table1,
		int i1,
		Table<Common.Category> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Category ID of a membership link, with the i1 branch picking the PackID overload.
	/// </summary>
	public static void DoCDiffCategoryMembershipcategory(
		ColumnPatcher cp,
		Table<Common.CategoryMembership> table1,
		int i1,
		Table<Common.CategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].category);
			return;
		}
		cp.PackID(table1.data[i1].category, table2.data[i2].category);
	}

	/// <summary>
	/// Restores the membership's category ID.
	/// </summary>
	public static void DoCApplyCategoryMembershipcategory(
		ColumnPatcher cp,
		Table<Common.CategoryMembership> table1,
		int i1,
		Table<Common.CategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].category = cp.UnpackID();
			return;
		}
		table2.data[i2].category = cp.UnpackID(table1.data[i1].category);
	}

	/// <summary>
	/// Item ID of the membership link.
	/// </summary>
	public static void DoCDiffCategoryMembershipitem(
		ColumnPatcher cp,
		Table<Common.CategoryMembership> table1,
		int i1,
		Table<Common.CategoryMembership> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Restores the membership's item ID.
	/// </summary>
	public static void DoCApplyCategoryMembershipitem(
		ColumnPatcher cp,
		Table<Common.CategoryMembership> table1,
		int i1,
		Table<Common.CategoryMembership> table2,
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

	/// <summary>
	/// Float stats go through PackSingleFull; characteristic1 through characteristic6 each get an
	/// identical diff and apply pair.
	/// </summary>
	public static void DoCDiffClothesDisplayStatscharacteristic1(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic1);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic1, table2.data[i2].characteristic1);
	}

	/// <summary>
	/// Reads characteristic1 as a float, with table1's value supplied when a prior row exists.
	/// </summary>
	public static void DoCApplyClothesDisplayStatscharacteristic1(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic1 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic1 = cp.UnpackSingleFull(table1.data[i1].characteristic1);
	}

	/// <summary>
	/// Second clothing stat, same float encoding as characteristic1.
	/// </summary>
	public static void DoCDiffClothesDisplayStatscharacteristic2(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic2);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic2, table2.data[i2].characteristic2);
	}

	/// <summary>
	/// Restores characteristic2 into table2 row i2.
	/// </summary>
	public static void DoCApplyClothesDisplayStatscharacteristic2(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic2 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic2 = cp.UnpackSingleFull(table1.data[i1].characteristic2);
	}

	/// <summary>
	/// Third clothing stat through PackSingleFull.
	/// </summary>
	public static void DoCDiffClothesDisplayStatscharacteristic3(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic3);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic3, table2.data[i2].characteristic3);
	}

	/// <summary>
	/// Restores characteristic3, using the no-argument call when i1 is -1.
	/// </summary>
	public static void DoCApplyClothesDisplayStatscharacteristic3(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic3 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic3 = cp.UnpackSingleFull(table1.data[i1].characteristic3);
	}

	/// <summary>
	/// Fourth clothing stat, sent with or without its table1 value.
	/// </summary>
	public static void DoCDiffClothesDisplayStatscharacteristic4(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic4);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic4, table2.data[i2].characteristic4);
	}

	/// <summary>
	/// Restores characteristic4; the i1 branch must agree with the diff side.
	/// </summary>
	public static void DoCApplyClothesDisplayStatscharacteristic4(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic4 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic4 = cp.UnpackSingleFull(table1.data[i1].characteristic4);
	}

	/// <summary>
	/// Fifth clothing stat, a float column encoded like the others.
	/// </summary>
	public static void DoCDiffClothesDisplayStatscharacteristic5(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic5);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic5, table2.data[i2].characteristic5);
	}

	/// <summary>
	/// Restores characteristic5.
	/// </summary>
	public static void DoCApplyClothesDisplayStatscharacteristic5(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic5 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic5 = cp.UnpackSingleFull(table1.data[i1].characteristic5);
	}

	/// <summary>
	/// Sixth clothing stat, the last of the six float columns.
	/// </summary>
	public static void DoCDiffClothesDisplayStatscharacteristic6(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic6);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic6, table2.data[i2].characteristic6);
	}

	/// <summary>
	/// Restores characteristic6.
	/// </summary>
	public static void DoCApplyClothesDisplayStatscharacteristic6(
		ColumnPatcher cp,
		Table<Common.ClothesDisplayStats> table1,
		int i1,
		Table<Common.ClothesDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic6 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic6 = cp.UnpackSingleFull(table1.data[i1].characteristic6);
	}

	/// <summary>
	/// Amount of an item in a default set, a signed 32-bit value.
	/// </summary>
	public static void DoCDiffDefaultItemSetamount(
		ColumnPatcher cp,
		Table<Common.DefaultItemSet> table1,
		int i1,
		Table<Common.DefaultItemSet> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Reads the default-set amount into row i2.
	/// </summary>
	public static void DoCApplyDefaultItemSetamount(
		ColumnPatcher cp,
		Table<Common.DefaultItemSet> table1,
		int i1,
		Table<Common.DefaultItemSet> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// The equip flag is a bool packed on its own with no table1 comparison, so i1 does not matter.
	/// </summary>
	public static void DoCDiffDefaultItemSetequip(
		ColumnPatcher cp,
		Table<Common.DefaultItemSet> table1,
		int i1,
		Table<Common.DefaultItemSet> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].equip);
	}

	/// <summary>
	/// Reads the equip flag back into row i2 with UnpackBool.
	/// </summary>
	public static void DoCApplyDefaultItemSetequip(
		ColumnPatcher cp,
		Table<Common.DefaultItemSet> table1,
		int i1,
		Table<Common.DefaultItemSet> table2,
		int i2
	)
	{
		table2.data[i2].equip = cp.UnpackBool();
	}

	/// <summary>
	/// Item ID of a default set entry.
	/// </summary>
	public static void DoCDiffDefaultItemSetitem(
		ColumnPatcher cp,
		Table<Common.DefaultItemSet> table1,
		int i1,
		Table<Common.DefaultItemSet> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Restores the default-set item ID.
	/// </summary>
	public static void DoCApplyDefaultItemSetitem(
		ColumnPatcher cp,
		Table<Common.DefaultItemSet> table1,
		int i1,
		Table<Common.DefaultItemSet> table2,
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

	/// <summary>
	/// Display names are sent as whole strings.
	/// </summary>
	public static void DoCDiffDisplayNamename(
		ColumnPatcher cp,
		Table<Common.DisplayName> table1,
		int i1,
		Table<Common.DisplayName> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Reads the display name into table2.
	/// </summary>
	public static void DoCApplyDisplayNamename(
		ColumnPatcher cp,
		Table<Common.DisplayName> table1,
		int i1,
		Table<Common.DisplayName> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Amount needed by an equip requirement, a signed int.
	/// </summary>
	public static void DoCDiffEquipRequirementamount(
		ColumnPatcher cp,
		Table<Common.EquipRequirement> table1,
		int i1,
		Table<Common.EquipRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Restores the equip requirement amount.
	/// </summary>
	public static void DoCApplyEquipRequirementamount(
		ColumnPatcher cp,
		Table<Common.EquipRequirement> table1,
		int i1,
		Table<Common.EquipRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Item the requirement applies to, as an ID.
	/// </summary>
	public static void DoCDiffEquipRequirementitem(
		ColumnPatcher cp,
		Table<Common.EquipRequirement> table1,
		int i1,
		Table<Common.EquipRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Restores that item ID.
	/// </summary>
	public static void DoCApplyEquipRequirementitem(
		ColumnPatcher cp,
		Table<Common.EquipRequirement> table1,
		int i1,
		Table<Common.EquipRequirement> table2,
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

	/// <summary>
	/// The requirement reference itself is an ID, packed via PackID.
	/// </summary>
	public static void DoCDiffEquipRequirementrequirement(
		ColumnPatcher cp,
		Table<Common.EquipRequirement> table1,
		int i1,
		Table<Common.EquipRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].requirement);
			return;
		}
		cp.PackID(table1.data[i1].requirement, table2.data[i2].requirement);
	}

	/// <summary>
	/// Restores the requirement ID.
	/// </summary>
	public static void DoCApplyEquipRequirementrequirement(
		ColumnPatcher cp,
		Table<Common.EquipRequirement> table1,
		int i1,
		Table<Common.EquipRequirement> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].requirement = cp.UnpackID();
			return;
		}
		table2.data[i2].requirement = cp.UnpackID(table1.data[i1].requirement);
	}

	/// <summary>
	/// Bundle ID of an extract row.
	/// </summary>
	public static void DoCDiffExtractbundle(
		ColumnPatcher cp,
		Table<Common.Extract> table1,
		int i1,
		Table<Common.Extract> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Restores the extract's bundle ID.
	/// </summary>
	public static void DoCApplyExtractbundle(
		ColumnPatcher cp,
		Table<Common.Extract> table1,
		int i1,
		Table<Common.Extract> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Extract duration as a signed int.
	/// </summary>
	public static void DoCDiffExtractduration(
		ColumnPatcher cp,
		Table<Common.Extract> table1,
		int i1,
		Table<Common.Extract> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].duration);
			return;
		}
		cp.PackSInt32(table1.data[i1].duration, table2.data[i2].duration);
	}

	/// <summary>
	/// Restores the extract duration.
	/// </summary>
	public static void DoCApplyExtractduration(
		ColumnPatcher cp,
		Table<Common.Extract> table1,
		int i1,
		Table<Common.Extract> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].duration = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].duration = cp.UnpackSInt32(table1.data[i1].duration);
	}

	/// <summary>
	/// Extractor slot is a plain int here, unlike WeaponModifier.slot, which is an enum sent as
	/// uint.
	/// </summary>
	public static void DoCDiffExtractorslot(
		ColumnPatcher cp,
		Table<Common.Extractor> table1,
		int i1,
		Table<Common.Extractor> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].slot);
			return;
		}
		cp.PackSInt32(table1.data[i1].slot, table2.data[i2].slot);
	}

	/// <summary>
	/// Reads the extractor slot through the signed unpacker.
	/// </summary>
	public static void DoCApplyExtractorslot(
		ColumnPatcher cp,
		Table<Common.Extractor> table1,
		int i1,
		Table<Common.Extractor> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slot = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].slot = cp.UnpackSInt32(table1.data[i1].slot);
	}

	/// <summary>
	/// Grenade activation time, a float written with PackSingleFull.
	/// </summary>
	public static void DoCDiffGrenadeactivationTime(
		ColumnPatcher cp,
		Table<Common.Grenade> table1,
		int i1,
		Table<Common.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].activationTime);
			return;
		}
		cp.PackSingleFull(table1.data[i1].activationTime, table2.data[i2].activationTime);
	}

	/// <summary>
	/// Restores activationTime for the grenade row.
	/// </summary>
	public static void DoCApplyGrenadeactivationTime(
		ColumnPatcher cp,
		Table<Common.Grenade> table1,
		int i1,
		Table<Common.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].activationTime = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].activationTime = cp.UnpackSingleFull(table1.data[i1].activationTime);
	}

	/// <summary>
	/// Item names always go out in full.
	/// </summary>
	public static void DoCDiffItemname(
		ColumnPatcher cp,
		Table<Common.Item> table1,
		int i1,
		Table<Common.Item> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Reads the item name into table2.
	/// </summary>
	public static void DoCApplyItemname(
		ColumnPatcher cp,
		Table<Common.Item> table1,
		int i1,
		Table<Common.Item> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Possession limit as a signed int; for example i1 = 2 passes table1.data[2].possessionLimit
	/// first.
	/// </summary>
	public static void DoCDiffItempossessionLimit(
		ColumnPatcher cp,
		Table<Common.Item> table1,
		int i1,
		Table<Common.Item> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].possessionLimit);
			return;
		}
		cp.PackSInt32(table1.data[i1].possessionLimit, table2.data[i2].possessionLimit);
	}

	/// <summary>
	/// Restores the possession limit.
	/// </summary>
	public static void DoCApplyItempossessionLimit(
		ColumnPatcher cp,
		Table<Common.Item> table1,
		int i1,
		Table<Common.Item> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].possessionLimit = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].possessionLimit = cp.UnpackSInt32(table1.data[i1].possessionLimit);
	}

	/// <summary>
	/// slotMask is an EquipmentSlot value cast to uint for the unsigned packer.
	/// </summary>
	public static void DoCDiffItemslotMask(
		ColumnPatcher cp,
		Table<Common.Item> table1,
		int i1,
		Table<Common.Item> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].slotMask);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].slotMask, (uint)table2.data[i2].slotMask);
	}

	/// <summary>
	/// Casts the unpacked uint back to EquipmentSlot, which keeps any uint value whether or not it
	/// matches a named member.
	/// </summary>
	public static void DoCApplyItemslotMask(
		ColumnPatcher cp,
		Table<Common.Item> table1,
		int i1,
		Table<Common.Item> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slotMask = (Common.EquipmentSlot)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].slotMask = (Common.EquipmentSlot)cp.UnpackUInt32((uint)table1.data[i1].slotMask);
	}

	/// <summary>
	/// Reward limit as a signed int.
	/// </summary>
	public static void DoCDiffKillRewardrewardLimit(
		ColumnPatcher cp,
		Table<Common.KillReward> table1,
		int i1,
		Table<Common.KillReward> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].rewardLimit);
			return;
		}
		cp.PackSInt32(table1.data[i1].rewardLimit, table2.data[i2].rewardLimit);
	}

	/// <summary>
	/// Restores the reward limit.
	/// </summary>
	public static void DoCApplyKillRewardrewardLimit(
		ColumnPatcher cp,
		Table<Common.KillReward> table1,
		int i1,
		Table<Common.KillReward> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rewardLimit = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].rewardLimit = cp.UnpackSInt32(table1.data[i1].rewardLimit);
	}

	/// <summary>
	/// Reward multiplier, a float via PackSingleFull.
	/// </summary>
	public static void DoCDiffKillRewardrewardMultiplier(
		ColumnPatcher cp,
		Table<Common.KillReward> table1,
		int i1,
		Table<Common.KillReward> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].rewardMultiplier);
			return;
		}
		cp.PackSingleFull(table1.data[i1].rewardMultiplier, table2.data[i2].rewardMultiplier);
	}

	/// <summary>
	/// Restores the reward multiplier.
	/// </summary>
	public static void DoCApplyKillRewardrewardMultiplier(
		ColumnPatcher cp,
		Table<Common.KillReward> table1,
		int i1,
		Table<Common.KillReward> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rewardMultiplier = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].rewardMultiplier = cp.UnpackSingleFull(table1.data[i1].rewardMultiplier);
	}

	/// <summary>
	/// Rating decrease of a league, a signed 32-bit value.
	/// </summary>
	public static void DoCDiffLeaguedecreaseRating(
		ColumnPatcher cp,
		Table<Common.League> table1,
		int i1,
		Table<Common.League> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].decreaseRating);
			return;
		}
		cp.PackSInt32(table1.data[i1].decreaseRating, table2.data[i2].decreaseRating);
	}

	/// <summary>
	/// Restores decreaseRating.
	/// </summary>
	public static void DoCApplyLeaguedecreaseRating(
		ColumnPatcher cp,
		Table<Common.League> table1,
		int i1,
		Table<Common.League> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].decreaseRating = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].decreaseRating = cp.UnpackSInt32(table1.data[i1].decreaseRating);
	}

	/// <summary>
	/// Rating increase, encoded like decreaseRating.
	/// </summary>
	public static void DoCDiffLeagueincreaseRating(
		ColumnPatcher cp,
		Table<Common.League> table1,
		int i1,
		Table<Common.League> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].increaseRating);
			return;
		}
		cp.PackSInt32(table1.data[i1].increaseRating, table2.data[i2].increaseRating);
	}

	/// <summary>
	/// Restores increaseRating.
	/// </summary>
	public static void DoCApplyLeagueincreaseRating(
		ColumnPatcher cp,
		Table<Common.League> table1,
		int i1,
		Table<Common.League> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].increaseRating = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].increaseRating = cp.UnpackSInt32(table1.data[i1].increaseRating);
	}

	/// <summary>
	/// Extract ID given by a league award.
	/// </summary>
	public static void DoCDiffLeagueAwardextract(
		ColumnPatcher cp,
		Table<Common.LeagueAward> table1,
		int i1,
		Table<Common.LeagueAward> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].extract);
			return;
		}
		cp.PackID(table1.data[i1].extract, table2.data[i2].extract);
	}

	/// <summary>
	/// Restores the award's extract ID.
	/// </summary>
	public static void DoCApplyLeagueAwardextract(
		ColumnPatcher cp,
		Table<Common.LeagueAward> table1,
		int i1,
		Table<Common.LeagueAward> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].extract = cp.UnpackID();
			return;
		}
		table2.data[i2].extract = cp.UnpackID(table1.data[i1].extract);
	}

	/// <summary>
	/// Mine activation time, a float.
	/// </summary>
	public static void DoCDiffMineactivationTime(
		ColumnPatcher cp,
		Table<Common.Mine> table1,
		int i1,
		Table<Common.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].activationTime);
			return;
		}
		cp.PackSingleFull(table1.data[i1].activationTime, table2.data[i2].activationTime);
	}

	/// <summary>
	/// Restores the mine activation time.
	/// </summary>
	public static void DoCApplyMineactivationTime(
		ColumnPatcher cp,
		Table<Common.Mine> table1,
		int i1,
		Table<Common.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].activationTime = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].activationTime = cp.UnpackSingleFull(table1.data[i1].activationTime);
	}

	/// <summary>
	/// Detection range, a float through PackSingleFull.
	/// </summary>
	public static void DoCDiffMinedetectionRange(
		ColumnPatcher cp,
		Table<Common.Mine> table1,
		int i1,
		Table<Common.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].detectionRange);
			return;
		}
		cp.PackSingleFull(table1.data[i1].detectionRange, table2.data[i2].detectionRange);
	}

	/// <summary>
	/// Restores detectionRange.
	/// </summary>
	public static void DoCApplyMinedetectionRange(
		ColumnPatcher cp,
		Table<Common.Mine> table1,
		int i1,
		Table<Common.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].detectionRange = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].detectionRange = cp.UnpackSingleFull(table1.data[i1].detectionRange);
	}

	/// <summary>
	/// Bundle a price row points at, packed as an ID.
	/// </summary>
	public static void DoCDiffPricebundle(
		ColumnPatcher cp,
		Table<Common.Price> table1,
		int i1,
		Table<Common.Price> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bundle);
			return;
		}
		cp.PackID(table1.data[i1].bundle, table2.data[i2].bundle);
	}

	/// <summary>
	/// Restores the price's bundle ID.
	/// </summary>
	public static void DoCApplyPricebundle(
		ColumnPatcher cp,
		Table<Common.Price> table1,
		int i1,
		Table<Common.Price> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bundle = cp.UnpackID();
			return;
		}
		table2.data[i2].bundle = cp.UnpackID(table1.data[i1].bundle);
	}

	/// <summary>
	/// Amount of a price entry, a signed int.
	/// </summary>
	public static void DoCDiffPriceContentamount(
		ColumnPatcher cp,
		Table<Common.PriceContent> table1,
		int i1,
		Table<Common.PriceContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Restores the price amount.
	/// </summary>
	public static void DoCApplyPriceContentamount(
		ColumnPatcher cp,
		Table<Common.PriceContent> table1,
		int i1,
		Table<Common.PriceContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// Currency is an ID column here, not an enum.
	/// </summary>
	public static void DoCDiffPriceContentcurrency(
		ColumnPatcher cp,
		Table<Common.PriceContent> table1,
		int i1,
		Table<Common.PriceContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].currency);
			return;
		}
		cp.PackID(table1.data[i1].currency, table2.data[i2].currency);
	}

	/// <summary>
	/// Restores the currency ID.
	/// </summary>
	public static void DoCApplyPriceContentcurrency(
		ColumnPatcher cp,
		Table<Common.PriceContent> table1,
		int i1,
		Table<Common.PriceContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].currency = cp.UnpackID();
			return;
		}
		table2.data[i2].currency = cp.UnpackID(table1.data[i1].currency);
	}

	/// <summary>
	/// Parent price ID of the content row; ProductVk.price, by contrast, is an int.
	/// </summary>
	public static void DoCDiffPriceContentprice(
		ColumnPatcher cp,
		Table<Common.PriceContent> table1,
		int i1,
		Table<Common.PriceContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].price);
			return;
		}
		cp.PackID(table1.data[i1].price, table2.data[i2].price);
	}

	/// <summary>
	/// Restores the price ID.
	/// </summary>
	public static void DoCApplyPriceContentprice(
		ColumnPatcher cp,
		Table<Common.PriceContent> table1,
		int i1,
		Table<Common.PriceContent> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].price = cp.UnpackID();
			return;
		}
		table2.data[i2].price = cp.UnpackID(table1.data[i1].price);
	}

	/// <summary>
	/// Product name, always a full string.
	/// </summary>
	public static void DoCDiffProductVkname(
		ColumnPatcher cp,
		Table<Common.ProductVk> table1,
		int i1,
		Table<Common.ProductVk> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Reads the product name into table2.
	/// </summary>
	public static void DoCApplyProductVkname(
		ColumnPatcher cp,
		Table<Common.ProductVk> table1,
		int i1,
		Table<Common.ProductVk> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// This price is a signed int, not an ID, so it uses PackSInt32.
	/// </summary>
	public static void DoCDiffProductVkprice(
		ColumnPatcher cp,
		Table<Common.ProductVk> table1,
		int i1,
		Table<Common.ProductVk> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].price);
			return;
		}
		cp.PackSInt32(table1.data[i1].price, table2.data[i2].price);
	}

	/// <summary>
	/// Restores the integer price.
	/// </summary>
	public static void DoCApplyProductVkprice(
		ColumnPatcher cp,
		Table<Common.ProductVk> table1,
		int i1,
		Table<Common.ProductVk> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].price = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].price = cp.UnpackSInt32(table1.data[i1].price);
	}

	/// <summary>
	/// Repair cost limit, a signed int.
	/// </summary>
	public static void DoCDiffRepairItemcostLimit(
		ColumnPatcher cp,
		Table<Common.RepairItem> table1,
		int i1,
		Table<Common.RepairItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].costLimit);
			return;
		}
		cp.PackSInt32(table1.data[i1].costLimit, table2.data[i2].costLimit);
	}

	/// <summary>
	/// Restores costLimit.
	/// </summary>
	public static void DoCApplyRepairItemcostLimit(
		ColumnPatcher cp,
		Table<Common.RepairItem> table1,
		int i1,
		Table<Common.RepairItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].costLimit = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].costLimit = cp.UnpackSInt32(table1.data[i1].costLimit);
	}

	/// <summary>
	/// Fragility, a signed int.
	/// </summary>
	public static void DoCDiffRepairItemfragility(
		ColumnPatcher cp,
		Table<Common.RepairItem> table1,
		int i1,
		Table<Common.RepairItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].fragility);
			return;
		}
		cp.PackSInt32(table1.data[i1].fragility, table2.data[i2].fragility);
	}

	/// <summary>
	/// Restores fragility.
	/// </summary>
	public static void DoCApplyRepairItemfragility(
		ColumnPatcher cp,
		Table<Common.RepairItem> table1,
		int i1,
		Table<Common.RepairItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].fragility = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].fragility = cp.UnpackSInt32(table1.data[i1].fragility);
	}

	/// <summary>
	/// Repair cost, a signed int.
	/// </summary>
	public static void DoCDiffRepairItemrepairCost(
		ColumnPatcher cp,
		Table<Common.RepairItem> table1,
		int i1,
		Table<Common.RepairItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].repairCost);
			return;
		}
		cp.PackSInt32(table1.data[i1].repairCost, table2.data[i2].repairCost);
	}

	/// <summary>
	/// Restores repairCost.
	/// </summary>
	public static void DoCApplyRepairItemrepairCost(
		ColumnPatcher cp,
		Table<Common.RepairItem> table1,
		int i1,
		Table<Common.RepairItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].repairCost = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].repairCost = cp.UnpackSInt32(table1.data[i1].repairCost);
	}

	/// <summary>
	/// Subscription status name, sent in full.
	/// </summary>
	public static void DoCDiffSubscriptionStatusname(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatus> table1,
		int i1,
		Table<Common.SubscriptionStatus> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	/// <summary>
	/// Reads the status name into table2.
	/// </summary>
	public static void DoCApplySubscriptionStatusname(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatus> table1,
		int i1,
		Table<Common.SubscriptionStatus> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}

	/// <summary>
	/// Item ID the award multiplier applies to.
	/// </summary>
	public static void DoCDiffSubscriptionStatusAwardMultiplieritem(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatusAwardMultiplier> table1,
		int i1,
		Table<Common.SubscriptionStatusAwardMultiplier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Restores that item ID.
	/// </summary>
	public static void DoCApplySubscriptionStatusAwardMultiplieritem(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatusAwardMultiplier> table1,
		int i1,
		Table<Common.SubscriptionStatusAwardMultiplier> table2,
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

	/// <summary>
	/// Multiplier value, a float.
	/// </summary>
	public static void DoCDiffSubscriptionStatusAwardMultipliermultiplier(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatusAwardMultiplier> table1,
		int i1,
		Table<Common.SubscriptionStatusAwardMultiplier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].multiplier);
			return;
		}
		cp.PackSingleFull(table1.data[i1].multiplier, table2.data[i2].multiplier);
	}

	/// <summary>
	/// Restores the multiplier.
	/// </summary>
	public static void DoCApplySubscriptionStatusAwardMultipliermultiplier(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatusAwardMultiplier> table1,
		int i1,
		Table<Common.SubscriptionStatusAwardMultiplier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].multiplier = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].multiplier = cp.UnpackSingleFull(table1.data[i1].multiplier);
	}

	/// <summary>
	/// Status ID of the multiplier row.
	/// </summary>
	public static void DoCDiffSubscriptionStatusAwardMultiplierstatus(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatusAwardMultiplier> table1,
		int i1,
		Table<Common.SubscriptionStatusAwardMultiplier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].status);
			return;
		}
		cp.PackID(table1.data[i1].status, table2.data[i2].status);
	}

	/// <summary>
	/// Restores the status ID.
	/// </summary>
	public static void DoCApplySubscriptionStatusAwardMultiplierstatus(
		ColumnPatcher cp,
		Table<Common.SubscriptionStatusAwardMultiplier> table1,
		int i1,
		Table<Common.SubscriptionStatusAwardMultiplier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].status = cp.UnpackID();
			return;
		}
		table2.data[i2].status = cp.UnpackID(table1.data[i1].status);
	}

	/// <summary>
	/// Weapon slotMask uses the WeaponModifierSlot enum, carried as uint.
	/// </summary>
	public static void DoCDiffWeaponslotMask(
		ColumnPatcher cp,
		Table<Common.Weapon> table1,
		int i1,
		Table<Common.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].slotMask);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].slotMask, (uint)table2.data[i2].slotMask);
	}

	/// <summary>
	/// Casts back to WeaponModifierSlot, the same enum that WeaponModifier.slot uses.
	/// </summary>
	public static void DoCApplyWeaponslotMask(
		ColumnPatcher cp,
		Table<Common.Weapon> table1,
		int i1,
		Table<Common.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slotMask = (Common.WeaponModifierSlot)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].slotMask = (Common.WeaponModifierSlot)cp.UnpackUInt32((uint)table1.data[i1].slotMask);
	}

	/// <summary>
	/// Weapon stats mirror the clothing ones: six float characteristics through PackSingleFull.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatscharacteristic1(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic1);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic1, table2.data[i2].characteristic1);
	}

	/// <summary>
	/// Restores characteristic1 of the weapon stats row.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatscharacteristic1(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic1 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic1 = cp.UnpackSingleFull(table1.data[i1].characteristic1);
	}

	/// <summary>
	/// Second weapon stat, a float.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatscharacteristic2(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic2);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic2, table2.data[i2].characteristic2);
	}

	/// <summary>
	/// Restores characteristic2.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatscharacteristic2(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic2 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic2 = cp.UnpackSingleFull(table1.data[i1].characteristic2);
	}

	/// <summary>
	/// Third weapon stat, a float.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatscharacteristic3(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic3);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic3, table2.data[i2].characteristic3);
	}

	/// <summary>
	/// Restores characteristic3.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatscharacteristic3(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic3 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic3 = cp.UnpackSingleFull(table1.data[i1].characteristic3);
	}

	/// <summary>
	/// Fourth weapon stat, a float.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatscharacteristic4(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic4);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic4, table2.data[i2].characteristic4);
	}

	/// <summary>
	/// Restores characteristic4.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatscharacteristic4(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic4 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic4 = cp.UnpackSingleFull(table1.data[i1].characteristic4);
	}

	/// <summary>
	/// Fifth weapon stat, a float.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatscharacteristic5(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic5);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic5, table2.data[i2].characteristic5);
	}

	/// <summary>
	/// Restores characteristic5.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatscharacteristic5(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic5 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic5 = cp.UnpackSingleFull(table1.data[i1].characteristic5);
	}

	/// <summary>
	/// Sixth weapon stat, a float.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatscharacteristic6(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].characteristic6);
			return;
		}
		cp.PackSingleFull(table1.data[i1].characteristic6, table2.data[i2].characteristic6);
	}

	/// <summary>
	/// Restores characteristic6.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatscharacteristic6(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characteristic6 = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].characteristic6 = cp.UnpackSingleFull(table1.data[i1].characteristic6);
	}

	/// <summary>
	/// Level of a weapon stats row, a signed int.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatslevel(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].level);
			return;
		}
		cp.PackSInt32(table1.data[i1].level, table2.data[i2].level);
	}

	/// <summary>
	/// Restores the stats level.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatslevel(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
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

	/// <summary>
	/// Weapon the stats row belongs to, as an ID.
	/// </summary>
	public static void DoCDiffWeaponDisplayStatsweapon(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weapon);
			return;
		}
		cp.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
	}

	/// <summary>
	/// Restores the weapon ID.
	/// </summary>
	public static void DoCApplyWeaponDisplayStatsweapon(
		ColumnPatcher cp,
		Table<Common.WeaponDisplayStats> table1,
		int i1,
		Table<Common.WeaponDisplayStats> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weapon = cp.UnpackID();
			return;
		}
		table2.data[i2].weapon = cp.UnpackID(table1.data[i1].weapon);
	}

	/// <summary>
	/// Modifier slot enum sent as uint in both branches.
	/// </summary>
	public static void DoCDiffWeaponModifierslot(
		ColumnPatcher cp,
		Table<Common.WeaponModifier> table1,
		int i1,
		Table<Common.WeaponModifier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].slot);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].slot, (uint)table2.data[i2].slot);
	}

	/// <summary>
	/// Casts the unpacked uint back to WeaponModifierSlot.
	/// </summary>
	public static void DoCApplyWeaponModifierslot(
		ColumnPatcher cp,
		Table<Common.WeaponModifier> table1,
		int i1,
		Table<Common.WeaponModifier> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slot = (Common.WeaponModifierSlot)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].slot = (Common.WeaponModifierSlot)cp.UnpackUInt32((uint)table1.data[i1].slot);
	}

	/// <summary>
	/// Modifier ID of a fit row.
	/// </summary>
	public static void DoCDiffWeaponModifierFitmodifier(
		ColumnPatcher cp,
		Table<Common.WeaponModifierFit> table1,
		int i1,
		Table<Common.WeaponModifierFit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].modifier);
			return;
		}
		cp.PackID(table1.data[i1].modifier, table2.data[i2].modifier);
	}

	/// <summary>
	/// Restores the modifier ID.
	/// </summary>
	public static void DoCApplyWeaponModifierFitmodifier(
		ColumnPatcher cp,
		Table<Common.WeaponModifierFit> table1,
		int i1,
		Table<Common.WeaponModifierFit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].modifier = cp.UnpackID();
			return;
		}
		table2.data[i2].modifier = cp.UnpackID(table1.data[i1].modifier);
	}

	/// <summary>
	/// Weapon ID of a fit row.
	/// </summary>
	public static void DoCDiffWeaponModifierFitweapon(
		ColumnPatcher cp,
		Table<Common.WeaponModifierFit> table1,
		int i1,
		Table<Common.WeaponModifierFit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weapon);
			return;
		}
		cp.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
	}

	/// <summary>
	/// Restores the weapon ID, reading table1 only when i1 is not -1.
	/// </summary>
	public static void DoCApplyWeaponModifierFitweapon(
		ColumnPatcher cp,
		Table<Common.WeaponModifierFit> table1,
		int i1,
		Table<Common.WeaponModifierFit> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weapon = cp.UnpackID();
			return;
		}
		table2.data[i2].weapon = cp.UnpackID(table1.data[i1].weapon);
	}
}
