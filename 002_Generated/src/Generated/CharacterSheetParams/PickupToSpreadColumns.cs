using System;
using ES;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public static partial class ILGenerated {
    public static void DoCDiffCharacterSheetParamspickupAmmo(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].pickupAmmo);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].pickupAmmo, __tbl__.data[__idx].pickupAmmo);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamspickupAmmo(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.pickupAmmo = cp.UnpackSingleFull();
            
        } else {
            __r.pickupAmmo = cp.UnpackSingleFull(__b__0.data[__idx0].pickupAmmo);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamspickupHealth(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].pickupHealth);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].pickupHealth, __tbl__.data[__idx].pickupHealth);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamspickupHealth(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.pickupHealth = cp.UnpackSingleFull();
            
        } else {
            __r.pickupHealth = cp.UnpackSingleFull(__b__0.data[__idx0].pickupHealth);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsregenerationAmount(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].regenerationAmount);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].regenerationAmount, __tbl__.data[__idx].regenerationAmount);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsregenerationAmount(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.regenerationAmount = cp.UnpackSingleFull();
            
        } else {
            __r.regenerationAmount = cp.UnpackSingleFull(__b__0.data[__idx0].regenerationAmount);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsregenerationCooldown(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].regenerationCooldown);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].regenerationCooldown, __tbl__.data[__idx].regenerationCooldown);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsregenerationCooldown(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.regenerationCooldown = cp.UnpackSingleFull();
            
        } else {
            __r.regenerationCooldown = cp.UnpackSingleFull(__b__0.data[__idx0].regenerationCooldown);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsregenerationThreshold(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].regenerationThreshold);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].regenerationThreshold, __tbl__.data[__idx].regenerationThreshold);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsregenerationThreshold(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.regenerationThreshold = cp.UnpackSingleFull();
            
        } else {
            __r.regenerationThreshold = cp.UnpackSingleFull(__b__0.data[__idx0].regenerationThreshold);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsregenerationTickTime(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].regenerationTickTime);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].regenerationTickTime, __tbl__.data[__idx].regenerationTickTime);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsregenerationTickTime(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.regenerationTickTime = cp.UnpackSingleFull();
            
        } else {
            __r.regenerationTickTime = cp.UnpackSingleFull(__b__0.data[__idx0].regenerationTickTime);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsreloadOneByOne(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].reloadOneByOne);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].reloadOneByOne, __tbl__.data[__idx].reloadOneByOne);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsreloadOneByOne(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.reloadOneByOne = cp.UnpackSingleFull();
            
        } else {
            __r.reloadOneByOne = cp.UnpackSingleFull(__b__0.data[__idx0].reloadOneByOne);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsseeAllyTraps(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].seeAllyTraps);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].seeAllyTraps, __tbl__.data[__idx].seeAllyTraps);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsseeAllyTraps(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.seeAllyTraps = cp.UnpackSingleFull();
            
        } else {
            __r.seeAllyTraps = cp.UnpackSingleFull(__b__0.data[__idx0].seeAllyTraps);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsseeEnemyTraps(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].seeEnemyTraps);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].seeEnemyTraps, __tbl__.data[__idx].seeEnemyTraps);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsseeEnemyTraps(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.seeEnemyTraps = cp.UnpackSingleFull();
            
        } else {
            __r.seeEnemyTraps = cp.UnpackSingleFull(__b__0.data[__idx0].seeEnemyTraps);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsseeMarkedEnemyThroughTheWalls(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].seeMarkedEnemyThroughTheWalls);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].seeMarkedEnemyThroughTheWalls, __tbl__.data[__idx].seeMarkedEnemyThroughTheWalls);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsseeMarkedEnemyThroughTheWalls(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.seeMarkedEnemyThroughTheWalls = cp.UnpackSingleFull();
            
        } else {
            __r.seeMarkedEnemyThroughTheWalls = cp.UnpackSingleFull(__b__0.data[__idx0].seeMarkedEnemyThroughTheWalls);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsshockDecayTime(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].shockDecayTime);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].shockDecayTime, __tbl__.data[__idx].shockDecayTime);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsshockDecayTime(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.shockDecayTime = cp.UnpackSingleFull();
            
        } else {
            __r.shockDecayTime = cp.UnpackSingleFull(__b__0.data[__idx0].shockDecayTime);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsshockFrictionMultiplier(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].shockFrictionMultiplier);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].shockFrictionMultiplier, __tbl__.data[__idx].shockFrictionMultiplier);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsshockFrictionMultiplier(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.shockFrictionMultiplier = cp.UnpackSingleFull();
            
        } else {
            __r.shockFrictionMultiplier = cp.UnpackSingleFull(__b__0.data[__idx0].shockFrictionMultiplier);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniper(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniper);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniper, __tbl__.data[__idx].sniper);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniper(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniper = cp.UnpackSingleFull();
            
        } else {
            __r.sniper = cp.UnpackSingleFull(__b__0.data[__idx0].sniper);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniperSwayAmplitude(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniperSwayAmplitude);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniperSwayAmplitude, __tbl__.data[__idx].sniperSwayAmplitude);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniperSwayAmplitude(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniperSwayAmplitude = cp.UnpackSingleFull();
            
        } else {
            __r.sniperSwayAmplitude = cp.UnpackSingleFull(__b__0.data[__idx0].sniperSwayAmplitude);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniperSwayAmplitudeMultiplier(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniperSwayAmplitudeMultiplier);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniperSwayAmplitudeMultiplier, __tbl__.data[__idx].sniperSwayAmplitudeMultiplier);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniperSwayAmplitudeMultiplier(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniperSwayAmplitudeMultiplier = cp.UnpackSingleFull();
            
        } else {
            __r.sniperSwayAmplitudeMultiplier = cp.UnpackSingleFull(__b__0.data[__idx0].sniperSwayAmplitudeMultiplier);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniperSwayIncreaseSpeed(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniperSwayIncreaseSpeed);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniperSwayIncreaseSpeed, __tbl__.data[__idx].sniperSwayIncreaseSpeed);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniperSwayIncreaseSpeed(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniperSwayIncreaseSpeed = cp.UnpackSingleFull();
            
        } else {
            __r.sniperSwayIncreaseSpeed = cp.UnpackSingleFull(__b__0.data[__idx0].sniperSwayIncreaseSpeed);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniperSwaySpeedPitch(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniperSwaySpeedPitch);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniperSwaySpeedPitch, __tbl__.data[__idx].sniperSwaySpeedPitch);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniperSwaySpeedPitch(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniperSwaySpeedPitch = cp.UnpackSingleFull();
            
        } else {
            __r.sniperSwaySpeedPitch = cp.UnpackSingleFull(__b__0.data[__idx0].sniperSwaySpeedPitch);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniperSwaySpeedYaw(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniperSwaySpeedYaw);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniperSwaySpeedYaw, __tbl__.data[__idx].sniperSwaySpeedYaw);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniperSwaySpeedYaw(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniperSwaySpeedYaw = cp.UnpackSingleFull();
            
        } else {
            __r.sniperSwaySpeedYaw = cp.UnpackSingleFull(__b__0.data[__idx0].sniperSwaySpeedYaw);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamssniperSwayStabilizationSpeed(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].sniperSwayStabilizationSpeed);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].sniperSwayStabilizationSpeed, __tbl__.data[__idx].sniperSwayStabilizationSpeed);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamssniperSwayStabilizationSpeed(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.sniperSwayStabilizationSpeed = cp.UnpackSingleFull();
            
        } else {
            __r.sniperSwayStabilizationSpeed = cp.UnpackSingleFull(__b__0.data[__idx0].sniperSwayStabilizationSpeed);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspeedLimitBackward(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].speedLimitBackward);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].speedLimitBackward, __tbl__.data[__idx].speedLimitBackward);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspeedLimitBackward(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.speedLimitBackward = cp.UnpackSingleFull();
            
        } else {
            __r.speedLimitBackward = cp.UnpackSingleFull(__b__0.data[__idx0].speedLimitBackward);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspeedLimitBackwardAim(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].speedLimitBackwardAim);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].speedLimitBackwardAim, __tbl__.data[__idx].speedLimitBackwardAim);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspeedLimitBackwardAim(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.speedLimitBackwardAim = cp.UnpackSingleFull();
            
        } else {
            __r.speedLimitBackwardAim = cp.UnpackSingleFull(__b__0.data[__idx0].speedLimitBackwardAim);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspeedLimitForward(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].speedLimitForward);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].speedLimitForward, __tbl__.data[__idx].speedLimitForward);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspeedLimitForward(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.speedLimitForward = cp.UnpackSingleFull();
            
        } else {
            __r.speedLimitForward = cp.UnpackSingleFull(__b__0.data[__idx0].speedLimitForward);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspeedLimitForwardAim(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].speedLimitForwardAim);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].speedLimitForwardAim, __tbl__.data[__idx].speedLimitForwardAim);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspeedLimitForwardAim(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.speedLimitForwardAim = cp.UnpackSingleFull();
            
        } else {
            __r.speedLimitForwardAim = cp.UnpackSingleFull(__b__0.data[__idx0].speedLimitForwardAim);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspeedLimitSide(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].speedLimitSide);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].speedLimitSide, __tbl__.data[__idx].speedLimitSide);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspeedLimitSide(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.speedLimitSide = cp.UnpackSingleFull();
            
        } else {
            __r.speedLimitSide = cp.UnpackSingleFull(__b__0.data[__idx0].speedLimitSide);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspeedLimitSideAim(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].speedLimitSideAim);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].speedLimitSideAim, __tbl__.data[__idx].speedLimitSideAim);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspeedLimitSideAim(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.speedLimitSideAim = cp.UnpackSingleFull();
            
        } else {
            __r.speedLimitSideAim = cp.UnpackSingleFull(__b__0.data[__idx0].speedLimitSideAim);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspreadADS(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].spreadADS);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].spreadADS, __tbl__.data[__idx].spreadADS);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspreadADS(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.spreadADS = cp.UnpackSingleFull();
            
        } else {
            __r.spreadADS = cp.UnpackSingleFull(__b__0.data[__idx0].spreadADS);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspreadDecayRate(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].spreadDecayRate);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].spreadDecayRate, __tbl__.data[__idx].spreadDecayRate);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspreadDecayRate(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.spreadDecayRate = cp.UnpackSingleFull();
            
        } else {
            __r.spreadDecayRate = cp.UnpackSingleFull(__b__0.data[__idx0].spreadDecayRate);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspreadFireAdd(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].spreadFireAdd);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].spreadFireAdd, __tbl__.data[__idx].spreadFireAdd);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspreadFireAdd(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.spreadFireAdd = cp.UnpackSingleFull();
            
        } else {
            __r.spreadFireAdd = cp.UnpackSingleFull(__b__0.data[__idx0].spreadFireAdd);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspreadMax(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].spreadMax);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].spreadMax, __tbl__.data[__idx].spreadMax);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspreadMax(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.spreadMax = cp.UnpackSingleFull();
            
        } else {
            __r.spreadMax = cp.UnpackSingleFull(__b__0.data[__idx0].spreadMax);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspreadMin(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].spreadMin);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].spreadMin, __tbl__.data[__idx].spreadMin);
            
        }
    }
    
    public static void DoCApplyCharacterSheetParamsspreadMin(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __e__, System.Int32 __idx) {
        ref Common.CharacterSheetParams __r = ref __e__.data[__idx];
        Common.ColumnPatcher cp = __1;
        if (__idx0 == -1) {
            __r.spreadMin = cp.UnpackSingleFull();
            
        } else {
            __r.spreadMin = cp.UnpackSingleFull(__b__0.data[__idx0].spreadMin);
            
        }
    }
    
    public static void DoCDiffCharacterSheetParamsspreadMoveAddRate(Common.ColumnPatcher __1, ES.Table<Common.CharacterSheetParams> __b__0, System.Int32 __idx0, ES.Table<Common.CharacterSheetParams> __tbl__, System.Int32 __idx) {
        Common.ColumnPatcher __cp = __1;
        if (__idx0 == -1) {
            __cp.PackSingleFull(__tbl__.data[__idx].spreadMoveAddRate);
            
        } else {
            __cp.PackSingleFull(__b__0.data[__idx0].spreadMoveAddRate, __tbl__.data[__idx].spreadMoveAddRate);
            
        }
    }
}
