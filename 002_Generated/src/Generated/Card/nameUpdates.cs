/*
 * Packs a Card's name whole on diff and unpacks it into table2's row on apply; table1 and i1 are
 * never read.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffCardname(
		ColumnPatcher cp,
		Table<Card> table1,
		int i1,
		Table<Card> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	public static void DoCApplyCardname(
		ColumnPatcher cp,
		Table<Card> table1,
		int i1,
		Table<Card> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}
}
