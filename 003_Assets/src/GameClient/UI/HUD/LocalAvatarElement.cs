/*
 * Shows this element's CanvasGroup only while the local avatar exists in the game state, and hides
 * it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Game;
using ES;

namespace GameClient.UI.HUD
{
	public class LocalAvatarElement : MonoBehaviour
	{
		CanvasGroup canvasGroup;
		bool localHide = true;

		void Awake()
		{
			this.canvasGroup = GetComponent<CanvasGroup>();
			if (this.canvasGroup == null)
			{
				this.canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
			}

			this.canvasGroup.alpha = 0;
			this.canvasGroup.interactable = true;
		}

		void Update()
		{
			var hide = !GameMatch.instance.gamestate.tables.avatar.Exists(GameMatch.instance.localAvatarID);
			// Visibility is written only when it changes; localHide starts true, matching the
			// hidden alpha set in Awake.
			if(this.localHide != hide)
			{
				this.canvasGroup.alpha = hide ? 0 : 1;
				this.canvasGroup.interactable = !hide;
			}
			this.localHide = hide;
		}
	}
}
