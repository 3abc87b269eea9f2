/*
 * Unpacks a CharSheetParamOperator's oper as a uint, using table1's oper as the baseline when i1
 * is not -1. It then casts the result back to CharSheetParamModifierOperator.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCApplyCharSheetParamOperatoroper(
		ColumnPatcher cp,
		Table<CharSheetParamOperator> table1,
		int i1,
		Table<CharSheetParamOperator> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			// The cast accepts any uint, so the field can end up holding a number that names no
			// operator.
			component.oper = (CharSheetParamModifierOperator)cp_.UnpackUInt32();
		}
		else
		{
			component.oper = (CharSheetParamModifierOperator)cp_.UnpackUInt32((uint)table1.data[i1].oper);
		}
	}
}
