/*
 * Loads the hands model named by the current item and binds it to this object's skeleton. Each
 * name change cancels any pending load and requests the model, which is kept across scene changes;
 * the callback instantiates it at this object's pose and hands it to AttachHandsToSkin. OnDestroy
 * cancels a pending load and destroys the current hands.
 */
using UnityEngine;
using System;
using GameClient.Resources;

namespace GameClient.Inventory.Loaders
{
    public class HandsLoader : ItemLoader
    {
        private GameObject handsInstance = null;
        private Subscription subscription = null;

        protected override void OnDestroy()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }

            if (handsInstance != null)
            {
                UnityEngine.Object.Destroy(handsInstance);
                handsInstance = null;
            }
        }

        protected override void ItemNameChanged()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }

            // Unsubscribing first means a slower earlier request can no longer replace the hands
            // for the new name.
            subscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
                GameConfig.ConfigStorage.resourceUrl,
                GetResourceName(),
                ResourceType.Hands,
                ResourceFormat.Model), ResourceLoader.Flags.DontDropOnSceneChange,
                (url, assets) =>
                {
                    if (handsInstance != null)
                    {
                        UnityEngine.Object.Destroy(handsInstance);
                    }
                    // If the first asset is not a GameObject, the cast yields null and the error
                    // path below leaves no hands, since the old instance was already destroyed.
                    handsInstance = UnityEngine.Object.Instantiate(assets[0], transform.position, transform.rotation) as GameObject;
                    if (handsInstance == null)
                    {
                        string message = "Could not instantiate hands! File: \"" + url + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(Common.Debug.LogTag.Resource, message);
                        UnityEngine.Debug.LogError(message);
                        return;
                    }

                    AttachHandsToSkin();
                 }, priority);
        }

        private void AttachHandsToSkin()
        {
            GameObject previousHands = handsInstance;
            // The first returned object becomes the hands root and the rest are parented under it,
            // so destroying handsInstance later removes them all.
            var result = SkinnedMeshTools.AddSkinnedMeshTo(handsInstance, transform);
            if (result.Count > 0)
            {
                handsInstance = result[0];
                for (int i = 1; i < result.Count; i++)
                {
                    result[i].transform.parent = handsInstance.transform;
                }
            }
            else
            {
                throw new Exception("Invalid clothes!");
            }

            // The raw instantiated copy is no longer needed once its meshes were added to the
            // skeleton.
            UnityEngine.Object.Destroy(previousHands);
            // Clearing the finished subscription keeps OnDestroy and the next name change from
            // unsubscribing a completed load.
            subscription = null;
        }
    }
}
