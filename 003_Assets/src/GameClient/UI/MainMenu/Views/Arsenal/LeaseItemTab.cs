/*
 * Wraps one pooled lease-item button. Init binds it to a lease item, parents it under a toggle
 * group, and shows the icon, the first lease recipe's currency amount and a level lock overlay. It
 * also wires the toggle to show or hide the arsenal's upgrade panel for that item.
 */
using UnityEngine.UI;
using UnityEngine;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
	public sealed class LeaseItemTab : IPrefabButton
	{
		private Toggle toggle;
		private Text costLabel;
		private Image lockedImage;
		private Text lockedLabel;

		private DownloadableIcon icon;

		public LeaseItemTab(Transform transform)
		{
			Transform = transform;
			toggle = transform.FindChildComponent<Toggle>("toggle*");
			costLabel = transform.FindChildComponent<Text>("CostObj*/Text*");
			lockedImage = transform.FindChildComponent<Image>("LockedImage*");
			lockedLabel = transform.FindChildComponent<Text>("LockedImage*/Text*");
			icon = transform.FindChildComponent<DownloadableIcon>("IconImgFill*/Img*");
		}

		public Transform Transform { get; private set; }
	
		public ulong ItemId { get; private set; }

		public void Init(LeaseEquipItemInfo item, ToggleGroup toggleGroup)
		{
			ItemId = item.Id;
			Transform.SetParent(toggleGroup.transform, false);
			icon.DownloadIcon(item);
			// Only LeaseRecipes[0] is read, so the item needs at least one recipe.
			costLabel.text = item.LeaseRecipes[0].CurrencyAmount.ToString();
			int currentPlayerLevel = MainMenuApplication.Instance.Model.UserInfoModel.UserLevel;
			// The overlay only covers the button; a locked item still gets the toggle group and
			// the click handler.
			if (currentPlayerLevel < item.LevelRequirement)
			{
				lockedImage.enabled = lockedLabel.enabled = true;
				lockedLabel.text = string.Format(LocalizationManager.instance.GetLocalizedValue("LockedUntilLevelX"), item.LevelRequirement.ToString());
			}
			else
			{
				lockedImage.enabled = lockedLabel.enabled = false;
			}
			toggle.group = toggleGroup;
			UpdateOnClickHandler(item);
		}

		public void UpdateOnClickHandler(LeaseEquipItemInfo item)
		{
			UpgradeItemPanelView upgradesView = MainMenuApplication.Instance.View.ArsenalView.UpgradeItemPanelView;
			// Listeners are cleared first, so calling this again replaces the handler instead of
			// adding a second one.
			toggle.onValueChanged.RemoveAllListeners();
			toggle.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					upgradesView.Show(item);
				}
				else
				{
					upgradesView.Hide();
				}
			});

		}

		#region IPrefabButton implementation

		public bool IsSelected { get { return toggle.isOn; } }

		public void Select()
		{
			// A toggle that is already on raises no event when set on again, so it is invoked by
			// hand.
			if (toggle.isOn)
			{
				toggle.onValueChanged.Invoke(true);
			}
			else
			{
				toggle.isOn = true;
			}
		}

		public void Unselect()
		{
			toggle.isOn = false;
		}

		public void OnPrefabHide()
		{
			// Listeners are removed first, so switching the toggle off afterwards does not hide
			// the upgrade panel.
			toggle.onValueChanged.RemoveAllListeners();
			toggle.group = null;
			toggle.isOn = false;
		}

		#endregion
	}
}
