// ILGeneratedPacker
using Common;
using Common.Game;
using Common.Game.Physics;

public static partial class ILGenerated
{
    /// <summary>
    /// Converts game components to and from a BitPacker bit stream: physics bodies and shapes,
    /// character and mannequin descriptions, health and damage records, zombie spawning, weapons
    /// and cards. Each struct type has an overloaded DoCPack/DoCUnpack pair, chosen by the type of
    /// the ref parameter. Fields appear in alphabetical order by name, and each pair writes and
    /// reads the same fields in the same order with the same width arguments. The stream carries no
    /// field tags, so a reader stays aligned only if both sides agree exactly. Booleans go as
    /// one-bit bytes, enums as narrow unsigned fields cast back on read, and identifier-like fields
    /// as full 64-bit unsigned values.
    /// </summary>
    public static void DoCUnpack( ref CharacterController a, BitPacker b )
    {
        // Each bool comes back from a one-bit byte, and any nonzero value becomes true. The
        // eighteen reads that follow must match the writer's order and widths exactly, or every
        // later field is misread.
        a.canStand                = b.UnpackByte( 1 ) != 0;
        // Floats in this struct all use the triple (1, 8, 23), so the writer must pass that same
        // triple for each of them.
        a.fallSpeed               = b.UnpackSingle( 1, 8, 23 );
        a.fixedSpeed              = b.UnpackByte( 1 ) != 0;
        a.freeze                  = b.UnpackByte( 1 ) != 0;
        a.isOnGround              = b.UnpackByte( 1 ) != 0;
        a.jump                    = b.UnpackByte( 1 ) != 0;
        a.landingFrictionMutiplier = b.UnpackSingle( 1, 8, 23 );
        // Quaternions and vectors take the same triple as the plain floats.
        a.lookRotation            = b.UnpackQuaternion( 1, 8, 23 );
        a.maxAirSpeed             = b.UnpackSingle( 1, 8, 23 );
        a.position                = b.UnpackVector3( 1, 8, 23 );
        a.shockSpeedDamping       = b.UnpackSingle( 1, 8, 23 );
        a.speedLimitBackward      = b.UnpackSingle( 1, 8, 23 );
        a.speedLimitForward       = b.UnpackSingle( 1, 8, 23 );
        a.speedLimitSide          = b.UnpackSingle( 1, 8, 23 );
        a.stepOffset              = b.UnpackSingle( 1, 8, 23 );
        a.stopSpeed               = b.UnpackSingle( 1, 8, 23 );
        a.velocity                = b.UnpackVector3( 1, 8, 23 );
        // wishDirection is a Vector2, so it takes two components where position and velocity take
        // three.
        a.wishDirection           = b.UnpackVector2( 1, 8, 23 );
    }

    /// <summary>
    /// SphereController has no packed fields: this method and its matching unpack leave the stream
    /// untouched. It can sit between other components without shifting their bits.
    /// </summary>
    public static void DoCPack( ref SphereController a, BitPacker b )
    {
    }

    public static void DoCUnpack( ref SphereController a, BitPacker b )
    {
    }

    /// <summary>
    /// Packs the three damping and mass floats, then shape as a full 64-bit value, so no bits of
    /// that value are dropped.
    /// </summary>
    public static void DoCPack( ref RigidBody a, BitPacker b )
    {
        b.PackSingle( a.angularDamping, 1, 8, 23 );
        b.PackSingle( a.linearDamping, 1, 8, 23 );
        b.PackSingle( a.mass, 1, 8, 23 );
        b.PackUInt64( a.shape, 64 );
    }

    public static void DoCUnpack( ref RigidBody a, BitPacker b )
    {
        a.angularDamping = b.UnpackSingle( 1, 8, 23 );
        a.linearDamping  = b.UnpackSingle( 1, 8, 23 );
        a.mass           = b.UnpackSingle( 1, 8, 23 );
        a.shape          = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// Material carries only three floats, packed in the same alphabetical order DoCUnpack reads
    /// them.
    /// </summary>
    public static void DoCPack( ref Material a, BitPacker b )
    {
        b.PackSingle( a.bounciness, 1, 8, 23 );
        b.PackSingle( a.dynamicFriction, 1, 8, 23 );
        b.PackSingle( a.staticFriction, 1, 8, 23 );
    }

    public static void DoCUnpack( ref Material a, BitPacker b )
    {
        a.bounciness      = b.UnpackSingle( 1, 8, 23 );
        a.dynamicFriction = b.UnpackSingle( 1, 8, 23 );
        a.staticFriction  = b.UnpackSingle( 1, 8, 23 );
    }

    /// <summary>
    /// Shape packs just its 64-bit material value. The per-shape pairs below handle only the fields
    /// of their own struct.
    /// </summary>
    public static void DoCPack( ref Shape a, BitPacker b )
    {
        b.PackUInt64( a.material, 64 );
    }

    public static void DoCUnpack( ref Shape a, BitPacker b )
    {
        a.material = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// A sphere shape needs one float, the radius.
    /// </summary>
    public static void DoCPack( ref SphereShape a, BitPacker b )
    {
        b.PackSingle( a.radius, 1, 8, 23 );
    }

    public static void DoCUnpack( ref SphereShape a, BitPacker b )
    {
        a.radius = b.UnpackSingle( 1, 8, 23 );
    }

    /// <summary>
    /// halfHeight goes before radius because of the alphabetical field order, and DoCUnpack reads
    /// them in that order.
    /// </summary>
    public static void DoCPack( ref CapsuleShape a, BitPacker b )
    {
        b.PackSingle( a.halfHeight, 1, 8, 23 );
        b.PackSingle( a.radius, 1, 8, 23 );
    }

    public static void DoCUnpack( ref CapsuleShape a, BitPacker b )
    {
        a.halfHeight = b.UnpackSingle( 1, 8, 23 );
        a.radius     = b.UnpackSingle( 1, 8, 23 );
    }

    /// <summary>
    /// hx, hy and hz are packed one after another as three separate floats, not as one vector.
    /// </summary>
    public static void DoCPack( ref BoxShape a, BitPacker b )
    {
        b.PackSingle( a.hx, 1, 8, 23 );
        b.PackSingle( a.hy, 1, 8, 23 );
        b.PackSingle( a.hz, 1, 8, 23 );
    }

    public static void DoCUnpack( ref BoxShape a, BitPacker b )
    {
        a.hx = b.UnpackSingle( 1, 8, 23 );
        a.hy = b.UnpackSingle( 1, 8, 23 );
        a.hz = b.UnpackSingle( 1, 8, 23 );
    }

    /// <summary>
    /// Ten floats plus one 64-bit material value. The material value sits between jumpHeight and
    /// radius because of the alphabetical order, so reads must follow the same sequence.
    /// </summary>
    public static void DoCPack( ref CharacterControllerDesc a, BitPacker b )
    {
        b.PackSingle( a.acceleration, 1, 8, 23 );
        b.PackSingle( a.crouchHeight, 1, 8, 23 );
        b.PackSingle( a.friction, 1, 8, 23 );
        b.PackSingle( a.gravity, 1, 8, 23 );
        b.PackSingle( a.jumpHeight, 1, 8, 23 );
        b.PackUInt64( a.material, 64 );
        b.PackSingle( a.radius, 1, 8, 23 );
        b.PackSingle( a.slopeFriction, 1, 8, 23 );
        b.PackSingle( a.standHeight, 1, 8, 23 );
        b.PackSingle( a.stepSize, 1, 8, 23 );
        b.PackSingle( a.stopSpeed, 1, 8, 23 );
    }

    public static void DoCUnpack( ref CharacterControllerDesc a, BitPacker b )
    {
        a.acceleration = b.UnpackSingle( 1, 8, 23 );
        a.crouchHeight = b.UnpackSingle( 1, 8, 23 );
        a.friction     = b.UnpackSingle( 1, 8, 23 );
        a.gravity      = b.UnpackSingle( 1, 8, 23 );
        a.jumpHeight   = b.UnpackSingle( 1, 8, 23 );
        a.material     = b.UnpackUInt64( 64 );
        a.radius       = b.UnpackSingle( 1, 8, 23 );
        a.slopeFriction = b.UnpackSingle( 1, 8, 23 );
        a.standHeight  = b.UnpackSingle( 1, 8, 23 );
        a.stepSize     = b.UnpackSingle( 1, 8, 23 );
        a.stopSpeed    = b.UnpackSingle( 1, 8, 23 );
    }

    /// <summary>
    /// The string and its limit argument 512 must match the 512 passed to UnpackString.
    /// </summary>
    public static void DoCPack( ref Label a, BitPacker b )
    {
        b.PackString( a.text, 512 );
    }

    public static void DoCUnpack( ref Label a, BitPacker b )
    {
        a.text = b.UnpackString( 512 );
    }

    public static void DoCPack( ref MannequinDesc a, BitPacker b )
    {
        b.PackVector3( a.position, 1, 8, 23 );
        b.PackQuaternion( a.rotation, 1, 8, 23 );
        b.PackVector3( a.size, 1, 8, 23 );
        // The enum is cast to uint and packed in 2 bits, leaving room for four values, 0 through
        // 3.
        b.PackUInt32( (uint)a.type, 2 );
    }

    public static void DoCUnpack( ref MannequinDesc a, BitPacker b )
    {
        a.position = b.UnpackVector3( 1, 8, 23 );
        a.rotation = b.UnpackQuaternion( 1, 8, 23 );
        a.size     = b.UnpackVector3( 1, 8, 23 );
        // The 2-bit value is cast straight back to MannequinType without any check against the
        // enum's defined members.
        a.type     = (MannequinType)b.UnpackUInt32( 2 );
    }

    public static void DoCPack( ref HitBoxDesc a, BitPacker b )
    {
        // hitBoxType gets 3 bits, room for eight values from 0 to 7. Damage packs its hitBoxType
        // with the same width.
        b.PackUInt32( (uint)a.hitBoxType, 3 );
        b.PackUInt64( a.mannequinDesc, 64 );
        b.PackVector3( a.position, 1, 8, 23 );
        b.PackQuaternion( a.rotation, 1, 8, 23 );
        b.PackVector3( a.size, 1, 8, 23 );
    }

    public static void DoCUnpack( ref HitBoxDesc a, BitPacker b )
    {
        a.hitBoxType   = (HitBoxType)b.UnpackUInt32( 3 );
        a.mannequinDesc = b.UnpackUInt64( 64 );
        a.position      = b.UnpackVector3( 1, 8, 23 );
        a.rotation      = b.UnpackQuaternion( 1, 8, 23 );
        a.size          = b.UnpackVector3( 1, 8, 23 );
    }

    public static void DoCPack( ref Team a, BitPacker b )
    {
        // mask uses all 32 bits, so every bit of the int is kept.
        b.PackSInt32( a.mask, 32 );
    }

    public static void DoCUnpack( ref Team a, BitPacker b )
    {
        a.mask = b.UnpackSInt32( 32 );
    }

    public static void DoCPack( ref Health a, BitPacker b )
    {
        // The four health and armour amounts use 11 bits each and lastDamageTime uses 24.
        // DoCUnpack must pass the same 11 and 24; how the sign fits in these narrow fields is up
        // to BitPacker.
        b.PackSInt32( a.ap, 11 );
        b.PackSInt32( a.hp, 11 );
        b.PackSInt32( a.lastDamageTime, 24 );
        b.PackSInt32( a.maxAp, 11 );
        b.PackSInt32( a.maxHp, 11 );
    }

    public static void DoCUnpack( ref Health a, BitPacker b )
    {
        a.ap             = b.UnpackSInt32( 11 );
        a.hp             = b.UnpackSInt32( 11 );
        a.lastDamageTime = b.UnpackSInt32( 24 );
        a.maxAp          = b.UnpackSInt32( 11 );
        a.maxHp          = b.UnpackSInt32( 11 );
    }

    public static void DoCPack( ref Flinch a, BitPacker b )
    {
        // damage and direction use the triple (1, 4, 6) rather than (1, 8, 23), and the unpack
        // side repeats that exact triple.
        b.PackSingle( a.damage, 1, 4, 6 );
        b.PackVector3( a.direction, 1, 4, 6 );
        b.PackSInt32( a.time, 24 );
        b.PackUInt64( a.victim, 64 );
    }

    public static void DoCUnpack( ref Flinch a, BitPacker b )
    {
        a.damage    = b.UnpackSingle( 1, 4, 6 );
        a.direction = b.UnpackVector3( 1, 4, 6 );
        a.time      = b.UnpackSInt32( 24 );
        a.victim    = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// The amounts absoluteDamage, healthAmount and healthPercent keep all 32 bits. The two enums
    /// take 2 bits for dmgMode (four values) and 3 bits for dmgType (eight values).
    /// </summary>
    public static void DoCPack( ref Damage a, BitPacker b )
    {
        b.PackSInt32( a.absoluteDamage, 32 );
        b.PackSingle( a.armourPenetration, 1, 8, 23 );
        // attacker, attackerAvatar, attackerClient, itemId, victim, victimAvatar and weapon are
        // each full 64-bit values, seven in all.
        b.PackUInt64( a.attacker, 64 );
        b.PackUInt64( a.attackerAvatar, 64 );
        b.PackUInt64( a.attackerClient, 64 );
        b.PackUInt32( (uint)a.dmgMode, 2 );
        b.PackUInt32( (uint)a.dmgType, 3 );
        b.PackSInt32( a.healthAmount, 32 );
        b.PackSInt32( a.healthPercent, 32 );
        b.PackUInt32( (uint)a.hitBoxType, 3 );
        b.PackUInt64( a.itemId, 64 );
        b.PackSingle( a.relativeDamage, 1, 8, 23 );
        b.PackUInt64( a.victim, 64 );
        b.PackUInt64( a.victimAvatar, 64 );
        b.PackUInt64( a.weapon, 64 );
    }

    public static void DoCUnpack( ref Damage a, BitPacker b )
    {
        a.absoluteDamage   = b.UnpackSInt32( 32 );
        a.armourPenetration = b.UnpackSingle( 1, 8, 23 );
        a.attacker          = b.UnpackUInt64( 64 );
        a.attackerAvatar    = b.UnpackUInt64( 64 );
        a.attackerClient    = b.UnpackUInt64( 64 );
        // Both enum reads cast the raw unsigned value back without checking it against the defined
        // members.
        a.dmgMode           = (Damage.DamageMode)b.UnpackUInt32( 2 );
        a.dmgType           = (Damage.DamageType)b.UnpackUInt32( 3 );
        a.healthAmount      = b.UnpackSInt32( 32 );
        a.healthPercent     = b.UnpackSInt32( 32 );
        a.hitBoxType        = (HitBoxType)b.UnpackUInt32( 3 );
        a.itemId            = b.UnpackUInt64( 64 );
        a.relativeDamage    = b.UnpackSingle( 1, 8, 23 );
        a.victim            = b.UnpackUInt64( 64 );
        a.victimAvatar      = b.UnpackUInt64( 64 );
        a.weapon            = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// damagePosition uses the triple (1, 5, 10), which differs from both the (1, 8, 23) and (1, 4,
    /// 6) triples in this class.
    /// </summary>
    public static void DoCPack( ref DamageMarker a, BitPacker b )
    {
        b.PackUInt64( a.avatar, 64 );
        b.PackSInt32( a.createdTime, 24 );
        b.PackVector3( a.damagePosition, 1, 5, 10 );
    }

    public static void DoCUnpack( ref DamageMarker a, BitPacker b )
    {
        a.avatar         = b.UnpackUInt64( 64 );
        a.createdTime    = b.UnpackSInt32( 24 );
        a.damagePosition = b.UnpackVector3( 1, 5, 10 );
    }

    /// <summary>
    /// createdTime takes 24 bits here, as it does in DamageMarker.
    /// </summary>
    public static void DoCPack( ref HitIndicator a, BitPacker b )
    {
        b.PackSInt32( a.createdTime, 24 );
        b.PackUInt64( a.shooter, 64 );
    }

    public static void DoCUnpack( ref HitIndicator a, BitPacker b )
    {
        a.createdTime = b.UnpackSInt32( 24 );
        a.shooter     = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// amount takes the (1, 4, 6) triple, as Flinch's damage does. endTime is written before
    /// startTime because of the alphabetical order.
    /// </summary>
    public static void DoCPack( ref DamageShock a, BitPacker b )
    {
        b.PackSingle( a.amount, 1, 4, 6 );
        b.PackUInt64( a.avatar, 64 );
        b.PackSInt32( a.endTime, 24 );
        b.PackSInt32( a.startTime, 24 );
    }

    public static void DoCUnpack( ref DamageShock a, BitPacker b )
    {
        a.amount    = b.UnpackSingle( 1, 4, 6 );
        a.avatar    = b.UnpackUInt64( 64 );
        a.endTime   = b.UnpackSInt32( 24 );
        a.startTime = b.UnpackSInt32( 24 );
    }

    /// <summary>
    /// Only the avatar identifier is sent, as one 64-bit value.
    /// </summary>
    public static void DoCPack( ref RespawnAvatar a, BitPacker b )
    {
        b.PackUInt64( a.avatarID, 64 );
    }

    public static void DoCUnpack( ref RespawnAvatar a, BitPacker b )
    {
        a.avatarID = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// Two 24-bit time values, afterTime first, matched by the same two reads in DoCUnpack.
    /// </summary>
    public static void DoCPack( ref AllowRespawn a, BitPacker b )
    {
        b.PackSInt32( a.afterTime, 24 );
        b.PackSInt32( a.autoRespawnTime, 24 );
    }

    public static void DoCUnpack( ref AllowRespawn a, BitPacker b )
    {
        a.afterTime       = b.UnpackSInt32( 24 );
        a.autoRespawnTime = b.UnpackSInt32( 24 );
    }

    /// <summary>
    /// spawnTime here is a 24-bit int, while ZombieDesc.spawnTime below is a float.
    /// </summary>
    public static void DoCPack( ref ZombieComanderState a, BitPacker b )
    {
        b.PackSInt32( a.spawnTime, 24 );
    }

    public static void DoCUnpack( ref ZombieComanderState a, BitPacker b )
    {
        a.spawnTime = b.UnpackSInt32( 24 );
    }

    /// <summary>
    /// Both settings keep all 32 bits of their ints.
    /// </summary>
    public static void DoCPack( ref ZombieCommanderDesc a, BitPacker b )
    {
        b.PackSInt32( a.maxZombieAmount, 32 );
        b.PackSInt32( a.minSpawTimeout, 32 );
    }

    public static void DoCUnpack( ref ZombieCommanderDesc a, BitPacker b )
    {
        a.maxZombieAmount = b.UnpackSInt32( 32 );
        a.minSpawTimeout  = b.UnpackSInt32( 32 );
    }

    /// <summary>
    /// spawnType gets 1 bit (two values, 0 and 1), and state gets 4 bits (sixteen values, 0 to 15).
    /// </summary>
    public static void DoCPack( ref Zombie a, BitPacker b )
    {
        b.PackUInt64( a.desc, 64 );
        b.PackUInt32( (uint)a.spawnType, 1 );
        b.PackUInt32( (uint)a.state, 4 );
        b.PackSInt32( a.time, 24 );
    }

    public static void DoCUnpack( ref Zombie a, BitPacker b )
    {
        a.desc      = b.UnpackUInt64( 64 );
        // Both enum reads must use the same widths as the writer: 1 for spawnType and 4 for state.
        a.spawnType = (ZombieSpawnPoint.SpawnType)b.UnpackUInt32( 1 );
        a.state     = (Zombie.State)b.UnpackUInt32( 4 );
        a.time      = b.UnpackSInt32( 24 );
    }

    /// <summary>
    /// Four 64-bit values and two vectors, with spawnType last at 1 bit, the same width Zombie
    /// uses.
    /// </summary>
    public static void DoCPack( ref SpawnZombie a, BitPacker b )
    {
        b.PackUInt64( a.desc, 64 );
        b.PackVector3( a.direction, 1, 8, 23 );
        b.PackUInt64( a.locatorDesc, 64 );
        b.PackUInt64( a.movDesc, 64 );
        b.PackVector3( a.position, 1, 8, 23 );
        b.PackUInt64( a.qteDesc, 64 );
        b.PackUInt32( (uint)a.spawnType, 1 );
    }

    public static void DoCUnpack( ref SpawnZombie a, BitPacker b )
    {
        a.desc        = b.UnpackUInt64( 64 );
        a.direction   = b.UnpackVector3( 1, 8, 23 );
        a.locatorDesc = b.UnpackUInt64( 64 );
        a.movDesc     = b.UnpackUInt64( 64 );
        a.position    = b.UnpackVector3( 1, 8, 23 );
        a.qteDesc     = b.UnpackUInt64( 64 );
        a.spawnType   = (ZombieSpawnPoint.SpawnType)b.UnpackUInt32( 1 );
    }

    /// <summary>
    /// maxHp here keeps all 32 bits, unlike the 11 bits used for Health.maxHp. Every other field is
    /// a float.
    /// </summary>
    public static void DoCPack( ref ZombieDesc a, BitPacker b )
    {
        b.PackSingle( a.chargeSpeed, 1, 8, 23 );
        b.PackSingle( a.eatTime, 1, 8, 23 );
        b.PackSingle( a.height, 1, 8, 23 );
        b.PackSingle( a.idleTime, 1, 8, 23 );
        b.PackSingle( a.maxFollowPath, 1, 8, 23 );
        b.PackSInt32( a.maxHp, 32 );
        b.PackSingle( a.spawnTime, 1, 8, 23 );
        b.PackSingle( a.walkSpeed, 1, 8, 23 );
        b.PackSingle( a.waypointRadius, 1, 8, 23 );
    }

    public static void DoCUnpack( ref ZombieDesc a, BitPacker b )
    {
        a.chargeSpeed    = b.UnpackSingle( 1, 8, 23 );
        a.eatTime        = b.UnpackSingle( 1, 8, 23 );
        a.height         = b.UnpackSingle( 1, 8, 23 );
        a.idleTime       = b.UnpackSingle( 1, 8, 23 );
        a.maxFollowPath  = b.UnpackSingle( 1, 8, 23 );
        a.maxHp          = b.UnpackSInt32( 32 );
        a.spawnTime      = b.UnpackSingle( 1, 8, 23 );
        a.walkSpeed      = b.UnpackSingle( 1, 8, 23 );
        a.waypointRadius = b.UnpackSingle( 1, 8, 23 );
    }

    /// <summary>
    /// GameTime carries one 24-bit int, the same width used by the other time fields in this class.
    /// </summary>
    public static void DoCPack( ref GameTime a, BitPacker b )
    {
        b.PackSInt32( a.time, 24 );
    }

    public static void DoCUnpack( ref GameTime a, BitPacker b )
    {
        a.time = b.UnpackSInt32( 24 );
    }

    public static void DoCPack( ref Common.Game.Weapon a, BitPacker b )
    {
        // The bool becomes a single bit, 1 for true and 0 for false, and DoCUnpack turns any
        // nonzero value back into true.
        b.PackByte( (byte)( a.isBurst ? 1 : 0 ), 1 );
        b.PackSingle( a.nextShotMoment, 1, 8, 23 );
        // nextShotNumberInFireBurst takes 7 bits, room for 0 to 127. nextShotMoment is a float and
        // timeOfNextBurst a 24-bit int.
        b.PackUInt32( a.nextShotNumberInFireBurst, 7 );
        b.PackUInt64( a.owner, 64 );
        b.PackSInt32( a.timeOfNextBurst, 24 );
    }

    public static void DoCUnpack( ref Common.Game.Weapon a, BitPacker b )
    {
        a.isBurst                 = b.UnpackByte( 1 ) != 0;
        a.nextShotMoment          = b.UnpackSingle( 1, 8, 23 );
        a.nextShotNumberInFireBurst = b.UnpackUInt32( 7 );
        a.owner                   = b.UnpackUInt64( 64 );
        a.timeOfNextBurst         = b.UnpackSInt32( 24 );
    }

    /// <summary>
    /// The previous trigger state is written before the current one, and DoCUnpack reads them in
    /// the same order.
    /// </summary>
    public static void DoCPack( ref WeaponTrigger a, BitPacker b )
    {
        b.PackByte( (byte)( a.prevTriggerState ? 1 : 0 ), 1 );
        b.PackByte( (byte)( a.triggerState ? 1 : 0 ), 1 );
    }

    public static void DoCUnpack( ref WeaponTrigger a, BitPacker b )
    {
        a.prevTriggerState = b.UnpackByte( 1 ) != 0;
        a.triggerState     = b.UnpackByte( 1 ) != 0;
    }

    /// <summary>
    /// Three Vector3 fields, one float and one 24-bit int, in alphabetical order. The prev fields
    /// come last.
    /// </summary>
    public static void DoCPack( ref BarrelDirection a, BitPacker b )
    {
        b.PackVector3( a.gunDirection, 1, 8, 23 );
        b.PackSingle( a.gunHeight, 1, 8, 23 );
        b.PackVector3( a.gunPosition, 1, 8, 23 );
        b.PackSInt32( a.observeTime, 24 );
        b.PackVector3( a.prevGunDirection, 1, 8, 23 );
        b.PackVector3( a.prevGunPosition, 1, 8, 23 );
    }

    public static void DoCUnpack( ref BarrelDirection a, BitPacker b )
    {
        a.gunDirection     = b.UnpackVector3( 1, 8, 23 );
        a.gunHeight        = b.UnpackSingle( 1, 8, 23 );
        a.gunPosition      = b.UnpackVector3( 1, 8, 23 );
        a.observeTime      = b.UnpackSInt32( 24 );
        a.prevGunDirection = b.UnpackVector3( 1, 8, 23 );
        a.prevGunPosition  = b.UnpackVector3( 1, 8, 23 );
    }

    /// <summary>
    /// mod comes before weapon. Both are full 64-bit values.
    /// </summary>
    public static void DoCPack( ref WeaponMod a, BitPacker b )
    {
        b.PackUInt64( a.mod, 64 );
        b.PackUInt64( a.weapon, 64 );
    }

    public static void DoCUnpack( ref WeaponMod a, BitPacker b )
    {
        a.mod    = b.UnpackUInt64( 64 );
        a.weapon = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// Each ammo count takes 10 bits, room for 0 to 1023.
    /// </summary>
    public static void DoCPack( ref WeaponAmmo a, BitPacker b )
    {
        b.PackUInt32( a.ammoInClip, 10 );
        b.PackUInt32( a.ammoInInventory, 10 );
    }

    public static void DoCUnpack( ref WeaponAmmo a, BitPacker b )
    {
        a.ammoInClip      = b.UnpackUInt32( 10 );
        a.ammoInInventory = b.UnpackUInt32( 10 );
    }

    /// <summary>
    /// The name string is packed with limit argument 256, half the 512 that Label uses, and
    /// DoCUnpack passes 256 too.
    /// </summary>
    public static void DoCPack( ref Card a, BitPacker b )
    {
        b.PackString( a.name, 256 );
    }

    public static void DoCUnpack( ref Card a, BitPacker b )
    {
        a.name = b.UnpackString( 256 );
    }

    /// <summary>
    /// charSheetParamName goes as a 64-bit number rather than a string, between the card value and
    /// the float value.
    /// </summary>
    public static void DoCPack( ref ModifierValue a, BitPacker b )
    {
        b.PackUInt64( a.card, 64 );
        b.PackUInt64( a.charSheetParamName, 64 );
        b.PackSingle( a.value, 1, 8, 23 );
    }

    public static void DoCUnpack( ref ModifierValue a, BitPacker b )
    {
        a.card               = b.UnpackUInt64( 64 );
        a.charSheetParamName = b.UnpackUInt64( 64 );
        a.value              = b.UnpackSingle( 1, 8, 23 );
    }

    public static void DoCPack( ref MegaCardPiece a, BitPacker b )
    {
        b.PackUInt64( a.megaCard, 64 );
        b.PackUInt64( a.pieceCard, 64 );
    }

    public static void DoCUnpack( ref MegaCardPiece a, BitPacker b )
    {
        a.megaCard  = b.UnpackUInt64( 64 );
        a.pieceCard = b.UnpackUInt64( 64 );
    }

    /// <summary>
    /// The move state takes 2 bits (four values). The body and aim states below take 1 bit each
    /// (two values).
    /// </summary>
    public static void DoCPack( ref CardMoveState a, BitPacker b )
    {
        b.PackUInt32( (uint)a.state, 2 );
    }

    public static void DoCUnpack( ref CardMoveState a, BitPacker b )
    {
        // The read is cast to CharacterState.Move without any range check.
        a.state = (CharacterState.Move)b.UnpackUInt32( 2 );
    }

    public static void DoCPack( ref CardBodyState a, BitPacker b )
    {
        b.PackUInt32( (uint)a.state, 1 );
    }

    public static void DoCUnpack( ref CardBodyState a, BitPacker b )
    {
        a.state = (CharacterState.Body)b.UnpackUInt32( 1 );
    }

    public static void DoCPack( ref CardAimState a, BitPacker b )
    {
        b.PackUInt32( (uint)a.state, 1 );
    }

    public static void DoCUnpack( ref CardAimState a, BitPacker b )
    {
        a.state = (CharacterState.Aim)b.UnpackUInt32( 1 );
    }

    /// <summary>
    /// level keeps all 32 bits, followed by the 64-bit weapon value.
    /// </summary>
    public static void DoCPack( ref CardWeaponLevel a, BitPacker b )
    {
        b.PackSInt32( a.level, 32 );
        b.PackUInt64( a.weapon, 64 );
    }

    public static void DoCUnpack( ref CardWeaponLevel a, BitPacker b )
    {
        a.level  = b.UnpackSInt32( 32 );
        a.weapon = b.UnpackUInt64( 64 );
    }
}
