/*
 * Packs a CardWeaponLevel's level as a signed 32-bit value. Table1's level serves as the baseline
 * when i1 is not -1.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCDiffCardWeaponLevellevel(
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
			cp_.PackSInt32(table2.data[i2].level);
		}
		else
		{
			cp_.PackSInt32(table1.data[i1].level, table2.data[i2].level);
		}
	}
}
