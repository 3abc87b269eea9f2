/*
 * Loads first-person weapons and the animation clips for hand-held items, asynchronously and piece
 * by piece. When description bytes arrive, FirstPersonWeaponLoader deserializes a
 * WeaponModelDescription and requests the weapon model and the weapon animation bundles in
 * parallel. The model callback registers sounds and starts CreateWeapon, which polls until both
 * prefabs are present. CreateWeapon then builds the weapon from the animation prefab, merges the
 * model mesh into it, can parent it under the camera pivot, sets up animator layers and raises
 * OnWeaponCreated. Hands load separately through HandsName and are merged by CreateHands once a
 * weapon exists; Clear tears all of this down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Game;
using GameClient;
using GameClient.Audio;
using GameClient.Player;
using GameClient.Resources;
using GameClient.Inventory.Weapons;
using UnityEngine;
using Debug = Common.Debug;

namespace GameClient.Inventory.Loaders
{
    /// <summary>
    /// Base for weapon loaders: holds the audio handles and events that InitSound overrides fill
    /// in, the live weapon instance with its animator data, and the created and destroyed
    /// notifications.
    /// </summary>
    public abstract class WeaponLoader : ItemDescriptionBytesLoader
    {
        #region Fields

        /// <summary>
        /// Built in CreateWeapon from ShotAudioClip each time a weapon is created, so it is null
        /// until the first weapon exists.
        /// </summary>
        public AudioEvent ShotAudioEvent;
        protected AudioClipHandle ShotAudioClip;

        /// <summary>
        /// Magazine reload clips are registered by InitSound only as a set of three; if any sound
        /// name is empty, none of them is assigned.
        /// </summary>
        protected AudioClipHandle unloadMagClip;
        protected AudioClipHandle loadMagClip;
        protected AudioClipHandle boltMagClip;
        public AudioEvent fullReloadingEvent;
        public AudioEvent partialReloadingEvent;

        /// <summary>
        /// One-by-one reload clips follow the same rule: all three sound names must be non-empty,
        /// or none of the clips is assigned.
        /// </summary>
        protected AudioClipHandle oneByOneStartClip;
        protected AudioClipHandle oneByOneCycleClip;
        protected AudioClipHandle oneByOneEndClip;
        public AudioEvent oneByOneStartReloadEvent;
        /// <summary>
        /// The auto-resetting chain that sits behind oneByOneCycleReloadEvent, exposed here apart
        /// from its event.
        /// </summary>
        public ChainAudioHandle oneByOneCycleHandle;
        public AudioEvent oneByOneCycleReloadEvent;
        public AudioEvent oneByOneEndReloadEvent;

        #endregion //Fields

        #region Events and Properties

        public delegate void WeaponChange(WeaponLoader weaponLoader);
        /// <summary>
        /// Backing delegate for OnWeaponCreated; the custom accessors below change it without
        /// locks.
        /// </summary>
        private WeaponChange OnWeaponCreatedEvent;
        public event WeaponChange OnWeaponCreated
        {
            // Lock-free add: take a snapshot, combine, and CompareExchange the result in only if
            // the field still holds the snapshot. If another thread changed it in between, the
            // returned value differs, and the loop retries from that newer delegate. The casts to
            // object force a reference comparison instead of the delegate value equality of ==.
            add
            {
                WeaponChange current = OnWeaponCreatedEvent;
                WeaponChange temp;
                do
                {
                    temp = current;
                    WeaponChange newtemp = temp + value;
                    current = System.Threading.Interlocked.CompareExchange
                        <WeaponChange>(ref OnWeaponCreatedEvent, newtemp, temp);
                }
                    while ((object)current != (object)temp);
            }
            // Lock-free remove with the same compare-and-swap retry loop as add, using delegate
            // subtraction.
            remove
            {
                WeaponChange current = OnWeaponCreatedEvent;
                WeaponChange temp;
                do
                {
                    temp = current;
                    WeaponChange newtemp = temp - value;
                    current = System.Threading.Interlocked.CompareExchange
                        <WeaponChange>(ref OnWeaponCreatedEvent, newtemp, temp);
                }
                    while ((object)current != (object)temp);
            }
        }

        /// <summary>
        /// Backing delegate for OnWeaponDestroyed, guarded by the same compare-and-swap accessors.
        /// </summary>
        private WeaponChange OnWeaponDestroyedEvent;
        public event WeaponChange OnWeaponDestroyed
        {
            add
            {
                WeaponChange current = OnWeaponDestroyedEvent;
                WeaponChange temp;
                do
                {
                    temp = current;
                    WeaponChange newtemp = temp + value;
                    current = System.Threading.Interlocked.CompareExchange
                        <WeaponChange>(ref OnWeaponDestroyedEvent, newtemp, temp);
                }
                    while ((object)current != (object)temp);
            }
            remove
            {
                WeaponChange current = OnWeaponDestroyedEvent;
                WeaponChange temp;
                do
                {
                    temp = current;
                    WeaponChange newtemp = temp - value;
                    current = System.Threading.Interlocked.CompareExchange
                        <WeaponChange>(ref OnWeaponDestroyedEvent, newtemp, temp);
                }
                    while ((object)current != (object)temp);
            }
        }

        /// <summary>
        /// Resource name of the shot effect to spawn. The first-person override picks an in-aim
        /// variant based on the local avatar's aiming state.
        /// </summary>
        public abstract string WeaponShotEffectName { get; }
        public GameObject Weapon { get; protected set; }
        public Transform WeaponShotEffectTransform { get; protected set; }
        public Animator Animator { get; protected set; }
        public WeaponModelDescription Description { get; protected set; }
        /// <summary>
        /// The three layer indices come from WeaponUtility.InitializeWeaponAnimator in
        /// CreateWeapon. The base layer index is later used to play the idle-in-aim pose.
        /// </summary>
        public int BaseLayerIndex { get; protected set; }
        public int ReloadLayerIndex { get; protected set; }
        public int ShotLayerIndex { get; protected set; }
        #endregion //Events and Properties

        /// <summary>
        /// Notifies subscribers with this loader; nothing happens when there are none.
        /// </summary>
        protected void WeaponCreated()
        {
            if (OnWeaponCreatedEvent != null)
            {
                OnWeaponCreatedEvent.Invoke(this);
            }
        }

        /// <summary>
        /// Preloads sound and cache its clips.
        /// </summary>
        protected virtual void InitSound()
        {
            // Reload sounds are registered as all-or-nothing groups, each with a variation count
            // of 1, so the chains built later never miss a step.
            if (!string.IsNullOrEmpty(Description.reloadUnloadMagSound) && !string.IsNullOrEmpty(Description.reloadLoadMagSound) &&
                !string.IsNullOrEmpty(Description.reloadBoltPullSound))
            {
                unloadMagClip = AudioClipStore.Add(Description.reloadUnloadMagSound, ResourceType.Weapon, 1, false);
                loadMagClip = AudioClipStore.Add(Description.reloadLoadMagSound, ResourceType.Weapon, 1, false);
                boltMagClip = AudioClipStore.Add(Description.reloadBoltPullSound, ResourceType.Weapon, 1, false);
            }
            if (!string.IsNullOrEmpty(Description.reloadOneByOneStart) && !string.IsNullOrEmpty(Description.reloadOneByOneCycle) &&
                !string.IsNullOrEmpty(Description.reloadOneByOneEnd))
            {
                oneByOneStartClip = AudioClipStore.Add(Description.reloadOneByOneStart, ResourceType.Weapon, 1, false);
                oneByOneCycleClip = AudioClipStore.Add(Description.reloadOneByOneCycle, ResourceType.Weapon, 1, false);
                oneByOneEndClip = AudioClipStore.Add(Description.reloadOneByOneEnd, ResourceType.Weapon, 1, false);
            }
            // The shot sound is registered unconditionally, using the variation count from the
            // description.
            ShotAudioClip = AudioClipStore.Add(Description.weaponShotSoundEffect, ResourceType.Weapon, Description.weaponShotSoundEffectVariations, false);
        }

        protected void WeaponDestroyed()
        {
            if (OnWeaponDestroyedEvent != null)
            {
                OnWeaponDestroyedEvent.Invoke(this);
            }
        }

        /// <summary>
        /// Unsubscribes the base subscription, then destroys the weapon. OnWeaponDestroyed is
        /// raised only if a weapon existed, and only after Weapon is null, so handlers already see
        /// the weapon gone. Remaining references are dropped last.
        /// </summary>
        protected virtual void Clear()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }
            if (Weapon != null)
            {
                UnityEngine.Object.Destroy(Weapon);
                Weapon = null;
                WeaponDestroyed();
            }
            WeaponShotEffectTransform = null;
            Animator = null;
            Description = null;
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void ApplyDefaultPosition()
        {

        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void SetRagdollEnabled(bool enabled)
        {

        }

    }

    /// <summary>
    /// Loads a first-person weapon from its description. It combines the model, animation and hands
    /// bundles into one GameObject and attaches it to the first-person camera.
    /// </summary>
    public class FirstPersonWeaponLoader : WeaponLoader
    {
        #region Fields

        private string handsName;

        /// <summary>
        /// Meant to hold the hands instance. CreateHands destroys any existing one before merging
        /// new hands.
        /// </summary>
        protected GameObject hands;

        /// <summary>
        /// Each prefab stays null until its load callback succeeds. CreateWeapon and CreateHands
        /// poll these fields, and clear them once consumed.
        /// </summary>
        protected GameObject weaponModelPrefab;
        protected GameObject weaponAnimationPrefab;
        protected GameObject handsModelPrefab;

        /// <summary>
        /// Each asset request's subscription is kept so that a newer request can cancel the older
        /// one.
        /// </summary>
        protected Subscription currentWeaponModelSubscription;
        protected Subscription currentWeaponAnimationSubscription;
        protected Subscription currentHandsModelSubscription;

        #endregion //Fields


        #region Events and Properties

        /// <summary>
        /// Reloads hands only on an actual change. Assigning the same name again does nothing.
        /// </summary>
        public string HandsName
        {
            get { return handsName; }
            set
            {
                if (handsName == value)
                    return;

                handsName = value;
                HandsNameChanged();
            }
        }
        /// <summary>
        /// Reads the local avatar's aiming row from the match game state. Example: normalizedTime
        /// 0.5 returns firstPersonInAimShotEffect. No aiming row, or exactly 0, returns the regular
        /// firstPersonShotEffect resource name.
        /// </summary>
        public override string WeaponShotEffectName
        {
            get
            {
                GameStateTables tables = GameMatch.instance.gamestate.tables;
                ulong localAvatarId = GameMatch.instance.localAvatarID;
                if (tables.aiming.Exists(localAvatarId))
                {
                    Aiming aiming = tables.aiming.GetCopy(localAvatarId);
                    if (!aiming.normalizedTime.Equals(0.0f))
                    {
                        return Description.firstPersonInAimShotEffect;
                    }
                }
                return Description.firstPersonShotEffect.resourceName;
            }
        }
        /// <summary>
        /// Aim offset computed once per weapon by CalculateModAimPosition.
        /// </summary>
        public Vector3 ModAimPosition { get; private set; }
        public Quaternion ModAimRotation { get; private set; }
        #endregion //Events and Properties

        #region Using

        protected override ResourceType GetResourceType()
        {
            return ResourceType.Weapon;
        }

        /// <summary>
        /// The description's resource name is derived from ItemName through WeaponUtility.
        /// </summary>
        protected override string GetResourceName()
        {
            return WeaponUtility.GetWeaponModelDescriptionName(ItemName);
        }

        private FirstPersonCameraWithWeaponCamera GetFirstPersonCameraWithWeaponCameraComponent()
        {
            return GetComponent<FirstPersonCameraWithWeaponCamera>();
        }

        /// <summary>
        /// Clear runs first, so the old weapon, hands and pending coroutines are gone before the
        /// base class handles the new name.
        /// </summary>
        protected override void ItemNameChanged()
        {
            Clear();
            base.ItemNameChanged();
        }

        /// <summary>
        /// Controls whether CreateWeapon waits for the camera component and parents the weapon
        /// under it. The Free subclass returns false.
        /// </summary>
        protected virtual bool MustAttachWeapon()
        {
            return true;
        }

        /// <summary>
        /// Base teardown comes first, destroying the weapon and raising OnWeaponDestroyed.
        /// StopAllCoroutines then stops any pending CreateWeapon or CreateHands, so neither builds
        /// from stale prefabs afterwards.
        /// </summary>
        protected override void Clear()
        {
            base.Clear();

            StopAllCoroutines();

            if (currentWeaponModelSubscription != null)
            {
                currentWeaponModelSubscription.Unsubscribe();
            }

            if (hands != null)
            {
                UnityEngine.Object.Destroy(hands);
                hands = null;
            }
            weaponModelPrefab = null;
            weaponAnimationPrefab = null;
            handsModelPrefab = null;
        }

        /// <summary>
        /// Runs the same teardown as a name change when the component is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Clear();
        }

        /// <summary>
        /// Initializes hands model path.
        /// </summary>
        private void HandsNameChanged()
        {
            // The previous prefab is cleared first, so CreateHands waits for the new asset rather
            // than using the old one.
            handsModelPrefab = null;
            currentHandsModelSubscription = ResourceManager.LoadAssets(
                ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, handsName, ResourceType.Hands, ResourceFormat.Model),
                ResourceLoader.Flags.DontDropOnSceneChange,
                (s, assets) =>
                {
                    // Takes the first loaded asset as a GameObject. A wrong type yields null,
                    // which logs a fatal error and skips hand creation.
                    handsModelPrefab = assets[0] as GameObject;
                    if (handsModelPrefab == null)
                    {
                        string errorMessage = "Could not load hands model! File: \"" + s +
                                              "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                        UnityEngine.Debug.LogError(errorMessage);
                        return;
                    }
                    // CreateHands also waits for Weapon, so hands that load before the weapon are
                    // held until it exists.
                    StartCoroutine(CreateHands());
                },
                priority);
        }

        /// <summary>
        /// Initializes weapon animation and model path.
        /// </summary>
        protected override void DescriptionBytesLoaded(string url, byte[] bytes)
        {
            // Handles a newly arrived description. Earlier coroutines and the pending model
            // request are stopped, then the bytes are deserialized and validated, and model and
            // animation loads are started.
            base.DescriptionBytesLoaded(url, bytes);

            // Stops coroutines started for a previous description, so they cannot finish with
            // mixed assets.
            StopAllCoroutines();

            if (currentWeaponModelSubscription != null)
            {
                currentWeaponModelSubscription.Unsubscribe();
            }

            // Any of the three validation failures below logs the problem and returns before any
            // asset request is made.
            Description = Common.Utility.DeserializeCustomObject<WeaponModelDescription>(bytes, WeaponModelDescription.ExtraTypes);
            if (Description == null)
            {
                string errorMessage = "Could not deserialize WeaponModelDescription from file: \"" + url +
                                      "\". Use \"Weapon Model Exporter\" for building valid WeaponModelDescription!";
                ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                UnityEngine.Debug.LogError(errorMessage);
                return;
            }
            if (string.IsNullOrEmpty(Description.firstPersonWeaponModelResourceName))
            {
                string errorMessage = "Could not find weapon model name in WeaponModelDescription! File: \"" + url +
                                      "\". Use \"Weapon Model Exporter\" for building valid WeaponModelDescription!";
                ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                UnityEngine.Debug.LogError(errorMessage);
                return;
            }
            if (string.IsNullOrEmpty(Description.firstPersonWeaponAnimationResourceName))
            {
                string errorMessage = "Could not find weapon animation name in WeaponModelDescription! File: \"" + url +
                                      "\". Use \"Weapon Model Exporter\" for building valid WeaponModelDescription!";
                ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                UnityEngine.Debug.LogError(errorMessage);
                return;
            }
            // Model and animation load concurrently and may arrive in either order. For that
            // reason the model callback starts CreateWeapon, which polls until the animation is
            // present too.
            currentWeaponModelSubscription = ResourceManager.LoadAssets(
                ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, Description.firstPersonWeaponModelResourceName, ResourceType.Weapon, ResourceFormat.Model),
                ResourceLoader.Flags.DontDropOnSceneChange,
                (s, assets) =>
                {
                    weaponModelPrefab = assets[0] as GameObject;
                    if (weaponModelPrefab == null)
                    {
                        string errorMessage = "Could not load weapon model! File: \"" + s +
                                              "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                        UnityEngine.Debug.LogError(errorMessage);
                        return;
                    }

                    // Sounds are registered here, before CreateWeapon starts, so ShotAudioClip
                    // exists when CreateWeapon builds ShotAudioEvent.
                    InitSound();

                    StartCoroutine(CreateWeapon());
                },
                priority);

            if (currentWeaponAnimationSubscription != null)
            {
                currentWeaponAnimationSubscription.Unsubscribe();
            }

            currentWeaponAnimationSubscription = ResourceManager.LoadAssets(
                ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, Description.firstPersonWeaponAnimationResourceName, ResourceType.Weapon, ResourceFormat.Animation),
                ResourceLoader.Flags.DontDropOnSceneChange,
                (s, assets) =>
                {
                    // The animation callback only stores the prefab. If the prefab lacks a
                    // WeaponAnimation component, the field is reset to null, and CreateWeapon
                    // keeps waiting for this description.
                    weaponAnimationPrefab = assets[0] as GameObject;
                    if (weaponAnimationPrefab == null)
                    {
                        string errorMessage = "Could not load weapon animation! File: \"" + s +
                                              "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                        UnityEngine.Debug.LogError(errorMessage);
                        return;
                    }
                    WeaponAnimation weaponAnimation = weaponAnimationPrefab.GetComponent<WeaponAnimation>();
                    if (weaponAnimation == null)
                    {
                        weaponAnimationPrefab = null;
                        string errorMessage = "Could not find weapon animation component! File: \"" + s +
                                              "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                        UnityEngine.Debug.LogError(errorMessage);
                    }
                },
                priority);
        }

        /// <summary>
        /// Preload effect sounds for weapon and set their audio mixers group.
        /// </summary>
        protected override void InitSound()
        {
            // The base registers the clips. This override wraps them in the first-person Reloading
            // mixer group and builds the reload events.
            base.InitSound();

            if (unloadMagClip != null && loadMagClip != null && boltMagClip != null)
            {
                var unloadMagSample = new SingleAudioHandle(unloadMagClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Reloading));
                var loadMagSample = new SingleAudioHandle(loadMagClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Reloading));
                var boltMagSample = new SingleAudioHandle(boltMagClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Reloading));

                // A full reload chains unload, load and bolt pull, each placed at its offset from
                // the description. A partial reload uses the same samples without the bolt pull.
                var fullReloading = new ChainAudioHandle();
                fullReloading.AddClip(unloadMagSample, Description.reloadUnloadMagSoundOffset);
                fullReloading.AddClip(loadMagSample, Description.reloadLoadMagSoundOffset);
                fullReloading.AddClip(boltMagSample, Description.reloadBoltPullSoundOffset);
                fullReloadingEvent = new AudioEvent3DListener(fullReloading);

                var partialReloading = new ChainAudioHandle();
                partialReloading.AddClip(unloadMagSample, Description.reloadUnloadMagSoundOffset);
                partialReloading.AddClip(loadMagSample, Description.reloadLoadMagSoundOffset);
                partialReloadingEvent = new AudioEvent3DListener(partialReloading);
            }

            if (oneByOneStartClip != null && oneByOneCycleClip != null && oneByOneEndClip != null)
            {
                SingleAudioHandle oneByOneStartSample = new SingleAudioHandle(oneByOneStartClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Reloading));
                oneByOneStartReloadEvent = new AudioEvent3DListener(oneByOneStartSample);
                // The cycle chain has one clip and Autoreset enabled, so it can be played for each
                // round inserted. Start and end are single-clip events.
                oneByOneCycleHandle = new ChainAudioHandle { Autoreset = true };
                oneByOneCycleHandle.AddClip(new SingleAudioHandle(oneByOneCycleClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Reloading)), Description.reloadOneByOneCycleOffset);
                oneByOneCycleReloadEvent = new AudioEvent3DListener(oneByOneCycleHandle);
                SingleAudioHandle oneByOneEndSample = new SingleAudioHandle(oneByOneEndClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Reloading));
                oneByOneEndReloadEvent = new AudioEvent3DListener(oneByOneEndSample);
            }
        }

        /// <summary>
        /// Creates a weapon model and animation.
        /// Model is setting as child for animation.
        /// Attach animation to player camera if needed.
        /// </summary>
        protected IEnumerator CreateWeapon()
        {
            // Polls every 0.03 seconds until both prefabs are loaded.
            while (weaponAnimationPrefab == null || weaponModelPrefab == null)
            {
                yield return new WaitForSeconds(0.03f);
            }

            // Any previous weapon is destroyed and announced before the new one is built, so
            // listeners see a replacement as a destroy followed by a create.
            if (Weapon != null)
            {
                UnityEngine.Object.Destroy(Weapon);
                Weapon = null;
                WeaponDestroyed();
            }
            // Reset so that CalculateModAimPosition recomputes the offsets for the new weapon.
            calculatedModAimPosition = false;

            WeaponShotEffectTransform = null;
            Animator = null;

            // The animation prefab becomes the root of the weapon, placed at the origin with no
            // rotation.
            Weapon = UnityEngine.Object.Instantiate(weaponAnimationPrefab, new Vector3(), Quaternion.identity) as GameObject;
            UnityEngine.Object.DontDestroyOnLoad(Weapon);
            if (Weapon == null)
            {
                string errorMessage = "Could not instantiate weapon animation! Use \"Asset Exporter\" for building valid AssetBundle!";
                ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                UnityEngine.Debug.LogError(errorMessage);
            }
            else
            {
                Weapon.name = "Weapon";

                // A "Shot Effect" child is created at the description's transform path with its
                // local pose. If the path is missing, WeaponShotEffectTransform stays null.
                Transform shotEffectParent = Weapon.transform.Find(Description.firstPersonShotEffect.transformPath);
                if (shotEffectParent != null)
                {
                    WeaponShotEffectTransform = new GameObject("Shot Effect").transform;
                    WeaponShotEffectTransform.parent = shotEffectParent;
                    WeaponShotEffectTransform.localPosition = Description.firstPersonShotEffect.position;
                    WeaponShotEffectTransform.localRotation = Description.firstPersonShotEffect.rotation;
                }

                // The weapon stays inactive while the mesh is merged and while it may wait for the
                // camera below.
                Weapon.SetActive(false);
                // The model's skinned mesh is added to the weapon hierarchy, then the temporary
                // model instance is destroyed.
                var weaponModelInstance = UnityEngine.Object.Instantiate(weaponModelPrefab) as GameObject;
                SkinnedMeshTools.AddSkinnedMeshTo(weaponModelInstance, Weapon.transform);
                UnityEngine.Object.Destroy(weaponModelInstance);

                // Relayered after the merge so that the newly added mesh parts are included.
                Utility.SetLayerRecursively(Weapon, LayerMask.NameToLayer("Weapon"));

                // Subscriptions and prefabs are released, so any later build waits for freshly
                // loaded assets.
                currentWeaponModelSubscription = null;
                currentWeaponAnimationSubscription = null;

                weaponModelPrefab = null;
                weaponAnimationPrefab = null;


                // Polls every 0.03 seconds for the camera component on this GameObject, then
                // parents the weapon under its inertia pivot object.
                if (MustAttachWeapon())
                {
                    FirstPersonCameraWithWeaponCamera firstPersonCamera = GetFirstPersonCameraWithWeaponCameraComponent();
                    while(firstPersonCamera == null)
                    {
                        yield return new WaitForSeconds(0.03f);
                        firstPersonCamera = GetFirstPersonCameraWithWeaponCameraComponent();
                    }
                    Weapon.transform.parent = firstPersonCamera.WeaponInertiaPivotOffsetObject.transform;
                }
                Weapon.SetActive(true);
                int baseLayerIndex;
                int reloadLayerIndex;
                int shotLayerIndex;
                // Layer indices are read after SetActive(true).
                WeaponUtility.InitializeWeaponAnimator(Weapon, out baseLayerIndex, out reloadLayerIndex, out shotLayerIndex);
                BaseLayerIndex = baseLayerIndex;
                ReloadLayerIndex = reloadLayerIndex;
                ShotLayerIndex = shotLayerIndex;

                Animator = Weapon.GetComponent<Animator>();
                // Each new weapon gets its own shot event, routed to the first-person Shooting
                // mixer group.
                ShotAudioEvent = new AudioEvent3DListener(new MultipleAudioHandle(ShotAudioClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Shooting)));

                WeaponCreated();
                // CreateHands clears the hands subscription after a successful merge. Example:
                // swapping weapons with the same HandsName finds the subscription null, requests
                // the hands again, and CreateHands waits for that prefab.
                if (!string.IsNullOrEmpty(HandsName))
                {
                    if (currentHandsModelSubscription == null)
                    {
                        HandsNameChanged();
                    }
                    StartCoroutine(CreateHands());
                }
            }

        }

        /// <summary>
        /// Creates hands model and sets it as child for weapon.
        /// </summary>
        protected IEnumerator CreateHands()
        {
            // Polls every 0.03 seconds until both the weapon and the hands prefab exist.
            while (Weapon == null || handsModelPrefab == null)
            {
                yield return new WaitForSeconds(0.03f);
            }

            if (hands != null)
            {
                UnityEngine.Object.Destroy(hands);
                hands = null;
            }

            var handsModelInstance = UnityEngine.Object.Instantiate(handsModelPrefab, new Vector3(), Quaternion.identity) as GameObject;
            if (handsModelInstance == null)
            {
                string errorMessage = "Could not instantiate hands model! Use \"Asset Exporter\" for building valid AssetBundle!";
                ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                UnityEngine.Debug.LogError(errorMessage);
            }
            else
            {
                handsModelInstance.name = "Hands";
                // The hands mesh is merged into the weapon hierarchy the same way the model is.
                // After relayering, the prefab and subscription are released, and
                // WeaponFovController is applied.
                SkinnedMeshTools.AddSkinnedMeshTo(handsModelInstance, Weapon.transform);
                UnityEngine.Object.Destroy(handsModelInstance);

                Utility.SetLayerRecursively(Weapon, LayerMask.NameToLayer("Weapon"));
                currentHandsModelSubscription = null;
                handsModelPrefab = null;
                WeaponFovController.SetCustomMVP(Weapon, false);
            }
        }
        /// <summary>
        /// Limits the aim calculation to once per weapon. CreateWeapon resets it to false.
        /// </summary>
        private bool calculatedModAimPosition = false;

        /// <summary>
        /// Computes the transform that brings the mod's camera point to the origin in the
        /// idle-in-aim pose. It uses a temporary clone so the live weapon's animation is untouched.
        /// Example: a reference point at world (0.1, 0.2, 0.3) with identity rotation gives
        /// ModAimRotation identity and ModAimPosition (-0.1, -0.2, -0.3).
        /// </summary>
        public void CalculateModAimPosition(WeaponModLoader weaponModLoader)
        {
            if (Weapon == null || calculatedModAimPosition)
            {
                return;
            }
            calculatedModAimPosition = true;
            GameObject emptyWeapon = (GameObject) UnityEngine.Object.Instantiate(Weapon, new Vector3(),
                Quaternion.identity);

            Animator emptyWeaponAnimator = emptyWeapon.GetComponent<Animator>();

            // Update(0) after StopPlayback, and again after Play, evaluates the pose at time 0
            // without advancing the animation.
            emptyWeaponAnimator.StopPlayback();
            emptyWeaponAnimator.Update(0.0f);

            emptyWeaponAnimator.Play(AnimatorHashes.IdleInAim, BaseLayerIndex, 0.0f);
            emptyWeaponAnimator.Update(0.0f);

            // The path is built relative to the live weapon root and then looked up in the clone,
            // since their hierarchies match.
            string modAimPath = Utility.GetFullPathFromTransform(weaponModLoader.CameraPoint.transform, true, 0, Weapon.transform);
            Transform reference = emptyWeapon.transform.Find(modAimPath);

            // The position is read after the clone is rotated, so ModAimPosition is the offset in
            // the rotated frame.
            ModAimRotation = Quaternion.Inverse(reference.transform.rotation);
            emptyWeapon.transform.localRotation = ModAimRotation;
            ModAimPosition = -reference.transform.position;

            UnityEngine.Object.DestroyImmediate(emptyWeapon);
        }

        /// <summary>
        /// Duplicates every renderer with a depth-clearing material on render queue 2010. Original
        /// materials move to 2011 for the Sight shader and 2012 for those on queue 2000. The
        /// resulting order is depth clear, then sights, then the remaining weapon geometry.
        /// </summary>
        private void PrepareOverDraw()
        {
            Shader overDrawShader = Shader.Find("Custom/DepthClear");
            Material overDrawMaterial = new Material(overDrawShader);
            overDrawMaterial.renderQueue = 2010;

            Renderer[] rendererComponents = Weapon.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer1 in rendererComponents)
            {
                renderer1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

                // The renderer is detached while cloning. Both the original and the clone are then
                // parented back with worldPositionStays false, so they share the same local pose.
                Transform oldParent = renderer1.transform.parent;
                renderer1.transform.SetParent(null, false);
                Renderer renderer2 = UnityEngine.Object.Instantiate(renderer1);
                renderer1.transform.SetParent(oldParent, false);
                renderer2.transform.SetParent(oldParent, false);

                // Every material slot of the clone gets the same depth-clear material, keeping the
                // slot count equal to the original's.
                int renderersCount = renderer1.materials.Length;
                Material[] materialsForOverDraw = new Material[renderersCount];
                for (int i = 0; i < renderersCount; i++)
                {
                    materialsForOverDraw[i] = overDrawMaterial;
                    if (renderer1.materials[i].shader.name == "Sight")
                    {
                        renderer1.materials[i].renderQueue = 2011;   // render sight after over draw and before hands
                    }
                    else if (renderer1.materials[i].renderQueue == 2000)
                    {
                        renderer1.materials[i].renderQueue = 2012;
                    }
                }
                renderer2.materials = materialsForOverDraw;
            }

            rendererComponents = Weapon.GetComponentsInChildren<Renderer>();
        }
        #endregion //Using
    }
    /// <summary>
    /// Same loader, except the weapon is never parented under the first-person camera.
    /// </summary>
    public class FirstPersonWeaponLoaderFree : FirstPersonWeaponLoader
    {
        #region Using

        protected override bool MustAttachWeapon()
        {
            return false;
        }

        #endregion //Using
    }
    /// <summary>
    /// Loads an animation clip for a hand-held item and passes it to the hands skeleton.
    /// HandsItemSkeletonLoader must be assigned before the item name changes, because it is
    /// dereferenced unconditionally.
    /// </summary>
    public class HandsItemAnimationClipLoader : ItemLoader
    {
        protected Subscription itemAnimationClipSubscription;

        public AnimationClip ItemAnimationClip { get; protected set; }
        public Inventory.Items.ItemAnimationClipType Type { get; set; }
        public string RootBoneName { get; set; }
        public HandsItemSkeletonLoader HandsItemSkeletonLoader { get; set; }

        /// <summary>
        /// Cancels the previous request and drops the old clip, then requests the new one.
        /// </summary>
        protected override void ItemNameChanged()
        {
            StopAllCoroutines();

            if (itemAnimationClipSubscription != null)
            {
                itemAnimationClipSubscription.Unsubscribe();
            }

            ItemAnimationClip = null;
            // The skeleton is reset now, so it stops using the old clip, and again in the callback
            // once the new clip arrives.
            this.HandsItemSkeletonLoader.ResetAnimation();

            itemAnimationClipSubscription = ResourceManager.LoadAssets(
                ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, GetResourceName(), ResourceType.HandsItem, ResourceFormat.AnimationClip),
                ResourceLoader.Flags.DontDropOnSceneChange,
                (s, assets) =>
                {
                    // The clip and root bone name come from the AnimationClipContainer on the
                    // first loaded asset. The error fires whenever the clip is still null,
                    // including when the container holds no animation.
                    GameObject animation = assets[0] as GameObject;
                    if (animation != null)
                    {
                        var container = animation.GetComponent<AnimationBehavior.AnimationClipContainer>();
                        ItemAnimationClip = container.animation;
                        RootBoneName = container.rootBoneName;
                        this.HandsItemSkeletonLoader.ResetAnimation();
                    }
                    if (ItemAnimationClip == null)
                    {
                        string errorMessage = "Could not load item animation clip! File: \"" + s +
                                              "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Debug.LogTag.Resourcing, errorMessage);
                        UnityEngine.Debug.LogError(errorMessage);
                    }
                },
                priority);
        }

        /// <summary>
        /// Stops coroutines, cancels the pending request and drops the clip. The skeleton loader is
        /// not reset here.
        /// </summary>
        protected void Clear()
        {
            StopAllCoroutines();

            if (itemAnimationClipSubscription != null)
            {
                itemAnimationClipSubscription.Unsubscribe();
            }

            ItemAnimationClip = null;
        }

        /// <summary>
        /// Destruction runs only this class's Clear.
        /// </summary>
        protected override void OnDestroy()
        {
            Clear();
        }
    }
}
