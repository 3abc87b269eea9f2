/*
 * Polls the map description once per frame until it returns a faction sprite for team, then
 * assigns that sprite to this object's Image.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameClient.Map;

namespace GameClient.UI.HUD
{
	public class FactionImageLoader : MonoBehaviour
	{
		public UInt64 team;

		void Awake()
		{
			StartCoroutine(LoadSprite());
		}

		private IEnumerator LoadSprite()
		{
			Sprite sprite = null;
			while(sprite == null)
			{
				 sprite = MapDescriptionLoader.TryGetFactionSpriteByTeam(team);
				 yield return new WaitForEndOfFrame();
			}
			GetComponent<Image>().sprite = sprite;
		}
	}
}
