/*
 * Builds the first-person item rig: an animated skeleton loaded from the item name, a hands mesh
 * loaded from HandsName and skinned onto it, and one animation clip loader plus one model loader
 * per clip type. Loads finish asynchronously, so coroutines poll until prefabs, the first-person
 * camera component, clips and model instances exist, then parent the skeleton to the camera's
 * weapon pivot and each model to the bone its clip loader names. ResetAnimation checks that every
 * part is ready before applying the current clip, and SetAnimationClip swaps the Action clip while
 * showing only the matching model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Debug;
using GameClient.Audio;
using GameClient.Inventory.Items;
using GameClient.Player;
using GameClient.Resources;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace GameClient.Inventory.Loaders
{
    public class HandsItemSkeletonLoader : ItemLoader
    {
        /// <summary>
        /// The instantiated skeleton; it survives scene loads and is destroyed when replaced or in
        /// OnDestroy.
        /// </summary>
        public GameObject ItemRoot { get; protected set; }

        public Animator Animator { get; protected set; }

        private string handsName;
        public string HandsName
        {
            get { return handsName; }
            set
            {
                // Assigning the same name again is ignored, so no reload starts.
                if (handsName == value)
                {
                    return;
                }
                handsName = value;
                HandsNameChanged();
            }
        }

        public bool AnimationsLoaded { get; protected set; }

        /// <summary>
        /// Created per skeleton; its Action entry is overwritten with the active clip.
        /// </summary>
        protected AnimatorOverrideController animatorOverrideController;
        protected HandsItemAnimationClipLoader[] animationClipLoaders;
        protected HandsItemModelLoader[] modelLoaders;
        /// <summary>
        /// Starts at the enum value 0, which indexes slot 0 of both loader arrays.
        /// </summary>
        protected ItemAnimationClipType currentClipType;

        protected GameObject handsSkeletonPrefab;
        protected GameObject handsModelPrefab;

        protected Subscription handsSkeletonSubscription;
        protected Subscription handsModelSubscription;

        private void Awake()
        {
            // One clip loader and one model loader per enum name, with index i mapped to enum
            // value i; the byte-cast lookups below rely on the values running 0 to count-1, e.g.
            // three names give indices 0, 1, 2.
            int count = Enum.GetNames(typeof(ItemAnimationClipType)).Length;
            animationClipLoaders = new HandsItemAnimationClipLoader[count];
            modelLoaders = new HandsItemModelLoader[count];
            for (int i = 0; i < count; i++)
            {
                animationClipLoaders[i] = gameObject.AddComponent<HandsItemAnimationClipLoader>();
                animationClipLoaders[i].HandsItemSkeletonLoader = this;
                animationClipLoaders[i].Type = (ItemAnimationClipType)i;
                modelLoaders[i] = gameObject.AddComponent<HandsItemModelLoader>();
                modelLoaders[i].SkeletonLoader = this;
            }
            AnimationsLoaded = false;
        }

        protected override void ItemNameChanged()
        {
            // Stops any CreateItem or CreateHands still waiting for the previous item before the
            // new skeleton is requested.
            StopAllCoroutines();
            if (handsSkeletonSubscription != null)
            {
                handsSkeletonSubscription.Unsubscribe();
            }
            handsSkeletonSubscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, GetResourceName(), ResourceType.Hands, ResourceFormat.Skeleton), ResourceLoader.Flags.DontDropOnSceneChange, delegate(string s, UnityEngine.Object[] assets)
            {
                handsSkeletonPrefab = assets[0] as GameObject;
                if (handsSkeletonPrefab == null)
                {
                    String error = "Could not load item animation! File: \"" + s + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                    ClientMonitor.logger.Fatal(LogTag.System, error);
                    Debug.LogError(error);
                }
                else
                {
                    StartCoroutine(CreateItem());
                }
            }, priority);
        }

        protected IEnumerator CreateItem()
        {
            // Waits in 0.03 s steps if started before the skeleton prefab has been set.
            while (handsSkeletonPrefab == null)
            {
                yield return new WaitForSeconds(0.03f);
            }
            // Clearing Animator first makes ResetAnimation report not loaded while the skeleton is
            // rebuilt.
            Animator = null;
            if (ItemRoot != null)
            {
                Destroy(ItemRoot);
            }
            ItemRoot = Instantiate(handsSkeletonPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            DontDestroyOnLoad(ItemRoot);
            if (ItemRoot == null)
            {
                ClientMonitor.logger.Fatal(LogTag.System, "Could not instantiate item animation! Use \"Asset Exporter\" for building valid AssetBundle!");
                Debug.LogError("Could not instantiate item animation! Use \"Asset Exporter\" for building valid AssetBundle!");
                yield break;
            }
            InitializeItemAnimator(ItemRoot);
            ItemRoot.name = "Item" + ItemName;
            // Dropping the prefab reference marks this load as consumed; a later CreateItem waits
            // for a new skeleton.
            handsSkeletonSubscription = null;
            handsSkeletonPrefab = null;
            // The camera component is looked up on this same GameObject and may not be there yet,
            // so the lookup repeats every 0.03 s until it appears.
            FirstPersonCameraWithWeaponCamera firstPersonCamera = GetFirstPersonCameraWithWeaponCameraComponent();
            while (firstPersonCamera == null)
            {
                yield return new WaitForSeconds(0.03f);
                firstPersonCamera = GetFirstPersonCameraWithWeaponCameraComponent();
            }
            ItemRoot.transform.parent = firstPersonCamera.WeaponInertiaPivotOffsetObject.transform;
            ItemRoot.SetActive(true);
            ItemRoot.transform.localPosition = new Vector3(0.12f, -1.58f, 0);
            ItemRoot.transform.localRotation = Quaternion.identity;
            Animator = ItemRoot.GetComponent<Animator>();
            int count = Enum.GetNames(typeof(ItemAnimationClipType)).Length;
            // Each model not already under the new skeleton is reattached to the bone named by its
            // clip loader, waiting frame by frame until that clip has loaded, because the bone
            // name comes from it.
            for (int i = 0; i < count; i++)
            {
                if (modelLoaders[i].ItemRoot == null || !modelLoaders[i].ItemRoot.IsChildOf(ItemRoot.transform))
                {
                    while (animationClipLoaders[i].ItemAnimationClip == null)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    String boneName = animationClipLoaders[i].RootBoneName;
                    modelLoaders[i].ItemRoot = Utility.FindChildRecursively(ItemRoot.transform, boneName);
                    modelLoaders[i].AssignToRoot();
                }
            }
            // Hands are rebuilt for every new skeleton; a new hands load is requested only when no
            // hands subscription is pending, since CreateHands clears it after use.
            if (!String.IsNullOrEmpty(HandsName))
            {
                if (handsModelSubscription == null)
                {
                    HandsNameChanged();
                }
                StartCoroutine(CreateHands());
            }
            // If clips or model instances are still missing, AnimationsLoaded stays false until a
            // model loader calls ResetAnimation again.
            ResetAnimation();
        }

        private void InitializeItemAnimator(GameObject itemObject)
        {
            var itemAnimator = itemObject.GetComponent<Animator>();
            // The base controller comes from Resources and is wrapped in an override so clips can
            // be swapped per clip type; Update(0) applies the new controller at once.
            var baseAnimatorController = UnityEngine.Resources.Load<RuntimeAnimatorController>("Animators/Item");
            animatorOverrideController = new AnimatorOverrideController();
            animatorOverrideController.name = "Override item animation controller";
            animatorOverrideController.runtimeAnimatorController = baseAnimatorController;
            itemAnimator.runtimeAnimatorController = animatorOverrideController;
            itemAnimator.Update(0);
        }

        protected IEnumerator CreateHands()
        {
            // Waits for both the skeleton and the hands prefab, since either load may finish
            // first.
            while (ItemRoot == null || handsModelPrefab == null)
            {
                yield return new WaitForSeconds(0.03f);
            }
            GameObject instance = Instantiate(handsModelPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            if (instance == null)
            {
                ClientMonitor.logger.Fatal(LogTag.System, "Could not instantiate hands model! Use \"Asset Exporter\" for building valid AssetBundle!");
                Debug.LogError("Could not instantiate hands model! Use \"Asset Exporter\" for building valid AssetBundle!");
                yield break;
            }
            instance.name = "Hands";
            // Only the skinned meshes are moved onto the skeleton's bones, so the temporary
            // instance is destroyed right after.
            SkinnedMeshTools.AddSkinnedMeshTo(instance, ItemRoot.transform);
            Destroy(instance);
            // Puts the whole rig, hands included, on the Weapon layer.
            Utility.SetLayerRecursively(ItemRoot, LayerMask.NameToLayer("Weapon"));
            handsModelSubscription = null;
            handsModelPrefab = null;
            // Waits for every model instance and activates them all while SetCustomMVP processes
            // ItemRoot, then hides them again; ResetAnimation later shows only the current one.
            foreach (HandsItemModelLoader handsLoader in modelLoaders)
            {
                while (handsLoader.ItemInstance == null)
                {
                    yield return new WaitForSeconds(0.03f);
                }
                handsLoader.ItemInstance.SetActive(true);
            }
            WeaponFovController.SetCustomMVP(ItemRoot, false);
            foreach (HandsItemModelLoader handsLoader in modelLoaders)
            {
                handsLoader.ItemInstance.SetActive(false);
            }
        }

        public HandsItemAnimationClipLoader GetHandsItemAnimationClipLoader(ItemAnimationClipType type)
        {
            // The index is the enum value; a value outside 0 to count-1 throws
            // IndexOutOfRangeException.
            return animationClipLoaders[(byte)type];
        }

        public HandsItemModelLoader GetHandsItemModelLoader(ItemAnimationClipType type)
        {
            return modelLoaders[(byte)type];
        }

        public void ResetAnimation()
        {
            // Starts true, and any missing piece flips it to false and returns early: skeleton,
            // animator, override controller, every clip and every model instance must exist.
            AnimationsLoaded = true;
            if (ItemRoot == null || Animator == null || animatorOverrideController == null)
            {
                AnimationsLoaded = false;
                return;
            }
            foreach (HandsItemAnimationClipLoader animationClipLoader in animationClipLoaders)
            {
                if (animationClipLoader.ItemAnimationClip == null)
                {
                    AnimationsLoaded = false;
                    return;
                }
            }
            foreach (HandsItemModelLoader modelLoader in modelLoaders)
            {
                if (modelLoader.ItemInstance == null)
                {
                    AnimationsLoaded = false;
                    return;
                }
            }
            if (AnimationsLoaded)
            {
                SetAnimationClip(currentClipType);
            }
        }

        public void SetAnimationClip(ItemAnimationClipType type)
        {
            // Expects every model instance and the animator to exist, as ResetAnimation checks
            // before calling it; Rebind makes the animator pick up the newly active model and
            // clip.
            modelLoaders[(byte)currentClipType].ItemInstance.SetActive(false);
            currentClipType = type;
            animatorOverrideController["Action"] = animationClipLoaders[(byte)currentClipType].ItemAnimationClip;
            modelLoaders[(byte)currentClipType].ItemInstance.SetActive(true);
            Animator.Rebind();
        }

        private FirstPersonCameraWithWeaponCamera GetFirstPersonCameraWithWeaponCameraComponent()
        {
            // Searches this GameObject only, not its parents or children.
            return GetComponent<FirstPersonCameraWithWeaponCamera>();
        }

        protected void Clear()
        {
            // Prefab references are dropped so restarted coroutines wait for fresh loads.
            StopAllCoroutines();
            handsSkeletonPrefab = null;
            handsModelPrefab = null;
        }

        protected override void OnDestroy()
        {
            Clear();
            if (ItemRoot != null)
            {
                Destroy(ItemRoot);
            }
        }

        private void HandsNameChanged()
        {
            handsModelPrefab = null;
            // The callback starts CreateHands, which itself waits until the skeleton exists.
            handsModelSubscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, handsName, ResourceType.Hands, ResourceFormat.Model), ResourceLoader.Flags.DontDropOnSceneChange, delegate(string s, UnityEngine.Object[] assets)
            {
                handsModelPrefab = assets[0] as GameObject;
                if (handsModelPrefab == null)
                {
                    String error = "Could not load hands model! File: \"" + s + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                    ClientMonitor.logger.Fatal(LogTag.System, error);
                    Debug.LogError(error);
                }
                else
                {
                    StartCoroutine(CreateHands());
                }
            }, priority);
        }
    }
}
