/*
 * Sets up one group in the arsenal menu and the lock overlay drawn over it: its canvas group, cost
 * and points labels, button and background. The overlay parts are looked up once in Awake, where
 * the transform is also cached. After that, callers show the overlay with costs, hide it, attach a
 * click handler or parent item prefabs into the group. Any of these called before Awake finds no
 * bound objects.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
	public sealed class ArsenalGroupView: MonoBehaviour, IPrefabButton
	{
		private class LockedObjectGroup
		{
			public CanvasGroup canvasGroup;
			public Text UpgradePointsAmountLabel;
			public Text upgradePointsCostLabel;
			public Button button;
			public Image bg;
		}

		private LockedObjectGroup lockedObj;

		public Transform Transform { get; private set; }

		public float transitionTime = 0.5f;

		void Awake()
		{
			BindGameObjects();
			Transform = transform;
		}

		private void BindGameObjects()
		{
			lockedObj = new LockedObjectGroup
			{
				canvasGroup = transform.FindChildComponent<CanvasGroup>("GroupLockedObj*"),
				UpgradePointsAmountLabel = transform.FindChildComponent<Text>("GroupLockedObj*/UpgradePointsImage*/TextsContainer*/UpgradePointsAmount*"),
				upgradePointsCostLabel = transform.FindChildComponent<Text>("GroupLockedObj*/UpgradePointsImage*/TextsContainer*/Cost*"),
				button = transform.FindChildComponent<Button>("GroupLockedObj*/Button*"),
				bg = transform.FindChildComponent<Image>("GroupLockedBg*"),
			};
		}

		public void EnableLockedObject(int upgradePointsCost, [UsedImplicitly] int currencyCost)
		{
			lockedObj.canvasGroup.alpha = 1f;
			lockedObj.canvasGroup.blocksRaycasts = true;

			lockedObj.upgradePointsCostLabel.text = upgradePointsCost.ToString();

			lockedObj.bg.enabled = true;

			// Shows the player's current upgrade points from the shared menu model beside the
			// cost, so both numbers appear together.
			lockedObj.UpgradePointsAmountLabel.text = MainMenuApplication
				.Instance
				.Model
				.UserInfoModel
				.UpgradePoints
				.ToString();
		}

		public void AddGameObjectPrefab(Transform prefabTransform)
		{
			prefabTransform.SetParent(Transform, false);
			int silingIndex = prefabTransform.GetSiblingIndex();
			// SetParent leaves the prefab as the last child, so moving it back one step puts it
			// before the previous last child; with three children it goes from index 3 to 2.
			prefabTransform.SetSiblingIndex(silingIndex - 1); // keep gameObj above background object
		}

		public void DisableLockedObject()
		{
			lockedObj.canvasGroup.blocksRaycasts = false;
			lockedObj.canvasGroup.alpha = 0f;
			// Only the alpha is zeroed; the red, green and blue values are kept.
			lockedObj.bg.color = new Color(
				lockedObj.bg.color.r,
				lockedObj.bg.color.g,
				lockedObj.bg.color.b,
				0);
			lockedObj.bg.enabled = false;
		}

		public void SetLockedObjectButton(Action onClick)
		{
			// Each call adds a listener and none are removed, so calling this twice runs both
			// handlers on one click.
			lockedObj.button.onClick.AddListener(() =>
			{
				onClick();
			});
		}
		
		public void OnPrefabHide() {}
	}
}
