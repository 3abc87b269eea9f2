/*
 * Computes a change set between two snapshots of the game-state tables in two passes over one
 * ES.TablePacker. The first pass calls Diff once for each of 59 tables, numbered 0 to 58 in a
 * fixed order. The second pass calls ProcessPatch column by column for all but three of those
 * tables, taking each column's patcher from the static TableColumnsPatcher<T>.diff array. Before a
 * column is patched, the code writes encoding settings into the packer's ColumnPatcher: the sign,
 * exponent and bits fields of its size attribute and, for columns that refer to rows of another
 * table, the referred ID array and count. Nothing resets these settings between calls, so each
 * value stays in place for every later call until it is overwritten, and the call order decides
 * which settings each column sees.
 */
using ES;
using Common;
public static partial class ILGenerated
{
  /// <summary>
  /// Runs both passes over the before and after table sets and returns nothing; its work is done
  /// through the Diff and ProcessPatch calls on tablePacker and the settings it writes into
  /// tablePacker.columnPatcher on the way.
  /// </summary>
  public static void DoDiff(ES.TablePacker tablePacker, int change, ES.TableSet<Common.Game.GameStateTables> before, ES.TableSet<Common.Game.GameStateTables> after)
  {
    // The referredIDs and referredIDCount writes below are made through this local. Its users and
    // items members also supply the ID lists for reference columns whose targets are not read from
    // either snapshot.
    Common.ColumnPatcher columnPatcher = tablePacker.columnPatcher;
    // _sizeAttribute is read once from columnPatcher.size and then rewritten before most
    // ProcessPatch calls. Only the fields named in an assignment change, so a field left alone
    // keeps the value from its last assignment, possibly set several tables earlier.
    Common.SizeAttribute _sizeAttribute = columnPatcher.size;
    // Both sets are cast to the concrete GameStateTables so that their named table fields can be
    // passed to the typed calls. The casts assume that both arguments hold GameStateTables.
    Common.Game.GameStateTables beforeTables = (Common.Game.GameStateTables)before;
    Common.Game.GameStateTables afterTables = (Common.Game.GameStateTables)after;
    // Every table goes through this pass, including Character (9), Kick (37) and Marker (42),
    // which get no ProcessPatch call later. Each table has a fixed number, and ProcessPatch is
    // given the same number for the same table, so inserting or reordering a table means
    // renumbering both passes together.
    tablePacker.Diff<Common.Game.Aiming>(0, beforeTables.aiming, afterTables.aiming);
    tablePacker.Diff<Common.Game.AllowRespawn>(1, beforeTables.allowRespawn, afterTables.allowRespawn);
    tablePacker.Diff<Common.Game.Avatar>(2, beforeTables.avatar, afterTables.avatar);
    tablePacker.Diff<Common.Game.AvatarLoadout>(3, beforeTables.avatarLoadout, afterTables.avatarLoadout);
    tablePacker.Diff<Common.Game.Beacon>(4, beforeTables.beacon, afterTables.beacon);
    tablePacker.Diff<Common.Game.BeaconBag>(5, beforeTables.beaconBag, afterTables.beaconBag);
    tablePacker.Diff<Common.Game.BodyVelocity>(6, beforeTables.bodyVelocity, afterTables.bodyVelocity);
    // The field passed picks the table, not the type name alone: the CardToUse rows come from the
    // cardsToUse field.
    tablePacker.Diff<Common.Game.CardToUse>(7, beforeTables.cardsToUse, afterTables.cardsToUse);
    tablePacker.Diff<Common.Game.ChangingWeapon>(8, beforeTables.changingWeapon, afterTables.changingWeapon);
    tablePacker.Diff<Common.Game.Character>(9, beforeTables.character, afterTables.character);
    tablePacker.Diff<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController);
    tablePacker.Diff<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc);
    tablePacker.Diff<Common.Game.CharacterSheet>(12, beforeTables.characterSheet, afterTables.characterSheet);
    // CharacterState is taken from the Common namespace rather than Common.Game, but it is
    // numbered and diffed in sequence like the rest.
    tablePacker.Diff<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState);
    tablePacker.Diff<Common.Game.CharacterStateCards>(14, beforeTables.characterStateCards, afterTables.characterStateCards);
    tablePacker.Diff<Common.Game.Client>(15, beforeTables.client, afterTables.client);
    tablePacker.Diff<Common.Game.ConnectionRating>(16, beforeTables.connectionRating, afterTables.connectionRating);
    tablePacker.Diff<Common.Game.Corpse>(17, beforeTables.corpse, afterTables.corpse);
    tablePacker.Diff<Common.Game.CurrentWeapon>(18, beforeTables.currentWeapon, afterTables.currentWeapon);
    tablePacker.Diff<Common.Game.CurrentWeaponCard>(19, beforeTables.currentWeaponCard, afterTables.currentWeaponCard);
    tablePacker.Diff<Common.Game.DamageMarker>(20, beforeTables.damageMarker, afterTables.damageMarker);
    tablePacker.Diff<Common.Game.DamageShock>(21, beforeTables.damageShock, afterTables.damageShock);
    tablePacker.Diff<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog);
    tablePacker.Diff<Common.Game.Detected>(23, beforeTables.detected, afterTables.detected);
    tablePacker.Diff<Common.Game.Drop>(24, beforeTables.drop, afterTables.drop);
    tablePacker.Diff<Common.Game.Endurance>(25, beforeTables.endurance, afterTables.endurance);
    tablePacker.Diff<Common.Game.EquippedItem>(26, beforeTables.equippedItem, afterTables.equippedItem);
    tablePacker.Diff<Common.Game.EquippedPossesion>(27, beforeTables.equippedPossession, afterTables.equippedPossession);
    tablePacker.Diff<Common.Game.ExplosionEffect>(28, beforeTables.explosionEffect, afterTables.explosionEffect);
    tablePacker.Diff<Common.Game.Flinch>(29, beforeTables.flinch, afterTables.flinch);
    tablePacker.Diff<Common.Game.Grenade>(30, beforeTables.grenade, afterTables.grenade);
    tablePacker.Diff<Common.Game.GrenadeBag>(31, beforeTables.grenadeBag, afterTables.grenadeBag);
    tablePacker.Diff<Common.Game.GrenadeState>(32, beforeTables.grenadeState, afterTables.grenadeState);
    tablePacker.Diff<Common.Game.Hands>(33, beforeTables.hands, afterTables.hands);
    tablePacker.Diff<Common.Game.Health>(34, beforeTables.health, afterTables.health);
    tablePacker.Diff<Common.Game.HitIndicator>(35, beforeTables.hitIndicator, afterTables.hitIndicator);
    tablePacker.Diff<Common.Game.JumpCooldown>(36, beforeTables.jumpCooldown, afterTables.jumpCooldown);
    tablePacker.Diff<Common.Game.Kick>(37, beforeTables.kick, afterTables.kick);
    tablePacker.Diff<Common.Game.KickMessage>(38, beforeTables.kickMessage, afterTables.kickMessage);
    tablePacker.Diff<Common.Game.KnifeState>(39, beforeTables.knifeState, afterTables.knifeState);
    tablePacker.Diff<Common.Game.Look>(40, beforeTables.look, afterTables.look);
    tablePacker.Diff<Common.Game.Mannequin>(41, beforeTables.mannequin, afterTables.mannequin);
    tablePacker.Diff<Common.Game.Marker>(42, beforeTables.marker, afterTables.marker);
    tablePacker.Diff<Common.Game.Mine>(43, beforeTables.mine, afterTables.mine);
    tablePacker.Diff<Common.Game.MineBag>(44, beforeTables.mineBag, afterTables.mineBag);
    tablePacker.Diff<Common.Game.QteFight>(45, beforeTables.qteFight, afterTables.qteFight);
    tablePacker.Diff<Common.Game.QteResult>(46, beforeTables.qteResult, afterTables.qteResult);
    tablePacker.Diff<Common.Game.Reloading>(47, beforeTables.reloading, afterTables.reloading);
    tablePacker.Diff<Common.Game.ShootCooldown>(48, beforeTables.shootCooldown, afterTables.shootCooldown);
    tablePacker.Diff<Common.Game.SniperSway>(49, beforeTables.sniperSway, afterTables.sniperSway);
    // Tables 50 and 51 share the InputAction row type but are separate fields, startDeferredAiming
    // and startDeferredReloading. They are told apart only by the number and the field passed,
    // never by the type argument.
    tablePacker.Diff<Common.Game.InputAction>(50, beforeTables.startDeferredAiming, afterTables.startDeferredAiming);
    tablePacker.Diff<Common.Game.InputAction>(51, beforeTables.startDeferredReloading, afterTables.startDeferredReloading);
    tablePacker.Diff<Common.Game.Transformation>(52, beforeTables.transformation, afterTables.transformation);
    tablePacker.Diff<Common.Game.Weapon>(53, beforeTables.weapon, afterTables.weapon);
    tablePacker.Diff<Common.Game.WeaponAmmo>(54, beforeTables.weaponAmmo, afterTables.weaponAmmo);
    tablePacker.Diff<Common.Game.WeaponMod>(55, beforeTables.weaponMod, afterTables.weaponMod);
    tablePacker.Diff<Common.Game.WeaponShotEffect>(56, beforeTables.weaponShotEffect, afterTables.weaponShotEffect);
    tablePacker.Diff<Common.Game.WeaponTrigger>(57, beforeTables.weaponTrigger, afterTables.weaponTrigger);
    // Zombie is the last table, at 58. A table appended after it would take 59 in both passes to
    // keep the numbering aligned.
    tablePacker.Diff<Common.Game.Zombie>(58, beforeTables.zombie, afterTables.zombie);
  // The column pass starts only after every Diff call has returned. From here on, each group of
  // assignments sets up the ProcessPatch call right after it. These set sign 0, exponent 7 and 9
  // bits for Aiming column 0, and sign 0 and exponent 7 then stay in place until the BodyVelocity
  // block changes them.
  _sizeAttribute.sign = 0;
    { _sizeAttribute.exponent = 7; _sizeAttribute.bits = 9; }

    // Each column's patcher is taken from TableColumnsPatcher<T>.diff by position. In this method,
    // a table's columns are always visited as diff[0], diff[1] and onward in order, one call per
    // column.
    tablePacker.ProcessPatch<Common.Game.Aiming>(0, beforeTables.aiming, afterTables.aiming, ES.TableColumnsPatcher<Common.Game.Aiming>.diff[0]);
    // Only bits changes here, so AllowRespawn column 0 runs with 24 bits and still has the sign 0
    // and exponent 7 that were set for Aiming.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.AllowRespawn>(1, beforeTables.allowRespawn, afterTables.allowRespawn, ES.TableColumnsPatcher<Common.Game.AllowRespawn>.diff[0]);
    // AllowRespawn column 1 gets a fixed 24 bits as well.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.AllowRespawn>(1, beforeTables.allowRespawn, afterTables.allowRespawn, ES.TableColumnsPatcher<Common.Game.AllowRespawn>.diff[1]);
    // Avatar column 0 refers to client rows. referredIDs and referredIDCount come from the after
    // snapshot's client table, and the width comes from CalcUsedBits applied to that count. The
    // width therefore follows the number of client rows after the change, and the before
    // snapshot's client count plays no part.
    columnPatcher.referredIDs = afterTables.client.ids;
    columnPatcher.referredIDCount = afterTables.client.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Avatar>(2, beforeTables.avatar, afterTables.avatar, ES.TableColumnsPatcher<Common.Game.Avatar>.diff[0]);
    // Avatar column 1 gets a plain 64 bits. referredIDs and referredIDCount still hold the client
    // values from the previous column, because only bits is reassigned here.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Avatar>(2, beforeTables.avatar, afterTables.avatar, ES.TableColumnsPatcher<Common.Game.Avatar>.diff[1]);
    // AvatarLoadout column 0 refers to IDs held in columnPatcher.users.loadout, not to either
    // snapshot, so its width depends on that list's count at the moment of the call.
    columnPatcher.referredIDs = columnPatcher.users.loadout.ids;
    columnPatcher.referredIDCount = columnPatcher.users.loadout.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.AvatarLoadout>(3, beforeTables.avatarLoadout, afterTables.avatarLoadout, ES.TableColumnsPatcher<Common.Game.AvatarLoadout>.diff[0]);
    // Beacon column 0 refers to the after snapshot's avatar table. The same three assignments come
    // back before every column that refers to avatar rows, and each time they recompute the width
    // from the current avatar count.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Beacon>(4, beforeTables.beacon, afterTables.beacon, ES.TableColumnsPatcher<Common.Game.Beacon>.diff[0]);
    // BeaconBag column 0 uses a fixed 32 bits. The avatar IDs from the Beacon block remain in
    // referredIDs.
    _sizeAttribute.bits = 32;

    tablePacker.ProcessPatch<Common.Game.BeaconBag>(5, beforeTables.beaconBag, afterTables.beaconBag, ES.TableColumnsPatcher<Common.Game.BeaconBag>.diff[0]);
    // BodyVelocity column 0 switches to sign 1, exponent 4 and 6 bits. These sign and exponent
    // values then carry through every following column up to DamageMarker column 2, because only
    // bits and the referred IDs change in between.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 4; _sizeAttribute.bits = 6; }

    tablePacker.ProcessPatch<Common.Game.BodyVelocity>(6, beforeTables.bodyVelocity, afterTables.bodyVelocity, ES.TableColumnsPatcher<Common.Game.BodyVelocity>.diff[0]);
    // CardToUse column 0 gets 64 bits while sign 1 and exponent 4 from BodyVelocity stay set.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.CardToUse>(7, beforeTables.cardsToUse, afterTables.cardsToUse, ES.TableColumnsPatcher<Common.Game.CardToUse>.diff[0]);
    // CardToUse column 1 refers to characterSheet rows of the after snapshot.
    columnPatcher.referredIDs = afterTables.characterSheet.ids;
    columnPatcher.referredIDCount = afterTables.characterSheet.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CardToUse>(7, beforeTables.cardsToUse, afterTables.cardsToUse, ES.TableColumnsPatcher<Common.Game.CardToUse>.diff[1]);
    // ChangingWeapon column 0 gets 24 bits.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.ChangingWeapon>(8, beforeTables.changingWeapon, afterTables.changingWeapon, ES.TableColumnsPatcher<Common.Game.ChangingWeapon>.diff[0]);
    // ChangingWeapon column 1 gets 2 bits. No assignment follows until the CharacterControllerDesc
    // block, so all 18 CharacterController columns, diff[0] to diff[17], also run with these 2
    // bits.
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.Game.ChangingWeapon>(8, beforeTables.changingWeapon, afterTables.changingWeapon, ES.TableColumnsPatcher<Common.Game.ChangingWeapon>.diff[1]);

    // The CharacterController calls are listed one per column with no settings between them. An
    // assignment added between two of them would change the width for that column and for every
    // later column in the run.
    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[1]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[2]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[3]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[4]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[5]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[6]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[7]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[8]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[9]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[10]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[11]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[12]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[13]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[14]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[15]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[16]);

    tablePacker.ProcessPatch<Common.Game.CharacterController>(10, beforeTables.characterController, afterTables.characterController, ES.TableColumnsPatcher<Common.Game.CharacterController>.diff[17]);
    // CharacterControllerDesc has 11 columns, diff[0] to diff[10], and all of them run with the 64
    // bits set here because nothing is assigned between their calls.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[0]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[1]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[2]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[3]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[4]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[5]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[6]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[7]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[8]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[9]);
    tablePacker.ProcessPatch<Common.Game.CharacterControllerDesc>(11, beforeTables.characterControllerDesc, afterTables.characterControllerDesc, ES.TableColumnsPatcher<Common.Game.CharacterControllerDesc>.diff[10]);
    // CharacterSheet column 0 also gets 64 bits. The value is unchanged, but the explicit
    // assignment means this block does not depend on the one before it.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.CharacterSheet>(12, beforeTables.characterSheet, afterTables.characterSheet, ES.TableColumnsPatcher<Common.Game.CharacterSheet>.diff[0]);
    // CharacterState columns are narrow: 1 bit for columns 0 and 1, and 2 bits for columns 2 to 7.
    // Columns 4 and 6 have no assignment of their own and take the 2 bits left by the column
    // before.
    _sizeAttribute.bits = 1;

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[0]);
    _sizeAttribute.bits = 1;

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[1]);
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[2]);
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[3]);

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[4]);
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[5]);

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[6]);
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.CharacterState>(13, beforeTables.characterState, afterTables.characterState, ES.TableColumnsPatcher<Common.CharacterState>.diff[7]);
    // CharacterStateCards has three columns, and each refers to the after snapshot's cardsToUse
    // table. The same three assignments are repeated before each column, so each width is
    // recomputed from the same count rather than carried over.
    columnPatcher.referredIDs = afterTables.cardsToUse.ids;
    columnPatcher.referredIDCount = afterTables.cardsToUse.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CharacterStateCards>(14, beforeTables.characterStateCards, afterTables.characterStateCards, ES.TableColumnsPatcher<Common.Game.CharacterStateCards>.diff[0]);
    columnPatcher.referredIDs = afterTables.cardsToUse.ids;
    columnPatcher.referredIDCount = afterTables.cardsToUse.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CharacterStateCards>(14, beforeTables.characterStateCards, afterTables.characterStateCards, ES.TableColumnsPatcher<Common.Game.CharacterStateCards>.diff[1]);
    columnPatcher.referredIDs = afterTables.cardsToUse.ids;
    columnPatcher.referredIDCount = afterTables.cardsToUse.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CharacterStateCards>(14, beforeTables.characterStateCards, afterTables.characterStateCards, ES.TableColumnsPatcher<Common.Game.CharacterStateCards>.diff[2]);
    // Client column 0 gets 3 bits and column 1 gets 64.
    _sizeAttribute.bits = 3;

    tablePacker.ProcessPatch<Common.Game.Client>(15, beforeTables.client, afterTables.client, ES.TableColumnsPatcher<Common.Game.Client>.diff[0]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Client>(15, beforeTables.client, afterTables.client, ES.TableColumnsPatcher<Common.Game.Client>.diff[1]);
    // ConnectionRating columns get 6 and then 8 bits.
    _sizeAttribute.bits = 6;

    tablePacker.ProcessPatch<Common.Game.ConnectionRating>(16, beforeTables.connectionRating, afterTables.connectionRating, ES.TableColumnsPatcher<Common.Game.ConnectionRating>.diff[0]);
    _sizeAttribute.bits = 8;

    tablePacker.ProcessPatch<Common.Game.ConnectionRating>(16, beforeTables.connectionRating, afterTables.connectionRating, ES.TableColumnsPatcher<Common.Game.ConnectionRating>.diff[1]);
    // Corpse column 0 gets 24 bits and column 1 gets 3.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Corpse>(17, beforeTables.corpse, afterTables.corpse, ES.TableColumnsPatcher<Common.Game.Corpse>.diff[0]);
    _sizeAttribute.bits = 3;

    tablePacker.ProcessPatch<Common.Game.Corpse>(17, beforeTables.corpse, afterTables.corpse, ES.TableColumnsPatcher<Common.Game.Corpse>.diff[1]);
    // CurrentWeapon column 0 refers to the after snapshot's weapon table, and so does
    // CurrentWeaponCard column 0 below. Each block repeats the assignments instead of relying on
    // the earlier one.
    columnPatcher.referredIDs = afterTables.weapon.ids;
    columnPatcher.referredIDCount = afterTables.weapon.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CurrentWeapon>(18, beforeTables.currentWeapon, afterTables.currentWeapon, ES.TableColumnsPatcher<Common.Game.CurrentWeapon>.diff[0]);
    columnPatcher.referredIDs = afterTables.weapon.ids;
    columnPatcher.referredIDCount = afterTables.weapon.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CurrentWeaponCard>(19, beforeTables.currentWeaponCard, afterTables.currentWeaponCard, ES.TableColumnsPatcher<Common.Game.CurrentWeaponCard>.diff[0]);
    // CurrentWeaponCard columns 1 and 2 both refer to cardsToUse rows, each with its own
    // recomputed width.
    columnPatcher.referredIDs = afterTables.cardsToUse.ids;
    columnPatcher.referredIDCount = afterTables.cardsToUse.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CurrentWeaponCard>(19, beforeTables.currentWeaponCard, afterTables.currentWeaponCard, ES.TableColumnsPatcher<Common.Game.CurrentWeaponCard>.diff[1]);
    columnPatcher.referredIDs = afterTables.cardsToUse.ids;
    columnPatcher.referredIDCount = afterTables.cardsToUse.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.CurrentWeaponCard>(19, beforeTables.currentWeaponCard, afterTables.currentWeaponCard, ES.TableColumnsPatcher<Common.Game.CurrentWeaponCard>.diff[2]);
    // DamageMarker column 0 refers to avatar rows. The avatar IDs set here are still in
    // referredIDs for its columns 1 and 2, even though those columns get their widths directly.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.DamageMarker>(20, beforeTables.damageMarker, afterTables.damageMarker, ES.TableColumnsPatcher<Common.Game.DamageMarker>.diff[0]);
    // DamageMarker column 1 gets 24 bits.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.DamageMarker>(20, beforeTables.damageMarker, afterTables.damageMarker, ES.TableColumnsPatcher<Common.Game.DamageMarker>.diff[1]);
    // DamageMarker column 2 moves exponent to 5 and bits to 10 and keeps sign 1.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 5; _sizeAttribute.bits = 10; }

    tablePacker.ProcessPatch<Common.Game.DamageMarker>(20, beforeTables.damageMarker, afterTables.damageMarker, ES.TableColumnsPatcher<Common.Game.DamageMarker>.diff[2]);
    // DamageShock column 0 goes back to exponent 4 and 6 bits, the same three values BodyVelocity
    // used. All three fields are set even though sign is already 1, so this block does not depend
    // on the previous table's settings.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 4; _sizeAttribute.bits = 6; }

    tablePacker.ProcessPatch<Common.Game.DamageShock>(21, beforeTables.damageShock, afterTables.damageShock, ES.TableColumnsPatcher<Common.Game.DamageShock>.diff[0]);
    // DamageShock column 1 refers to avatar rows. DamageShock columns 2 and 3 and DeathLog column
    // 0 then get 24 bits each.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.DamageShock>(21, beforeTables.damageShock, afterTables.damageShock, ES.TableColumnsPatcher<Common.Game.DamageShock>.diff[1]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.DamageShock>(21, beforeTables.damageShock, afterTables.damageShock, ES.TableColumnsPatcher<Common.Game.DamageShock>.diff[2]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.DamageShock>(21, beforeTables.damageShock, afterTables.damageShock, ES.TableColumnsPatcher<Common.Game.DamageShock>.diff[3]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[0]);
    // DeathLog column 1 gets 3 bits. Column 2 has no assignment of its own, so it runs with the
    // same 3.
    _sizeAttribute.bits = 3;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[1]);

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[2]);
    // DeathLog columns 3 to 9 each get 64 bits, and the value is set again before every one of
    // them.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[3]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[4]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[5]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[6]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[7]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[8]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.DeathLog>(22, beforeTables.deathLog, afterTables.deathLog, ES.TableColumnsPatcher<Common.Game.DeathLog>.diff[9]);
    // Both Detected columns refer to avatar rows, and each has its own set of assignments.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Detected>(23, beforeTables.detected, afterTables.detected, ES.TableColumnsPatcher<Common.Game.Detected>.diff[0]);
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Detected>(23, beforeTables.detected, afterTables.detected, ES.TableColumnsPatcher<Common.Game.Detected>.diff[1]);
    // Drop columns 0 and 1 get 64 bits and column 2 gets 1. Endurance column 0 has no assignment
    // of its own, so it also runs with 1 bit.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Drop>(24, beforeTables.drop, afterTables.drop, ES.TableColumnsPatcher<Common.Game.Drop>.diff[0]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Drop>(24, beforeTables.drop, afterTables.drop, ES.TableColumnsPatcher<Common.Game.Drop>.diff[1]);
    _sizeAttribute.bits = 1;

    tablePacker.ProcessPatch<Common.Game.Drop>(24, beforeTables.drop, afterTables.drop, ES.TableColumnsPatcher<Common.Game.Drop>.diff[2]);

    tablePacker.ProcessPatch<Common.Game.Endurance>(25, beforeTables.endurance, afterTables.endurance, ES.TableColumnsPatcher<Common.Game.Endurance>.diff[0]);
    // EquippedItem column 0 refers to avatar rows of the after snapshot.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.EquippedItem>(26, beforeTables.equippedItem, afterTables.equippedItem, ES.TableColumnsPatcher<Common.Game.EquippedItem>.diff[0]);
    // EquippedItem column 1 refers to IDs in columnPatcher.items.item, a list held by the
    // ColumnPatcher rather than either snapshot.
    columnPatcher.referredIDs = columnPatcher.items.item.ids;
    columnPatcher.referredIDCount = columnPatcher.items.item.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.EquippedItem>(26, beforeTables.equippedItem, afterTables.equippedItem, ES.TableColumnsPatcher<Common.Game.EquippedItem>.diff[1]);
    // EquippedItem column 2 gets a fixed 9 bits, and the item IDs from the previous column are
    // still in referredIDs.
    _sizeAttribute.bits = 9;

    tablePacker.ProcessPatch<Common.Game.EquippedItem>(26, beforeTables.equippedItem, afterTables.equippedItem, ES.TableColumnsPatcher<Common.Game.EquippedItem>.diff[2]);
    // EquippedPossesion column 0 refers to columnPatcher.users.possession, with the width taken
    // from that list's count.
    columnPatcher.referredIDs = columnPatcher.users.possession.ids;
    columnPatcher.referredIDCount = columnPatcher.users.possession.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.EquippedPossesion>(27, beforeTables.equippedPossession, afterTables.equippedPossession, ES.TableColumnsPatcher<Common.Game.EquippedPossesion>.diff[0]);
    // Both ExplosionEffect columns run with 24 bits, although only column 0 has an assignment
    // before it.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.ExplosionEffect>(28, beforeTables.explosionEffect, afterTables.explosionEffect, ES.TableColumnsPatcher<Common.Game.ExplosionEffect>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.ExplosionEffect>(28, beforeTables.explosionEffect, afterTables.explosionEffect, ES.TableColumnsPatcher<Common.Game.ExplosionEffect>.diff[1]);
    // Flinch columns 0 and 1 each get sign 1, exponent 4 and 6 bits, written out in full before
    // both.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 4; _sizeAttribute.bits = 6; }

    tablePacker.ProcessPatch<Common.Game.Flinch>(29, beforeTables.flinch, afterTables.flinch, ES.TableColumnsPatcher<Common.Game.Flinch>.diff[0]);
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 4; _sizeAttribute.bits = 6; }

    tablePacker.ProcessPatch<Common.Game.Flinch>(29, beforeTables.flinch, afterTables.flinch, ES.TableColumnsPatcher<Common.Game.Flinch>.diff[1]);
    // Flinch column 2 gets 24 bits, and column 3 refers to avatar rows.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Flinch>(29, beforeTables.flinch, afterTables.flinch, ES.TableColumnsPatcher<Common.Game.Flinch>.diff[2]);
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Flinch>(29, beforeTables.flinch, afterTables.flinch, ES.TableColumnsPatcher<Common.Game.Flinch>.diff[3]);
    // The three Grenade columns get 64 bits each, and GrenadeBag column 0 gets 32.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Grenade>(30, beforeTables.grenade, afterTables.grenade, ES.TableColumnsPatcher<Common.Game.Grenade>.diff[0]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Grenade>(30, beforeTables.grenade, afterTables.grenade, ES.TableColumnsPatcher<Common.Game.Grenade>.diff[1]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Grenade>(30, beforeTables.grenade, afterTables.grenade, ES.TableColumnsPatcher<Common.Game.Grenade>.diff[2]);
    _sizeAttribute.bits = 32;

    tablePacker.ProcessPatch<Common.Game.GrenadeBag>(31, beforeTables.grenadeBag, afterTables.grenadeBag, ES.TableColumnsPatcher<Common.Game.GrenadeBag>.diff[0]);
    // GrenadeState columns get 24, 24, 64 and 2 bits in that order.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.GrenadeState>(32, beforeTables.grenadeState, afterTables.grenadeState, ES.TableColumnsPatcher<Common.Game.GrenadeState>.diff[0]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.GrenadeState>(32, beforeTables.grenadeState, afterTables.grenadeState, ES.TableColumnsPatcher<Common.Game.GrenadeState>.diff[1]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.GrenadeState>(32, beforeTables.grenadeState, afterTables.grenadeState, ES.TableColumnsPatcher<Common.Game.GrenadeState>.diff[2]);
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.Game.GrenadeState>(32, beforeTables.grenadeState, afterTables.grenadeState, ES.TableColumnsPatcher<Common.Game.GrenadeState>.diff[3]);
    // Hands columns get 24 and then 2 bits.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Hands>(33, beforeTables.hands, afterTables.hands, ES.TableColumnsPatcher<Common.Game.Hands>.diff[0]);
    _sizeAttribute.bits = 2;

    tablePacker.ProcessPatch<Common.Game.Hands>(33, beforeTables.hands, afterTables.hands, ES.TableColumnsPatcher<Common.Game.Hands>.diff[1]);
    // The five Health columns get 11, 11, 24, 11 and 11 bits.
    _sizeAttribute.bits = 11;

    tablePacker.ProcessPatch<Common.Game.Health>(34, beforeTables.health, afterTables.health, ES.TableColumnsPatcher<Common.Game.Health>.diff[0]);
    _sizeAttribute.bits = 11;

    tablePacker.ProcessPatch<Common.Game.Health>(34, beforeTables.health, afterTables.health, ES.TableColumnsPatcher<Common.Game.Health>.diff[1]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Health>(34, beforeTables.health, afterTables.health, ES.TableColumnsPatcher<Common.Game.Health>.diff[2]);
    _sizeAttribute.bits = 11;

    tablePacker.ProcessPatch<Common.Game.Health>(34, beforeTables.health, afterTables.health, ES.TableColumnsPatcher<Common.Game.Health>.diff[3]);
    _sizeAttribute.bits = 11;

    tablePacker.ProcessPatch<Common.Game.Health>(34, beforeTables.health, afterTables.health, ES.TableColumnsPatcher<Common.Game.Health>.diff[4]);
    // HitIndicator column 0 gets 24 bits.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.HitIndicator>(35, beforeTables.hitIndicator, afterTables.hitIndicator, ES.TableColumnsPatcher<Common.Game.HitIndicator>.diff[0]);
    // HitIndicator column 1 refers to avatar rows. JumpCooldown column 0 has no assignments of its
    // own, so it runs with the same avatar IDs and the width computed here.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.HitIndicator>(35, beforeTables.hitIndicator, afterTables.hitIndicator, ES.TableColumnsPatcher<Common.Game.HitIndicator>.diff[1]);

    tablePacker.ProcessPatch<Common.Game.JumpCooldown>(36, beforeTables.jumpCooldown, afterTables.jumpCooldown, ES.TableColumnsPatcher<Common.Game.JumpCooldown>.diff[0]);
    // The column pass skips Kick and goes from JumpCooldown to KickMessage at 38. KickMessage
    // column 0 gets 32 bits.
    _sizeAttribute.bits = 32;

    tablePacker.ProcessPatch<Common.Game.KickMessage>(38, beforeTables.kickMessage, afterTables.kickMessage, ES.TableColumnsPatcher<Common.Game.KickMessage>.diff[0]);
    // KnifeState columns get 24 and then 1 bit.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.KnifeState>(39, beforeTables.knifeState, afterTables.knifeState, ES.TableColumnsPatcher<Common.Game.KnifeState>.diff[0]);
    _sizeAttribute.bits = 1;

    tablePacker.ProcessPatch<Common.Game.KnifeState>(39, beforeTables.knifeState, afterTables.knifeState, ES.TableColumnsPatcher<Common.Game.KnifeState>.diff[1]);
    // Look column 0 gets sign 1, exponent 5 and 6 bits. Column 1 keeps exponent 5 and 6 bits but
    // sets sign back to 0.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 5; _sizeAttribute.bits = 6; }

    tablePacker.ProcessPatch<Common.Game.Look>(40, beforeTables.look, afterTables.look, ES.TableColumnsPatcher<Common.Game.Look>.diff[0]);
    _sizeAttribute.sign = 0;
    { _sizeAttribute.exponent = 5; _sizeAttribute.bits = 6; }

    tablePacker.ProcessPatch<Common.Game.Look>(40, beforeTables.look, afterTables.look, ES.TableColumnsPatcher<Common.Game.Look>.diff[1]);
    // Mannequin column 0 gets 64 bits.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Mannequin>(41, beforeTables.mannequin, afterTables.mannequin, ES.TableColumnsPatcher<Common.Game.Mannequin>.diff[0]);
    // Mine column 0 refers to avatar rows. The column pass skips Marker and steps from Mannequin
    // at 41 to Mine at 43.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Mine>(43, beforeTables.mine, afterTables.mine, ES.TableColumnsPatcher<Common.Game.Mine>.diff[0]);
    // Mine column 1 gets sign 1, exponent 4 and 7 bits. Sign 1 and exponent 4 then stay set
    // through the MineBag, QteFight, QteResult, Reloading, ShootCooldown, SniperSway and
    // InputAction columns, up to Transformation.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 4; _sizeAttribute.bits = 7; }

    tablePacker.ProcessPatch<Common.Game.Mine>(43, beforeTables.mine, afterTables.mine, ES.TableColumnsPatcher<Common.Game.Mine>.diff[1]);
    // MineBag column 0 gets 32 bits.
    _sizeAttribute.bits = 32;

    tablePacker.ProcessPatch<Common.Game.MineBag>(44, beforeTables.mineBag, afterTables.mineBag, ES.TableColumnsPatcher<Common.Game.MineBag>.diff[0]);
    // QteFight columns 0 and 1 share the 64 bits set here.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.QteFight>(45, beforeTables.qteFight, afterTables.qteFight, ES.TableColumnsPatcher<Common.Game.QteFight>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.QteFight>(45, beforeTables.qteFight, afterTables.qteFight, ES.TableColumnsPatcher<Common.Game.QteFight>.diff[1]);
    // QteFight column 2 gets 24 bits. Columns 3 and 4 and QteResult column 0 run on the 24 bits
    // set next, since nothing is assigned between them.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.QteFight>(45, beforeTables.qteFight, afterTables.qteFight, ES.TableColumnsPatcher<Common.Game.QteFight>.diff[2]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.QteFight>(45, beforeTables.qteFight, afterTables.qteFight, ES.TableColumnsPatcher<Common.Game.QteFight>.diff[3]);

    tablePacker.ProcessPatch<Common.Game.QteFight>(45, beforeTables.qteFight, afterTables.qteFight, ES.TableColumnsPatcher<Common.Game.QteFight>.diff[4]);

    tablePacker.ProcessPatch<Common.Game.QteResult>(46, beforeTables.qteResult, afterTables.qteResult, ES.TableColumnsPatcher<Common.Game.QteResult>.diff[0]);
    // QteResult column 1 and Reloading column 0 get 24 bits each.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.QteResult>(46, beforeTables.qteResult, afterTables.qteResult, ES.TableColumnsPatcher<Common.Game.QteResult>.diff[1]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Reloading>(47, beforeTables.reloading, afterTables.reloading, ES.TableColumnsPatcher<Common.Game.Reloading>.diff[0]);
    // Reloading columns 1 to 3 get 4, 24 and 3 bits. The final 3 also holds for ShootCooldown
    // column 0 and both SniperSway columns, which have no assignments.
    _sizeAttribute.bits = 4;

    tablePacker.ProcessPatch<Common.Game.Reloading>(47, beforeTables.reloading, afterTables.reloading, ES.TableColumnsPatcher<Common.Game.Reloading>.diff[1]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Reloading>(47, beforeTables.reloading, afterTables.reloading, ES.TableColumnsPatcher<Common.Game.Reloading>.diff[2]);
    _sizeAttribute.bits = 3;

    tablePacker.ProcessPatch<Common.Game.Reloading>(47, beforeTables.reloading, afterTables.reloading, ES.TableColumnsPatcher<Common.Game.Reloading>.diff[3]);

    tablePacker.ProcessPatch<Common.Game.ShootCooldown>(48, beforeTables.shootCooldown, afterTables.shootCooldown, ES.TableColumnsPatcher<Common.Game.ShootCooldown>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.SniperSway>(49, beforeTables.sniperSway, afterTables.sniperSway, ES.TableColumnsPatcher<Common.Game.SniperSway>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.SniperSway>(49, beforeTables.sniperSway, afterTables.sniperSway, ES.TableColumnsPatcher<Common.Game.SniperSway>.diff[1]);
    // Both InputAction tables get the same widths, 64 bits for column 0 and 24 for column 1, but
    // the values are assigned separately for table 50 and table 51.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.InputAction>(50, beforeTables.startDeferredAiming, afterTables.startDeferredAiming, ES.TableColumnsPatcher<Common.Game.InputAction>.diff[0]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.InputAction>(50, beforeTables.startDeferredAiming, afterTables.startDeferredAiming, ES.TableColumnsPatcher<Common.Game.InputAction>.diff[1]);
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.InputAction>(51, beforeTables.startDeferredReloading, afterTables.startDeferredReloading, ES.TableColumnsPatcher<Common.Game.InputAction>.diff[0]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.InputAction>(51, beforeTables.startDeferredReloading, afterTables.startDeferredReloading, ES.TableColumnsPatcher<Common.Game.InputAction>.diff[1]);
    // Transformation column 0 gets sign 1, exponent 6 and 10 bits.
    _sizeAttribute.sign = 1;
    { _sizeAttribute.exponent = 6; _sizeAttribute.bits = 10; }

    tablePacker.ProcessPatch<Common.Game.Transformation>(52, beforeTables.transformation, afterTables.transformation, ES.TableColumnsPatcher<Common.Game.Transformation>.diff[0]);
    // These are the last sign and exponent assignments, so sign 0 and exponent 5 stay in place for
    // every later column. The 8 bits also carry over to Weapon columns 0 and 1, which have no
    // assignments.
    _sizeAttribute.sign = 0;
    { _sizeAttribute.exponent = 5; _sizeAttribute.bits = 8; }

    tablePacker.ProcessPatch<Common.Game.Transformation>(52, beforeTables.transformation, afterTables.transformation, ES.TableColumnsPatcher<Common.Game.Transformation>.diff[1]);

    tablePacker.ProcessPatch<Common.Game.Weapon>(53, beforeTables.weapon, afterTables.weapon, ES.TableColumnsPatcher<Common.Game.Weapon>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.Weapon>(53, beforeTables.weapon, afterTables.weapon, ES.TableColumnsPatcher<Common.Game.Weapon>.diff[1]);
    // Weapon column 2 gets 7 bits, and column 3 refers to avatar rows.
    _sizeAttribute.bits = 7;

    tablePacker.ProcessPatch<Common.Game.Weapon>(53, beforeTables.weapon, afterTables.weapon, ES.TableColumnsPatcher<Common.Game.Weapon>.diff[2]);
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.Weapon>(53, beforeTables.weapon, afterTables.weapon, ES.TableColumnsPatcher<Common.Game.Weapon>.diff[3]);
    // Weapon column 4 gets 24 bits, and the two WeaponAmmo columns get 10 bits each.
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.Weapon>(53, beforeTables.weapon, afterTables.weapon, ES.TableColumnsPatcher<Common.Game.Weapon>.diff[4]);
    _sizeAttribute.bits = 10;

    tablePacker.ProcessPatch<Common.Game.WeaponAmmo>(54, beforeTables.weaponAmmo, afterTables.weaponAmmo, ES.TableColumnsPatcher<Common.Game.WeaponAmmo>.diff[0]);
    _sizeAttribute.bits = 10;

    tablePacker.ProcessPatch<Common.Game.WeaponAmmo>(54, beforeTables.weaponAmmo, afterTables.weaponAmmo, ES.TableColumnsPatcher<Common.Game.WeaponAmmo>.diff[1]);
    // WeaponMod column 0 refers to columnPatcher.items.weaponModifier, and column 1 refers to the
    // after snapshot's weapon table.
    columnPatcher.referredIDs = columnPatcher.items.weaponModifier.ids;
    columnPatcher.referredIDCount = columnPatcher.items.weaponModifier.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.WeaponMod>(55, beforeTables.weaponMod, afterTables.weaponMod, ES.TableColumnsPatcher<Common.Game.WeaponMod>.diff[0]);
    columnPatcher.referredIDs = afterTables.weapon.ids;
    columnPatcher.referredIDCount = afterTables.weapon.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.WeaponMod>(55, beforeTables.weaponMod, afterTables.weaponMod, ES.TableColumnsPatcher<Common.Game.WeaponMod>.diff[1]);
    // WeaponShotEffect column 0 refers to avatar rows. Column 1 gets 24 bits, and that value also
    // holds for both WeaponTrigger columns.
    columnPatcher.referredIDs = afterTables.avatar.ids;
    columnPatcher.referredIDCount = afterTables.avatar.count;
    _sizeAttribute.bits = Common.Utility.CalcUsedBits(columnPatcher.referredIDCount);

    tablePacker.ProcessPatch<Common.Game.WeaponShotEffect>(56, beforeTables.weaponShotEffect, afterTables.weaponShotEffect, ES.TableColumnsPatcher<Common.Game.WeaponShotEffect>.diff[0]);
    _sizeAttribute.bits = 24;

    tablePacker.ProcessPatch<Common.Game.WeaponShotEffect>(56, beforeTables.weaponShotEffect, afterTables.weaponShotEffect, ES.TableColumnsPatcher<Common.Game.WeaponShotEffect>.diff[1]);

    tablePacker.ProcessPatch<Common.Game.WeaponTrigger>(57, beforeTables.weaponTrigger, afterTables.weaponTrigger, ES.TableColumnsPatcher<Common.Game.WeaponTrigger>.diff[0]);

    tablePacker.ProcessPatch<Common.Game.WeaponTrigger>(57, beforeTables.weaponTrigger, afterTables.weaponTrigger, ES.TableColumnsPatcher<Common.Game.WeaponTrigger>.diff[1]);
    // Zombie columns get 64, 1, 4 and 24 bits in order.
    _sizeAttribute.bits = 64;

    tablePacker.ProcessPatch<Common.Game.Zombie>(58, beforeTables.zombie, afterTables.zombie, ES.TableColumnsPatcher<Common.Game.Zombie>.diff[0]);
    _sizeAttribute.bits = 1;

    tablePacker.ProcessPatch<Common.Game.Zombie>(58, beforeTables.zombie, afterTables.zombie, ES.TableColumnsPatcher<Common.Game.Zombie>.diff[1]);
    _sizeAttribute.bits = 4;

    tablePacker.ProcessPatch<Common.Game.Zombie>(58, beforeTables.zombie, afterTables.zombie, ES.TableColumnsPatcher<Common.Game.Zombie>.diff[2]);
    _sizeAttribute.bits = 24;

    // The column pass ends with Zombie column 3. The method returns without resetting the referred
    // IDs, which still point at avatar rows, or the size fields it wrote.
    tablePacker.ProcessPatch<Common.Game.Zombie>(58, beforeTables.zombie, afterTables.zombie, ES.TableColumnsPatcher<Common.Game.Zombie>.diff[3]);
  }
}
