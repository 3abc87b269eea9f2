/*
 * Moves the death camera each frame so it looks from beyond the death point toward the killer.
 * When no killer avatar has been seen, it looks toward a fixed point below and beside the death
 * point. Update chooses the target, and UpdateCameraTransform places the camera on the far side of
 * the raised death point, clamped by a raycast, and eases its position and rotation toward that
 * pose.
 */
using UnityEngine;


using GameClient.Managers.Game;


using Common;

namespace GameClient.Player
{
    public class DeathCameraAnimator : MonoBehaviour
    {

        private Vector3 cameraTarget = Vector3.zero;
        private Vector3 deathPositionOffset = new Vector3(0, 1, 0);
        private Quaternion deathDirectionOffset = Quaternion.Euler(15, 0, 0);
        private const float cameraDistance = 7.5f;

        public ulong killerId = 0;
        public AvatarManager avatarManager;
        public Vector3 deathPosition = Vector3.zero;

        private const float CameraRotateSpeed = 3.5f;
        private const float CameraMoveSpeed = 1.55f;

        /// <summary>
        /// Becomes true the first time the killer avatar is found and never resets. If the avatar
        /// disappears later, the camera keeps aiming at its last known position.
        /// </summary>
        private bool killerExisted = false;

        public void Update()
        {
            if ( killerId != 0 )
            {
                var killerAvatar = avatarManager.GetAvatarDescription( killerId );

                if ( killerAvatar != null )
                {
                    cameraTarget = killerAvatar.transform.position;
                    killerExisted = true;
                }
            }
            if ( !killerExisted )
            {
                // Fallback target. Example: with a death at the origin, the target is (5,-4,5), so
                // the camera direction (-5,4,-5) normalized places the camera above the death
                // point and on the side away from the target.
                cameraTarget = deathPosition + new Vector3( 5f, -4f, 5f );
            }

            UpdateCameraTransform();
        }


        public void UpdateCameraTransform()
        {
            var deathPos = deathPosition + deathPositionOffset;

            var targetPosition = Vector3.zero;
            var camDirection = ( deathPosition - cameraTarget ).normalized;
            var camRay = new Ray( deathPos, camDirection );
            RaycastHit hitInfo;
            // If a collider lies within 7.5 units behind the raised death point, the camera stops
            // at the hit point instead of going behind the collider.
            if ( UnityEngine.Physics.Raycast( camRay, out hitInfo, cameraDistance ) )
            {
                targetPosition = hitInfo.point;
            }
            else
            {
                targetPosition = deathPos + camDirection * cameraDistance;
            }

            var deathDirection = cameraTarget - deathPosition;
            // The extra rotation of 15 degrees around X tilts the view down toward the body.
            var targetQuaternion = Quaternion.LookRotation(deathDirection) * deathDirectionOffset;

            // The factor speed times deltaTime moves a fraction of the remaining gap each frame.
            // At 60 fps the position covers about 1.55/60 ≈ 2.6% of the gap per frame, so the
            // camera settles smoothly.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetQuaternion, CameraRotateSpeed * Time.deltaTime);
            transform.position = Vector3.Lerp(transform.position, targetPosition, CameraMoveSpeed * Time.deltaTime);
        }

    }

}
