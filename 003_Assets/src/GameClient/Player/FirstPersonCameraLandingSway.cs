using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Просадка камеры при приземлении: смещение вниз по скорости падения и возврат.
    /// </summary>
    public class FirstPersonCameraLandingSway : MonoBehaviour
    {
        public AvatarDescription avatar;

        public Vector3 Offset;
        public float OffsetPerSpeed = 0.02f;
        public float MaxOffset = 0.2f;
        public float ReturnSpeed = 0.5f;

        private void Update()
        {
            if (avatar != null && avatar.landingSpeed != 0)
            {
                Offset.y = -Mathf.Min(Mathf.Abs(avatar.landingSpeed) * OffsetPerSpeed, MaxOffset);
            }
            Offset.y = Mathf.MoveTowards(Offset.y, 0, ReturnSpeed * Time.deltaTime);
        }
    }
}
