/*
 * Drives the first-person camera animators from the local avatar's state in the game-state tables.
 * Init builds a prepared query once, and each Update runs it, so Init must run before the first
 * Update or the static delegate is still null. The query starts from weapons owned by the local
 * avatar that also carry Reloading, then joins to the owning character to read its CharacterState,
 * BodyVelocity and Hands. For each matching row the controller tracks the frame-to-frame change in
 * body velocity and passes the character's move state to UpdateAnimation. Awake gives each of the
 * two camera animators its own override controller, which the clip-loading helpers then patch.
 */
using Common;
using ES;
using GameClient.Resources;
using UnityEngine;
using Common.Game;
using Geom = GameClient.Geom;
using Weapon = Common.Game.Weapon;
using static Common.CharacterState;

namespace GameClient.Player
{
    public class FirstPersonCameraAnimationController : MonoBehaviour
    {
        /// <summary>
        /// Fetched in Awake from the same GameObject; both camera animators are reached through it.
        /// </summary>
        FirstPersonCameraWithWeaponCamera fpsCam;

        /// <summary>
        /// Two overrides built on the same base controller, so swapping a clip for one animator
        /// leaves the other unchanged.
        /// </summary>
        AnimatorOverrideController cameraAnimatorOverrideController;
        AnimatorOverrideController cameraWithWeaponAnimatorOverrideController;

        /// <summary>
        /// Velocity from the previous query row, kept so the current velocity can be turned into
        /// linearVelocityDelta. It starts at zero, so the first delta equals the first velocity.
        /// </summary>
        Vector3 lastLinearVelocity = Vector3.zero;
        Vector3 linearVelocityDelta = Vector3.zero;

        /// <summary>
        /// Assigned by Init and shared by all instances; it closes over the prepared query.
        /// </summary>
        static System.Action<FirstPersonCameraAnimationController> UpdateCharacterState;

        public static void Init(ES.QueryExecutor queryExecutor)
        {
            UpdateCharacterState = MakeProcessorUpdateCharacterState(queryExecutor);
        }

        static System.Action<FirstPersonCameraAnimationController> MakeProcessorUpdateCharacterState(ES.QueryExecutor queryExecutor)
        {
            // Weapons are filtered by owner == local avatar and must also carry Reloading;
            // weapon.owner then keys the second join to the character's components. If the local
            // avatar has no such weapon there are no rows and the callback does not run that
            // frame.
            var query = new ES.Query().
                        Join<GameStateTables>().
                        Components<Common.Game.Weapon, Reloading>(ts => ts.weapon, c => c.owner == GameMatch.instance.localAvatarID, ts => ts.reloading).
                        Join<GameStateTables>(ts => ts.weapon, c => c.owner).
                        Components<CharacterState, BodyVelocity, Hands>(ts => ts.characterState, ts => ts.bodyVelocity, ts => ts.hands).
                        Prepare(queryExecutor);
            return self =>
            {
                var ts = GameMatch.instance.gamestate.tables;
                var localAvatarID = GameMatch.instance.localAvatarID;
                query.Exec(ts, ts, (ulong weaponId, ref Common.Game.Weapon weapon, ref Reloading reloading,
                                    ulong characterId, ref CharacterState characterState, ref BodyVelocity bodyVelocity, ref Hands hands) =>
                {
                    var linearVelocity = Geom.ToUnity(bodyVelocity.linearVelocity);
                    // TEST!!
                    if (Input.GetKeyDown(KeyCode.L))
                    {
                        // On the frame L goes down, vertical velocity is forced to 30, which then
                        // shows up as a jump in the delta below.
                        linearVelocity.y = 30;
                    }
                    // Example: last (0,0,5) and now (0,30,5) give a delta of (0,30,0). Storing the
                    // current value afterwards makes the next row's delta relative to this one.
                    self.linearVelocityDelta = linearVelocity - self.lastLinearVelocity;
                    self.lastLinearVelocity = linearVelocity;

                    var c = characterState;
                    self.UpdateAnimation(c.move);
                } );
            };
        }

        private void Awake()
        {
            // GetComponent returns null when the component is missing, and
            // CreateAnimatorOverrideControllers then fails on fpsCam, so this needs the camera
            // component on the same GameObject.
            fpsCam = GetComponent<FirstPersonCameraWithWeaponCamera>();
            CreateAnimatorOverrideControllers();
        }

        void Update()
        {
            // Throws if Init has not yet assigned the delegate.
            UpdateCharacterState(this);
        }

        private void OnDestroy()
        {
        }

        void CreateAnimatorOverrideControllers()
        {
            // Resources.Load returns null when nothing exists at the path, leaving the override
            // without a base controller.
            cameraAnimatorOverrideController = new AnimatorOverrideController()
            {
                runtimeAnimatorController = UnityEngine.Resources.Load<RuntimeAnimatorController>("Animators/Camera")
            };
            fpsCam.CameraAnimator.runtimeAnimatorController = cameraAnimatorOverrideController;

            cameraWithWeaponAnimatorOverrideController = new AnimatorOverrideController()
            {
                runtimeAnimatorController = UnityEngine.Resources.Load<RuntimeAnimatorController>("Animators/Camera")
            };
            fpsCam.CameraWithWeaponAnimator.runtimeAnimatorController = cameraWithWeaponAnimatorOverrideController;            
        }
        
        static AnimationClip TryGetAnimationClip(string clipName, ResourceType resourceType)
        {
            // The callback casts the first loaded asset to GameObject and reads the clip from its
            // CameraAnimation component. clip stays null unless LoadAssets runs the callback
            // before it returns.
            string clipPath = ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, clipName, resourceType, ResourceFormat.Animation);

            AnimationClip clip = null;
            ResourceManager.LoadAssets(clipPath, ResourceLoader.Flags.None,
                                       (s, assets) => clip = ((GameObject) assets[0]).GetComponent<CameraAnimation>().animationClip);

            return clip;
        }

        /// <summary>
        /// Puts the clip into the override slot named stateName, then crossfades to shortNameHash
        /// on the given layer with a 0.25 transition starting at normalized time 0. With reset,
        /// Animator.CrossFade is always called; otherwise the CrossFadeAnimationOnce extension is
        /// used.
        /// </summary>
        static void LoadAndCrossfadeAnimationOnce(Animator animator, AnimatorOverrideController controller, string stateName, string clipName, int shortNameHash, ResourceType resourceType, int layer, bool reset = false)
        {
            AnimationClip clip = TryGetAnimationClip(clipName, resourceType);

            // Skips the assignment when the slot already holds this clip; a null clip still
            // differs from a set one and clears the slot.
            if (clip != controller[stateName])
            {
                controller[stateName] = clip;
            }

            if (reset)
            {
                animator.CrossFade(shortNameHash, 0.25f, layer, 0);
            }
            else
            {
                animator.CrossFadeAnimationOnce(shortNameHash, 0.25f, layer, 0);
            }
        }

        void UpdateAnimation(Move move)
        {

        }

        void UpdateTestGrenadeStun()
        {
            bool playStun = Input.GetKey(KeyCode.P);
            LoadAndCrossfadeAnimationOnce(fpsCam.CameraAnimator, cameraAnimatorOverrideController, "Stun",
                                          "grenade_stun", AnimatorHashes.Stun, ResourceType.Camera, layer: 2);
            float layerWeight = fpsCam.CameraAnimator.GetLayerWeight(2);
            layerWeight += (playStun ? 3.0f : -0.5f) * Time.deltaTime;
            layerWeight = Mathf.Clamp01(layerWeight);
            fpsCam.CameraAnimator.SetLayerWeight(2, layerWeight);
        }
    }
}
