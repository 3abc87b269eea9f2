using System.Runtime.CompilerServices;
using ES;
using BEPUutilities;
using Common;

public static partial class ILGenerated
{
    public static void DoCApplyCharacterSheetParamsspreadMoveAddRate(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.spreadMoveAddRate = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.spreadMoveAddRate = patcher.UnpackSingleFull(parent.spreadMoveAddRate);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickCenterAccMagnitude(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickCenterAccMagnitude);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickCenterAccMagnitude, table.data[rowIndex].viewKickCenterAccMagnitude);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickCenterAccMagnitude(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickCenterAccMagnitude = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickCenterAccMagnitude = patcher.UnpackSingleFull(parent.viewKickCenterAccMagnitude);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickPitchLimit(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickPitchLimit);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickPitchLimit, table.data[rowIndex].viewKickPitchLimit);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickPitchLimit(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickPitchLimit = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickPitchLimit = patcher.UnpackSingleFull(parent.viewKickPitchLimit);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickReducedKickBullets(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickReducedKickBullets);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickReducedKickBullets, table.data[rowIndex].viewKickReducedKickBullets);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickReducedKickBullets(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickReducedKickBullets = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickReducedKickBullets = patcher.UnpackSingleFull(parent.viewKickReducedKickBullets);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickReducedKickPercent(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickReducedKickPercent);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickReducedKickPercent, table.data[rowIndex].viewKickReducedKickPercent);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickReducedKickPercent(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickReducedKickPercent = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickReducedKickPercent = patcher.UnpackSingleFull(parent.viewKickReducedKickPercent);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickVMaxX(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMaxX);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickVMaxX, table.data[rowIndex].viewKickVMaxX);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickVMaxX(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickVMaxX = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickVMaxX = patcher.UnpackSingleFull(parent.viewKickVMaxX);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickVMaxY(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMaxY);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickVMaxY, table.data[rowIndex].viewKickVMaxY);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickVMaxY(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickVMaxY = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickVMaxY = patcher.UnpackSingleFull(parent.viewKickVMaxY);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickVMinX(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMinX);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickVMinX, table.data[rowIndex].viewKickVMinX);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickVMinX(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickVMinX = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickVMinX = patcher.UnpackSingleFull(parent.viewKickVMinX);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickVMinY(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMinY);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickVMinY, table.data[rowIndex].viewKickVMinY);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickVMinY(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickVMinY = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickVMinY = patcher.UnpackSingleFull(parent.viewKickVMinY);
        }
    }

    public static void DoCDiffCharacterSheetParamsviewKickYawLimit(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickYawLimit);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.viewKickYawLimit, table.data[rowIndex].viewKickYawLimit);
        }
    }

    public static void DoCApplyCharacterSheetParamsviewKickYawLimit(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.viewKickYawLimit = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.viewKickYawLimit = patcher.UnpackSingleFull(parent.viewKickYawLimit);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponAmmoInClip(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponAmmoInClip);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponAmmoInClip, table.data[rowIndex].weaponAmmoInClip);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponAmmoInClip(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponAmmoInClip = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponAmmoInClip = patcher.UnpackSingleFull(parent.weaponAmmoInClip);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponAmmoInInventory(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponAmmoInInventory);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponAmmoInInventory, table.data[rowIndex].weaponAmmoInInventory);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponAmmoInInventory(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponAmmoInInventory = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponAmmoInInventory = patcher.UnpackSingleFull(parent.weaponAmmoInInventory);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponArmourPenetration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponArmourPenetration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponArmourPenetration, table.data[rowIndex].weaponArmourPenetration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponArmourPenetration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponArmourPenetration = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponArmourPenetration = patcher.UnpackSingleFull(parent.weaponArmourPenetration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageArm(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageArm);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponDamageArm, table.data[rowIndex].weaponDamageArm);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageArm(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponDamageArm = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponDamageArm = patcher.UnpackSingleFull(parent.weaponDamageArm);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageBody(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageBody);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponDamageBody, table.data[rowIndex].weaponDamageBody);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageBody(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponDamageBody = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponDamageBody = patcher.UnpackSingleFull(parent.weaponDamageBody);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageHead(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageHead);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponDamageHead, table.data[rowIndex].weaponDamageHead);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageHead(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponDamageHead = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponDamageHead = patcher.UnpackSingleFull(parent.weaponDamageHead);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageLeg(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageLeg);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponDamageLeg, table.data[rowIndex].weaponDamageLeg);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageLeg(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponDamageLeg = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponDamageLeg = patcher.UnpackSingleFull(parent.weaponDamageLeg);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageOnMaxDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageOnMaxDistance);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponDamageOnMaxDistance, table.data[rowIndex].weaponDamageOnMaxDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageOnMaxDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponDamageOnMaxDistance = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponDamageOnMaxDistance = patcher.UnpackSingleFull(parent.weaponDamageOnMaxDistance);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageOnMinDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageOnMinDistance);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponDamageOnMinDistance, table.data[rowIndex].weaponDamageOnMinDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageOnMinDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponDamageOnMinDistance = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponDamageOnMinDistance = patcher.UnpackSingleFull(parent.weaponDamageOnMinDistance);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponFireBurstInterval(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponFireBurstInterval);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponFireBurstInterval, table.data[rowIndex].weaponFireBurstInterval);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponFireBurstInterval(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponFireBurstInterval = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponFireBurstInterval = patcher.UnpackSingleFull(parent.weaponFireBurstInterval);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponFireBurstLength(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponFireBurstLength);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponFireBurstLength, table.data[rowIndex].weaponFireBurstLength);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponFireBurstLength(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponFireBurstLength = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponFireBurstLength = patcher.UnpackSingleFull(parent.weaponFireBurstLength);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponFireRate(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponFireRate);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponFireRate, table.data[rowIndex].weaponFireRate);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponFireRate(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponFireRate = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponFireRate = patcher.UnpackSingleFull(parent.weaponFireRate);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponHideDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponHideDuration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponHideDuration, table.data[rowIndex].weaponHideDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponHideDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponHideDuration = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponHideDuration = patcher.UnpackSingleFull(parent.weaponHideDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponMaxDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponMaxDistance);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponMaxDistance, table.data[rowIndex].weaponMaxDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponMaxDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponMaxDistance = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponMaxDistance = patcher.UnpackSingleFull(parent.weaponMaxDistance);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponMinDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponMinDistance);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponMinDistance, table.data[rowIndex].weaponMinDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponMinDistance(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponMinDistance = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponMinDistance = patcher.UnpackSingleFull(parent.weaponMinDistance);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadActualPercent(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadActualPercent);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponReloadActualPercent, table.data[rowIndex].weaponReloadActualPercent);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadActualPercent(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponReloadActualPercent = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponReloadActualPercent = patcher.UnpackSingleFull(parent.weaponReloadActualPercent);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadBeginDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadBeginDuration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponReloadBeginDuration, table.data[rowIndex].weaponReloadBeginDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadBeginDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponReloadBeginDuration = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponReloadBeginDuration = patcher.UnpackSingleFull(parent.weaponReloadBeginDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadCancelDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadCancelDuration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponReloadCancelDuration, table.data[rowIndex].weaponReloadCancelDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadCancelDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponReloadCancelDuration = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponReloadCancelDuration = patcher.UnpackSingleFull(parent.weaponReloadCancelDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadDuration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponReloadDuration, table.data[rowIndex].weaponReloadDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponReloadDuration = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponReloadDuration = patcher.UnpackSingleFull(parent.weaponReloadDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadEndDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadEndDuration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponReloadEndDuration, table.data[rowIndex].weaponReloadEndDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadEndDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            target.weaponReloadEndDuration = patcher.UnpackSingleFull();
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            target.weaponReloadEndDuration = patcher.UnpackSingleFull(parent.weaponReloadEndDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadFullDuration(ColumnPatcher p, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ColumnPatcher patcher = p;
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadFullDuration);
        }
        else
        {
            var parent = parentTable.data[parentIndex];
            patcher.PackSingleFull(parent.weaponReloadFullDuration, table.data[rowIndex].weaponReloadFullDuration);
        }
    }
}
