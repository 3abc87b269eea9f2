/*
 * Each CharacterSheetParams column gets a pair of static methods: a Diff method that writes one
 * row's value for that column into a Common.ColumnPatcher, and an Apply method that reads a value
 * back out of the patcher into a row. In both methods, i2 picks the target row in table2 and i1
 * picks a base row in table1. When i1 is -1 there is no base, so the single-value PackSingleFull
 * or UnpackSingleFull overload is used. Otherwise the table1 value is also passed: as the first
 * argument when packing, and as the only argument when unpacking. Diff methods only read the two
 * tables, while each Apply method writes exactly one field of table2.data[i2]. The class is
 * partial, so these methods sit beside other ILGenerated members declared elsewhere.
 */
using System;
using ES;

public static partial class ILGenerated {
    /// <summary>
    /// Packs pickupAmmo for row i2. With i1 = -1 and i2 = 4 this is
    /// PackSingleFull(table2.data[4].pickupAmmo). With i1 = 2 and i2 = 4 it is
    /// PackSingleFull(table1.data[2].pickupAmmo, table2.data[4].pickupAmmo).
    /// </summary>
    public static void DoCDiffCharacterSheetParamspickupAmmo(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        // The -1 check runs before table1 is touched, so table1.data is never indexed with -1 and
        // table1 is not read at all on this path.
        if (i1 == -1) {
            // With no base row, only the new value goes into the patcher.
            cp.PackSingleFull(table2.data[i2].pickupAmmo);
            
        } else {
            // The table1 value is passed first and the table2 value second. The matching Apply
            // method later hands only that first, base value back to UnpackSingleFull.
            cp.PackSingleFull(table1.data[i1].pickupAmmo, table2.data[i2].pickupAmmo);
            
        }
    }
    
    /// <summary>
    /// Reverses the pickupAmmo Diff. Given the same i1 as that Diff call, the single-value unpack
    /// meets the single-value pack, and the base-aware unpack meets the base-aware pack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamspickupAmmo(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        // The ref local makes the assignments below write into the element stored in table2.data
        // rather than into a copy, which matters if CharacterSheetParams is a value type.
        // table2.data[i2] is indexed here on both paths, before the i1 check.
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // Without a base row, the new pickupAmmo comes from the patcher alone.
            row.pickupAmmo = cp.UnpackSingleFull();
            
        } else {
            // The argument is evaluated before the assignment. So even when table1 and table2 are
            // the same table and i1 equals i2, UnpackSingleFull receives the row's previous
            // pickupAmmo as its base.
            row.pickupAmmo = cp.UnpackSingleFull(table1.data[i1].pickupAmmo);
            
        }
    }
    
    /// <summary>
    /// Same shape as the pickupAmmo Diff, for pickupHealth. With i1 = 0 and i2 = 0, the index-0 row
    /// of each table is read, one from table1 and one from table2.
    /// </summary>
    public static void DoCDiffCharacterSheetParamspickupHealth(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            // Here only table2 is read; whatever table1 holds has no effect on the packed data.
            cp.PackSingleFull(table2.data[i2].pickupHealth);
            
        } else {
            cp.PackSingleFull(table1.data[i1].pickupHealth, table2.data[i2].pickupHealth);
            
        }
    }
    
    /// <summary>
    /// Writes only pickupHealth. Every other field of table2.data[i2] keeps whatever it held before
    /// the call.
    /// </summary>
    public static void DoCApplyCharacterSheetParamspickupHealth(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.pickupHealth = cp.UnpackSingleFull();
            
        } else {
            // On this path the table1 row must exist at index i1, because its pickupHealth is read
            // as the base.
            row.pickupHealth = cp.UnpackSingleFull(table1.data[i1].pickupHealth);
            
        }
    }
    
    /// <summary>
    /// Packs regenerationAmount for row i2, reading table1 only when i1 is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsregenerationAmount(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].regenerationAmount);
            
        } else {
            // The pair is the base value from row i1 of table1 followed by the current value from
            // row i2 of table2.
            cp.PackSingleFull(table1.data[i1].regenerationAmount, table2.data[i2].regenerationAmount);
            
        }
    }
    
    /// <summary>
    /// Restores regenerationAmount into row i2 of table2. table1 is used only as a read-only source
    /// of the base value.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsregenerationAmount(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.regenerationAmount = cp.UnpackSingleFull();
            
        } else {
            // For i1 = 1 and i2 = 6, this reads table1.data[1].regenerationAmount and stores the
            // unpacked result in table2.data[6].regenerationAmount.
            row.regenerationAmount = cp.UnpackSingleFull(table1.data[i1].regenerationAmount);
            
        }
    }
    
    /// <summary>
    /// Packs regenerationCooldown. Each Diff call issues exactly one PackSingleFull call, whichever
    /// branch runs.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsregenerationCooldown(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].regenerationCooldown);
            
        } else {
            // Both values come from this one column, so the pair always describes the same field
            // in two rows.
            cp.PackSingleFull(table1.data[i1].regenerationCooldown, table2.data[i2].regenerationCooldown);
            
        }
    }
    
    /// <summary>
    /// Restores regenerationCooldown. Each Apply call makes exactly one UnpackSingleFull call, so
    /// it consumes as many patcher reads as the matching Diff made writes.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsregenerationCooldown(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // Single-value unpack, used only when the caller marks the row as having no base with
            // -1.
            row.regenerationCooldown = cp.UnpackSingleFull();
            
        } else {
            row.regenerationCooldown = cp.UnpackSingleFull(table1.data[i1].regenerationCooldown);
            
        }
    }
    
    /// <summary>
    /// Packs regenerationThreshold for row i2. As with every Diff here, neither table is modified.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsregenerationThreshold(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].regenerationThreshold);
            
        } else {
            // With i1 = 7 and i2 = 7, row 7 of table1 and row 7 of table2 are paired for this
            // column.
            cp.PackSingleFull(table1.data[i1].regenerationThreshold, table2.data[i2].regenerationThreshold);
            
        }
    }
    
    /// <summary>
    /// Restores regenerationThreshold. The choice between the two unpack calls depends only on
    /// whether i1 is -1, never on the field's value.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsregenerationThreshold(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.regenerationThreshold = cp.UnpackSingleFull();
            
        } else {
            // The base is read through table1.data[i1] at the moment of the call, so a change to
            // that row before Apply runs changes the base used.
            row.regenerationThreshold = cp.UnpackSingleFull(table1.data[i1].regenerationThreshold);
            
        }
    }
    
    /// <summary>
    /// Packs regenerationTickTime. Any i1 other than exactly -1 is treated as a real table1 index.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsregenerationTickTime(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            // With i1 = -1 and i2 = 0, only table2.data[0].regenerationTickTime is packed.
            cp.PackSingleFull(table2.data[i2].regenerationTickTime);
            
        } else {
            cp.PackSingleFull(table1.data[i1].regenerationTickTime, table2.data[i2].regenerationTickTime);
            
        }
    }
    
    /// <summary>
    /// Restores regenerationTickTime. The target row is reached through the ref taken first, before
    /// the branch is chosen.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsregenerationTickTime(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.regenerationTickTime = cp.UnpackSingleFull();
            
        } else {
            // Base-aware unpack: the table1 value supplied here matches the first argument packed
            // by the matching Diff when both calls use the same i1.
            row.regenerationTickTime = cp.UnpackSingleFull(table1.data[i1].regenerationTickTime);
            
        }
    }
    
    /// <summary>
    /// Packs reloadOneByOne. The value is handed to PackSingleFull as read from the row, with no
    /// conversion in this method.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsreloadOneByOne(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].reloadOneByOne);
            
        } else {
            // Base row first, new row second, as in every two-value pack in this class.
            cp.PackSingleFull(table1.data[i1].reloadOneByOne, table2.data[i2].reloadOneByOne);
            
        }
    }
    
    /// <summary>
    /// Restores reloadOneByOne. The unpacked value is assigned straight to the field, with no check
    /// or conversion here.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsreloadOneByOne(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.reloadOneByOne = cp.UnpackSingleFull();
            
        } else {
            // With i1 = 3, the base passed in is table1.data[3].reloadOneByOne.
            row.reloadOneByOne = cp.UnpackSingleFull(table1.data[i1].reloadOneByOne);
            
        }
    }
    
    /// <summary>
    /// Packs seeAllyTraps for row i2. The patcher cp is the only thing this method changes.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsseeAllyTraps(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            // No base row: table1 is not read, so table1.data may even be empty on this path.
            cp.PackSingleFull(table2.data[i2].seeAllyTraps);
            
        } else {
            cp.PackSingleFull(table1.data[i1].seeAllyTraps, table2.data[i2].seeAllyTraps);
            
        }
    }
    
    /// <summary>
    /// Restores seeAllyTraps into table2.data[i2]. Only the row at i2 is touched.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsseeAllyTraps(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.seeAllyTraps = cp.UnpackSingleFull();
            
        } else {
            // The table1 value serves only as an input here; the table1 row itself is not written.
            row.seeAllyTraps = cp.UnpackSingleFull(table1.data[i1].seeAllyTraps);
            
        }
    }
    
    /// <summary>
    /// Packs seeEnemyTraps using the same branch rule on i1 as every other column.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsseeEnemyTraps(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].seeEnemyTraps);
            
        } else {
            // For i1 = 0 and i2 = 2, this packs table1.data[0].seeEnemyTraps followed by
            // table2.data[2].seeEnemyTraps.
            cp.PackSingleFull(table1.data[i1].seeEnemyTraps, table2.data[i2].seeEnemyTraps);
            
        }
    }
    
    /// <summary>
    /// Restores seeEnemyTraps. Indices follow the Diff's meaning: i1 is in table1, i2 in table2.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsseeEnemyTraps(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // Single-value path; the result depends only on what the patcher yields.
            row.seeEnemyTraps = cp.UnpackSingleFull();
            
        } else {
            row.seeEnemyTraps = cp.UnpackSingleFull(table1.data[i1].seeEnemyTraps);
            
        }
    }
    
    /// <summary>
    /// Packs seeMarkedEnemyThroughTheWalls for row i2, reading the base row only when i1 is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsseeMarkedEnemyThroughTheWalls(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].seeMarkedEnemyThroughTheWalls);
            
        } else {
            // Reads the same field from both tables, so the pair always holds two values of this
            // one column.
            cp.PackSingleFull(table1.data[i1].seeMarkedEnemyThroughTheWalls, table2.data[i2].seeMarkedEnemyThroughTheWalls);
            
        }
    }
    
    /// <summary>
    /// Restores seeMarkedEnemyThroughTheWalls. The field is replaced whole, not combined with its
    /// old value in table2.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsseeMarkedEnemyThroughTheWalls(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.seeMarkedEnemyThroughTheWalls = cp.UnpackSingleFull();
            
        } else {
            // Note the base comes from table1, not from the current value in table2.data[i2]; the
            // old table2 value is simply overwritten.
            row.seeMarkedEnemyThroughTheWalls = cp.UnpackSingleFull(table1.data[i1].seeMarkedEnemyThroughTheWalls);
            
        }
    }
    
    /// <summary>
    /// Packs shockDecayTime. Diff methods take the same parameter list as Apply methods, so a
    /// caller can treat any Diff or Apply method as the same kind of callback.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsshockDecayTime(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].shockDecayTime);
            
        } else {
            // For i1 = 5 and i2 = 1, the pair is table1.data[5].shockDecayTime and
            // table2.data[1].shockDecayTime.
            cp.PackSingleFull(table1.data[i1].shockDecayTime, table2.data[i2].shockDecayTime);
            
        }
    }
    
    /// <summary>
    /// Restores shockDecayTime into table2.data[i2] through the ref local, on whichever branch
    /// runs.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsshockDecayTime(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.shockDecayTime = cp.UnpackSingleFull();
            
        } else {
            // Base-aware read. An out-of-range i1 other than -1 fails at this index rather than
            // being treated as "no base".
            row.shockDecayTime = cp.UnpackSingleFull(table1.data[i1].shockDecayTime);
            
        }
    }
    
    /// <summary>
    /// Packs shockFrictionMultiplier. Which overload is used depends only on i1, never on i2.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsshockFrictionMultiplier(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].shockFrictionMultiplier);
            
        } else {
            // Packs the base from table1 together with the current value from table2 for this
            // column.
            cp.PackSingleFull(table1.data[i1].shockFrictionMultiplier, table2.data[i2].shockFrictionMultiplier);
            
        }
    }
    
    /// <summary>
    /// Restores shockFrictionMultiplier. Only this one field of the target row changes.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsshockFrictionMultiplier(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // The -1 path reads from the patcher without any table1 value.
            row.shockFrictionMultiplier = cp.UnpackSingleFull();
            
        } else {
            row.shockFrictionMultiplier = cp.UnpackSingleFull(table1.data[i1].shockFrictionMultiplier);
            
        }
    }
    
    /// <summary>
    /// Packs sniper for row i2, with the base from table1 row i1 when i1 is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniper(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            // With i1 = -1 and i2 = 9, the packed value is table2.data[9].sniper.
            cp.PackSingleFull(table2.data[i2].sniper);
            
        } else {
            cp.PackSingleFull(table1.data[i1].sniper, table2.data[i2].sniper);
            
        }
    }
    
    /// <summary>
    /// Restores sniper. Whatever UnpackSingleFull returns is stored as-is.
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniper(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.sniper = cp.UnpackSingleFull();
            
        } else {
            // The table1 row is read here only; its sniper field is passed in as the base and left
            // unchanged.
            row.sniper = cp.UnpackSingleFull(table1.data[i1].sniper);
            
        }
    }
    
    /// <summary>
    /// Packs sniperSwayAmplitude. The columns in this class are independent, so packing one never
    /// touches another field.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniperSwayAmplitude(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].sniperSwayAmplitude);
            
        } else {
            // Two-value form: base first from table1, then the current value from table2.
            cp.PackSingleFull(table1.data[i1].sniperSwayAmplitude, table2.data[i2].sniperSwayAmplitude);
            
        }
    }
    
    /// <summary>
    /// Restores sniperSwayAmplitude into row i2 of table2.
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniperSwayAmplitude(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // No-base path, chosen only for i1 exactly equal to -1.
            row.sniperSwayAmplitude = cp.UnpackSingleFull();
            
        } else {
            row.sniperSwayAmplitude = cp.UnpackSingleFull(table1.data[i1].sniperSwayAmplitude);
            
        }
    }
    
    /// <summary>
    /// Packs sniperSwayAmplitudeMultiplier. This column is handled separately from
    /// sniperSwayAmplitude, each with its own pair of methods.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniperSwayAmplitudeMultiplier(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].sniperSwayAmplitudeMultiplier);
            
        } else {
            // For i1 = 2 and i2 = 2, row 2 of each table supplies one of the two values.
            cp.PackSingleFull(table1.data[i1].sniperSwayAmplitudeMultiplier, table2.data[i2].sniperSwayAmplitudeMultiplier);
            
        }
    }
    
    /// <summary>
    /// Restores sniperSwayAmplitudeMultiplier. The target row is fixed by i2 before the branch is
    /// chosen.
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniperSwayAmplitudeMultiplier(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.sniperSwayAmplitudeMultiplier = cp.UnpackSingleFull();
            
        } else {
            // The base argument is the table1 value, taken before the assignment happens.
            row.sniperSwayAmplitudeMultiplier = cp.UnpackSingleFull(table1.data[i1].sniperSwayAmplitudeMultiplier);
            
        }
    }
    
    /// <summary>
    /// Packs sniperSwayIncreaseSpeed for row i2. Like every Diff here, it returns nothing; its only
    /// effect goes through cp.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniperSwayIncreaseSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].sniperSwayIncreaseSpeed);
            
        } else {
            // Base and current value for this one column, read from row i1 and row i2
            // respectively.
            cp.PackSingleFull(table1.data[i1].sniperSwayIncreaseSpeed, table2.data[i2].sniperSwayIncreaseSpeed);
            
        }
    }
    
    /// <summary>
    /// Restores sniperSwayIncreaseSpeed. Only table2 is written.
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniperSwayIncreaseSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // Without a base, only the patcher decides the stored value.
            row.sniperSwayIncreaseSpeed = cp.UnpackSingleFull();
            
        } else {
            row.sniperSwayIncreaseSpeed = cp.UnpackSingleFull(table1.data[i1].sniperSwayIncreaseSpeed);
            
        }
    }
    
    /// <summary>
    /// Packs sniperSwaySpeedPitch. It follows the same rule on i1 as its Yaw counterpart below.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniperSwaySpeedPitch(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].sniperSwaySpeedPitch);
            
        } else {
            // With i1 = 4 and i2 = 0, this packs table1.data[4].sniperSwaySpeedPitch and then
            // table2.data[0].sniperSwaySpeedPitch.
            cp.PackSingleFull(table1.data[i1].sniperSwaySpeedPitch, table2.data[i2].sniperSwaySpeedPitch);
            
        }
    }
    
    /// <summary>
    /// Restores sniperSwaySpeedPitch into table2.data[i2].
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniperSwaySpeedPitch(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.sniperSwaySpeedPitch = cp.UnpackSingleFull();
            
        } else {
            // Base-aware unpack using the table1 row named by i1.
            row.sniperSwaySpeedPitch = cp.UnpackSingleFull(table1.data[i1].sniperSwaySpeedPitch);
            
        }
    }
    
    /// <summary>
    /// Packs sniperSwaySpeedYaw. Independent of the Pitch column; each is packed by its own call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniperSwaySpeedYaw(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].sniperSwaySpeedYaw);
            
        } else {
            // Reads the yaw value from both the base and the current row.
            cp.PackSingleFull(table1.data[i1].sniperSwaySpeedYaw, table2.data[i2].sniperSwaySpeedYaw);
            
        }
    }
    
    /// <summary>
    /// Restores sniperSwaySpeedYaw. Only this field of the target row changes.
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniperSwaySpeedYaw(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // Single-value path when i1 is -1.
            row.sniperSwaySpeedYaw = cp.UnpackSingleFull();
            
        } else {
            row.sniperSwaySpeedYaw = cp.UnpackSingleFull(table1.data[i1].sniperSwaySpeedYaw);
            
        }
    }
    
    /// <summary>
    /// Packs sniperSwayStabilizationSpeed for row i2, reading table1 only when there is a base row.
    /// </summary>
    public static void DoCDiffCharacterSheetParamssniperSwayStabilizationSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].sniperSwayStabilizationSpeed);
            
        } else {
            // Base from table1 comes first and the current value from table2 second.
            cp.PackSingleFull(table1.data[i1].sniperSwayStabilizationSpeed, table2.data[i2].sniperSwayStabilizationSpeed);
            
        }
    }
    
    /// <summary>
    /// Restores sniperSwayStabilizationSpeed. The ref local is taken before the branch, so
    /// table2.data[i2] must be a valid index even on the -1 path.
    /// </summary>
    public static void DoCApplyCharacterSheetParamssniperSwayStabilizationSpeed(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.sniperSwayStabilizationSpeed = cp.UnpackSingleFull();
            
        } else {
            // With i1 = 8, the base is table1.data[8].sniperSwayStabilizationSpeed.
            row.sniperSwayStabilizationSpeed = cp.UnpackSingleFull(table1.data[i1].sniperSwayStabilizationSpeed);
            
        }
    }
    
    /// <summary>
    /// Packs speedLimitBackward. Each speed-limit column, including the aim variant, has its own
    /// Diff and Apply pair.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspeedLimitBackward(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].speedLimitBackward);
            
        } else {
            // Pairs the base and current backward speed limits, one value from each table.
            cp.PackSingleFull(table1.data[i1].speedLimitBackward, table2.data[i2].speedLimitBackward);
            
        }
    }
    
    /// <summary>
    /// Restores speedLimitBackward into the target row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspeedLimitBackward(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // No base row: the value comes from the patcher alone.
            row.speedLimitBackward = cp.UnpackSingleFull();
            
        } else {
            row.speedLimitBackward = cp.UnpackSingleFull(table1.data[i1].speedLimitBackward);
            
        }
    }
    
    /// <summary>
    /// Packs speedLimitBackwardAim, separate from speedLimitBackward above.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspeedLimitBackwardAim(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].speedLimitBackwardAim);
            
        } else {
            // For i1 = 1 and i2 = 3, this packs table1.data[1].speedLimitBackwardAim followed by
            // table2.data[3].speedLimitBackwardAim.
            cp.PackSingleFull(table1.data[i1].speedLimitBackwardAim, table2.data[i2].speedLimitBackwardAim);
            
        }
    }
    
    /// <summary>
    /// Restores speedLimitBackwardAim. Other speed-limit fields in the row are left unchanged.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspeedLimitBackwardAim(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.speedLimitBackwardAim = cp.UnpackSingleFull();
            
        } else {
            // Base-aware unpack with the table1 value for this column.
            row.speedLimitBackwardAim = cp.UnpackSingleFull(table1.data[i1].speedLimitBackwardAim);
            
        }
    }
    
    /// <summary>
    /// Packs speedLimitForward for row i2. Exactly one patcher write per call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspeedLimitForward(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].speedLimitForward);
            
        } else {
            // Two-value pack of the base row's value and the current row's value.
            cp.PackSingleFull(table1.data[i1].speedLimitForward, table2.data[i2].speedLimitForward);
            
        }
    }
    
    /// <summary>
    /// Restores speedLimitForward through the ref into table2.data.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspeedLimitForward(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.speedLimitForward = cp.UnpackSingleFull();
            
        } else {
            // The table1 value is read only; table1 is never written by any Apply method here.
            row.speedLimitForward = cp.UnpackSingleFull(table1.data[i1].speedLimitForward);
            
        }
    }
    
    /// <summary>
    /// Packs speedLimitForwardAim, handled as its own column.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspeedLimitForwardAim(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].speedLimitForwardAim);
            
        } else {
            // With i1 = 0 and i2 = 5, this pairs table1.data[0] and table2.data[5] for this field.
            cp.PackSingleFull(table1.data[i1].speedLimitForwardAim, table2.data[i2].speedLimitForwardAim);
            
        }
    }
    
    /// <summary>
    /// Restores speedLimitForwardAim. Exactly one patcher read per call.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspeedLimitForwardAim(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // Single-value unpack for rows without a base.
            row.speedLimitForwardAim = cp.UnpackSingleFull();
            
        } else {
            row.speedLimitForwardAim = cp.UnpackSingleFull(table1.data[i1].speedLimitForwardAim);
            
        }
    }
    
    /// <summary>
    /// Packs speedLimitSide, following the same rule on i1 as the other speed limits.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspeedLimitSide(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].speedLimitSide);
            
        } else {
            // Base from row i1 of table1, current value from row i2 of table2.
            cp.PackSingleFull(table1.data[i1].speedLimitSide, table2.data[i2].speedLimitSide);
            
        }
    }
    
    /// <summary>
    /// Restores speedLimitSide into row i2.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspeedLimitSide(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.speedLimitSide = cp.UnpackSingleFull();
            
        } else {
            // Base-aware path; i1 must be a valid table1 index here.
            row.speedLimitSide = cp.UnpackSingleFull(table1.data[i1].speedLimitSide);
            
        }
    }
    
    /// <summary>
    /// Packs speedLimitSideAim for row i2.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspeedLimitSideAim(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].speedLimitSideAim);
            
        } else {
            // Pairs the base and current side-aim limits for this column.
            cp.PackSingleFull(table1.data[i1].speedLimitSideAim, table2.data[i2].speedLimitSideAim);
            
        }
    }
    
    /// <summary>
    /// Restores speedLimitSideAim. The rest of the row is left as it was.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspeedLimitSideAim(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // With i1 = -1, only the patcher supplies the value.
            row.speedLimitSideAim = cp.UnpackSingleFull();
            
        } else {
            row.speedLimitSideAim = cp.UnpackSingleFull(table1.data[i1].speedLimitSideAim);
            
        }
    }
    
    /// <summary>
    /// Packs spreadADS. Like every Diff here, it reads table1 only when i1 is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspreadADS(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].spreadADS);
            
        } else {
            // For i1 = 6 and i2 = 2, this packs table1.data[6].spreadADS and then
            // table2.data[2].spreadADS.
            cp.PackSingleFull(table1.data[i1].spreadADS, table2.data[i2].spreadADS);
            
        }
    }
    
    /// <summary>
    /// Restores spreadADS into table2.data[i2].
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspreadADS(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.spreadADS = cp.UnpackSingleFull();
            
        } else {
            // The base is the table1 value, evaluated before the field is overwritten.
            row.spreadADS = cp.UnpackSingleFull(table1.data[i1].spreadADS);
            
        }
    }
    
    /// <summary>
    /// Packs spreadDecayRate for row i2.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspreadDecayRate(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].spreadDecayRate);
            
        } else {
            // Base value first, then the current value.
            cp.PackSingleFull(table1.data[i1].spreadDecayRate, table2.data[i2].spreadDecayRate);
            
        }
    }
    
    /// <summary>
    /// Restores spreadDecayRate. Only this field changes in the target row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspreadDecayRate(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            // No-base path using the single-value unpack.
            row.spreadDecayRate = cp.UnpackSingleFull();
            
        } else {
            row.spreadDecayRate = cp.UnpackSingleFull(table1.data[i1].spreadDecayRate);
            
        }
    }
    
    /// <summary>
    /// Packs spreadFireAdd. The patcher cp is its only side effect.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspreadFireAdd(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].spreadFireAdd);
            
        } else {
            // Pairs the base and current spreadFireAdd values.
            cp.PackSingleFull(table1.data[i1].spreadFireAdd, table2.data[i2].spreadFireAdd);
            
        }
    }
    
    /// <summary>
    /// Restores spreadFireAdd through the ref into table2.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspreadFireAdd(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.spreadFireAdd = cp.UnpackSingleFull();
            
        } else {
            // With i1 = 2, the base passed in is table1.data[2].spreadFireAdd.
            row.spreadFireAdd = cp.UnpackSingleFull(table1.data[i1].spreadFireAdd);
            
        }
    }
    
    /// <summary>
    /// Packs spreadMax. No relation to spreadMin is enforced here; each column is packed on its
    /// own.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspreadMax(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].spreadMax);
            
        } else {
            // Base from table1 and current value from table2 for the upper spread value.
            cp.PackSingleFull(table1.data[i1].spreadMax, table2.data[i2].spreadMax);
            
        }
    }
    
    /// <summary>
    /// Restores spreadMax. No check against spreadMin is made when the value is written.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspreadMax(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.spreadMax = cp.UnpackSingleFull();
            
        } else {
            // Base-aware unpack for spreadMax using row i1 of table1.
            row.spreadMax = cp.UnpackSingleFull(table1.data[i1].spreadMax);
            
        }
    }
    
    /// <summary>
    /// Packs spreadMin, with the same branch rule on i1 as spreadMax.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspreadMin(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            cp.PackSingleFull(table2.data[i2].spreadMin);
            
        } else {
            // For i1 = 0 and i2 = 0, this reads spreadMin from row 0 of both tables.
            cp.PackSingleFull(table1.data[i1].spreadMin, table2.data[i2].spreadMin);
            
        }
    }
    
    /// <summary>
    /// Restores spreadMin into table2.data[i2].
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspreadMin(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        ref Common.CharacterSheetParams row = ref table2.data[i2];
        if (i1 == -1) {
            row.spreadMin = cp.UnpackSingleFull();
            
        } else {
            // The table1 base value is read before the assignment to the target row.
            row.spreadMin = cp.UnpackSingleFull(table1.data[i1].spreadMin);
            
        }
    }
    
    /// <summary>
    /// Packs spreadMoveAddRate for row i2, adding the table1 base only when i1 is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsspreadMoveAddRate(Common.ColumnPatcher cp, ES.Table<Common.CharacterSheetParams> table1, System.Int32 i1, ES.Table<Common.CharacterSheetParams> table2, System.Int32 i2) {
        if (i1 == -1) {
            // With i1 = -1 and i2 = 1, only table2.data[1].spreadMoveAddRate is packed.
            cp.PackSingleFull(table2.data[i2].spreadMoveAddRate);
            
        } else {
            // Two-value form: the base from row i1 of table1, then the current value from row i2
            // of table2.
            cp.PackSingleFull(table1.data[i1].spreadMoveAddRate, table2.data[i2].spreadMoveAddRate);
            
        }
    }
}
