/*
 * Moves a tracer straight along its forward axis at Speed units per second.
 */
using UnityEngine;

namespace GameClient
{
	public class Tracer : MonoBehaviour
	{
		private Camera _camera;

		public float Speed {get;set;}

		public float Length
		{
			// Stretches the tracer along local z only, and resets x and y to 1.
			set { transform.localScale = new Vector3 (1, 1, value); }
		}
			
		private void Awake ()
		{
			_camera = Camera.main;
		}

		private void Update ()
		{
			var forvard = transform.forward;

			// Forward stays as it is and the direction to the camera becomes the up hint, so only
			// the roll about the flight path changes.
			if (_camera)
				transform.rotation = Quaternion.LookRotation (forvard, _camera.transform.position - transform.position);

			var distance = Speed * Time.deltaTime;
			transform.Translate (forvard * distance, Space.World);
		}
	}
}
