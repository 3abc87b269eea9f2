/*
 * Unpacks the charSheetParamName ID into table2's row. It uses table1's ID as the baseline under
 * the same i1 test as the diff side.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCApplyModifierValuecharSheetParamName(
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
			component.charSheetParamName = cp_.UnpackID();
		}
		else
		{
			component.charSheetParamName = cp_.UnpackID(table1.data[i1].charSheetParamName);
		}
	}
}
