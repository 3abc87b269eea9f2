/*
 * Writes game components to a BitPacker stream and reads them back. The components cover awards,
 * item bags, weapon, kick and spread state, grenades, mines and explosions, hit rays and hit
 * boxes, Locator, MovementController and Qte records, avatars and cards. Each type has a DoCPack
 * that writes its fields in order and a DoCUnpack that reads them back into the caller's instance
 * through ref. The two must visit the same fields in the same order with the same width or
 * argument triple, because nothing in the stream marks where one field ends. Types without fields
 * have empty bodies and take no bits. Bools travel as a single 0-or-1 bit, and enums as their uint
 * value in a fixed bit count.
 */
using Common;

using Common.Game;
using Common.Game.Physics;

public static partial class ILGenerated
{
    /// <summary>
    /// The body is empty, so b is never touched and the next component is read from the same point
    /// in the stream. TeamKill carries no fields on the wire.
    /// </summary>
    public static void DoCUnpack(ref TeamKill a, BitPacker b)
    {
    }

    /// <summary>
    /// KingSlayer has no fields, so packing it writes zero bits. Its presence has to be conveyed by
    /// whatever frames the component, not by this stream content.
    /// </summary>
    public static void DoCPack(ref KingSlayer a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref KingSlayer a, BitPacker b)
    {
    }

    public static void DoCPack(ref ComeBack a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref ComeBack a, BitPacker b)
    {
    }

    public static void DoCPack(ref SelfKill a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref SelfKill a, BitPacker b)
    {
    }

    /// <summary>
    /// Like the other empty pairs here, pack and unpack both do nothing. Adding a field means
    /// adding matching calls to both methods, or every component read after it would be misaligned.
    /// </summary>
    public static void DoCPack(ref DoubleHeadShot a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref DoubleHeadShot a, BitPacker b)
    {
    }

    public static void DoCPack(ref Revenge a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref Revenge a, BitPacker b)
    {
    }

    /// <summary>
    /// MatchWin and MatchLose write reward with the full 32-bit width, so any int value has room
    /// and no range limit applies here.
    /// </summary>
    public static void DoCPack(ref MatchWin a, BitPacker b)
    {
        b.PackSInt32(a.reward, 32);
    }

    public static void DoCUnpack(ref MatchWin a, BitPacker b)
    {
        a.reward = b.UnpackSInt32(32);
    }

    public static void DoCPack(ref MatchLose a, BitPacker b)
    {
        b.PackSInt32(a.reward, 32);
    }

    public static void DoCUnpack(ref MatchLose a, BitPacker b)
    {
        a.reward = b.UnpackSInt32(32);
    }

    /// <summary>
    /// The fields go in alphabetical name order, as in every method here, and the bits add up to 64
    /// + 24 + 64 = 152. Unpack must read attacker, time and victim in exactly this sequence.
    /// </summary>
    public static void DoCPack(ref Attack a, BitPacker b)
    {
        b.PackUInt64(a.attacker, 64);
        // time gets only 24 bits, unlike the 32 used for time in ShotRay, HitBox and Locator. 24
        // bits give 2^24 = 16,777,216 distinct values, so any value stored here has to fit that
        // width.
        b.PackSInt32(a.time, 24);
        b.PackUInt64(a.victim, 64);
    }

    public static void DoCUnpack(ref Attack a, BitPacker b)
    {
        a.attacker = b.UnpackUInt64(64);
        // This read must also use 24 bits. Reading 32 here would also consume the first 8 bits of
        // victim and shift every later field.
        a.time = b.UnpackSInt32(24);
        a.victim = b.UnpackUInt64(64);
    }

    /// <summary>
    /// This uses the same 24-bit time width as Attack.time, so one time value can move between
    /// these records without a change in range.
    /// </summary>
    public static void DoCPack(ref LastHeadShotTime a, BitPacker b)
    {
        b.PackSInt32(a.time, 24);
    }

    public static void DoCUnpack(ref LastHeadShotTime a, BitPacker b)
    {
        a.time = b.UnpackSInt32(24);
    }

    public static void DoCPack(ref LastKiller a, BitPacker b)
    {
        b.PackUInt64(a.killer, 64);
    }

    public static void DoCUnpack(ref LastKiller a, BitPacker b)
    {
        a.killer = b.UnpackUInt64(64);
    }

    /// <summary>
    /// The fields total 24 + 32 + 64 + 64 = 184 bits. enemyMask is an int sent at full width, so
    /// all 32 of its bits survive the round trip.
    /// </summary>
    public static void DoCPack(ref KilledEnemy a, BitPacker b)
    {
        b.PackSInt32(a.endTime, 24);
        b.PackSInt32(a.enemyMask, 32);
        b.PackUInt64(a.enemyTeam, 64);
        b.PackUInt64(a.killerClient, 64);
    }

    public static void DoCUnpack(ref KilledEnemy a, BitPacker b)
    {
        a.endTime = b.UnpackSInt32(24);
        a.enemyMask = b.UnpackSInt32(32);
        a.enemyTeam = b.UnpackUInt64(64);
        a.killerClient = b.UnpackUInt64(64);
    }

    /// <summary>
    /// MineBag, BeaconBag and GrenadeBag share one layout, a 32-bit amount. Changing one of them
    /// does not require changing the others, since each type has its own pair.
    /// </summary>
    public static void DoCPack(ref MineBag a, BitPacker b)
    {
        b.PackSInt32(a.amount, 32);
    }

    public static void DoCUnpack(ref MineBag a, BitPacker b)
    {
        a.amount = b.UnpackSInt32(32);
    }

    public static void DoCPack(ref BeaconBag a, BitPacker b)
    {
        b.PackSInt32(a.amount, 32);
    }

    public static void DoCUnpack(ref BeaconBag a, BitPacker b)
    {
        a.amount = b.UnpackSInt32(32);
    }

    public static void DoCPack(ref GrenadeBag a, BitPacker b)
    {
        b.PackSInt32(a.amount, 32);
    }

    public static void DoCUnpack(ref GrenadeBag a, BitPacker b)
    {
        a.amount = b.UnpackSInt32(32);
    }

    /// <summary>
    /// The position uses the argument triple 1, 8, 23, the same one most Single, Vector2, Vector3
    /// and Quaternion fields in this file use. Unpack has to pass the identical triple.
    /// </summary>
    public static void DoCPack(ref PlaceBeacon a, BitPacker b)
    {
        b.PackVector3(a.position, 1, 8, 23);
    }

    public static void DoCUnpack(ref PlaceBeacon a, BitPacker b)
    {
        a.position = b.UnpackVector3(1, 8, 23);
    }

    /// <summary>
    /// Beacon is named with its namespace here, as are Grenade and Mine. Its only field is the
    /// 64-bit owner.
    /// </summary>
    public static void DoCPack(ref Common.Game.Beacon a, BitPacker b)
    {
        b.PackUInt64(a.owner, 64);
    }

    public static void DoCUnpack(ref Common.Game.Beacon a, BitPacker b)
    {
        a.owner = b.UnpackUInt64(64);
    }

    /// <summary>
    /// Detected is two 64-bit ids, naked then pry, so each record is 128 bits.
    /// </summary>
    public static void DoCPack(ref Detected a, BitPacker b)
    {
        b.PackUInt64(a.naked, 64);
        b.PackUInt64(a.pry, 64);
    }

    public static void DoCUnpack(ref Detected a, BitPacker b)
    {
        a.naked = b.UnpackUInt64(64);
        a.pry = b.UnpackUInt64(64);
    }

    /// <summary>
    /// This is the same triple as most floats here. ShootCooldown, JumpCooldown and Endurance
    /// follow the same one-float pattern.
    /// </summary>
    public static void DoCPack(ref MegaCardParameter a, BitPacker b)
    {
        b.PackSingle(a.value, 1, 8, 23);
    }

    public static void DoCUnpack(ref MegaCardParameter a, BitPacker b)
    {
        a.value = b.UnpackSingle(1, 8, 23);
    }

    /// <summary>
    /// owner and team take 64 bits each and type takes 1 bit, so a Drop costs 129 bits.
    /// </summary>
    public static void DoCPack(ref Drop a, BitPacker b)
    {
        b.PackUInt64(a.owner, 64);
        b.PackUInt64(a.team, 64);
        // DropType travels in one bit, so only the values 0 and 1 round-trip. A DropType value of
        // 2 would need this width and the one in unpack raised together.
        b.PackUInt32((uint)a.type, 1);
    }

    public static void DoCUnpack(ref Drop a, BitPacker b)
    {
        a.owner = b.UnpackUInt64(64);
        a.team = b.UnpackUInt64(64);
        // The raw bit is cast straight back to Drop.DropType with no range check. Whatever value
        // the width allows becomes the enum value.
        a.type = (Drop.DropType)b.UnpackUInt32(1);
    }

    public static void DoCPack(ref TakeDropAction a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref TakeDropAction a, BitPacker b)
    {
    }

    /// <summary>
    /// endTime uses the shared 24-bit time width.
    /// </summary>
    public static void DoCPack(ref ChangingWeapon a, BitPacker b)
    {
        b.PackSInt32(a.endTime, 24);
        // The state enum gets 2 bits, which hold the values 0 through 3. ChangingWeapon.State
        // values outside that range need a wider field on both sides.
        b.PackUInt32((uint)a.state, 2);
    }

    public static void DoCUnpack(ref ChangingWeapon a, BitPacker b)
    {
        a.endTime = b.UnpackSInt32(24);
        a.state = (ChangingWeapon.State)b.UnpackUInt32(2);
    }

    public static void DoCPack(ref StartChangingWeapon a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref StartChangingWeapon a, BitPacker b)
    {
    }

    /// <summary>
    /// bullets is 32 bits, followed by two Vector2 fields and a Quaternion, all with the common
    /// triple. GunKickState and ViewKickState both start with bullets and end their shared names at
    /// rotation, but each has its own layout.
    /// </summary>
    public static void DoCPack(ref GunKickState a, BitPacker b)
    {
        b.PackSInt32(a.bullets, 32);
        b.PackVector2(a.gunKickPos, 1, 8, 23);
        b.PackVector2(a.gunKickV, 1, 8, 23);
        b.PackQuaternion(a.rotation, 1, 8, 23);
    }

    public static void DoCUnpack(ref GunKickState a, BitPacker b)
    {
        a.bullets = b.UnpackSInt32(32);
        a.gunKickPos = b.UnpackVector2(1, 8, 23);
        a.gunKickV = b.UnpackVector2(1, 8, 23);
        a.rotation = b.UnpackQuaternion(1, 8, 23);
    }

    public static void DoCPack(ref ViewKickState a, BitPacker b)
    {
        b.PackSInt32(a.bullets, 32);
        // The bool is written as 1 or 0 in a single bit.
        b.PackByte(a.isFirstShot ? (byte)1 : (byte)0, 1);
        b.PackVector2(a.newViewKickV, 1, 8, 23);
        b.PackVector2(a.prevViewKickPos, 1, 8, 23);
        b.PackQuaternion(a.rotation, 1, 8, 23);
        b.PackVector2(a.viewKickCenterAcc, 1, 8, 23);
        b.PackVector2(a.viewKickPos, 1, 8, 23);
        b.PackSingle(a.viewKickRollPos, 1, 8, 23);
        b.PackSingle(a.viewKickRollV, 1, 8, 23);
        b.PackVector2(a.viewKickV, 1, 8, 23);
    }

    public static void DoCUnpack(ref ViewKickState a, BitPacker b)
    {
        a.bullets = b.UnpackSInt32(32);
        // Any nonzero byte reads back as true. With a width of 1 the only values are 0 and 1, so
        // false and true map back exactly.
        a.isFirstShot = b.UnpackByte(1) != (byte)0;
        a.newViewKickV = b.UnpackVector2(1, 8, 23);
        a.prevViewKickPos = b.UnpackVector2(1, 8, 23);
        a.rotation = b.UnpackQuaternion(1, 8, 23);
        a.viewKickCenterAcc = b.UnpackVector2(1, 8, 23);
        a.viewKickPos = b.UnpackVector2(1, 8, 23);
        // Roll position and roll velocity are plain Singles, while the other kick values are
        // Vector2.
        a.viewKickRollPos = b.UnpackSingle(1, 8, 23);
        a.viewKickRollV = b.UnpackSingle(1, 8, 23);
        a.viewKickV = b.UnpackVector2(1, 8, 23);
    }

    /// <summary>
    /// hitTime uses the 24-bit time width, and state gets 1 bit, so KnifeState.State can round-trip
    /// only the values 0 and 1.
    /// </summary>
    public static void DoCPack(ref KnifeState a, BitPacker b)
    {
        b.PackSInt32(a.hitTime, 24);
        b.PackUInt32((uint)a.state, 1);
    }

    public static void DoCUnpack(ref KnifeState a, BitPacker b)
    {
        a.hitTime = b.UnpackSInt32(24);
        a.state = (KnifeState.State)b.UnpackUInt32(1);
    }

    public static void DoCPack(ref KnifeAction a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref KnifeAction a, BitPacker b)
    {
    }

    /// <summary>
    /// isAds sits between the floats as one bit, in alphabetical position. Moving it would change
    /// the bit offset of rotation and targetSpread for any reader.
    /// </summary>
    public static void DoCPack(ref SpreadState a, BitPacker b)
    {
        b.PackSingle(a.currentSpread, 1, 8, 23);
        b.PackByte(a.isAds ? (byte)1 : (byte)0, 1);
        b.PackQuaternion(a.rotation, 1, 8, 23);
        b.PackSingle(a.targetSpread, 1, 8, 23);
    }

    public static void DoCUnpack(ref SpreadState a, BitPacker b)
    {
        a.currentSpread = b.UnpackSingle(1, 8, 23);
        a.isAds = b.UnpackByte(1) != (byte)0;
        a.rotation = b.UnpackQuaternion(1, 8, 23);
        a.targetSpread = b.UnpackSingle(1, 8, 23);
    }

    public static void DoCPack(ref ShootCooldown a, BitPacker b)
    {
        b.PackSingle(a.value, 1, 8, 23);
    }

    public static void DoCUnpack(ref ShootCooldown a, BitPacker b)
    {
        a.value = b.UnpackSingle(1, 8, 23);
    }

    public static void DoCPack(ref JumpCooldown a, BitPacker b)
    {
        b.PackSingle(a.power, 1, 8, 23);
    }

    public static void DoCUnpack(ref JumpCooldown a, BitPacker b)
    {
        a.power = b.UnpackSingle(1, 8, 23);
    }

    /// <summary>
    /// Both SniperSway floats use the common triple. amplitudeCoefficient must come first on both
    /// sides.
    /// </summary>
    public static void DoCPack(ref SniperSway a, BitPacker b)
    {
        b.PackSingle(a.amplitudeCoefficient, 1, 8, 23);
        b.PackSingle(a.enduranceBeforeRegaining, 1, 8, 23);
    }

    public static void DoCUnpack(ref SniperSway a, BitPacker b)
    {
        a.amplitudeCoefficient = b.UnpackSingle(1, 8, 23);
        a.enduranceBeforeRegaining = b.UnpackSingle(1, 8, 23);
    }

    /// <summary>
    /// The single 64-bit suicider id is the whole record.
    /// </summary>
    public static void DoCPack(ref Suicide a, BitPacker b)
    {
        b.PackUInt64(a.suicider, 64);
    }

    public static void DoCUnpack(ref Suicide a, BitPacker b)
    {
        a.suicider = b.UnpackUInt64(64);
    }

    public static void DoCPack(ref Consume a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref Consume a, BitPacker b)
    {
    }

    public static void DoCPack(ref UseConsumables a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref UseConsumables a, BitPacker b)
    {
    }

    /// <summary>
    /// Explosion is taken without ref, unlike the other types here. The layout is three 64-bit ids,
    /// then four damage floats, then position.
    /// </summary>
    public static void DoCPack(Explosion a, BitPacker b)
    {
        b.PackUInt64(a.culpritAvatar, 64);
        b.PackUInt64(a.culpritClient, 64);
        b.PackUInt64(a.itemId, 64);
        b.PackSingle(a.maxDamage, 1, 8, 23);
        b.PackSingle(a.maxDamageDistance, 1, 8, 23);
        b.PackSingle(a.minDamage, 1, 8, 23);
        b.PackSingle(a.minDamageDistance, 1, 8, 23);
        b.PackVector3(a.position, 1, 8, 23);
    }

    /// <summary>
    /// The reads mirror the pack order above: culpritAvatar, culpritClient, itemId, the four damage
    /// values and position.
    /// </summary>
    public static void DoCUnpack(Explosion a, BitPacker b)
    {
        a.culpritAvatar = b.UnpackUInt64(64);
        a.culpritClient = b.UnpackUInt64(64);
        a.itemId = b.UnpackUInt64(64);
        a.maxDamage = b.UnpackSingle(1, 8, 23);
        a.maxDamageDistance = b.UnpackSingle(1, 8, 23);
        a.minDamage = b.UnpackSingle(1, 8, 23);
        a.minDamageDistance = b.UnpackSingle(1, 8, 23);
        a.position = b.UnpackVector3(1, 8, 23);
    }

    /// <summary>
    /// expireTime uses the 24-bit time width, and position uses the common triple.
    /// </summary>
    public static void DoCPack(ref ExplosionEffect a, BitPacker b)
    {
        b.PackSInt32(a.expireTime, 24);
        b.PackVector3(a.position, 1, 8, 23);
    }

    public static void DoCUnpack(ref ExplosionEffect a, BitPacker b)
    {
        a.expireTime = b.UnpackSInt32(24);
        a.position = b.UnpackVector3(1, 8, 23);
    }

    /// <summary>
    /// explosionTime here is a Single, while GrenadeState.explosionTime is a 24-bit int. The same
    /// name is encoded differently in the two types, so each pair has to be kept consistent on its
    /// own.
    /// </summary>
    public static void DoCPack(ref ThrowGrenade a, BitPacker b)
    {
        b.PackSingle(a.explosionTime, 1, 8, 23);
        b.PackUInt64(a.itemId, 64);
        b.PackUInt64(a.owner, 64);
    }

    public static void DoCUnpack(ref ThrowGrenade a, BitPacker b)
    {
        a.explosionTime = b.UnpackSingle(1, 8, 23);
        a.itemId = b.UnpackUInt64(64);
        a.owner = b.UnpackUInt64(64);
    }

    /// <summary>
    /// The two 24-bit times, the 64-bit itemId and the 2-bit state add up to 24 + 24 + 64 + 2 = 114
    /// bits. GrenadeState.State values have to stay in 0 through 3.
    /// </summary>
    public static void DoCPack(ref GrenadeState a, BitPacker b)
    {
        b.PackSInt32(a.countDownTime, 24);
        b.PackSInt32(a.explosionTime, 24);
        b.PackUInt64(a.itemId, 64);
        b.PackUInt32((uint)a.state, 2);
    }

    public static void DoCUnpack(ref GrenadeState a, BitPacker b)
    {
        a.countDownTime = b.UnpackSInt32(24);
        a.explosionTime = b.UnpackSInt32(24);
        a.itemId = b.UnpackUInt64(64);
        a.state = (GrenadeState.State)b.UnpackUInt32(2);
    }

    /// <summary>
    /// The Grenade record is three 64-bit ids, so it is 192 bits with no variable parts.
    /// </summary>
    public static void DoCPack(ref Common.Game.Grenade a, BitPacker b)
    {
        b.PackUInt64(a.itemId, 64);
        b.PackUInt64(a.owner, 64);
        b.PackUInt64(a.ownerClient, 64);
    }

    public static void DoCUnpack(ref Common.Game.Grenade a, BitPacker b)
    {
        a.itemId = b.UnpackUInt64(64);
        a.owner = b.UnpackUInt64(64);
        a.ownerClient = b.UnpackUInt64(64);
    }

    public static void DoCPack(ref Kick a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref Kick a, BitPacker b)
    {
    }

    /// <summary>
    /// time here uses 32 bits, not the 24 used by most time fields in this file.
    /// </summary>
    public static void DoCPack(ref KickMessage a, BitPacker b)
    {
        b.PackSInt32(a.time, 32);
    }

    public static void DoCUnpack(ref KickMessage a, BitPacker b)
    {
        a.time = b.UnpackSInt32(32);
    }

    public static void DoCPack(ref Marker a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref Marker a, BitPacker b)
    {
    }

    /// <summary>
    /// activationTime and explosionDelay are full 32-bit ints, and detectionRangeSq, judging by its
    /// name, is a squared range sent as a float. The damage fields follow the same order as in
    /// Explosion.
    /// </summary>
    public static void DoCPack(ref PlaceMine a, BitPacker b)
    {
        b.PackSInt32(a.activationTime, 32);
        b.PackSingle(a.detectionRangeSq, 1, 8, 23);
        b.PackSInt32(a.explosionDelay, 32);
        b.PackUInt64(a.item, 64);
        b.PackSingle(a.maxDamage, 1, 8, 23);
        b.PackSingle(a.maxDamageDistance, 1, 8, 23);
        b.PackSingle(a.minDamage, 1, 8, 23);
        b.PackSingle(a.minDamageDistance, 1, 8, 23);
        b.PackUInt64(a.owner, 64);
        b.PackVector3(a.position, 1, 8, 23);
    }

    public static void DoCUnpack(ref PlaceMine a, BitPacker b)
    {
        a.activationTime = b.UnpackSInt32(32);
        a.detectionRangeSq = b.UnpackSingle(1, 8, 23);
        a.explosionDelay = b.UnpackSInt32(32);
        a.item = b.UnpackUInt64(64);
        a.maxDamage = b.UnpackSingle(1, 8, 23);
        a.maxDamageDistance = b.UnpackSingle(1, 8, 23);
        a.minDamage = b.UnpackSingle(1, 8, 23);
        a.minDamageDistance = b.UnpackSingle(1, 8, 23);
        a.owner = b.UnpackUInt64(64);
        a.position = b.UnpackVector3(1, 8, 23);
    }

    /// <summary>
    /// Mine position is written with the triple 1, 4, 7, not the 1, 8, 23 that PlaceMine uses for
    /// its position. Unpack must use 1, 4, 7 as well, or the stream becomes misaligned.
    /// </summary>
    public static void DoCPack(ref Common.Game.Mine a, BitPacker b)
    {
        b.PackUInt64(a.owner, 64);
        b.PackVector3(a.position, 1, 4, 7);
    }

    public static void DoCUnpack(ref Common.Game.Mine a, BitPacker b)
    {
        a.owner = b.UnpackUInt64(64);
        a.position = b.UnpackVector3(1, 4, 7);
    }

    /// <summary>
    /// clientHitBoxType gets 3 bits, which hold the values 0 through 7. Any HitBoxType value above
    /// 7 needs both widths raised.
    /// </summary>
    public static void DoCPack(ref ShotRay a, BitPacker b)
    {
        b.PackUInt32((uint)a.clientHitBoxType, 3);
        b.PackUInt64(a.clientHitMannequin, 64);
        b.PackVector3(a.origin, 1, 8, 23);
        b.PackVector3(a.target, 1, 8, 23);
        b.PackSInt32(a.time, 32);
    }

    public static void DoCUnpack(ref ShotRay a, BitPacker b)
    {
        // The 3-bit value is cast to HitBoxType without checking it against the enum's defined
        // members.
        a.clientHitBoxType = (HitBoxType)b.UnpackUInt32(3);
        a.clientHitMannequin = b.UnpackUInt64(64);
        a.origin = b.UnpackVector3(1, 8, 23);
        a.target = b.UnpackVector3(1, 8, 23);
        a.time = b.UnpackSInt32(32);
    }

    /// <summary>
    /// Both time values use 32 bits, between the two 64-bit ids, for 64 + 32 + 32 + 64 = 192 bits.
    /// </summary>
    public static void DoCPack(ref HitBox a, BitPacker b)
    {
        b.PackUInt64(a.hitBoxDesc, 64);
        b.PackSInt32(a.observeTime, 32);
        b.PackSInt32(a.time, 32);
        b.PackUInt64(a.victim, 64);
    }

    public static void DoCUnpack(ref HitBox a, BitPacker b)
    {
        a.hitBoxDesc = b.UnpackUInt64(64);
        a.observeTime = b.UnpackSInt32(32);
        a.time = b.UnpackSInt32(32);
        a.victim = b.UnpackUInt64(64);
    }

    /// <summary>
    /// Mannequin, like AvatarLoadout and EquipAvatarLoadout, is a single 64-bit id.
    /// </summary>
    public static void DoCPack(ref Mannequin a, BitPacker b)
    {
        b.PackUInt64(a.mannequinDesc, 64);
    }

    public static void DoCUnpack(ref Mannequin a, BitPacker b)
    {
        a.mannequinDesc = b.UnpackUInt64(64);
    }

    public static void DoCPack(ref WayPoint a, BitPacker b)
    {
        b.PackVector3(a.position, 1, 8, 23);
    }

    public static void DoCUnpack(ref WayPoint a, BitPacker b)
    {
        a.position = b.UnpackVector3(1, 8, 23);
    }

    /// <summary>
    /// mode is 1 bit, so Locator.Mode can round-trip only the values 0 and 1. The three 64-bit ids
    /// and the 32-bit time make up the rest.
    /// </summary>
    public static void DoCPack(ref Locator a, BitPacker b)
    {
        b.PackUInt64(a.attacker, 64);
        b.PackUInt64(a.desc, 64);
        b.PackUInt32((uint)a.mode, 1);
        b.PackUInt64(a.target, 64);
        b.PackSInt32(a.time, 32);
    }

    public static void DoCUnpack(ref Locator a, BitPacker b)
    {
        a.attacker = b.UnpackUInt64(64);
        a.desc = b.UnpackUInt64(64);
        a.mode = (Locator.Mode)b.UnpackUInt32(1);
        a.target = b.UnpackUInt64(64);
        a.time = b.UnpackSInt32(32);
    }

    /// <summary>
    /// All seven LocatorDesc values are floats with the common triple, written in alphabetical
    /// order from followInterval to visibleRange.
    /// </summary>
    public static void DoCPack(ref LocatorDesc a, BitPacker b)
    {
        b.PackSingle(a.followInterval, 1, 8, 23);
        b.PackSingle(a.followRange, 1, 8, 23);
        b.PackSingle(a.scanInterval, 1, 8, 23);
        b.PackSingle(a.scanRange, 1, 8, 23);
        b.PackSingle(a.visibleAngle, 1, 8, 23);
        b.PackSingle(a.visibleHeightDiff, 1, 8, 23);
        b.PackSingle(a.visibleRange, 1, 8, 23);
    }

    public static void DoCUnpack(ref LocatorDesc a, BitPacker b)
    {
        a.followInterval = b.UnpackSingle(1, 8, 23);
        a.followRange = b.UnpackSingle(1, 8, 23);
        a.scanInterval = b.UnpackSingle(1, 8, 23);
        a.scanRange = b.UnpackSingle(1, 8, 23);
        a.visibleAngle = b.UnpackSingle(1, 8, 23);
        a.visibleHeightDiff = b.UnpackSingle(1, 8, 23);
        a.visibleRange = b.UnpackSingle(1, 8, 23);
    }

    /// <summary>
    /// The fixed-width part is five 1-bit bools, the 64-bit desc and the 32-bit time, which comes
    /// to 5 + 64 + 32 = 101 bits. The floats, the two quaternions and the two vectors add their own
    /// sizes on top.
    /// </summary>
    public static void DoCPack(ref MovementController a, BitPacker b)
    {
        b.PackSingle(a.angle, 1, 8, 23);
        b.PackByte(a.bigAngle ? (byte)1 : (byte)0, 1);
        b.PackUInt64(a.desc, 64);
        b.PackByte(a.freeze ? (byte)1 : (byte)0, 1);
        b.PackByte(a.moving ? (byte)1 : (byte)0, 1);
        b.PackQuaternion(a.rotationFrom, 1, 8, 23);
        b.PackSingle(a.rotationTime, 1, 8, 23);
        b.PackQuaternion(a.rotationTo, 1, 8, 23);
        b.PackByte(a.straight ? (byte)1 : (byte)0, 1);
        b.PackVector3(a.sum, 1, 8, 23);
        b.PackByte(a.suspend ? (byte)1 : (byte)0, 1);
        b.PackSInt32(a.time, 32);
        b.PackVector3(a.vel, 1, 8, 23);
    }

    /// <summary>
    /// Each bool must be read at the same alphabetical position it was written. For example,
    /// reading freeze before bigAngle would swap their values.
    /// </summary>
    public static void DoCUnpack(ref MovementController a, BitPacker b)
    {
        a.angle = b.UnpackSingle(1, 8, 23);
        a.bigAngle = b.UnpackByte(1) != (byte)0;
        a.desc = b.UnpackUInt64(64);
        a.freeze = b.UnpackByte(1) != (byte)0;
        a.moving = b.UnpackByte(1) != (byte)0;
        a.rotationFrom = b.UnpackQuaternion(1, 8, 23);
        a.rotationTime = b.UnpackSingle(1, 8, 23);
        a.rotationTo = b.UnpackQuaternion(1, 8, 23);
        a.straight = b.UnpackByte(1) != (byte)0;
        a.sum = b.UnpackVector3(1, 8, 23);
        a.suspend = b.UnpackByte(1) != (byte)0;
        a.time = b.UnpackSInt32(32);
        a.vel = b.UnpackVector3(1, 8, 23);
    }

    /// <summary>
    /// In MovementControllerDesc, bigAngle is a float, while in MovementController it is a bool.
    /// Each type encodes it by its own declared field type.
    /// </summary>
    public static void DoCPack(ref MovementControllerDesc a, BitPacker b)
    {
        b.PackSingle(a.bigAngle, 1, 8, 23);
        b.PackSingle(a.rotationalSpeed, 1, 8, 23);
    }

    public static void DoCUnpack(ref MovementControllerDesc a, BitPacker b)
    {
        a.bigAngle = b.UnpackSingle(1, 8, 23);
        a.rotationalSpeed = b.UnpackSingle(1, 8, 23);
    }

    /// <summary>
    /// stage gets 2 bits (values 0 to 3) and time gets the 24-bit width, placed after the two
    /// 64-bit ids in name order.
    /// </summary>
    public static void DoCPack(ref Qte a, BitPacker b)
    {
        b.PackUInt64(a.desc, 64);
        b.PackUInt32((uint)a.stage, 2);
        b.PackUInt64(a.target, 64);
        b.PackSInt32(a.time, 24);
    }

    public static void DoCUnpack(ref Qte a, BitPacker b)
    {
        a.desc = b.UnpackUInt64(64);
        a.stage = (Qte.Stage)b.UnpackUInt32(2);
        a.target = b.UnpackUInt64(64);
        a.time = b.UnpackSInt32(24);
    }

    /// <summary>
    /// The QteDesc values are all floats with the common triple, from attackAngle to qteTime.
    /// </summary>
    public static void DoCPack(ref QteDesc a, BitPacker b)
    {
        b.PackSingle(a.attackAngle, 1, 8, 23);
        b.PackSingle(a.attackHeightDiff, 1, 8, 23);
        b.PackSingle(a.attackRange, 1, 8, 23);
        b.PackSingle(a.qteDistance, 1, 8, 23);
        b.PackSingle(a.qteTime, 1, 8, 23);
    }

    public static void DoCUnpack(ref QteDesc a, BitPacker b)
    {
        a.attackAngle = b.UnpackSingle(1, 8, 23);
        a.attackHeightDiff = b.UnpackSingle(1, 8, 23);
        a.attackRange = b.UnpackSingle(1, 8, 23);
        a.qteDistance = b.UnpackSingle(1, 8, 23);
        a.qteTime = b.UnpackSingle(1, 8, 23);
    }

    /// <summary>
    /// endTime and updateTime use the 24-bit time width, between the attacker id and the two
    /// positions.
    /// </summary>
    public static void DoCPack(ref QteFight a, BitPacker b)
    {
        b.PackUInt64(a.attacker, 64);
        b.PackVector3(a.attackerPos, 1, 8, 23);
        b.PackSInt32(a.endTime, 24);
        b.PackSInt32(a.updateTime, 24);
        b.PackVector3(a.victimPos, 1, 8, 23);
    }

    public static void DoCUnpack(ref QteFight a, BitPacker b)
    {
        a.attacker = b.UnpackUInt64(64);
        a.attackerPos = b.UnpackVector3(1, 8, 23);
        a.endTime = b.UnpackSInt32(24);
        a.updateTime = b.UnpackSInt32(24);
        a.victimPos = b.UnpackVector3(1, 8, 23);
    }

    public static void DoCPack(ref QteResult a, BitPacker b)
    {
        b.PackVector3(a.attackerPos, 1, 8, 23);
        b.PackSInt32(a.endTime, 24);
    }

    public static void DoCUnpack(ref QteResult a, BitPacker b)
    {
        a.attackerPos = b.UnpackVector3(1, 8, 23);
        a.endTime = b.UnpackSInt32(24);
    }

    /// <summary>
    /// availableTime uses the shared 24-bit width, so it has the same range as the other Qte times.
    /// </summary>
    public static void DoCPack(ref QteFightAvailability a, BitPacker b)
    {
        b.PackSInt32(a.availableTime, 24);
    }

    public static void DoCUnpack(ref QteFightAvailability a, BitPacker b)
    {
        a.availableTime = b.UnpackSInt32(24);
    }

    public static void DoCPack(ref QteAction a, BitPacker b)
    {
    }

    public static void DoCUnpack(ref QteAction a, BitPacker b)
    {
    }

    /// <summary>
    /// client then team, each 64 bits, for a fixed 128-bit Avatar record.
    /// </summary>
    public static void DoCPack(ref Avatar a, BitPacker b)
    {
        b.PackUInt64(a.client, 64);
        b.PackUInt64(a.team, 64);
    }

    public static void DoCUnpack(ref Avatar a, BitPacker b)
    {
        a.client = b.UnpackUInt64(64);
        a.team = b.UnpackUInt64(64);
    }

    public static void DoCPack(ref AvatarLoadout a, BitPacker b)
    {
        b.PackUInt64(a.loadout, 64);
    }

    public static void DoCUnpack(ref AvatarLoadout a, BitPacker b)
    {
        a.loadout = b.UnpackUInt64(64);
    }

    /// <summary>
    /// CreateAvatar carries the id, position, rotation and team in name order. position and
    /// rotation use the common triple.
    /// </summary>
    public static void DoCPack(ref CreateAvatar a, BitPacker b)
    {
        b.PackUInt64(a.avatarID, 64);
        b.PackVector3(a.position, 1, 8, 23);
        b.PackQuaternion(a.rotation, 1, 8, 23);
        b.PackUInt64(a.team, 64);
    }

    public static void DoCUnpack(ref CreateAvatar a, BitPacker b)
    {
        a.avatarID = b.UnpackUInt64(64);
        a.position = b.UnpackVector3(1, 8, 23);
        a.rotation = b.UnpackQuaternion(1, 8, 23);
        a.team = b.UnpackUInt64(64);
    }

    public static void DoCPack(ref EquipAvatarLoadout a, BitPacker b)
    {
        b.PackUInt64(a.avatar, 64);
    }

    public static void DoCUnpack(ref EquipAvatarLoadout a, BitPacker b)
    {
        a.avatar = b.UnpackUInt64(64);
    }

    /// <summary>
    /// The three card ids take 64 bits each, ordered aim, body, move.
    /// </summary>
    public static void DoCPack(ref CharacterStateCards a, BitPacker b)
    {
        b.PackUInt64(a.aimCardInUse, 64);
        b.PackUInt64(a.bodyCardInUse, 64);
        b.PackUInt64(a.moveCardInUse, 64);
    }

    public static void DoCUnpack(ref CharacterStateCards a, BitPacker b)
    {
        a.aimCardInUse = b.UnpackUInt64(64);
        a.bodyCardInUse = b.UnpackUInt64(64);
        a.moveCardInUse = b.UnpackUInt64(64);
    }

    /// <summary>
    /// weapon comes before the two card ids because of alphabetical order.
    /// </summary>
    public static void DoCPack(ref CurrentWeaponCard a, BitPacker b)
    {
        b.PackUInt64(a.weapon, 64);
        b.PackUInt64(a.weaponCardInUse, 64);
        b.PackUInt64(a.weaponStateCardInUse, 64);
    }

    public static void DoCUnpack(ref CurrentWeaponCard a, BitPacker b)
    {
        a.weapon = b.UnpackUInt64(64);
        a.weaponCardInUse = b.UnpackUInt64(64);
        a.weaponStateCardInUse = b.UnpackUInt64(64);
    }

    /// <summary>
    /// The int level sits at full 32-bit width between the two 64-bit ids.
    /// </summary>
    public static void DoCPack(ref ForgeMegaCardWeapon a, BitPacker b)
    {
        b.PackUInt64(a.item, 64);
        b.PackSInt32(a.level, 32);
        b.PackUInt64(a.weapon, 64);
    }

    public static void DoCUnpack(ref ForgeMegaCardWeapon a, BitPacker b)
    {
        a.item = b.UnpackUInt64(64);
        a.level = b.UnpackSInt32(32);
        a.weapon = b.UnpackUInt64(64);
    }

    /// <summary>
    /// normalizedTime uses the triple 0, 7, 9, unlike the other floats here. The unpack side has to
    /// pass the same three numbers.
    /// </summary>
    public static void DoCPack(ref Aiming a, BitPacker b)
    {
        b.PackSingle(a.normalizedTime, 0, 7, 9);
    }

    public static void DoCUnpack(ref Aiming a, BitPacker b)
    {
        a.normalizedTime = b.UnpackSingle(0, 7, 9);
    }

    /// <summary>
    /// endurance uses the common triple, as SniperSway's endurance-related value does.
    /// </summary>
    public static void DoCPack(ref Endurance a, BitPacker b)
    {
        b.PackSingle(a.endurance, 1, 8, 23);
    }

    public static void DoCUnpack(ref Endurance a, BitPacker b)
    {
        a.endurance = b.UnpackSingle(1, 8, 23);
    }
}
