/*
 * Shows the quick-time button while the local avatar's QteController is in any state other than
 * Inactive, and pulses its scale between 1 and 0.9, flipping every 0.1 s. Leaving that state hides
 * the button and resets the pulse timer and phase.
 */
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Player;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
	public class QteButton : MonoBehaviour
	{
		private readonly Vector3 sizeFirst = Vector3.one;
		private readonly Vector3 sizeSecond = new Vector3(0.9f, 0.9f, 0.9f);
		private const float ChangeSizeTime = 0.1f;

		private GameObject qteButtonObject;
		private RectTransform rectTransform;

		private float currentTime;
		private bool secondSize;


		private void Awake()
		{
			Transform qteButtonTransform = transform.Find("QteButton");
			qteButtonObject = qteButtonTransform.gameObject;
			rectTransform = qteButtonTransform.GetComponent<RectTransform>();
		}

		private void Update()
		{
			AvatarManager avatarManager = GameMatch.instance.GetManager<AvatarManager>();
			if (avatarManager == null)
			{
				qteButtonObject.SetActive(false);
				return;
			}
			AvatarDescription avatarDescription = avatarManager.LocalAvatarDescription;
			bool isInQte = avatarDescription != null &&
				avatarDescription.GetComponent<QteController>().CurrentQteState !=
					QteController.QteState.Inactive;
			if(!isInQte)
			{
				currentTime = 0;
				secondSize = false;
				qteButtonObject.SetActive(false);
				return;
			}
			qteButtonObject.SetActive(true);
			// Unscaled time keeps the pulse going when the time scale changes; subtracting keeps
			// the remainder, so 0.13 s flips once and leaves 0.03.
			currentTime += Time.unscaledDeltaTime;
			if (currentTime >= ChangeSizeTime)
			{
				currentTime -= ChangeSizeTime;
				secondSize = !secondSize;
				rectTransform.localScale = secondSize ? sizeSecond : sizeFirst;
			}
		}
	}
}
