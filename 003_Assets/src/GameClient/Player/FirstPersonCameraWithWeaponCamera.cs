/*
 * Extends the camera rig with a second animation prefab for weapon animation, a sniper sway object
 * under it, a sniper sight effect on the world camera, and a separate Weapon Main Root with an
 * inertia pivot. Its Update does its own placement and never calls the base Update. Each frame it
 * smooths the camera toward the local avatar's tabled position and height, adds the animation,
 * landing and move-sway offsets, and smooths the look input. It combines gun kick and sniper sway
 * through the flinch manager into the root rotation, then places the weapon root at the camera
 * root with the view kick added.
 */
using Common.Game;
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Map;
using GameClient.Physics.HitBox;
using UnityEngine;

namespace GameClient.Player
{
    public class FirstPersonCameraWithWeaponCamera : FirstPersonCamera
    {
        public GameObject CameraWithWeaponAnimationObject { get; private set; }

        public GameObject CameraWithWeaponAnimationOffsetObject { get; private set; }

        public Animator CameraWithWeaponAnimator { get; private set; }
        public FirstPersonCameraSniperSway SniperSway { get; private set; }
        public HUD.SniperSightEffect SniperSightEffect { get; private set; }

        public GameObject WeaponInertiaBaseObject { get; private set; }

        public GameObject WeaponInertiaPivotOffsetObject;

        public GameObject WeaponMainRootObject { get; private set; }

        /// <summary>
        /// Adds the weapon-side objects to the base cleanup. Because base Reset calls this virtual
        /// method, a repeated Reset removes these objects too.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Destroy(WeaponMainRootObject);
            Destroy(CameraWithWeaponAnimationObject);
            Destroy(SniperSwayObject);
        }

        GameObject SniperSwayObject;
        FirstPersonCameraLandingSway Landing;
        MoveSway MoveSway;

        public override void Reset()
        {
            // Must come first, because it tears down any earlier rig through OnDestroy and creates
            // WorldCameraObject, which receives the sniper sight effect below.
            base.Reset();

            var animationPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/CameraAnimation"); 
            CameraWithWeaponAnimationObject = Instantiate(animationPrefab);
            CameraWithWeaponAnimationObject.name = "Camera With Weapon Animation";

            CameraWithWeaponAnimationOffsetObject = new GameObject("Camera With Weapon Animation Offset");
            CameraWithWeaponAnimationOffsetObject.transform.parent = CameraWithWeaponAnimationObject.transform;
            CameraWithWeaponAnimationOffsetObject.transform.localPosition = Vector3.zero;
            CameraWithWeaponAnimationOffsetObject.transform.localRotation = animationFix;

            SniperSwayObject = new GameObject("Camera Sway", typeof(FirstPersonCameraSniperSway));
            SniperSwayObject.transform.SetParent(CameraWithWeaponAnimationObject.transform, false);

            SniperSway = SniperSwayObject.GetComponent<FirstPersonCameraSniperSway>();

            // Update reads the offsets of both components every frame, so both must be on this
            // GameObject.
            Landing = gameObject.GetComponent<FirstPersonCameraLandingSway>();
            MoveSway = gameObject.GetComponent<MoveSway>();

            SniperSightEffect = WorldCameraObject.AddComponent<HUD.SniperSightEffect>();
            SniperSightEffect.Initialize();
            SniperSightEffect.enabled = false;

            CameraWithWeaponAnimator = CameraWithWeaponAnimationObject.GetComponent<Animator>();

            WeaponMainRootObject = new GameObject("Weapon Main Root");

            WeaponInertiaBaseObject = new GameObject("Weapon Inertia Base");
            var weaponInertiaComponent = WeaponInertiaBaseObject.AddComponent<FirstPersonWeaponInertia>();
            WeaponInertiaBaseObject.transform.parent = WeaponMainRootObject.transform;
            // The base sits at the pivot offset and its child sits at minus that offset. With no
            // inertia rotation the child rests at the weapon root's origin, and rotations of the
            // base turn around the pivot; an offset of (0,0,0.3) puts the base at z 0.3 and the
            // child back at 0.
            WeaponInertiaBaseObject.transform.localPosition = weaponInertiaComponent.InertiaPivotOffset;
            WeaponInertiaBaseObject.transform.localRotation = Quaternion.identity;

            WeaponInertiaPivotOffsetObject = new GameObject("Weapon Inertia Pivot Offset");
            WeaponInertiaPivotOffsetObject.transform.parent = WeaponInertiaBaseObject.transform;
            WeaponInertiaPivotOffsetObject.transform.localPosition = -weaponInertiaComponent.InertiaPivotOffset;
            WeaponInertiaPivotOffsetObject.transform.localRotation = Quaternion.identity;

            flinchManager = GameMatch.instance.GetManager<FlinchManager>();
            var localInput = GameMatch.instance.localInput;
            // Starting the smoothed rotations from the current input avoids a first-frame swing
            // from identity.
            currentPitchRot = Quaternion.Euler(localInput.pitch, 0, 0);
            currentYawRot = Quaternion.Euler(0, localInput.yaw, 0);
        }

        private Quaternion currentYawRot;
        private Quaternion currentPitchRot;
        private const float CameraRotateSpeed = 12f;
        private const float CameraMoveSpeed = 9f;

        private FlinchManager flinchManager;

        protected void Update()
        {
            UpdateFPSCounter();

            var gameMatch = GameMatch.instance;

            var localInput = gameMatch.localInput;
            Quaternion gunKickRot = Quaternion.identity;
            Quaternion viewKickRot = Quaternion.identity;
            Transformation t = new Transformation();

            if (gameMatch.displayTables.transformation.TryGetCopy(gameMatch.localAvatarID, ref t))
            {
                var heightSpeed = gameMatch.gamestate.tables.characterSheetParams.GetCopy(gameMatch.localAvatarID).avatarHeightChangeSpeed;
                var targetAvatarHeight = gameMatch.gamestate.tables.characterSheetParams.GetCopy(gameMatch.localAvatarID).avatarHeight;

                // The height moves heightSpeed / 30 per frame whatever the frame time; a speed of
                // 3 moves 0.1 per frame toward the target.
                avatarHeight = Mathf.MoveTowards(avatarHeight, targetAvatarHeight, heightSpeed * 0.033333335f);

                var pos = Geom.ToUnity(t.position);
                // The lerp factor is 9 × deltaTime, so at 60 fps the camera covers 15% of the
                // remaining distance each frame.
                transform.position = Vector3.Lerp(transform.position, pos, CameraMoveSpeed * Time.deltaTime);

                GunKickState gks = new GunKickState();
                // Without a gun kick row both kicks stay identity, and the view kick row is read
                // only when a gun kick row exists.
                if (gameMatch.gamestate.tables.gunKickState.TryGetCopy(gameMatch.localAvatarID, ref gks))
                {
                    gunKickRot = Geom.ToUnity(gks.rotation);
                    viewKickRot = Geom.ToUnity(gameMatch.gamestate.tables.viewKickState.GetCopy(gameMatch.localAvatarID).rotation);
                }
            }

            var animationPosition = CameraAnimationOffsetObject.transform.position;
            if (IsCameraRootAttached())
            {
                animationPosition.y += avatarHeight + gameMatch.cameraYOffset;
            }

            var weaponCameraAnimationPosition = CameraWithWeaponAnimationOffsetObject.transform.position;
            CameraRootObject.transform.localPosition = weaponCameraAnimationPosition + animationPosition + Landing.Offset + MoveSway.Offset;

            InputController.instance.UpdateInput();

            var pitchRot = Quaternion.Euler(localInput.pitch, 0, 0);
            var yawRot = Quaternion.Euler(0, localInput.yaw, 0);

            // In replay mode the recorded look direction, converted to pitch and yaw angles,
            // replaces the local input.
            if (gameMatch.replayMode)
            {
                Look look = new Look();
                if (gameMatch.gamestate.tables.look.TryGetCopy(gameMatch.localAvatarID, ref look))
                {
                    var eulers = look.dir.ToEuler();
                    pitchRot = Quaternion.Euler(eulers.X, 0, 0);
                    yawRot = Quaternion.Euler(0, eulers.Y, 0);
                }
            }

            // The slerp factor is 12 × deltaTime, so at 60 fps each frame closes 20% of the gap to
            // the target rotation.
            currentYawRot = Quaternion.Slerp(currentYawRot, yawRot, CameraRotateSpeed * Time.deltaTime);
            currentPitchRot = Quaternion.Slerp(currentPitchRot, pitchRot, CameraRotateSpeed * Time.deltaTime);

            // This object takes only yaw. The root is its child and gets pitch, flinch and
            // animation rotation, so the root's world rotation includes the yaw.
            transform.localRotation = currentYawRot;

            var headRotation = currentPitchRot;
            var resultRotation = currentYawRot * currentPitchRot;

            var animationRotation = CameraAnimationOffsetObject.transform.rotation;
            var weaponAnimationRotation = absRot * CameraWithWeaponAnimationOffsetObject.transform.rotation;
            var gunKickTotalRotation = absRot * gunKickRot;
            var flinchRot = flinchManager.Rotate(weaponAnimationRotation * gunKickTotalRotation * SniperSwayObject.transform.localRotation);
            CameraRootObject.transform.localRotation = headRotation * flinchRot * animationRotation;

            // The view kick is added after the camera rotation is set, so it turns the weapon but
            // not the camera.
            flinchRot *= viewKickRot;

            // The weapon root has no parent, so its local values act as world values. It follows
            // the camera root's position and the yaw, pitch and flinch rotation, without the
            // camera animation rotation.
            WeaponMainRootObject.transform.localPosition = CameraRootObject.transform.position;
            WeaponMainRootObject.transform.localRotation = resultRotation * flinchRot;
        }

        Quaternion absRot = Quaternion.identity;
    }    
}
