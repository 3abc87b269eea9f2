/*
 * Loads the animated skin resource for the current item name and instantiates it as a child named
 * "Skin", exposing its Animator. Changing ItemName drops any earlier load subscription and
 * requests the new resource at this loader's priority. The load callback replaces the previous
 * instance, strips its joints and rigidbodies, runs the SkinInstanceCreated hook, applies the
 * ragdoll layer and resets the animator. The ragdoll flag only switches the layer of the objects
 * that held rigidbodies.
 */
namespace GameClient.Inventory.Loaders
{
    using System.Collections.Generic;
    using Resources;
    using UnityEngine;

    public class SkinAnimationLoader : ItemLoader
    {
        public bool RagdollEnabled
        {
            get { return ragdollEnabled; }
            set
            {
                if (ragdollEnabled == value) return;
                ragdollEnabled = value;
                SetRagdollEnabled();
            }
        }

        public Animator Animator { get; protected set; }

        public bool skipUiMode = true;
        public bool applyRootMotion = false;

        protected GameObject skinInstance;
        bool ragdollEnabled;

        /// <summary>
        /// GameObjects that carried a Rigidbody in the current skin; the list is refilled on each
        /// load.
        /// </summary>
        List<GameObject> rigidBodies = new List<GameObject>();

        Subscription subscription;

        protected override void OnDestroy()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }
        }

        protected virtual void SetRagdollEnabled()
        {
            foreach (var rigidBodyObject in rigidBodies)
            {
                // Layer 13 when ragdoll is on, 12 when off; no physics components are added back.
                rigidBodyObject.layer = ragdollEnabled ? 13 : 12;
            }
        }

        protected override void ItemNameChanged()
        {
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }

            subscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, GetResourceName(), ResourceType.Skin,
                        ResourceFormat.Animation),
                    ResourceLoader.Flags.None,
                    (url, assets) =>
                    {
                        // The old instance is destroyed before the new one is created, so a failed
                        // instantiation leaves no skin.
                        if (skinInstance != null)
                            Destroy(skinInstance);

                        // The as cast gives null when the first asset is not a GameObject. That
                        // case is logged as fatal and ends the callback.
                        skinInstance = Instantiate(assets[0], transform.position, transform.rotation) as GameObject;
                        if (skinInstance == null)
                        {
                            var message =
                                "Could not instantiate skin animation! File: \"" + url +
                                "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                            ClientMonitor.logger.Fatal(Common.Debug.LogTag.RTS, message);
                            Debug.LogError(message);
                            return;
                        }

                        skinInstance.name = "Skin";
                        skinInstance.transform.SetParent(transform);

                        Animator = skinInstance.GetComponent<Animator>();
                        // The skin root needs an Animator; root motion follows this loader's
                        // applyRootMotion field.
                        Animator.applyRootMotion = this.applyRootMotion;

                        skinInstance.transform.localPosition = Vector3.zero;
                        skinInstance.transform.localRotation = Quaternion.identity;

                        // Joints are removed, and each Rigidbody's GameObject is recorded before
                        // the Rigidbody is destroyed. The skin is then purely animated, and
                        // ragdoll toggling works through the layers of the recorded objects.
                        CharacterJoint[] joints = Utility.FindObjectsOfType<CharacterJoint>(skinInstance.transform);
                        foreach (var joint in joints)
                        {
                            Destroy(joint);
                        }

                        Rigidbody[] rigidBodies = Utility.FindObjectsOfType<Rigidbody>(skinInstance.transform);
                        this.rigidBodies.Clear();
                        foreach (var rigidbody in rigidBodies)
                        {
                            this.rigidBodies.Add(rigidbody.gameObject);
                            Destroy(rigidbody);
                        }

                        // The subclass hook runs before the ragdoll layers are set and the
                        // animator is reset.
                        SkinInstanceCreated();
                        SetRagdollEnabled();

                        ResetAnimator();
                    }, priority);
        }

        public void ResetAnimator()
        {
            if (Animator != null)
            {
                // With CullCompletely the animator stops updating while its renderers are not
                // visible.
                Animator.cullingMode = AnimatorCullingMode.CullCompletely;
                Animator.Rebind(); // reset all parameters

                if (skipUiMode)
                {
                    // skip in ui
                    if (Utility.ContainsParameter(Animator, "ui"))
                    {
                        Animator.SetBool("ui", false);
                        // Update(0) evaluates the animator at once with zero elapsed time, so the
                        // cleared flag takes effect before the next frame.
                        Animator.Update(0); // skip transactions for putting burka
                    }
                }
            }
        }

        protected virtual void SkinInstanceCreated()
        {
        }
    }
}
