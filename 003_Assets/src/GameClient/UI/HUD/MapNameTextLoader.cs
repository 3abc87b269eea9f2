/*
 * Sets the attached Text once, in Awake, to the localized value keyed by the current scene name.
 */
using UnityEngine;
using UnityEngine.UI;
using GameClient.Managers;

namespace GameClient.UI.HUD
{
	public class MapNameTextLoader : MonoBehaviour
	{

		void Awake()
		{
			GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(SceneManager.CurrentSceneName);
		}
	}
}
