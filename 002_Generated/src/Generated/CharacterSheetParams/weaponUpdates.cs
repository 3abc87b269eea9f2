/*
 * Moves float columns of CharacterSheetParams through the column stream with the full
 * single-precision packers. It holds an apply for weaponReloadFullDuration and a matched diff and
 * apply pair for weaponShowDuration. Each method reads table1 as the baseline only when i1 is not
 * -1, and writes through a ref into table2's row where it applies.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// With i1 of -1 the duration is read without a baseline; otherwise table1's
	/// weaponReloadFullDuration is handed to UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsweaponReloadFullDuration(
		ColumnPatcher cp,
		Table<CharacterSheetParams> table1,
		int i1,
		Table<CharacterSheetParams> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			component.weaponReloadFullDuration = cp_.UnpackSingleFull();
		}
		else
		{
			component.weaponReloadFullDuration = cp_.UnpackSingleFull(table1.data[i1].weaponReloadFullDuration);
		}
	}

	/// <summary>
	/// Writes weaponShowDuration for the row at i2, adding table1's value as the baseline for rows
	/// that have one.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsweaponShowDuration(
		ColumnPatcher cp,
		Table<CharacterSheetParams> table1,
		int i1,
		Table<CharacterSheetParams> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			cp_.PackSingleFull(table2.data[i2].weaponShowDuration);
		}
		else
		{
			// DoCApplyCharacterSheetParamsweaponShowDuration must keep using UnpackSingleFull with
			// this same baseline to read what is written here.
			cp_.PackSingleFull(table1.data[i1].weaponShowDuration, table2.data[i2].weaponShowDuration);
		}
	}

	/// <summary>
	/// Reads weaponShowDuration back into table2's row, using the same i1 test and baseline as the
	/// diff above.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsweaponShowDuration(
		ColumnPatcher cp,
		Table<CharacterSheetParams> table1,
		int i1,
		Table<CharacterSheetParams> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			component.weaponShowDuration = cp_.UnpackSingleFull();
		}
		else
		{
			component.weaponShowDuration = cp_.UnpackSingleFull(table1.data[i1].weaponShowDuration);
		}
	}
}
