using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Анимация камеры в загружаемом ресурсе.
    /// </summary>
    public class CameraAnimation : MonoBehaviour
    {
        public AnimationClip animationClip;
    }
}
