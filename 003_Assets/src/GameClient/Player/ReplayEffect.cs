using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Эффект камеры в режиме повтора.
    /// </summary>
    public class ReplayEffect : MonoBehaviour
    {
    }
}
