/*
 * Packs a Map's name whole on diff and overwrites table2's row name on apply; neither side reads
 * table1 or depends on i1.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffMapname(
		ColumnPatcher cp,
		Table<Map> table1,
		int i1,
		Table<Map> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}

	public static void DoCApplyMapname(
		ColumnPatcher cp,
		Table<Map> table1,
		int i1,
		Table<Map> table2,
		int i2
	)
	{
		table2.data[i2].name = cp.UnpackString();
	}
}
