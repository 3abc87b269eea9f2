/*
 * Requests a respawn for the local player once it is allowed. It waits for local input and an
 * expired respawn timer, then sets respawn every frame until a local avatar exists.
 */
using System.Collections;
using UnityEngine;

namespace GameClient.UI.HUD
{
	public sealed class StartMatch : MonoBehaviour
	{
		public static bool isUserRespawned;

		void Awake()
		{
			StartMatch.isUserRespawned = false;
			StartCoroutine(UpdateInput());
		}

		void Start()
		{
			BlurEffect.Enabled = true;
		}

		IEnumerator UpdateInput()
		{
			while (GameMatch.instance.localInput == null || !RespawnAllowed()) { yield return null; }

			while (GameMatch.instance.localAvatarID == 0) 
			{
				GameMatch.instance.localInput.respawn = true;
				yield return null;
			}

			StartMatch.isUserRespawned = true;
		}

		bool RespawnAllowed()
		{
			return GameMatch.instance.GetRespawnTime() <= 0;
		}
	}
}
