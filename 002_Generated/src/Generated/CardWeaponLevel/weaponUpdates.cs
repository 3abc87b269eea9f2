/*
 * Unpacks the weapon ID into table2's row, with table1's weapon as the baseline when i1 is not -1.
 * This mirrors DoCDiffCardWeaponLevelweapon.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCApplyCardWeaponLevelweapon(
		ColumnPatcher cp,
		Table<CardWeaponLevel> table1,
		int i1,
		Table<CardWeaponLevel> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			component.weapon = cp_.UnpackID();
		}
		else
		{
			component.weapon = cp_.UnpackID(table1.data[i1].weapon);
		}
	}
}
