using ES;

public static partial class ILGenerated
{
	public static void DoCDiffCharacterSheetParamsgunKickCenterAccMagnitude(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickCenterAccMagnitude);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickCenterAccMagnitude, (aNew.data[aNewRow]).gunKickCenterAccMagnitude);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickCenterAccMagnitude(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickCenterAccMagnitude = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickCenterAccMagnitude = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickCenterAccMagnitude);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickDeadZone(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickDeadZone);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickDeadZone, (aNew.data[aNewRow]).gunKickDeadZone);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickDeadZone(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickDeadZone = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickDeadZone = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickDeadZone);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickLimitX(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickLimitX);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickLimitX, (aNew.data[aNewRow]).gunKickLimitX);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickLimitX(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickLimitX = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickLimitX = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickLimitX);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickLimitY(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickLimitY);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickLimitY, (aNew.data[aNewRow]).gunKickLimitY);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickLimitY(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickLimitY = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickLimitY = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickLimitY);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickReducedKickBullets(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickReducedKickBullets);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickReducedKickBullets, (aNew.data[aNewRow]).gunKickReducedKickBullets);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickReducedKickBullets(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickReducedKickBullets = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickReducedKickBullets = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickReducedKickBullets);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickReducedKickPercent(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickReducedKickPercent);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickReducedKickPercent, (aNew.data[aNewRow]).gunKickReducedKickPercent);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickReducedKickPercent(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickReducedKickPercent = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickReducedKickPercent = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickReducedKickPercent);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickSpeedDecay(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickSpeedDecay);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickSpeedDecay, (aNew.data[aNewRow]).gunKickSpeedDecay);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickSpeedDecay(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickSpeedDecay = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickSpeedDecay = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickSpeedDecay);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickSpeedMax(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickSpeedMax);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickSpeedMax, (aNew.data[aNewRow]).gunKickSpeedMax);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickSpeedMax(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickSpeedMax = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickSpeedMax = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickSpeedMax);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickStaticDecay(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickStaticDecay);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickStaticDecay, (aNew.data[aNewRow]).gunKickStaticDecay);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickStaticDecay(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickStaticDecay = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickStaticDecay = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickStaticDecay);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickVelocityDeadZone(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickVelocityDeadZone);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickVelocityDeadZone, (aNew.data[aNewRow]).gunKickVelocityDeadZone);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickVelocityDeadZone(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickVelocityDeadZone = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickVelocityDeadZone = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickVelocityDeadZone);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickVMaxX(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickVMaxX);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickVMaxX, (aNew.data[aNewRow]).gunKickVMaxX);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickVMaxX(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickVMaxX = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickVMaxX = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickVMaxX);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickVMaxY(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickVMaxY);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickVMaxY, (aNew.data[aNewRow]).gunKickVMaxY);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickVMaxY(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickVMaxY = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickVMaxY = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickVMaxY);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickVMinX(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickVMinX);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickVMinX, (aNew.data[aNewRow]).gunKickVMinX);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickVMinX(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickVMinX = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickVMinX = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickVMinX);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsgunKickVMinY(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).gunKickVMinY);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).gunKickVMinY, (aNew.data[aNewRow]).gunKickVMinY);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsgunKickVMinY(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.gunKickVMinY = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.gunKickVMinY = lPatcher.UnpackSingleFull(aOld.data[aOldRow].gunKickVMinY);
		}
	}
	
	public static void DoCDiffCharacterSheetParamshealth(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).health);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).health, (aNew.data[aNewRow]).health);
		}
	}
	
	public static void DoCApplyCharacterSheetParamshealth(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.health = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.health = lPatcher.UnpackSingleFull(aOld.data[aOldRow].health);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsjumpCDMinToJump(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).jumpCDMinToJump);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).jumpCDMinToJump, (aNew.data[aNewRow]).jumpCDMinToJump);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsjumpCDMinToJump(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.jumpCDMinToJump = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.jumpCDMinToJump = lPatcher.UnpackSingleFull(aOld.data[aOldRow].jumpCDMinToJump);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsjumpCDRegainSpeed(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).jumpCDRegainSpeed);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).jumpCDRegainSpeed, (aNew.data[aNewRow]).jumpCDRegainSpeed);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsjumpCDRegainSpeed(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.jumpCDRegainSpeed = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.jumpCDRegainSpeed = lPatcher.UnpackSingleFull(aOld.data[aOldRow].jumpCDRegainSpeed);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsknifeDamageMin(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).knifeDamageMin);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).knifeDamageMin, (aNew.data[aNewRow]).knifeDamageMin);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsknifeDamageMin(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.knifeDamageMin = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.knifeDamageMin = lPatcher.UnpackSingleFull(aOld.data[aOldRow].knifeDamageMin);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsknifeDamagePercent(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).knifeDamagePercent);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).knifeDamagePercent, (aNew.data[aNewRow]).knifeDamagePercent);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsknifeDamagePercent(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.knifeDamagePercent = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.knifeDamagePercent = lPatcher.UnpackSingleFull(aOld.data[aOldRow].knifeDamagePercent);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsknifeDuration(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).knifeDuration);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).knifeDuration, (aNew.data[aNewRow]).knifeDuration);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsknifeDuration(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.knifeDuration = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.knifeDuration = lPatcher.UnpackSingleFull(aOld.data[aOldRow].knifeDuration);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsknifeRadius(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).knifeRadius);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).knifeRadius, (aNew.data[aNewRow]).knifeRadius);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsknifeRadius(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.knifeRadius = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.knifeRadius = lPatcher.UnpackSingleFull(aOld.data[aOldRow].knifeRadius);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsknifeRange(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).knifeRange);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).knifeRange, (aNew.data[aNewRow]).knifeRange);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsknifeRange(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.knifeRange = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.knifeRange = lPatcher.UnpackSingleFull(aOld.data[aOldRow].knifeRange);
		}
	}
	
	public static void DoCDiffCharacterSheetParamslandingFrictionMultiplier(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).landingFrictionMultiplier);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).landingFrictionMultiplier, (aNew.data[aNewRow]).landingFrictionMultiplier);
		}
	}
	
	public static void DoCApplyCharacterSheetParamslandingFrictionMultiplier(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.landingFrictionMultiplier = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.landingFrictionMultiplier = lPatcher.UnpackSingleFull(aOld.data[aOldRow].landingFrictionMultiplier);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmarkEnemyTime(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).markEnemyTime);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).markEnemyTime, (aNew.data[aNewRow]).markEnemyTime);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmarkEnemyTime(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.markEnemyTime = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.markEnemyTime = lPatcher.UnpackSingleFull(aOld.data[aOldRow].markEnemyTime);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmaxAirSpeed(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).maxAirSpeed);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).maxAirSpeed, (aNew.data[aNewRow]).maxAirSpeed);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmaxAirSpeed(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.maxAirSpeed = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.maxAirSpeed = lPatcher.UnpackSingleFull(aOld.data[aOldRow].maxAirSpeed);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmineCount(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).mineCount);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).mineCount, (aNew.data[aNewRow]).mineCount);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmineCount(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.mineCount = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.mineCount = lPatcher.UnpackSingleFull(aOld.data[aOldRow].mineCount);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmineExplosionDelay(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).mineExplosionDelay);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).mineExplosionDelay, (aNew.data[aNewRow]).mineExplosionDelay);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmineExplosionDelay(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.mineExplosionDelay = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.mineExplosionDelay = lPatcher.UnpackSingleFull(aOld.data[aOldRow].mineExplosionDelay);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmineMaxDamage(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).mineMaxDamage);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).mineMaxDamage, (aNew.data[aNewRow]).mineMaxDamage);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmineMaxDamage(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.mineMaxDamage = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.mineMaxDamage = lPatcher.UnpackSingleFull(aOld.data[aOldRow].mineMaxDamage);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmineMaxDamageDistance(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).mineMaxDamageDistance);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).mineMaxDamageDistance, (aNew.data[aNewRow]).mineMaxDamageDistance);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmineMaxDamageDistance(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.mineMaxDamageDistance = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.mineMaxDamageDistance = lPatcher.UnpackSingleFull(aOld.data[aOldRow].mineMaxDamageDistance);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmineMinDamage(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).mineMinDamage);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).mineMinDamage, (aNew.data[aNewRow]).mineMinDamage);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmineMinDamage(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.mineMinDamage = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.mineMinDamage = lPatcher.UnpackSingleFull(aOld.data[aOldRow].mineMinDamage);
		}
	}
	
	public static void DoCDiffCharacterSheetParamsmineMinDamageDistance(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lPatcher.PackSingleFull((aNew.data[aNewRow]).mineMinDamageDistance);
		}
		else
		{
			lPatcher.PackSingleFull((aOld.data[aOldRow]).mineMinDamageDistance, (aNew.data[aNewRow]).mineMinDamageDistance);
		}
	}
	
	public static void DoCApplyCharacterSheetParamsmineMinDamageDistance(Common.ColumnPatcher aCopy, ES.Table<Common.CharacterSheetParams> aOld, int aOldRow, ES.Table<Common.CharacterSheetParams> aNew, int aNewRow)
	{
		ref Common.CharacterSheetParams lRecord = ref aNew.data [aNewRow];
		Common.ColumnPatcher lPatcher = aCopy;
		if (aOldRow == -1)
		{
			// Add
			lRecord.mineMinDamageDistance = lPatcher.UnpackSingleFull();
		}
		else
		{
			lRecord.mineMinDamageDistance = lPatcher.UnpackSingleFull(aOld.data[aOldRow].mineMinDamageDistance);
		}
	}
}
