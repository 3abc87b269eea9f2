/*
 * Encodes and restores a run of float columns of Common.CharacterSheetParams rows through a
 * Common.ColumnPatcher, one column per method pair, from gunKickCenterAccMagnitude through
 * mineMinDamageDistance. Each DoCDiff method reads a row's column from table1 and table2 and hands
 * it to cp. The matching DoCApply method reads it back from cp into the row at table2.data[i2]. In
 * both methods an i1 of -1 marks a row that has no table1 counterpart; then only the table2 side
 * is involved. Otherwise the table1 value goes into the pack and the unpack as well, so a diff and
 * its apply need the same i1 for a row. The methods share no state beyond their arguments.
 */
using ES;

public static partial class ILGenerated
{
	/// <summary>
	/// Reads only and writes nothing into either table; its sole output is what it passes to cp. i1
	/// must be -1 or a valid index into table1.data, and i2 must be a valid index into table2.data;
	/// any other negative i1 fails at the array access.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickCenterAccMagnitude(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		// This is the only branch. On this path table1 is never indexed, so a row with no table1
		// counterpart is sent by its table2 value alone: i1 = -1 and i2 = 3 packs just
		// table2.data[3].gunKickCenterAccMagnitude.
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickCenterAccMagnitude);
		}
		else
		{
			// With a matching row, both values go to the two-argument PackSingleFull, table1's
			// first and table2's second. For i1 = 5 and i2 = 2 that is table1.data[5], then
			// table2.data[2].
			cp.PackSingleFull((table1.data[i1]).gunKickCenterAccMagnitude, (table2.data[i2]).gunKickCenterAccMagnitude);
		}
	}
	
	/// <summary>
	/// Apply counterpart of the method above. It picks its UnpackSingleFull overload with the same
	/// i1 test the diff side used to pick its PackSingleFull overload, so both sides must agree on
	/// whether i1 is -1 for this row.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickCenterAccMagnitude(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		// The ref local points at the slot inside table2.data, so the assignment below lands in
		// the table itself. It is taken before the branch, so i2 must be valid even in the Add
		// case.
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickCenterAccMagnitude = cp.UnpackSingleFull();
		}
		else
		{
			// The table1 value is passed into UnpackSingleFull, matching the two-value pack on the
			// diff side; table1 is only read here.
			row.gunKickCenterAccMagnitude = cp.UnpackSingleFull(table1.data[i1].gunKickCenterAccMagnitude);
		}
	}
	
	/// <summary>
	/// gunKickDeadZone diff, with the same shape: it reads the column from both tables and touches
	/// only cp.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickDeadZone(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		// When i1 is -1, table1 is not dereferenced at all, so its contents do not matter for an
		// added row.
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickDeadZone);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickDeadZone, (table2.data[i2]).gunKickDeadZone);
		}
	}
	
	/// <summary>
	/// This sets only gunKickDeadZone on table2.data[i2] and leaves every other field of that row
	/// as it was. A whole row is filled only when each column's apply method runs on it.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickDeadZone(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickDeadZone = cp.UnpackSingleFull();
		}
		else
		{
			// The branch test guards this indexing: with i1 = -1, table1.data[i1] would throw,
			// which is why the Add path never reaches this line.
			row.gunKickDeadZone = cp.UnpackSingleFull(table1.data[i1].gunKickDeadZone);
		}
	}
	
	/// <summary>
	/// gunKickLimitX diff. Each call makes exactly one pack call, and i1 alone chooses which
	/// overload. Equal old and new values still go through the two-argument call; the values never
	/// change the branch.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickLimitX(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickLimitX);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickLimitX, (table2.data[i2]).gunKickLimitX);
		}
	}
	
	/// <summary>
	/// gunKickLimitX apply. It makes exactly one unpack call, mirroring the single pack call of its
	/// diff.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickLimitX(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		// In the Add case nothing comes from table1: i1 = -1 and i2 = 0 sets
		// table2.data[0].gunKickLimitX to whatever UnpackSingleFull returns.
		if (i1 == -1)
		{
			// Add
			row.gunKickLimitX = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickLimitX = cp.UnpackSingleFull(table1.data[i1].gunKickLimitX);
		}
	}
	
	/// <summary>
	/// Y counterpart of the gunKickLimitX diff, with the same branching.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickLimitY(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickLimitY);
		}
		else
		{
			// table1.data[i1] and table2.data[i2] may sit at different indices. The caller decides
			// which rows pair up, and this method does not check that pairing.
			cp.PackSingleFull((table1.data[i1]).gunKickLimitY, (table2.data[i2]).gunKickLimitY);
		}
	}
	
	/// <summary>
	/// Here table2 is both the table searched by i2 and the one written.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickLimitY(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickLimitY = cp.UnpackSingleFull();
		}
		else
		{
			// The unpacked result replaces whatever gunKickLimitY the row held; the previous
			// table2 value is not consulted.
			row.gunKickLimitY = cp.UnpackSingleFull(table1.data[i1].gunKickLimitY);
		}
	}
	
	/// <summary>
	/// gunKickReducedKickBullets diff, sent through the same single-precision pack calls as every
	/// column in this file.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickReducedKickBullets(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickReducedKickBullets);
		}
		else
		{
			// Argument order matters here: old value first, new second, the same order the apply
			// side relies on when it hands over only the table1 value.
			cp.PackSingleFull((table1.data[i1]).gunKickReducedKickBullets, (table2.data[i2]).gunKickReducedKickBullets);
		}
	}
	
	/// <summary>
	/// gunKickReducedKickBullets apply. It writes one field in place through the ref below.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickReducedKickBullets(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickReducedKickBullets = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickReducedKickBullets = cp.UnpackSingleFull(table1.data[i1].gunKickReducedKickBullets);
		}
	}
	
	/// <summary>
	/// gunKickReducedKickPercent diff. Added rows take the one-argument path, matched rows the
	/// two-argument path.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickReducedKickPercent(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickReducedKickPercent);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickReducedKickPercent, (table2.data[i2]).gunKickReducedKickPercent);
		}
	}
	
	/// <summary>
	/// gunKickReducedKickPercent apply. Whatever i1 the diff saw for this row must be passed here
	/// too.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickReducedKickPercent(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickReducedKickPercent = cp.UnpackSingleFull();
		}
		else
		{
			// Example: i1 = 1, i2 = 4 reads table1.data[1].gunKickReducedKickPercent as the
			// argument and stores the result into table2.data[4].
			row.gunKickReducedKickPercent = cp.UnpackSingleFull(table1.data[i1].gunKickReducedKickPercent);
		}
	}
	
	/// <summary>
	/// gunKickSpeedDecay diff. It has no return value; all of its effect goes through cp.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickSpeedDecay(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickSpeedDecay);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickSpeedDecay, (table2.data[i2]).gunKickSpeedDecay);
		}
	}
	
	/// <summary>
	/// gunKickSpeedDecay apply. It mutates table2 and never table1.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickSpeedDecay(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickSpeedDecay = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickSpeedDecay = cp.UnpackSingleFull(table1.data[i1].gunKickSpeedDecay);
		}
	}
	
	/// <summary>
	/// gunKickSpeedMax diff. The -1 check is an exact comparison, so only that value selects the
	/// Add path.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickSpeedMax(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickSpeedMax);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickSpeedMax, (table2.data[i2]).gunKickSpeedMax);
		}
	}
	
	/// <summary>
	/// gunKickSpeedMax apply. A negative i1 other than -1 falls into the else branch and fails at
	/// table1.data[i1].
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickSpeedMax(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickSpeedMax = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickSpeedMax = cp.UnpackSingleFull(table1.data[i1].gunKickSpeedMax);
		}
	}
	
	/// <summary>
	/// gunKickStaticDecay diff, one of the decay columns next to gunKickSpeedDecay, handled
	/// identically.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickStaticDecay(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickStaticDecay);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickStaticDecay, (table2.data[i2]).gunKickStaticDecay);
		}
	}
	
	/// <summary>
	/// gunKickStaticDecay apply. The row reference is resolved once and used by whichever branch
	/// runs.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickStaticDecay(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickStaticDecay = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickStaticDecay = cp.UnpackSingleFull(table1.data[i1].gunKickStaticDecay);
		}
	}
	
	/// <summary>
	/// gunKickVelocityDeadZone diff, separate from the gunKickDeadZone column and packed on its
	/// own.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickVelocityDeadZone(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickVelocityDeadZone);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickVelocityDeadZone, (table2.data[i2]).gunKickVelocityDeadZone);
		}
	}
	
	/// <summary>
	/// gunKickVelocityDeadZone apply. It must pair with its own diff and not with the
	/// gunKickDeadZone methods.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickVelocityDeadZone(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickVelocityDeadZone = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickVelocityDeadZone = cp.UnpackSingleFull(table1.data[i1].gunKickVelocityDeadZone);
		}
	}
	
	/// <summary>
	/// gunKickVMaxX diff, the first of four VMax/VMin axis columns that follow, each with its own
	/// method pair.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickVMaxX(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickVMaxX);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickVMaxX, (table2.data[i2]).gunKickVMaxX);
		}
	}
	
	/// <summary>
	/// gunKickVMaxX apply, restoring one axis value only.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickVMaxX(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickVMaxX = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickVMaxX = cp.UnpackSingleFull(table1.data[i1].gunKickVMaxX);
		}
	}
	
	/// <summary>
	/// gunKickVMaxY diff. Same branching as VMaxX, on the Y field.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickVMaxY(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickVMaxY);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickVMaxY, (table2.data[i2]).gunKickVMaxY);
		}
	}
	
	/// <summary>
	/// gunKickVMaxY apply. It writes into table2.data[i2] through the ref.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickVMaxY(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickVMaxY = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickVMaxY = cp.UnpackSingleFull(table1.data[i1].gunKickVMaxY);
		}
	}
	
	/// <summary>
	/// gunKickVMinX diff. Nothing here compares VMinX with VMaxX; each field is packed
	/// independently.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickVMinX(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickVMinX);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickVMinX, (table2.data[i2]).gunKickVMinX);
		}
	}
	
	/// <summary>
	/// gunKickVMinX apply. Likewise, no ordering between min and max is enforced on restore.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickVMinX(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickVMinX = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickVMinX = cp.UnpackSingleFull(table1.data[i1].gunKickVMinX);
		}
	}
	
	/// <summary>
	/// gunKickVMinY diff, last of the gun-kick columns.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsgunKickVMinY(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).gunKickVMinY);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).gunKickVMinY, (table2.data[i2]).gunKickVMinY);
		}
	}
	
	/// <summary>
	/// gunKickVMinY apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsgunKickVMinY(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.gunKickVMinY = cp.UnpackSingleFull();
		}
		else
		{
			row.gunKickVMinY = cp.UnpackSingleFull(table1.data[i1].gunKickVMinY);
		}
	}
	
	/// <summary>
	/// health diff. Example: an added row at i2 = 7 packs table2.data[7].health alone; a matched
	/// pair i1 = 2, i2 = 7 packs table1.data[2].health, then table2.data[7].health.
	/// </summary>
	public static void DoCDiffCharacterSheetParamshealth(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).health);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).health, (table2.data[i2]).health);
		}
	}
	
	/// <summary>
	/// health apply. The restored value is whatever UnpackSingleFull returns; no clamping or
	/// validation is done here.
	/// </summary>
	public static void DoCApplyCharacterSheetParamshealth(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.health = cp.UnpackSingleFull();
		}
		else
		{
			row.health = cp.UnpackSingleFull(table1.data[i1].health);
		}
	}
	
	/// <summary>
	/// jumpCDMinToJump diff, following the same Add-or-pair rule.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsjumpCDMinToJump(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).jumpCDMinToJump);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).jumpCDMinToJump, (table2.data[i2]).jumpCDMinToJump);
		}
	}
	
	/// <summary>
	/// jumpCDMinToJump apply. The Add branch ignores table1 entirely.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsjumpCDMinToJump(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.jumpCDMinToJump = cp.UnpackSingleFull();
		}
		else
		{
			row.jumpCDMinToJump = cp.UnpackSingleFull(table1.data[i1].jumpCDMinToJump);
		}
	}
	
	/// <summary>
	/// jumpCDRegainSpeed diff. The table1 value is passed only when a matching row exists.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsjumpCDRegainSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).jumpCDRegainSpeed);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).jumpCDRegainSpeed, (table2.data[i2]).jumpCDRegainSpeed);
		}
	}
	
	/// <summary>
	/// jumpCDRegainSpeed apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsjumpCDRegainSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.jumpCDRegainSpeed = cp.UnpackSingleFull();
		}
		else
		{
			row.jumpCDRegainSpeed = cp.UnpackSingleFull(table1.data[i1].jumpCDRegainSpeed);
		}
	}
	
	/// <summary>
	/// knifeDamageMin diff, first of five knife columns, each packed separately.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsknifeDamageMin(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).knifeDamageMin);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).knifeDamageMin, (table2.data[i2]).knifeDamageMin);
		}
	}
	
	/// <summary>
	/// knifeDamageMin apply. No check against knifeDamagePercent or any other column is made.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsknifeDamageMin(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.knifeDamageMin = cp.UnpackSingleFull();
		}
		else
		{
			row.knifeDamageMin = cp.UnpackSingleFull(table1.data[i1].knifeDamageMin);
		}
	}
	
	/// <summary>
	/// knifeDamagePercent diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsknifeDamagePercent(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).knifeDamagePercent);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).knifeDamagePercent, (table2.data[i2]).knifeDamagePercent);
		}
	}
	
	/// <summary>
	/// knifeDamagePercent apply. The branch and ref handling are the same as for knifeDamageMin.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsknifeDamagePercent(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.knifeDamagePercent = cp.UnpackSingleFull();
		}
		else
		{
			row.knifeDamagePercent = cp.UnpackSingleFull(table1.data[i1].knifeDamagePercent);
		}
	}
	
	/// <summary>
	/// knifeDuration diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsknifeDuration(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).knifeDuration);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).knifeDuration, (table2.data[i2]).knifeDuration);
		}
	}
	
	/// <summary>
	/// knifeDuration apply. It writes only this field of the row.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsknifeDuration(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.knifeDuration = cp.UnpackSingleFull();
		}
		else
		{
			row.knifeDuration = cp.UnpackSingleFull(table1.data[i1].knifeDuration);
		}
	}
	
	/// <summary>
	/// knifeRadius diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsknifeRadius(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).knifeRadius);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).knifeRadius, (table2.data[i2]).knifeRadius);
		}
	}
	
	/// <summary>
	/// knifeRadius apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsknifeRadius(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.knifeRadius = cp.UnpackSingleFull();
		}
		else
		{
			row.knifeRadius = cp.UnpackSingleFull(table1.data[i1].knifeRadius);
		}
	}
	
	/// <summary>
	/// knifeRange diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsknifeRange(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).knifeRange);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).knifeRange, (table2.data[i2]).knifeRange);
		}
	}
	
	/// <summary>
	/// knifeRange apply, last of the knife columns.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsknifeRange(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.knifeRange = cp.UnpackSingleFull();
		}
		else
		{
			row.knifeRange = cp.UnpackSingleFull(table1.data[i1].knifeRange);
		}
	}
	
	/// <summary>
	/// landingFrictionMultiplier diff. It packs the raw float with no scaling on this side.
	/// </summary>
	public static void DoCDiffCharacterSheetParamslandingFrictionMultiplier(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).landingFrictionMultiplier);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).landingFrictionMultiplier, (table2.data[i2]).landingFrictionMultiplier);
		}
	}
	
	/// <summary>
	/// landingFrictionMultiplier apply. It stores the unpacked float directly with no scaling on
	/// this side either.
	/// </summary>
	public static void DoCApplyCharacterSheetParamslandingFrictionMultiplier(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.landingFrictionMultiplier = cp.UnpackSingleFull();
		}
		else
		{
			row.landingFrictionMultiplier = cp.UnpackSingleFull(table1.data[i1].landingFrictionMultiplier);
		}
	}
	
	/// <summary>
	/// markEnemyTime diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmarkEnemyTime(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).markEnemyTime);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).markEnemyTime, (table2.data[i2]).markEnemyTime);
		}
	}
	
	/// <summary>
	/// markEnemyTime apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmarkEnemyTime(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.markEnemyTime = cp.UnpackSingleFull();
		}
		else
		{
			row.markEnemyTime = cp.UnpackSingleFull(table1.data[i1].markEnemyTime);
		}
	}
	
	/// <summary>
	/// maxAirSpeed diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmaxAirSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).maxAirSpeed);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).maxAirSpeed, (table2.data[i2]).maxAirSpeed);
		}
	}
	
	/// <summary>
	/// maxAirSpeed apply. The target row must already exist in table2.data at i2; this method does
	/// not grow the array.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmaxAirSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.maxAirSpeed = cp.UnpackSingleFull();
		}
		else
		{
			row.maxAirSpeed = cp.UnpackSingleFull(table1.data[i1].maxAirSpeed);
		}
	}
	
	/// <summary>
	/// mineCount diff. It goes through the same single-precision PackSingleFull calls as the other
	/// columns, first of six mine columns.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmineCount(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).mineCount);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).mineCount, (table2.data[i2]).mineCount);
		}
	}
	
	/// <summary>
	/// mineCount apply. It assigns the result of UnpackSingleFull, just as its diff used the
	/// single-precision pack.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmineCount(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.mineCount = cp.UnpackSingleFull();
		}
		else
		{
			row.mineCount = cp.UnpackSingleFull(table1.data[i1].mineCount);
		}
	}
	
	/// <summary>
	/// mineExplosionDelay diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmineExplosionDelay(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).mineExplosionDelay);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).mineExplosionDelay, (table2.data[i2]).mineExplosionDelay);
		}
	}
	
	/// <summary>
	/// mineExplosionDelay apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmineExplosionDelay(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.mineExplosionDelay = cp.UnpackSingleFull();
		}
		else
		{
			row.mineExplosionDelay = cp.UnpackSingleFull(table1.data[i1].mineExplosionDelay);
		}
	}
	
	/// <summary>
	/// mineMaxDamage diff. Like mineMinDamage, it is packed on its own with no relation checked
	/// between them.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmineMaxDamage(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).mineMaxDamage);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).mineMaxDamage, (table2.data[i2]).mineMaxDamage);
		}
	}
	
	/// <summary>
	/// mineMaxDamage apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmineMaxDamage(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.mineMaxDamage = cp.UnpackSingleFull();
		}
		else
		{
			row.mineMaxDamage = cp.UnpackSingleFull(table1.data[i1].mineMaxDamage);
		}
	}
	
	/// <summary>
	/// mineMaxDamageDistance diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmineMaxDamageDistance(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).mineMaxDamageDistance);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).mineMaxDamageDistance, (table2.data[i2]).mineMaxDamageDistance);
		}
	}
	
	/// <summary>
	/// mineMaxDamageDistance apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmineMaxDamageDistance(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.mineMaxDamageDistance = cp.UnpackSingleFull();
		}
		else
		{
			row.mineMaxDamageDistance = cp.UnpackSingleFull(table1.data[i1].mineMaxDamageDistance);
		}
	}
	
	/// <summary>
	/// mineMinDamage diff.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmineMinDamage(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).mineMinDamage);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).mineMinDamage, (table2.data[i2]).mineMinDamage);
		}
	}
	
	/// <summary>
	/// mineMinDamage apply.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmineMinDamage(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.mineMinDamage = cp.UnpackSingleFull();
		}
		else
		{
			row.mineMinDamage = cp.UnpackSingleFull(table1.data[i1].mineMinDamage);
		}
	}
	
	/// <summary>
	/// mineMinDamageDistance diff, the last column pair in this part of the class.
	/// </summary>
	public static void DoCDiffCharacterSheetParamsmineMinDamageDistance(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		if (i1 == -1)
		{
			// Add
			cp.PackSingleFull((table2.data[i2]).mineMinDamageDistance);
		}
		else
		{
			cp.PackSingleFull((table1.data[i1]).mineMinDamageDistance, (table2.data[i2]).mineMinDamageDistance);
		}
	}
	
	/// <summary>
	/// mineMinDamageDistance apply. As with every apply here, table1 is read only when i1 is not
	/// -1, and only table2.data[i2] changes.
	/// </summary>
	public static void DoCApplyCharacterSheetParamsmineMinDamageDistance(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, int i1, ES.Table<Common.CharacterSheetParams> table2, int i2)
	{
		ref Common.CharacterSheetParams row = ref table2.data [i2];
		if (i1 == -1)
		{
			// Add
			row.mineMinDamageDistance = cp.UnpackSingleFull();
		}
		else
		{
			row.mineMinDamageDistance = cp.UnpackSingleFull(table1.data[i1].mineMinDamageDistance);
		}
	}
}
