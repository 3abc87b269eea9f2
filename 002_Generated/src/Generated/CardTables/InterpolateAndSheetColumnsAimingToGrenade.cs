public static partial class ILGenerated
{
    /// <summary>
    /// The body is empty, so a call leaves both table sets unchanged and dist has no effect. No
    /// card-table value is blended here.
    /// </summary>
    public static void DoInterpolate( ES.TableSet<Common.CardTables> baseTables, ES.TableSet<Common.CardTables> changedTables, float dist )
    {
    }

    /// <summary>
    /// Writes the name column of one BaseCharacterSheetName row. Unlike the float columns below, it
    /// never looks at baseRow or baseTable, so the full changed string is packed even when a base
    /// row exists.
    /// </summary>
    public static void DoCDiffBaseCharacterSheetNamename( Common.ColumnPatcher patcher, ES.Table<Common.BaseCharacterSheetName> baseTable, int baseRow, ES.Table<Common.BaseCharacterSheetName> changedTable, int changedRow )
    {
        // changedRow must be a valid index into changedTable.data. The string is handed to
        // PackString as it stands, with no comparison against any base name.
        patcher.PackString( changedTable.data[changedRow].name );
    }
    /// <summary>
    /// Reading counterpart of the name diff. It takes one string from the patcher with UnpackString
    /// and stores it in the changed row, again without consulting the base row or baseRow.
    /// </summary>
    public static void DoCApplyBaseCharacterSheetNamename( Common.ColumnPatcher patcher, ES.Table<Common.BaseCharacterSheetName> baseTable, int baseRow, ES.Table<Common.BaseCharacterSheetName> changedTable, int changedRow )
    {
        // The assignment replaces whatever name the changed row held before. The base table is
        // only a parameter here and is never written.
        changedTable.data[changedRow].name = patcher.UnpackString();
    }

    /// <summary>
    /// Every CharacterSheetParams diff method below follows the same pattern for its own float
    /// column. A baseRow of -1 means the changed row has no matching base row. In that case only
    /// the changed value is passed to PackSingleFull. Otherwise the base row's value and the
    /// changed row's value are passed together. Only -1 is tested, so any other baseRow is used as
    /// an index into baseTable and must be in range.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsaimingSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        // Example: with changedRow 4 and baseRow -1, only changedTable.data[4].aimingSpeed is
        // packed. With baseRow 7, baseTable.data[7].aimingSpeed and
        // changedTable.data[4].aimingSpeed go in as a pair, base first.
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].aimingSpeed ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].aimingSpeed, changedTable.data[changedRow].aimingSpeed ); }
    }
    /// <summary>
    /// Packs aimWorldCameraFov with the same two branches as aimingSpeed. A row with no base
    /// counterpart sends one value, and a matched row sends the base and changed values together.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsaimWorldCameraFov( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        // The base value is read only in the else branch, so baseTable.data is never indexed with
        // -1.
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].aimWorldCameraFov ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].aimWorldCameraFov, changedTable.data[changedRow].aimWorldCameraFov ); }
    }
    /// <summary>
    /// Same base-or-standalone packing, applied to the armour column of the changed row.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsarmour( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].armour ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].armour, changedTable.data[changedRow].armour ); }
    }
    /// <summary>
    /// avatarHeight is packed in the one-argument form when baseRow is -1 and in the two-argument
    /// form otherwise.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsavatarHeight( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].avatarHeight ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].avatarHeight, changedTable.data[changedRow].avatarHeight ); }
    }
    /// <summary>
    /// Packs avatarHeightChangeSpeed. Its reading counterpart is
    /// DoCApplyCharacterSheetParamsavatarHeightChangeSpeed, which makes the same baseRow test.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsavatarHeightChangeSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].avatarHeightChangeSpeed ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].avatarHeightChangeSpeed, changedTable.data[changedRow].avatarHeightChangeSpeed ); }
    }
    /// <summary>
    /// beaconCount goes through PackSingleFull like every other column in this group, and the -1
    /// test chooses between the single and paired call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsbeaconCount( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].beaconCount ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].beaconCount, changedTable.data[changedRow].beaconCount ); }
    }
    /// <summary>
    /// Same two-branch packing for beaconDetectionRange. changedRow indexes changedTable and
    /// baseRow indexes baseTable, so the two rows may sit at different positions.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsbeaconDetectionRange( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].beaconDetectionRange ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].beaconDetectionRange, changedTable.data[changedRow].beaconDetectionRange ); }
    }
    /// <summary>
    /// bulletsPerShot is packed through PackSingleFull, paired with the base row's value whenever
    /// baseRow is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsbulletsPerShot( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].bulletsPerShot ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].bulletsPerShot, changedTable.data[changedRow].bulletsPerShot ); }
    }
    /// <summary>
    /// Packs defaultWorldCameraFov, the sibling of aimWorldCameraFov above, using the identical
    /// base-row branch.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsdefaultWorldCameraFov( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].defaultWorldCameraFov ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].defaultWorldCameraFov, changedTable.data[changedRow].defaultWorldCameraFov ); }
    }
    /// <summary>
    /// Same pattern for enableToShootChangeSpeed. Neither table is modified by any diff method,
    /// since all of them only read table values.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsenableToShootChangeSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].enableToShootChangeSpeed ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].enableToShootChangeSpeed, changedTable.data[changedRow].enableToShootChangeSpeed ); }
    }
    /// <summary>
    /// endurance is the first of six endurance-related columns, each handled by its own method with
    /// the same -1 branch.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsendurance( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].endurance ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].endurance, changedTable.data[changedRow].endurance ); }
    }
    /// <summary>
    /// Packs enduranceDepletionHoldBreath, using the base value as the first argument when a base
    /// row exists.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsenduranceDepletionHoldBreath( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].enduranceDepletionHoldBreath ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].enduranceDepletionHoldBreath, changedTable.data[changedRow].enduranceDepletionHoldBreath ); }
    }
    /// <summary>
    /// Packs enduranceDepletionRun with the same single-or-paired call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsenduranceDepletionRun( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].enduranceDepletionRun ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].enduranceDepletionRun, changedTable.data[changedRow].enduranceDepletionRun ); }
    }
    /// <summary>
    /// enduranceRegen follows the shared pattern; a missing base row (-1) yields the one-argument
    /// call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsenduranceRegen( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].enduranceRegen ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].enduranceRegen, changedTable.data[changedRow].enduranceRegen ); }
    }
    /// <summary>
    /// Packs enduranceRequiredToHoldBreath, which is read back by the matching apply method further
    /// down.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsenduranceRequiredToHoldBreath( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].enduranceRequiredToHoldBreath ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].enduranceRequiredToHoldBreath, changedTable.data[changedRow].enduranceRequiredToHoldBreath ); }
    }
    /// <summary>
    /// Packs enduranceRequiredToRun, the last of the endurance columns, with no extra logic beyond
    /// the -1 test.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsenduranceRequiredToRun( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].enduranceRequiredToRun ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].enduranceRequiredToRun, changedTable.data[changedRow].enduranceRequiredToRun ); }
    }
    /// <summary>
    /// fallDamageMaximum begins six fall-damage columns. Each is packed independently, so no
    /// ordering between minimum, medium and maximum values is checked here.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsfallDamageMaximum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].fallDamageMaximum ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].fallDamageMaximum, changedTable.data[changedRow].fallDamageMaximum ); }
    }
    /// <summary>
    /// Packs fallDamageMedium with the standard base-or-standalone branch.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsfallDamageMedium( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].fallDamageMedium ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].fallDamageMedium, changedTable.data[changedRow].fallDamageMedium ); }
    }
    /// <summary>
    /// Packs fallDamageMinimum the same way.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsfallDamageMinimum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].fallDamageMinimum ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].fallDamageMinimum, changedTable.data[changedRow].fallDamageMinimum ); }
    }
    /// <summary>
    /// fallDamageSpeedMaximum, like the damage values above, is passed to PackSingleFull without
    /// any range check.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsfallDamageSpeedMaximum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].fallDamageSpeedMaximum ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].fallDamageSpeedMaximum, changedTable.data[changedRow].fallDamageSpeedMaximum ); }
    }
    /// <summary>
    /// Packs fallDamageSpeedMedium using the shared two-branch form.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsfallDamageSpeedMedium( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].fallDamageSpeedMedium ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].fallDamageSpeedMedium, changedTable.data[changedRow].fallDamageSpeedMedium ); }
    }
    /// <summary>
    /// Packs fallDamageSpeedMinimum, the last fall-damage column.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsfallDamageSpeedMinimum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].fallDamageSpeedMinimum ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].fallDamageSpeedMinimum, changedTable.data[changedRow].fallDamageSpeedMinimum ); }
    }
    /// <summary>
    /// flinchAmountPerDamageUnit follows the same pattern, pairing the base value with the changed
    /// value when baseRow is not -1.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsflinchAmountPerDamageUnit( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].flinchAmountPerDamageUnit ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].flinchAmountPerDamageUnit, changedTable.data[changedRow].flinchAmountPerDamageUnit ); }
    }
    /// <summary>
    /// Packs flinchLimit with the single-or-paired call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsflinchLimit( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].flinchLimit ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].flinchLimit, changedTable.data[changedRow].flinchLimit ); }
    }
    /// <summary>
    /// Packs flinchSpeed with the single-or-paired call.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsflinchSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].flinchSpeed ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].flinchSpeed, changedTable.data[changedRow].flinchSpeed ); }
    }
    /// <summary>
    /// grenadeCount starts five grenade columns, each packed through PackSingleFull like the rest.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsgrenadeCount( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].grenadeCount ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].grenadeCount, changedTable.data[changedRow].grenadeCount ); }
    }
    /// <summary>
    /// Packs grenadeMaxDamage with the standard branch on baseRow.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsgrenadeMaxDamage( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].grenadeMaxDamage ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].grenadeMaxDamage, changedTable.data[changedRow].grenadeMaxDamage ); }
    }
    /// <summary>
    /// Packs grenadeMaxDamageDistance the same way.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsgrenadeMaxDamageDistance( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].grenadeMaxDamageDistance ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].grenadeMaxDamageDistance, changedTable.data[changedRow].grenadeMaxDamageDistance ); }
    }
    /// <summary>
    /// Packs grenadeMinDamage; no relation to grenadeMaxDamage is enforced here.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsgrenadeMinDamage( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].grenadeMinDamage ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].grenadeMinDamage, changedTable.data[changedRow].grenadeMinDamage ); }
    }
    /// <summary>
    /// Packs grenadeMinDamageDistance, the final diff column of CharacterSheetParams.
    /// </summary>
    public static void DoCDiffCharacterSheetParamsgrenadeMinDamageDistance( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        if ( baseRow == -1 ) { patcher.PackSingleFull( changedTable.data[changedRow].grenadeMinDamageDistance ); }
        else { patcher.PackSingleFull( baseTable.data[baseRow].grenadeMinDamageDistance, changedTable.data[changedRow].grenadeMinDamageDistance ); }
    }

    /// <summary>
    /// Every apply method below mirrors its diff method. It takes a ref to the changed row, then
    /// makes the same baseRow == -1 test. It calls UnpackSingleFull with no argument when there is
    /// no base row, and otherwise passes the base row's current value of that column. The branch
    /// matches the diff side, so a value packed alone is read with the one-argument-free form, and
    /// a paired value is read with the base value supplied.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsaimingSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        // Because target is a ref local, assigning to target.aimingSpeed writes into the storage
        // for that element of changedTable.data, not into a local copy.
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        // Example: with baseRow 2 the stored value is
        // UnpackSingleFull(baseTable.data[2].aimingSpeed). With baseRow -1 it is
        // UnpackSingleFull() and the base table is not read at all.
        target.aimingSpeed = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].aimingSpeed ) );
    }
    /// <summary>
    /// Reads aimWorldCameraFov back into the changed row, choosing the unpack form with the same -1
    /// test as the diff.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsaimWorldCameraFov( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        // The conditional operator evaluates only one branch, so baseTable.data is indexed only
        // when baseRow is not -1.
        target.aimWorldCameraFov = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].aimWorldCameraFov ) );
    }
    /// <summary>
    /// Restores armour for the changed row. Only this one field of the row is assigned, and every
    /// other column keeps its value.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsarmour( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.armour = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].armour ) );
    }
    /// <summary>
    /// Reads avatarHeight into the changed row, supplying the base row's avatarHeight when one
    /// exists.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsavatarHeight( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.avatarHeight = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].avatarHeight ) );
    }
    /// <summary>
    /// Reads avatarHeightChangeSpeed with the base-aware or standalone unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsavatarHeightChangeSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.avatarHeightChangeSpeed = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].avatarHeightChangeSpeed ) );
    }
    /// <summary>
    /// beaconCount is read through UnpackSingleFull, matching the PackSingleFull call used on the
    /// diff side.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsbeaconCount( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.beaconCount = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].beaconCount ) );
    }
    /// <summary>
    /// Restores beaconDetectionRange. The base table is only read, never written, in every apply
    /// method.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsbeaconDetectionRange( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.beaconDetectionRange = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].beaconDetectionRange ) );
    }
    /// <summary>
    /// Reads bulletsPerShot into the changed row via the same two-branch unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsbulletsPerShot( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.bulletsPerShot = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].bulletsPerShot ) );
    }
    /// <summary>
    /// Restores defaultWorldCameraFov using the same -1 test as its diff counterpart.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsdefaultWorldCameraFov( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.defaultWorldCameraFov = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].defaultWorldCameraFov ) );
    }
    /// <summary>
    /// Reads enableToShootChangeSpeed back into the changed row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsenableToShootChangeSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.enableToShootChangeSpeed = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].enableToShootChangeSpeed ) );
    }
    /// <summary>
    /// Restores endurance, passing the base row's endurance when baseRow is a real index.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsendurance( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.endurance = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].endurance ) );
    }
    /// <summary>
    /// Reads enduranceDepletionHoldBreath with the matching unpack form.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsenduranceDepletionHoldBreath( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.enduranceDepletionHoldBreath = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].enduranceDepletionHoldBreath ) );
    }
    /// <summary>
    /// Reads enduranceDepletionRun with the matching unpack form.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsenduranceDepletionRun( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.enduranceDepletionRun = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].enduranceDepletionRun ) );
    }
    /// <summary>
    /// Restores enduranceRegen; a baseRow of -1 selects the argument-free unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsenduranceRegen( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.enduranceRegen = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].enduranceRegen ) );
    }
    /// <summary>
    /// Reads enduranceRequiredToHoldBreath into the changed row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsenduranceRequiredToHoldBreath( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.enduranceRequiredToHoldBreath = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].enduranceRequiredToHoldBreath ) );
    }
    /// <summary>
    /// Reads enduranceRequiredToRun into the changed row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsenduranceRequiredToRun( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.enduranceRequiredToRun = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].enduranceRequiredToRun ) );
    }
    /// <summary>
    /// Restores fallDamageMaximum. Like the other fall-damage columns, it is set on its own with no
    /// cross-check against minimum or medium.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsfallDamageMaximum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.fallDamageMaximum = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].fallDamageMaximum ) );
    }
    /// <summary>
    /// Reads fallDamageMedium with the base-aware or standalone unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsfallDamageMedium( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.fallDamageMedium = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].fallDamageMedium ) );
    }
    /// <summary>
    /// Reads fallDamageMinimum the same way.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsfallDamageMinimum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.fallDamageMinimum = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].fallDamageMinimum ) );
    }
    /// <summary>
    /// Restores fallDamageSpeedMaximum from the patcher.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsfallDamageSpeedMaximum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.fallDamageSpeedMaximum = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].fallDamageSpeedMaximum ) );
    }
    /// <summary>
    /// Restores fallDamageSpeedMedium from the patcher.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsfallDamageSpeedMedium( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.fallDamageSpeedMedium = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].fallDamageSpeedMedium ) );
    }
    /// <summary>
    /// Restores fallDamageSpeedMinimum from the patcher.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsfallDamageSpeedMinimum( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.fallDamageSpeedMinimum = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].fallDamageSpeedMinimum ) );
    }
    /// <summary>
    /// Reads flinchAmountPerDamageUnit, supplying the base row's value when baseRow is not -1.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsflinchAmountPerDamageUnit( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.flinchAmountPerDamageUnit = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].flinchAmountPerDamageUnit ) );
    }
    /// <summary>
    /// Restores flinchLimit with the shared two-branch unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsflinchLimit( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.flinchLimit = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].flinchLimit ) );
    }
    /// <summary>
    /// Restores flinchSpeed with the shared two-branch unpack.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsflinchSpeed( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.flinchSpeed = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].flinchSpeed ) );
    }
    /// <summary>
    /// grenadeCount is read through UnpackSingleFull, mirroring its diff method.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsgrenadeCount( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.grenadeCount = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].grenadeCount ) );
    }
    /// <summary>
    /// Restores grenadeMaxDamage into the changed row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsgrenadeMaxDamage( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.grenadeMaxDamage = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].grenadeMaxDamage ) );
    }
    /// <summary>
    /// Restores grenadeMaxDamageDistance into the changed row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsgrenadeMaxDamageDistance( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.grenadeMaxDamageDistance = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].grenadeMaxDamageDistance ) );
    }
    /// <summary>
    /// Restores grenadeMinDamage into the changed row.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsgrenadeMinDamage( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        target.grenadeMinDamage = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].grenadeMinDamage ) );
    }
    /// <summary>
    /// Last apply method, for grenadeMinDamageDistance, pairing with
    /// DoCDiffCharacterSheetParamsgrenadeMinDamageDistance.
    /// </summary>
    public static void DoCApplyCharacterSheetParamsgrenadeMinDamageDistance( Common.ColumnPatcher patcher, ES.Table<Common.CharacterSheetParams> baseTable, int baseRow, ES.Table<Common.CharacterSheetParams> changedTable, int changedRow )
    {
        ref Common.CharacterSheetParams target = ref changedTable.data[changedRow];
        // As in every apply method, changedRow must be valid for changedTable.data, and baseRow
        // must be -1 or valid for baseTable.data.
        target.grenadeMinDamageDistance = baseRow == -1 ? patcher.UnpackSingleFull() : ( patcher.UnpackSingleFull( baseTable.data[baseRow].grenadeMinDamageDistance ) );
    }
}
