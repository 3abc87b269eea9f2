/*
 * Packs and unpacks single fields of CharacterSheetParams rows through a ColumnPatcher, with
 * static methods that each handle one field in one direction. A Diff method reads the field from
 * table.data[rowIndex] and packs it alone when parentIndex is -1, or packs it together with the
 * same field of parentTable.data[parentIndex]. An Apply method writes the field of the row in
 * place, from an argument-free unpack when there is no parent or from an unpack given the parent's
 * field otherwise. A Diff and Apply for one field round-trip only when both see the same parent
 * row, because the one-value pack pairs with the argument-free unpack and the two-value pack pairs
 * with the parent-argument unpack. The methods keep no state of their own beyond the patcher and
 * tables passed in.
 */
using System.Runtime.CompilerServices;
using ES;
using BEPUutilities;
using Common;

public static partial class ILGenerated
{
    /// <summary>
    /// Sets only spreadMoveAddRate of row rowIndex and leaves every other field of that row as it
    /// was, so a row's columns can be restored by separate calls.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsspreadMoveAddRate(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        // The ref aliases the row's own storage, so the assignments below land in the table
        // itself. If CharacterSheetParams is a value type, copying the row into an ordinary local
        // would write to the copy, and the table would keep its old value.
        ref CharacterSheetParams target = ref table.data[rowIndex];
        // Only exactly -1 means the row has no parent. Any other negative index falls into the
        // else branch and is used to index parentTable.data.
        if (parentIndex == -1)
        {
            target.spreadMoveAddRate = patcher.UnpackSingleFull();
        }
        else
        {
            // The parent's current value is evaluated as the argument before UnpackSingleFull runs
            // and before the store. The unpacked value is therefore resolved against what the
            // parent row holds at this moment.
            target.spreadMoveAddRate = patcher.UnpackSingleFull(parentTable.data[parentIndex].spreadMoveAddRate);
        }
    }

    /// <summary>
    /// Packs viewKickCenterAccMagnitude of one row. It only reads the tables and writes nothing
    /// back to them; its only output is what it hands the patcher, since it returns nothing.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickCenterAccMagnitude(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        // On this path parentTable is never dereferenced, so a caller with no parent row may pass
        // any table for it without that table being read.
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickCenterAccMagnitude);
        }
        else
        {
            // The parent value is the first argument and the row value the second. The Apply side
            // gives only the parent's value back to the unpack, so the parent must stay in the
            // first position here.
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickCenterAccMagnitude, table.data[rowIndex].viewKickCenterAccMagnitude);
        }
    }

    /// <summary>
    /// A child row is unpacked against its parent's field as that field stands when this runs. The
    /// parent row must therefore already hold its final viewKickCenterAccMagnitude; applying a
    /// child before its parent would resolve it against the parent's earlier value.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickCenterAccMagnitude(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickCenterAccMagnitude = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickCenterAccMagnitude = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickCenterAccMagnitude);
        }
    }

    /// <summary>
    /// Worked case: with parentIndex 3 and rowIndex 7, this calls
    /// PackSingleFull(parentTable.data[3].viewKickPitchLimit, table.data[7].viewKickPitchLimit).
    /// With parentIndex -1 and rowIndex 7, it calls
    /// PackSingleFull(table.data[7].viewKickPitchLimit) and does not look at parentTable.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickPitchLimit(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickPitchLimit);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickPitchLimit, table.data[rowIndex].viewKickPitchLimit);
        }
    }

    /// <summary>
    /// Mirrors the Diff worked case. With parentIndex 3 and rowIndex 7, it calls
    /// UnpackSingleFull(parentTable.data[3].viewKickPitchLimit) and stores the result in
    /// table.data[7].viewKickPitchLimit. With parentIndex -1, it calls UnpackSingleFull() and
    /// stores that instead.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickPitchLimit(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            // Whatever viewKickPitchLimit held before is overwritten without being read, so the
            // row need not be set up for this column before Apply runs.
            target.viewKickPitchLimit = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickPitchLimit = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickPitchLimit);
        }
    }

    /// <summary>
    /// Round-tripping viewKickReducedKickBullets needs the parent's value to be the same when this
    /// packs it and when the Apply counterpart unpacks against it. If the parent's field changes in
    /// between, the child is resolved against a different reference than the one it was packed
    /// with.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickReducedKickBullets(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            // A row with no parent packs its value alone, so it can be read back without any other
            // row.
            patcher.PackSingleFull(table.data[rowIndex].viewKickReducedKickBullets);
        }
        else
        {
            // Both values are evaluated as arguments before PackSingleFull is called. An invalid
            // parentIndex or rowIndex therefore fails before anything reaches the patcher.
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickReducedKickBullets, table.data[rowIndex].viewKickReducedKickBullets);
        }
    }

    /// <summary>
    /// rowIndex must be a valid index into table.data. The ref is taken on the first line, so a bad
    /// rowIndex fails before the patcher is asked for anything.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickReducedKickBullets(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickReducedKickBullets = patcher.UnpackSingleFull();
        }
        else
        {
            // For a parented row, the unpack gets the parent's viewKickReducedKickBullets. A bad
            // parentIndex fails while that argument is evaluated, leaving the target field
            // unchanged.
            target.viewKickReducedKickBullets = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickReducedKickBullets);
        }
    }

    /// <summary>
    /// parentTable and table may be the same Table instance, for example parentIndex 0 and rowIndex
    /// 5 within one table; only the index into each is used.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickReducedKickPercent(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickReducedKickPercent);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickReducedKickPercent, table.data[rowIndex].viewKickReducedKickPercent);
        }
    }

    /// <summary>
    /// If table and parentTable are the same object and parentIndex equals rowIndex, the parent
    /// value is read as the argument before the store. The unpack then sees the value the field
    /// held on entry.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickReducedKickPercent(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickReducedKickPercent = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickReducedKickPercent = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickReducedKickPercent);
        }
    }

    /// <summary>
    /// Only viewKickVMaxX is read here. The row's other fields have no effect on what is packed for
    /// this column.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickVMaxX(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMaxX);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickVMaxX, table.data[rowIndex].viewKickVMaxX);
        }
    }

    /// <summary>
    /// The row is reached only through table.data[rowIndex], and the unpack call carries no row
    /// position. The Apply side must therefore be given the same rowIndex that was packed.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickVMaxX(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickVMaxX = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickVMaxX = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickVMaxX);
        }
    }

    /// <summary>
    /// Diff only reads the row and its parent, so calling it twice for the same row packs
    /// viewKickVMaxY twice. The method does not track which columns were already packed.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickVMaxY(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMaxY);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickVMaxY, table.data[rowIndex].viewKickVMaxY);
        }
    }

    /// <summary>
    /// Assigns through the ref taken above, so afterwards table.data[rowIndex].viewKickVMaxY holds
    /// exactly what the patcher returned, with no clamping or conversion in this method.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickVMaxY(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickVMaxY = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickVMaxY = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickVMaxY);
        }
    }

    /// <summary>
    /// viewKickVMinX and viewKickVMaxX are handled by separate calls. Nothing here ties the minimum
    /// to the maximum or compares one with the other.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickVMinX(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMinX);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickVMinX, table.data[rowIndex].viewKickVMinX);
        }
    }

    /// <summary>
    /// With a parent, the parent's viewKickVMinX is passed in as the reference for the unpack. The
    /// parent row itself is only read here and is never changed.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickVMinX(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickVMinX = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickVMinX = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickVMinX);
        }
    }

    /// <summary>
    /// viewKickVMinY is taken from table.data[rowIndex] as stored at call time, so a caller that
    /// wants the row's latest value packed must finish writing the row first.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickVMinY(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickVMinY);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickVMinY, table.data[rowIndex].viewKickVMinY);
        }
    }

    /// <summary>
    /// rowIndex selects the row that receives viewKickVMinY. parentIndex selects only which value
    /// the unpack is given, never which row is written.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickVMinY(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickVMinY = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickVMinY = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickVMinY);
        }
    }

    /// <summary>
    /// In the parented branch, the parent value comes from parentTable and the child value from
    /// table. parentIndex and rowIndex therefore index different tables unless the two arguments
    /// are the same instance.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsviewKickYawLimit(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].viewKickYawLimit);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].viewKickYawLimit, table.data[rowIndex].viewKickYawLimit);
        }
    }

    /// <summary>
    /// Writes viewKickYawLimit in place and returns nothing, so a caller reading
    /// table.data[rowIndex] afterwards sees the new value directly.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsviewKickYawLimit(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.viewKickYawLimit = patcher.UnpackSingleFull();
        }
        else
        {
            target.viewKickYawLimit = patcher.UnpackSingleFull(parentTable.data[parentIndex].viewKickYawLimit);
        }
    }

    /// <summary>
    /// A parent and child with equal weaponAmmoInClip still go through the two-value pack, because
    /// this method does not skip equal values itself.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponAmmoInClip(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponAmmoInClip);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponAmmoInClip, table.data[rowIndex].weaponAmmoInClip);
        }
    }

    /// <summary>
    /// Two rows sharing one parent are each unpacked against that parent's weaponAmmoInClip.
    /// Changing the parent between the two calls would give the two rows different references.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponAmmoInClip(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponAmmoInClip = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponAmmoInClip = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponAmmoInClip);
        }
    }

    /// <summary>
    /// The row value is the last argument to PackSingleFull in both branches; the parent value,
    /// when there is one, only ever comes before it.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponAmmoInInventory(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponAmmoInInventory);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponAmmoInInventory, table.data[rowIndex].weaponAmmoInInventory);
        }
    }

    /// <summary>
    /// The unpack result is stored only after the call returns. If UnpackSingleFull throws,
    /// weaponAmmoInInventory keeps its previous value.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponAmmoInInventory(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponAmmoInInventory = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponAmmoInInventory = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponAmmoInInventory);
        }
    }

    /// <summary>
    /// The table argument supplies the child row and parentTable supplies the parent. Passing the
    /// two tables in swapped positions would pack the parent's weaponArmourPenetration as if it
    /// were the row's.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponArmourPenetration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponArmourPenetration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponArmourPenetration, table.data[rowIndex].weaponArmourPenetration);
        }
    }

    /// <summary>
    /// The parent's field is read from parentTable and the written row lives in table. A parent
    /// table can therefore be read while its child table is being filled.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponArmourPenetration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponArmourPenetration = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponArmourPenetration = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponArmourPenetration);
        }
    }

    /// <summary>
    /// weaponDamageArm has its own Diff and Apply. The body, head and leg damage columns use
    /// separate methods, so each is packed and unpacked independently of the others.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponDamageArm(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageArm);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponDamageArm, table.data[rowIndex].weaponDamageArm);
        }
    }

    /// <summary>
    /// With parentIndex -1, the unpack takes no argument, so the stored weaponDamageArm depends
    /// only on the patcher and on no row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponDamageArm(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponDamageArm = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponDamageArm = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponDamageArm);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageBody(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageBody);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponDamageBody, table.data[rowIndex].weaponDamageBody);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageBody(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponDamageBody = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponDamageBody = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponDamageBody);
        }
    }

    /// <summary>
    /// When parentIndex is not -1, both parentTable and table are dereferenced, so both must be
    /// non-null on this path. The -1 path reads only table.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponDamageHead(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageHead);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponDamageHead, table.data[rowIndex].weaponDamageHead);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageHead(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponDamageHead = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponDamageHead = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponDamageHead);
        }
    }

    /// <summary>
    /// The tables are left unchanged and the only effect is on the patcher, so a repeated call does
    /// not alter any row.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponDamageLeg(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageLeg);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponDamageLeg, table.data[rowIndex].weaponDamageLeg);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageLeg(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponDamageLeg = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponDamageLeg = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponDamageLeg);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponDamageOnMaxDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageOnMaxDistance);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponDamageOnMaxDistance, table.data[rowIndex].weaponDamageOnMaxDistance);
        }
    }

    /// <summary>
    /// Each branch makes exactly one unpack call, so every Apply of weaponDamageOnMaxDistance makes
    /// one patcher call whether or not the row has a parent.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponDamageOnMaxDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponDamageOnMaxDistance = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponDamageOnMaxDistance = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponDamageOnMaxDistance);
        }
    }

    /// <summary>
    /// Each branch makes exactly one PackSingleFull call, so every Diff of
    /// weaponDamageOnMinDistance adds one pack per row in either parent case.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponDamageOnMinDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponDamageOnMinDistance);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponDamageOnMinDistance, table.data[rowIndex].weaponDamageOnMinDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponDamageOnMinDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponDamageOnMinDistance = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponDamageOnMinDistance = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponDamageOnMinDistance);
        }
    }

    /// <summary>
    /// The parent's weaponFireBurstInterval is read at call time. Packing a child after editing its
    /// parent therefore uses the edited value as the first argument.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponFireBurstInterval(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponFireBurstInterval);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponFireBurstInterval, table.data[rowIndex].weaponFireBurstInterval);
        }
    }

    /// <summary>
    /// The ref target is obtained before parentIndex is checked, so the access to
    /// table.data[rowIndex] tests rowIndex in both branches.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponFireBurstInterval(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponFireBurstInterval = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponFireBurstInterval = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponFireBurstInterval);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponFireBurstLength(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponFireBurstLength);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponFireBurstLength, table.data[rowIndex].weaponFireBurstLength);
        }
    }

    /// <summary>
    /// weaponFireBurstLength is replaced whole in both cases. The parent influences only the
    /// argument given to the unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponFireBurstLength(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponFireBurstLength = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponFireBurstLength = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponFireBurstLength);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponFireRate(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponFireRate);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponFireRate, table.data[rowIndex].weaponFireRate);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponFireRate(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponFireRate = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponFireRate = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponFireRate);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponHideDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponHideDuration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponHideDuration, table.data[rowIndex].weaponHideDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponHideDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponHideDuration = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponHideDuration = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponHideDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponMaxDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponMaxDistance);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponMaxDistance, table.data[rowIndex].weaponMaxDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponMaxDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponMaxDistance = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponMaxDistance = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponMaxDistance);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponMinDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponMinDistance);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponMinDistance, table.data[rowIndex].weaponMinDistance);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponMinDistance(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponMinDistance = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponMinDistance = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponMinDistance);
        }
    }

    /// <summary>
    /// weaponReloadActualPercent is packed exactly as stored. Nothing in this method rescales it or
    /// checks its range.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponReloadActualPercent(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadActualPercent);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponReloadActualPercent, table.data[rowIndex].weaponReloadActualPercent);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadActualPercent(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponReloadActualPercent = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponReloadActualPercent = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponReloadActualPercent);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadBeginDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadBeginDuration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponReloadBeginDuration, table.data[rowIndex].weaponReloadBeginDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadBeginDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponReloadBeginDuration = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponReloadBeginDuration = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponReloadBeginDuration);
        }
    }

    /// <summary>
    /// A parent at index 0 is a real parent, because only -1 selects the parentless branch. The
    /// parent's weaponReloadCancelDuration is then packed first.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponReloadCancelDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadCancelDuration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponReloadCancelDuration, table.data[rowIndex].weaponReloadCancelDuration);
        }
    }

    public static void DoCApplyCharacterSheetParamsweaponReloadCancelDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponReloadCancelDuration = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponReloadCancelDuration = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponReloadCancelDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadDuration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponReloadDuration, table.data[rowIndex].weaponReloadDuration);
        }
    }

    /// <summary>
    /// The unpacked value is stored into weaponReloadDuration even when it equals what the row
    /// already held, because nothing compares the two before the store.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponReloadDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponReloadDuration = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponReloadDuration = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponReloadDuration);
        }
    }

    public static void DoCDiffCharacterSheetParamsweaponReloadEndDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadEndDuration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponReloadEndDuration, table.data[rowIndex].weaponReloadEndDuration);
        }
    }

    /// <summary>
    /// A row packed against parentIndex 4 must be applied with parentIndex 4 again. The same
    /// parentTable.data[4].weaponReloadEndDuration is then passed to the unpack that it was packed
    /// against.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsweaponReloadEndDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        ref CharacterSheetParams target = ref table.data[rowIndex];
        if (parentIndex == -1)
        {
            target.weaponReloadEndDuration = patcher.UnpackSingleFull();
        }
        else
        {
            target.weaponReloadEndDuration = patcher.UnpackSingleFull(parentTable.data[parentIndex].weaponReloadEndDuration);
        }
    }

    /// <summary>
    /// Worked case: with parentIndex 2 and rowIndex 9, this calls
    /// PackSingleFull(parentTable.data[2].weaponReloadFullDuration,
    /// table.data[9].weaponReloadFullDuration). With parentIndex -1, it packs
    /// table.data[9].weaponReloadFullDuration alone.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsweaponReloadFullDuration(ColumnPatcher patcher, Table<CharacterSheetParams> parentTable, int parentIndex, Table<CharacterSheetParams> table, int rowIndex)
    {
        if (parentIndex == -1)
        {
            patcher.PackSingleFull(table.data[rowIndex].weaponReloadFullDuration);
        }
        else
        {
            patcher.PackSingleFull(parentTable.data[parentIndex].weaponReloadFullDuration, table.data[rowIndex].weaponReloadFullDuration);
        }
    }
}
