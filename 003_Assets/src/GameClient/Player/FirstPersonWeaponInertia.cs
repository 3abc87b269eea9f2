using UnityEngine;

namespace GameClient.Player
{
	/// <summary>
	/// Weapon inertia: the weapon lags behind the camera's turns around its pivot and catches up.
	/// </summary>
	public class FirstPersonWeaponInertia : MonoBehaviour
	{
		public Vector3 InertiaPivotOffset = new Vector3(0, 0, 0.3f);
		public float FollowSpeed = 12f;
		public float MaxAngle = 5f;

		private Quaternion lastParentRotation = Quaternion.identity;

		void LateUpdate()
		{
			var parent = transform.parent;
			if (parent == null)
				return;
			var lag = Quaternion.Inverse(parent.rotation) * lastParentRotation;
			transform.localRotation = Quaternion.RotateTowards(Quaternion.identity, lag, MaxAngle);
			lastParentRotation = Quaternion.Slerp(lastParentRotation, parent.rotation, FollowSpeed * Time.deltaTime);
		}
	}
}
