/*
 * Packs a CardMoveState's state as a uint. It adds table1's state as the baseline only when the
 * row has a table1 index.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffCardMoveStatestate(
		ColumnPatcher cp,
		Table<CardMoveState> table1,
		int i1,
		Table<CardMoveState> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			// i1 of -1 leaves table1 untouched and packs the new state on its own.
			cp_.PackUInt32((uint)table2.data[i2].state);
		}
		else
		{
			cp_.PackUInt32((uint)table1.data[i1].state, (uint)table2.data[i2].state);
		}
	}
}
