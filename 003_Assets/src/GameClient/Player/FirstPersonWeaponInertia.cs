using UnityEngine;

namespace GameClient.Player
{
    /// <summary>
    /// Инерция оружия: оружие догоняет поворот камеры вокруг точки InertiaPivotOffset.
    /// </summary>
    public class FirstPersonWeaponInertia : MonoBehaviour
    {
        public Vector3 InertiaPivotOffset = new Vector3(0, 0, -0.3f);
        public float FollowSpeed = 20f;

        private Quaternion lastRotation;

        private void Start()
        {
            lastRotation = transform.parent != null ? transform.parent.rotation : Quaternion.identity;
        }

        private void LateUpdate()
        {
            if (transform.parent == null)
                return;
            lastRotation = Quaternion.Slerp(lastRotation, transform.parent.rotation, FollowSpeed * Time.deltaTime);
            transform.localRotation = Quaternion.Inverse(transform.parent.rotation) * lastRotation;
        }
    }
}
