/*
 * Turns weapon shot, weapon hit and explosion components from the shared game state into
 * client-side particles, animations, decals, blood and audio. The constructor builds two per-frame
 * delegates whose queries are prepared once, and FrameUpdate runs them and then steps the blood
 * droplets. Each delegate diffs a private Handles table against the matching game-state table. It
 * spawns effects for ids newly added to the state, records handles for them, and drops handles
 * whose ids have gone. Static entry points reach the live instance through GameMatch.instance, and
 * the static droplets list is shared by SprayBlood and FrameUpdate.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameClient.Pools;
using GameClient.Player;
using GameClient.Inventory;
using GameClient.Inventory.Loaders;
using GameClient.Audio;
using GameClient.Resources;


namespace GameClient.Managers.Game
{
    public partial class EffectManager : Manager
    {
        /// <summary>
        /// Bundle handed to CreateHitEffect when a tracer should be drawn. url is the absolute
        /// resource path of the first- or third-person tracer, position is the muzzle position at
        /// the moment of the hit, and avatarDescription is the shooter.
        /// </summary>
        public class TracerData
        {
            public Vector3 position;
            public string url;
            public GameClient.Player.AvatarDescription avatarDescription;
        }

        private const float GameObjectWithEffectLifeTime = 2f;

        /// <summary>
        /// Keyed by the physic-material name of a surface, the same name CreateHitEffect reads from
        /// the hit collider. Several surfaces share one resource; for example, Brick, Concrete and
        /// Sand all map to concrete_hit particles.
        /// </summary>
        private static readonly Dictionary<string, string> HitParticleEffects = new Dictionary<string, string>
        {
            {"Default", "default_hit"},
            {"Brick", "concrete_hit"},
            {"Concrete", "concrete_hit"},
            {"Wood", "wood_hit"},
            {"Metal", "metal_hit"},
            {"Glass", "glass_hit"},
            {"Sand", "concrete_hit"},
            {"Meat", "meat_hit"},
        };

        private static readonly Dictionary<string, string> HitSoundEffects = new Dictionary<string, string>
        {
            {"Default", "wood_hit"},
            {"Brick", "brick_hit"},
            {"Concrete", "concrete_hit"},
            {"Wood", "wood_hit"},
            {"Metal", "metal_hit"},
            {"Glass", "glass_hit"},
            {"Sand", "concrete_hit"},
            {"Meat", "meat_hit"},
        };

        /// <summary>
        /// Each ground material maps to two step sound variants.
        /// </summary>
        private static readonly Dictionary<string, string[]> StepSoundEffects = new Dictionary<string, string[]>
        {
            {"Gravel", new string[] {"step_gravel_1", "step_gravel_2"}},
            {"Concrete", new string[] {"step_concrete_1", "step_concrete_2"}},
            {"Metal", new string[] {"step_metal_1", "step_metal_2"}},
            {"Wood", new string[] {"step_wood_1", "step_wood_2"}},
        };

        /// <summary>
        /// Client-side mirror of the effect ids already handled. The comparer diffs these tables
        /// against the game-state tables each frame to find added and deleted ids.
        /// </summary>
        private Handles handles = new Handles();

        /// <summary>
        /// Keyed by effect name. Filled asynchronously by CreateWeaponParticlesShotEffectPool and
        /// read by CreateWeaponShotEffect, which shows no particles for a name whose pool has not
        /// arrived yet.
        /// </summary>
        private readonly Dictionary<string, WeaponParticlesShotEffectPool> weaponParticlesShotEffectPools =
            new Dictionary<string, WeaponParticlesShotEffectPool>();

        private readonly AvatarManager avatarManager;

        /// <summary>
        /// Delegates built once in the constructor; FrameUpdate calls updateManager before
        /// updateExplosions every frame.
        /// </summary>
        private readonly System.Action updateManager;
        private readonly System.Action updateExplosions;

        /* blood UX effect */
        struct Droplet
        {
            Vector3 position;
            Vector3 velocity;

            public Droplet(Vector3 position, Vector3 velocity)
            {
                this.position = position;
                this.velocity = velocity;
            }

            /// <summary>
            /// Advances one frame, applying gravity to velocity before computing the step. Returns
            /// true when the droplet would cross Default-layer geometry during this step; position
            /// is then left unchanged and the caller discards the droplet. Example with gravity
            /// (0,-9.81,0), deltaTime 0.02 and velocity (1,0,0): velocity becomes (1,-0.196,0), the
            /// step is (0.02,-0.0039,0), and the ray is cast that far.
            /// </summary>
            public bool Advance()
            {
                velocity += UnityEngine.Physics.gravity * Time.deltaTime;
                Vector3 deltaPosition = velocity * Time.deltaTime;
                float distance = deltaPosition.magnitude;
                // A zero step cannot be normalized into a ray direction, so the collision test is
                // skipped and the droplet stays where it is.
                if (distance > 0)
                {
                    var ray = new Ray(position, deltaPosition / distance);
                    RaycastHit hit;
                    if (UnityEngine.Physics.Raycast(ray, out hit, distance, 1 << (int)Layer.Default))
                        return true;
                }

                position += deltaPosition;

                return false;
            }
        }
        /// <summary>
        /// Static, so droplets live across EffectManager instances and the static SprayBlood can
        /// add to them without an instance.
        /// </summary>
        static List<Droplet> droplets = new List<Droplet>();

        /* particles UX effect */

        TracerEmitter tracerEmitter = new TracerEmitter();

        /// <summary>
        /// Stays null until the load callback in the constructor stores the prefab. Explosions seen
        /// before then get a handle and a sound but no visual.
        /// </summary>
        GameObject explosionPrefab;

        #region Constructors

        /// <summary>
        /// Looks up the AvatarManager once and keeps it for weapon lookups, then builds the
        /// per-frame delegates and starts loading the grenade explosion prefab with the cache flag.
        /// </summary>
        public EffectManager(GameMatch gameMatch, ES.QueryExecutor queryExecutor) : base(gameMatch)
        {
            this.name = "EffectManager";
            avatarManager = gameMatch.GetManager<AvatarManager>();
            updateManager = MakeProcessorUpdateManager(queryExecutor);
            updateExplosions = MakeProcessorUpdateExplosion(queryExecutor);

            // cache explosion prefab
            var path = GameClient.Resources.ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl,
                "explosion_grenade", ResourceType.General, ResourceFormat.ParticlesEffect);
            ResourceManager.LoadAssets(
                path,
                ResourceLoader.Flags.Cache,
                (s, objects) =>
                {
                    // An empty result leaves explosionPrefab null and logs a fatal message naming
                    // the path; explosions still play their sound.
                    if (objects.Length > 0)
                    {
                        explosionPrefab = objects[0] as GameObject;
                    }
                    else
                    {
                        string message = "Could not load explosion_grenade! File: \"" + s + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Common.Debug.LogTag.Misc, message);
                    }
                }
            );
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shot and hit effects are processed before explosions, and droplets are stepped last.
        /// </summary>
        public override void FrameUpdate()
        {
            updateManager();
            updateExplosions();

            // Iterates from the end and removes a landed droplet by moving the last element into
            // its slot. The moved element has already been advanced this frame, so nothing is
            // stepped twice. Example with three droplets: if index 0 lands, droplets[0] takes the
            // already advanced droplets[2], index 2 is removed and count drops to 1.
            int count = droplets.Count - 1;
            for (var i = count; i >= 0; i--)
            {
                // Droplet is a struct, so item is a copy; the advanced copy must be written back
                // or this frame's step is lost.
                var item = droplets[i];
                if (item.Advance())
                {
                    if (i < count)
                        droplets[i] = droplets[count];
                    droplets.RemoveAt(count);
                    count--;
                }
                else
                    droplets[i] = item;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Resolves the shooter's avatar and its current weapon view. A default avatar carries a
        /// weapon description directly and that one is taken. Otherwise the avatar id leads through
        /// currentWeapon to an equipped-item row and its item id, and the weapon description with
        /// the matching id is chosen, or null when none matches. Both outputs are null when the
        /// avatar is unknown.
        /// </summary>
        private void GetAvatarAndWeaponDescription(ulong id, out AvatarDescription avatarDescription,
            out WeaponDescription weaponDescription)
        {
            avatarDescription = avatarManager.GetAvatarDescription(id);
            weaponDescription = null;

            if (avatarDescription != null)
            {
                if (avatarDescription.isDefault)
                {
                    weaponDescription = avatarDescription.GetComponent<WeaponDescription>();
                }
                else
                {
                    ulong characterCurrentWeaponItemId =
                        gameMatch.gamestate.tables.currentWeapon.GetCopy(id).weapon;

                    ulong currentWeaponItemId =
                        gameMatch.gamestate.tables.equippedItem.GetCopy(characterCurrentWeaponItemId).item;

                    weaponDescription = avatarDescription.GetComponents<WeaponDescription>()
                        .FirstOrDefault(w => w.id == currentWeaponItemId);
                }
            }
        }

        #endregion

        #region Queries

        /// <summary>
        /// Prepares both queries once; the returned delegate only executes them each frame.
        /// </summary>
        private System.Action MakeProcessorUpdateExplosion(ES.QueryExecutor queryExecutor)
        {
            var queryAddExplosionEffect = new ES.Query()
                .Join<ES.CompareTables>()
                    .Components<ES.CompareComponent>(ts => ts.added)
                .Join<Common.Game.GameStateTables>()
                    .Components<Common.Game.ExplosionEffect>(ts => ts.explosionEffect)
                .Prepare(queryExecutor);

            // Joins deleted ids against Handles rather than the game state, because a deleted
            // explosion is no longer in the state but its handle still holds the GameObject to
            // destroy.
            var queryDelExplosionEffect = new ES.Query()
                .Join<ES.CompareTables>()
                    .Components<ES.CompareComponent>(ts => ts.deleted)
                .Join<Handles>()
                    .Components<ExplosionEffectHandle>(ts => ts.explosionEffect)
                .Prepare(queryExecutor);

            return delegate ()
            {
                var state = gameMatch.gamestate;

                // Afterwards comparer.tables lists ids that are in the state but not in handles as
                // added, and ids that are in handles but not in the state as deleted.
                state.comparer.Compare(handles.explosionEffect, state.tables.explosionEffect, false);

                queryAddExplosionEffect.Exec(state.comparer.tables, state.tables,
                    (ulong addedID, ref ES.CompareComponent compareComponent, ulong explosionId, ref Common.Game.ExplosionEffect explosionEffect) =>
                    {
                        GameObject explosion = null;

                        if (explosionPrefab != null)
                        {
                            explosion = GameObject.Instantiate(explosionPrefab, Geom.ToUnity(explosionEffect.position),
                                                                    Quaternion.identity) as GameObject;
                        }
                        // The handle is recorded even when no GameObject was created, so the id
                        // stops showing up as added and its later deletion finds a handle.
                        handles.explosionEffect.Add(explosionId,
                            new ExplosionEffectHandle(){ gameObject = explosion });
                        AudioManager.PlayGrenadeExplosion(Geom.ToUnity(explosionEffect.position));

                    }
                );

                // Handles are being iterated by the delete query, so removals are queued and
                // applied by Commit after the iteration ends.
                var deleter = handles.GetDeferredDeleter(handles.explosionEffect);

                queryDelExplosionEffect.Exec(state.comparer.tables, handles,
                    (ulong deletedID, ref ES.CompareComponent compareComponent, ulong explosionId, ref ExplosionEffectHandle explosionEffectHandle) =>
                    {
                        deleter.Delete(deletedID);
                        GameObject.Destroy(explosionEffectHandle.gameObject);
                    }
                );

                deleter.Commit();
            };
        }

        /// <summary>
        /// Handles only ids for shots and hits, so both delete queries read nothing but the
        /// comparer tables.
        /// </summary>
        private System.Action MakeProcessorUpdateManager(ES.QueryExecutor queryExecutor)
        {
            var queryAddShotEffect = new ES.Query()
                .Join<ES.CompareTables>()
                    .Components<ES.CompareComponent>(ts => ts.added)
                .Join<Common.Game.GameStateTables>()
                    .Components<Common.Game.WeaponShotEffect>(ts => ts.weaponShotEffect)
                .Prepare(queryExecutor);

            var queryDelShotEffect = new ES.Query()
                .Join<ES.CompareTables>()
                    .Components<ES.CompareComponent>(ts => ts.deleted)
                .Prepare(queryExecutor);

            var queryAddHitEffect = new ES.Query()
                .Join<ES.CompareTables>()
                    .Components<ES.CompareComponent>(ts => ts.added)
                .Join<Common.Game.GameStateTables>()
                    .Components<Common.Game.WeaponHitEffect>(ts => ts.weaponHitEffect)
                .Prepare(queryExecutor);

            var queryDelHitEffect = new ES.Query()
                .Join<ES.CompareTables>()
                    .Components<ES.CompareComponent>(ts => ts.deleted)
                .Prepare(queryExecutor);

            return delegate ()
            {
                // comparer.tables is shared, so shot additions and deletions must be fully
                // processed before the hit comparison below overwrites it.
                gameMatch.gamestate.comparer.Compare(handles.shotEffect,
                    gameMatch.gamestate.tables.weaponShotEffect, false);

                // Skips query execution on frames with no change.
                if (!gameMatch.gamestate.comparer.tables.added.Empty())
                {
                    queryAddShotEffect.Exec(
                        gameMatch.gamestate.comparer.tables, gameMatch.gamestate.tables,
                        (ulong addId, ref ES.CompareComponent add,
                            ulong weaponShotEffectId, ref Common.Game.WeaponShotEffect weaponShotEffect) =>
                        {
                            // On every client we get shot effect indirect: from WeaponShotEffect component
                            // which is created by server on PlayerShot event.

                            // Try to find avatar description first...
                            ulong shooter = weaponShotEffect.shooter;
                            AvatarDescription avatarDescription;
                            WeaponDescription weaponDescription;
                            GetAvatarAndWeaponDescription(shooter, out avatarDescription, out weaponDescription);

                            if (avatarDescription != null)
                            {
                                // The id is recorded only when the shooter's avatar is known.
                                // Shots from unknown avatars get no animation, particles or sound.
                                handles.shotEffect.Add(weaponShotEffectId);
                                // ... then apply fire animation on avatar model and
                                // shot effect on weapon model attached to the avatar

                                var weaponAnimationController = avatarDescription.GetComponent<Inventory.Controllers.WeaponAnimationController>();
                                if (weaponAnimationController != null)
                                {
                                    weaponAnimationController.PlayShotAnimation();
                                }

                                if (weaponDescription != null && weaponDescription.weaponLoader != null)
                                {
                                    // The last argument marks the local player's shot, so its
                                    // particles go on the CullShadows layer instead of Default.
                                    CreateWeaponShotEffect(weaponShotEffectId, weaponDescription.weaponLoader,
                                        gameMatch.localAvatarID == avatarDescription.id);
                                }
                            }
                        }
                    );
                }

                if (!gameMatch.gamestate.comparer.tables.deleted.Empty())
                {
                    queryDelShotEffect.Exec(
                        gameMatch.gamestate.comparer.tables,
                        (ulong delId, ref ES.CompareComponent del) =>
                        {
                            // Only the id is removed; particles spawned for the shot are released
                            // by their pool controller.
                            handles.shotEffect.Delete(delId);
                        }
                    );
                }

                gameMatch.gamestate.comparer.Compare(handles.hitEffect,
                    gameMatch.gamestate.tables.weaponHitEffect, false);

                if (!gameMatch.gamestate.comparer.tables.added.Empty())
                {
                    queryAddHitEffect.Exec(
                        gameMatch.gamestate.comparer.tables, gameMatch.gamestate.tables,
                        (ulong addId, ref ES.CompareComponent add,
                            ulong weaponHitEffectId, ref Common.Game.WeaponHitEffect weaponHitEffect) =>
                        {
                            // On every client we get hit effect indirect: from WeaponHitEffect component
                            // which is created by server on Damage event.

                            // Try to find avatar description first...
                            AvatarDescription avatarDescription;
                            WeaponDescription weaponDescription;
                            GetAvatarAndWeaponDescription(weaponHitEffect.shooter,
                                out avatarDescription, out weaponDescription);

                            if (avatarDescription != null)
                            {
                                // ... then apply EffectManager methods for all visual and audio effects

                                bool isLocalAvatar = gameMatch.localAvatarID == avatarDescription.id;

                                TracerData tracerData = null;
                                // A tracer is allowed once nextTracerTick has been reached. It is
                                // also allowed for every further hit in the same tick as one
                                // already granted, because tick is stamped with the current time.
                                // nextTracerTick is not changed here. Example: with nextTracerTick
                                // 105 and Time 103, a hit passes only if tick is already 103.
                                if (avatarDescription.nextTracerTick <= gameMatch.gamestate.Time || avatarDescription.tick == gameMatch.gamestate.Time)
                                {
                                    avatarDescription.tick = gameMatch.gamestate.Time;
                                    if (weaponDescription != null && 
                                        weaponDescription.weaponLoader != null &&
                                        weaponDescription.weaponLoader.WeaponShotEffectTransform != null)
                                    {
                                        // The local player gets the first-person tracer resource,
                                        // loaded as a Weapon resource type. Others get the
                                        // third-person one, loaded as WeaponLight.
                                        string url = isLocalAvatar
                                            ? weaponDescription.weaponLoader.Description.firstPersonTracer.resourceName
                                            : weaponDescription.weaponLoader.Description.thirdPersonTracer.resourceName;
                                        if (!string.IsNullOrEmpty(url))
                                        {
                                            tracerData = new TracerData();
                                            tracerData.url = GameClient.Resources.ResourceUtility.GetAbsolutePathForResource(
                                                GameConfig.ConfigStorage.resourceUrl,
                                                url,
                                                isLocalAvatar ? ResourceType.Weapon : ResourceType.WeaponLight, ResourceFormat.ParticlesEffect
                                            );
                                            // The tracer starts at the muzzle transform's world
                                            // position at hit time.
                                            tracerData.position = weaponDescription.weaponLoader.WeaponShotEffectTransform.position;
                                            tracerData.avatarDescription = avatarDescription;
                                        }
                                    }
                                }

                                handles.hitEffect.Add(weaponHitEffectId);
                                CreateHitEffect(weaponHitEffect,
                                    Geom.ToUnity(weaponHitEffect.origin),
                                    Geom.ToUnity(weaponHitEffect.direction),
                                    isLocalAvatar,
                                    tracerData);

                                if (!isLocalAvatar) // Change aim layer helper
                                {
                                    avatarDescription.aimObject.layer = 20;
                                }
                            }
                            else
                            {
                                // Hits whose shooter avatar is unknown still get surface effects,
                                // with no tracer and not treated as local.
                                handles.hitEffect.Add(weaponHitEffectId);
                                CreateHitEffect(weaponHitEffect,
                                    Geom.ToUnity(weaponHitEffect.origin),
                                    Geom.ToUnity(weaponHitEffect.direction));
                            }
                        }
                    );
                }

                if (!gameMatch.gamestate.comparer.tables.deleted.Empty()
                && !gameMatch.gamestate.comparer.tables.deleted.Empty())
                {
                    queryDelHitEffect.Exec(
                        gameMatch.gamestate.comparer.tables,
                        (ulong delId, ref ES.CompareComponent del) =>
                        {
                            handles.hitEffect.Delete(delId);
                        }
                    );
                }
            };
        }

        /// <summary>
        /// Static, so hits can be spawned without an instance. Casts a ray from origin along
        /// direction, reaching 0.9 for grenade damage and 1000 otherwise. Returns quietly when
        /// nothing is hit or the collider has no named physic material.
        /// </summary>
        public static void CreateHitEffect(Common.Game.WeaponHitEffect hitEffect, Vector3 origin, Vector3 direction, bool isLocalAvatar = false, TracerData tracerData = null)
        {
            EffectManager effectManager = GameMatch.instance.GetManager<EffectManager>();

            RaycastHit hit;

            float distance = ((Common.Game.Damage.DamageType)hitEffect.hitType ==
                        Common.Game.Damage.DamageType.Grenade) ? 0.9f : 1000.0f;

            // static and dynamic colliders
            if (!UnityEngine.Physics.Raycast(new Ray(origin, direction), out hit, distance,
                 (1 << LayerMask.NameToLayer("World") | (1 << LayerMask.NameToLayer("Default"))))) return;

            // get material type from hit surface
            PhysicMaterial material = hit.collider.sharedMaterial;

            if (material == null) return;
            if (string.IsNullOrEmpty(material.name)) return;

            // A collider carrying TeamEffectCondition belongs to an avatar. The team test runs
            // only when the shooter is still in the avatar table and the condition's avatar is
            // enabled. A hit on the shooter's teammate then ends here with no blood or decal, and
            // a hit by the local player flags the victim.
            TeamEffectCondition condition = hit.collider.GetComponent<TeamEffectCondition>();
            if (condition != null)
            {
                Common.Game.Avatar shooter = default(Common.Game.Avatar);
                if (GameMatch.instance.gamestate.tables.avatar.TryGetCopy(hitEffect.shooter, ref shooter))
                {
                    if (condition.avatarDescription != null && condition.avatarDescription.enabled)
                    {
                        // don't spray blood on teammates
                        if (condition.avatarDescription.team == shooter.team) return;

                        if (hitEffect.shooter == GameMatch.instance.localAvatarID)
                            condition.avatarDescription.isVictim = true;
                    }
                }
            }

            // Meat surfaces spray blood droplets. Other surfaces get a decal at the hit point and
            // normal, except under grenade damage, which leaves none. Example: a grenade ray
            // hitting Concrete 0.5 away shows nothing here, while one hitting Meat within 0.9
            // sprays blood.
            if (material.name == "Meat")
            {
                SprayBlood(hit.point, direction);
            }
            else
            {
                if ((Common.Game.Damage.DamageType)hitEffect.hitType != Common.Game.Damage.DamageType.Grenade)
                    GameMatch.instance.DecalRenderer.AddDecal(hit.point, hit.normal);
            }
        }

        /// <summary>
        /// Only drops the handle; no GameObject is touched.
        /// </summary>
        public void RemoveWeaponShotEffect(ulong id)
        {
            handles.shotEffect.Delete(id);
        }

        /// <summary>
        /// Plays the shot sound first, so a shot still sounds when its particle pool is not loaded
        /// yet. A pooled item is parented under the muzzle transform with zeroed local position and
        /// rotation, so it follows the weapon. The added controller releases it after the weapon's
        /// shotEffectTime. Local effects use the CullShadows layer, others Default.
        /// </summary>
        public static void CreateWeaponShotEffect(ulong id, WeaponLoader weaponLoader, bool localEffect = false, float delay = 0f)
        {
            if (weaponLoader.WeaponShotEffectTransform == null) return;

            weaponLoader.ShotAudioEvent.AudioHandle.Play();

            var weaponParticlesShotEffect = weaponLoader.WeaponShotEffectName;
            if (!string.IsNullOrEmpty(weaponParticlesShotEffect))
            {
                EffectManager effectManager = GameMatch.instance.GetManager<EffectManager>();
                WeaponParticlesShotEffectPool weaponParticlesShotEffectPool;
                if ( effectManager.weaponParticlesShotEffectPools.TryGetValue(weaponParticlesShotEffect, out weaponParticlesShotEffectPool))
                {
                    var item = weaponParticlesShotEffectPool.Get();
                    // Add controller that will release it after 'ShotEffectTime'
                    item.weaponShotEffectGameObject.AddComponent<WeaponShotEffectPoolItemController>().Init(id, item, weaponLoader.Description.shotEffectTime);
                    item.weaponShotEffectGameObject.transform.parent = weaponLoader.WeaponShotEffectTransform;
                    item.weaponShotEffectGameObject.transform.localPosition = Vector3.zero;
                    item.weaponShotEffectGameObject.transform.localRotation = Quaternion.identity;
                    Utility.SetLayerRecursively(item.weaponShotEffectGameObject, localEffect ? (int)Layer.CullShadows : (int)Layer.Default);
                }
                
            }

        }
        
        /// <summary>
        /// Builds at most one pool per effect name. The name is checked again in the callback
        /// because the load may finish after another request for the same name already added a
        /// pool; the first completed load wins. The first loaded asset is used as the particle
        /// prefab.
        /// </summary>
        public void CreateWeaponParticlesShotEffectPool(string effectName, bool isFirstPerson)
        {
            if (weaponParticlesShotEffectPools.ContainsKey(effectName)) return;

            ResourceManager.LoadAssets(
                GameClient.Resources.ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl,
                    effectName, isFirstPerson ? ResourceType.Weapon : ResourceType.WeaponLight, ResourceFormat.ParticlesEffect),
                ResourceLoader.Flags.None,
                (url, assets) =>
                {
                    if (weaponParticlesShotEffectPools.ContainsKey(effectName)) return;

                    var particlesPrefab = (GameObject)assets[0];
                    weaponParticlesShotEffectPools.Add(effectName, new WeaponParticlesShotEffectPool(particlesPrefab, 3*4*20, isFirstPerson));
                }
            );
        }

        /// <summary>
        /// Builds a tangent t from (y,-x,0) of the direction, which is perpendicular to it. When
        /// |z| is 0.9 or more that vector gets too short, so the second form is used. Example: for
        /// direction (0,0,1), 1-|1| is 0, so t is (0,-1,0) and b = t × d is (-1,0,0).
        /// </summary>
        private static void SprayBlood(Vector3 point, Vector3 direction)
        {
            // construct orthonormal basis (approximate)
            Vector3 t;
            if (1 - Mathf.Abs(direction.z) > 0.1f)
                t = new Vector3(direction.y, -direction.x, 0);
            else
                t = new Vector3(0, -direction.z, direction.x);
            t.Normalize();
            Vector3 b = Vector3.Cross(t, direction);

            // Each of the 20 droplets picks a random point in the unit disk spanned by t and b.
            // Its start is the hit point offset along that point by initialBloodSpread. Its
            // velocity is the hit direction tilted by bloodSpread, normalized and scaled by
            // bloodInitialSpeed. FrameUpdate then moves it until it meets geometry.
            for (int i = 0; i < 20; i++)
            {
                Vector2 unit = Random.insideUnitCircle;
                Vector3 up = t * unit.x + b * unit.y;
                Vector3 v = (direction + up * GameMatch.instance.DecalRenderer.bloodSpread).normalized;
                Vector3 p = point + up * GameMatch.instance.DecalRenderer.initialBloodSpread;
                droplets.Add(new Droplet(p, v * GameMatch.instance.DecalRenderer.bloodInitialSpeed));
            }
        }

        #endregion

        #region ECS tables

        /// <summary>
        /// One table per effect kind, each keyed by the game-state id of the effect it mirrors.
        /// </summary>
        class Handles : ES.TableSet<Handles>
        {
            public ES.Table<WeaponShotEffectHandle> shotEffect;
            public ES.Table<WeaponHitEffectHandle> hitEffect;
            public ES.Table<ExplosionEffectHandle> explosionEffect;
        }

        /// <summary>
        /// Keeps the instantiated explosion so the delete pass can destroy it.
        /// </summary>
        struct ExplosionEffectHandle : ES.IComponent
        {
            public GameObject gameObject;
        }

        #endregion
    }
}
