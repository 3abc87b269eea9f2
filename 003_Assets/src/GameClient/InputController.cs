/*
 * Turns device input into the shared per-frame record GameMatch.instance.localInput: yaw and pitch
 * from the mouse axes, plus a button bitmask. UpdateInput is called from outside each frame. It
 * refreshes the visibility of the shoot, knife and grenade HUD buttons and stops early on pause,
 * replay, no avatar or an active QTE. Otherwise it applies look, optional auto-aim, and the
 * movement and action flags. AutoAim and AimCollider keep a lock on a visible enemy in
 * lockPosition and lockOffset, which replaces free look while lockTarget is set. CheckShoot reads
 * that lock, so AutoAim must run before CheckShoot within one update.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Common;
using Common.Game;

namespace GameClient
{
	public class InputController : MonoBehaviour
	{
	    /// <summary>
	    /// Set in Awake; the most recently awakened instance wins.
	    /// </summary>
	    public static InputController instance;
		/// <summary>
		/// Look angles of the locked target, with yaw in x and pitch in y, wrapped to -180..180 by
		/// AimCollider.
		/// </summary>
		private Vector2 lockPosition = Vector2.zero;
		/// <summary>
		/// Extra yaw and pitch added to lockPosition while locked; it accumulates mouse movement
		/// and aim nudges across frames.
		/// </summary>
		private Vector2 lockOffset = Vector2.zero;
		private bool lockTarget;
		/// <summary>
		/// This frame's mouse delta in degrees, written in UpdateInput and read by AimCollider.
		/// </summary>
		Vector2 inputOffset = Vector2.zero;
	    public static float sensitivityX = 2.0f;
	    /// <summary>
	    /// Negative, so the Mouse Y axis is applied to pitch with its sign flipped.
	    /// </summary>
	    public static float sensitivityY = -2.0f;
	    public static float sensitivityXfactor = 1;
	    public static float sensitivityYfactor = 1;
        /// <summary>
        /// Cached on the first UpdateInput call. CheckKnife reads it without a null check, so
        /// UpdateInput must run before CheckKnife is called.
        /// </summary>
        private GameClient.Managers.Game.AvatarManager avatarManager;

        void Awake ()
		{
            instance = this;  
        }


	    public void UpdateInput()
		{
		    if (avatarManager == null)
		    {
		        avatarManager = GameMatch.instance.GetManager<GameClient.Managers.Game.AvatarManager>();
		    }

            // The button is toggled only when its state differs, and it is shown exactly when
            // AutoShoot is off.
            if (Managers.GuiManager.Instance.shootButton.activeSelf != !Storage.PlayerPreferences.AutoShoot)
		    {
                Managers.GuiManager.Instance.shootButton.SetActive(!Storage.PlayerPreferences.AutoShoot);
		    }

		    bool showKnife = CheckKnife();
		    if (Managers.GuiManager.Instance.knifeButton.activeSelf != showKnife)
		    {
		        Managers.GuiManager.Instance.knifeButton.SetActive(showKnife);
		    }

		    bool showAmmoUp = CheckGrenade();
            if (Managers.GuiManager.Instance.grenadeButton.activeSelf != showAmmoUp)
            {
                Managers.GuiManager.Instance.grenadeButton.SetActive(showAmmoUp);
            }
            
            var input = GameMatch.instance.localInput;

            // Escape toggles the pause window even when the rest of the input is skipped below.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                var s = Managers.GuiManager.GuiCanvas.GetComponent<UI.HUD.PauseGameWindow>();
                s.Switch();
            }

            // With no avatar, replay, pause or slowed time, all buttons are cleared but yaw and
            // pitch keep their previous values.
            if (GameMatch.instance.localAvatarID == 0 || GameMatch.instance.replayMode || GameMatch.instance.pauseMode || Time.timeScale < 1.0f)
            {
                input.buttons = 0;
                return;
            }
            
			var newButtons = Common.Game.Input.Buttons.None;

		    var player = GameMatch.instance.GetManager<GameClient.Managers.Game.AvatarManager>().LocalAvatarDescription;            

            // While a QTE takes the input, the method stops here, so look and buttons are not
            // rebuilt this frame.
            if (player != null && player.GetComponent<Player.QteController>().UpdateQteInput(input))
			    return;

            inputOffset.x = CrossPlatformInputManager.GetAxis("Mouse X");
            inputOffset.y = CrossPlatformInputManager.GetAxis("Mouse Y");
            // Converts axis movement to degrees scaled by screen size. For example, 10 units on a
            // 1920-wide screen at default sensitivity gives 10*180/1920*2 = 1.875 degrees of yaw.
            // 10 units on a 1080-high screen gives 10*90/1080*-2 ≈ -1.67 degrees of pitch.
            inputOffset.x = inputOffset.x * 180 / Screen.width * (sensitivityX * sensitivityXfactor);
			inputOffset.y = inputOffset.y * 90 / Screen.height * (sensitivityY * sensitivityYfactor);

            if (GameClient.Storage.PlayerPreferences.AutoAim)
            {
                AutoAim();
            }

		    // A lock sets the angles absolutely from the target; without one, the mouse delta is
		    // added to the previous angles.
		    if (lockTarget)
		    {
		        input.yaw = lockPosition.x + lockOffset.x;
		        input.pitch = lockPosition.y + lockOffset.y;
		    }
		    else
		    {
		        input.yaw += inputOffset.x;
		        input.pitch += inputOffset.y;
		    }
            	
			// Yaw is normalised by Utility.TruncateAngle, and pitch is kept within ±83 degrees.
			input.yaw = Utility.TruncateAngle(input.yaw);
			input.pitch = Mathf.Clamp(input.pitch, -83.0f, 83.0f);

            // Axis values beyond ±0.35 count as pressed. A vertical value above 0.92 sets Fast as
            // well as Forward.
            if (CrossPlatformInputManager.GetAxis("Vertical") > 0.35f)
                newButtons |= Common.Game.Input.Buttons.Forward;
            if (CrossPlatformInputManager.GetAxis("Vertical") < -0.35f)
                newButtons |= Common.Game.Input.Buttons.Back;
            if (CrossPlatformInputManager.GetAxis("Horizontal") < -0.35f)
                newButtons |= Common.Game.Input.Buttons.Left;
            if (CrossPlatformInputManager.GetAxis("Horizontal") > 0.35f)
                newButtons |= Common.Game.Input.Buttons.Right;
			if (CrossPlatformInputManager.GetAxis("Vertical") > 0.92f)
			    newButtons |= Common.Game.Input.Buttons.Fast;
            if (CrossPlatformInputManager.GetButton("Aim"))
                newButtons |= Common.Game.Input.Buttons.Aim;
            if (CrossPlatformInputManager.GetButton("Jump"))
                newButtons |= Common.Game.Input.Buttons.Jump;
		    if (CrossPlatformInputManager.GetButton("Knife"))
		        newButtons |= Common.Game.Input.Buttons.Knife;

            if (CrossPlatformInputManager.GetButton("Reload"))
                newButtons |= Common.Game.Input.Buttons.Reload;
            if (CrossPlatformInputManager.GetButton("Grenade"))
				newButtons |= Common.Game.Input.Buttons.Grenade;
			// Activate comes from the pickup HUD indicator rather than from an input axis.
			if (UI.HUD.PickupIndicator.instance.keyPressed)
				newButtons |= Common.Game.Input.Buttons.Activate;
            // Fire1 is set either by auto-shoot or by the Shoot button.
            if (CheckShoot() || CrossPlatformInputManager.GetButton("Shoot"))
                newButtons |= Common.Game.Input.Buttons.Fire1;
			if (UnityEngine.Input.GetKey (KeyCode.F4))
				newButtons |= Common.Game.Input.Buttons.Leave;

            // Buttons are rebuilt from scratch each frame, so releasing a control clears its flag.
            input.buttons = newButtons;
        }

	    /// <summary>
	    /// True when the sphere query of radius 1 around the local camera root finds an enemy
	    /// collider on the first-person avatar layer whose transform is closer than 2.15 units. It
	    /// drives the knife button and returns on the first enemy found.
	    /// </summary>
	    public bool CheckKnife()
	    {
	        Transform cameraTransform = null;

	        var avatar = avatarManager.LocalAvatarDescription;
            if (avatar != null)
            {
                var cameraController = avatarManager.LocalAvatarCameraWithWeaponCamera;
                if (cameraController != null)
                {
                    cameraTransform = cameraController.CameraRootObject.transform;
                }
            }

            if (cameraTransform == null)
                return false;

            // The local team comes from the client table; each hit avatar's team is looked up by
            // that avatar's own clientID.
            var mineTeam = GameMatch.instance.gamestate.tables.client.GetCopy(GameMatch.instance.localClientID).team;
            var colliders = UnityEngine.Physics.OverlapSphere(cameraTransform.position, 1, 1 << GameLayers.AvatarFPLayer);
            if (colliders != null && colliders.Length > 0)
            {
                foreach (var collider in colliders)
                {
                    // Colliders without a parent have no AvatarDescription to read, so they are
                    // skipped.
                    if (collider.gameObject.transform.parent == null)
                        continue;
                    var pos = collider.transform.position;
                    pos += ((SphereCollider) collider).center;
                    if ((cameraTransform.position - collider.transform.position).magnitude < 2.15f)
                    {
                        var avatarDescription =
                            collider.gameObject.transform.parent.GetComponent<GameClient.Player.AvatarDescription>();

                        if (avatarDescription != null)
                        {
                            var enemyTeam =
                                GameMatch.instance.gamestate.tables.client.GetCopy(avatarDescription.clientID).team;
                            if (mineTeam != enemyTeam)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the local avatar's item in the ActiveConsumable0 slot has a grenade bag with a
        /// positive amount. The slot test is a bitmask match, so any slot value that includes that
        /// flag qualifies.
        /// </summary>
        public bool CheckGrenade()
        {
            if (GameClient.Managers.Game.AvatarManager.Instance.LocalAvatarDescription != null)
            {
                var item = GameMatch.instance.gamestate.tables.equippedItem.First(
                    eqItem =>
                        eqItem.avatar == GameMatch.instance.localAvatarID &&
                        (eqItem.slot & EquipmentSlot.ActiveConsumable0) == EquipmentSlot.ActiveConsumable0);
            
                GrenadeBag grenadeBag = new GrenadeBag();
                if (GameMatch.instance.gamestate.tables.grenadeBag.TryGetCopy(item, ref grenadeBag))
                {
                    return grenadeBag.amount > 0;
                }    
            }
        
            return false;
        }

        /// <summary>
        /// Returns false when AutoShoot is off, or when AutoAim is on but no target is locked.
        /// Otherwise it casts one ray from the world camera along its view, up to the avatar's
        /// weaponMaxDistance (1000 by default), against the default and avatar layers. It fires if
        /// the closest hit is an avatar collider with no AvatarDescription above it, or an avatar
        /// of another team.
        /// </summary>
        public bool CheckShoot()
	    {
	        if (!GameClient.Storage.PlayerPreferences.AutoShoot || GameClient.Storage.PlayerPreferences.AutoAim && !lockTarget)
	            return false;
	        
	        Camera camera = null;
            
            if (GameClient.Managers.Game.AvatarManager.Instance.LocalAvatarDescription != null)
	        {
	            var cameraController = GameClient.Managers.Game.AvatarManager.Instance.LocalAvatarDescription.GetComponent<Player.FirstPersonCameraWithWeaponCamera>();
	            if (cameraController != null)
	            {
	                camera = cameraController.WorldCamera;
                }
	        }

	        if (camera != null)
	        {
	            var distance = 1000f;
	            CharacterSheetParams CharacterSheetParams = new CharacterSheetParams();
	            if (GameMatch.instance.gamestate.tables.characterSheetParams.TryGetCopy(GameMatch.instance.localAvatarID,ref CharacterSheetParams))
	            {
	                distance = CharacterSheetParams.weaponMaxDistance;
	            }

	            RaycastHit hit;
	            if (UnityEngine.Physics.Raycast(new Ray(camera.transform.position, camera.transform.forward), out hit, distance, (1 << GameLayers.DefaultLayer) | (1 << GameLayers.AvatarFPLayer)))
	            {
	                if (hit.collider.gameObject.layer == GameLayers.AvatarFPLayer)
	                {
	                    // An avatar-layer hit without a description counts as a target.
	                    Player.AvatarDescription avatar = hit.collider.GetComponentInParent<Player.AvatarDescription>();
	                    if (avatar == null)
	                        return true;

	                    Common.Game.Avatar f = new Common.Game.Avatar();
	                    // The team here comes from the avatar table, not from the client table as
	                    // in CheckKnife.
	                    if (GameMatch.instance.gamestate.tables.avatar.TryGetCopy(avatar.id, ref f))
	                    {
	                        Client myclient = new Client();
	                        if (GameMatch.instance.gamestate.tables.client.TryGetCopy(GameMatch.instance.localClientID, ref myclient) && f.team != myclient.team)
	                        {
	                            return true;
	                        }
	                    }
	                }
	            }
	        }

	        // A wall, a friendly avatar or no hit falls through to here, where holding T fires
	        // anyway.
	        return UnityEngine.Input.GetKey(KeyCode.T);
        }

        /// <summary>
        /// Updates lockTarget, lockPosition and lockOffset. It first tries colliders within 0.2
        /// units of the camera root, then walks every ray hit within 1000 units from nearest to
        /// farthest. Own-team avatars are skipped, and the first non-avatar hit blocks the line and
        /// drops the lock. It returns as soon as AimCollider locks a target; otherwise the lock is
        /// cleared.
        /// </summary>
        private void AutoAim()
        {
            Transform shootPoint = null;

            var avatar = GameMatch.instance.GetManager<GameClient.Managers.Game.AvatarManager>().LocalAvatarDescription;
            if (avatar != null)
            {
                var cameraController = GameMatch.instance.GetManager<GameClient.Managers.Game.AvatarManager>().LocalAvatarDescription.GetComponent<Player.FirstPersonCameraWithWeaponCamera>();
                if (cameraController != null)
                {
                    shootPoint = cameraController.CameraRootObject.transform;
                }
            }

            // Without a camera root, no lock can be kept.
            if (shootPoint == null)
            {
                lockTarget = false;
                return;
            }

            var mineTeam = GameMatch.instance.gamestate.tables.client.GetCopy(GameMatch.instance.localClientID).team;
            var colliders = UnityEngine.Physics.OverlapSphere(shootPoint.position, 0.2f, (1 << GameLayers.AvatarFPLayer));
            if (colliders != null && colliders.Length > 0)
            {
                foreach (var collider in colliders)
                {
                    if (collider.gameObject.transform.parent == null)
                        continue;
                    var avatarDescription = collider.gameObject.transform.parent.GetComponent<Player.AvatarDescription>();
                  
                    if (avatarDescription != null)
                    {
                        var enemyTeam = GameMatch.instance.gamestate.tables.client.GetCopy(avatarDescription.clientID).team;
                        if (mineTeam == enemyTeam)
                            continue;
                        if (AimCollider(shootPoint.transform.position, collider))
                            return;
                    }
                    else
                    {
                        if(AimCollider(shootPoint.transform.position, collider))
                            return;
                    }
                }           
            }

            RaycastHit[] hits = UnityEngine.Physics.RaycastAll(new Ray(shootPoint.position, shootPoint.forward), 1000f, 1 << GameLayers.DefaultLayer | 1 << GameLayers.AvatarFPLayer);
            // RaycastAll returns hits in no set order, so they are sorted by ascending distance;
            // this lets the nearest obstacle end the search.
            Array.Sort(hits, (a, b) =>
            {
                    return a.distance > b.distance ? 1 : a.distance< b.distance ? -1 : 0;
                }
            );
            foreach (var hit in hits)
            {
                if (hit.collider.gameObject.layer == GameLayers.AvatarFPLayer)
                {
                    if (hit.collider.gameObject.transform.parent == null)
                        continue;
                    var avatarDescription = hit.collider.gameObject.transform.parent.GetComponent<Player.AvatarDescription>();
                    if (avatarDescription != null)
                    {
                        var enemyTeam = GameMatch.instance.gamestate.tables.client.GetCopy(avatarDescription.clientID).team;
                        if (mineTeam == enemyTeam)
                            continue;
                        if (AimCollider(shootPoint.transform.position, hit.collider))
                            return;
                    }
                    else
                    {
                        if (AimCollider(shootPoint.transform.position, hit.collider))
                            return;
                    }
                }
                else
                {
                    // A default-layer hit in front of any remaining avatars ends the search.
                    lockTarget = false;
                    return;
                }
            }
            lockTarget = false;
        }

        /// <summary>
        /// Tries to steer toward the world centre of a sphere collider and reports whether the
        /// target is now locked. If IsVisible fails, it returns false without changing the lock
        /// state. Angles come from LookRotation as 0..360 degrees. dYaw and dPitch are the shortest
        /// signed differences from the current input angles; for example, target yaw 350 and input
        /// yaw 10 give 340, which wraps to -20.
        /// </summary>
        private bool AimCollider(Vector3 position, Collider collider)
        {
            var sphereCollider = (SphereCollider) collider;
            var input = GameMatch.instance.localInput;
            var srcPosition = position;
            var dstPosition = sphereCollider.transform.position + sphereCollider.center;

            if (!IsVisible(position, dstPosition))
                return false;

            var currentPosition = Vector2.zero;
            var offset = Vector2.zero;

            float maxOffsetSpeed = 12.0f * Time.deltaTime;
            var diff = dstPosition - srcPosition;
            var distance = diff.magnitude;

            diff.Normalize();
            var target = Quaternion.LookRotation(diff).eulerAngles;
            currentPosition.x = target.y;
            currentPosition.y = target.x;
            if (Mathf.Abs(currentPosition.x) > 180)
            {
                if (currentPosition.x > 0)
                {
                    currentPosition.x -= 360;
                }
                else
                {
                    currentPosition.x += 360;
                }
            }

            if (Mathf.Abs(currentPosition.y) > 180)
            {
                if (currentPosition.y > 0)
                {
                    currentPosition.y -= 360;
                }
                else
                {
                    currentPosition.y += 360;
                }
            }

            var dPitch = target.x - input.pitch;
            if (Mathf.Abs(dPitch) > 180)
            {
                if (dPitch > 0)
                {
                    dPitch -= 360;
                }
                else
                {
                    dPitch += 360;
                }
            }

            var dYaw = target.y - input.yaw;
            if (Mathf.Abs(dYaw) > 180)
            {
                if (dYaw > 0)
                {
                    dYaw -= 360;
                }
                else
                {
                    dYaw += 360;
                }
            }

            // For a new lock, offset = inputOffset - d, so lockPosition + offset equals the
            // current input angle plus this frame's mouse delta, and the view does not snap. An
            // existing lock carries its offset forward and adds the mouse delta.
            if (!lockTarget)
            {
                offset.x = inputOffset.x - dYaw;
                offset.y = inputOffset.y - dPitch;
            }
            else
            {
                offset.x = lockOffset.x + inputOffset.x;
                offset.y = lockOffset.y + inputOffset.y;
            }

            // These are the angular sizes, in degrees, of 0.2 to 1.8 units seen at this distance.
            // At distance 10 they are about 1.15, 4.57, 2.58, 6.28, 6.84 and 10.2 degrees.
            var distanceSize = Mathf.Atan(0.2f / distance) * Mathf.Rad2Deg;
            var distanceSizeX = Mathf.Atan(0.8f / distance) * Mathf.Rad2Deg;
            var distanceSizeZ1 = Mathf.Atan(0.45f / distance) * Mathf.Rad2Deg;
            var distanceSizeZ2 = Mathf.Atan(1.1f / distance) * Mathf.Rad2Deg;
            var distanceSizeZ3 = Mathf.Atan(1.2f / distance) * Mathf.Rad2Deg;
            var distanceSizeZ4 = Mathf.Atan(1.8f / distance) * Mathf.Rad2Deg;

            // Yaw is nudged toward the target only inside a band, at most 12 degrees per second
            // (0.2 per frame at 60 fps). At distance 10 this band is |dYaw| between 1.15 and 4.57.
            if (Mathf.Abs(dYaw) > distanceSize && Mathf.Abs(dYaw) < distanceSizeX)
            {
                offset.x += Mathf.Clamp(dYaw, -maxOffsetSpeed, maxOffsetSpeed);
            }

            // Pitch is nudged in two asymmetric bands. At distance 10 these are dPitch between
            // -10.2 and -6.28, or between 2.58 and 6.84.
            if (dPitch < -distanceSizeZ2 && dPitch > -distanceSizeZ4 ||
                dPitch > distanceSizeZ1 && dPitch < distanceSizeZ3)
            {
                offset.y += Mathf.Clamp(dPitch, -maxOffsetSpeed, maxOffsetSpeed);
            }

            // The lock holds while dPitch is within -distanceSizeZ4..distanceSizeZ3 and |dYaw| is
            // at most distanceSizeX; at distance 10 that is -10.2..6.84 and 4.57 degrees.
            if (dPitch <= distanceSizeZ3 && dPitch >= -distanceSizeZ4 && Mathf.Abs(dYaw) <= distanceSizeX)
            {
                lockTarget = true;
                lockPosition = currentPosition;
                lockOffset = offset;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Visible if any of up to five linecasts against the default layer and layer 12 first hits
        /// a layer-12 collider. The probes go to the target point, then 0.4 above, then 0.4 below,
        /// then centre height shifted +0.1 in x and z, then -0.1 in x and z. The shifts build on
        /// one another in hisPos. A probe that hits nothing does not count as visible.
        /// </summary>
        private bool IsVisible(Vector3 myPos, Vector3 hisPos)
        {
            RaycastHit hit;
            if (UnityEngine.Physics.Linecast(myPos, hisPos, out hit, 1 << GameLayers.DefaultLayer | 1 << 12))
            {
                if (hit.collider.gameObject.layer == 12)
                    return true;
            }
            
            hisPos.y += 0.4f;
            if (UnityEngine.Physics.Linecast(myPos, hisPos, out hit, 1 << GameLayers.DefaultLayer | 1 << 12))
            {
                if (hit.collider.gameObject.layer == 12)
                    return true;
            }

            hisPos.y -= 0.8f;
            if (UnityEngine.Physics.Linecast(myPos, hisPos, out hit, 1 << GameLayers.DefaultLayer | 1 << 12))
            {
                if (hit.collider.gameObject.layer == 12)
                    return true;
            }

            hisPos.y += 0.4f;
            hisPos.x += 0.1f;
            hisPos.z += 0.1f;
            if (UnityEngine.Physics.Linecast(myPos, hisPos, out hit, 1 << GameLayers.DefaultLayer | 1 << 12))
            {
                if (hit.collider.gameObject.layer == 12)
                    return true;
            }

            hisPos.x -= 0.2f;
            hisPos.z -= 0.2f;
            if (UnityEngine.Physics.Linecast(myPos, hisPos, out hit, 1 << GameLayers.DefaultLayer | 1 << 12))
            {
                if (hit.collider.gameObject.layer == 12)
                    return true;
            }
            
            return false;
        }
    }
}
