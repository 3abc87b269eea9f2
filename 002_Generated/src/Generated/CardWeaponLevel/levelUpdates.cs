/*
 * Unpacks a CardWeaponLevel's level into table2's row. It uses table1's level as the baseline
 * under the same i1 test as DoCDiffCardWeaponLevellevel.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCApplyCardWeaponLevellevel(
		ColumnPatcher cp,
		Table<CardWeaponLevel> table1,
		int i1,
		Table<CardWeaponLevel> table2,
		int i2
	)
	{
		// The ref makes the assignment land in table2's stored row rather than in a local copy.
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
