using UnityEngine;
using GameClient.Resources;
using GameClient.Inventory.Weapons;
using Common.Debug;
using Common;
using GameClient.Audio;
using System.Collections;

using GameClient.IK;

namespace GameClient.Inventory.Loaders
{
    /// <summary>
    /// Loads and builds the weapon model seen from third person. A name change destroys the current
    /// weapon before the base handling; when the weapon description bytes arrive they are
    /// deserialized, the weapon model asset is requested, and the CreateAndAttachWeapon coroutine
    /// builds the weapon. That coroutine tears down the previous weapon and IK objects,
    /// instantiates and skins the new model, waits for the skeleton root, parents it to a bone,
    /// sets its pose, prepares the shot effect node, IK hand targets and shot audio, and finally
    /// raises WeaponCreated. Subclasses change the root, IK use and pose handling through the
    /// virtual hooks. Progress and weight follow the weapon model subscription.
    /// </summary>
    public class ThirdPersonWeaponLoader : WeaponLoader
    {
        protected HandsIKController ikController;
        protected WeaponIKController weaponIkController;
        protected GameObject ikLeftHand;
        protected GameObject ikRightHand;

        protected GameObject weaponModelPrefab;
        protected Subscription weaponSubscription = null;

        protected Rigidbody weaponRigidbody;
        private bool ragdollEnabled;
        public bool delayed = false;

        public override float AbsoluteProgress()
        {
            // Reports 0 while no model load is in flight, which includes after
            // CreateAndAttachWeapon clears the subscription on completion.
            if (weaponSubscription == null)
            {
                return 0.0f;
            }

            return weaponSubscription.AbsoluteProgress();
        }

        public override float LoadingWeight()
        {
            if (weaponSubscription == null)
            {
                return 0.0f;
            }

            return weaponSubscription.LoadingWeight();
        }

        public override string WeaponShotEffectName
        {
            get
            {
                return Description.thirdPersonShotEffect.resourceName;
            }
        }

        protected override ResourceType GetResourceType()
        {
            return ResourceType.Weapon;
        }

        protected override string GetResourceName()
        {
            return WeaponUtility.GetWeaponModelDescriptionName(ItemName);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (weaponSubscription != null)
            {
                weaponSubscription.Unsubscribe();
            }

            // Each path that removes the weapon nulls it and then calls WeaponDestroyed.
            if (Weapon != null)
            {
                Object.Destroy(Weapon);
                Weapon = null;
                WeaponDestroyed();
            }
        }

        protected override void ItemNameChanged()
        {
            // The old weapon is removed before the base class handles the new name, so it never
            // shows alongside the next one.
            if (Weapon != null)
            {
                Object.Destroy(Weapon);
                Weapon = null;
                WeaponDestroyed();
            }

            base.ItemNameChanged();
        }

        protected override void DescriptionBytesLoaded(string url, byte[] bytes)
        {            
            // Stops every coroutine started by this component, including a CreateAndAttachWeapon
            // still waiting from an earlier description, so only one build runs at a time.
            StopAllCoroutines();
            if (weaponSubscription != null)
            {
                weaponSubscription.Unsubscribe();
            }

            Description = Utility.DeserializeCustomObject<WeaponModelDescription>(bytes, WeaponModelDescription.ExtraTypes);
            // A failed deserialization or a missing model name logs a fatal error and stops here,
            // so no weapon is built for this description.
            if (Description == null)
            {
                string message = "Could not deserialize WeaponModelDescription from file: \"" + url + "\". Use \"Weapon Model Exporter\" for building valid WeaponModelDescription!";
                ClientMonitor.logger.Fatal(LogTag.Resource, message);
                UnityEngine.Debug.LogError(message);
                return;
            }

            if (string.IsNullOrEmpty(Description.thirdPersonWeaponModelResourceName))
            {
                string message = "Could not find weapon model name in WeaponModelDescription! File: \"" + url + "\". Use \"Weapon Model Exporter\" for building valid WeaponModelDescription!";
                ClientMonitor.logger.Fatal(LogTag.Resource, message);
                UnityEngine.Debug.LogError(message);
                return;
            }

            // The model comes from the light weapon resource type and is kept across scene
            // changes.
            weaponSubscription = ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(
                GameConfig.ConfigStorage.resourceUrl,
                Description.thirdPersonWeaponModelResourceName,
                ResourceType.WeaponLight,
                ResourceFormat.Model), ResourceLoader.Flags.DontDropOnSceneChange,
                (s, assets) =>
                {
                    // A first asset that is not a GameObject leaves the prefab null, and the error
                    // below returns without starting the build.
                    weaponModelPrefab = assets[0] as GameObject;
                    if (weaponModelPrefab == null)
                    {
                        string message = "Could not load weapon model! File: \"" + s + "\". Use \"Asset Exporter\" for building valid AssetBundle!";
                        ClientMonitor.logger.Fatal(LogTag.Resource, message);
                        UnityEngine.Debug.LogError(message);
                        return;
                    }
                    
                    // Sound is set up before the coroutine, which later uses ShotAudioClip to
                    // build the shot audio event.
                    InitSound();
                    StartCoroutine(CreateAndAttachWeapon());

                }, priority);
        }

        protected override void InitSound()
        {
            base.InitSound();
        }

        protected virtual Transform GetRootTransform()
        {
            return transform.Find("Skin");
        }

        protected virtual bool EnabledIk()
        {
            return true;
        }

        protected virtual bool UseDescriptionPositionAndRotation()
        {
            return true;
        }

        public override void ApplyDefaultPosition()
        {
            var t = Weapon.transform;
            t.localPosition = Description.thirdPersonDefaultWeaponPos;
            t.localRotation = Description.thirdPersonDefaultWeaponRot;
        }

        public override void SetRagdollEnabled(bool enabled)
        { 

        }

        protected IEnumerator CreateAndAttachWeapon()
        {
            // Polls every 0.03 seconds until a prefab is present; on the path that starts this
            // coroutine it is already set.
            while (weaponModelPrefab == null)
            {
                yield return new WaitForSeconds(0.03f);
            }

            if (delayed && GameMatch.instance.localAvatarID != System.UInt64.MinValue && !GameMatch.instance.replayMode)
            {
                yield return new WaitForEndOfFrame();
            }

            // Removes the IK components, hand targets and weapon from a previous build so the
            // rebuild starts clean.
            if (weaponIkController != null)
            {
                Destroy(weaponIkController);
                weaponIkController = null;
            }
            if (ikController != null)
            {
                Destroy(ikController);
                ikController = null;
            }
            if (ikLeftHand != null)
            {
                Destroy(ikLeftHand);
                ikLeftHand = null;
            }
            if (ikRightHand != null)
            {
                Destroy(ikRightHand);
                ikRightHand = null;
            }

            if (Weapon != null)
            {
                Destroy(Weapon);
                Weapon = null;
                WeaponDestroyed();
            }

            WeaponShotEffectTransform = null;
            Animator = null;
            // create the weapon
            Weapon = Instantiate(weaponModelPrefab,
                transform.position, transform.rotation) as GameObject;
            Weapon.layer = 11;
            // Keeps the weapon across scene loads, in step with the DontDropOnSceneChange flag on
            // its asset.
            DontDestroyOnLoad(Weapon);
            Weapon.name = "Weapon";

            //Instantiate weapon skin
            GameObject skinModel = GameObject.Instantiate(weaponModelPrefab);
            // The skinned meshes of a second copy of the prefab are added under the weapon, after
            // which that copy is destroyed.
            var result = SkinnedMeshTools.AddSkinnedMeshTo(skinModel, Weapon.transform);
            GameObject.Destroy(skinModel);

            // Clearing both marks the load as consumed; progress then reports 0.
            weaponSubscription = null;
            weaponModelPrefab = null;

            // Hidden while waiting so the unparented weapon does not show at this object's
            // position.
            Weapon.SetActive(false);

            Transform rootTransform = GetRootTransform();
            // Waits with no limit, checking every 0.03 seconds, for the root transform that the
            // virtual GetRootTransform returns.
            while (rootTransform == null)
            {
                yield return new WaitForSeconds(0.03f);
                rootTransform = GetRootTransform();
            }
            Weapon.SetActive(true);

            var mobShader = Shader.Find("Extended/Mobile/Bumped Diffuse");
            // Reading material gives this renderer its own material instance, so the shader change
            // leaves the prefab's shared material alone.
            Weapon.GetComponent<Renderer>().material.shader = mobShader;

            Transform weaponTransform = Weapon.transform;

            // With a path, the weapon goes under the bone found there or under the root if none is
            // found; with no path it keeps its world pose and stays unparented.
            if (Description.thirdPersonWeaponTransformPath != null)
            {
                Transform found = rootTransform.Find(Description.thirdPersonWeaponTransformPath);
                weaponTransform.parent = found == null ? rootTransform : found;
            }

            if (UseDescriptionPositionAndRotation())
            {
                weaponTransform.localPosition = Description.thirdPersonDefaultWeaponPos;
                weaponTransform.localRotation = Description.thirdPersonDefaultWeaponRot;
            }

            // The prefab must carry a Rigidbody, since it is dereferenced here; Destroy removes it
            // at the end of the frame.
            weaponRigidbody = Weapon.GetComponent<Rigidbody>();
            weaponRigidbody.isKinematic = true;
            ragdollEnabled = false;
            Destroy(weaponRigidbody);

            Animator = null;
            // ApplyDefaultPosition writes the description's default local pose whatever
            // UseDescriptionPositionAndRotation returned, unless a subclass overrides it.
            ApplyDefaultPosition();

            // When the effect path is not found, WeaponShotEffectTransform stays null from the
            // reset above.
            Transform effectNode = Weapon.transform.Find(Description.thirdPersonShotEffect.transformPath);
            if (effectNode != null)
            {
                WeaponShotEffectTransform = new GameObject("Shot Effect").transform;
                WeaponShotEffectTransform.parent = effectNode;
                WeaponShotEffectTransform.localPosition = Description.thirdPersonShotEffect.position;
                WeaponShotEffectTransform.localRotation = Description.thirdPersonShotEffect.rotation;
            }

            // Once either hand flag is set, both hand targets are tried; each is created only when
            // its bone path exists under the weapon, and the controllers sit on the root object.
            if (EnabledIk())
            {
                if (Description.enableLeftHandIk || Description.enableRightHandIk)
                {
                    ikController = rootTransform.gameObject.AddComponent<HandsIKController>();
                    weaponIkController = rootTransform.gameObject.AddComponent<WeaponIKController>();
                    weaponIkController.handsIkController = ikController;
                    weaponIkController.weaponLoader = this;

                    // create the IK hands
                    Transform ikTransform = Weapon.transform.Find(Description.leftHandTransformPath);
                    if (ikTransform != null)
                    {
                        ikLeftHand = new GameObject("Left Hand IK");
                        ikLeftHand.transform.SetParent(ikTransform);
                        ikLeftHand.transform.localPosition = Description.leftHandPos;
                        ikLeftHand.transform.localRotation = Description.leftHandRot;
                        ikController.leftHand = ikLeftHand.transform;
                    }

                    ikTransform = Weapon.transform.Find(Description.rightHandTransformPath);
                    if (ikTransform != null)
                    {
                        ikRightHand = new GameObject("Right Hand IK");
                        ikRightHand.transform.SetParent(ikTransform);
                        ikRightHand.transform.localPosition = Description.rightHandPos;
                        ikRightHand.transform.localRotation = Description.rightHandRot;
                        ikController.rightHand = ikRightHand.transform;
                    }
                
                }                
            }

            // Shot audio follows the weapon and plays through the third-person shooting mixer
            // group.
            ShotAudioEvent = new AudioEvent3DParent(new MultipleAudioHandle(ShotAudioClip, MixerGroupManager.GetThirdPersonGroup(MixerGroupManager.Group.Shooting)), Weapon);

            // Raised last, once the weapon, effect node, IK and audio are all in place.
            WeaponCreated();
        }
    }
}
