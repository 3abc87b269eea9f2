/*
 * Polls the map description once per frame until it returns a faction name for team, then writes
 * that name into this object's Text.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameClient.Map;

namespace GameClient.UI.HUD
{
	public class FactionNameLoader : MonoBehaviour
	{
		public UInt64 team;

		void Awake()
		{
			StartCoroutine(LoadSprite());
		}

		private IEnumerator LoadSprite()
		{
			string factionName = null;
			while(factionName == null)
			{
				 factionName = MapDescriptionLoader.TryGetFactionNameByTeam(team);
				 yield return new WaitForEndOfFrame();
			}
			GetComponent<Text>().text = factionName;
		}
	}
}
