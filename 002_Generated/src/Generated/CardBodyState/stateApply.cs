/*
 * Reads a CardBodyState's state back from the column stream into table2's row. It decodes against
 * table1's state when i1 is not -1.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCApplyCardBodyStatestate(
		ColumnPatcher cp,
		Table<CardBodyState> table1,
		int i1,
		Table<CardBodyState> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			// Any uint read here becomes a CharacterState.Body value, because the cast does no
			// range check.
			component.state = (CharacterState.Body)cp_.UnpackUInt32();
		}
		else
		{
			component.state = (CharacterState.Body)cp_.UnpackUInt32((uint)table1.data[i1].state);
		}
	}
}
