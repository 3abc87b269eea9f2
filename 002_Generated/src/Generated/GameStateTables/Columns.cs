/*
 * Writes and reads per-field changes between two snapshots of component tables. Each field has a
 * DoCDiff/DoCApply pair. The Diff side takes row i2 of table2 and writes it into the
 * ColumnPatcher. The Apply side reads from the patcher into row i2 of table2. An i1 of -1 means
 * table1 has no baseline row, so only the new value is passed. Otherwise the baseline value from
 * row i1 goes along with it. Bool fields and wishDirection skip the baseline entirely. Enum fields
 * travel as uint and are cast back on apply. Each Apply must use the same branch and the same
 * Pack/Unpack kind as its Diff.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Aiming.normalizedTime goes through PackSingle, the non-Full float writer, so
	/// DoCApplyAimingnormalizedTime must read it with UnpackSingle and not UnpackSingleFull.
	/// </summary>
	public static void DoCDiffAimingnormalizedTime(
		ColumnPatcher cp,
		Table<Common.Game.Aiming> table1,
		int i1,
		Table<Common.Game.Aiming> table2,
		int i2
	)
	{
		// -1 marks an entity with no row in table1, so there is no baseline and table1 is not
		// indexed at all; passing any other negative index would reach table1.data and fail.
		if (i1 == -1)
		{
			cp.PackSingle(table2.data[i2].normalizedTime);
			return;
		}
		// With a baseline, the old value comes first and the new one second; for example, i1 = 2
		// holding 0.25 and i2 = 7 holding 0.5 gives PackSingle(0.25f, 0.5f).
		cp.PackSingle(table1.data[i1].normalizedTime, table2.data[i2].normalizedTime);
	}

	/// <summary>
	/// Mirror of the Diff above: table2 is the target row being rebuilt, and table1 only supplies
	/// the baseline the Diff side passed as its first argument.
	/// </summary>
	public static void DoCApplyAimingnormalizedTime(
		ColumnPatcher cp,
		Table<Common.Game.Aiming> table1,
		int i1,
		Table<Common.Game.Aiming> table2,
		int i2
	)
	{
		// The caller must pass the same baseline presence the Diff saw; if i1 is -1 here but was
		// not there, the reader uses the wrong overload for the data that was written.
		if (i1 == -1)
		{
			table2.data[i2].normalizedTime = cp.UnpackSingle();
			return;
		}
		// The one-argument UnpackSingle gets the same baseline value the Diff gave PackSingle as
		// its first argument.
		table2.data[i2].normalizedTime = cp.UnpackSingle(table1.data[i1].normalizedTime);
	}

	/// <summary>
	/// AllowRespawn.afterTime is a signed int and uses PackSInt32, not PackUInt32; the Apply
	/// partner reads it back with UnpackSInt32.
	/// </summary>
	public static void DoCDiffAllowRespawnafterTime(
		ColumnPatcher cp,
		Table<Common.Game.AllowRespawn> table1,
		int i1,
		Table<Common.Game.AllowRespawn> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].afterTime);
			return;
		}
		// Example: baseline afterTime 300 in row i1 and current 450 in row i2 becomes
		// PackSInt32(300, 450).
		cp.PackSInt32(table1.data[i1].afterTime, table2.data[i2].afterTime);
	}

	/// <summary>
	/// Rebuilds afterTime in table2 row i2 with UnpackSInt32, the reader paired with PackSInt32 in
	/// the Diff.
	/// </summary>
	public static void DoCApplyAllowRespawnafterTime(
		ColumnPatcher cp,
		Table<Common.Game.AllowRespawn> table1,
		int i1,
		Table<Common.Game.AllowRespawn> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].afterTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].afterTime = cp.UnpackSInt32(table1.data[i1].afterTime);
	}

	/// <summary>
	/// autoRespawnTime is a separate column of the same AllowRespawn row, so it has its own pair
	/// and call even though it uses the same signed int encoding as afterTime.
	/// </summary>
	public static void DoCDiffAllowRespawnautoRespawnTime(
		ColumnPatcher cp,
		Table<Common.Game.AllowRespawn> table1,
		int i1,
		Table<Common.Game.AllowRespawn> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].autoRespawnTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].autoRespawnTime, table2.data[i2].autoRespawnTime);
	}

	/// <summary>
	/// Reads autoRespawnTime back with the signed int reader; the baseline comes from the same
	/// AllowRespawn row i1 as afterTime.
	/// </summary>
	public static void DoCApplyAllowRespawnautoRespawnTime(
		ColumnPatcher cp,
		Table<Common.Game.AllowRespawn> table1,
		int i1,
		Table<Common.Game.AllowRespawn> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].autoRespawnTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].autoRespawnTime = cp.UnpackSInt32(table1.data[i1].autoRespawnTime);
	}

	/// <summary>
	/// Avatar.client is written through PackID, the ID-specific writer, while Avatar.team just
	/// below uses raw PackUInt64; the two columns are not interchangeable.
	/// </summary>
	public static void DoCDiffAvatarclient(
		ColumnPatcher cp,
		Table<Common.Game.Avatar> table1,
		int i1,
		Table<Common.Game.Avatar> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].client);
			return;
		}
		cp.PackID(table1.data[i1].client, table2.data[i2].client);
	}

	/// <summary>
	/// Restores Avatar.client with UnpackID, mirroring the PackID call in DoCDiffAvatarclient.
	/// </summary>
	public static void DoCApplyAvatarclient(
		ColumnPatcher cp,
		Table<Common.Game.Avatar> table1,
		int i1,
		Table<Common.Game.Avatar> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].client = cp.UnpackID();
			return;
		}
		table2.data[i2].client = cp.UnpackID(table1.data[i1].client);
	}

	/// <summary>
	/// Avatar.team is packed as a plain UInt64 rather than through PackID, so its Apply must use
	/// UnpackUInt64.
	/// </summary>
	public static void DoCDiffAvatarteam(
		ColumnPatcher cp,
		Table<Common.Game.Avatar> table1,
		int i1,
		Table<Common.Game.Avatar> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].team);
			return;
		}
		cp.PackUInt64(table1.data[i1].team, table2.data[i2].team);
	}

	/// <summary>
	/// Reads team with UnpackUInt64; when i1 is -1 the value comes from the patcher alone, with no
	/// baseline.
	/// </summary>
	public static void DoCApplyAvatarteam(
		ColumnPatcher cp,
		Table<Common.Game.Avatar> table1,
		int i1,
		Table<Common.Game.Avatar> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].team = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].team = cp.UnpackUInt64(table1.data[i1].team);
	}

	/// <summary>
	/// AvatarLoadout.loadout is an ID column; the baseline is the loadout stored in row i1 of the
	/// earlier table when that row exists.
	/// </summary>
	public static void DoCDiffAvatarLoadoutloadout(
		ColumnPatcher cp,
		Table<Common.Game.AvatarLoadout> table1,
		int i1,
		Table<Common.Game.AvatarLoadout> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].loadout);
			return;
		}
		cp.PackID(table1.data[i1].loadout, table2.data[i2].loadout);
	}

	/// <summary>
	/// Restores loadout through UnpackID, in the same branch shape as the Diff.
	/// </summary>
	public static void DoCApplyAvatarLoadoutloadout(
		ColumnPatcher cp,
		Table<Common.Game.AvatarLoadout> table1,
		int i1,
		Table<Common.Game.AvatarLoadout> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].loadout = cp.UnpackID();
			return;
		}
		table2.data[i2].loadout = cp.UnpackID(table1.data[i1].loadout);
	}

	/// <summary>
	/// Beacon.owner uses PackID, unlike Drop.owner and Grenade.owner further down, which use
	/// PackUInt64; each Apply follows its own Diff.
	/// </summary>
	public static void DoCDiffBeaconowner(
		ColumnPatcher cp,
		Table<Common.Game.Beacon> table1,
		int i1,
		Table<Common.Game.Beacon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].owner);
			return;
		}
		cp.PackID(table1.data[i1].owner, table2.data[i2].owner);
	}

	/// <summary>
	/// Rebuilds Beacon.owner with UnpackID into table2 row i2.
	/// </summary>
	public static void DoCApplyBeaconowner(
		ColumnPatcher cp,
		Table<Common.Game.Beacon> table1,
		int i1,
		Table<Common.Game.Beacon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].owner = cp.UnpackID();
			return;
		}
		table2.data[i2].owner = cp.UnpackID(table1.data[i1].owner);
	}

	/// <summary>
	/// BeaconBag.amount is a signed int count; e.g. a first sync with i1 = -1 and amount 3 writes
	/// PackSInt32(3) only.
	/// </summary>
	public static void DoCDiffBeaconBagamount(
		ColumnPatcher cp,
		Table<Common.Game.BeaconBag> table1,
		int i1,
		Table<Common.Game.BeaconBag> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Reads BeaconBag.amount back as a signed int; the baseline overload is used only when row i1
	/// exists.
	/// </summary>
	public static void DoCApplyBeaconBagamount(
		ColumnPatcher cp,
		Table<Common.Game.BeaconBag> table1,
		int i1,
		Table<Common.Game.BeaconBag> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// BodyVelocity.linearVelocity uses the non-Full PackVector3, while
	/// CharacterController.velocity uses PackVector3Full; the Apply must match the Diff's choice.
	/// </summary>
	public static void DoCDiffBodyVelocitylinearVelocity(
		ColumnPatcher cp,
		Table<Common.Game.BodyVelocity> table1,
		int i1,
		Table<Common.Game.BodyVelocity> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3(table2.data[i2].linearVelocity);
			return;
		}
		cp.PackVector3(table1.data[i1].linearVelocity, table2.data[i2].linearVelocity);
	}

	/// <summary>
	/// Restores linearVelocity with UnpackVector3, the reader for the non-Full vector form.
	/// </summary>
	public static void DoCApplyBodyVelocitylinearVelocity(
		ColumnPatcher cp,
		Table<Common.Game.BodyVelocity> table1,
		int i1,
		Table<Common.Game.BodyVelocity> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].linearVelocity = cp.UnpackVector3();
			return;
		}
		table2.data[i2].linearVelocity = cp.UnpackVector3(table1.data[i1].linearVelocity);
	}

	/// <summary>
	/// CardToUse.card is a raw UInt64 column, while characterSheet on the same row goes through
	/// PackID.
	/// </summary>
	public static void DoCDiffCardToUsecard(
		ColumnPatcher cp,
		Table<Common.Game.CardToUse> table1,
		int i1,
		Table<Common.Game.CardToUse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].card);
			return;
		}
		cp.PackUInt64(table1.data[i1].card, table2.data[i2].card);
	}

	/// <summary>
	/// Reads card with UnpackUInt64 into table2 row i2.
	/// </summary>
	public static void DoCApplyCardToUsecard(
		ColumnPatcher cp,
		Table<Common.Game.CardToUse> table1,
		int i1,
		Table<Common.Game.CardToUse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].card = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].card = cp.UnpackUInt64(table1.data[i1].card);
	}

	/// <summary>
	/// characterSheet is sent as an ID; its baseline is the characterSheet of CardToUse row i1.
	/// </summary>
	public static void DoCDiffCardToUsecharacterSheet(
		ColumnPatcher cp,
		Table<Common.Game.CardToUse> table1,
		int i1,
		Table<Common.Game.CardToUse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].characterSheet);
			return;
		}
		cp.PackID(table1.data[i1].characterSheet, table2.data[i2].characterSheet);
	}

	/// <summary>
	/// Restores characterSheet with UnpackID, mirroring DoCDiffCardToUsecharacterSheet.
	/// </summary>
	public static void DoCApplyCardToUsecharacterSheet(
		ColumnPatcher cp,
		Table<Common.Game.CardToUse> table1,
		int i1,
		Table<Common.Game.CardToUse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].characterSheet = cp.UnpackID();
			return;
		}
		table2.data[i2].characterSheet = cp.UnpackID(table1.data[i1].characterSheet);
	}

	/// <summary>
	/// ChangingWeapon.endTime is a signed int time value sent through PackSInt32.
	/// </summary>
	public static void DoCDiffChangingWeaponendTime(
		ColumnPatcher cp,
		Table<Common.Game.ChangingWeapon> table1,
		int i1,
		Table<Common.Game.ChangingWeapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].endTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].endTime, table2.data[i2].endTime);
	}

	/// <summary>
	/// Reads endTime back with UnpackSInt32 into table2 row i2.
	/// </summary>
	public static void DoCApplyChangingWeaponendTime(
		ColumnPatcher cp,
		Table<Common.Game.ChangingWeapon> table1,
		int i1,
		Table<Common.Game.ChangingWeapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].endTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].endTime = cp.UnpackSInt32(table1.data[i1].endTime);
	}

	/// <summary>
	/// The state enum is cast to uint before packing, so it travels as its numeric value; the Apply
	/// casts the uint back to ChangingWeapon.State.
	/// </summary>
	public static void DoCDiffChangingWeaponstate(
		ColumnPatcher cp,
		Table<Common.Game.ChangingWeapon> table1,
		int i1,
		Table<Common.Game.ChangingWeapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].state);
			return;
		}
		// Both the baseline and the current enum are cast the same way, so the pair of uints
		// stands for the two states; e.g. numeric 1 to 2 becomes PackUInt32(1, 2).
		cp.PackUInt32((uint)table1.data[i1].state, (uint)table2.data[i2].state);
	}

	/// <summary>
	/// Casts the unpacked uint back to Common.Game.ChangingWeapon.State; the baseline enum is cast
	/// to uint first so it matches what the Diff passed.
	/// </summary>
	public static void DoCApplyChangingWeaponstate(
		ColumnPatcher cp,
		Table<Common.Game.ChangingWeapon> table1,
		int i1,
		Table<Common.Game.ChangingWeapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].state = (Common.Game.ChangingWeapon.State)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].state = (Common.Game.ChangingWeapon.State)cp.UnpackUInt32((uint)table1.data[i1].state);
	}

	/// <summary>
	/// Bool columns such as canStand skip the baseline: table1 and i1 are ignored, and only the
	/// current flag is written, whether or not row i1 exists.
	/// </summary>
	public static void DoCDiffCharacterControllercanStand(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].canStand);
	}

	/// <summary>
	/// Reads canStand with UnpackBool and no baseline, matching the single-argument PackBool in the
	/// Diff; i1 has no effect here.
	/// </summary>
	public static void DoCApplyCharacterControllercanStand(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		table2.data[i2].canStand = cp.UnpackBool();
	}

	/// <summary>
	/// fallSpeed uses the Full float writer PackSingleFull, as do the other float tuning fields of
	/// CharacterController.
	/// </summary>
	public static void DoCDiffCharacterControllerfallSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].fallSpeed);
			return;
		}
		cp.PackSingleFull(table1.data[i1].fallSpeed, table2.data[i2].fallSpeed);
	}

	/// <summary>
	/// Restores fallSpeed with UnpackSingleFull; using UnpackSingle here would read a different
	/// encoding than the Diff wrote.
	/// </summary>
	public static void DoCApplyCharacterControllerfallSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].fallSpeed = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].fallSpeed = cp.UnpackSingleFull(table1.data[i1].fallSpeed);
	}

	/// <summary>
	/// fixedSpeed is another bool written without a baseline; the call is the same whether or not
	/// i1 is -1.
	/// </summary>
	public static void DoCDiffCharacterControllerfixedSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].fixedSpeed);
	}

	/// <summary>
	/// Reads fixedSpeed with UnpackBool, ignoring table1 and i1.
	/// </summary>
	public static void DoCApplyCharacterControllerfixedSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		table2.data[i2].fixedSpeed = cp.UnpackBool();
	}

	/// <summary>
	/// freeze is written as a bare bool; the Diff and Apply pair for it never touch table1.
	/// </summary>
	public static void DoCDiffCharacterControllerfreeze(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].freeze);
	}

	/// <summary>
	/// Restores freeze from the patcher with no baseline involved.
	/// </summary>
	public static void DoCApplyCharacterControllerfreeze(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		table2.data[i2].freeze = cp.UnpackBool();
	}

	/// <summary>
	/// isOnGround, like the other CharacterController bools, is sent in full on each call rather
	/// than against the row i1 value.
	/// </summary>
	public static void DoCDiffCharacterControllerisOnGround(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].isOnGround);
	}

	/// <summary>
	/// Reads isOnGround with UnpackBool into table2 row i2.
	/// </summary>
	public static void DoCApplyCharacterControllerisOnGround(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		table2.data[i2].isOnGround = cp.UnpackBool();
	}

	/// <summary>
	/// jump is written as a plain bool, with no baseline from table1.
	/// </summary>
	public static void DoCDiffCharacterControllerjump(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].jump);
	}

	/// <summary>
	/// Restores jump from the patcher; table1 and i1 are unused.
	/// </summary>
	public static void DoCApplyCharacterControllerjump(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		table2.data[i2].jump = cp.UnpackBool();
	}

	/// <summary>
	/// landingFrictionMutiplier is a Full float; with a baseline, the row i1 value is passed as the
	/// first argument.
	/// </summary>
	public static void DoCDiffCharacterControllerlandingFrictionMutiplier(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].landingFrictionMutiplier);
			return;
		}
		cp.PackSingleFull(table1.data[i1].landingFrictionMutiplier, table2.data[i2].landingFrictionMutiplier);
	}

	/// <summary>
	/// Reads landingFrictionMutiplier with UnpackSingleFull, following the same branch on i1 as the
	/// Diff.
	/// </summary>
	public static void DoCApplyCharacterControllerlandingFrictionMutiplier(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].landingFrictionMutiplier = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].landingFrictionMutiplier = cp.UnpackSingleFull(table1.data[i1].landingFrictionMutiplier);
	}

	/// <summary>
	/// lookRotation uses PackQuaternionFull, while Look.rotation and Transformation.rotation use
	/// the non-Full PackQuaternion.
	/// </summary>
	public static void DoCDiffCharacterControllerlookRotation(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackQuaternionFull(table2.data[i2].lookRotation);
			return;
		}
		cp.PackQuaternionFull(table1.data[i1].lookRotation, table2.data[i2].lookRotation);
	}

	/// <summary>
	/// Restores lookRotation with UnpackQuaternionFull; the baseline quaternion comes from row i1
	/// when it exists.
	/// </summary>
	public static void DoCApplyCharacterControllerlookRotation(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].lookRotation = cp.UnpackQuaternionFull();
			return;
		}
		table2.data[i2].lookRotation = cp.UnpackQuaternionFull(table1.data[i1].lookRotation);
	}

	/// <summary>
	/// maxAirSpeed is a Full float column of CharacterController with the same two-branch pattern.
	/// </summary>
	public static void DoCDiffCharacterControllermaxAirSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].maxAirSpeed);
			return;
		}
		cp.PackSingleFull(table1.data[i1].maxAirSpeed, table2.data[i2].maxAirSpeed);
	}

	/// <summary>
	/// Reads maxAirSpeed with UnpackSingleFull into table2 row i2.
	/// </summary>
	public static void DoCApplyCharacterControllermaxAirSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].maxAirSpeed = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].maxAirSpeed = cp.UnpackSingleFull(table1.data[i1].maxAirSpeed);
	}

	/// <summary>
	/// CharacterController.position uses PackVector3Full, unlike Transformation.position and
	/// Mine.position, which use PackVector3.
	/// </summary>
	public static void DoCDiffCharacterControllerposition(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3Full(table2.data[i2].position);
			return;
		}
		// Example of the baseline branch: row i1 at (1, 0, 2) and row i2 at (1, 0, 3) gives
		// PackVector3Full with those two vectors, old first.
		cp.PackVector3Full(table1.data[i1].position, table2.data[i2].position);
	}

	/// <summary>
	/// Restores position with UnpackVector3Full, the reader matching the Full vector writer.
	/// </summary>
	public static void DoCApplyCharacterControllerposition(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].position = cp.UnpackVector3Full();
			return;
		}
		table2.data[i2].position = cp.UnpackVector3Full(table1.data[i1].position);
	}

	/// <summary>
	/// shockSpeedDamping is a Full float; a missing baseline row (i1 == -1) sends only the current
	/// value.
	/// </summary>
	public static void DoCDiffCharacterControllershockSpeedDamping(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].shockSpeedDamping);
			return;
		}
		cp.PackSingleFull(table1.data[i1].shockSpeedDamping, table2.data[i2].shockSpeedDamping);
	}

	/// <summary>
	/// Reads shockSpeedDamping back with the Full float reader.
	/// </summary>
	public static void DoCApplyCharacterControllershockSpeedDamping(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].shockSpeedDamping = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].shockSpeedDamping = cp.UnpackSingleFull(table1.data[i1].shockSpeedDamping);
	}

	/// <summary>
	/// speedLimitBackward is one of three speed limit columns, each with its own Diff/Apply pair
	/// and Full float encoding.
	/// </summary>
	public static void DoCDiffCharacterControllerspeedLimitBackward(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].speedLimitBackward);
			return;
		}
		cp.PackSingleFull(table1.data[i1].speedLimitBackward, table2.data[i2].speedLimitBackward);
	}

	/// <summary>
	/// Restores speedLimitBackward with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerspeedLimitBackward(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].speedLimitBackward = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].speedLimitBackward = cp.UnpackSingleFull(table1.data[i1].speedLimitBackward);
	}

	/// <summary>
	/// speedLimitForward is sent separately from the backward and side limits, with the same Full
	/// float form.
	/// </summary>
	public static void DoCDiffCharacterControllerspeedLimitForward(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].speedLimitForward);
			return;
		}
		cp.PackSingleFull(table1.data[i1].speedLimitForward, table2.data[i2].speedLimitForward);
	}

	/// <summary>
	/// Reads speedLimitForward into table2 row i2, using row i1 of table1 as the baseline when
	/// present.
	/// </summary>
	public static void DoCApplyCharacterControllerspeedLimitForward(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].speedLimitForward = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].speedLimitForward = cp.UnpackSingleFull(table1.data[i1].speedLimitForward);
	}

	/// <summary>
	/// speedLimitSide is the third speed limit column, again through PackSingleFull.
	/// </summary>
	public static void DoCDiffCharacterControllerspeedLimitSide(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].speedLimitSide);
			return;
		}
		cp.PackSingleFull(table1.data[i1].speedLimitSide, table2.data[i2].speedLimitSide);
	}

	/// <summary>
	/// Restores speedLimitSide with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerspeedLimitSide(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].speedLimitSide = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].speedLimitSide = cp.UnpackSingleFull(table1.data[i1].speedLimitSide);
	}

	/// <summary>
	/// stepOffset is a Full float; with i1 = -1 the call is PackSingleFull(stepOffset) alone.
	/// </summary>
	public static void DoCDiffCharacterControllerstepOffset(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].stepOffset);
			return;
		}
		cp.PackSingleFull(table1.data[i1].stepOffset, table2.data[i2].stepOffset);
	}

	/// <summary>
	/// Reads stepOffset back with the Full float reader.
	/// </summary>
	public static void DoCApplyCharacterControllerstepOffset(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].stepOffset = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].stepOffset = cp.UnpackSingleFull(table1.data[i1].stepOffset);
	}

	/// <summary>
	/// CharacterController.stopSpeed is a different column from CharacterControllerDesc.stopSpeed
	/// further down, though both use PackSingleFull.
	/// </summary>
	public static void DoCDiffCharacterControllerstopSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].stopSpeed);
			return;
		}
		cp.PackSingleFull(table1.data[i1].stopSpeed, table2.data[i2].stopSpeed);
	}

	/// <summary>
	/// Restores CharacterController.stopSpeed; the matching Desc field has its own Apply.
	/// </summary>
	public static void DoCApplyCharacterControllerstopSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].stopSpeed = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].stopSpeed = cp.UnpackSingleFull(table1.data[i1].stopSpeed);
	}

	/// <summary>
	/// velocity uses the Full vector form, unlike BodyVelocity.linearVelocity, which uses the
	/// non-Full form.
	/// </summary>
	public static void DoCDiffCharacterControllervelocity(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3Full(table2.data[i2].velocity);
			return;
		}
		cp.PackVector3Full(table1.data[i1].velocity, table2.data[i2].velocity);
	}

	/// <summary>
	/// Restores velocity with UnpackVector3Full into table2 row i2.
	/// </summary>
	public static void DoCApplyCharacterControllervelocity(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].velocity = cp.UnpackVector3Full();
			return;
		}
		table2.data[i2].velocity = cp.UnpackVector3Full(table1.data[i1].velocity);
	}

	/// <summary>
	/// wishDirection is the only Vector2 column and, like the bools, ignores the baseline: only the
	/// current value is written, with PackVector2Full.
	/// </summary>
	public static void DoCDiffCharacterControllerwishDirection(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		cp.PackVector2Full(table2.data[i2].wishDirection);
	}

	/// <summary>
	/// Reads wishDirection with UnpackVector2Full and no baseline, so i1 and table1 have no effect.
	/// </summary>
	public static void DoCApplyCharacterControllerwishDirection(
		ColumnPatcher cp,
		Table<Common.Game.CharacterController> table1,
		int i1,
		Table<Common.Game.CharacterController> table2,
		int i2
	)
	{
		table2.data[i2].wishDirection = cp.UnpackVector2Full();
	}

	/// <summary>
	/// CharacterControllerDesc.acceleration is a Full float column; the Desc table has its own
	/// rows, indexed by i1 and i2 like the others.
	/// </summary>
	public static void DoCDiffCharacterControllerDescacceleration(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].acceleration);
			return;
		}
		cp.PackSingleFull(table1.data[i1].acceleration, table2.data[i2].acceleration);
	}

	/// <summary>
	/// Restores acceleration with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerDescacceleration(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].acceleration = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].acceleration = cp.UnpackSingleFull(table1.data[i1].acceleration);
	}

	/// <summary>
	/// crouchHeight is sent through the Full float writer, with the row i1 value as the baseline
	/// when that row exists.
	/// </summary>
	public static void DoCDiffCharacterControllerDesccrouchHeight(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].crouchHeight);
			return;
		}
		cp.PackSingleFull(table1.data[i1].crouchHeight, table2.data[i2].crouchHeight);
	}

	/// <summary>
	/// Reads crouchHeight back with the Full float reader.
	/// </summary>
	public static void DoCApplyCharacterControllerDesccrouchHeight(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].crouchHeight = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].crouchHeight = cp.UnpackSingleFull(table1.data[i1].crouchHeight);
	}

	/// <summary>
	/// friction is a Full float column of the Desc table.
	/// </summary>
	public static void DoCDiffCharacterControllerDescfriction(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].friction);
			return;
		}
		cp.PackSingleFull(table1.data[i1].friction, table2.data[i2].friction);
	}

	/// <summary>
	/// Restores friction with UnpackSingleFull, following the same i1 branch as the Diff.
	/// </summary>
	public static void DoCApplyCharacterControllerDescfriction(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].friction = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].friction = cp.UnpackSingleFull(table1.data[i1].friction);
	}

	/// <summary>
	/// gravity is a Full float; e.g. with i1 = -1 and gravity 9.81 the call is
	/// PackSingleFull(9.81f).
	/// </summary>
	public static void DoCDiffCharacterControllerDescgravity(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].gravity);
			return;
		}
		cp.PackSingleFull(table1.data[i1].gravity, table2.data[i2].gravity);
	}

	/// <summary>
	/// Reads gravity into table2 row i2 with the Full float reader.
	/// </summary>
	public static void DoCApplyCharacterControllerDescgravity(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].gravity = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].gravity = cp.UnpackSingleFull(table1.data[i1].gravity);
	}

	/// <summary>
	/// jumpHeight uses the Full float writer, with the usual baseline branch.
	/// </summary>
	public static void DoCDiffCharacterControllerDescjumpHeight(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].jumpHeight);
			return;
		}
		cp.PackSingleFull(table1.data[i1].jumpHeight, table2.data[i2].jumpHeight);
	}

	/// <summary>
	/// Restores jumpHeight with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerDescjumpHeight(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].jumpHeight = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].jumpHeight = cp.UnpackSingleFull(table1.data[i1].jumpHeight);
	}

	/// <summary>
	/// material is the only non-float column of CharacterControllerDesc here and is sent as a raw
	/// UInt64.
	/// </summary>
	public static void DoCDiffCharacterControllerDescmaterial(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].material);
			return;
		}
		cp.PackUInt64(table1.data[i1].material, table2.data[i2].material);
	}

	/// <summary>
	/// Reads material with UnpackUInt64; a float reader here would not match what the Diff wrote.
	/// </summary>
	public static void DoCApplyCharacterControllerDescmaterial(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].material = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].material = cp.UnpackUInt64(table1.data[i1].material);
	}

	/// <summary>
	/// radius is a Full float column with the usual baseline branch.
	/// </summary>
	public static void DoCDiffCharacterControllerDescradius(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].radius);
			return;
		}
		cp.PackSingleFull(table1.data[i1].radius, table2.data[i2].radius);
	}

	/// <summary>
	/// Restores radius with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerDescradius(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].radius = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].radius = cp.UnpackSingleFull(table1.data[i1].radius);
	}

	/// <summary>
	/// slopeFriction is a Full float column of the Desc table.
	/// </summary>
	public static void DoCDiffCharacterControllerDescslopeFriction(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].slopeFriction);
			return;
		}
		cp.PackSingleFull(table1.data[i1].slopeFriction, table2.data[i2].slopeFriction);
	}

	/// <summary>
	/// Reads slopeFriction back with the Full float reader.
	/// </summary>
	public static void DoCApplyCharacterControllerDescslopeFriction(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slopeFriction = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].slopeFriction = cp.UnpackSingleFull(table1.data[i1].slopeFriction);
	}

	/// <summary>
	/// standHeight is sent as a Full float; crouchHeight above is a separate column.
	/// </summary>
	public static void DoCDiffCharacterControllerDescstandHeight(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].standHeight);
			return;
		}
		cp.PackSingleFull(table1.data[i1].standHeight, table2.data[i2].standHeight);
	}

	/// <summary>
	/// Restores standHeight with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerDescstandHeight(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].standHeight = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].standHeight = cp.UnpackSingleFull(table1.data[i1].standHeight);
	}

	/// <summary>
	/// stepSize is a Full float column of the Desc table.
	/// </summary>
	public static void DoCDiffCharacterControllerDescstepSize(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].stepSize);
			return;
		}
		cp.PackSingleFull(table1.data[i1].stepSize, table2.data[i2].stepSize);
	}

	/// <summary>
	/// Reads stepSize into table2 row i2.
	/// </summary>
	public static void DoCApplyCharacterControllerDescstepSize(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].stepSize = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].stepSize = cp.UnpackSingleFull(table1.data[i1].stepSize);
	}

	/// <summary>
	/// The Desc table's own stopSpeed column, independent of CharacterController.stopSpeed.
	/// </summary>
	public static void DoCDiffCharacterControllerDescstopSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].stopSpeed);
			return;
		}
		cp.PackSingleFull(table1.data[i1].stopSpeed, table2.data[i2].stopSpeed);
	}

	/// <summary>
	/// Restores CharacterControllerDesc.stopSpeed with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyCharacterControllerDescstopSpeed(
		ColumnPatcher cp,
		Table<Common.Game.CharacterControllerDesc> table1,
		int i1,
		Table<Common.Game.CharacterControllerDesc> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].stopSpeed = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].stopSpeed = cp.UnpackSingleFull(table1.data[i1].stopSpeed);
	}

	/// <summary>
	/// CharacterSheet.card is sent as a raw UInt64, like CardToUse.card.
	/// </summary>
	public static void DoCDiffCharacterSheetcard(
		ColumnPatcher cp,
		Table<Common.Game.CharacterSheet> table1,
		int i1,
		Table<Common.Game.CharacterSheet> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].card);
			return;
		}
		cp.PackUInt64(table1.data[i1].card, table2.data[i2].card);
	}

	/// <summary>
	/// Reads card with UnpackUInt64 into the CharacterSheet row.
	/// </summary>
	public static void DoCApplyCharacterSheetcard(
		ColumnPatcher cp,
		Table<Common.Game.CharacterSheet> table1,
		int i1,
		Table<Common.Game.CharacterSheet> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].card = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].card = cp.UnpackUInt64(table1.data[i1].card);
	}

	/// <summary>
	/// CharacterState lives in Common, not Common.Game; its aim enum travels as a uint and is cast
	/// back to CharacterState.Aim on apply.
	/// </summary>
	public static void DoCDiffCharacterStateaim(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].aim);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].aim, (uint)table2.data[i2].aim);
	}

	/// <summary>
	/// Casts the read uint back to CharacterState.Aim; the baseline aim is cast to uint first to
	/// match the Diff's first argument.
	/// </summary>
	public static void DoCApplyCharacterStateaim(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].aim = (Common.CharacterState.Aim)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].aim = (Common.CharacterState.Aim)cp.UnpackUInt32((uint)table1.data[i1].aim);
	}

	/// <summary>
	/// body is an enum column sent as its uint value.
	/// </summary>
	public static void DoCDiffCharacterStatebody(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].body);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].body, (uint)table2.data[i2].body);
	}

	/// <summary>
	/// Restores body by casting the uint to CharacterState.Body.
	/// </summary>
	public static void DoCApplyCharacterStatebody(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].body = (Common.CharacterState.Body)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].body = (Common.CharacterState.Body)cp.UnpackUInt32((uint)table1.data[i1].body);
	}

	/// <summary>
	/// breath is an enum sent as a uint, with the usual baseline branch.
	/// </summary>
	public static void DoCDiffCharacterStatebreath(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].breath);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].breath, (uint)table2.data[i2].breath);
	}

	/// <summary>
	/// Casts the read value back to CharacterState.Breath.
	/// </summary>
	public static void DoCApplyCharacterStatebreath(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].breath = (Common.CharacterState.Breath)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].breath = (Common.CharacterState.Breath)cp.UnpackUInt32((uint)table1.data[i1].breath);
	}

	/// <summary>
	/// ground is an enum sent as a uint; e.g. baseline numeric 0 and current 1 gives PackUInt32(0,
	/// 1).
	/// </summary>
	public static void DoCDiffCharacterStateground(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].ground);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].ground, (uint)table2.data[i2].ground);
	}

	/// <summary>
	/// Restores ground by casting the uint to CharacterState.Ground.
	/// </summary>
	public static void DoCApplyCharacterStateground(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].ground = (Common.CharacterState.Ground)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].ground = (Common.CharacterState.Ground)cp.UnpackUInt32((uint)table1.data[i1].ground);
	}

	/// <summary>
	/// holdBreathTrigger is a bool and skips the baseline, unlike the enum columns of the same
	/// CharacterState row.
	/// </summary>
	public static void DoCDiffCharacterStateholdBreathTrigger(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].holdBreathTrigger);
	}

	/// <summary>
	/// Reads holdBreathTrigger with UnpackBool, ignoring i1.
	/// </summary>
	public static void DoCApplyCharacterStateholdBreathTrigger(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		table2.data[i2].holdBreathTrigger = cp.UnpackBool();
	}

	/// <summary>
	/// move is an enum sent as a uint, with the baseline from row i1 when it exists.
	/// </summary>
	public static void DoCDiffCharacterStatemove(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].move);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].move, (uint)table2.data[i2].move);
	}

	/// <summary>
	/// Restores move by casting the uint to CharacterState.Move.
	/// </summary>
	public static void DoCApplyCharacterStatemove(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].move = (Common.CharacterState.Move)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].move = (Common.CharacterState.Move)cp.UnpackUInt32((uint)table1.data[i1].move);
	}

	/// <summary>
	/// runTrigger is written as a bare bool with no baseline.
	/// </summary>
	public static void DoCDiffCharacterStaterunTrigger(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].runTrigger);
	}

	/// <summary>
	/// Reads runTrigger from the patcher; table1 is unused.
	/// </summary>
	public static void DoCApplyCharacterStaterunTrigger(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		table2.data[i2].runTrigger = cp.UnpackBool();
	}

	/// <summary>
	/// whyInAir has enum type CharacterState.AirReason and travels as a uint.
	/// </summary>
	public static void DoCDiffCharacterStatewhyInAir(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].whyInAir);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].whyInAir, (uint)table2.data[i2].whyInAir);
	}

	/// <summary>
	/// Casts the read uint back to CharacterState.AirReason.
	/// </summary>
	public static void DoCApplyCharacterStatewhyInAir(
		ColumnPatcher cp,
		Table<Common.CharacterState> table1,
		int i1,
		Table<Common.CharacterState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].whyInAir = (Common.CharacterState.AirReason)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].whyInAir = (Common.CharacterState.AirReason)cp.UnpackUInt32((uint)table1.data[i1].whyInAir);
	}

	/// <summary>
	/// aimCardInUse is an ID column of CharacterStateCards; the three card-in-use columns are sent
	/// separately.
	/// </summary>
	public static void DoCDiffCharacterStateCardsaimCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CharacterStateCards> table1,
		int i1,
		Table<Common.Game.CharacterStateCards> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].aimCardInUse);
			return;
		}
		cp.PackID(table1.data[i1].aimCardInUse, table2.data[i2].aimCardInUse);
	}

	/// <summary>
	/// Restores aimCardInUse with UnpackID.
	/// </summary>
	public static void DoCApplyCharacterStateCardsaimCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CharacterStateCards> table1,
		int i1,
		Table<Common.Game.CharacterStateCards> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].aimCardInUse = cp.UnpackID();
			return;
		}
		table2.data[i2].aimCardInUse = cp.UnpackID(table1.data[i1].aimCardInUse);
	}

	/// <summary>
	/// bodyCardInUse is sent through PackID, with the row i1 value as the baseline.
	/// </summary>
	public static void DoCDiffCharacterStateCardsbodyCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CharacterStateCards> table1,
		int i1,
		Table<Common.Game.CharacterStateCards> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].bodyCardInUse);
			return;
		}
		cp.PackID(table1.data[i1].bodyCardInUse, table2.data[i2].bodyCardInUse);
	}

	/// <summary>
	/// Restores bodyCardInUse with UnpackID into table2 row i2.
	/// </summary>
	public static void DoCApplyCharacterStateCardsbodyCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CharacterStateCards> table1,
		int i1,
		Table<Common.Game.CharacterStateCards> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].bodyCardInUse = cp.UnpackID();
			return;
		}
		table2.data[i2].bodyCardInUse = cp.UnpackID(table1.data[i1].bodyCardInUse);
	}

	/// <summary>
	/// moveCardInUse is the third card-in-use ID column.
	/// </summary>
	public static void DoCDiffCharacterStateCardsmoveCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CharacterStateCards> table1,
		int i1,
		Table<Common.Game.CharacterStateCards> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].moveCardInUse);
			return;
		}
		cp.PackID(table1.data[i1].moveCardInUse, table2.data[i2].moveCardInUse);
	}

	/// <summary>
	/// Restores moveCardInUse with UnpackID.
	/// </summary>
	public static void DoCApplyCharacterStateCardsmoveCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CharacterStateCards> table1,
		int i1,
		Table<Common.Game.CharacterStateCards> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].moveCardInUse = cp.UnpackID();
			return;
		}
		table2.data[i2].moveCardInUse = cp.UnpackID(table1.data[i1].moveCardInUse);
	}

	/// <summary>
	/// Client.team is a raw UInt64 column, encoded the same way as Avatar.team.
	/// </summary>
	public static void DoCDiffClientteam(
		ColumnPatcher cp,
		Table<Common.Game.Client> table1,
		int i1,
		Table<Common.Game.Client> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].team);
			return;
		}
		cp.PackUInt64(table1.data[i1].team, table2.data[i2].team);
	}

	/// <summary>
	/// Reads Client.team with UnpackUInt64.
	/// </summary>
	public static void DoCApplyClientteam(
		ColumnPatcher cp,
		Table<Common.Game.Client> table1,
		int i1,
		Table<Common.Game.Client> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].team = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].team = cp.UnpackUInt64(table1.data[i1].team);
	}

	/// <summary>
	/// Client.user is sent as a raw UInt64; the baseline is the user in row i1.
	/// </summary>
	public static void DoCDiffClientuser(
		ColumnPatcher cp,
		Table<Common.Game.Client> table1,
		int i1,
		Table<Common.Game.Client> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].user);
			return;
		}
		cp.PackUInt64(table1.data[i1].user, table2.data[i2].user);
	}

	/// <summary>
	/// Restores Client.user with UnpackUInt64.
	/// </summary>
	public static void DoCApplyClientuser(
		ColumnPatcher cp,
		Table<Common.Game.Client> table1,
		int i1,
		Table<Common.Game.Client> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].user = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].user = cp.UnpackUInt64(table1.data[i1].user);
	}

	/// <summary>
	/// ConnectionRating.rating is a signed int column.
	/// </summary>
	public static void DoCDiffConnectionRatingrating(
		ColumnPatcher cp,
		Table<Common.Game.ConnectionRating> table1,
		int i1,
		Table<Common.Game.ConnectionRating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].rating);
			return;
		}
		cp.PackSInt32(table1.data[i1].rating, table2.data[i2].rating);
	}

	/// <summary>
	/// Reads rating back with UnpackSInt32.
	/// </summary>
	public static void DoCApplyConnectionRatingrating(
		ColumnPatcher cp,
		Table<Common.Game.ConnectionRating> table1,
		int i1,
		Table<Common.Game.ConnectionRating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rating = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].rating = cp.UnpackSInt32(table1.data[i1].rating);
	}

	/// <summary>
	/// rtt is a signed int column of the same ConnectionRating row, with its own pair.
	/// </summary>
	public static void DoCDiffConnectionRatingrtt(
		ColumnPatcher cp,
		Table<Common.Game.ConnectionRating> table1,
		int i1,
		Table<Common.Game.ConnectionRating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].rtt);
			return;
		}
		cp.PackSInt32(table1.data[i1].rtt, table2.data[i2].rtt);
	}

	/// <summary>
	/// Restores rtt with UnpackSInt32.
	/// </summary>
	public static void DoCApplyConnectionRatingrtt(
		ColumnPatcher cp,
		Table<Common.Game.ConnectionRating> table1,
		int i1,
		Table<Common.Game.ConnectionRating> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rtt = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].rtt = cp.UnpackSInt32(table1.data[i1].rtt);
	}

	/// <summary>
	/// Corpse.deathTime is a signed int time; e.g. a first sync with i1 = -1 and 1200 writes
	/// PackSInt32(1200).
	/// </summary>
	public static void DoCDiffCorpsedeathTime(
		ColumnPatcher cp,
		Table<Common.Game.Corpse> table1,
		int i1,
		Table<Common.Game.Corpse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].deathTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].deathTime, table2.data[i2].deathTime);
	}

	/// <summary>
	/// Reads deathTime back into the Corpse row.
	/// </summary>
	public static void DoCApplyCorpsedeathTime(
		ColumnPatcher cp,
		Table<Common.Game.Corpse> table1,
		int i1,
		Table<Common.Game.Corpse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].deathTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].deathTime = cp.UnpackSInt32(table1.data[i1].deathTime);
	}

	/// <summary>
	/// dmgType is a Common.Game.Damage.DamageType enum sent as a uint; DeathLog.dmgType uses the
	/// same enum and encoding.
	/// </summary>
	public static void DoCDiffCorpsedmgType(
		ColumnPatcher cp,
		Table<Common.Game.Corpse> table1,
		int i1,
		Table<Common.Game.Corpse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].dmgType);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].dmgType, (uint)table2.data[i2].dmgType);
	}

	/// <summary>
	/// Casts the read uint back to Damage.DamageType.
	/// </summary>
	public static void DoCApplyCorpsedmgType(
		ColumnPatcher cp,
		Table<Common.Game.Corpse> table1,
		int i1,
		Table<Common.Game.Corpse> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].dmgType = (Common.Game.Damage.DamageType)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].dmgType = (Common.Game.Damage.DamageType)cp.UnpackUInt32((uint)table1.data[i1].dmgType);
	}

	/// <summary>
	/// CurrentWeapon.weapon is an ID column; CurrentWeaponCard.weapon below is a separate column
	/// with its own pair.
	/// </summary>
	public static void DoCDiffCurrentWeaponweapon(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeapon> table1,
		int i1,
		Table<Common.Game.CurrentWeapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weapon);
			return;
		}
		cp.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
	}

	/// <summary>
	/// Restores CurrentWeapon.weapon with UnpackID.
	/// </summary>
	public static void DoCApplyCurrentWeaponweapon(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeapon> table1,
		int i1,
		Table<Common.Game.CurrentWeapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weapon = cp.UnpackID();
			return;
		}
		table2.data[i2].weapon = cp.UnpackID(table1.data[i1].weapon);
	}

	/// <summary>
	/// CurrentWeaponCard.weapon is sent through PackID, with row i1 of that table as the baseline.
	/// </summary>
	public static void DoCDiffCurrentWeaponCardweapon(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeaponCard> table1,
		int i1,
		Table<Common.Game.CurrentWeaponCard> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weapon);
			return;
		}
		cp.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
	}

	/// <summary>
	/// Restores CurrentWeaponCard.weapon with UnpackID.
	/// </summary>
	public static void DoCApplyCurrentWeaponCardweapon(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeaponCard> table1,
		int i1,
		Table<Common.Game.CurrentWeaponCard> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weapon = cp.UnpackID();
			return;
		}
		table2.data[i2].weapon = cp.UnpackID(table1.data[i1].weapon);
	}

	/// <summary>
	/// weaponCardInUse is an ID column of CurrentWeaponCard.
	/// </summary>
	public static void DoCDiffCurrentWeaponCardweaponCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeaponCard> table1,
		int i1,
		Table<Common.Game.CurrentWeaponCard> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weaponCardInUse);
			return;
		}
		cp.PackID(table1.data[i1].weaponCardInUse, table2.data[i2].weaponCardInUse);
	}

	/// <summary>
	/// Reads weaponCardInUse with UnpackID.
	/// </summary>
	public static void DoCApplyCurrentWeaponCardweaponCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeaponCard> table1,
		int i1,
		Table<Common.Game.CurrentWeaponCard> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weaponCardInUse = cp.UnpackID();
			return;
		}
		table2.data[i2].weaponCardInUse = cp.UnpackID(table1.data[i1].weaponCardInUse);
	}

	/// <summary>
	/// weaponStateCardInUse is the third ID column of CurrentWeaponCard.
	/// </summary>
	public static void DoCDiffCurrentWeaponCardweaponStateCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeaponCard> table1,
		int i1,
		Table<Common.Game.CurrentWeaponCard> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weaponStateCardInUse);
			return;
		}
		cp.PackID(table1.data[i1].weaponStateCardInUse, table2.data[i2].weaponStateCardInUse);
	}

	/// <summary>
	/// Restores weaponStateCardInUse with UnpackID.
	/// </summary>
	public static void DoCApplyCurrentWeaponCardweaponStateCardInUse(
		ColumnPatcher cp,
		Table<Common.Game.CurrentWeaponCard> table1,
		int i1,
		Table<Common.Game.CurrentWeaponCard> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weaponStateCardInUse = cp.UnpackID();
			return;
		}
		table2.data[i2].weaponStateCardInUse = cp.UnpackID(table1.data[i1].weaponStateCardInUse);
	}

	/// <summary>
	/// DamageMarker.avatar is an ID column sent through PackID.
	/// </summary>
	public static void DoCDiffDamageMarkeravatar(
		ColumnPatcher cp,
		Table<Common.Game.DamageMarker> table1,
		int i1,
		Table<Common.Game.DamageMarker> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].avatar);
			return;
		}
		cp.PackID(table1.data[i1].avatar, table2.data[i2].avatar);
	}

	/// <summary>
	/// Restores DamageMarker.avatar with UnpackID.
	/// </summary>
	public static void DoCApplyDamageMarkeravatar(
		ColumnPatcher cp,
		Table<Common.Game.DamageMarker> table1,
		int i1,
		Table<Common.Game.DamageMarker> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].avatar = cp.UnpackID();
			return;
		}
		table2.data[i2].avatar = cp.UnpackID(table1.data[i1].avatar);
	}

	/// <summary>
	/// createdTime is a signed int time column of DamageMarker.
	/// </summary>
	public static void DoCDiffDamageMarkercreatedTime(
		ColumnPatcher cp,
		Table<Common.Game.DamageMarker> table1,
		int i1,
		Table<Common.Game.DamageMarker> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].createdTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].createdTime, table2.data[i2].createdTime);
	}

	/// <summary>
	/// Reads createdTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyDamageMarkercreatedTime(
		ColumnPatcher cp,
		Table<Common.Game.DamageMarker> table1,
		int i1,
		Table<Common.Game.DamageMarker> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].createdTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].createdTime = cp.UnpackSInt32(table1.data[i1].createdTime);
	}

	/// <summary>
	/// damagePosition uses the non-Full PackVector3, like BodyVelocity.linearVelocity.
	/// </summary>
	public static void DoCDiffDamageMarkerdamagePosition(
		ColumnPatcher cp,
		Table<Common.Game.DamageMarker> table1,
		int i1,
		Table<Common.Game.DamageMarker> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3(table2.data[i2].damagePosition);
			return;
		}
		cp.PackVector3(table1.data[i1].damagePosition, table2.data[i2].damagePosition);
	}

	/// <summary>
	/// Restores damagePosition with UnpackVector3, matching the non-Full writer.
	/// </summary>
	public static void DoCApplyDamageMarkerdamagePosition(
		ColumnPatcher cp,
		Table<Common.Game.DamageMarker> table1,
		int i1,
		Table<Common.Game.DamageMarker> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].damagePosition = cp.UnpackVector3();
			return;
		}
		table2.data[i2].damagePosition = cp.UnpackVector3(table1.data[i1].damagePosition);
	}

	/// <summary>
	/// DamageShock.amount is a float sent with the non-Full PackSingle, while BeaconBag, GrenadeBag
	/// and MineBag amounts are signed ints.
	/// </summary>
	public static void DoCDiffDamageShockamount(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingle(table2.data[i2].amount);
			return;
		}
		cp.PackSingle(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Reads DamageShock.amount with UnpackSingle; the int readers used for the bag amounts do not
	/// apply here.
	/// </summary>
	public static void DoCApplyDamageShockamount(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSingle();
			return;
		}
		table2.data[i2].amount = cp.UnpackSingle(table1.data[i1].amount);
	}

	/// <summary>
	/// DamageShock.avatar is an ID column.
	/// </summary>
	public static void DoCDiffDamageShockavatar(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].avatar);
			return;
		}
		cp.PackID(table1.data[i1].avatar, table2.data[i2].avatar);
	}

	/// <summary>
	/// Restores DamageShock.avatar with UnpackID.
	/// </summary>
	public static void DoCApplyDamageShockavatar(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].avatar = cp.UnpackID();
			return;
		}
		table2.data[i2].avatar = cp.UnpackID(table1.data[i1].avatar);
	}

	/// <summary>
	/// endTime is a signed int column of DamageShock, separate from startTime.
	/// </summary>
	public static void DoCDiffDamageShockendTime(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].endTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].endTime, table2.data[i2].endTime);
	}

	/// <summary>
	/// Reads endTime back with UnpackSInt32.
	/// </summary>
	public static void DoCApplyDamageShockendTime(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].endTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].endTime = cp.UnpackSInt32(table1.data[i1].endTime);
	}

	/// <summary>
	/// startTime is a signed int column of DamageShock with its own pair.
	/// </summary>
	public static void DoCDiffDamageShockstartTime(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].startTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].startTime, table2.data[i2].startTime);
	}

	/// <summary>
	/// Restores startTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyDamageShockstartTime(
		ColumnPatcher cp,
		Table<Common.Game.DamageShock> table1,
		int i1,
		Table<Common.Game.DamageShock> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].startTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].startTime = cp.UnpackSInt32(table1.data[i1].startTime);
	}

	/// <summary>
	/// DeathLog.createdTime is a signed int time column.
	/// </summary>
	public static void DoCDiffDeathLogcreatedTime(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].createdTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].createdTime, table2.data[i2].createdTime);
	}

	/// <summary>
	/// Reads DeathLog.createdTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyDeathLogcreatedTime(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].createdTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].createdTime = cp.UnpackSInt32(table1.data[i1].createdTime);
	}

	/// <summary>
	/// DeathLog.dmgType is the same DamageType enum as Corpse.dmgType and is sent as a uint.
	/// </summary>
	public static void DoCDiffDeathLogdmgType(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].dmgType);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].dmgType, (uint)table2.data[i2].dmgType);
	}

	/// <summary>
	/// Casts the read uint back to Damage.DamageType.
	/// </summary>
	public static void DoCApplyDeathLogdmgType(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].dmgType = (Common.Game.Damage.DamageType)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].dmgType = (Common.Game.Damage.DamageType)cp.UnpackUInt32((uint)table1.data[i1].dmgType);
	}

	/// <summary>
	/// headShot is a bool and skips the baseline, unlike the other DeathLog columns.
	/// </summary>
	public static void DoCDiffDeathLogheadShot(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].headShot);
	}

	/// <summary>
	/// Reads headShot with UnpackBool, ignoring i1.
	/// </summary>
	public static void DoCApplyDeathLogheadShot(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		table2.data[i2].headShot = cp.UnpackBool();
	}

	/// <summary>
	/// killerAvatarId is sent as a raw UInt64, not through PackID, as are the other killer and
	/// victim id columns of DeathLog.
	/// </summary>
	public static void DoCDiffDeathLogkillerAvatarId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].killerAvatarId);
			return;
		}
		cp.PackUInt64(table1.data[i1].killerAvatarId, table2.data[i2].killerAvatarId);
	}

	/// <summary>
	/// Restores killerAvatarId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDeathLogkillerAvatarId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].killerAvatarId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].killerAvatarId = cp.UnpackUInt64(table1.data[i1].killerAvatarId);
	}

	/// <summary>
	/// killerClientId is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffDeathLogkillerClientId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].killerClientId);
			return;
		}
		cp.PackUInt64(table1.data[i1].killerClientId, table2.data[i2].killerClientId);
	}

	/// <summary>
	/// Reads killerClientId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDeathLogkillerClientId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].killerClientId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].killerClientId = cp.UnpackUInt64(table1.data[i1].killerClientId);
	}

	/// <summary>
	/// killerUserId is a raw UInt64 column with the usual baseline branch.
	/// </summary>
	public static void DoCDiffDeathLogkillerUserId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].killerUserId);
			return;
		}
		cp.PackUInt64(table1.data[i1].killerUserId, table2.data[i2].killerUserId);
	}

	/// <summary>
	/// Restores killerUserId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDeathLogkillerUserId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].killerUserId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].killerUserId = cp.UnpackUInt64(table1.data[i1].killerUserId);
	}

	/// <summary>
	/// victimAvatarId is a raw UInt64; e.g. a baseline row holding 10 and a current value of 12
	/// gives PackUInt64(10, 12).
	/// </summary>
	public static void DoCDiffDeathLogvictimAvatarId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].victimAvatarId);
			return;
		}
		cp.PackUInt64(table1.data[i1].victimAvatarId, table2.data[i2].victimAvatarId);
	}

	/// <summary>
	/// Reads victimAvatarId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDeathLogvictimAvatarId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].victimAvatarId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].victimAvatarId = cp.UnpackUInt64(table1.data[i1].victimAvatarId);
	}

	/// <summary>
	/// victimClientId is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffDeathLogvictimClientId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].victimClientId);
			return;
		}
		cp.PackUInt64(table1.data[i1].victimClientId, table2.data[i2].victimClientId);
	}

	/// <summary>
	/// Restores victimClientId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDeathLogvictimClientId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].victimClientId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].victimClientId = cp.UnpackUInt64(table1.data[i1].victimClientId);
	}

	/// <summary>
	/// victimUserId is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffDeathLogvictimUserId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].victimUserId);
			return;
		}
		cp.PackUInt64(table1.data[i1].victimUserId, table2.data[i2].victimUserId);
	}

	/// <summary>
	/// Reads victimUserId back into the DeathLog row.
	/// </summary>
	public static void DoCApplyDeathLogvictimUserId(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].victimUserId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].victimUserId = cp.UnpackUInt64(table1.data[i1].victimUserId);
	}

	/// <summary>
	/// DeathLog.weapon is a raw UInt64, unlike CurrentWeapon.weapon, which is sent through PackID.
	/// </summary>
	public static void DoCDiffDeathLogweapon(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].weapon);
			return;
		}
		cp.PackUInt64(table1.data[i1].weapon, table2.data[i2].weapon);
	}

	/// <summary>
	/// Restores DeathLog.weapon with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDeathLogweapon(
		ColumnPatcher cp,
		Table<Common.Game.DeathLog> table1,
		int i1,
		Table<Common.Game.DeathLog> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weapon = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].weapon = cp.UnpackUInt64(table1.data[i1].weapon);
	}

	/// <summary>
	/// Detected.naked is an ID column.
	/// </summary>
	public static void DoCDiffDetectednaked(
		ColumnPatcher cp,
		Table<Common.Game.Detected> table1,
		int i1,
		Table<Common.Game.Detected> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].naked);
			return;
		}
		cp.PackID(table1.data[i1].naked, table2.data[i2].naked);
	}

	/// <summary>
	/// Restores naked with UnpackID.
	/// </summary>
	public static void DoCApplyDetectednaked(
		ColumnPatcher cp,
		Table<Common.Game.Detected> table1,
		int i1,
		Table<Common.Game.Detected> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].naked = cp.UnpackID();
			return;
		}
		table2.data[i2].naked = cp.UnpackID(table1.data[i1].naked);
	}

	/// <summary>
	/// Detected.pry is an ID column with its own pair.
	/// </summary>
	public static void DoCDiffDetectedpry(
		ColumnPatcher cp,
		Table<Common.Game.Detected> table1,
		int i1,
		Table<Common.Game.Detected> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].pry);
			return;
		}
		cp.PackID(table1.data[i1].pry, table2.data[i2].pry);
	}

	/// <summary>
	/// Reads pry with UnpackID into table2 row i2.
	/// </summary>
	public static void DoCApplyDetectedpry(
		ColumnPatcher cp,
		Table<Common.Game.Detected> table1,
		int i1,
		Table<Common.Game.Detected> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].pry = cp.UnpackID();
			return;
		}
		table2.data[i2].pry = cp.UnpackID(table1.data[i1].pry);
	}

	/// <summary>
	/// Drop.owner is sent as a raw UInt64, unlike Beacon.owner and Mine.owner, which use PackID.
	/// </summary>
	public static void DoCDiffDropowner(
		ColumnPatcher cp,
		Table<Common.Game.Drop> table1,
		int i1,
		Table<Common.Game.Drop> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].owner);
			return;
		}
		cp.PackUInt64(table1.data[i1].owner, table2.data[i2].owner);
	}

	/// <summary>
	/// Restores Drop.owner with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDropowner(
		ColumnPatcher cp,
		Table<Common.Game.Drop> table1,
		int i1,
		Table<Common.Game.Drop> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].owner = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].owner = cp.UnpackUInt64(table1.data[i1].owner);
	}

	/// <summary>
	/// Drop.team is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffDropteam(
		ColumnPatcher cp,
		Table<Common.Game.Drop> table1,
		int i1,
		Table<Common.Game.Drop> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].team);
			return;
		}
		cp.PackUInt64(table1.data[i1].team, table2.data[i2].team);
	}

	/// <summary>
	/// Reads Drop.team with UnpackUInt64.
	/// </summary>
	public static void DoCApplyDropteam(
		ColumnPatcher cp,
		Table<Common.Game.Drop> table1,
		int i1,
		Table<Common.Game.Drop> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].team = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].team = cp.UnpackUInt64(table1.data[i1].team);
	}

	/// <summary>
	/// Drop.type is a Drop.DropType enum sent as its uint value.
	/// </summary>
	public static void DoCDiffDroptype(
		ColumnPatcher cp,
		Table<Common.Game.Drop> table1,
		int i1,
		Table<Common.Game.Drop> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].type);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].type, (uint)table2.data[i2].type);
	}

	/// <summary>
	/// Casts the read uint back to Drop.DropType.
	/// </summary>
	public static void DoCApplyDroptype(
		ColumnPatcher cp,
		Table<Common.Game.Drop> table1,
		int i1,
		Table<Common.Game.Drop> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].type = (Common.Game.Drop.DropType)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].type = (Common.Game.Drop.DropType)cp.UnpackUInt32((uint)table1.data[i1].type);
	}

	/// <summary>
	/// Endurance.endurance is a Full float column.
	/// </summary>
	public static void DoCDiffEnduranceendurance(
		ColumnPatcher cp,
		Table<Common.Game.Endurance> table1,
		int i1,
		Table<Common.Game.Endurance> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].endurance);
			return;
		}
		cp.PackSingleFull(table1.data[i1].endurance, table2.data[i2].endurance);
	}

	/// <summary>
	/// Restores endurance with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyEnduranceendurance(
		ColumnPatcher cp,
		Table<Common.Game.Endurance> table1,
		int i1,
		Table<Common.Game.Endurance> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].endurance = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].endurance = cp.UnpackSingleFull(table1.data[i1].endurance);
	}

	/// <summary>
	/// EquippedItem.avatar is an ID column.
	/// </summary>
	public static void DoCDiffEquippedItemavatar(
		ColumnPatcher cp,
		Table<Common.Game.EquippedItem> table1,
		int i1,
		Table<Common.Game.EquippedItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].avatar);
			return;
		}
		cp.PackID(table1.data[i1].avatar, table2.data[i2].avatar);
	}

	/// <summary>
	/// Restores EquippedItem.avatar with UnpackID.
	/// </summary>
	public static void DoCApplyEquippedItemavatar(
		ColumnPatcher cp,
		Table<Common.Game.EquippedItem> table1,
		int i1,
		Table<Common.Game.EquippedItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].avatar = cp.UnpackID();
			return;
		}
		table2.data[i2].avatar = cp.UnpackID(table1.data[i1].avatar);
	}

	/// <summary>
	/// EquippedItem.item is an ID column.
	/// </summary>
	public static void DoCDiffEquippedItemitem(
		ColumnPatcher cp,
		Table<Common.Game.EquippedItem> table1,
		int i1,
		Table<Common.Game.EquippedItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].item);
			return;
		}
		cp.PackID(table1.data[i1].item, table2.data[i2].item);
	}

	/// <summary>
	/// Reads item with UnpackID.
	/// </summary>
	public static void DoCApplyEquippedItemitem(
		ColumnPatcher cp,
		Table<Common.Game.EquippedItem> table1,
		int i1,
		Table<Common.Game.EquippedItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].item = cp.UnpackID();
			return;
		}
		table2.data[i2].item = cp.UnpackID(table1.data[i1].item);
	}

	/// <summary>
	/// slot is a Common.EquipmentSlot enum sent as a uint.
	/// </summary>
	public static void DoCDiffEquippedItemslot(
		ColumnPatcher cp,
		Table<Common.Game.EquippedItem> table1,
		int i1,
		Table<Common.Game.EquippedItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].slot);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].slot, (uint)table2.data[i2].slot);
	}

	/// <summary>
	/// Casts the read uint back to Common.EquipmentSlot.
	/// </summary>
	public static void DoCApplyEquippedItemslot(
		ColumnPatcher cp,
		Table<Common.Game.EquippedItem> table1,
		int i1,
		Table<Common.Game.EquippedItem> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].slot = (Common.EquipmentSlot)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].slot = (Common.EquipmentSlot)cp.UnpackUInt32((uint)table1.data[i1].slot);
	}

	/// <summary>
	/// EquippedPossesion.possession is an ID column; the type and field names differ in spelling
	/// and are used as they stand.
	/// </summary>
	public static void DoCDiffEquippedPossesionpossession(
		ColumnPatcher cp,
		Table<Common.Game.EquippedPossesion> table1,
		int i1,
		Table<Common.Game.EquippedPossesion> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].possession);
			return;
		}
		cp.PackID(table1.data[i1].possession, table2.data[i2].possession);
	}

	/// <summary>
	/// Restores possession with UnpackID.
	/// </summary>
	public static void DoCApplyEquippedPossesionpossession(
		ColumnPatcher cp,
		Table<Common.Game.EquippedPossesion> table1,
		int i1,
		Table<Common.Game.EquippedPossesion> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].possession = cp.UnpackID();
			return;
		}
		table2.data[i2].possession = cp.UnpackID(table1.data[i1].possession);
	}

	/// <summary>
	/// ExplosionEffect.expireTime is a signed int time column.
	/// </summary>
	public static void DoCDiffExplosionEffectexpireTime(
		ColumnPatcher cp,
		Table<Common.Game.ExplosionEffect> table1,
		int i1,
		Table<Common.Game.ExplosionEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].expireTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].expireTime, table2.data[i2].expireTime);
	}

	/// <summary>
	/// Reads expireTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyExplosionEffectexpireTime(
		ColumnPatcher cp,
		Table<Common.Game.ExplosionEffect> table1,
		int i1,
		Table<Common.Game.ExplosionEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].expireTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].expireTime = cp.UnpackSInt32(table1.data[i1].expireTime);
	}

	/// <summary>
	/// ExplosionEffect.position uses the Full vector form, like CharacterController.position.
	/// </summary>
	public static void DoCDiffExplosionEffectposition(
		ColumnPatcher cp,
		Table<Common.Game.ExplosionEffect> table1,
		int i1,
		Table<Common.Game.ExplosionEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3Full(table2.data[i2].position);
			return;
		}
		cp.PackVector3Full(table1.data[i1].position, table2.data[i2].position);
	}

	/// <summary>
	/// Restores the explosion position with UnpackVector3Full.
	/// </summary>
	public static void DoCApplyExplosionEffectposition(
		ColumnPatcher cp,
		Table<Common.Game.ExplosionEffect> table1,
		int i1,
		Table<Common.Game.ExplosionEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].position = cp.UnpackVector3Full();
			return;
		}
		table2.data[i2].position = cp.UnpackVector3Full(table1.data[i1].position);
	}

	/// <summary>
	/// Flinch.damage is a float sent with the non-Full PackSingle, while Health.hp is a signed int.
	/// </summary>
	public static void DoCDiffFlinchdamage(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingle(table2.data[i2].damage);
			return;
		}
		cp.PackSingle(table1.data[i1].damage, table2.data[i2].damage);
	}

	/// <summary>
	/// Reads Flinch.damage with UnpackSingle.
	/// </summary>
	public static void DoCApplyFlinchdamage(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].damage = cp.UnpackSingle();
			return;
		}
		table2.data[i2].damage = cp.UnpackSingle(table1.data[i1].damage);
	}

	/// <summary>
	/// Flinch.direction uses the non-Full PackVector3.
	/// </summary>
	public static void DoCDiffFlinchdirection(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3(table2.data[i2].direction);
			return;
		}
		cp.PackVector3(table1.data[i1].direction, table2.data[i2].direction);
	}

	/// <summary>
	/// Restores direction with UnpackVector3.
	/// </summary>
	public static void DoCApplyFlinchdirection(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].direction = cp.UnpackVector3();
			return;
		}
		table2.data[i2].direction = cp.UnpackVector3(table1.data[i1].direction);
	}

	/// <summary>
	/// Flinch.time is a signed int column.
	/// </summary>
	public static void DoCDiffFlinchtime(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].time);
			return;
		}
		cp.PackSInt32(table1.data[i1].time, table2.data[i2].time);
	}

	/// <summary>
	/// Reads Flinch.time with UnpackSInt32.
	/// </summary>
	public static void DoCApplyFlinchtime(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].time = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].time = cp.UnpackSInt32(table1.data[i1].time);
	}

	/// <summary>
	/// Flinch.victim is an ID column.
	/// </summary>
	public static void DoCDiffFlinchvictim(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].victim);
			return;
		}
		cp.PackID(table1.data[i1].victim, table2.data[i2].victim);
	}

	/// <summary>
	/// Restores victim with UnpackID.
	/// </summary>
	public static void DoCApplyFlinchvictim(
		ColumnPatcher cp,
		Table<Common.Game.Flinch> table1,
		int i1,
		Table<Common.Game.Flinch> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].victim = cp.UnpackID();
			return;
		}
		table2.data[i2].victim = cp.UnpackID(table1.data[i1].victim);
	}

	/// <summary>
	/// Grenade.itemId is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffGrenadeitemId(
		ColumnPatcher cp,
		Table<Common.Game.Grenade> table1,
		int i1,
		Table<Common.Game.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].itemId);
			return;
		}
		cp.PackUInt64(table1.data[i1].itemId, table2.data[i2].itemId);
	}

	/// <summary>
	/// Reads Grenade.itemId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyGrenadeitemId(
		ColumnPatcher cp,
		Table<Common.Game.Grenade> table1,
		int i1,
		Table<Common.Game.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].itemId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].itemId = cp.UnpackUInt64(table1.data[i1].itemId);
	}

	/// <summary>
	/// Grenade.owner is a raw UInt64, like Drop.owner.
	/// </summary>
	public static void DoCDiffGrenadeowner(
		ColumnPatcher cp,
		Table<Common.Game.Grenade> table1,
		int i1,
		Table<Common.Game.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].owner);
			return;
		}
		cp.PackUInt64(table1.data[i1].owner, table2.data[i2].owner);
	}

	/// <summary>
	/// Restores Grenade.owner with UnpackUInt64.
	/// </summary>
	public static void DoCApplyGrenadeowner(
		ColumnPatcher cp,
		Table<Common.Game.Grenade> table1,
		int i1,
		Table<Common.Game.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].owner = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].owner = cp.UnpackUInt64(table1.data[i1].owner);
	}

	/// <summary>
	/// ownerClient is a raw UInt64 column of Grenade.
	/// </summary>
	public static void DoCDiffGrenadeownerClient(
		ColumnPatcher cp,
		Table<Common.Game.Grenade> table1,
		int i1,
		Table<Common.Game.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].ownerClient);
			return;
		}
		cp.PackUInt64(table1.data[i1].ownerClient, table2.data[i2].ownerClient);
	}

	/// <summary>
	/// Reads ownerClient with UnpackUInt64.
	/// </summary>
	public static void DoCApplyGrenadeownerClient(
		ColumnPatcher cp,
		Table<Common.Game.Grenade> table1,
		int i1,
		Table<Common.Game.Grenade> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].ownerClient = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].ownerClient = cp.UnpackUInt64(table1.data[i1].ownerClient);
	}

	/// <summary>
	/// GrenadeBag.amount is a signed int count.
	/// </summary>
	public static void DoCDiffGrenadeBagamount(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeBag> table1,
		int i1,
		Table<Common.Game.GrenadeBag> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Restores GrenadeBag.amount with UnpackSInt32.
	/// </summary>
	public static void DoCApplyGrenadeBagamount(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeBag> table1,
		int i1,
		Table<Common.Game.GrenadeBag> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// countDownTime is a signed int column of GrenadeState.
	/// </summary>
	public static void DoCDiffGrenadeStatecountDownTime(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].countDownTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].countDownTime, table2.data[i2].countDownTime);
	}

	/// <summary>
	/// Reads countDownTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyGrenadeStatecountDownTime(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].countDownTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].countDownTime = cp.UnpackSInt32(table1.data[i1].countDownTime);
	}

	/// <summary>
	/// explosionTime is a signed int column with its own pair.
	/// </summary>
	public static void DoCDiffGrenadeStateexplosionTime(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].explosionTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].explosionTime, table2.data[i2].explosionTime);
	}

	/// <summary>
	/// Restores explosionTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyGrenadeStateexplosionTime(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].explosionTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].explosionTime = cp.UnpackSInt32(table1.data[i1].explosionTime);
	}

	/// <summary>
	/// GrenadeState.itemId is a raw UInt64 and a separate column from Grenade.itemId.
	/// </summary>
	public static void DoCDiffGrenadeStateitemId(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].itemId);
			return;
		}
		cp.PackUInt64(table1.data[i1].itemId, table2.data[i2].itemId);
	}

	/// <summary>
	/// Reads GrenadeState.itemId with UnpackUInt64.
	/// </summary>
	public static void DoCApplyGrenadeStateitemId(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].itemId = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].itemId = cp.UnpackUInt64(table1.data[i1].itemId);
	}

	/// <summary>
	/// GrenadeState.state is an enum sent as a uint.
	/// </summary>
	public static void DoCDiffGrenadeStatestate(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].state);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].state, (uint)table2.data[i2].state);
	}

	/// <summary>
	/// Casts the read uint back to GrenadeState.State.
	/// </summary>
	public static void DoCApplyGrenadeStatestate(
		ColumnPatcher cp,
		Table<Common.Game.GrenadeState> table1,
		int i1,
		Table<Common.Game.GrenadeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].state = (Common.Game.GrenadeState.State)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].state = (Common.Game.GrenadeState.State)cp.UnpackUInt32((uint)table1.data[i1].state);
	}

	/// <summary>
	/// Hands.changeTime is a signed int column.
	/// </summary>
	public static void DoCDiffHandschangeTime(
		ColumnPatcher cp,
		Table<Common.Game.Hands> table1,
		int i1,
		Table<Common.Game.Hands> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].changeTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].changeTime, table2.data[i2].changeTime);
	}

	/// <summary>
	/// Restores changeTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyHandschangeTime(
		ColumnPatcher cp,
		Table<Common.Game.Hands> table1,
		int i1,
		Table<Common.Game.Hands> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].changeTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].changeTime = cp.UnpackSInt32(table1.data[i1].changeTime);
	}

	/// <summary>
	/// Hands.state is a plain signed int, not an enum, so it uses PackSInt32 with no cast, unlike
	/// the other state columns.
	/// </summary>
	public static void DoCDiffHandsstate(
		ColumnPatcher cp,
		Table<Common.Game.Hands> table1,
		int i1,
		Table<Common.Game.Hands> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].state);
			return;
		}
		cp.PackSInt32(table1.data[i1].state, table2.data[i2].state);
	}

	/// <summary>
	/// Reads Hands.state directly with UnpackSInt32; no enum cast is involved.
	/// </summary>
	public static void DoCApplyHandsstate(
		ColumnPatcher cp,
		Table<Common.Game.Hands> table1,
		int i1,
		Table<Common.Game.Hands> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].state = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].state = cp.UnpackSInt32(table1.data[i1].state);
	}

	/// <summary>
	/// Health.ap is a signed int column; e.g. a baseline of 50 and a current 30 gives
	/// PackSInt32(50, 30).
	/// </summary>
	public static void DoCDiffHealthap(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].ap);
			return;
		}
		cp.PackSInt32(table1.data[i1].ap, table2.data[i2].ap);
	}

	/// <summary>
	/// Restores ap with UnpackSInt32.
	/// </summary>
	public static void DoCApplyHealthap(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].ap = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].ap = cp.UnpackSInt32(table1.data[i1].ap);
	}

	/// <summary>
	/// Health.hp is a signed int column with its own pair.
	/// </summary>
	public static void DoCDiffHealthhp(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].hp);
			return;
		}
		cp.PackSInt32(table1.data[i1].hp, table2.data[i2].hp);
	}

	/// <summary>
	/// Reads hp with UnpackSInt32.
	/// </summary>
	public static void DoCApplyHealthhp(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].hp = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].hp = cp.UnpackSInt32(table1.data[i1].hp);
	}

	/// <summary>
	/// lastDamageTime is a signed int time column of Health.
	/// </summary>
	public static void DoCDiffHealthlastDamageTime(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].lastDamageTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].lastDamageTime, table2.data[i2].lastDamageTime);
	}

	/// <summary>
	/// Restores lastDamageTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyHealthlastDamageTime(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].lastDamageTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].lastDamageTime = cp.UnpackSInt32(table1.data[i1].lastDamageTime);
	}

	/// <summary>
	/// maxAp is sent separately from ap, again as a signed int.
	/// </summary>
	public static void DoCDiffHealthmaxAp(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].maxAp);
			return;
		}
		cp.PackSInt32(table1.data[i1].maxAp, table2.data[i2].maxAp);
	}

	/// <summary>
	/// Reads maxAp with UnpackSInt32.
	/// </summary>
	public static void DoCApplyHealthmaxAp(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].maxAp = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].maxAp = cp.UnpackSInt32(table1.data[i1].maxAp);
	}

	/// <summary>
	/// maxHp is a signed int column.
	/// </summary>
	public static void DoCDiffHealthmaxHp(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].maxHp);
			return;
		}
		cp.PackSInt32(table1.data[i1].maxHp, table2.data[i2].maxHp);
	}

	/// <summary>
	/// Restores maxHp with UnpackSInt32.
	/// </summary>
	public static void DoCApplyHealthmaxHp(
		ColumnPatcher cp,
		Table<Common.Game.Health> table1,
		int i1,
		Table<Common.Game.Health> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].maxHp = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].maxHp = cp.UnpackSInt32(table1.data[i1].maxHp);
	}

	/// <summary>
	/// HitIndicator.createdTime is a signed int time.
	/// </summary>
	public static void DoCDiffHitIndicatorcreatedTime(
		ColumnPatcher cp,
		Table<Common.Game.HitIndicator> table1,
		int i1,
		Table<Common.Game.HitIndicator> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].createdTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].createdTime, table2.data[i2].createdTime);
	}

	/// <summary>
	/// Reads createdTime into the HitIndicator row.
	/// </summary>
	public static void DoCApplyHitIndicatorcreatedTime(
		ColumnPatcher cp,
		Table<Common.Game.HitIndicator> table1,
		int i1,
		Table<Common.Game.HitIndicator> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].createdTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].createdTime = cp.UnpackSInt32(table1.data[i1].createdTime);
	}

	/// <summary>
	/// HitIndicator.shooter is an ID column.
	/// </summary>
	public static void DoCDiffHitIndicatorshooter(
		ColumnPatcher cp,
		Table<Common.Game.HitIndicator> table1,
		int i1,
		Table<Common.Game.HitIndicator> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].shooter);
			return;
		}
		cp.PackID(table1.data[i1].shooter, table2.data[i2].shooter);
	}

	/// <summary>
	/// Restores shooter with UnpackID.
	/// </summary>
	public static void DoCApplyHitIndicatorshooter(
		ColumnPatcher cp,
		Table<Common.Game.HitIndicator> table1,
		int i1,
		Table<Common.Game.HitIndicator> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].shooter = cp.UnpackID();
			return;
		}
		table2.data[i2].shooter = cp.UnpackID(table1.data[i1].shooter);
	}

	/// <summary>
	/// JumpCooldown.power is a Full float column.
	/// </summary>
	public static void DoCDiffJumpCooldownpower(
		ColumnPatcher cp,
		Table<Common.Game.JumpCooldown> table1,
		int i1,
		Table<Common.Game.JumpCooldown> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].power);
			return;
		}
		cp.PackSingleFull(table1.data[i1].power, table2.data[i2].power);
	}

	/// <summary>
	/// Reads power with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyJumpCooldownpower(
		ColumnPatcher cp,
		Table<Common.Game.JumpCooldown> table1,
		int i1,
		Table<Common.Game.JumpCooldown> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].power = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].power = cp.UnpackSingleFull(table1.data[i1].power);
	}

	/// <summary>
	/// KickMessage.time is a signed int column.
	/// </summary>
	public static void DoCDiffKickMessagetime(
		ColumnPatcher cp,
		Table<Common.Game.KickMessage> table1,
		int i1,
		Table<Common.Game.KickMessage> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].time);
			return;
		}
		cp.PackSInt32(table1.data[i1].time, table2.data[i2].time);
	}

	/// <summary>
	/// Restores KickMessage.time with UnpackSInt32.
	/// </summary>
	public static void DoCApplyKickMessagetime(
		ColumnPatcher cp,
		Table<Common.Game.KickMessage> table1,
		int i1,
		Table<Common.Game.KickMessage> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].time = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].time = cp.UnpackSInt32(table1.data[i1].time);
	}

	/// <summary>
	/// KnifeState.hitTime is a signed int column.
	/// </summary>
	public static void DoCDiffKnifeStatehitTime(
		ColumnPatcher cp,
		Table<Common.Game.KnifeState> table1,
		int i1,
		Table<Common.Game.KnifeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].hitTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].hitTime, table2.data[i2].hitTime);
	}

	/// <summary>
	/// Reads hitTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyKnifeStatehitTime(
		ColumnPatcher cp,
		Table<Common.Game.KnifeState> table1,
		int i1,
		Table<Common.Game.KnifeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].hitTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].hitTime = cp.UnpackSInt32(table1.data[i1].hitTime);
	}

	/// <summary>
	/// KnifeState.state is an enum sent as a uint.
	/// </summary>
	public static void DoCDiffKnifeStatestate(
		ColumnPatcher cp,
		Table<Common.Game.KnifeState> table1,
		int i1,
		Table<Common.Game.KnifeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].state);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].state, (uint)table2.data[i2].state);
	}

	/// <summary>
	/// Casts the read uint back to KnifeState.State.
	/// </summary>
	public static void DoCApplyKnifeStatestate(
		ColumnPatcher cp,
		Table<Common.Game.KnifeState> table1,
		int i1,
		Table<Common.Game.KnifeState> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].state = (Common.Game.KnifeState.State)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].state = (Common.Game.KnifeState.State)cp.UnpackUInt32((uint)table1.data[i1].state);
	}

	/// <summary>
	/// Look.dir uses the non-Full PackVector3.
	/// </summary>
	public static void DoCDiffLookdir(
		ColumnPatcher cp,
		Table<Common.Game.Look> table1,
		int i1,
		Table<Common.Game.Look> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3(table2.data[i2].dir);
			return;
		}
		cp.PackVector3(table1.data[i1].dir, table2.data[i2].dir);
	}

	/// <summary>
	/// Restores dir with UnpackVector3.
	/// </summary>
	public static void DoCApplyLookdir(
		ColumnPatcher cp,
		Table<Common.Game.Look> table1,
		int i1,
		Table<Common.Game.Look> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].dir = cp.UnpackVector3();
			return;
		}
		table2.data[i2].dir = cp.UnpackVector3(table1.data[i1].dir);
	}

	/// <summary>
	/// Look.rotation uses the non-Full PackQuaternion, unlike CharacterController.lookRotation,
	/// which uses the Full form.
	/// </summary>
	public static void DoCDiffLookrotation(
		ColumnPatcher cp,
		Table<Common.Game.Look> table1,
		int i1,
		Table<Common.Game.Look> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackQuaternion(table2.data[i2].rotation);
			return;
		}
		cp.PackQuaternion(table1.data[i1].rotation, table2.data[i2].rotation);
	}

	/// <summary>
	/// Restores rotation with UnpackQuaternion; the Full reader would not match this Diff.
	/// </summary>
	public static void DoCApplyLookrotation(
		ColumnPatcher cp,
		Table<Common.Game.Look> table1,
		int i1,
		Table<Common.Game.Look> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rotation = cp.UnpackQuaternion();
			return;
		}
		table2.data[i2].rotation = cp.UnpackQuaternion(table1.data[i1].rotation);
	}

	/// <summary>
	/// mannequinDesc is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffMannequinmannequinDesc(
		ColumnPatcher cp,
		Table<Common.Game.Mannequin> table1,
		int i1,
		Table<Common.Game.Mannequin> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].mannequinDesc);
			return;
		}
		cp.PackUInt64(table1.data[i1].mannequinDesc, table2.data[i2].mannequinDesc);
	}

	/// <summary>
	/// Reads mannequinDesc with UnpackUInt64.
	/// </summary>
	public static void DoCApplyMannequinmannequinDesc(
		ColumnPatcher cp,
		Table<Common.Game.Mannequin> table1,
		int i1,
		Table<Common.Game.Mannequin> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].mannequinDesc = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].mannequinDesc = cp.UnpackUInt64(table1.data[i1].mannequinDesc);
	}

	/// <summary>
	/// Mine.owner is an ID column, like Beacon.owner.
	/// </summary>
	public static void DoCDiffMineowner(
		ColumnPatcher cp,
		Table<Common.Game.Mine> table1,
		int i1,
		Table<Common.Game.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].owner);
			return;
		}
		cp.PackID(table1.data[i1].owner, table2.data[i2].owner);
	}

	/// <summary>
	/// Restores Mine.owner with UnpackID.
	/// </summary>
	public static void DoCApplyMineowner(
		ColumnPatcher cp,
		Table<Common.Game.Mine> table1,
		int i1,
		Table<Common.Game.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].owner = cp.UnpackID();
			return;
		}
		table2.data[i2].owner = cp.UnpackID(table1.data[i1].owner);
	}

	/// <summary>
	/// Mine.position uses the non-Full PackVector3.
	/// </summary>
	public static void DoCDiffMineposition(
		ColumnPatcher cp,
		Table<Common.Game.Mine> table1,
		int i1,
		Table<Common.Game.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3(table2.data[i2].position);
			return;
		}
		cp.PackVector3(table1.data[i1].position, table2.data[i2].position);
	}

	/// <summary>
	/// Reads Mine.position with UnpackVector3.
	/// </summary>
	public static void DoCApplyMineposition(
		ColumnPatcher cp,
		Table<Common.Game.Mine> table1,
		int i1,
		Table<Common.Game.Mine> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].position = cp.UnpackVector3();
			return;
		}
		table2.data[i2].position = cp.UnpackVector3(table1.data[i1].position);
	}

	/// <summary>
	/// MineBag.amount is a signed int count.
	/// </summary>
	public static void DoCDiffMineBagamount(
		ColumnPatcher cp,
		Table<Common.Game.MineBag> table1,
		int i1,
		Table<Common.Game.MineBag> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].amount);
			return;
		}
		cp.PackSInt32(table1.data[i1].amount, table2.data[i2].amount);
	}

	/// <summary>
	/// Restores MineBag.amount with UnpackSInt32.
	/// </summary>
	public static void DoCApplyMineBagamount(
		ColumnPatcher cp,
		Table<Common.Game.MineBag> table1,
		int i1,
		Table<Common.Game.MineBag> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amount = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].amount = cp.UnpackSInt32(table1.data[i1].amount);
	}

	/// <summary>
	/// QteFight.attacker is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffQteFightattacker(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].attacker);
			return;
		}
		cp.PackUInt64(table1.data[i1].attacker, table2.data[i2].attacker);
	}

	/// <summary>
	/// Reads attacker with UnpackUInt64.
	/// </summary>
	public static void DoCApplyQteFightattacker(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].attacker = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].attacker = cp.UnpackUInt64(table1.data[i1].attacker);
	}

	/// <summary>
	/// attackerPos uses the Full vector form.
	/// </summary>
	public static void DoCDiffQteFightattackerPos(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3Full(table2.data[i2].attackerPos);
			return;
		}
		cp.PackVector3Full(table1.data[i1].attackerPos, table2.data[i2].attackerPos);
	}

	/// <summary>
	/// Restores attackerPos with UnpackVector3Full.
	/// </summary>
	public static void DoCApplyQteFightattackerPos(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].attackerPos = cp.UnpackVector3Full();
			return;
		}
		table2.data[i2].attackerPos = cp.UnpackVector3Full(table1.data[i1].attackerPos);
	}

	/// <summary>
	/// QteFight.endTime is a signed int column.
	/// </summary>
	public static void DoCDiffQteFightendTime(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].endTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].endTime, table2.data[i2].endTime);
	}

	/// <summary>
	/// Reads QteFight.endTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyQteFightendTime(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].endTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].endTime = cp.UnpackSInt32(table1.data[i1].endTime);
	}

	/// <summary>
	/// updateTime is a signed int column of QteFight.
	/// </summary>
	public static void DoCDiffQteFightupdateTime(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].updateTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].updateTime, table2.data[i2].updateTime);
	}

	/// <summary>
	/// Restores updateTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyQteFightupdateTime(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].updateTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].updateTime = cp.UnpackSInt32(table1.data[i1].updateTime);
	}

	/// <summary>
	/// victimPos uses the Full vector form, like attackerPos.
	/// </summary>
	public static void DoCDiffQteFightvictimPos(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3Full(table2.data[i2].victimPos);
			return;
		}
		cp.PackVector3Full(table1.data[i1].victimPos, table2.data[i2].victimPos);
	}

	/// <summary>
	/// Reads victimPos with UnpackVector3Full.
	/// </summary>
	public static void DoCApplyQteFightvictimPos(
		ColumnPatcher cp,
		Table<Common.Game.QteFight> table1,
		int i1,
		Table<Common.Game.QteFight> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].victimPos = cp.UnpackVector3Full();
			return;
		}
		table2.data[i2].victimPos = cp.UnpackVector3Full(table1.data[i1].victimPos);
	}

	/// <summary>
	/// QteResult.attackerPos is a Full vector column, separate from QteFight.attackerPos.
	/// </summary>
	public static void DoCDiffQteResultattackerPos(
		ColumnPatcher cp,
		Table<Common.Game.QteResult> table1,
		int i1,
		Table<Common.Game.QteResult> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3Full(table2.data[i2].attackerPos);
			return;
		}
		cp.PackVector3Full(table1.data[i1].attackerPos, table2.data[i2].attackerPos);
	}

	/// <summary>
	/// Restores QteResult.attackerPos with UnpackVector3Full.
	/// </summary>
	public static void DoCApplyQteResultattackerPos(
		ColumnPatcher cp,
		Table<Common.Game.QteResult> table1,
		int i1,
		Table<Common.Game.QteResult> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].attackerPos = cp.UnpackVector3Full();
			return;
		}
		table2.data[i2].attackerPos = cp.UnpackVector3Full(table1.data[i1].attackerPos);
	}

	/// <summary>
	/// QteResult.endTime is a signed int column.
	/// </summary>
	public static void DoCDiffQteResultendTime(
		ColumnPatcher cp,
		Table<Common.Game.QteResult> table1,
		int i1,
		Table<Common.Game.QteResult> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].endTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].endTime, table2.data[i2].endTime);
	}

	/// <summary>
	/// Reads QteResult.endTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyQteResultendTime(
		ColumnPatcher cp,
		Table<Common.Game.QteResult> table1,
		int i1,
		Table<Common.Game.QteResult> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].endTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].endTime = cp.UnpackSInt32(table1.data[i1].endTime);
	}

	/// <summary>
	/// Reloading.endTime is a signed int column.
	/// </summary>
	public static void DoCDiffReloadingendTime(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].endTime);
			return;
		}
		cp.PackSInt32(table1.data[i1].endTime, table2.data[i2].endTime);
	}

	/// <summary>
	/// Restores Reloading.endTime with UnpackSInt32.
	/// </summary>
	public static void DoCApplyReloadingendTime(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].endTime = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].endTime = cp.UnpackSInt32(table1.data[i1].endTime);
	}

	/// <summary>
	/// Reloading.state is an enum sent as a uint.
	/// </summary>
	public static void DoCDiffReloadingstate(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].state);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].state, (uint)table2.data[i2].state);
	}

	/// <summary>
	/// Casts the read uint back to Reloading.State.
	/// </summary>
	public static void DoCApplyReloadingstate(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].state = (Common.Game.Reloading.State)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].state = (Common.Game.Reloading.State)cp.UnpackUInt32((uint)table1.data[i1].state);
	}

	/// <summary>
	/// Reloading.time is a signed int column.
	/// </summary>
	public static void DoCDiffReloadingtime(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].time);
			return;
		}
		cp.PackSInt32(table1.data[i1].time, table2.data[i2].time);
	}

	/// <summary>
	/// Reads Reloading.time with UnpackSInt32.
	/// </summary>
	public static void DoCApplyReloadingtime(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].time = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].time = cp.UnpackSInt32(table1.data[i1].time);
	}

	/// <summary>
	/// Reloading.type is a plain signed int, not an enum, so there is no cast, unlike Drop.type.
	/// </summary>
	public static void DoCDiffReloadingtype(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].type);
			return;
		}
		cp.PackSInt32(table1.data[i1].type, table2.data[i2].type);
	}

	/// <summary>
	/// Reads Reloading.type directly with UnpackSInt32.
	/// </summary>
	public static void DoCApplyReloadingtype(
		ColumnPatcher cp,
		Table<Common.Game.Reloading> table1,
		int i1,
		Table<Common.Game.Reloading> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].type = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].type = cp.UnpackSInt32(table1.data[i1].type);
	}

	/// <summary>
	/// ShootCooldown.value is a Full float column.
	/// </summary>
	public static void DoCDiffShootCooldownvalue(
		ColumnPatcher cp,
		Table<Common.Game.ShootCooldown> table1,
		int i1,
		Table<Common.Game.ShootCooldown> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].value);
			return;
		}
		cp.PackSingleFull(table1.data[i1].value, table2.data[i2].value);
	}

	/// <summary>
	/// Restores value with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyShootCooldownvalue(
		ColumnPatcher cp,
		Table<Common.Game.ShootCooldown> table1,
		int i1,
		Table<Common.Game.ShootCooldown> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].value = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].value = cp.UnpackSingleFull(table1.data[i1].value);
	}

	/// <summary>
	/// amplitudeCoefficient is a Full float column of SniperSway.
	/// </summary>
	public static void DoCDiffSniperSwayamplitudeCoefficient(
		ColumnPatcher cp,
		Table<Common.Game.SniperSway> table1,
		int i1,
		Table<Common.Game.SniperSway> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].amplitudeCoefficient);
			return;
		}
		cp.PackSingleFull(table1.data[i1].amplitudeCoefficient, table2.data[i2].amplitudeCoefficient);
	}

	/// <summary>
	/// Reads amplitudeCoefficient with UnpackSingleFull.
	/// </summary>
	public static void DoCApplySniperSwayamplitudeCoefficient(
		ColumnPatcher cp,
		Table<Common.Game.SniperSway> table1,
		int i1,
		Table<Common.Game.SniperSway> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].amplitudeCoefficient = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].amplitudeCoefficient = cp.UnpackSingleFull(table1.data[i1].amplitudeCoefficient);
	}

	/// <summary>
	/// enduranceBeforeRegaining is a Full float column.
	/// </summary>
	public static void DoCDiffSniperSwayenduranceBeforeRegaining(
		ColumnPatcher cp,
		Table<Common.Game.SniperSway> table1,
		int i1,
		Table<Common.Game.SniperSway> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].enduranceBeforeRegaining);
			return;
		}
		cp.PackSingleFull(table1.data[i1].enduranceBeforeRegaining, table2.data[i2].enduranceBeforeRegaining);
	}

	/// <summary>
	/// Restores enduranceBeforeRegaining with UnpackSingleFull.
	/// </summary>
	public static void DoCApplySniperSwayenduranceBeforeRegaining(
		ColumnPatcher cp,
		Table<Common.Game.SniperSway> table1,
		int i1,
		Table<Common.Game.SniperSway> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].enduranceBeforeRegaining = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].enduranceBeforeRegaining = cp.UnpackSingleFull(table1.data[i1].enduranceBeforeRegaining);
	}

	/// <summary>
	/// InputAction.avatar is a raw UInt64, while DamageMarker.avatar and EquippedItem.avatar go
	/// through PackID.
	/// </summary>
	public static void DoCDiffInputActionavatar(
		ColumnPatcher cp,
		Table<Common.Game.InputAction> table1,
		int i1,
		Table<Common.Game.InputAction> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].avatar);
			return;
		}
		cp.PackUInt64(table1.data[i1].avatar, table2.data[i2].avatar);
	}

	/// <summary>
	/// Reads InputAction.avatar with UnpackUInt64.
	/// </summary>
	public static void DoCApplyInputActionavatar(
		ColumnPatcher cp,
		Table<Common.Game.InputAction> table1,
		int i1,
		Table<Common.Game.InputAction> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].avatar = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].avatar = cp.UnpackUInt64(table1.data[i1].avatar);
	}

	/// <summary>
	/// InputAction.time is a signed int column.
	/// </summary>
	public static void DoCDiffInputActiontime(
		ColumnPatcher cp,
		Table<Common.Game.InputAction> table1,
		int i1,
		Table<Common.Game.InputAction> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].time);
			return;
		}
		cp.PackSInt32(table1.data[i1].time, table2.data[i2].time);
	}

	/// <summary>
	/// Restores InputAction.time with UnpackSInt32.
	/// </summary>
	public static void DoCApplyInputActiontime(
		ColumnPatcher cp,
		Table<Common.Game.InputAction> table1,
		int i1,
		Table<Common.Game.InputAction> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].time = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].time = cp.UnpackSInt32(table1.data[i1].time);
	}

	/// <summary>
	/// Transformation.position uses the non-Full PackVector3.
	/// </summary>
	public static void DoCDiffTransformationposition(
		ColumnPatcher cp,
		Table<Common.Game.Transformation> table1,
		int i1,
		Table<Common.Game.Transformation> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackVector3(table2.data[i2].position);
			return;
		}
		cp.PackVector3(table1.data[i1].position, table2.data[i2].position);
	}

	/// <summary>
	/// Reads Transformation.position with UnpackVector3.
	/// </summary>
	public static void DoCApplyTransformationposition(
		ColumnPatcher cp,
		Table<Common.Game.Transformation> table1,
		int i1,
		Table<Common.Game.Transformation> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].position = cp.UnpackVector3();
			return;
		}
		table2.data[i2].position = cp.UnpackVector3(table1.data[i1].position);
	}

	/// <summary>
	/// Transformation.rotation uses the non-Full PackQuaternion, like Look.rotation.
	/// </summary>
	public static void DoCDiffTransformationrotation(
		ColumnPatcher cp,
		Table<Common.Game.Transformation> table1,
		int i1,
		Table<Common.Game.Transformation> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackQuaternion(table2.data[i2].rotation);
			return;
		}
		cp.PackQuaternion(table1.data[i1].rotation, table2.data[i2].rotation);
	}

	/// <summary>
	/// Restores rotation with UnpackQuaternion.
	/// </summary>
	public static void DoCApplyTransformationrotation(
		ColumnPatcher cp,
		Table<Common.Game.Transformation> table1,
		int i1,
		Table<Common.Game.Transformation> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].rotation = cp.UnpackQuaternion();
			return;
		}
		table2.data[i2].rotation = cp.UnpackQuaternion(table1.data[i1].rotation);
	}

	/// <summary>
	/// isBurst is a bool and skips the baseline, unlike the other Weapon columns.
	/// </summary>
	public static void DoCDiffWeaponisBurst(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].isBurst);
	}

	/// <summary>
	/// Reads isBurst with UnpackBool, ignoring i1.
	/// </summary>
	public static void DoCApplyWeaponisBurst(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		table2.data[i2].isBurst = cp.UnpackBool();
	}

	/// <summary>
	/// nextShotMoment is a Full float column of Weapon.
	/// </summary>
	public static void DoCDiffWeaponnextShotMoment(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSingleFull(table2.data[i2].nextShotMoment);
			return;
		}
		cp.PackSingleFull(table1.data[i1].nextShotMoment, table2.data[i2].nextShotMoment);
	}

	/// <summary>
	/// Restores nextShotMoment with UnpackSingleFull.
	/// </summary>
	public static void DoCApplyWeaponnextShotMoment(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].nextShotMoment = cp.UnpackSingleFull();
			return;
		}
		table2.data[i2].nextShotMoment = cp.UnpackSingleFull(table1.data[i1].nextShotMoment);
	}

	/// <summary>
	/// nextShotNumberInFireBurst is already unsigned, so it goes to PackUInt32 with no cast, unlike
	/// the enum columns.
	/// </summary>
	public static void DoCDiffWeaponnextShotNumberInFireBurst(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32(table2.data[i2].nextShotNumberInFireBurst);
			return;
		}
		cp.PackUInt32(table1.data[i1].nextShotNumberInFireBurst, table2.data[i2].nextShotNumberInFireBurst);
	}

	/// <summary>
	/// Reads nextShotNumberInFireBurst with UnpackUInt32 and assigns it without a cast.
	/// </summary>
	public static void DoCApplyWeaponnextShotNumberInFireBurst(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].nextShotNumberInFireBurst = cp.UnpackUInt32();
			return;
		}
		table2.data[i2].nextShotNumberInFireBurst = cp.UnpackUInt32(table1.data[i1].nextShotNumberInFireBurst);
	}

	/// <summary>
	/// Weapon.owner is an ID column.
	/// </summary>
	public static void DoCDiffWeaponowner(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].owner);
			return;
		}
		cp.PackID(table1.data[i1].owner, table2.data[i2].owner);
	}

	/// <summary>
	/// Restores Weapon.owner with UnpackID.
	/// </summary>
	public static void DoCApplyWeaponowner(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].owner = cp.UnpackID();
			return;
		}
		table2.data[i2].owner = cp.UnpackID(table1.data[i1].owner);
	}

	/// <summary>
	/// timeOfNextBurst is a signed int column.
	/// </summary>
	public static void DoCDiffWeapontimeOfNextBurst(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].timeOfNextBurst);
			return;
		}
		cp.PackSInt32(table1.data[i1].timeOfNextBurst, table2.data[i2].timeOfNextBurst);
	}

	/// <summary>
	/// Reads timeOfNextBurst with UnpackSInt32.
	/// </summary>
	public static void DoCApplyWeapontimeOfNextBurst(
		ColumnPatcher cp,
		Table<Common.Game.Weapon> table1,
		int i1,
		Table<Common.Game.Weapon> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].timeOfNextBurst = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].timeOfNextBurst = cp.UnpackSInt32(table1.data[i1].timeOfNextBurst);
	}

	/// <summary>
	/// ammoInClip is an unsigned count sent with PackUInt32; e.g. a baseline of 30 and a current 29
	/// gives PackUInt32(30, 29).
	/// </summary>
	public static void DoCDiffWeaponAmmoammoInClip(
		ColumnPatcher cp,
		Table<Common.Game.WeaponAmmo> table1,
		int i1,
		Table<Common.Game.WeaponAmmo> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32(table2.data[i2].ammoInClip);
			return;
		}
		cp.PackUInt32(table1.data[i1].ammoInClip, table2.data[i2].ammoInClip);
	}

	/// <summary>
	/// Restores ammoInClip with UnpackUInt32.
	/// </summary>
	public static void DoCApplyWeaponAmmoammoInClip(
		ColumnPatcher cp,
		Table<Common.Game.WeaponAmmo> table1,
		int i1,
		Table<Common.Game.WeaponAmmo> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].ammoInClip = cp.UnpackUInt32();
			return;
		}
		table2.data[i2].ammoInClip = cp.UnpackUInt32(table1.data[i1].ammoInClip);
	}

	/// <summary>
	/// ammoInInventory is an unsigned count column.
	/// </summary>
	public static void DoCDiffWeaponAmmoammoInInventory(
		ColumnPatcher cp,
		Table<Common.Game.WeaponAmmo> table1,
		int i1,
		Table<Common.Game.WeaponAmmo> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32(table2.data[i2].ammoInInventory);
			return;
		}
		cp.PackUInt32(table1.data[i1].ammoInInventory, table2.data[i2].ammoInInventory);
	}

	/// <summary>
	/// Reads ammoInInventory with UnpackUInt32.
	/// </summary>
	public static void DoCApplyWeaponAmmoammoInInventory(
		ColumnPatcher cp,
		Table<Common.Game.WeaponAmmo> table1,
		int i1,
		Table<Common.Game.WeaponAmmo> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].ammoInInventory = cp.UnpackUInt32();
			return;
		}
		table2.data[i2].ammoInInventory = cp.UnpackUInt32(table1.data[i1].ammoInInventory);
	}

	/// <summary>
	/// WeaponMod.mod is an ID column.
	/// </summary>
	public static void DoCDiffWeaponModmod(
		ColumnPatcher cp,
		Table<Common.Game.WeaponMod> table1,
		int i1,
		Table<Common.Game.WeaponMod> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].mod);
			return;
		}
		cp.PackID(table1.data[i1].mod, table2.data[i2].mod);
	}

	/// <summary>
	/// Restores mod with UnpackID.
	/// </summary>
	public static void DoCApplyWeaponModmod(
		ColumnPatcher cp,
		Table<Common.Game.WeaponMod> table1,
		int i1,
		Table<Common.Game.WeaponMod> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].mod = cp.UnpackID();
			return;
		}
		table2.data[i2].mod = cp.UnpackID(table1.data[i1].mod);
	}

	/// <summary>
	/// WeaponMod.weapon is an ID column.
	/// </summary>
	public static void DoCDiffWeaponModweapon(
		ColumnPatcher cp,
		Table<Common.Game.WeaponMod> table1,
		int i1,
		Table<Common.Game.WeaponMod> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].weapon);
			return;
		}
		cp.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
	}

	/// <summary>
	/// Reads WeaponMod.weapon with UnpackID.
	/// </summary>
	public static void DoCApplyWeaponModweapon(
		ColumnPatcher cp,
		Table<Common.Game.WeaponMod> table1,
		int i1,
		Table<Common.Game.WeaponMod> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].weapon = cp.UnpackID();
			return;
		}
		table2.data[i2].weapon = cp.UnpackID(table1.data[i1].weapon);
	}

	/// <summary>
	/// WeaponShotEffect.shooter is an ID column.
	/// </summary>
	public static void DoCDiffWeaponShotEffectshooter(
		ColumnPatcher cp,
		Table<Common.Game.WeaponShotEffect> table1,
		int i1,
		Table<Common.Game.WeaponShotEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackID(table2.data[i2].shooter);
			return;
		}
		cp.PackID(table1.data[i1].shooter, table2.data[i2].shooter);
	}

	/// <summary>
	/// Restores shooter with UnpackID.
	/// </summary>
	public static void DoCApplyWeaponShotEffectshooter(
		ColumnPatcher cp,
		Table<Common.Game.WeaponShotEffect> table1,
		int i1,
		Table<Common.Game.WeaponShotEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].shooter = cp.UnpackID();
			return;
		}
		table2.data[i2].shooter = cp.UnpackID(table1.data[i1].shooter);
	}

	/// <summary>
	/// WeaponShotEffect.time is a signed int column.
	/// </summary>
	public static void DoCDiffWeaponShotEffecttime(
		ColumnPatcher cp,
		Table<Common.Game.WeaponShotEffect> table1,
		int i1,
		Table<Common.Game.WeaponShotEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].time);
			return;
		}
		cp.PackSInt32(table1.data[i1].time, table2.data[i2].time);
	}

	/// <summary>
	/// Reads WeaponShotEffect.time with UnpackSInt32.
	/// </summary>
	public static void DoCApplyWeaponShotEffecttime(
		ColumnPatcher cp,
		Table<Common.Game.WeaponShotEffect> table1,
		int i1,
		Table<Common.Game.WeaponShotEffect> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].time = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].time = cp.UnpackSInt32(table1.data[i1].time);
	}

	/// <summary>
	/// prevTriggerState is a bool written without a baseline.
	/// </summary>
	public static void DoCDiffWeaponTriggerprevTriggerState(
		ColumnPatcher cp,
		Table<Common.Game.WeaponTrigger> table1,
		int i1,
		Table<Common.Game.WeaponTrigger> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].prevTriggerState);
	}

	/// <summary>
	/// Reads prevTriggerState with UnpackBool.
	/// </summary>
	public static void DoCApplyWeaponTriggerprevTriggerState(
		ColumnPatcher cp,
		Table<Common.Game.WeaponTrigger> table1,
		int i1,
		Table<Common.Game.WeaponTrigger> table2,
		int i2
	)
	{
		table2.data[i2].prevTriggerState = cp.UnpackBool();
	}

	/// <summary>
	/// triggerState is a bool with its own pair and no baseline.
	/// </summary>
	public static void DoCDiffWeaponTriggertriggerState(
		ColumnPatcher cp,
		Table<Common.Game.WeaponTrigger> table1,
		int i1,
		Table<Common.Game.WeaponTrigger> table2,
		int i2
	)
	{
		cp.PackBool(table2.data[i2].triggerState);
	}

	/// <summary>
	/// Restores triggerState with UnpackBool, ignoring table1.
	/// </summary>
	public static void DoCApplyWeaponTriggertriggerState(
		ColumnPatcher cp,
		Table<Common.Game.WeaponTrigger> table1,
		int i1,
		Table<Common.Game.WeaponTrigger> table2,
		int i2
	)
	{
		table2.data[i2].triggerState = cp.UnpackBool();
	}

	/// <summary>
	/// Zombie.desc is a raw UInt64 column.
	/// </summary>
	public static void DoCDiffZombiedesc(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt64(table2.data[i2].desc);
			return;
		}
		cp.PackUInt64(table1.data[i1].desc, table2.data[i2].desc);
	}

	/// <summary>
	/// Reads Zombie.desc with UnpackUInt64.
	/// </summary>
	public static void DoCApplyZombiedesc(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].desc = cp.UnpackUInt64();
			return;
		}
		table2.data[i2].desc = cp.UnpackUInt64(table1.data[i1].desc);
	}

	/// <summary>
	/// spawnType is typed by an enum nested in ZombieSpawnPoint, not in Zombie, and is sent as a
	/// uint.
	/// </summary>
	public static void DoCDiffZombiespawnType(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].spawnType);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].spawnType, (uint)table2.data[i2].spawnType);
	}

	/// <summary>
	/// Casts the read uint back to ZombieSpawnPoint.SpawnType.
	/// </summary>
	public static void DoCApplyZombiespawnType(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].spawnType = (Common.Game.ZombieSpawnPoint.SpawnType)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].spawnType = (Common.Game.ZombieSpawnPoint.SpawnType)cp.UnpackUInt32((uint)table1.data[i1].spawnType);
	}

	/// <summary>
	/// Zombie.state is an enum sent as a uint.
	/// </summary>
	public static void DoCDiffZombiestate(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackUInt32((uint)table2.data[i2].state);
			return;
		}
		cp.PackUInt32((uint)table1.data[i1].state, (uint)table2.data[i2].state);
	}

	/// <summary>
	/// Casts the read uint back to Zombie.State.
	/// </summary>
	public static void DoCApplyZombiestate(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].state = (Common.Game.Zombie.State)cp.UnpackUInt32();
			return;
		}
		table2.data[i2].state = (Common.Game.Zombie.State)cp.UnpackUInt32((uint)table1.data[i1].state);
	}

	/// <summary>
	/// Zombie.time is a signed int column.
	/// </summary>
	public static void DoCDiffZombietime(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			cp.PackSInt32(table2.data[i2].time);
			return;
		}
		cp.PackSInt32(table1.data[i1].time, table2.data[i2].time);
	}

	/// <summary>
	/// Restores Zombie.time with UnpackSInt32.
	/// </summary>
	public static void DoCApplyZombietime(
		ColumnPatcher cp,
		Table<Common.Game.Zombie> table1,
		int i1,
		Table<Common.Game.Zombie> table2,
		int i2
	)
	{
		if (i1 == -1)
		{
			table2.data[i2].time = cp.UnpackSInt32();
			return;
		}
		table2.data[i2].time = cp.UnpackSInt32(table1.data[i1].time);
	}
}
