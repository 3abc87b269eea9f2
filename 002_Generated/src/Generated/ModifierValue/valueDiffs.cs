/*
 * Packs a ModifierValue's float value at full single precision. Table1's value is added as the
 * baseline for rows that have one.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffModifierValuevalue(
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
			cp_.PackSingleFull(table2.data[i2].value);
		}
		else
		{
			cp_.PackSingleFull(table1.data[i1].value, table2.data[i2].value);
		}
	}
}
