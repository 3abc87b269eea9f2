/*
 * Loads one hand-held item model by resource name, instantiates it hidden, builds its shooting
 * audio event and parents it under a bone transform set from outside. Changing the item name
 * clears the previous instance and pending load before requesting the new one. A linked skeleton
 * loader gets first-person audio through a listener-based event; without one, third-person audio
 * follows the item instance. AssignToRoot runs both when the load finishes and when the skeleton
 * later sets ItemRoot, so whichever happens second does the attaching.
 */
using System;
using Common;
using Common.Debug;
using GameClient.Audio;
using GameClient.Resources;
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
    public class HandsItemModelLoader : ItemLoader
    {
        public HandsItemSkeletonLoader SkeletonLoader { get; set; }
        public GameObject ItemInstance { get; private set; }
        public Transform ItemRoot { get; set; }

        public AudioEvent ActionAudioEvent;
        protected AudioClipHandle ActionAudioClip;

        private Subscription subscription;

        protected override void OnDestroy()
        {
            Clear();
        }

        protected override void ItemNameChanged()
        {
            Clear();
            if (SkeletonLoader != null)
            {
                SkeletonLoader.ResetAnimation();
            }
            // The subscription is kept so Clear can unsubscribe this load if the name changes or
            // the component is destroyed before it completes.
            subscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, GetResourceName(), ResourceType.HandsItem, ResourceFormat.Model), ResourceLoader.Flags.None, delegate(string url, UnityEngine.Object[] assets)
            {
                // Only the first loaded asset is used; it starts at this component's pose until
                // AssignToRoot reparents it.
                ItemInstance = Instantiate(assets[0], transform.position, transform.rotation) as GameObject;
                if (ItemInstance == null)
                {
                    String error = "Could not instantiate knife! File: \"" + url + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                    ClientMonitor.logger.Fatal(LogTag.System, error);
                    Debug.LogError(error);
                    return;
                }
                // Resetting again once the instance exists lets the skeleton recheck readiness now
                // that this model is present.
                if (SkeletonLoader != null)
                {
                    SkeletonLoader.ResetAnimation();
                }
                // Kept hidden here; the skeleton shows only the model for its current clip type.
                ItemInstance.SetActive(false);
                ActionAudioClip = AudioClipStore.Add(GetResourceName(), ResourceType.HandsItem, 2, false);
                if (SkeletonLoader != null)
                {
                    ActionAudioEvent = new AudioEvent3DListener(new MultipleAudioHandle(ActionAudioClip, MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Shooting)));
                }
                else
                {
                    ActionAudioEvent = new AudioEvent3DParent(new MultipleAudioHandle(ActionAudioClip, MixerGroupManager.GetThirdPersonGroup(MixerGroupManager.Group.Shooting)), ItemInstance);
                }
                AssignToRoot();
            }, priority);
        }

        private void Clear()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }
            if (ItemInstance != null)
            {
                Destroy(ItemInstance);
                ItemInstance = null;
            }
        }

        public void AssignToRoot()
        {
            // Does nothing until both the bone and the instance exist; the local transform is
            // reset so the item sits exactly on the bone.
            if (ItemRoot != null && ItemInstance != null)
            {
                ItemInstance.transform.parent = ItemRoot;
                ItemInstance.transform.localPosition = Vector3.zero;
                ItemInstance.transform.localRotation = Quaternion.identity;
                ItemInstance.transform.localScale = Vector3.one;
            }
        }
    }
}
