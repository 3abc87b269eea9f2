/*
 * Packs oper as a uint, on its own for rows with i1 of -1 and otherwise with table1's oper. This
 * matches the read in DoCApplyCharSheetParamOperatoroper.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffCharSheetParamOperatoroper(
		ColumnPatcher cp,
		Table<CharSheetParamOperator> table1,
		int i1,
		Table<CharSheetParamOperator> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			cp_.PackUInt32((uint)table2.data[i2].oper);
		}
		else
		{
			cp_.PackUInt32((uint)table1.data[i1].oper, (uint)table2.data[i2].oper);
		}
	}
}
