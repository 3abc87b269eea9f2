/*
 * Diffs and applies the card ID of a ModifierValue row as a matched pair. Both test i1 for -1 and,
 * when a table1 row exists, use its card as the baseline. The apply side writes through a ref into
 * table2's stored row.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffModifierValuecard(
		ColumnPatcher cp,
		Table<ModifierValue> table1,
		int i1,
		Table<ModifierValue> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			cp_.PackID(table2.data[i2].card);
		}
		else
		{
			// DoCApplyModifierValuecard passes the same table1 card to UnpackID, so the read
			// matches this write.
			cp_.PackID(table1.data[i1].card, table2.data[i2].card);
		}
	}

	public static void DoCApplyModifierValuecard(
		ColumnPatcher cp,
		Table<ModifierValue> table1,
		int i1,
		Table<ModifierValue> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			// A row with no table1 counterpart reads its card ID without a baseline.
			component.card = cp_.UnpackID();
		}
		else
		{
			component.card = cp_.UnpackID(table1.data[i1].card);
		}
	}
}
