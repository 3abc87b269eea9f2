/*
 * Unpacks a MapRequiredPlayerLevel's level into table2's row through a ref. It reads against
 * table1's level under the same i1 test as the diff side.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCApplyMapRequiredPlayerLevellevel(
		ColumnPatcher cp,
		Table<MapRequiredPlayerLevel> table1,
		int i1,
		Table<MapRequiredPlayerLevel> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			component.level = cp_.UnpackSInt32();
		}
		else
		{
			component.level = cp_.UnpackSInt32(table1.data[i1].level);
		}
	}
}
