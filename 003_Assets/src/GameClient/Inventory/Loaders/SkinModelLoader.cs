/*
 * Loads the skin model named by the current item and binds its meshes to the "Skin" child of this
 * object, with the same cancel, load and instantiate flow as the hands loader but run through a
 * coroutine. The coroutine can wait a frame, then waits for the "Skin" child, rebinds the meshes
 * and tells a ThirdPersonClothesLoader on the same object to recompute hidden slots. The objects
 * it creates are kept so BakeMesh can later merge the visible ones into a single skinned mesh;
 * BakeMesh needs AttachSkin to have finished first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameClient.Resources;
using DigitalOpus.MB.Core;

namespace GameClient.Inventory.Loaders
{
    public class SkinModelLoader : ItemLoader
    {
        private GameObject instance = null;
        private Subscription subscription = null;
        private List<GameObject> skinObjects = null;
        private Transform rootTransform = null;
        public bool delayed = false;

        protected override void OnDestroy()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }

            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance);
                instance = null;
            }
        }

        protected override void ItemNameChanged()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }

            subscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
                GameConfig.ConfigStorage.resourceUrl,
                GetResourceName(),
                ResourceType.Skin,
                ResourceFormat.Model), ResourceLoader.Flags.None,
                (url, assets) =>
                {
                    if (instance != null)
                    {
                        UnityEngine.Object.Destroy(instance);
                    }
                    // An asset that is not a GameObject yields null here, which the branch below
                    // logs before returning with no skin.
                    instance = Instantiate(assets[0], transform.position, transform.rotation) as GameObject;
                    if (instance == null)
                    {
                        string message = "Could not instantiate skin model! File: \"" + url + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Common.Debug.LogTag.Resource, message);
                        UnityEngine.Debug.LogError(message);
                        return;
                    }

                    StartCoroutine(AttachSkin());
                 }, priority);
        }

        private IEnumerator AttachSkin()
        {
            // The instance stays hidden while the coroutine waits, so the unbound copy never shows
            // at this object's position.
            instance.SetActive(false);
            // The extra frame of delay applies only when delayed is set, a local avatar ID is set
            // (non-zero) and the match is not a replay.
            if (delayed && GameMatch.instance.localAvatarID != UInt64.MinValue && !GameMatch.instance.replayMode)
            {
                yield return new WaitForEndOfFrame();
            }

            rootTransform = transform.Find("Skin");
            // Polls once per frame with no limit until a child named "Skin" exists.
            while (rootTransform == null)
            {
                yield return new WaitForEndOfFrame();
                rootTransform = transform.Find("Skin");
            }

            instance.SetActive(true);

            GameObject previousInstance = instance;
            List<GameObject> result = SkinnedMeshTools.AddSkinnedMeshTo(instance, rootTransform);
            if (result.Count > 0)
            {
                // The first created object becomes the new root and the others are parented under
                // it.
                instance = result[0];
                for (int i = 1; i < result.Count; i++)
                {
                    result[i].transform.parent = instance.transform;
                }
            }
            else
            {
                throw new Exception("Invalid skin model!");
            }
            
            // skinObjects holds every created object, the root included; BakeMesh destroys them
            // all.
            skinObjects = result;

            UnityEngine.Object.Destroy(previousInstance);
            subscription = null;

            ThirdPersonClothesLoader clothesLoader = GetComponent<ThirdPersonClothesLoader>();
            if (clothesLoader != null)
            {
                clothesLoader.RecalculateHiddenSlots(rootTransform);
            }
        }

        /// <summary>
        /// Merges the skin objects whose renderer is enabled into a new "Baked Mesh" object under
        /// "Skin", then destroys every original skin object, disabled ones included, and clears
        /// skinObjects, so it works once per attached skin.
        /// </summary>
        public void BakeMesh()
        {
            GameObject bakeMesh = new GameObject("Baked Mesh");
            MB3_MeshBaker baker = bakeMesh.AddComponent<MB3_MeshBaker>();

            baker.transform.parent = transform.Find("Skin").transform;


            baker.meshCombiner.renderType = MB_RenderType.skinnedMeshRenderer;
            baker.meshCombiner.outputOption  = MB2_OutputOptions.bakeIntoSceneObject;

            baker.meshCombiner.optimizeAfterBake = true;

            baker.meshCombiner.resultSceneObject = bakeMesh;
            baker.meshCombiner.recenterVertsToBoundsCenter = true;

            List<GameObject> objects = new List<GameObject>();
            foreach (GameObject obj in skinObjects)
            {
                // Each skin object is expected to have a Renderer; only enabled ones are merged.
                if (obj.GetComponent<Renderer>().enabled)
                {
                    objects.Add(obj);
                }
            }
            baker.AddDeleteGameObjects(objects.ToArray(), null, false);

            baker.Apply(null);

            foreach(GameObject obj in skinObjects)
            {
                GameObject.DestroyObject(obj);
            }
            skinObjects = null;

            {
                // The baked renderer is read from the baker's first child.
                SkinnedMeshRenderer renderer = baker.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>();

                // Bake bounds 
                {
                    Bounds bounds = renderer.localBounds;
                    // Expand adds 5 to the total size, 2.5 on each side: a box 2 units wide
                    // becomes 7. With updateWhenOffscreen off, culling uses these fixed local
                    // bounds, so the padding keeps moving limbs inside them.
                    bounds.Expand(5.0f);
                    renderer.localBounds = bounds;

                    renderer.updateWhenOffscreen = false;
                }
            }
        }
    }
}
