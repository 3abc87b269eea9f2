/*
 * Keeps the client's visible avatars in step with the replicated game state on every frame. The
 * constructor turns each prepared ES query into a closure. FrameUpdate then runs them in a fixed
 * order: corpse rows that left the game state release their objects, and avatar rows are compared
 * against the handle table so removed avatars die or vanish and added ones are spawned. After
 * that, shot ticks, landing speed and character state are copied onto the avatar descriptions, and
 * queued handle deletions are committed. The local player reuses one first-person object built by
 * CreateLocalAvatar and switched on and off, while other players take objects from a shared
 * default pool or from one-object pools built per loadout from the items seen on newly added
 * avatars. The Handles table set, keyed by avatar id, links game-state rows to scene objects and
 * is the state all processors share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using GameClient.Audio;
using GameClient.Inventory.Controllers;
using GameClient.Inventory.Items;
using GameClient.Inventory.Loaders;
using GameClient.Player;
using GameClient.Player.HUD;
using GameClient.Pools;
using GameClient.UI.HUD;
using UnityEngine;

using Avatar = Common.Game.Avatar;
using GameStateTables = Common.Game.GameStateTables;
using Marker = Common.Game.Marker;
using Transformation = Common.Game.Transformation;

namespace GameClient.Managers.Game
{
    public partial class AvatarManager : Manager
    {
        public static string AvatarHeadBonePath = "Skin/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine2/Bip001 Neck/Bip001 Head";
        public static string AvatarPelvisBonePath = "Skin/Bip001/Bip001 Pelvis";
        public readonly Camera cameraInScene;

        /// <summary>
        /// Client-side tables keyed by avatar id, holding avatar descriptions of live avatars and
        /// the scene objects that stand in as corpses. Deletions are queued through deferred
        /// deleters and applied by Commit, which FrameUpdate calls last.
        /// </summary>
        private readonly Handles handles = new Handles();

        /// <summary>
        /// Fallback pool of 12 avatars wearing the configured default clothes and carrying one
        /// weapon with item id 0 named mp5. It is used for remote avatars whose loadout has no
        /// usable pool, and for local corpses in the same case.
        /// </summary>
        private readonly AvatarPool defaultAvatarPool = new AvatarPool(
            12,
            Storage.Config.DefaultClothes,
            new[] { new KeyValuePair<ulong, string>(0, "mp5") },
            false, true
        );

        /// <summary>
        /// Created in FirstPersonDeath to film the local death, and destroyed by addAvatars when
        /// the local avatar spawns again.
        /// </summary>
        public GameObject deathCamera;

        /// <summary>
        /// One pool of a single object per loadout id, created after the first avatar with that
        /// loadout has been seen. Entries whose loadout no longer exists in the profile loadout
        /// table are dropped at the start of each add pass.
        /// </summary>
        private readonly Dictionary<ulong, AvatarPool> loadoutAvatarPools = new Dictionary<ulong, AvatarPool>();
        /// <summary>
        /// Scratch map from avatar id to the loadout, clothes and weapons gathered for that avatar
        /// during one add pass. It only receives avatars whose loadout had no pool yet, and it is
        /// cleared at the end of every pass, so it never carries data into the next frame.
        /// </summary>
        private readonly Dictionary<ulong, ItemInfo> itemInfoForPool = new Dictionary<ulong, ItemInfo>();
        private Action updateMarkers;

        /// <summary>
        /// Closures built once in the constructor around prepared queries, so each frame only
        /// executes them.
        /// </summary>
        private Action<AvatarManager> addAvatars;
        private Action updateAvatars;
        private Action deleteCorpses;
        private Action forceDeleteCorpses;
        private Action<AvatarManager, AvatarPool> addCorpseToPool;
        private Action processClientShot;
        private Action processClientCharState;
        private Action<GameMatch, WeaponDescription, ulong> weaponModLoadAction;

        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed manager.
        /// </summary>
        public static AvatarManager Instance { get; private set; }

        /// <summary>
        /// Builds every processor, finds a camera in the scene and configures its post-processing.
        /// The camera's object must carry a PostProcessing component, or the settings below fail
        /// with a null reference.
        /// </summary>
        public AvatarManager(GameMatch gameMatch, ES.QueryExecutor queryExecutor) : base(gameMatch)
        {
            Instance = this;
            name = "AvatarManager";
            addAvatars = MakeProcessorAddAvatars(queryExecutor);
            updateAvatars = MakeProcessorUpdateAvatars(queryExecutor);
            deleteCorpses = MakeProcessorDeleteCorpses(queryExecutor);
            forceDeleteCorpses = MakeProcessorForceDeleteCorpses(queryExecutor);
            addCorpseToPool = MakeProcessorAddCorpseToPool(queryExecutor);
            weaponModLoadAction = MakeProcessorWeaponModLoad(queryExecutor);
            processClientShot = MakeProcessorClientShot(queryExecutor);
            processClientCharState = MakeProcessorClientCharState(queryExecutor);
            // FindObjectOfType returns one active Camera in the scene. It becomes the spectator
            // camera that SetSceneCameraEnabled shows while no local avatar is alive.
            cameraInScene = UnityEngine.Object.FindObjectOfType<Camera>();
            
            var postProcessing = cameraInScene.gameObject.GetComponent<PostProcessing>();
            updateMarkers = MakeProcessorUpdateMarkers(queryExecutor);

            AudioManager.ResetAudioListener();
            // Blood starts enabled at zero intensity. Depth of field starts off, and like the
            // silhouette effect it keeps its resources.
            postProcessing.enabled = true;
            postProcessing.blood.enabled = true;
            postProcessing.dof.enabled = false;
            postProcessing.dof.keepResources = true;
            postProcessing.blood.bloodIntensity = 0;
            postProcessing.silhouette.keepResources = true;
            postProcessing.silhouette.enabled = true;
        }

        /// <summary>
        /// The order matters. deleteCorpses and updateAvatars each run the shared comparer, and
        /// addAvatars, called at the end of updateAvatars, reads the added set that the avatar
        /// comparison has just produced. Commit comes last so that deletions queued by the
        /// processors during the frame are applied together.
        /// </summary>
        public override void FrameUpdate()
        {
            deleteCorpses();
            updateAvatars();
            updateMarkers();
            processClientShot();
            ProcessClientLanding();
            processClientCharState();
            handles.Commit();
        }
        
        /// <summary>
        /// Attaches mod loaders and an applier to a weapon description for the given avatar,
        /// through the closure built in MakeProcessorWeaponModLoad.
        /// </summary>
        public void LoadWeaponMods(WeaponDescription weaponDescription, ulong avatarID)
        {
            weaponModLoadAction(gameMatch, weaponDescription, avatarID);
        }

        /// <summary>
        /// Weapons whose loader item name appears in DefaultMods get those fixed mods. Any other
        /// weapon gets the game-state mods attached to the equipped item that belongs to this
        /// avatar and holds this weapon's item id. In both cases a final WeaponModLoader that loads
        /// by the current weapon is appended, and a WeaponModApplier receives all loaders in order.
        /// </summary>
        private Action<GameMatch, WeaponDescription, ulong> MakeProcessorWeaponModLoad(ES.QueryExecutor queryExecutor)
        {
            // Pairs every WeaponMod row with the WeaponModifier and Item rows of the item that its
            // mod field refers to.
            var query = new ES.Query()
                .Join<GameStateTables>()
                .Components<Common.Game.WeaponMod>(ts => ts.weaponMod)
                .Join<Common.ItemTables>
                (
                    ts => ts.weaponMod,
                    c => c.mod
                )
                .Components<Common.WeaponModifier, Common.Item>(ts => ts.weaponModifier, ts => ts.item)
                .Prepare(queryExecutor);
            return (gameMatch, weaponDescription, avatarID) =>
            {
                var tables = gameMatch.gamestate.tables;
                // Default mods take priority: when the item name has an entry, the game-state mods
                // are not queried at all.
                if (Inventory.Loaders.DefaultMods.defaultMods.TryGetValue(weaponDescription.weaponLoader.ItemName,
                    out var defaultMods))
                {
                    weaponDescription.weaponModSlotList =
                        weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModSlotList>();
                    // Each default mod adds one loader and one slot, so the slot list and the
                    // loader list grow in step. With two default mods, the final array holds three
                    // loaders, and the last one is weaponModLoaderSelf.
                    var modLoaders = new List<WeaponModLoader>();
                    foreach (var defaultMod in defaultMods)
                    {
                        var weaponModLoader =
                            weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModLoader>();
                        weaponModLoader.Load(defaultMod.name);
                        modLoaders.Add(weaponModLoader);
                        weaponDescription.weaponModSlotList.Add(defaultMod.slot);
                    }

                    // Unlike the other loaders, this one is added to the weapon description's
                    // object rather than to the weapon loader's object.
                    var weaponModLoaderSelf = weaponDescription.gameObject.AddComponent<WeaponModLoader>();
                    weaponModLoaderSelf.customWeaponModSlotList = weaponDescription.weaponModSlotList;
                    weaponModLoaderSelf.LoadByCurrentWeapon(weaponDescription.weaponLoader);
                    modLoaders.Add(weaponModLoaderSelf);

                    weaponDescription.weaponModLoaders = modLoaders.ToArray();
                    weaponDescription.weaponModApplier =
                        weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModApplier>();
                    weaponDescription.weaponModApplier.customWeaponModLoaders =
                        weaponDescription.weaponModLoaders;
                    weaponDescription.weaponModApplier.SetWeaponLoader(weaponDescription.weaponLoader);
                }
                else
                {
                    // Game-state branch: each WeaponMod row is checked against this avatar and
                    // weapon, and one loader is added per match.
                    var modLoaders = new List<WeaponModLoader>();
                    query.Exec(
                        tables,
                        gameMatch.gamestate.items,
                        (
                            weaponModId,
                            ref weaponMod,
                            weaponModifierId,
                            ref weaponModifier,
                            ref item
                        ) =>
                        {
                            // weaponMod.weapon is an equipped-item id. The mod counts only when
                            // that equipped item belongs to avatarID and holds this description's
                            // item id.
                            var weapon = tables.equippedItem.GetCopy(weaponMod.weapon);
                            if (weapon.avatar != avatarID) return;
                            if (weapon.item != weaponDescription.id) return;
                            // The slot list is created on the first matching mod, so if it is
                            // still null after the query, no mod matched.
                            if (weaponDescription.weaponModSlotList == null)
                                weaponDescription.weaponModSlotList =
                                    weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModSlotList>();
                            weaponDescription.weaponModSlotList.Add(weaponModifier.slot);
                            var weaponModLoader =
                                weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModLoader>();
                            weaponModLoader.customWeaponModSlotList =
                                weaponDescription.weaponModSlotList;
                            weaponModLoader.Load(item.name);
                            modLoaders.Add(weaponModLoader);
                        }
                    );
                    // When no mod matched, neither a self loader nor an applier is created, and
                    // weaponModLoaders and weaponModApplier keep whatever values they had.
                    if (weaponDescription.weaponModSlotList != null)
                    {
                        var weaponModLoaderSelf =
                            weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModLoader>();
                        weaponModLoaderSelf.customWeaponModSlotList =
                            weaponDescription.weaponModSlotList;
                        weaponModLoaderSelf.LoadByCurrentWeapon(weaponDescription.weaponLoader);
                        modLoaders.Add(weaponModLoaderSelf);

                        weaponDescription.weaponModLoaders = modLoaders.ToArray();
                        weaponDescription.weaponModApplier =
                            weaponDescription.weaponLoader.gameObject.AddComponent<WeaponModApplier>();
                        weaponDescription.weaponModApplier.customWeaponModLoaders =
                            weaponDescription.weaponModLoaders;
                        weaponDescription.weaponModApplier.SetWeaponLoader(weaponDescription.weaponLoader);
                    }
                }
            };
        }

        /// <summary>
        /// Returns to the given pool every corpse object that was taken from it and queues the
        /// removal of those corpse handles, so that a later Get on that pool can succeed. Corpses
        /// from other pools, and objects without AvatarPoolInfo, are left in place.
        /// </summary>
        private Action<AvatarManager, AvatarPool> MakeProcessorAddCorpseToPool(
            ES.QueryExecutor queryExecutor
        )
        {
            var query = new ES.Query()
                .Join<Handles>()
                .Components<CorpseHandle>(ts => ts.corpseTable)
                .Prepare(queryExecutor);

            return (avatarManager, pool) =>
            {
                var deleter = avatarManager.handles.GetDeferredDeleter(avatarManager.handles.corpseTable);
                query.Exec(
                    avatarManager.handles,
                    (
                        handleId,
                        ref handle
                    ) =>
                    {
                        var poolInfo = handle.avatarObject.GetComponent<AvatarPoolInfo>();
                        if (poolInfo == null)
                            return;
                        if (poolInfo.avatarPoolItem.pool != pool)
                            return;
                        poolInfo.avatarPoolItem.pool.Put(poolInfo.avatarPoolItem);
                        deleter.Delete(handleId);
                        // If the local player's corpse came from this pool, it has just been
                        // reclaimed, so the stored reference is cleared and no later spawn tries
                        // to reclaim it again.
                        if (avatarManager.firstPersonAvatarCorpsePool == pool)
                            avatarManager.firstPersonAvatarCorpsePool = null;
                    }
                );
            };
        }

        /// <summary>
        /// Spawns every avatar that the latest avatar comparison reported as added. It then scans
        /// their equipped items to rebuild the local player's weapons and to create pools for
        /// loadouts not seen before. It has to run right after the comparison in updateAvatars,
        /// because it reads comparer.tables.added.
        /// </summary>
        private Action<AvatarManager> MakeProcessorAddAvatars(
            ES.QueryExecutor queryExecutor
        )
        {
            // Joins each added id to that avatar's loadout and avatar rows in the game state and
            // to its transformation in the display tables.
            var queryAdd = new ES.Query()
                .Join<ES.CompareTables>()
                .Components<ES.CompareComponent>(ts => ts.added)
                .Join<GameStateTables>()
                .Components<Common.Game.AvatarLoadout, Avatar>(ts => ts.avatarLoadout, ts => ts.avatar)
                .Join<GameMatch.DisplayTables>()
                .Components<Transformation>(ts => ts.transformation)
                .Prepare(queryExecutor);

            // Walks every equipped item together with the avatar row that owns it and the Item row
            // it points to in the item tables.
            var itemsQuery = new ES.Query()
                .Join<GameStateTables>()
                .Components<Common.Game.EquippedItem>(ts => ts.equippedItem)
                .Join<GameStateTables>
                (
                    ts => ts.equippedItem,
                    c => c.avatar
                )
                .Components<Common.Game.Avatar>(ts => ts.avatar)
                .JoinTo1<Common.ItemTables>
                (
                    ts => ts.equippedItem,
                    c => c.item
                )
                .Components<Common.Item>(ts => ts.item)
                .Prepare(queryExecutor);

            // Every live avatar handle with its game-state avatar row. It is used to recompute
            // isEnemy for all known avatars when the local player spawns.
            var queryAvatarDesc = new ES.Query()
                .Join<Handles>()
                .Components<AvatarDescriptionHandle>(ts => ts.avatarTable)
                .Join<GameStateTables>()
                .Components<Avatar>(ts => ts.avatar)
                .Prepare(queryExecutor);

            return avatarManager =>
            {
                var gameMatch = GameMatch.instance;
                var deletedLoadout = new List<ulong>();

                // Loadouts that vanished from the profiles lose their pools, so a recreated
                // loadout with the same id is rebuilt from its current items.
                foreach (var lp in avatarManager.loadoutAvatarPools)
                    if (!gameMatch.gamestate.profiles.loadout.Exists(lp.Key))
                        deletedLoadout.Add(lp.Key);

                foreach (var id in deletedLoadout)
                    avatarManager.loadoutAvatarPools.Remove(id);

                var tables = gameMatch.gamestate.tables;
                queryAdd.Exec(
                    gameMatch.gamestate.comparer.tables,
                    tables,
                    gameMatch.displayTables,
                    (
                        addId,
                        ref add,
                        avatarId,
                        ref avatarLoadout,
                        ref avatar,
                        transformationId,
                        ref transformation
                    ) =>
                    {
                        GameObject avatarObject;
                        AvatarDescription avatarDescription;
                        MoveSway moveSway;
                        AvatarPool.AvatarItem avatarPoolItem = null;
                        // The local player never uses a pool; it reuses the single first-person
                        // object and its components.
                        if (avatarId == gameMatch.localAvatarID)
                        {
                            // A fresh spawn clears the killer recorded for the previous death.
                            avatarManager.killerId = 0;
                            avatarObject = firstPersonAvatar;
                            avatarDescription = firstPersonAvatarDescription;
                            moveSway = firstPersonMoveSway;
                            firstPersonAvatarLoadout = avatarLoadout.loadout;
                            // When no pool exists for the local loadout, its items are recorded as
                            // well, so that a pool for this loadout exists when FirstPersonDeath
                            // later takes a corpse from it.
                            if (!avatarManager.loadoutAvatarPools.ContainsKey(avatarLoadout.loadout))
                            {
                                avatarManager.itemInfoForPool.Add(avatarId,
                                    new ItemInfo { loadout = avatarLoadout.loadout });
                            }
                            // The corpse left by the previous local death goes back to its pool
                            // now that the player is alive again.
                            if (firstPersonAvatarCorpsePool != null)
                            {
                                addCorpseToPool(avatarManager, firstPersonAvatarCorpsePool);
                                firstPersonAvatarCorpsePool = null;
                            }

                            // The team is copied into a local variable because a lambda cannot
                            // capture the ref parameter avatar. Every known avatar is then marked
                            // as an enemy when its team differs from the local team.
                            var allyTeam = avatar.team;
                            queryAvatarDesc.Exec(
                                handles,
                                tables,
                                (
                                    avatarID,
                                    ref avatarDescHandle,
                                    aID,
                                    ref a
                                ) => { avatarDescHandle.avatarDescription.isEnemy = a.team != allyTeam; }
                            );
                        }
                        else
                        {
                            // A loadout without a pool uses the default pool and is recorded so a
                            // pool can be created for it. A loadout pool that is not Ready and has
                            // Count 0 first gets its corpses reclaimed and is then used. One that
                            // is not Ready but still has a nonzero Count is bypassed in favour of
                            // the default pool.
                            AvatarPool pool;
                            if (!avatarManager.loadoutAvatarPools.TryGetValue(avatarLoadout.loadout, out pool))
                            {
                                pool = avatarManager.defaultAvatarPool;
                                avatarManager.itemInfoForPool.Add(avatarId,
                                    new ItemInfo { loadout = avatarLoadout.loadout });
                            }
                            else if (!pool.Ready)
                            {
                                if (pool.Count == 0)
                                {
                                    addCorpseToPool(avatarManager, pool);
                                }
                                else
                                {
                                    pool = avatarManager.defaultAvatarPool;
                                }
                            }

                            // The default pool can run dry as well; in that case its corpses are
                            // reclaimed before Get.
                            if (pool == avatarManager.defaultAvatarPool && pool.Count == 0)
                                addCorpseToPool(avatarManager, pool);
                            avatarPoolItem = pool.Get();
                            avatarObject = avatarPoolItem.avatarGameObject;
                            avatarDescription = avatarPoolItem.avatarDescription;
                            moveSway = avatarPoolItem.moveSway;
                            
                            // With no local avatar, the local id is 0 and isEnemy keeps whatever
                            // value the object already had.
                            if (gameMatch.localAvatarID != 0)
                            {
                                var localTeam =  gameMatch.gamestate.tables.avatar.GetCopy(
                                    gameMatch.localAvatarID
                                ).team;
                                avatarDescription.isEnemy = localTeam != avatar.team;
                            }
                        }

                        // These fields are shared by both branches, so a reused pool object or the
                        // reused local object is fully re-identified for the new avatar.
                        avatarDescription.team = avatar.team;
                        avatarDescription.clientID = avatar.client;
                        avatarDescription.id = avatarId;
                        avatarDescription.isLocalAvatar = avatarId == gameMatch.localAvatarID;
                        moveSway.AvatarId = avatarId;
                        moveSway.enabled = true;
                        avatarObject.transform.position = transformation.position.ToUnity();
                        avatarObject.transform.rotation = transformation.rotation.ToUnity();
                        // Local spawn setup undoes what FirstPersonDeath arranged and hands the
                        // view back to the first-person camera.
                        if (avatarId == gameMatch.localAvatarID)
                        {
                            var localInput = GameMatch.instance.localInput;
                            // The input yaw is seeded from the spawn rotation, so look input
                            // continues from the facing the avatar spawned with.
                            localInput.yaw = transformation.rotation.ToUnity().eulerAngles.y;
                            localInput.yaw = Common.Utility.TruncateAngle(localInput.yaw);

                            if (!gameMatch.replayMode)
                            {
                                KillMessage.HideKillMessage();
                            }
                            
                            // Blur is turned off, the audio listener moves back to the
                            // first-person camera root, and the death camera is destroyed.
                            BlurEffect.Enabled = false;
                            AudioManager.ResetAudioListener();
                            AudioManager.AttachAudioListener(firstPersonCameraWithWeaponCamera.CameraRootObject);

                            if (avatarManager.deathCamera != null)
                            {
                                UnityEngine.Object.Destroy(avatarManager.deathCamera);
                                avatarManager.deathCamera = null;
                            }

                            firstPersonReplayEffect.enabled = gameMatch.replayMode;
                            firstPersonCameraLandingSway.avatar = avatarDescription;
                            // The scene camera is hidden before the local avatar is enabled, and
                            // enabling it reattaches the first-person camera.
                            avatarManager.SetSceneCameraEnabled(false);
                            SetLocalAvatarEnabled(true);
                        }
                        else
                        {
                            // Turns back on the same components that ThirdPersonDeath switches
                            // off, since a pooled object may last have served an avatar that died.
                            avatarPoolItem.skinAnimationLoader.SetAvatar(avatarDescription);
                            avatarPoolItem.moveSway.enabled = true;
                            avatarPoolItem.playerSoundController.enabled = true;
                            avatarPoolItem.characterAnimationController.enabled = true;
                            avatarDescription.nickAbove.AvatarDescription = avatarDescription;
                            avatarDescription.capsuleCollider.enabled = true;
                            avatarDescription.enabled = true;
                            avatarDescription.aimObject.SetActive(true);
                        }

                        // Both local and remote avatars get a handle. This is what the next
                        // comparison in updateAvatars sees as existing, so the avatar is not
                        // reported as added again.
                        avatarManager.handles.avatarTable.Add(
                            avatarId,
                            new AvatarDescriptionHandle { avatarDescription = avatarDescription }
                        );
                    }
                );
                
                // Equipped items are only scanned when the last comparison added something;
                // itemInfoForPool is still cleared below in either case.
                if (gameMatch.gamestate.comparer.tables.added.Count > 0)
                {
                    itemsQuery.Exec(
                        tables,
                        tables,
                        gameMatch.gamestate.items, 
                        (
                            equippedItemId,
                            ref equippedItem,
                            avatarId,
                            ref avatar,
                            itemId,
                            ref item
                        ) =>
                        {
                            // Only items of avatars added in this pass are considered.
                            if (!gameMatch.gamestate.comparer.tables.added.Exists(avatarId))
                            {
                                return;
                            }
                            // Weapons are recorded as item id and name pairs, and helmet, pants
                            // and body gear as clothes names. Other slots are not used for pools.
                            if (avatarManager.itemInfoForPool.TryGetValue(avatarId, out var itemInfo))
                            {
                                if (equippedItem.slot == EquipmentSlot.PrimaryWeapon ||
                                    equippedItem.slot == EquipmentSlot.SecondaryWeapon)
                                {
                                    itemInfo.weapons.Add(
                                        new KeyValuePair<ulong, string>(
                                            itemId,
                                            item.name
                                        )
                                    );
                                }
                                else if (equippedItem.slot == EquipmentSlot.Helmet ||
                                         equippedItem.slot == EquipmentSlot.Pants ||
                                         equippedItem.slot == EquipmentSlot.BodyGear)
                                {
                                    itemInfo.clothes.Add(item.name);
                                }
                            }

                            // The rest only rebuilds the local player's first-person weapons.
                            if (avatarId != gameMatch.localAvatarID) return;

                            // currentWeapon holds an equipped-item id, so it is compared with
                            // equippedItemId, while the description ids hold item ids.
                            var currentWeapon = tables.currentWeapon.GetCopy(avatarId).weapon;
                            if (equippedItem.slot == EquipmentSlot.PrimaryWeapon)
                            {
                                // The weapon is rebuilt only when its item changed. An id of 0
                                // means the description from CreateLocalAvatar is still unused and
                                // is filled in place. Otherwise the old description, loader and
                                // every mod component are destroyed and fresh ones are added. For
                                // example, replacing primary item 17 with 23 destroys the set
                                // built for 17 and loads 23.
                                if (firstPersonPrimaryWeaponDescription.id != itemId)
                                {
                                    if (firstPersonPrimaryWeaponDescription.id != 0)
                                    {
                                        UnityEngine.Object.Destroy(firstPersonPrimaryWeaponDescription);
                                        UnityEngine.Object.Destroy(firstPersonPrimaryWeaponLoader);
                                        foreach (var modComponent in firstPersonPrimaryModComponents)
                                            UnityEngine.Object.Destroy(modComponent);
                                        firstPersonPrimaryModComponents.Clear();

                                        firstPersonPrimaryWeaponDescription = firstPersonAvatar.AddComponent<WeaponDescription>();
                                        firstPersonPrimaryWeaponLoader =
                                            firstPersonAvatar.AddComponent<FirstPersonWeaponLoader>();
                                    }

                                    firstPersonPrimaryWeaponDescription.id = itemId;
                                    firstPersonPrimaryWeaponLoader.HandsName = "default";
                                    // Animation and aiming follow this loader only when this
                                    // equipped item is the avatar's current weapon.
                                    if (equippedItemId == currentWeapon)
                                    {
                                        firstPersonWeaponAnimationController.SetWeaponLoader(firstPersonPrimaryWeaponLoader);
                                        firstPersonCameraAimController.weaponLoader = firstPersonPrimaryWeaponLoader;
                                    }

                                    firstPersonPrimaryWeaponDescription.weaponLoader =
                                        firstPersonPrimaryWeaponLoader;
                                    firstPersonPrimaryWeaponDescription.weaponLoader.ItemName = item.name;
                                    // ItemName is set before the mods are loaded because the
                                    // default-mods lookup in weaponModLoadAction keys on that
                                    // name.
                                    weaponModLoadAction(gameMatch, firstPersonPrimaryWeaponDescription,
                                        avatarId);
                                    // The mod components are remembered so that the next change of
                                    // this weapon can destroy them.
                                    CollectModComponents(firstPersonPrimaryWeaponDescription,
                                        firstPersonPrimaryModComponents);
                                    firstPersonAvatar.AddComponent<WeaponShotEffectPoolLoader>().weaponLoader =
                                        firstPersonPrimaryWeaponDescription.weaponLoader;
                                }
                            }
                            else if (equippedItem.slot == EquipmentSlot.SecondaryWeapon)
                            {
                                // Same steps as for the primary weapon, using the secondary
                                // description, loader and mod component list.
                                if (firstPersonSecondaryWeaponDescription.id != itemId)
                                {
                                    if (firstPersonSecondaryWeaponDescription.id != 0)
                                    {
                                        UnityEngine.Object.Destroy(firstPersonSecondaryWeaponDescription);
                                        UnityEngine.Object.Destroy(firstPersonSecondaryWeaponLoader);
                                        foreach (var modComponent in firstPersonSecondaryModComponents)
                                            UnityEngine.Object.Destroy(modComponent);
                                        firstPersonSecondaryModComponents.Clear();

                                        firstPersonSecondaryWeaponDescription =
                                            firstPersonAvatar.AddComponent<WeaponDescription>();
                                        firstPersonSecondaryWeaponLoader =
                                            firstPersonAvatar.AddComponent<FirstPersonWeaponLoader>();
                                    }

                                    firstPersonSecondaryWeaponDescription.id = itemId;
                                    firstPersonSecondaryWeaponLoader.HandsName = "default";
                                    if (equippedItemId == currentWeapon)
                                    {
                                        firstPersonWeaponAnimationController.SetWeaponLoader(
                                            firstPersonSecondaryWeaponLoader
                                        );
                                        firstPersonCameraAimController.weaponLoader =
                                            firstPersonSecondaryWeaponLoader;
                                    }

                                    firstPersonSecondaryWeaponDescription.weaponLoader =
                                        firstPersonSecondaryWeaponLoader;
                                    firstPersonSecondaryWeaponDescription.weaponLoader.ItemName = item.name;
                                    weaponModLoadAction(
                                        gameMatch,
                                        firstPersonSecondaryWeaponDescription,
                                        avatarId
                                    );
                                    CollectModComponents(firstPersonSecondaryWeaponDescription,
                                        firstPersonSecondaryModComponents);
                                    firstPersonAvatar.AddComponent<WeaponShotEffectPoolLoader>()
                                        .weaponLoader = firstPersonSecondaryWeaponDescription.weaponLoader;
                                }
                            }
                        }
                    );
                    // One single-object pool is created per new loadout. When two added avatars
                    // share a loadout, the first entry enumerated supplies the clothes and
                    // weapons, and the ContainsKey check skips the rest.
                    foreach (var kvp in avatarManager.itemInfoForPool)
                    {
                        if (avatarManager.loadoutAvatarPools.ContainsKey(kvp.Value.loadout))
                            continue;
                        avatarManager.loadoutAvatarPools.Add(
                            kvp.Value.loadout,
                            new AvatarPool(
                                1,
                                kvp.Value.clothes.ToArray(),
                                kvp.Value.weapons.ToArray(),
                                false,
                                false
                            )
                        );
                    }
                }

                avatarManager.itemInfoForPool.Clear();
            };
        }

        /// <summary>
        /// Gathers the slot list, loaders and applier that weaponModLoadAction added, skipping any
        /// that were not created, so they can be destroyed together later.
        /// </summary>
        private static void CollectModComponents(WeaponDescription description, List<Component> components)
        {
            if (description.weaponModSlotList != null)
                components.Add(description.weaponModSlotList);
            if (description.weaponModLoaders != null)
                components.AddRange(description.weaponModLoaders);
            if (description.weaponModApplier != null)
                components.Add(description.weaponModApplier);
        }

        /// <summary>
        /// Items gathered for one avatar. weapons uses the same item id and name pair shape as the
        /// default pool's weapon list.
        /// </summary>
        private class ItemInfo
        {
            public ulong loadout;
            public readonly List<string> clothes = new List<string>();
            public readonly List<KeyValuePair<ulong, string>> weapons = new List<KeyValuePair<ulong, string>>();
        }

        /// <summary>
        /// Forced removal: no corpse is left even when the game state has one, and the handle is
        /// deleted at once instead of through a deferred deleter. An unknown id does nothing.
        /// </summary>
        public void RemoveAvatar(ulong avatarId)
        {
            var a = GetAvatarDescription(avatarId);

            if (a != null)
            {
                RemoveAvatar(a, true);
                handles.avatarTable.Delete(avatarId);
            }
        }

        /// <summary>
        /// The local avatar and remote avatars die differently, because only remote ones are pooled
        /// objects that can themselves lie as corpses.
        /// </summary>
        private void RemoveAvatar(AvatarDescription avatarDescription, bool force)
        {
            if (avatarDescription.isLocalAvatar)
            {
                FirstPersonDeath(avatarDescription, force);
            }
            else
            {
                ThirdPersonDeath(avatarDescription, force);
            }
        }

        /// <summary>
        /// SetLocalAvatarEnabled(false) resets the local id to 0, so an avatarId of 0 returns the
        /// local description while no local avatar is alive.
        /// </summary>
        public AvatarDescription GetAvatarDescription(ulong avatarId)
        {
            if (avatarId == firstPersonAvatarDescription.id)
                return firstPersonAvatarDescription;
            var descriptionHandle = default(AvatarDescriptionHandle);
            return handles.avatarTable.TryGetCopy(avatarId, ref descriptionHandle) ? descriptionHandle.avatarDescription : null;
        }

        /// <summary>
        /// Row of Handles.avatarTable, keyed by avatar id.
        /// </summary>
        public struct AvatarDescriptionHandle : ES.IComponent
        {
            public AvatarDescription avatarDescription;
        }

        /// <summary>
        /// For each live avatar, finds the last shot row whose shooter is that avatar's id and
        /// stores its tick as lastShotTick. A result of 0 counts as no shot and leaves the previous
        /// tick in place.
        /// </summary>
        public Action MakeProcessorClientShot(ES.QueryExecutor queryExecutor)
        {
            var query = new ES.Query()
                .Join<Handles>()
                .Components<AvatarDescriptionHandle>(ts => ts.avatarTable)
                .Prepare(queryExecutor);

            return () =>
            {
                var gs = GameMatch.instance.gamestate;
                query.Exec(
                    handles,
                    (
                        handleId,
                        ref handle
                    ) =>
                    {
                        var tempShot = gs.tables.shot.Last(s =>
                            s.shooter == handleId
                        );
                        if (tempShot != 0)
                            handle.avatarDescription.lastShotTick = gs.tables.shot.GetCopy(tempShot).tick;
                    }
                );
            };
        }

        /// <summary>
        /// Copies each live avatar's character state row, matched by the same id, onto its
        /// description on every frame.
        /// </summary>
        public Action MakeProcessorClientCharState(ES.QueryExecutor queryExecutor)
        {
            var query = new ES.Query()
                .Join<Handles>()
                .Components<AvatarDescriptionHandle>(ts => ts.avatarTable)
                .Join<GameStateTables>()
                .Components<Common.CharacterState>(ts => ts.characterState)
                .Prepare(queryExecutor);

            return () =>
            {
                var gs = GameMatch.instance.gamestate;
                query.Exec(
                    handles,
                    gs.tables,
                    (
                        handleId,
                        ref handle,
                        charId,
                        ref charState
                    ) =>
                    {
                        // The tick stored is the game state's current time, not a time taken from
                        // the row, and it is refreshed on every frame that the row exists.
                        handle.avatarDescription.lastCharStateTick = gs.Time;
                        handle.avatarDescription.charState = charState;
                    }
                );
            };
        }

        /// <summary>
        /// Hands a pending fall speed to the local avatar once. A nonzero value becomes
        /// landingSpeed, and fallSpeed is then reset so the same landing is not applied twice. A
        /// zero fall speed leaves landingSpeed unchanged, and without a local avatar the value
        /// stays pending.
        /// </summary>
        public void ProcessClientLanding()
        {
            if (LocalAvatarDescription != null)
            {
                if (GameMatch.instance.fallSpeed != 0)
                {
                    LocalAvatarDescription.landingSpeed = GameMatch.instance.fallSpeed;
                }

                GameMatch.instance.fallSpeed = 0;
            }
        }

        /// <summary>
        /// Releases all corpses immediately, whatever the game state holds.
        /// </summary>
        public void ForceDeleteCorpses()
        {
            forceDeleteCorpses();
        }

        /// <summary>
        /// Compares corpse handles with the game state's corpse rows. For each corpse the state no
        /// longer has, the handle deletion is queued and its object returns to its pool, or is
        /// destroyed when it carries no AvatarPoolInfo. Unlike the forced variant it does not
        /// commit; the final Commit in FrameUpdate applies the queued deletions.
        /// </summary>
        private Action MakeProcessorDeleteCorpses(ES.QueryExecutor queryExecutor)
        {
            var queryDel = new ES.Query()
                .Join<ES.CompareTables>()
                .Components<ES.CompareComponent>(ts => ts.deleted)
                .Join<Handles>()
                .Components<CorpseHandle>(ts => ts.corpseTable)
                .Prepare(queryExecutor);

            return () =>
            {
                gameMatch.gamestate.comparer.Compare<CorpseHandle, Common.Game.Corpse>(
                    handles.corpseTable,
                    gameMatch.gamestate.tables.corpse, false
                );
                if (!gameMatch.gamestate.comparer.tables.deleted.Empty())
                {
                    var deleter = handles.GetDeferredDeleter(handles.corpseTable);
                    queryDel.Exec(
                        gameMatch.gamestate.comparer.tables,
                        handles,
                        (
                            delId,
                            ref del,
                            corpseId,
                            ref handle
                        ) =>
                        {
                            deleter.Delete(corpseId);
                            var poolInfo = handle.avatarObject.GetComponent<AvatarPoolInfo>();
                            if (poolInfo != null)
                            {
                                poolInfo.avatarPoolItem.pool.Put(poolInfo.avatarPoolItem);
                                // Clearing the stored pool stops addAvatars from reclaiming from
                                // it again at the next local spawn.
                                if (firstPersonAvatarCorpsePool == poolInfo.avatarPoolItem.pool)
                                    firstPersonAvatarCorpsePool = null;
                            }
                            else
                            {
                                UnityEngine.Object.Destroy(handle.avatarObject);
                            }
                        }
                    );
                }
            };
        }

        /// <summary>
        /// Releases every corpse in the handle table regardless of game state, and commits at once
        /// so the corpse table is empty when the call returns.
        /// </summary>
        private Action MakeProcessorForceDeleteCorpses(ES.QueryExecutor queryExecutor)
        {
            var queryDel = new ES.Query()
                .Join<Handles>()
                .Components<CorpseHandle>(ts => ts.corpseTable)
                .Prepare(queryExecutor);
            return () =>
            {
                var deleter = handles.GetDeferredDeleter(handles.corpseTable);
                queryDel.Exec(
                    handles,
                    (
                        corpseId,
                        ref handle
                    ) =>
                    {
                        deleter.Delete(corpseId);
                        var poolInfo = handle.avatarObject.GetComponent<AvatarPoolInfo>();
                        if (poolInfo != null)
                        {
                            poolInfo.avatarPoolItem.pool.Put(poolInfo.avatarPoolItem);
                            if (firstPersonAvatarCorpsePool == poolInfo.avatarPoolItem.pool)
                                firstPersonAvatarCorpsePool = null;
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(handle.avatarObject);
                        }
                    }
                );
                handles.Commit();
            };
        }

        /// <summary>
        /// Shows or hides the spectator camera together with its post-processing.
        /// </summary>
        private void SetSceneCameraEnabled(bool enabled)
        {
            cameraInScene.gameObject.SetActive(enabled);
            cameraInScene.GetComponent<PostProcessing>().enabled = enabled;
        }

        /// <summary>
        /// With no corpse row, in replay mode, or when forced, the view switches straight to the
        /// scene camera. A QTE death either waits for an active QteController to finish or switches
        /// at once. Any other death leaves a pooled corpse at the death spot and hands the view to
        /// a death camera. In every path the local avatar ends up disabled, either now or through
        /// the QTE cleanup action.
        /// </summary>
        private void FirstPersonDeath(AvatarDescription avatarDescription, bool force)
        {
            // The implicit bool test on a Unity object is false both for null and for destroyed
            // objects.
            if (AvatarDescription.victim)
            {
                AvatarDescription.victim.isEnemy = false;
            }
            BlurEffect.Enabled = true;
            if (!gameMatch.gamestate.tables.corpse.Exists(avatarDescription.id) || gameMatch.replayMode || force)
            {
                AudioManager.ResetAudioListener();
                SetSceneCameraEnabled(true);
                AudioManager.AttachAudioListener(cameraInScene.gameObject);
                SetLocalAvatarEnabled(false);
            }
            else
            {
                var corpse = gameMatch.gamestate.tables.corpse.GetCopy(
                    avatarDescription.id
                );

                if (corpse.dmgType == Common.Game.Damage.DamageType.QTE)
                {
                    QteController qteController = avatarDescription.gameObject.GetComponent<QteController>();

                    if (qteController != null && qteController.CurrentQteState != QteController.QteState.Inactive)
                    {
                        firstPersonPlayerSoundController.PlayDeathSound();
                        
                        // The QTE sequence keeps the first-person view, and disabling the local
                        // avatar is left to the controller's cleanup action.
                        qteController.SetCleanupAction(() =>
                        {
                            SetLocalAvatarEnabled(false);
                        });
                        
                        return;
                    }
                    
                    AudioManager.ResetAudioListener();
                    SetSceneCameraEnabled(true);
                    AudioManager.AttachAudioListener(cameraInScene.gameObject);
                    SetLocalAvatarEnabled(false);
                    
                    return;
                }
                
                // Same pool choice as in addAvatars, keyed by the loadout stored at the last local
                // spawn.
                AvatarPool pool;
                if (!loadoutAvatarPools.TryGetValue(firstPersonAvatarLoadout, out pool))
                {
                    pool = defaultAvatarPool;
                }
                else if (!pool.Ready)
                {
                    if (pool.Count == 0)
                    {
                        addCorpseToPool(this, pool);
                    }
                    else
                    {
                        pool = defaultAvatarPool;
                    }
                }

                if (pool == defaultAvatarPool && pool.Count == 0)
                    addCorpseToPool(this, pool);
                var corpseItem = pool.Get();
                var corpse2 = corpseItem.avatarGameObject;
                // The corpse handle is keyed by the dead avatar's id, so the corpse comparison in
                // deleteCorpses releases it once the state's corpse row goes away.
                handles.corpseTable.Add(
                    avatarDescription.id,
                    new CorpseHandle { avatarObject = corpse2 }
                );
                var skinAnimationLoader = corpseItem.skinAnimationLoader;
                if (skinAnimationLoader != null)
                {
                    skinAnimationLoader.Animator.SetTrigger("death");
                }

                firstPersonPlayerSoundController.PlayDeathSound();
                // The death camera starts at the death position with the first-person camera's
                // rotation, and its animator gets the killer id set through SetKillerId.
                deathCamera = new GameObject("Death Camera");
                AudioManager.ResetAudioListener();
                var firstPersonCamera =
                    deathCamera.AddComponent<FirstPersonCamera>();
                var deathCameraAnimator =
                    deathCamera.AddComponent<DeathCameraAnimator>();
                deathCameraAnimator.avatarManager = this;
                deathCameraAnimator.killerId = killerId;
                deathCameraAnimator.deathPosition = avatarDescription.transform.position;
                AudioManager.AttachAudioListener(deathCamera);
                deathCamera.transform.position = avatarDescription.transform.position;
                deathCamera.transform.rotation = firstPersonCameraWithWeaponCamera.transform.rotation;
                corpse2.transform.position = avatarDescription.transform.position;
                corpse2.transform.rotation = avatarDescription.transform.rotation;
                // Stored so the corpse goes back to its pool when the local player spawns again.
                firstPersonAvatarCorpsePool = pool;
                SetLocalAvatarEnabled(false);
            }
        }

        /// <summary>
        /// The value is passed to the death camera at the next local death and reset to 0 at the
        /// next local spawn.
        /// </summary>
        public void SetKillerId(ulong id)
        {
            killerId = id;
        }

        private Shader maskShader;
        private Shader standardShader;

        /// <summary>
        /// With no corpse row, or when forced, the avatar is hidden and returned to its pool, or
        /// destroyed if it has no AvatarPoolInfo. Otherwise the object itself becomes the corpse:
        /// it plays a death animation, its shown weapons go ragdoll, its components are switched
        /// off, and it gets a corpse handle that deleteCorpses releases later.
        /// </summary>
        private void ThirdPersonDeath(AvatarDescription avatarDescription, bool force)
        {
            avatarDescription.isEnemy = false;
            var avatarPoolInfo = avatarDescription.gameObject.GetComponent<AvatarPoolInfo>();
            if (!gameMatch.gamestate.tables.corpse.Exists(
                        avatarDescription.id
                    )
                || force)
            {
                if (avatarPoolInfo != null)
                {
                    avatarPoolInfo.avatarPoolItem.moveSway.enabled = false;
                    avatarPoolInfo.avatarPoolItem.playerSoundController.enabled = false;
                    avatarPoolInfo.avatarPoolItem.characterAnimationController.enabled = false;
                    avatarDescription.capsuleCollider.enabled = false;
                    avatarDescription.enabled = false;
                    avatarDescription.aimObject.SetActive(false);
                    avatarPoolInfo.avatarPoolItem.pool.Put(avatarPoolInfo.avatarPoolItem);
                }
                else
                {
                    UnityEngine.Object.Destroy(avatarDescription.gameObject);
                }
            }
            else
            {
                avatarPoolInfo.avatarPoolItem.playerSoundController.PlayDeathSound();
                avatarPoolInfo.avatarPoolItem.headShotAnimation.enabled = false;
                var corpse = gameMatch.gamestate.tables.corpse.GetCopy(avatarDescription.id);
                var skinAnimationLoader =
                    avatarPoolInfo.avatarPoolItem.skinAnimationLoader;
                if (skinAnimationLoader != null)
                {
                    // QTE kills play the qte_lose trigger instead of death.
                    if (corpse.dmgType != Common.Game.Damage.DamageType.QTE)
                    {
                        skinAnimationLoader.Animator.SetTrigger("death");
                    }
                    else
                    {
                        skinAnimationLoader.Animator.SetTrigger("qte_lose");
                    }
                }

                // Only weapons that are currently shown switch to ragdoll.
                var weaponDescriptions = avatarDescription.gameObject.GetComponents<WeaponDescription>();
                foreach (var weaponDescription in weaponDescriptions)
                {
                    if (weaponDescription.WeaponEnabled)
                    {
                        weaponDescription.weaponLoader.SetRagdollEnabled(true);
                    }
                }

                var avatarPoolItem = avatarPoolInfo.avatarPoolItem;
                avatarPoolItem.moveSway.enabled = false;
                avatarPoolItem.playerSoundController.enabled = false;
                avatarPoolItem.characterAnimationController.enabled = false;
                avatarDescription.enabled = false;
                avatarDescription.capsuleCollider.enabled = false;
                avatarDescription.aimObject.SetActive(false);
                handles.corpseTable.Add(
                    avatarDescription.id,
                    new CorpseHandle { avatarObject = avatarDescription.gameObject }
                );
            }
        }

        /// <summary>
        /// Compares avatar handles with the game state's avatar rows. Every avatar the state no
        /// longer has dies unforced, so it leaves a corpse when a corpse row exists, and its handle
        /// is deleted. Then addAvatars spawns the newcomers from the same comparison.
        /// </summary>
        private Action MakeProcessorUpdateAvatars(ES.QueryExecutor queryExecutor)
        {
            var queryDel = new ES.Query()
                .Join<ES.CompareTables>()
                .Components<ES.CompareComponent>(ts => ts.deleted)
                .Join<Handles>()
                .Components<AvatarDescriptionHandle>(ts => ts.avatarTable)
                .Prepare(queryExecutor);

            return () =>
            {
                gameMatch.gamestate.comparer.Compare<AvatarDescriptionHandle, Avatar>(
                    handles.avatarTable,
                    gameMatch.gamestate.tables.avatar, false
                );
                if (!gameMatch.gamestate.comparer.tables.deleted.Empty())
                {
                    var deleter = handles.GetDeferredDeleter(handles.avatarTable);
                    queryDel.Exec(
                        gameMatch.gamestate.comparer.tables,
                        handles,
                        (
                            delId,
                            ref del,
                            handleId,
                            ref handle
                        ) =>
                        {
                            RemoveAvatar(handle.avatarDescription, false);

                            deleter.Delete(handleId);
                        }
                    );
                    // Committing here removes the handles of deleted avatars before addAvatars
                    // reads and extends the table.
                    handles.Commit();
                }

                addAvatars(this);
            };
        }

        private Action MakeProcessorUpdateMarkers(ES.QueryExecutor queryExecutor)
        {
            var queryDel = new ES.Query()
                .Join<GameStateTables>()
                .Components<Marker>(ts => ts.marker)
                .Join<Handles>()
                .Components<AvatarDescriptionHandle>(ts => ts.avatarTable)
                .Prepare(queryExecutor);

            return () =>
            {
            };
        }

        /// <summary>
        /// All three local accessors return null while the local id is 0, that is, before the first
        /// spawn and after every death.
        /// </summary>
        public Camera LocalAvatarCamera
        {
            get
            {
                if (firstPersonAvatarDescription.id != 0)
                {
                    return firstPersonCameraWithWeaponCamera.WorldCamera;
                }

                return null;
            }
        }

        public FirstPersonCameraWithWeaponCamera LocalAvatarCameraWithWeaponCamera
        {
            get
            {
                if (firstPersonAvatarDescription.id != 0)
                {
                    return firstPersonCameraWithWeaponCamera;
                }

                return null;
            }
        }

        public AvatarDescription LocalAvatarDescription
        {
            get
            {
                if (firstPersonAvatarDescription.id != 0)
                {
                    return firstPersonAvatarDescription;
                }

                return null;
            }
        }

        /// <summary>
        /// Table set shared by the processors, with every table keyed by avatar id.
        /// </summary>
        public class Handles : ES.TableSet<Handles>
        {
            public ES.Table<AvatarDescriptionHandle> avatarTable;
            public ES.Table<CorpseHandle> corpseTable;
            public ES.Table<MarkerHandle> marker;
        }

        /// <summary>
        /// The object is either a pool item taken for a local corpse or the remote avatar's own
        /// object.
        /// </summary>
        public struct CorpseHandle : ES.IComponent
        {
            public GameObject avatarObject;
        }

        /// <summary>
        /// Builds the single first-person avatar object, destroying any earlier one, and leaves it
        /// disabled with id 0 until addAvatars spawns it. FrameUpdate reads
        /// firstPersonAvatarDescription through LocalAvatarDescription, so this must run before the
        /// first frame update.
        /// </summary>
        public void CreateLocalAvatar()
        {
            if (firstPersonAvatar != null)
            {
                UnityEngine.Object.Destroy(firstPersonAvatar);
            }

            firstPersonAvatar = new GameObject("LocalAvatar");
            firstPersonAvatarDescription = firstPersonAvatar.AddComponent<AvatarDescription>();
            firstPersonMoveSway = firstPersonAvatar.AddComponent<MoveSway>();
            firstPersonCameraLandingSway = firstPersonAvatar.AddComponent<FirstPersonCameraLandingSway>();
            firstPersonCameraWithWeaponCamera = firstPersonAvatar.AddComponent<FirstPersonCameraWithWeaponCamera>();
            firstPersonCameraAnimationController = firstPersonAvatar.AddComponent<FirstPersonCameraAnimationController>();
            firstPersonPlayerSoundController = firstPersonAvatar.AddComponent<FirstPersonPlayerSoundController>();
            firstPersonHandsItemSkeletonLoader = firstPersonAvatar.AddComponent<HandsItemSkeletonLoader>();
            // Knife and grenade hand items start with their default animation clips and models.
            firstPersonHandsItemSkeletonLoader.GetHandsItemAnimationClipLoader(
                ItemAnimationClipType.Knife
            ).ItemName = "item_knife_default";
            firstPersonHandsItemSkeletonLoader.GetHandsItemAnimationClipLoader(
                ItemAnimationClipType.Grenade
            ).ItemName = "item_grenade_default";
            firstPersonHandsItemSkeletonLoader.GetHandsItemModelLoader(
                ItemAnimationClipType.Knife
            ).ItemName = "item_knife_default";
            firstPersonHandsItemSkeletonLoader.GetHandsItemModelLoader(
                ItemAnimationClipType.Grenade
            ).ItemName = "item_grenade_default";
            firstPersonHandsItemAnimationController =
                firstPersonAvatar.AddComponent<FirstPersonHandsItemAnimationController>();
            firstPersonHandsItemAnimationController.SetSkeletonLoader(firstPersonHandsItemSkeletonLoader);
            // Primary and secondary descriptions start with id 0, which addAvatars treats as
            // unused and fills in place.
            firstPersonPrimaryWeaponDescription = firstPersonAvatar.AddComponent<WeaponDescription>();
            firstPersonPrimaryWeaponLoader = firstPersonAvatar.AddComponent<FirstPersonWeaponLoader>();
            firstPersonSecondaryWeaponDescription = firstPersonAvatar.AddComponent<WeaponDescription>();
            firstPersonSecondaryWeaponLoader = firstPersonAvatar.AddComponent<FirstPersonWeaponLoader>();
            firstPersonWeaponAnimationController = firstPersonAvatar.AddComponent<FirstPersonWeaponAnimationController>();
            firstPersonCameraAimController = firstPersonAvatar.AddComponent<CameraAimController>();
           

            // The bleed and replay effects sit on the world camera object, which
            // SetLocalAvatarEnabled activates and deactivates.
            firstPersonBleedEffect =
                firstPersonCameraWithWeaponCamera.WorldCameraObject.AddComponent<BleedEffect>();
            firstPersonReplayEffect =
                firstPersonCameraWithWeaponCamera.WorldCameraObject.AddComponent<ReplayEffect>();
            firstPersonPrimaryModComponents = new List<Component>();
            firstPersonSecondaryModComponents = new List<Component>();

            firstPersonHandsItemSkeletonLoader.HandsName = "default";
            firstPersonHandsItemSkeletonLoader.ItemName = "item_knife_default";
            firstPersonAvatar.AddComponent<QteController>();

            SetLocalAvatarEnabled(false);
        }

        /// <summary>
        /// Switches every first-person component together, so the local avatar is either fully
        /// active or fully inert.
        /// </summary>
        private void SetLocalAvatarEnabled(bool enabled)
        {
            firstPersonAvatarDescription.enabled = enabled;
            firstPersonMoveSway.enabled = enabled;
            firstPersonCameraLandingSway.enabled = enabled;
            firstPersonCameraWithWeaponCamera.enabled = enabled;
            firstPersonCameraAnimationController.enabled = enabled;
            firstPersonPlayerSoundController.enabled = enabled;
            firstPersonHandsItemSkeletonLoader.enabled = enabled;
            firstPersonHandsItemAnimationController.enabled = enabled;
            firstPersonPrimaryWeaponDescription.enabled = enabled;
            firstPersonPrimaryWeaponLoader.enabled = enabled;
            firstPersonSecondaryWeaponDescription.enabled = enabled;
            firstPersonSecondaryWeaponLoader.enabled = enabled;
            firstPersonWeaponAnimationController.enabled = enabled;
            firstPersonCameraAimController.enabled = enabled;

            firstPersonCameraWithWeaponCamera.WorldCameraObject.SetActive(enabled);
            if (!enabled)
            {
                // On disable, the weapon root is moved to (0, -200, 0) and the id is reset to 0,
                // which makes the Local accessors return null. On enable, the camera is
                // reattached.
                firstPersonCameraWithWeaponCamera.WeaponMainRootObject.transform.position = new Vector3(0, -200, 0);
                firstPersonAvatarDescription.id = 0;
            }
            else
            {
                firstPersonCameraWithWeaponCamera.AttachCamera();
            }
        }

        /// <summary>
        /// Shows only the weapon whose item id matches, unless hideWeapon is set. If the matching
        /// weapon was hidden before this call, animation and aiming switch to its loader. Example:
        /// primary 5 is shown and secondary 9 is hidden, and a call with 9 hides 5, shows 9 and
        /// moves the controllers to 9's loader; calling again with 9 changes nothing. If both ids
        /// match, the secondary wins.
        /// </summary>
        public void SetLocalAvatarCurrentWeapon(ulong itemId, bool hideWeapon)
        {
            WeaponDescription hiddenWeaponDescription = null;
            var forEnabledPrimaryWeapon = firstPersonPrimaryWeaponDescription.id == itemId;
            if (!firstPersonPrimaryWeaponDescription.WeaponEnabled)
            {
                if (forEnabledPrimaryWeapon)
                {
                    hiddenWeaponDescription = firstPersonPrimaryWeaponDescription;
                }
            }

            firstPersonPrimaryWeaponDescription.WeaponEnabled = forEnabledPrimaryWeapon && !hideWeapon;
            var forEnabledSecondaryWeapon = firstPersonSecondaryWeaponDescription.id == itemId;
            if (!firstPersonSecondaryWeaponDescription.WeaponEnabled)
            {
                if (forEnabledSecondaryWeapon)
                {
                    hiddenWeaponDescription = firstPersonSecondaryWeaponDescription;
                }
            }

            firstPersonSecondaryWeaponDescription.WeaponEnabled = forEnabledSecondaryWeapon && !hideWeapon;
            if (hiddenWeaponDescription == null) return;
            firstPersonWeaponAnimationController.SetWeaponLoader(hiddenWeaponDescription.weaponLoader);
            firstPersonCameraAimController.weaponLoader = hiddenWeaponDescription.weaponLoader;
        }

        /// <summary>
        /// Loadout of the last local spawn; FirstPersonDeath uses it to pick the corpse pool.
        /// </summary>
        private ulong firstPersonAvatarLoadout = 0;
        private ulong killerId;

        private GameObject firstPersonAvatar;
        private AvatarDescription firstPersonAvatarDescription;
        private MoveSway firstPersonMoveSway;
        private WeaponDescription firstPersonPrimaryWeaponDescription;
        private WeaponDescription firstPersonSecondaryWeaponDescription;
        private FirstPersonWeaponLoader firstPersonPrimaryWeaponLoader;
        private FirstPersonWeaponLoader firstPersonSecondaryWeaponLoader;
        private FirstPersonWeaponAnimationController firstPersonWeaponAnimationController;
        private CameraAimController firstPersonCameraAimController;

        private FirstPersonCameraLandingSway firstPersonCameraLandingSway;
        private FirstPersonCameraWithWeaponCamera firstPersonCameraWithWeaponCamera;
        private FirstPersonCameraAnimationController firstPersonCameraAnimationController;
        private FirstPersonPlayerSoundController firstPersonPlayerSoundController;
        private HandsItemSkeletonLoader firstPersonHandsItemSkeletonLoader;
        private FirstPersonHandsItemAnimationController firstPersonHandsItemAnimationController;
        /// <summary>
        /// Mod components currently attached for each first-person weapon, destroyed when that
        /// weapon's item changes.
        /// </summary>
        private List<Component> firstPersonPrimaryModComponents;
        private List<Component> firstPersonSecondaryModComponents;

        private BleedEffect firstPersonBleedEffect;
        private ReplayEffect firstPersonReplayEffect;
        /// <summary>
        /// Pool that holds the local player's current corpse, or null when there is no such corpse.
        /// </summary>
        private AvatarPool firstPersonAvatarCorpsePool = null;
    }
}
