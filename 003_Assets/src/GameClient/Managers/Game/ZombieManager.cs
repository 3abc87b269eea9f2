/*
 * Shows game-state zombie entities using a fixed pool of fifteen prebuilt GameObjects, so spawns
 * never create or destroy objects. Each frame a diff step compares this manager's handle tables
 * with the game state. New zombie ids take a free pool slot. Vanished ids either become corpses,
 * which play a death animation and sound and move to the corpse table, or free their slot at once;
 * vanished corpses free theirs. A second step then walks the live handles, moving each rigidbody
 * toward its displayed transformation and driving audio and animator parameters from the zombie
 * state.
 */
using GameClient.Resources;
using System;
using UnityEngine;
using Common.Game;
using GameClient.Inventory.Loaders;
using GameClient.Audio;
using UnityEngine.Rendering;

namespace GameClient.Managers.Game
{
    public class ZombieManager : Manager
    {		
		/// <summary>
		/// Visual and audio state for one zombie id, kept in the handle tables. index points into
		/// the pool, while state, inited and lastHealth remember what the per-frame update last
		/// applied, so it can react only to changes.
		/// </summary>
		public struct ZombieHandle : ES.IComponent
		{
			public GameObject obj;
			public Rigidbody rigidbody;
			public Animator animator;
			public Zombie.State state;
			/// <summary>
			/// False until the per-frame update has rebound the animator for this spawn;
			/// CreateZombie always stores false.
			/// </summary>
			public bool inited;
			public int index;
			/// <summary>
			/// Starts at zero, so the first frame never grunts; after that a grunt plays whenever
			/// this frame's hp is below this value.
			/// </summary>
			public float lastHealth;
			public SingleAudioHandle deathSound;
            public AudioHandle gruntSound;
            public AudioHandle qteLoop;
            public AudioHandle qteEat;
            public AudioHandle qteKnifeHitSound;
		}

        /// <summary>
        /// occupied is set by GetFreeZombie and cleared only by KillZombie, so a slot stays taken
        /// while its id sits in either handle table.
        /// </summary>
        private struct ZombiePoolInstance
        {
            public bool occupied;
            public GameObject obj;
            public Rigidbody body;
            public GameObject aimObj;
        }

        /// <summary>
        /// Hard cap on zombies and corpses shown at once; a spawn that finds all fifteen slots
        /// taken gets no handle.
        /// </summary>
        private const int zombiePoolCount = 15;
        public const string ZombieAnimation = "zombie";
        public const string DefaultZombieModelName = "zombie_gia";
        public static string ZombieHeadBonePath = "Skin/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head";
        private const float smoothSpeed = 0.65f;

        /// <summary>
        /// An id lives in zombie while the game state has the zombie. It moves to corpse when the
        /// zombie dies leaving a corpse, and is dropped when that corpse disappears.
        /// </summary>
        public class Handles : ES.TableSet<Handles> 
		{
			public ES.Table<ZombieHandle> zombie;
            public ES.Table<ZombieHandle> corpse;
        }
		private readonly Handles handles = new Handles();

        /// <summary>
        /// Where GetFreeZombie begins its search; it rests on the last slot handed out, so the next
        /// search starts there and moves on.
        /// </summary>
        private int currentPoolRotationIndex;
        private readonly ZombiePoolInstance[] zombiePool = new ZombiePoolInstance[zombiePoolCount];
        private readonly Action updateZombieAction;
        private readonly Action updateZombieManager;
        private static readonly string[] AdditionalZombieModelNames = new[] { "zombie_gia" };

        /// <summary>
        /// Queries are prepared once here and captured by the two returned closures, which
        /// FrameUpdate then runs every frame.
        /// </summary>
        public ZombieManager(GameMatch gameMatch, ES.QueryExecutor queryExecutor)
			: base(gameMatch)
		{
			name = "ZombieManager";

            updateZombieManager = MakeProcessorUpdateManager(queryExecutor);
            updateZombieAction = MakeProcessorUpdateZombie(queryExecutor);
            InitPool();
		}

        /// <summary>
        /// InitZombie must run first, since the collider, the layer and the AimObject lookup all
        /// act on the object and child it builds.
        /// </summary>
        private void InitPool()
        {
            for (int i = 0; i < zombiePoolCount; i++)
            {
                var zombie = InitZombie(i);
                var collider = zombie.AddComponent<CapsuleCollider>();
                collider.radius = 0.5f;
                collider.height = 1.8f;
                collider.center = new Vector3(0f, 0.8f, 0f);
                zombie.layer = 11;
                zombiePool[i] = new ZombiePoolInstance()
                {
                    obj = zombie,
                    aimObj = zombie.transform.FindChild("AimObject").gameObject,
                    occupied = false,
                    body = zombie.GetComponent<Rigidbody>()
                };
            }
        }

        private void LogParams(Animator animator)
        {
            Debug.Log("Animator.parameters:");
        }

        /// <summary>
        /// Order matters: the diff step adds and removes handles before the per-zombie step reads
        /// them, so a zombie spawned this frame is positioned and animated in the same frame.
        /// </summary>
        public override void FrameUpdate()
		{
            updateZombieManager();
            updateZombieAction();
		}

        private Action MakeProcessorUpdateManager(ES.QueryExecutor queryExecutor)
        {
            var queryAdd =
                new ES.Query()
                .Join<ES.CompareTables>().Components(ts => ts.added)
                .Join<GameMatch.DisplayTables>().Components(ts => ts.transformation)
                .Prepare(queryExecutor);

            var queryDelZombie =
                new ES.Query()
                .Join<ES.CompareTables>().Components(ts => ts.deleted)
                .Join<Handles>().Components(ts => ts.zombie)
                .Prepare(queryExecutor);

            var queryDelCorpse =
                new ES.Query()
                .Join<ES.CompareTables>().Components(ts => ts.deleted)
                .Join<Handles>().Components(ts => ts.corpse)
                .Prepare(queryExecutor);

            // Both Compare calls fill the same comparer tables, so the added and deleted zombie
            // passes must finish before the corpse Compare replaces their results.
            return () =>
            {
                var gs = gameMatch.gamestate;

                // The added results are joined with display transformations to spawn visuals, and
                // the deleted results with handles.zombie, so only deleted ids that still have a
                // handle are processed.
                gs.comparer.Compare(handles.zombie, gs.tables.zombie, false);

                if (!gs.comparer.tables.added.Empty())
                {
                    // Only ids that also have a display transformation are spawned; CreateZombie
                    // takes the spawn position and rotation from it.
                    queryAdd
                        .Exec(gs.comparer.tables, gameMatch.displayTables, (ulong addId, ref ES.CompareComponent add, ulong trId, ref Transformation tr) =>
                        {
                            CreateZombie(addId, tr);
                        });
                }

                if (!gs.comparer.tables.deleted.Empty())
                {
                    // Deletions are queued and applied at Commit, so the handle table is not
                    // changed while the query iterates it.
                    var deleter = handles.GetDeferredDeleter(handles.zombie);
                    queryDelZombie
                        .Exec(gs.comparer.tables, handles, (ulong delId, ref ES.CompareComponent del, ulong zombieId, ref ZombieHandle handle) =>
                        {
                            deleter.Delete(delId);
                            // A dead zombie with no corpse entry frees its pool slot at once. One
                            // with a corpse keeps the slot and moves to the corpse table to play
                            // its death.
                            if (!gs.tables.corpse.Exists(delId))
                            {
                                KillZombie(handle.index); //kill zombie
                            }
                            else
                            {
                                // Knife QTE kills play the knife hit, then the death sound 0.8
                                // seconds later, plus the qte_zombie_lost trigger; any other
                                // damage type plays the plain death animation and sound.
                                if (gs.tables.corpse.GetCopy(delId).dmgType != Damage.DamageType.QTE_knife)
                                {
                                    zombiePool[handle.index].aimObj.SetActive(false);
                                    handle.animator.SetTrigger("is_dead");
                                    AudioEvent3DParent.Create(handle.deathSound, handle.obj);
                                    handle.deathSound.Play();
                                }
                                else
                                {
                                    AudioEvent3DParent.Create(handle.qteKnifeHitSound, handle.obj);
                                    handle.qteKnifeHitSound.Play();
                                    var audioEventDelayed = new ChainAudioHandle();
                                    audioEventDelayed.AddClip(handle.deathSound, 0.8f);
                                    AudioEvent3DParent.Create(audioEventDelayed, handle.obj);
                                    audioEventDelayed.Play();
                                    handle.animator.SetTrigger("qte_zombie_lost");
                                    zombiePool[handle.index].aimObj.SetActive(false);
                                }
                                // The slot index travels with the handle, so the later corpse pass
                                // frees the same pool object.
                                handles.corpse.Add(delId, ref handle); //move graphical part to corpse
                            }
                            // The per-zombie update returns early for any handle whose obj is
                            // null.
                            handle.obj = null;
                        });
                    handles.Commit();
                }

                // Same diff for corpses: corpse handles reported deleted release their pool slot
                // below.
                gs.comparer.Compare(handles.corpse, gs.tables.corpse, false);
                if (!gs.comparer.tables.deleted.Empty())
                {
                    var deleter = handles.GetDeferredDeleter(handles.corpse);
                    queryDelCorpse
                        .Exec(gs.comparer.tables, handles, (ulong delId, ref ES.CompareComponent del, ulong zombieId, ref ZombieHandle handle) =>
                        {
                            deleter.Delete(delId);
                            KillZombie(handle.index);
                            handle.obj = null;
                        });
                    handles.Commit();
                }
            };
        }

        private static string GetZombieModelName()
        {
            // Random.Range with ints excludes the upper bound, so the index stays inside the
            // array; with its single entry it is always 0.
            int zombieModelIndex = UnityEngine.Random.Range(0, AdditionalZombieModelNames.Length);
            var skinName = AdditionalZombieModelNames[zombieModelIndex];
            var path = ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, skinName, ResourceType.Skin, ResourceFormat.Model);
            var loader = ResourceManager.LoadAssets(path, ResourceLoader.Flags.None);
            if (loader == null)
            {
                return skinName;
            }

            return DefaultZombieModelName;
        }

        /// <summary>
        /// Builds one pool object. InitPool looks up the AimObject child by name, and KillZombie
        /// later restores the name set here.
        /// </summary>
        private GameObject InitZombie(int index)
        {
            var zombie = new GameObject("Zombie_" + index);

            var skinAnimationLoader = zombie.AddComponent<SkinAnimationLoader>();
            skinAnimationLoader.ItemName = ZombieAnimation;
            // The animator starts disabled; CreateZombie enables it on spawn and KillZombie
            // disables it again.
            skinAnimationLoader.Animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            skinAnimationLoader.Animator.enabled = false;

            var skin = zombie.AddComponent<SkinModelLoader>();
            skin.ItemName = GetZombieModelName();

            var knifeDummy = zombie.AddComponent<HandsItemModelLoader>();
            knifeDummy.ItemRoot = Utility.FindChildRecursively(zombie.transform, "knifeRootDummy");

            var zombieComponent = zombie.AddComponent<Character>();
            // Pool index as a placeholder id; CreateZombie overwrites it with the entity id.
            zombieComponent.id = (ulong)index;
            var rigidbody = zombie.AddComponent<Rigidbody>();
            // Kinematic, so physics never moves it; the per-frame update sets its position and
            // rotation directly.
            rigidbody.isKinematic = true;
            rigidbody.position = new Vector3(0, -136f, 0);

            var aimObj = new GameObject("AimObject");
            aimObj.transform.localPosition = Vector3.zero;
            aimObj.transform.localRotation = Quaternion.identity;
            aimObj.layer = 20;
            // Trigger sphere on layer 20, active only while the zombie is alive: CreateZombie
            // activates it, and the death branches and KillZombie turn it off.
            var sphere = aimObj.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 3f;
            sphere.center = new Vector3(0f, 0.82f, 0f);
            aimObj.transform.SetParent(zombie.transform, false);
            aimObj.SetActive(false);

            // Requires this bone path to exist under the object at this point, since
            // Transform.Find returns null otherwise and the next line would throw.
            var headNode = zombie.transform.Find(ZombieHeadBonePath);
            headNode.gameObject.AddComponent<HeadShotAnimation>();

            return zombie;
        }

        /// <summary>
        /// Takes the next free pool object, places it at the display transformation and enables its
        /// animator and aim trigger. It then registers a handle with fresh audio handles for this
        /// id.
        /// </summary>
        private void CreateZombie(ulong id, Transformation tr)
        {
			var zombieIndex = GetFreeZombie();
            // All fifteen slots are taken, so this id gets no handle.
            if (zombieIndex < 0)
                return;
			var zombie = zombiePool[zombieIndex].obj;

			// From here Character.id carries the entity id rather than the pool index.
			zombie.name = "Zombie_" + id;
			zombie.GetComponent<Character>().id = id;
			zombie.transform.position = tr.position.ToUnity();
			zombie.transform.rotation = tr.rotation.ToUnity();

            var zombieLoader = zombie.GetComponent<SkinAnimationLoader>();
            if (zombieLoader == null)
                return;

			var zombieAnimator = zombieLoader.Animator;
            if (zombieAnimator == null)
				return;
			zombieAnimator.enabled = true;

            //activate aimobject
            zombiePool[zombieIndex].aimObj.SetActive(true);

            //deactivate qte weight
            var idx = zombieAnimator.GetLayerIndex("First person qte");
            // Clears any QTE layer weight left from the object's previous use.
            zombieAnimator.SetLayerWeight(idx, 0f);

            var rigidbody = zombie.GetComponent<Rigidbody>();

			var zombieDeathClip = AudioClipStore.Add("zombie_death", ResourceType.General, 3);
			var zombieReceiveDamageClip = AudioClipStore.Add("zombie_receive_damage", ResourceType.General, 6);
            var zombieKnifeHitClip = AudioClipStore.Add("zombie_qte_knife", ResourceType.General, 1);

            // Audio handles are created anew for every spawn rather than stored with the pool
            // slot.
            var zombieDeathHandle = new SingleAudioHandle(zombieDeathClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieDeath));
            var zombieGruntHandle = new MultipleAudioHandle(zombieReceiveDamageClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieReceiveDamage));

            var zombieAttackClip = AudioClipStore.Add("zombie_qte_attack", ResourceType.General, 6);
            // Four copies of the attack clip form the QTE loop; the per-frame update plays it
            // while the state is qteReady and resets it otherwise.
            var zombieQteLoop = new ChainAudioHandle();
            zombieQteLoop.AppendClip(new SingleAudioHandle(zombieAttackClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            zombieQteLoop.AppendClip(new SingleAudioHandle(zombieAttackClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            zombieQteLoop.AppendClip(new SingleAudioHandle(zombieAttackClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            zombieQteLoop.AppendClip(new SingleAudioHandle(zombieAttackClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            AudioEvent3DParent.Create(zombieQteLoop, zombie);

            var zombieEatClip = AudioClipStore.Add("zombie_qte_eat", ResourceType.General, 5);
            // The eating chain plays during qteLost and is reset only when the state reaches
            // readyToRespawn.
            var zombieQteEat = new ChainAudioHandle();
            zombieQteEat.AppendClip(new SingleAudioHandle(zombieEatClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            zombieQteEat.AppendClip(new SingleAudioHandle(zombieEatClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            zombieQteEat.AppendClip(new SingleAudioHandle(zombieEatClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            zombieQteEat.AppendClip(new SingleAudioHandle(zombieEatClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieQte)), 0);
            AudioEvent3DParent.Create(zombieQteEat, zombie);

            var knifeQteHitSound = new ChainAudioHandle();
            knifeQteHitSound.AddClip(new SingleAudioHandle(zombieKnifeHitClip, MixerGroupManager.GetGroup(MixerGroupManager.Group.ZombieReceiveDamage)), 0.5f);

            // inited false makes the next per-frame update rebind the animator and set every
            // parameter.
            handles.zombie.Add(id, new ZombieHandle
			{
				obj = zombie,
				inited = false,
				index = zombieIndex,
				animator = zombieAnimator,
                rigidbody = rigidbody,
                deathSound = zombieDeathHandle,
                gruntSound = zombieGruntHandle,
                qteKnifeHitSound = knifeQteHitSound,
                qteLoop = zombieQteLoop,
                qteEat = zombieQteEat
            });
        }

        /// <summary>
        /// Searches at most fifteen slots in a circle, starting at currentPoolRotationIndex, and
        /// marks and returns the first free one. Example: at index 14, with slots 14 and 0 taken
        /// and slot 1 free, it checks 14, then 0, then returns 1. Returns -1 when all slots are
        /// taken.
        /// </summary>
        private int GetFreeZombie()
        {
            for (int i = 0; i < zombiePoolCount; i++)
            {
                if (!zombiePool[currentPoolRotationIndex].occupied)
                {
                    zombiePool[currentPoolRotationIndex].occupied = true;
                    return currentPoolRotationIndex;
                }
                else
                {
                    ++currentPoolRotationIndex;
                    currentPoolRotationIndex %= zombiePoolCount;
                    continue;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns a slot to the pool: frees it, restores its pool name, moves its body to y =
        /// -2000, hides the aim trigger and turns off ragdoll and animator.
        /// </summary>
        private void KillZombie(int index)
        {
            zombiePool[index].obj.name = "Zombie_" + index;
            zombiePool[index].occupied = false;
            zombiePool[index].body.position = new Vector3(0f, -2000f, 0f);
            zombiePool[index].aimObj.SetActive(false);
            var loader = zombiePool[index].obj.GetComponent<SkinAnimationLoader>();
            loader.RagdollEnabled = false;
            loader.Animator.enabled = false;
        }

        private Action MakeProcessorUpdateZombie(ES.QueryExecutor queryExecutor)
        {
            var query =
                new ES.Query()
                .Join<Handles>().Components(ts => ts.zombie)
                .Join<GameStateTables>().Components(ts => ts.zombie, ts => ts.bodyVelocity)
                .Join<GameMatch.DisplayTables>().Components(ts => ts.transformation)
                .Prepare(queryExecutor);

            return () =>
            {
                var localAavatarObj = gameMatch.GetManager<AvatarManager>().LocalAvatarDescription;
                Player.QteController qteController = null;
                if (localAavatarObj != null)
                {
                    qteController = localAavatarObj.GetComponent<Player.QteController>();
                }

                query
                    .Exec(handles, gameMatch.gamestate.tables, gameMatch.displayTables, (ulong handleId, ref ZombieHandle handle, ulong zombieId, ref Zombie zombie, ref BodyVelocity bodyVelocity, ulong transformationId, ref Transformation transformation) =>
                    {
                        if (handle.obj == null)
                            return;

                        float smoothFactor;
                        // In the three QTE states the body slides toward the target at no more
                        // than 0.65 units per second, about 0.011 per frame at 60 fps. In every
                        // other state it snaps to the target.
                        if (zombie.state == Common.Game.Zombie.State.qteLost || 
                            zombie.state == Common.Game.Zombie.State.qteAttack || 
                            zombie.state == Common.Game.Zombie.State.qteReady)
                        {
                            smoothFactor = Time.deltaTime * smoothSpeed;
                            handle.rigidbody.position = Vector3.MoveTowards(handle.rigidbody.position, transformation.position.ToUnity(), smoothFactor);
                        }
                        else
                        {
                            handle.rigidbody.position = transformation.position.ToUnity();
                        }
                        // Rotations whose W component is zero are not applied, so the previous
                        // rotation stays.
                        if (transformation.rotation.W != 0f)
                        {
                            handle.rigidbody.rotation = transformation.rotation.ToUnity();
                        }

                        // Example: with lastHealth 100 and hp 80 a grunt plays, and 80 is stored
                        // for the next frame.
                        var zombieHealth = gameMatch.gamestate.tables.health.GetCopy(zombieId);
                        if (zombieHealth.hp < handle.lastHealth)
                        {
                            var zombieGrunt = new AudioEvent3DParent(handle.gruntSound, handle.obj);
                            handle.gruntSound.Play();
                        }
                        handle.lastHealth = zombieHealth.hp;

                        // Play is called on every qteReady frame, and any other state resets the
                        // loop.
                        if (zombie.state == Zombie.State.qteReady)
                        {
                            handle.qteLoop.Play();
                        }
                        else
                        {
                            handle.qteLoop.Reset();
                        }
                        
                        // qteEat starts during qteLost but is reset only at readyToRespawn, so it
                        // keeps playing through any states in between.
                        if (zombie.state == Zombie.State.qteLost)
                        {
                            handle.qteEat.Play();
                        }
                        if (zombie.state == Zombie.State.readyToRespawn)
                        {
                            handle.qteEat.Reset();
                        }

						var animator = handle.animator;
                        // After the first update, an unchanged state only needs its walk speed
                        // refreshed. The full parameter set below runs on the first frame and on
                        // every state change.
                        if (handle.inited && handle.state == zombie.state)
                        {
                            if (zombie.state == Common.Game.Zombie.State.walkingAmbulant)
                            {
                                const float zombieWalkingSpeed = 0.6f;
                                // Walk animation speed relative to 0.6 units per second: a body
                                // speed of 0.3 gives walk_modifier 0.5.
                                animator.SetFloat("walk_modifier", bodyVelocity.linearVelocity.Length() / zombieWalkingSpeed);
                            }
                            return;
                        }

						if (!handle.inited)
						{
							// The first update for this spawn rebinds the reused animator, and
							// fires reset unless the zombie is invisible.
							animator.Rebind();
							if (zombie.state != Common.Game.Zombie.State.invisible)
							{
								animator.SetTrigger("reset");
							}
						}

						animator.SetBool("walk", zombie.state == Common.Game.Zombie.State.walkingAmbulant);

                        if (zombie.state == Common.Game.Zombie.State.walkingAmbulant)
                        {
                            const float zombieWalkingSpeed = 0.6f;
                            animator.SetFloat("walk_modifier", bodyVelocity.linearVelocity.Length() / zombieWalkingSpeed);
                        }

						animator.SetBool("respawn", zombie.state == Common.Game.Zombie.State.invisible);
                        animator.SetInteger("respawn_type", (int)zombie.spawnType);

						animator.SetBool("eating", zombie.state == Common.Game.Zombie.State.qteAttack || zombie.state == Common.Game.Zombie.State.qteLost);
						animator.SetBool("turn_left", zombie.state == Common.Game.Zombie.State.rotateLeft);
						animator.SetBool("turn_right", zombie.state == Common.Game.Zombie.State.rotateRight);
						animator.SetBool("qte", zombie.state == Common.Game.Zombie.State.qteReady || zombie.state == Common.Game.Zombie.State.qteAttack);
                        // Because unchanged states return early above, this trigger fires once per
                        // entry into qteAttack.
                        if (zombie.state == Common.Game.Zombie.State.qteAttack)
                            animator.SetTrigger("qte_zombie_won");

                        // Recording the state only here is what lets the early return above detect
                        // the next change.
                        handle.inited = true;
						handle.state = zombie.state;
					});
			};
		}

        /// <summary>
        /// Looks only in the live zombie table, so corpses and unknown ids give null.
        /// </summary>
        public GameObject TryGetZombieGameObject(ulong zombieId)
        {
            var zombie = default(ZombieHandle);
            if (handles.zombie.TryGetCopy(zombieId, ref zombie))
                return zombie.obj;
            return null;
        }
    }
}
