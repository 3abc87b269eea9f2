/*
 * Declares the game state as one table set: each public field is either an ES.Table holding one
 * component type or an ES.EIDRange whose bounds come from an ES.Range attribute on that field. The
 * four ranges divide the ulong space. mapEntity stays within 32-bit values, gameEntity starts just
 * above them, and attackEntity and killedEnemyEntity span both. Fields are listed in alphabetical
 * order of name. [DontPack] is set field by field, so a new table needs its own decision on that
 * attribute.
 */
namespace Common.Game
{
    /// <summary>
    /// The class passes itself as the type argument of ES.TableSet, so the base is specialised for
    /// exactly this set of fields; InputActionTables, MatchStateTables and the other sets each get
    /// their own specialisation.
    /// </summary>
    public class GameStateTables : ES.TableSet<GameStateTables>
    {
        public ES.Table<Aiming> aiming;
        public ES.Table<AllowRespawn> allowRespawn;
        /// <summary>
        /// This [DontPack] applies only to attack; it does not carry over to attackEntity below,
        /// which has an ES.Range attribute instead.
        /// </summary>
        [DontPack]
        public ES.Table<Attack> attack;
        /// <summary>
        /// Bounds 1 to ulong.MaxValue leave out only 0; killedEnemyEntity declares the same bounds,
        /// so both ranges have equal limits and overlap mapEntity and gameEntity alike.
        /// </summary>
        [ES.Range(1ul, ulong.MaxValue)]
        public ES.EIDRange attackEntity;
        public ES.Table<Avatar> avatar;
        public ES.Table<AvatarLoadout> avatarLoadout;
        [DontPack]
        public ES.Table<BarrelDirection> barrelDirection;
        public ES.Table<Beacon> beacon;
        public ES.Table<BeaconBag> beaconBag;
        [DontPack]
        public ES.Table<Body> body;
        public ES.Table<BodyVelocity> bodyVelocity;
        public ES.Table<CardToUse> cardsToUse;
        public ES.Table<ChangingWeapon> changingWeapon;
        public ES.Table<Character> character;
        public ES.Table<CharacterController> characterController;
        public ES.Table<CharacterControllerDesc> characterControllerDesc;
        public ES.Table<CharacterSheet> characterSheet;
        [DontPack]
        public ES.Table<Common.CharacterSheetParams> characterSheetParams;
        public ES.Table<Common.CharacterState> characterState;
        public ES.Table<CharacterStateCards> characterStateCards;
        public ES.Table<Client> client;
        [DontPack]
        public ES.Table<CommonKillCount> commonKillCount;
        public ES.Table<ConnectionRating> connectionRating;
        [DontPack]
        public ES.Table<Consume> consume;
        public ES.Table<Corpse> corpse;
        [DontPack]
        public ES.Table<CreateAvatar> createAvatar;
        public ES.Table<CurrentWeapon> currentWeapon;
        public ES.Table<CurrentWeaponCard> currentWeaponCard;
        [DontPack]
        public ES.Table<Damage> damage;
        public ES.Table<DamageMarker> damageMarker;
        public ES.Table<DamageShock> damageShock;
        [DontPack]
        public ES.Table<Death> death;
        public ES.Table<DeathLog> deathLog;
        [DontPack]
        public ES.Table<DestroyAvatar> destroyAvatar;
        public ES.Table<Detected> detected;
        public ES.Table<Drop> drop;
        public ES.Table<Endurance> endurance;
        [DontPack]
        public ES.Table<EquipAvatarLoadout> equipAvatarLoadout;
        public ES.Table<EquippedItem> equippedItem;
        public ES.Table<EquippedPossesion> equippedPossession;
        [DontPack]
        public ES.Table<Explosion> explosion;
        public ES.Table<ExplosionEffect> explosionEffect;
        public ES.Table<Flinch> flinch;
        [DontPack]
        public ES.Table<ForgeMegaCardWeapon> forgeMegaCardWeapon;
        /// <summary>
        /// 0x100000000 is 4294967296, one more than mapEntity's upper bound 0xFFFFFFFF
        /// (4294967295), so an ID inside gameEntity can never also lie inside mapEntity.
        /// </summary>
        [ES.Range(0x100000000ul, ulong.MaxValue)]
        public ES.EIDRange gameEntity;
        [DontPack]
        public ES.Table<GameTime> gameTime;
        public ES.Table<Grenade> grenade;
        public ES.Table<GrenadeBag> grenadeBag;
        public ES.Table<GrenadeState> grenadeState;
        [DontPack]
        public ES.Table<GunKickState> gunKickState;
        public ES.Table<Hands> hands;
        public ES.Table<Health> health;
        public ES.Table<HitIndicator> hitIndicator;
        public ES.Table<JumpCooldown> jumpCooldown;
        public ES.Table<Kick> kick;
        public ES.Table<KickMessage> kickMessage;
        [DontPack]
        public ES.Table<KilledEnemy> killedEnemy;
        [ES.Range(1ul, ulong.MaxValue)]
        public ES.EIDRange killedEnemyEntity;
        public ES.Table<KnifeState> knifeState;
        [DontPack]
        public ES.Table<LastHeadShotTime> lastHeadShotTime;
        [DontPack]
        public ES.Table<LastKiller> lastKiller;
        [DontPack]
        public ES.Table<Locator> locator;
        [DontPack]
        public ES.Table<LocatorDesc> locatorDesc;
        public ES.Table<Look> look;
        public ES.Table<Mannequin> mannequin;
        /// <summary>
        /// The upper bound 0xFFFFFFFF is the largest 32-bit unsigned value, so every mapEntity ID
        /// fits in a uint even though the bounds are written as ulong.
        /// </summary>
        [ES.Range(1ul, 0xFFFFFFFFul)]
        public ES.EIDRange mapEntity;
        public ES.Table<Marker> marker;
        public ES.Table<Mine> mine;
        public ES.Table<MineBag> mineBag;
        [DontPack]
        public ES.Table<MovementController> movementController;
        [DontPack]
        public ES.Table<MovementControllerDesc> movementControllerDesc;
        [DontPack]
        public ES.Table<PossessionDeterioration> possessionDeterioration;
        [DontPack]
        public ES.Table<Qte> qte;
        [DontPack]
        public ES.Table<QteDesc> qteDesc;
        public ES.Table<QteFight> qteFight;
        [DontPack]
        public ES.Table<QteFightAvailability> qteFightAvailability;
        public ES.Table<QteResult> qteResult;
        [DontPack]
        public ES.Table<QueryVisible> queryVisible;
        [DontPack]
        public ES.Table<Regeneration> regeneration;
        public ES.Table<Reloading> reloading;
        [DontPack]
        public ES.Table<RespawnAvatar> respawnAvatar;
        [DontPack]
        public ES.Table<ResponseVisible> responseVisible;
        [DontPack]
        public ES.Table<RngState> rngState;
        public ES.Table<ShootCooldown> shootCooldown;
        [DontPack]
        public ES.Table<Shot> shot;
        public ES.Table<SniperSway> sniperSway;
        [DontPack]
        public ES.Table<SpawnPoint> spawnPoint;
        [DontPack]
        public ES.Table<SpawnZombie> spawnZombie;
        [DontPack]
        public ES.Table<SpawnZone> spawnZone;
        [DontPack]
        public ES.Table<SpreadState> spreadState;
        /// <summary>
        /// startDeferredAiming and startDeferredReloading both hold InputAction, the same component
        /// type as InputActionTables.inputAction, so these tables are told apart by field, not by
        /// type.
        /// </summary>
        public ES.Table<InputAction> startDeferredAiming;
        public ES.Table<InputAction> startDeferredReloading;
        [DontPack]
        public ES.Table<Target> target;
        public ES.Table<Transformation> transformation;
        [DontPack]
        public ES.Table<UseConsumables> useConsumables;
        [DontPack]
        public ES.Table<ViewKickState> viewKickState;
        public ES.Table<Weapon> weapon;
        public ES.Table<WeaponAmmo> weaponAmmo;
        [DontPack]
        public ES.Table<WeaponHitEffect> weaponHitEffect;
        public ES.Table<WeaponMod> weaponMod;
        public ES.Table<WeaponShotEffect> weaponShotEffect;
        public ES.Table<WeaponTrigger> weaponTrigger;
        public ES.Table<Zombie> zombie;
        [DontPack]
        public ES.Table<ZombieCommanderDesc> zombieCommanderDesc;
        [DontPack]
        public ES.Table<ZombieComanderState> zombieCommanderState;
        [DontPack]
        public ES.Table<ZombieDesc> zombieDesc;
        [DontPack]
        public ES.Table<ZombieSpawnPoint> zombieSpawnPoint;
    }
}
