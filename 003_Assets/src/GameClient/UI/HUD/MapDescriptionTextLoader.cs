/*
 * Polls the map description once per frame until its text is available, then writes it into this
 * object's Text component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using GameClient.Map;

namespace GameClient.UI.HUD
{
	public class MapDescriptionTextLoader : MonoBehaviour
	{
		void Awake()
		{
			StartCoroutine(LoadText());
		}

		private IEnumerator LoadText()
		{
			string text = null;
			while(text == null)
			{
				
				text = MapDescriptionLoader.GetDescriptionText();
				yield return new WaitForEndOfFrame();
			}
			GetComponent<Text>().text = text;
		}
	}
}
