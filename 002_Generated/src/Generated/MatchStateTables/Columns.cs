/*
 * Per-column diff and apply steps for some ClientScore fields and the TeamScore score field, built
 * on a ColumnPatcher. A Diff step writes one field of table2 row i2 into the patcher. The matching
 * Apply step reads that field back into table2 row i2, so for each column both must be called with
 * the same table1 row. i1 is the table1 row used as the reference, or -1 when there is none.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffClientScoreaimedShots(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		// No reference row: the full value goes out through the one-argument PackSInt32, which the
		// Apply side matches with the no-argument UnpackSInt32.
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].aimedShots);
			return;
		}
		// With a reference row, the table1 value is passed along with the table2 value; the Apply
		// side must pass the same table1 value to UnpackSInt32 to rebuild the field.
		cp.PackSInt32(table1.data[i1].aimedShots, table2.data[i2].aimedShots);
	}

	public static void DoCApplyClientScoreaimedShots(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		// The i1 == -1 choice has to come out the same here as in the matching Diff call, or the
		// stream is read in the wrong form.
		if (i1 == -1)
		{
			table2.data[i2].aimedShots = cp.UnpackSInt32();
			return;
		}
		// Rebuilds table2's value from the stream, using the table1 row as the reference the diff
		// was written against.
		table2.data[i2].aimedShots = cp.UnpackSInt32(table1.data[i1].aimedShots);
	}

	public static void DoCDiffClientScorealiveTime(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].aliveTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].aliveTime, table2.data[i2].aliveTime);
	}

	public static void DoCApplyClientScorealiveTime(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].aliveTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].aliveTime = cp.UnpackSInt32(table1.data[i1].aliveTime);
	}

	public static void DoCDiffClientScoreassists(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].assists);
			return;
		}
		cp.PackSInt32(table1.data[i1].assists, table2.data[i2].assists);
	}

	public static void DoCApplyClientScoreassists(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].assists = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].assists = cp.UnpackSInt32(table1.data[i1].assists);
	}

	public static void DoCDiffClientScoreavatarKills(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].avatarKills);
			return;
		}
		cp.PackSInt32(table1.data[i1].avatarKills, table2.data[i2].avatarKills);
	}

	public static void DoCApplyClientScoreavatarKills(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].avatarKills = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].avatarKills = cp.UnpackSInt32(table1.data[i1].avatarKills);
	}

	public static void DoCDiffClientScorebestKillStreak(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].bestKillStreak);
			return;
		}
		cp.PackSInt32(table1.data[i1].bestKillStreak, table2.data[i2].bestKillStreak);
	}

	public static void DoCApplyClientScorebestKillStreak(
		ColumnPatcher cp,
		Table<Common.Game.ClientScore> table1,
		int i1,
		Table<Common.Game.ClientScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bestKillStreak = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].bestKillStreak = cp.UnpackSInt32(table1.data[i1].bestKillStreak);
	}

	/// <summary>
	/// TeamScore.score uses the same two-form read as the ClientScore columns: a whole value when
	/// i1 is -1, otherwise a value read against the table1 row.
	/// </summary>
	public static void DoCApplyTeamScorescore(
		ColumnPatcher cp,
		Table<Common.Game.TeamScore> table1,
		int i1,
		Table<Common.Game.TeamScore> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].score = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].score = cp.UnpackSInt32(table1.data[i1].score);
	}
}
