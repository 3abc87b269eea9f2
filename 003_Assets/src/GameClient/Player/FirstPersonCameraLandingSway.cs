using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Смещение камеры при приземлении.
    /// </summary>
    public class FirstPersonCameraLandingSway : MonoBehaviour
    {
        public AvatarDescription avatar;

        public Vector3 Offset;
    }
}
