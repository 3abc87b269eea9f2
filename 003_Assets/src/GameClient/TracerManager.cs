/*
 * Holds tracer tuning values and exposes the most recently awoken instance through a static field.
 */
namespace GameClient
{
	using UnityEngine;


	using GameClient.Managers.Game;

	class TracerManager : MonoBehaviour
	{
		public static TracerManager instance;

		public float tracerDelay = 50.0f;

		public float tracerLength = 1.0f;

		public float tracerSpeed = 150.0f;

		public float tracerSpeedDeviation = 25.0f;

		void Awake()
		{
			instance = this;
		}
	}
}
