/*
 * Eases the object's rotation out and back by a fixed angle about an axis perpendicular to a shot
 * direction. Shot folds any unfinished tilt into a decaying blended rotation.
 */
using UnityEngine;


namespace GameClient
{
	public class HeadShotAnimation : MonoBehaviour
	{
		public float angle = 30;
		public float speed = 5;
		
		private Quaternion prevRotations = Quaternion.identity;
		private float prevWeight = 0;
		
		private Quaternion rotation = Quaternion.identity;
		private float progress = 2; //progress > 1 is attenuation time
		private float weight; //[0,1] depends on progress

		public void Shot(Vector3 direction)
		{
			if (weight > 0)
			{
				// Blends by each tilt's share of the weight: weights 0.5 and 0.5 give an even mix.
				float commonWeight = weight / (weight + prevWeight);
				prevRotations = Quaternion.Lerp(prevRotations, rotation, commonWeight);
				prevWeight += weight;

				weight = 0;
			}

			progress = 0;
			Vector3 axis = Vector3.Cross(Vector3.up, direction).normalized;
			rotation = Quaternion.AngleAxis(angle, axis);
		}

		private void LateUpdate()
		{
			float deltaProgress = speed * Time.deltaTime;
			prevWeight -= Mathf.Min(prevWeight, deltaProgress);

			progress += deltaProgress;
			if (progress > 2)
			{
				progress = 2;
			}
			
			// Triangle ramp: weight rises to 1 at progress 1 and then falls to 0 at 2, e.g.
			// progress 1.5 gives 0.5.
			weight = progress > 1 ? (2-progress) : progress;

			var baseRotation = transform.rotation;
			
			var rot = baseRotation;
			rot = Quaternion.Lerp(rot, prevRotations * baseRotation, prevWeight);
			rot = Quaternion.Lerp(rot, rotation * baseRotation, weight);
			
			transform.rotation = rot;			
		}
	}
}
