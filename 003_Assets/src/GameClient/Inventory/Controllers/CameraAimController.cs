/*
 * Drives the first-person view every frame from the local avatar's aiming state. It sets the
 * weapon camera FOV, the world camera FOV, the depth-of-field focus, sniper sway, the sniper sight
 * overlay and mouse sensitivity. Awake takes the camera rig from the same GameObject, and the
 * post-processing and weapon-FOV components from the rig's world camera object. Update then reads
 * the aiming, knife, character sheet and sniper sway tables of GameMatch.instance's game state for
 * localAvatarID. Until the weapon loader has a loaded animator, each frame is skipped without
 * changes.
 */
namespace GameClient.Inventory.Controllers
{
    using System.Linq;
    using Common;
    using Common.Game;
    using Loaders;
    using Player;
    using UnityEngine;

    public class CameraAimController : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the scene; Update reads its Animator and Description, and the
        /// WeaponDescription components on its GameObject.
        /// </summary>
        public WeaponLoader weaponLoader;
        FirstPersonCameraWithWeaponCamera firstPersonCameraWithWeaponCamera;
        WeaponFovController weaponFovController;
        PostProcessing effects;

        void Awake()
        {
            firstPersonCameraWithWeaponCamera = GetComponent<FirstPersonCameraWithWeaponCamera>();
            if (firstPersonCameraWithWeaponCamera == null)
            {
                Debug.LogError("Could not find \"FirstPersonCameraWithWeaponCamera\"!");
                ClientMonitor.logger.Log(Common.Debug.LogTag.RTS, "Could not find \"FirstPersonCameraWithWeaponCamera\"!");
                // Without the camera rig the component disables itself, so Update never runs
                // against the unset fields.
                enabled = false;
                return;
            }

            effects = firstPersonCameraWithWeaponCamera.WorldCameraObject.GetComponent<PostProcessing>();

            weaponFovController = firstPersonCameraWithWeaponCamera.WorldCameraObject.GetComponent<WeaponFovController>();
        }

        void Update()
        {
            // The frame is skipped until the weapon loader has an animator with a controller, so
            // no FOV changes before a weapon is loaded.
            if (weaponLoader.Animator == null ||
                weaponLoader.Animator.runtimeAnimatorController == null)
            {
                return;
            }

            GameState gameState = GameMatch.instance.gamestate;
            ulong localAvatarID = GameMatch.instance.localAvatarID;

            // When the avatar is not aiming, the weapon FOV goes back to the weapon's default and
            // the world camera goes to a fixed 60 degrees.
            if (!gameState.tables.aiming.Exists(localAvatarID))
            {
                weaponFovController.fov = weaponLoader.Description.defaultFov;
                firstPersonCameraWithWeaponCamera.WorldCamera.fieldOfView = 60;
                return;
            }

            KnifeState knifeState = new KnifeState();
            // A knife attack overrides aiming. The weapon FOV is forced to 50, and the world
            // camera FOV and sensitivity keep last frame's values.
            if (gameState.tables.knifeState.TryGetCopy(localAvatarID, ref knifeState))
            {
                if (knifeState.state == KnifeState.State.Attacking)
                {
                    weaponFovController.fov = 50;
                    return;
                }
            }

            Aiming aiming = gameState.tables.aiming.GetCopy(localAvatarID);
            CharacterSheetParams sheet = gameState.tables.characterSheetParams.GetCopy(localAvatarID);

            // Full aim holds only when normalizedTime is exactly 1. Focus and sniper mode apply
            // only then.
            bool fullAiming = aiming.normalizedTime.Equals(1);

            if (fullAiming)
            {
                var focusDistance = firstPersonCameraWithWeaponCamera.WorldCamera.farClipPlane;

                Transform cameraTransform = firstPersonCameraWithWeaponCamera.WorldCamera.transform;
                RaycastHit hit;
                // Depth of field focuses on the first surface hit along the view ray, or on the
                // far clip plane when nothing is hit within that range.
                if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, focusDistance))
                {
                    focusDistance = hit.distance;
                }

                effects.dof.focusDistance = focusDistance;
            }

            // Eases the aim transition: normalizedTime 0 gives 0, 0.5 gives about 0.707 and 1
            // gives 1, so the FOV changes fastest at the start.
            float aimingFactor = Mathf.Sin(Mathf.PI / 2 * aiming.normalizedTime);

            // weapon
            var firstPersonWeapon = weaponLoader.GetComponents<WeaponDescription>()
                                                .First(w => w.weaponLoader == weaponLoader);
            // First throws if no WeaponDescription on the loader's object points back to this
            // loader. An applied mod with a loaded camera point supplies the aim FOV; otherwise
            // the description's aimFov is used.
            var sniperPoint = firstPersonWeapon.weaponModLoaders?.FirstOrDefault(w => w.CameraPointLoaded && w.Applied);

            float weaponAimFov;
            if (sniperPoint != null)
            {
                weaponAimFov = sniperPoint.CameraFov;
            }
            else
            {
                weaponAimFov = weaponLoader.Description.aimFov;
            }

            //sniper sight
            Texture2D sniperSightTexture = null;
            // The overlay comes from the first mod that has a sight texture, whatever its Applied
            // flag.
            var sniperSight = firstPersonWeapon.weaponModLoaders?.FirstOrDefault(w => w.SniperSightTexture != null);

            if (sniperSight != null)
            {
                sniperSightTexture = sniperSight.SniperSightTexture;
            }

            // Example: defaultFov 60, weaponAimFov 40 and aimingFactor 0.707 give 60 - 20 × 0.707
            // ≈ 45.9.
            weaponFovController.fov = Mathf.Lerp(weaponLoader.Description.defaultFov, weaponAimFov, aimingFactor);


            // camera
            float defaultWorldCameraFov = sheet.defaultWorldCameraFov;
            float aimWorldCameraFov = sheet.aimWorldCameraFov;

            // If either sheet FOV is zero, the world camera falls back to 60. The method then
            // returns before the sensitivity update, which divides by the default FOV.
            if (defaultWorldCameraFov.Equals(0) || aimWorldCameraFov.Equals(0))
            {
                firstPersonCameraWithWeaponCamera.WorldCamera.fieldOfView = 60;
                return;
            }

            // Sniper mode needs both full aim and a sheet sniper value equal to 1.
            bool isSniper = fullAiming && sheet.sniper.Equals(1);

            if (isSniper)
            {
                var sniperSway = gameState.tables.sniperSway.GetCopy(localAvatarID);
                firstPersonCameraWithWeaponCamera.SniperSway.Sway(sheet: ref sheet, sway: ref sniperSway);
            }

            // With a sight texture, the FOV snaps between the default and aim values instead of
            // easing. Layer 8 is removed from the world camera's culling mask while the overlay
            // shows and put back otherwise.
            if (sniperSightTexture != null)
            {
                firstPersonCameraWithWeaponCamera.SniperSightEffect.SetTexture(sniperSightTexture);
                firstPersonCameraWithWeaponCamera.SniperSightEffect.enabled = isSniper;

                if (isSniper)
                {
                    firstPersonCameraWithWeaponCamera.WorldCamera.cullingMask &= ~(1 << 8);
                }
                else
                {
                    firstPersonCameraWithWeaponCamera.WorldCamera.cullingMask |= 1 << 8;
                }

                firstPersonCameraWithWeaponCamera.WorldCamera.fieldOfView = isSniper ? aimWorldCameraFov : defaultWorldCameraFov;
            }
            else
            {
                // Without a sight texture, an overlay still enabled from an earlier weapon is
                // switched off and layer 8 is restored once. The world FOV then follows the eased
                // aim factor.
                if (firstPersonCameraWithWeaponCamera.SniperSightEffect.enabled)
                {
                    firstPersonCameraWithWeaponCamera.SniperSightEffect.enabled = false;
                    firstPersonCameraWithWeaponCamera.WorldCamera.cullingMask |= 1 << 8;
                }

                firstPersonCameraWithWeaponCamera.WorldCamera.fieldOfView = Mathf.Lerp(defaultWorldCameraFov, aimWorldCameraFov, aimingFactor);
            }

            // Both look sensitivities scale with zoom: a 30 degree FOV against a 60 degree default
            // gives 0.5.
            InputController.sensitivityXfactor =
                InputController.sensitivityYfactor = firstPersonCameraWithWeaponCamera.WorldCamera.fieldOfView / sheet.defaultWorldCameraFov * 1f;
        }
    }
}
