/*
 * Packs the weapon ID of a CardWeaponLevel row. Table1's weapon goes along as the baseline unless
 * i1 is -1.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffCardWeaponLevelweapon(
		ColumnPatcher cp,
		Table<CardWeaponLevel> table1,
		int i1,
		Table<CardWeaponLevel> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			cp_.PackID(table2.data[i2].weapon);
		}
		else
		{
			cp_.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
		}
	}
}
