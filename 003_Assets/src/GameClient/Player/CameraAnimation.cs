using UnityEngine;

namespace GameClient.Player
{
	/// <summary>
	/// The camera animation clip a camera animation asset holds.
	/// </summary>
	public class CameraAnimation : MonoBehaviour
	{
		/// <summary>
		/// Read from the first loaded asset's root object when camera clips are fetched.
		/// </summary>
		public AnimationClip animationClip;
	}
}
