using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Инерция оружия от первого лица.
    /// </summary>
    public class FirstPersonWeaponInertia : MonoBehaviour
    {
        public Vector3 InertiaPivotOffset;
    }
}
