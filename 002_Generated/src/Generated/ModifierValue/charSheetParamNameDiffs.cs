/*
 * Packs a ModifierValue's charSheetParamName ID, with table1's ID as the baseline for rows whose
 * i1 is not -1.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffModifierValuecharSheetParamName(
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
			cp_.PackID(table2.data[i2].charSheetParamName);
		}
		else
		{
			cp_.PackID(table1.data[i1].charSheetParamName, table2.data[i2].charSheetParamName);
		}
	}
}
