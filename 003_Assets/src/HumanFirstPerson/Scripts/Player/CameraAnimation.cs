using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Префаб с анимацией камеры.
    /// </summary>
    public class CameraAnimation : MonoBehaviour
    {
        public AnimationClip animationClip;
    }
}
