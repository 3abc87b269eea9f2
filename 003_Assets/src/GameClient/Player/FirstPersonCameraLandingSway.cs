using UnityEngine;

namespace GameClient.Player
{
	/// <summary>
	/// Camera dip on landing: the camera goes down by the avatar's landing speed and comes back.
	/// </summary>
	public class FirstPersonCameraLandingSway : MonoBehaviour
	{
		public AvatarDescription avatar;
		public Vector3 Offset;

		public float DepthPerSpeed = 0.01f;
		public float MaxDepth = 0.15f;
		public float RecoverSpeed = 0.5f;

		void Update()
		{
			if (avatar != null && avatar.landingSpeed > 0)
			{
				Offset.y = -Mathf.Min(MaxDepth, avatar.landingSpeed * DepthPerSpeed);
				avatar.landingSpeed = 0;
			}
			else
			{
				Offset.y = Mathf.MoveTowards(Offset.y, 0, RecoverSpeed * Time.deltaTime);
			}
		}
	}
}
