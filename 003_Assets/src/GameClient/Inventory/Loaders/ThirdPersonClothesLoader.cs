/*
 * Turns a clothes description into skinned clothing on a character. The description bytes are
 * deserialized, the named clothes model is loaded, and a coroutine waits for the root transform
 * before moving the model's skinned meshes onto it. These replace any earlier Clothes, the
 * description's hidden slots are stored, and body part renderers under the root are switched from
 * the union of hidden slots across all loaders of this type on the same GameObject. Base-class
 * created and destroyed notifications are raised around these changes, and progress comes from the
 * current model subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.Inventory.Clothes;
using GameClient.Resources;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace GameClient.Inventory.Loaders
{
    public class ThirdPersonClothesLoader : ClothesLoader
    {
        public ClothesSlot[] HiddenSlots { get; protected set; }

        protected ClothesDescription currentDescription;
        protected Subscription clothesSubscription;
        /// <summary>
        /// When set, attaching waits one extra frame, but only while a local avatar ID is set and
        /// replay mode is off.
        /// </summary>
        public bool delayed = false;
        public override float AbsoluteProgress()
        {
            // Zero before any model load has been requested; the same holds for LoadingWeight.
            return clothesSubscription == null ? 0 : clothesSubscription.AbsoluteProgress();
        }

        public override float LoadingWeight()
        {
            return clothesSubscription == null ? 0 : clothesSubscription.LoadingWeight();
        }

        protected override ResourceType GetResourceType()
        {
            return ResourceType.Clothes;
        }

        private Transform GetSkinTransform()
        {
            return transform.Find("Skin");
        }

        protected override void OnDestroy()
        {
            if (clothesSubscription != null)
            {
                clothesSubscription.Unsubscribe();
            }
            DestroyClothes();
            base.OnDestroy();
        }

        private void DestroyClothes()
        {
            if (Clothes != null)
            {
                foreach (var clothes in Clothes)
                {
                    if (clothes != null)
                    {
                        Destroy(clothes);
                    }
                }
                Clothes = null;
                ClothesDestroyed();
            }
        }

        protected override void DescriptionBytesLoaded(String url, Byte[] bytes)
        {
            // A newer description replaces any pending model load for an older one.
            if (clothesSubscription != null)
            {
                clothesSubscription.Unsubscribe();
            }
            currentDescription = Common.Utility.DeserializeCustomObject<ClothesDescription>(bytes, ClothesDescription.ExtraTypes);
            // A failed deserialization or a missing model name logs a fatal error and leaves the
            // current clothes in place.
            if (currentDescription == null)
            {
                String error = "Could not deserialize ClothesDescription from file: \"" + url + "\". Use \"Clothes Exporter\" for building valid ClothesDescription!";
                ClientMonitor.logger.Fatal(LogTag.System, error);
                Debug.LogError(error);
                return;
            }
            if (String.IsNullOrEmpty(currentDescription.clothesModel))
            {
                String error = "Could not find clothes model name in ClothesDescription! File: \"" + url + "\". Use \"Clothes Exporter\" for building valid ClothesDescription!";
                ClientMonitor.logger.Fatal(LogTag.System, error);
                Debug.LogError(error);
                return;
            }
            clothesSubscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, currentDescription.clothesModel, ResourceType.Clothes, ResourceFormat.Model), ResourceLoader.Flags.DontDropOnSceneChange, delegate(string s, Object[] assets)
            {
                GameObject clothesInstance = Instantiate(assets[0], Vector3.zero, Quaternion.identity) as GameObject;
                if (clothesInstance == null)
                {
                    String error = "Could not instantiate clothes model! File: \"" + s + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                    ClientMonitor.logger.Fatal(LogTag.System, error);
                    Debug.LogError(error);
                    return;
                }
                // The instance survives scene loads while it waits for the root transform.
                DontDestroyOnLoad(clothesInstance);
                StartCoroutine(AttachClothesToSkin(clothesInstance));
            }, priority);
        }

        protected virtual Transform GetRootTransform()
        {
            return GetSkinTransform();
        }

        protected IEnumerator AttachClothesToSkin(GameObject clothesInstance)
        {
            clothesInstance.SetActive(false);
            if (delayed && GameMatch.instance.localAvatarID != 0 && !GameMatch.instance.replayMode)
            {
                yield return new WaitForEndOfFrame();
            }
            Transform root;
            // Polls every 0.03 s, since the Skin child, or the subclass root, may not exist yet.
            while ((root = GetRootTransform()) == null)
            {
                yield return new WaitForSeconds(0.03f);
            }
            // Old clothes are destroyed only now, just before the new meshes go on, so the
            // character keeps its previous clothes during loading.
            DestroyClothes();
            clothesInstance.SetActive(true);
            List<GameObject> array = SkinnedMeshTools.AddSkinnedMeshTo(clothesInstance, root);
            // An empty result throws, ending the coroutine before hidden slots are updated or
            // ClothesCreated is raised.
            if (array.Count > 0)
            {
                Clothes = new GameObject[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    Clothes[i] = array[i];
                }
            }
            else
            {
                throw new Exception("Invalid clothes!");
            }
            // Only the moved mesh objects are kept; the emptied instance is destroyed.
            Destroy(clothesInstance);
            HiddenSlots = currentDescription.hiddenSlots;
            RecalculateHiddenSlots(root);
            ClothesCreated();
        }

        /// <summary>
        /// Builds the union of hidden slots over every ThirdPersonClothesLoader on this GameObject,
        /// dropping duplicates: one loader hiding A and B and another hiding B and C gives A, B, C,
        /// so a body part stays visible only when no loader hides it.
        /// </summary>
        public void RecalculateHiddenSlots(Transform skinTransform)
        {
            ThirdPersonClothesLoader[] clothesLoaders = GetComponents<ThirdPersonClothesLoader>();
            List<ClothesSlot> totalList = new List<ClothesSlot>();
            foreach (var clothesLoader in clothesLoaders)
            {
                var slots = clothesLoader.HiddenSlots;
                if (slots != null)
                {
                    foreach (ClothesSlot slot in slots)
                    {
                        if (!totalList.Contains(slot))
                        {
                            totalList.Add(slot);
                        }
                    }
                }
            }

            // Each mapped body object found under the skin has its renderer switched; names not
            // found are skipped, and a found object is expected to carry a Renderer.
            foreach (var v in ClothesUtility.ClothesObjectNames)
            {
                Transform temp = Utility.FindChildRecursively(skinTransform, v.Value);
                if (temp != null)
                {
                    temp.gameObject.GetComponent<Renderer>().enabled = !totalList.Contains(v.Key);
                }
            }
        }
    }
}
