/*
 * Drives the arsenal window of the main menu. Awake looks up the list views, panels, tab toggles
 * and one CanvasGroup per item category under this transform; the chest group and chest animator
 * are searched across the scene instead. Start then wires the tab toggles, and turning a tab on
 * calls ShowGroup, which fades the chosen group in and the others out using coroutines. The public
 * Show methods are entry points that refresh the weapon, clothes and store views and the main
 * menu's equipment preview after purchases, upgrades, equips, leases and repairs. Several of them
 * read the ArsenalInfoWindow bool on the Animator, which is only stored once Start has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Common.Lobby.Protocol.L2C;
using UnityEngine;
using UnityEngine.UI;
using GameClient.UI.MainMenu.Models.ArsenalWindow;

namespace GameClient.UI.MainMenu.Views.Arsenal
{

	public sealed class ArsenalWindowView : MonoBehaviour, IReferencingObject
	{
		#region Fields

		/// <summary>
		/// Duration in seconds of each CanvasGroup fade; the fade coroutines divide the remaining
		/// alpha by it to get a per-second speed.
		/// </summary>
		public float transitionTime = 0.2f;

		/// <summary>
		/// Holds one CanvasGroup per tab category (PrimaryWeapon, Armor, Consumables, Chest);
		/// ShowGroup fades exactly one in and the rest out, and throws for a category that is not a
		/// key here.
		/// </summary>
		private Dictionary<ItemCategory, CanvasGroup> canvasGroups = new Dictionary<ItemCategory, CanvasGroup>();
		private ChestOpenAnimationController chestOpenAnimator;
		/// <summary>
		/// Main menu Animator, assigned in Start; ShowClothesSelection, ShowWeaponEquipped and
		/// ShowClothesEquipped read its ArsenalInfoWindow bool.
		/// </summary>
		private Animator animator;

		//  for toggling views between weapons, clothes, consumables, store
		private BookmarksView bookmarksView;
		public WeaponListView WeaponsListView { get; private set; }
		public ClothesListView ClothesListView { get; private set; }
		public ConsumablesListView ConsumablesListView { get; private set; }
		public UpgradeItemPanelView UpgradeItemPanelView { get; private set; }
		public LockedGroupPanelView LockedGroupPanelView { get; private set; }
		public StorePanelView StorePanelView { get; private set; }
		#endregion

		#region IReferencingObject implementation

		/// <summary>
		/// Only the upgrade panel is initialised here; ClothesListView fetches its own model lazily
		/// in UpdateClothesList.
		/// </summary>
		public void InitReferences()
		{
			UpgradeItemPanelView.InitReferences();
		}

		#endregion

		#region MonoBehaviour's callbacks

		private void Awake()
		{
			BindGameObjects();
		}

		private void Start()
		{
			BindInteractiveElements();
			animator = MainMenuApplication.Instance.GetComponent<Animator>();
		}

		#endregion

		#region Initialization of View

		/// <summary>
		/// When a tab toggle turns on, its listener shows that category's group and, if
		/// ArsenalInfoWindow is set, selects the first entry in the list; when it turns off, the
		/// listener clears the list's selection. The tab label colour always follows the toggle
		/// state.
		/// </summary>
		private void BindInteractiveElements()
		{
			Animator mainMenuAnimator = MainMenuApplication.Instance.GetComponent<Animator>();
			bookmarksView.WeaponsToggle.onValueChanged.AddListener((bool isOn) =>
				{
					if(isOn)
					{
						ShowGroup(ItemCategory.PrimaryWeapon);
					    if (mainMenuAnimator.GetBool("ArsenalInfoWindow"))
					    {
					        WeaponsListView.SelectFirst();
					    }
					}
					else
					{
						WeaponsListView.UnselectItem();
					}
					bookmarksView.WeaponsLabel.color = isOn ? bookmarksView.EnabledLabelColor : bookmarksView.DisabledLabelColor;
				});
			bookmarksView.ClothesToggle.onValueChanged.AddListener((bool isOn) =>
				{
					if(isOn)
					{
						ShowGroup(ItemCategory.Armor);
					    if (mainMenuAnimator.GetBool("ArsenalInfoWindow"))
					    {
					        ClothesListView.SelectFirst();
					    }
					}
					else
					{
						ClothesListView.UnselectItem();
					}
					bookmarksView.ClothesLabel.color = isOn ? bookmarksView.EnabledLabelColor : bookmarksView.DisabledLabelColor;
				});

			bookmarksView.ConsumablesToggle.onValueChanged.AddListener((bool isOn) =>
				{
					if(isOn)
					{
						ShowGroup(ItemCategory.Consumables);
					    if (mainMenuAnimator.GetBool("ArsenalInfoWindow"))
					    {
					        ConsumablesListView.SelectFirst();
					    }
					}
					else
					{
						ConsumablesListView.UnselectItem();
					}
					bookmarksView.ConsumablesLabel.color = isOn ? bookmarksView.EnabledLabelColor : bookmarksView.DisabledLabelColor;
				});

			// The store tab has no switch-off branch, so leaving it only recolours its label.
			bookmarksView.StoreToggle.onValueChanged.AddListener((bool isOn) =>
				{
					if(isOn)
					{
						ShowGroup(ItemCategory.Chest);
						StorePanelView.Open();
					}
					bookmarksView.StoreLabel.color = isOn ? bookmarksView.EnabledLabelColor : bookmarksView.DisabledLabelColor;
				});
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so this must run only once per instance, which
		/// Awake guarantees.
		/// </summary>
		private void BindGameObjects()
		{
			WeaponsListView = transform.FindChildComponent<WeaponListView>("ArsenalWindow*/Weapons*");
			ClothesListView = transform.FindChildComponent<ClothesListView>("ArsenalWindow*/Clothes*/ClothesScrollView*");
			ConsumablesListView = transform.FindChildComponent<ConsumablesListView>("ArsenalWindow*/Consumables*/ConsumablesScrollView*");
			canvasGroups.Add(ItemCategory.PrimaryWeapon, transform.FindChildComponent<CanvasGroup>("ArsenalWindow*/Weapons*"));
			canvasGroups.Add(ItemCategory.Armor, transform.FindChildComponent<CanvasGroup>("ArsenalWindow*/Clothes*"));
			canvasGroups.Add(ItemCategory.Consumables, transform.FindChildComponent<CanvasGroup>("ArsenalWindow*/Consumables*"));
			canvasGroups.Add(ItemCategory.Chest, UnityEngine.Object.FindObjectOfType<ChestsPanelView>().GetComponent<CanvasGroup>());
			UpgradeItemPanelView = transform.FindChildComponent<UpgradeItemPanelView>("UpgradeItemPanel*");
			LockedGroupPanelView = transform.FindChildComponent<LockedGroupPanelView>("LockedGroupPanel*");
			StorePanelView = transform.FindChildComponent<StorePanelView>("StorePanel*");
			chestOpenAnimator = UnityEngine.Object.FindObjectOfType<ChestOpenAnimationController>();
			bookmarksView = new BookmarksView
			{
				WeaponsToggle = transform.FindChildComponent<Toggle>("ArsenalWindow*/Slots*/Weapons*"),
				ClothesToggle = transform.FindChildComponent<Toggle>("ArsenalWindow*/Slots*/Clothes*"),
				ConsumablesToggle = transform.FindChildComponent<Toggle>("ArsenalWindow*/Slots*/Consumables*"),
				StoreToggle = transform.FindChildComponent<Toggle>("ArsenalWindow*/Slots*/Store*"),
				WeaponsLabel = transform.FindChildComponent<Text>("ArsenalWindow*/Slots*/Checkmarks*/CheckmarkWeapons*/slotName*"),
				ClothesLabel = transform.FindChildComponent<Text>("ArsenalWindow*/Slots*/Checkmarks*/CheckmarkClothes*/slotName*"),
				ConsumablesLabel = transform.FindChildComponent<Text>("ArsenalWindow*/Slots*/Checkmarks*/CheckmarkConsumables*/slotName*"),
				StoreLabel = transform.FindChildComponent<Text>("ArsenalWindow*/Slots*/Checkmarks*/CheckmarkStore*/slotName*")
			};
		}

		#endregion

		#region Events handling

		/// <summary>
		/// Implementation of MenuView.ShowWeaponSelection 
		/// </summary>
		/// <param name="isOn">If set to <c>true</c> is on.</param>
		public void ShowWeaponSelection(bool isOn, EquipItemInfo itemInfo)
		{
			// Weapons show or hide the upgrade panel whatever the Animator flag is, unlike
			// ShowClothesSelection below.
			if(isOn)
			{
				UpgradeItemPanelView.Show(itemInfo);
			}
			else
			{
				UpgradeItemPanelView.Hide();
			}
		}

		/// <summary>
		/// Implementation of MenuView.ShowClothesSelection 
		/// </summary>
		/// <param name="isOn">If set to <c>true</c> is on.</param>
		public void ShowClothesSelection(bool isOn, EquipItemInfo itemInfo)
		{
			if(isOn)
			{
				UpgradeItemPanelView.Show(itemInfo);
			}
			else
			{
			    // For clothes, switching off hides the upgrade panel only while ArsenalInfoWindow
			    // is set; otherwise the panel is left as it is.
			    if (animator.GetBool("ArsenalInfoWindow"))
			    {
			        UpgradeItemPanelView.Hide();
			    }
			}
		}

		#endregion

		/// <summary>
		/// Updates weapon list when player has bought weapon
		/// </summary>
		public void UpdateWeaponList()
		{
			WeaponsListView.UpdateWeaponsList();
		}

		/// <summary>
		/// Updates weapon list when player has bought weapon
		/// </summary>
		public void ShowWeaponBought(EquipItemInfo itemInfo)
		{
			WeaponsListView.UpdateWeaponsList(itemInfo);

		}

		/// <summary>
		/// Updates clothes list when player has bought clothes
		/// </summary>
		public void ShowClothesBought(EquipItemInfo itemInfo)
		{
			// Releases the main menu LockView before rebuilding; UpdateClothesList then switches
			// on the bought item's button, which fires its selection handler.
			MainMenuApplication.Instance.View.LockView.Disable();
			ClothesListView.UpdateClothesList(itemInfo);
		}

		/// <summary>
		/// Updates weapon list and equipment preview when last equipped weapon was upgraded
		/// </summary>
		/// <param name="upgradedItem">Upgraded weapon.</param>
		public void ShowWeaponUpgraded(EquipItemPossession upgradedItem)
		{
			ArsenalPanelModel model = MainMenuApplication.Instance.Model.ArsenalPanelModel;
			// The upgrade panel is hidden before the groups and the list are rebuilt around the
			// upgraded item.
			UpgradeItemPanelView.Hide();
			WeaponsListView.UpdateGroups();
			WeaponsListView.UpdateWeaponsList(upgradedItem);
			// Only the equipped weapon's preview changes; SetWeaponLevel receives Level + 1, so a
			// possession whose Level is 2 is sent as 3.
			if (model.WeaponsListModel.EquippedWeapon.Id == upgradedItem.Id)
			{
				MainMenuApplication.Instance.View.EquipmentPreviewView.SetWeaponLevel(upgradedItem.Level + 1);
			}
		}

		/// <summary>
		/// Updates weapon list on MainMenu when the player has equipped a weapon
		/// </summary>
		/// <param name="itemPossession">THe equipped weapon</param>
		public void ShowWeaponEquipped(EquipItemPossession itemPossession)
		{
			WeaponsListView.UpdateWeaponsList(itemPossession);
			// Refills the upgrade panel with the new possession only while the info window flag is
			// set.
			if(animator.GetBool("ArsenalInfoWindow")) UpgradeItemPanelView.FillInfo(itemPossession);

			MainMenuApplication.Instance.View.EquipmentPreviewView.UpdateSlotPreview(itemPossession);
		}

		/// <summary>
		/// Updates clothes list on MainMenu when the player has equipped a clothes item
		/// </summary>
		public void ShowClothesEquipped(EquipItemPossession item)
		{
			ClothesListView.UpdateClothesList(item);
			// Unlike weapons, an equipped clothes item is also put on the 3D player model.
			MainMenuApplication.Instance.View.PlayerModel3DView.SetItemToSlot(item);
			if(animator.GetBool("ArsenalInfoWindow")) UpgradeItemPanelView.FillInfo(item);
			MainMenuApplication.Instance.View.EquipmentPreviewView.UpdateSlotPreview(item);
		}

		/// <summary>
		/// Updates equipment panel view when weapon was rented
		/// </summary>
		public void ShowLeaseItemEquipped(LeaseEquipItemPossession item)
		{
			WeaponsListView.SelectItem(item);
			MainMenuApplication.Instance.View.EquipmentPreviewView.UpdateSlotPreview(item);

			string header = LocalizationManager.instance.GetLocalizedValue("MessageItemLeasedAndEquippedHeader");
			string text = LocalizationManager.instance.GetLocalizedValue("MessageItemLeasedAndEquippedText");
			MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, text);
		}

		/// <summary>
		/// Updates weapon list and equipment preview when weapon was repaired
		/// </summary>
		/// <param name="possession">Possession.</param>
		public void ShowWeaponRepaired(EquipItemPossession possession)
		{
			var model = MainMenuApplication.Instance.Model.ArsenalPanelModel;
			WeaponsListView.SelectItem(possession);

			// The check compares Ids, so repairing a weapon that is not equipped leaves the
			// preview untouched.
			EquipItemPossession weapon = model.WeaponsListModel.EquippedWeapon;

			// Update equipment preview
			if (weapon.Id == possession.Id)
			{
				MainMenuApplication.Instance.View.EquipmentPreviewView.UpdateSlotPreview(weapon);
			}


		}

		/// <summary>
		/// Updates arsenal to current category
		/// </summary>
		public void OpenCategory(ItemCategory category)
		{
			// Turning a tab toggle on runs its listener, which calls ShowGroup. Unity's Toggle
			// fires onValueChanged only when the value actually changes, so a tab that is already
			// on is left alone. Chest and any other unlisted category throw.
			switch(category)
			{
			case ItemCategory.PrimaryWeapon:
				if(!bookmarksView.WeaponsToggle.isOn)
				{
					bookmarksView.WeaponsToggle.isOn = true;
				}
				break;
			case ItemCategory.Armor:
				if(!bookmarksView.ClothesToggle.isOn)
				{
					bookmarksView.ClothesToggle.isOn = true;
				}
				break;
			case ItemCategory.Consumables:
				if(!bookmarksView.ConsumablesToggle.isOn)
				{
					bookmarksView.ConsumablesToggle.isOn = true;
				}
				break;
			default:
				throw new NotImplementedException(category + " isn't implemented in arsenal");
			}

		}

		/// <summary>
		/// Refresh store in arsenal after buy chest
		/// </summary>
		public void ShowChestBought(BuyBundleResult receivedItems, ChestItemInfo chest)
		{
			var storePanel = MainMenuApplication.Instance.View.ArsenalView.StorePanelView;
			var model = MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel;
			// Plays the chest spawn with the received items and the chest name, then redraws the
			// store grid around the store model's TargetItem.
			chestOpenAnimator.ShowChestSpawn(receivedItems, chest.Name, true);
			storePanel.UpdateGrid(model.TargetItem);
		}

		#region Arsenal interface

		/// <summary>
		/// Hides other panels, and then show selected group and it's info panel with available or unavailable status
		/// </summary>
		/// <param name="category"></param>
		private void ShowGroup(ItemCategory category)
		{
			// Other panels are disabled before the category is validated, so an unknown category
			// still closes them before the exception is thrown.
			MainMenuApplication.Instance.View.DisableAllPanels();
			if (!canvasGroups.ContainsKey(category))
			{
				throw new NotImplementedException("ShowGroup function doesn't implemented for category: " + category);
			}
			// Stopping every running coroutine first keeps an earlier fade from changing a group's
			// alpha while the new fade runs.
			StopAllCoroutines();
			foreach (ItemCategory groupCategory in canvasGroups.Keys)
			{
				if (category == groupCategory)
				{
					StartCoroutine(EnableCanvasGroup(canvasGroups[groupCategory]));
				}
				else
				{
					StartCoroutine(DisableCanvasGroup(canvasGroups[groupCategory]));
				}
			}
			// The upgrade panel is hidden after every tab switch; the tab listeners reselect an
			// item afterwards through SelectFirst.
			UpgradeItemPanelView.Hide();
		}

		/// <summary>
		/// Shows arsenal tab when error response not received
		/// </summary>
		public void ShowArsenalGroupOpened()
		{
			LockedGroupPanelView.Hide();
			WeaponsListView.UpdateGroups();
			WeaponsListView.UpdateWeaponsList();
		}

		#endregion

		/// <summary>
		/// Unselects items in all lists
		/// </summary>
		public void UnselectToggles()
		{
			// For clothes this switches off only the last toggle that changed state; see
			// ClothesListView.UnselectItem.
			WeaponsListView.UnselectItem();
			ClothesListView.UnselectItem();
			ConsumablesListView.UnselectItem();
		}

		#region Inner methods for animations

		/// <summary>
		/// Speed is the remaining distance to full alpha divided by transitionTime, so each fade
		/// lasts about transitionTime whatever alpha it starts from. For example, with alpha 0.5
		/// and transitionTime 0.2, speed is 2.5 per second; at 1/60 s per frame each step adds
		/// about 0.042, which takes about 12 frames. Alpha is then set to exactly 1, and a group
		/// already at 1 finishes at once. Input is enabled only at the end.
		/// </summary>
		private IEnumerator EnableCanvasGroup(CanvasGroup group)
		{
			float deltaAlpha = 0.0f;
			float speed = (1.0f - group.alpha) / transitionTime;
			while(group.alpha + (deltaAlpha = Time.deltaTime * speed) < 1.0f)
			{
				group.alpha += deltaAlpha;
				yield return null;
			}
			group.alpha = 1.0f;
			group.interactable = true;
			group.blocksRaycasts = true;
		}

		/// <summary>
		/// Input is turned off before the fade starts, so a group that is fading out can't be
		/// clicked. The final partial step is replaced by setting alpha to exactly 0, and a group
		/// already at 0 finishes at once.
		/// </summary>
		private IEnumerator DisableCanvasGroup(CanvasGroup group)
		{
			float deltaAlpha = 0.0f;
			group.interactable = false;
			group.blocksRaycasts = false;
			float speed = group.alpha / transitionTime;
			while(group.alpha - (deltaAlpha = Time.deltaTime * speed) > 0.0f)
			{
				group.alpha -= deltaAlpha;
				yield return null;
			}
			group.alpha = 0.0f;
		}

		/// <summary>
		/// Holds the four tab toggles and their labels, built in BindGameObjects; the tab listeners
		/// apply the two colours when a toggle turns on or off.
		/// </summary>
		public class BookmarksView
		{
			public Toggle WeaponsToggle { get; set; }

			public Toggle ClothesToggle { get; set; }

			public Toggle ConsumablesToggle { get; set; }

			public Toggle StoreToggle { get; set; }


			public Text WeaponsLabel { get; set; }

			public Text ClothesLabel { get; set; }

			public Text ConsumablesLabel { get; set; }

			public Text StoreLabel { get; set; }


			public Color32 EnabledLabelColor = new Color32(243, 187, 24, 255);
			public Color32 DisabledLabelColor = new Color32(22, 7, 7, 255);
		}

		#endregion
	}

}
