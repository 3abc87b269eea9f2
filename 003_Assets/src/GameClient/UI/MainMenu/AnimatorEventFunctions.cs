/*
 * Gives animation events on this object methods to call. They play a main menu sound chosen by
 * type, or turn the shared lock view on or off.
 */
using GameClient.Audio;
using UnityEngine;

namespace GameClient.UI.MainMenu
{
	public class AnimatorEventFunctions : MonoBehaviour
	{
		public void PlaySound(MainMenuSoundNames.SoundType type)
		{
			AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(type));
		}

		public void EnableLock()
		{
			MainMenuApplication.Instance.View.LockView.Enable();
		}

		public void DisableLock()
		{
			MainMenuApplication.Instance.View.LockView.Disable();
		}
	}
}
