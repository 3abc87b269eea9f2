/*
 * Packs the whole name string of a CharSheetParamName row; no baseline is used, so i1 is ignored.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffCharSheetParamNamename(
		ColumnPatcher cp,
		Table<CharSheetParamName> table1,
		int i1,
		Table<CharSheetParamName> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}
}
