/*
 * Diff and apply helpers for the individual columns of the two achievement tables that carry data:
 * client in AwardedClient, and index and victimPrimaryWeapon in Kill. Each Diff packs a value from
 * table2.data[i2] into the ColumnPatcher, and the matching Apply unpacks it back into
 * table2.data[i2]. An i1 of -1 means there is no table1 row, so only the new value is packed.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffAwardedClientclient(
		ColumnPatcher cp,
		Table<Common.Game.AwardedClient> table1,
		int i1,
		Table<Common.Game.AwardedClient> table2,
		int i2
	)
	{
		// With a table1 row, the old value is passed along with the new one. Apply picks between
		// UnpackUInt64() and UnpackUInt64(old) by this same test, so the two branches must stay
		// paired.
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].client);
			return;
		}
		cp.PackUInt64(table1.data[i1].client, table2.data[i2].client);
	}

	public static void DoCApplyAwardedClientclient(
		ColumnPatcher cp,
		Table<Common.Game.AwardedClient> table1,
		int i1,
		Table<Common.Game.AwardedClient> table2,
		int i2
	)
	{
		// Only table2 is written. table1 just supplies the earlier value for the two-argument
		// unpack.
		if (i1 == -1)
		{
			table2.data[i2].client = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].client = cp.UnpackUInt64(table1.data[i1].client);
	}

	public static void DoCDiffKillindex(
		ColumnPatcher cp,
		Table<Common.Game.Kill> table1,
		int i1,
		Table<Common.Game.Kill> table2,
		int i2
	)
	{
		// index uses the signed 32-bit pack calls rather than the UInt64 ones used for the other
		// columns, so changing its type means changing both this Diff and the Apply below.
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].index);
			return;
		}
		cp.PackSInt32(table1.data[i1].index, table2.data[i2].index);
	}

	public static void DoCApplyKillindex(
		ColumnPatcher cp,
		Table<Common.Game.Kill> table1,
		int i1,
		Table<Common.Game.Kill> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].index = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].index = cp.UnpackSInt32(table1.data[i1].index);
	}

	public static void DoCDiffKillvictimPrimaryWeapon(
		ColumnPatcher cp,
		Table<Common.Game.Kill> table1,
		int i1,
		Table<Common.Game.Kill> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].victimPrimaryWeapon);
			return;
		}
		cp.PackUInt64(table1.data[i1].victimPrimaryWeapon, table2.data[i2].victimPrimaryWeapon);
	}

	public static void DoCApplyKillvictimPrimaryWeapon(
		ColumnPatcher cp,
		Table<Common.Game.Kill> table1,
		int i1,
		Table<Common.Game.Kill> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].victimPrimaryWeapon = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].victimPrimaryWeapon = cp.UnpackUInt64(table1.data[i1].victimPrimaryWeapon);
	}
}
