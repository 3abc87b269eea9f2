/*
 * Provides equality checks and bit-stream serialization for game state component structs, all as
 * static overloads of one partial class that the compiler picks by the struct type of the ref
 * argument. DoCompare reports whether two instances match field by field. Where a type also has
 * DoCPack and DoCUnpack, the pack method writes its fields to a BitPacker, and the unpack method
 * reads them back in the same order with the same width arguments. No state is kept here, and
 * every method works only on its arguments. Comparisons use plain ==, so floating-point fields
 * match exactly or not at all.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Both structs are passed by ref, so they are not copied. The method only reads them. It
	/// returns true only when every listed field is equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Aiming a,
		ref Common.Game.Aiming b
	) {
		return a.normalizedTime == b.normalizedTime;
	}

	public static bool DoCompare(
		ref Common.Game.AllowRespawn a,
		ref Common.Game.AllowRespawn b
	) {
		// && stops at the first field that differs, so the later fields are read only when the
		// earlier ones match. The order changes nothing about the result.
		return a.afterTime == b.afterTime
			&& a.autoRespawnTime == b.autoRespawnTime;
	}

	public static bool DoCompare(
		ref Common.Game.Avatar a,
		ref Common.Game.Avatar b
	) {
		return a.client == b.client
			&& a.team == b.team;
	}

	public static bool DoCompare(
		ref Common.Game.AvatarLoadout a,
		ref Common.Game.AvatarLoadout b
	) {
		return a.loadout == b.loadout;
	}

	public static bool DoCompare(
		ref Common.Game.Beacon a,
		ref Common.Game.Beacon b
	) {
		return a.owner == b.owner;
	}

	public static bool DoCompare(
		ref Common.Game.BeaconBag a,
		ref Common.Game.BeaconBag b
	) {
		return a.amount == b.amount;
	}

	/// <summary>
	/// The numeric arguments after the vector must be the same in DoCUnpack. The reader decodes
	/// with whatever arguments it is given, so a change on one side alone corrupts this field and
	/// every later field in the stream.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.BodyVelocity a,
		BitPacker p
	) {
		p.PackVector3(a.linearVelocity, 1, 4, 6);
	}

	public static void DoCUnpack(
		ref Common.Game.BodyVelocity a,
		BitPacker p
	) {
		a.linearVelocity = p.UnpackVector3(1, 4, 6);
	}

	/// <summary>
	/// Vector components are compared one at a time. Because == on floating-point values treats NaN
	/// as unequal to everything, a vector holding a NaN never compares equal, not even to itself.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.BodyVelocity a,
		ref Common.Game.BodyVelocity b
	) {
		return a.linearVelocity.X == b.linearVelocity.X
			&& a.linearVelocity.Y == b.linearVelocity.Y
			&& a.linearVelocity.Z == b.linearVelocity.Z;
	}

	/// <summary>
	/// Both ids use the full 64 bits, so any value round-trips unchanged, and each CardToUse costs
	/// 128 bits. Unpack reads card first, matching the write order here.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.CardToUse a,
		BitPacker p
	) {
		p.PackUInt64(a.card, 64);
		p.PackUInt64(a.characterSheet, 64);
	}

	public static void DoCUnpack(
		ref Common.Game.CardToUse a,
		BitPacker p
	) {
		a.card = p.UnpackUInt64(64);
		a.characterSheet = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Game.CardToUse a,
		ref Common.Game.CardToUse b
	) {
		return a.card == b.card
			&& a.characterSheet == b.characterSheet;
	}

	public static bool DoCompare(
		ref Common.Game.ChangingWeapon a,
		ref Common.Game.ChangingWeapon b
	) {
		return a.endTime == b.endTime
			&& a.state == b.state;
	}

	/// <summary>
	/// Writes nothing, so a Character adds no bits to the stream. The matching unpack reads nothing
	/// and leaves the struct as it was.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Character a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref Common.Game.Character a,
		BitPacker p
	) {
	}

	/// <summary>
	/// Returns true unconditionally, so any two Character values count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Character a,
		ref Common.Game.Character b
	) {
		return true;
	}

	/// <summary>
	/// Fields are written in name order. Any reader must consume them in exactly this order and
	/// with the same widths and arguments, or every field after the first mismatch is misread.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.CharacterController a,
		BitPacker p
	) {
		// A bool goes out as a single bit: true becomes 1 and false becomes 0.
		p.PackByte((byte)(a.canStand ? 1 : 0), 1);
		p.PackSingle(a.fallSpeed, 1, 8, 23);
		p.PackByte((byte)(a.fixedSpeed ? 1 : 0), 1);
		p.PackByte((byte)(a.freeze ? 1 : 0), 1);
		p.PackByte((byte)(a.isOnGround ? 1 : 0), 1);
		p.PackByte((byte)(a.jump ? 1 : 0), 1);
		p.PackSingle(a.landingFrictionMutiplier, 1, 8, 23);
		// The quaternion is written with all four components, using the same three trailing
		// arguments as the scalar and vector fields around it.
		p.PackQuaternion(a.lookRotation, 1, 8, 23);
		p.PackSingle(a.maxAirSpeed, 1, 8, 23);
		p.PackVector3(a.position, 1, 8, 23);
		p.PackSingle(a.shockSpeedDamping, 1, 8, 23);
		p.PackSingle(a.speedLimitBackward, 1, 8, 23);
		p.PackSingle(a.speedLimitForward, 1, 8, 23);
		p.PackSingle(a.speedLimitSide, 1, 8, 23);
		p.PackSingle(a.stepOffset, 1, 8, 23);
		p.PackSingle(a.stopSpeed, 1, 8, 23);
		p.PackVector3(a.velocity, 1, 8, 23);
		p.PackVector2(a.wishDirection, 1, 8, 23);
	}

	/// <summary>
	/// Covers every packed field, comparing vectors and quaternions component by component. A
	/// quaternion and its negation describe the same rotation but have different components, so
	/// they compare unequal here.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.CharacterController a,
		ref Common.Game.CharacterController b
	) {
		return a.canStand == b.canStand
			&& a.fallSpeed == b.fallSpeed
			&& a.fixedSpeed == b.fixedSpeed
			&& a.freeze == b.freeze
			&& a.isOnGround == b.isOnGround
			&& a.jump == b.jump
			&& a.landingFrictionMutiplier == b.landingFrictionMutiplier
			&& a.lookRotation.X == b.lookRotation.X
			&& a.lookRotation.Y == b.lookRotation.Y
			&& a.lookRotation.Z == b.lookRotation.Z
			&& a.lookRotation.W == b.lookRotation.W
			&& a.maxAirSpeed == b.maxAirSpeed
			&& a.position.X == b.position.X
			&& a.position.Y == b.position.Y
			&& a.position.Z == b.position.Z
			&& a.shockSpeedDamping == b.shockSpeedDamping
			&& a.speedLimitBackward == b.speedLimitBackward
			&& a.speedLimitForward == b.speedLimitForward
			&& a.speedLimitSide == b.speedLimitSide
			&& a.stepOffset == b.stepOffset
			&& a.stopSpeed == b.stopSpeed
			&& a.velocity.X == b.velocity.X
			&& a.velocity.Y == b.velocity.Y
			&& a.velocity.Z == b.velocity.Z
			&& a.wishDirection.X == b.wishDirection.X
			&& a.wishDirection.Y == b.wishDirection.Y;
	}

	/// <summary>
	/// Eleven fields must all match. Nothing in this file serializes this type, so the comparison
	/// is its only use here.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.CharacterControllerDesc a,
		ref Common.Game.CharacterControllerDesc b
	) {
		return a.acceleration == b.acceleration
			&& a.crouchHeight == b.crouchHeight
			&& a.friction == b.friction
			&& a.gravity == b.gravity
			&& a.jumpHeight == b.jumpHeight
			&& a.material == b.material
			&& a.radius == b.radius
			&& a.slopeFriction == b.slopeFriction
			&& a.standHeight == b.standHeight
			&& a.stepSize == b.stepSize
			&& a.stopSpeed == b.stopSpeed;
	}

	public static void DoCPack(
		ref Common.Game.CharacterSheet a,
		BitPacker p
	) {
		p.PackUInt64(a.card, 64);
	}

	public static void DoCUnpack(
		ref Common.Game.CharacterSheet a,
		BitPacker p
	) {
		a.card = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Game.CharacterSheet a,
		ref Common.Game.CharacterSheet b
	) {
		return a.card == b.card;
	}

	/// <summary>
	/// Each enum is cast to uint and written in the given number of bits. A 1-bit field holds 0 or
	/// 1, and a 2-bit field holds 0 to 3. An enum value outside its width cannot be represented.
	/// The whole state takes 1+1+2+2+1+2+1+2 = 12 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.CharacterState a,
		BitPacker p
	) {
		p.PackUInt32((uint)a.aim, 1);
		p.PackUInt32((uint)a.body, 1);
		p.PackUInt32((uint)a.breath, 2);
		p.PackUInt32((uint)a.ground, 2);
		p.PackByte((byte)(a.holdBreathTrigger ? 1 : 0), 1);
		p.PackUInt32((uint)a.move, 2);
		p.PackByte((byte)(a.runTrigger ? 1 : 0), 1);
		p.PackUInt32((uint)a.whyInAir, 2);
	}

	public static void DoCUnpack(
		ref Common.CharacterState a,
		BitPacker p
	) {
		// Each read uses the same width as its write and casts straight back to the enum. A 2-bit
		// read yields 0 to 3 whether or not that number names a defined member.
		a.aim = (Common.CharacterState.Aim)p.UnpackUInt32(1);
		a.body = (Common.CharacterState.Body)p.UnpackUInt32(1);
		a.breath = (Common.CharacterState.Breath)p.UnpackUInt32(2);
		a.ground = (Common.CharacterState.Ground)p.UnpackUInt32(2);
		// Any nonzero bit read back becomes true, mirroring the 1/0 encoding used in DoCPack.
		a.holdBreathTrigger = p.UnpackByte(1) != 0;
		a.move = (Common.CharacterState.Move)p.UnpackUInt32(2);
		a.runTrigger = p.UnpackByte(1) != 0;
		a.whyInAir = (Common.CharacterState.AirReason)p.UnpackUInt32(2);
	}

	public static bool DoCompare(
		ref Common.CharacterState a,
		ref Common.CharacterState b
	) {
		// Fields are checked in a different order than they are packed. Since && only
		// short-circuits, the result is the same for any order.
		return a.body == b.body
			&& a.move == b.move
			&& a.aim == b.aim
			&& a.breath == b.breath
			&& a.ground == b.ground
			&& a.runTrigger == b.runTrigger
			&& a.holdBreathTrigger == b.holdBreathTrigger
			&& a.whyInAir == b.whyInAir;
	}

	/// <summary>
	/// All three in-use fields must match for the states to count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.CharacterStateCards a,
		ref Common.Game.CharacterStateCards b
	) {
		return a.aimCardInUse == b.aimCardInUse
			&& a.bodyCardInUse == b.bodyCardInUse
			&& a.moveCardInUse == b.moveCardInUse;
	}

	/// <summary>
	/// team is written in 3 bits, so it round-trips only for values 0 to 7; for example, 5 is
	/// written as 101. user keeps the full 64 bits, and a Client costs 67 bits in all.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Client a,
		BitPacker p
	) {
		p.PackUInt64(a.team, 3);
		p.PackUInt64(a.user, 64);
	}

	public static void DoCUnpack(
		ref Common.Game.Client a,
		BitPacker p
	) {
		a.team = p.UnpackUInt64(3);
		a.user = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Game.Client a,
		ref Common.Game.Client b
	) {
		return a.team == b.team
			&& a.user == b.user;
	}

	/// <summary>
	/// Both fields are signed, with widths of 6 and 8 bits. The unpack widths mirror these exactly,
	/// so a change to either width must be made on both sides.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.ConnectionRating a,
		BitPacker p
	) {
		p.PackSInt32(a.rating, 6);
		p.PackSInt32(a.rtt, 8);
	}

	public static void DoCUnpack(
		ref Common.Game.ConnectionRating a,
		BitPacker p
	) {
		a.rating = p.UnpackSInt32(6);
		a.rtt = p.UnpackSInt32(8);
	}

	public static bool DoCompare(
		ref Common.Game.ConnectionRating a,
		ref Common.Game.ConnectionRating b
	) {
		return a.rating == b.rating
			&& a.rtt == b.rtt;
	}

	/// <summary>
	/// deathTime is written as a signed 24-bit value, the same width the other time fields in this
	/// file use. dmgType gets 3 bits, so it carries enum values 0 to 7, matching the width DeathLog
	/// uses for the same enum.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Corpse a,
		BitPacker p
	) {
		p.PackSInt32(a.deathTime, 24);
		p.PackUInt32((uint)a.dmgType, 3);
	}

	public static void DoCUnpack(
		ref Common.Game.Corpse a,
		BitPacker p
	) {
		a.deathTime = p.UnpackSInt32(24);
		a.dmgType = (Common.Game.Damage.DamageType)p.UnpackUInt32(3);
	}

	public static bool DoCompare(
		ref Common.Game.Corpse a,
		ref Common.Game.Corpse b
	) {
		return a.deathTime == b.deathTime
			&& a.dmgType == b.dmgType;
	}

	/// <summary>
	/// The weapon id keeps its full 64 bits, so no value range is lost in transit.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.CurrentWeapon a,
		BitPacker p
	) {
		p.PackUInt64(a.weapon, 64);
	}

	public static void DoCUnpack(
		ref Common.Game.CurrentWeapon a,
		BitPacker p
	) {
		a.weapon = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Game.CurrentWeapon a,
		ref Common.Game.CurrentWeapon b
	) {
		return a.weapon == b.weapon;
	}

	/// <summary>
	/// weapon and both in-use fields must match for the structs to count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.CurrentWeaponCard a,
		ref Common.Game.CurrentWeaponCard b
	) {
		return a.weapon == b.weapon
			&& a.weaponCardInUse == b.weaponCardInUse
			&& a.weaponStateCardInUse == b.weaponStateCardInUse;
	}

	/// <summary>
	/// The avatar and creation time are compared first, then the position component by component
	/// with exact float equality.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.DamageMarker a,
		ref Common.Game.DamageMarker b
	) {
		return a.avatar == b.avatar
			&& a.createdTime == b.createdTime
			&& a.damagePosition.X == b.damagePosition.X
			&& a.damagePosition.Y == b.damagePosition.Y
			&& a.damagePosition.Z == b.damagePosition.Z;
	}

	public static bool DoCompare(
		ref Common.Game.DamageShock a,
		ref Common.Game.DamageShock b
	) {
		return a.amount == b.amount
			&& a.avatar == b.avatar
			&& a.endTime == b.endTime
			&& a.startTime == b.startTime;
	}

	/// <summary>
	/// The layout is a 24-bit time, a 3-bit damage type, a 1-bit headshot flag and seven 64-bit
	/// ids. That is 24 + 3 + 1 + 448 = 476 bits per entry, read back in the same order by
	/// DoCUnpack.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.DeathLog a,
		BitPacker p
	) {
		p.PackSInt32(a.createdTime, 24);
		p.PackUInt32((uint)a.dmgType, 3);
		p.PackByte((byte)(a.headShot ? 1 : 0), 1);
		p.PackUInt64(a.killerAvatarId, 64);
		p.PackUInt64(a.killerClientId, 64);
		p.PackUInt64(a.killerUserId, 64);
		p.PackUInt64(a.victimAvatarId, 64);
		p.PackUInt64(a.victimClientId, 64);
		p.PackUInt64(a.victimUserId, 64);
		p.PackUInt64(a.weapon, 64);
	}

	public static void DoCUnpack(
		ref Common.Game.DeathLog a,
		BitPacker p
	) {
		a.createdTime = p.UnpackSInt32(24);
		a.dmgType = (Common.Game.Damage.DamageType)p.UnpackUInt32(3);
		// Any nonzero bit read back yields true for headShot.
		a.headShot = p.UnpackByte(1) != 0;
		a.killerAvatarId = p.UnpackUInt64(64);
		a.killerClientId = p.UnpackUInt64(64);
		a.killerUserId = p.UnpackUInt64(64);
		a.victimAvatarId = p.UnpackUInt64(64);
		a.victimClientId = p.UnpackUInt64(64);
		a.victimUserId = p.UnpackUInt64(64);
		a.weapon = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Game.DeathLog a,
		ref Common.Game.DeathLog b
	) {
		return a.createdTime == b.createdTime
			&& a.dmgType == b.dmgType
			&& a.headShot == b.headShot
			&& a.killerAvatarId == b.killerAvatarId
			&& a.killerClientId == b.killerClientId
			&& a.killerUserId == b.killerUserId
			&& a.victimAvatarId == b.victimAvatarId
			&& a.victimClientId == b.victimClientId
			&& a.victimUserId == b.victimUserId
			&& a.weapon == b.weapon;
	}

	/// <summary>
	/// Both fields must match for the structs to count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Detected a,
		ref Common.Game.Detected b
	) {
		return a.naked == b.naked
			&& a.pry == b.pry;
	}

	public static bool DoCompare(
		ref Common.Game.Drop a,
		ref Common.Game.Drop b
	) {
		return a.owner == b.owner
			&& a.team == b.team
			&& a.type == b.type;
	}

	public static bool DoCompare(
		ref Common.Game.Endurance a,
		ref Common.Game.Endurance b
	) {
		return a.endurance == b.endurance;
	}

	/// <summary>
	/// slot is written in 9 bits, so it carries EquipmentSlot values 0 to 511. The two ids keep 64
	/// bits each, for 137 bits per entry.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.EquippedItem a,
		BitPacker p
	) {
		p.PackUInt64(a.avatar, 64);
		p.PackUInt64(a.item, 64);
		p.PackUInt32((uint)a.slot, 9);
	}

	public static void DoCUnpack(
		ref Common.Game.EquippedItem a,
		BitPacker p
	) {
		a.avatar = p.UnpackUInt64(64);
		a.item = p.UnpackUInt64(64);
		a.slot = (Common.EquipmentSlot)p.UnpackUInt32(9);
	}

	public static bool DoCompare(
		ref Common.Game.EquippedItem a,
		ref Common.Game.EquippedItem b
	) {
		return a.avatar == b.avatar
			&& a.item == b.item
			&& a.slot == b.slot;
	}

	/// <summary>
	/// The single possession id is written at full 64-bit width and read back the same way.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.EquippedPossesion a,
		BitPacker p
	) {
		p.PackUInt64(a.possession, 64);
	}

	public static void DoCUnpack(
		ref Common.Game.EquippedPossesion a,
		BitPacker p
	) {
		a.possession = p.UnpackUInt64(64);
	}

	public static bool DoCompare(
		ref Common.Game.EquippedPossesion a,
		ref Common.Game.EquippedPossesion b
	) {
		return a.possession == b.possession;
	}

	/// <summary>
	/// expireTime and all three position components must match exactly.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.ExplosionEffect a,
		ref Common.Game.ExplosionEffect b
	) {
		return a.expireTime == b.expireTime
			&& a.position.X == b.position.X
			&& a.position.Y == b.position.Y
			&& a.position.Z == b.position.Z;
	}

	/// <summary>
	/// All six compared fields must be equal, including each direction component under exact float
	/// equality.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Flinch a,
		ref Common.Game.Flinch b
	) {
		return a.damage == b.damage
			&& a.direction.X == b.direction.X
			&& a.direction.Y == b.direction.Y
			&& a.direction.Z == b.direction.Z
			&& a.time == b.time
			&& a.victim == b.victim;
	}

	public static bool DoCompare(
		ref Common.Game.Grenade a,
		ref Common.Game.Grenade b
	) {
		return a.itemId == b.itemId
			&& a.owner == b.owner
			&& a.ownerClient == b.ownerClient;
	}

	public static bool DoCompare(
		ref Common.Game.GrenadeBag a,
		ref Common.Game.GrenadeBag b
	) {
		return a.amount == b.amount;
	}

	public static bool DoCompare(
		ref Common.Game.GrenadeState a,
		ref Common.Game.GrenadeState b
	) {
		return a.countDownTime == b.countDownTime
			&& a.explosionTime == b.explosionTime
			&& a.itemId == b.itemId
			&& a.state == b.state;
	}

	/// <summary>
	/// state is a signed field squeezed into 2 bits, and changeTime uses the same 24-bit signed
	/// width as the other time fields. DoCUnpack reads the same two widths in the same order.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Hands a,
		BitPacker p
	) {
		p.PackSInt32(a.changeTime, 24);
		p.PackSInt32(a.state, 2);
	}

	public static void DoCUnpack(
		ref Common.Game.Hands a,
		BitPacker p
	) {
		a.changeTime = p.UnpackSInt32(24);
		a.state = p.UnpackSInt32(2);
	}

	public static bool DoCompare(
		ref Common.Game.Hands a,
		ref Common.Game.Hands b
	) {
		return a.changeTime == b.changeTime
			&& a.state == b.state;
	}

	/// <summary>
	/// Five fields, including both maxima, must be equal for two Health values to match.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Health a,
		ref Common.Game.Health b
	) {
		return a.ap == b.ap
			&& a.hp == b.hp
			&& a.lastDamageTime == b.lastDamageTime
			&& a.maxAp == b.maxAp
			&& a.maxHp == b.maxHp;
	}

	public static bool DoCompare(
		ref Common.Game.HitIndicator a,
		ref Common.Game.HitIndicator b
	) {
		return a.createdTime == b.createdTime
			&& a.shooter == b.shooter;
	}

	public static bool DoCompare(
		ref Common.Game.JumpCooldown a,
		ref Common.Game.JumpCooldown b
	) {
		return a.power == b.power;
	}

	/// <summary>
	/// Returns true unconditionally, so any two Kick values count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Kick a,
		ref Common.Game.Kick b
	) {
		return true;
	}

	public static bool DoCompare(
		ref Common.Game.KickMessage a,
		ref Common.Game.KickMessage b
	) {
		return a.time == b.time;
	}

	public static bool DoCompare(
		ref Common.Game.KnifeState a,
		ref Common.Game.KnifeState b
	) {
		return a.hitTime == b.hitTime
			&& a.state == b.state;
	}

	/// <summary>
	/// dir and rotation are written with different leading arguments. Each unpack call mirrors its
	/// own pack call, and the two must stay paired.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Look a,
		BitPacker p
	) {
		p.PackVector3(a.dir, 1, 5, 6);
		p.PackQuaternion(a.rotation, 0, 5, 6);
	}

	public static void DoCUnpack(
		ref Common.Game.Look a,
		BitPacker p
	) {
		a.dir = p.UnpackVector3(1, 5, 6);
		a.rotation = p.UnpackQuaternion(0, 5, 6);
	}

	public static bool DoCompare(
		ref Common.Game.Look a,
		ref Common.Game.Look b
	) {
		return a.dir.X == b.dir.X
			&& a.dir.Y == b.dir.Y
			&& a.dir.Z == b.dir.Z
			&& a.rotation.X == b.rotation.X
			&& a.rotation.Y == b.rotation.Y
			&& a.rotation.Z == b.rotation.Z
			&& a.rotation.W == b.rotation.W;
	}

	/// <summary>
	/// Only mannequinDesc is compared.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Mannequin a,
		ref Common.Game.Mannequin b
	) {
		return a.mannequinDesc == b.mannequinDesc;
	}

	/// <summary>
	/// Returns true unconditionally, so any two Marker values count as equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Marker a,
		ref Common.Game.Marker b
	) {
		return true;
	}

	/// <summary>
	/// owner and all three position components must match exactly.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Mine a,
		ref Common.Game.Mine b
	) {
		return a.owner == b.owner
			&& a.position.X == b.position.X
			&& a.position.Y == b.position.Y
			&& a.position.Z == b.position.Z;
	}

	public static bool DoCompare(
		ref Common.Game.MineBag a,
		ref Common.Game.MineBag b
	) {
		return a.amount == b.amount;
	}

	/// <summary>
	/// Both positions are compared component by component, together with the attacker and both
	/// times.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.QteFight a,
		ref Common.Game.QteFight b
	) {
		return a.attacker == b.attacker
			&& a.attackerPos.X == b.attackerPos.X
			&& a.attackerPos.Y == b.attackerPos.Y
			&& a.attackerPos.Z == b.attackerPos.Z
			&& a.endTime == b.endTime
			&& a.updateTime == b.updateTime
			&& a.victimPos.X == b.victimPos.X
			&& a.victimPos.Y == b.victimPos.Y
			&& a.victimPos.Z == b.victimPos.Z;
	}

	/// <summary>
	/// Compares only the attacker position and endTime.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.QteResult a,
		ref Common.Game.QteResult b
	) {
		return a.attackerPos.X == b.attackerPos.X
			&& a.attackerPos.Y == b.attackerPos.Y
			&& a.attackerPos.Z == b.attackerPos.Z
			&& a.endTime == b.endTime;
	}

	/// <summary>
	/// state is an unsigned enum in 4 bits, holding values 0 to 15. type is signed in 3 bits. With
	/// the two 24-bit times, a Reloading costs 24 + 4 + 24 + 3 = 55 bits.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Reloading a,
		BitPacker p
	) {
		p.PackSInt32(a.endTime, 24);
		p.PackUInt32((uint)a.state, 4);
		p.PackSInt32(a.time, 24);
		p.PackSInt32(a.type, 3);
	}

	public static void DoCUnpack(
		ref Common.Game.Reloading a,
		BitPacker p
	) {
		a.endTime = p.UnpackSInt32(24);
		a.state = (Common.Game.Reloading.State)p.UnpackUInt32(4);
		a.time = p.UnpackSInt32(24);
		a.type = p.UnpackSInt32(3);
	}

	public static bool DoCompare(
		ref Common.Game.Reloading a,
		ref Common.Game.Reloading b
	) {
		return a.endTime == b.endTime
			&& a.state == b.state
			&& a.time == b.time
			&& a.type == b.type;
	}

	public static bool DoCompare(
		ref Common.Game.ShootCooldown a,
		ref Common.Game.ShootCooldown b
	) {
		return a.value == b.value;
	}

	public static bool DoCompare(
		ref Common.Game.SniperSway a,
		ref Common.Game.SniperSway b
	) {
		return a.amplitudeCoefficient == b.amplitudeCoefficient
			&& a.enduranceBeforeRegaining == b.enduranceBeforeRegaining;
	}

	/// <summary>
	/// A full 64-bit avatar id is followed by a 24-bit signed time, 88 bits in all, and DoCUnpack
	/// reads them in that order.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.InputAction a,
		BitPacker p
	) {
		p.PackUInt64(a.avatar, 64);
		p.PackSInt32(a.time, 24);
	}

	public static void DoCUnpack(
		ref Common.Game.InputAction a,
		BitPacker p
	) {
		a.avatar = p.UnpackUInt64(64);
		a.time = p.UnpackSInt32(24);
	}

	public static bool DoCompare(
		ref Common.Game.InputAction a,
		ref Common.Game.InputAction b
	) {
		return a.avatar == b.avatar
			&& a.time == b.time;
	}

	/// <summary>
	/// position and rotation use different trailing arguments from each other. DoCUnpack repeats
	/// each set exactly, which it must do for the values to decode.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.Transformation a,
		BitPacker p
	) {
		p.PackVector3(a.position, 1, 6, 10);
		p.PackQuaternion(a.rotation, 0, 5, 8);
	}

	public static void DoCUnpack(
		ref Common.Game.Transformation a,
		BitPacker p
	) {
		a.position = p.UnpackVector3(1, 6, 10);
		a.rotation = p.UnpackQuaternion(0, 5, 8);
	}

	/// <summary>
	/// Position and rotation are compared component by component, so a negated but equivalent
	/// rotation counts as a change.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Transformation a,
		ref Common.Game.Transformation b
	) {
		return a.position.X == b.position.X
			&& a.position.Y == b.position.Y
			&& a.position.Z == b.position.Z
			&& a.rotation.X == b.rotation.X
			&& a.rotation.Y == b.rotation.Y
			&& a.rotation.Z == b.rotation.Z
			&& a.rotation.W == b.rotation.W;
	}

	/// <summary>
	/// All five fields must be equal, owner included.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Weapon a,
		ref Common.Game.Weapon b
	) {
		return a.isBurst == b.isBurst
			&& a.nextShotMoment == b.nextShotMoment
			&& a.nextShotNumberInFireBurst == b.nextShotNumberInFireBurst
			&& a.owner == b.owner
			&& a.timeOfNextBurst == b.timeOfNextBurst;
	}

	/// <summary>
	/// Both ammo counts must be equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.WeaponAmmo a,
		ref Common.Game.WeaponAmmo b
	) {
		return a.ammoInClip == b.ammoInClip
			&& a.ammoInInventory == b.ammoInInventory;
	}

	public static bool DoCompare(
		ref Common.Game.WeaponMod a,
		ref Common.Game.WeaponMod b
	) {
		return a.mod == b.mod
			&& a.weapon == b.weapon;
	}

	/// <summary>
	/// The same layout as InputAction: a 64-bit id, then a 24-bit signed time.
	/// </summary>
	public static void DoCPack(
		ref Common.Game.WeaponShotEffect a,
		BitPacker p
	) {
		p.PackUInt64(a.shooter, 64);
		p.PackSInt32(a.time, 24);
	}

	public static void DoCUnpack(
		ref Common.Game.WeaponShotEffect a,
		BitPacker p
	) {
		a.shooter = p.UnpackUInt64(64);
		a.time = p.UnpackSInt32(24);
	}

	public static bool DoCompare(
		ref Common.Game.WeaponShotEffect a,
		ref Common.Game.WeaponShotEffect b
	) {
		return a.shooter == b.shooter
			&& a.time == b.time;
	}

	/// <summary>
	/// Both the current and previous trigger states must match.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.WeaponTrigger a,
		ref Common.Game.WeaponTrigger b
	) {
		return a.prevTriggerState == b.prevTriggerState
			&& a.triggerState == b.triggerState;
	}

	/// <summary>
	/// desc, spawnType, state and time must all be equal.
	/// </summary>
	public static bool DoCompare(
		ref Common.Game.Zombie a,
		ref Common.Game.Zombie b
	) {
		return a.desc == b.desc
			&& a.spawnType == b.spawnType
			&& a.state == b.state
			&& a.time == b.time;
	}
}
