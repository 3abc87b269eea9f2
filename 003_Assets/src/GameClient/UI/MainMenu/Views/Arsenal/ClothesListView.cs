/*
 * Builds the arsenal's clothes grid from pooled button objects. Each refresh hides every pooled
 * button, then takes one per item in the clothes model and sets its icon, lock overlay, price or
 * equipped mark from the user level and the model's possessed and equipped items. Each toggle's
 * listener records itself as the selected toggle and reports the choice to the clothes window
 * controller. The selection helpers either switch a button on or, if it is already on, fire its
 * event again, so the controller hears about every selection.
 */
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
	/// <summary>
	/// Controls all actions within clothes list in the Arsenal. Provides click item 
	/// and states for clothes blocks actions. One block of cloth may have five states
	/// 1. Cant purchase - the clothes item have requirements to level
	/// 2. Not purchased - cost but player cant afford it
	/// 3. Not purchased - cost and player can afford it
	/// 4. Purchased - click on toggle provide equip operation
	/// 5. Equipped - toggle checked
	/// </summary>
	public sealed class ClothesListView : MonoBehaviour, IReferencingObject
	{
		private PrefabButtonsManager<ClothesButton> prefabsManager;

		private class ClothesButton : IPrefabButton
		{
			public ClothesButton(Transform buttonTransform)
			{
				Transform = buttonTransform;
				Toggle = buttonTransform.FindChildComponent<Toggle>("toggle*");
				Icon = buttonTransform.FindChildComponent<DownloadableIcon>("WeaponImgFill*/WeaponImg*");
				EquippedImage = buttonTransform.FindChildComponent<Image>("EquippedImg*");
				CostLabel = buttonTransform.FindChildComponent<Text>("CostImg*/Text*");
				CostImage = buttonTransform.FindChildComponent<Image>("CostImg*");
				LockedText = buttonTransform.FindChildComponent<Text>("LockedImage*/Text*");
				LockedImage = buttonTransform.FindChildComponent<Image>("LockedImage*");
				UnlockedImage = buttonTransform.FindChildComponent<Image>("UnlockedImage*");
				DecorBg = buttonTransform.FindChildComponent<Image>("DecorBg*");
				IconImage = Icon.GetComponent<RawImage>();
			}

			/// <summary>
			/// Runs once before the first ClothesButton is used; if the Materials/Grayscale
			/// resource is missing, that first use fails.
			/// </summary>
			static ClothesButton()
			{
				GrayscaleMaterial = UnityEngine.Resources.Load<Material>("Materials/Grayscale");
				if(GrayscaleMaterial == null)
				{
					throw new System.NullReferenceException("Grayscale material doesn't found in \"Materials/Grayscale\"");
				}
			}

			public static Material GrayscaleMaterial;

			public Toggle Toggle { get; protected set; }

			public Text CostLabel { get; protected set; }

			public Image CostImage { get; protected set; }

			public DownloadableIcon Icon { get; protected set; }

			public RawImage IconImage { get; protected set; }

			public Image LockedImage { get; protected set; }

			public Image EquippedImage { get; protected set; }

			public Text LockedText { get; protected set; }

			public Image DecorBg { get; private set; }

			public ulong ItemId { get; set; }

			private Image UnlockedImage { get; set; }

			#region IPrefabButton implementation

			public Transform Transform { get; protected set; }

			/// <summary>
			/// Any assignment clears the equipped mark and the cost text. Locking also hides the
			/// cost image and decor background, and the unlocked image is shown only when not
			/// locked. UpdateClothesList sets this before filling in the price, so the price text
			/// survives.
			/// </summary>
			public bool Locked
			{
				set
				{
					EquippedImage.enabled = false;
					UnlockedImage.enabled = !value;
					if (value)
					{
						CostImage.enabled = DecorBg.enabled = false;
					}
					CostLabel.text = "";
				}
			}

			/// <summary>
			/// Removing the listeners stops a reused button from also running the handler that was
			/// added for its previous item.
			/// </summary>
			public virtual void OnPrefabHide()
			{
				Toggle.onValueChanged.RemoveAllListeners();
			}

			#endregion
		}

		public void InitReferences()
		{
			model = MainMenuApplication.Instance.Model.ArsenalPanelModel.ClothesPanelModel;
		}

		#region UI elements

		private Transform clothesGrid;
		private ScrollRect contentScrollRect;
		private Transform poolParentTransform;
		/// <summary>
		/// Last toggle whose value changed, set by the listeners in UpdateClothesList; it stays
		/// null until a change happens.
		/// </summary>
		private Toggle selectedToggle;

		#endregion

		// Currently opened models
		private ClothesPanelModel model;

		/// <summary>
		/// Only this one toggle is switched off, which runs its listener with false.
		/// </summary>
		public void UnselectItem()
		{
			if (selectedToggle != null)
			{
				selectedToggle.isOn = false;
			}
		}

		#region MonoBehaviour callbacks

		private void Awake()
		{
			BindGameObjects();
		}

		private void Start()
		{
			UpdateClothesList();
		}

		#endregion

		/// <summary>
		/// Bind GameObject fields to Unity references
		/// </summary>
		private void BindGameObjects()
		{
			clothesGrid = transform.FindChildComponent<Transform>("ClothesGrid*");
			contentScrollRect = GetComponent<ScrollRect>();
			poolParentTransform = transform.FindChildComponent<Transform>("PrefabsPool*");
			InitPrefabsManager();
		}

		/// <summary>
		/// Rebuilds the whole grid. If itemToSelect is given and that item is unlocked, its button
		/// ends up switched on, so the controller receives OnClothesSelect for it.
		/// </summary>
		public void UpdateClothesList(BaseItemInfo itemToSelect = null)
		{
			prefabsManager.HideAll();
			// Start can run before InitReferences, so the model is fetched here when it is still
			// null.
			if (model == null) InitReferences();
			Transform clothesTabTransform;
			bool isClothesUnlocked;
			foreach (var item in model.AllClothes)
			{
				var clothTab = prefabsManager.Take();
				clothesTabTransform = clothTab.Transform;
				clothesTabTransform.SetParent(clothesGrid, false);
				clothTab.ItemId = item.Id;
				// Per-iteration copy captured by the listener, so each button reports its own
				// item.
				EquipItemInfo it = item;
				clothTab.Toggle.onValueChanged.AddListener(isOn =>
				{
					selectedToggle = clothTab.Toggle;
					MainMenuApplication.Instance.Controller.ArsenalController.ClothesWindowController.OnClothesSelect(isOn, it);
				});
				clothTab.Toggle.group = clothesGrid.GetComponent<ToggleGroup>();
				clothTab.Icon.DownloadIcon(item);
				// An item unlocks once the user level reaches its requirement: with a requirement
				// of 10, level 8 stays locked and shows the localized text formatted with 10,
				// while level 10 unlocks it. Locked items skip the rest of the loop and so get no
				// price, equipped mark or selection.
				isClothesUnlocked = item.LevelRequirement <= MainMenuApplication.Instance.Model.UserInfoModel.UserLevel;
				clothTab.LockedImage.enabled = clothTab.LockedText.enabled = !isClothesUnlocked;
				clothTab.IconImage.material = isClothesUnlocked ? null : ClothesButton.GrayscaleMaterial;
				clothTab.Locked = !isClothesUnlocked;
				if (!isClothesUnlocked)
				{
					clothTab.LockedText.text = string.Format(LocalizationManager.instance.GetLocalizedValue("LockedUntilLevelX"), it.LevelRequirement);
					continue;
				}
				// Bought items hide the price and decor; items not yet bought show the CraftRecipe
				// soft-currency cost.
				bool isItemPurchased = model.FindItemInPossessed(it.Id) != null;
				clothTab.CostImage.enabled = clothTab.DecorBg.enabled = !isItemPurchased;
				if (isItemPurchased)
				{
					if (model.EquippedItems.ContainsKey(it.Slot))
					{
						clothTab.EquippedImage.enabled = it.Id == model.EquippedItems[it.Slot].Id;
					}
				}
				else
				{
					clothTab.CostLabel.text = it.CraftRecipe.SoftCurrency.ToString();
				}
				if (itemToSelect != null && it.Id == itemToSelect.Id)
				{
					// Setting isOn to the value it already has raises no event, so a toggle that
					// is already on is invoked by hand.
					if (clothTab.Toggle.isOn)
					{
						clothTab.Toggle.onValueChanged.Invoke(true);
					}
					else
					{
						clothTab.Toggle.isOn = true;
					}
				}

				if (model.EquippedItems.ContainsKey(it.Slot) && it.Id == model.EquippedItems[it.Slot].Id)
				{
					clothTab.EquippedImage.enabled = true;
				}
			}
		}

		/// <summary>
		/// Checks every button in use and selects each one whose ItemId matches, invoking the event
		/// by hand when the toggle is already on.
		/// </summary>
		public void SelectItem(BaseItemInfo item)
		{
			ClothesButton weaponTab;
			for (int i = 0; i < prefabsManager.UsedPrefabsCount; i++)
			{
				weaponTab = prefabsManager.TakeUsed(i);
				if (weaponTab.ItemId == item.Id)
				{
					if (weaponTab.Toggle.isOn)
					{
						weaponTab.Toggle.onValueChanged.Invoke(true);
					}
					else
					{
						weaponTab.Toggle.isOn = true;
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when the grid is empty; otherwise selects the button at used index 0 in the
		/// same way.
		/// </summary>
		public void SelectFirst()
		{
			if (prefabsManager.UsedPrefabsCount == 0)
			{
				return;
			}

			ClothesButton firstItem = prefabsManager.TakeUsed(0);
			if (firstItem.Toggle.isOn)
			{

				firstItem.Toggle.onValueChanged.Invoke(true);
			}
			else
			{
				firstItem.Toggle.isOn = true;
			}
		}

		private void InitPrefabsManager()
		{
			// Child 0 of the pool is the template that the factory clones and is never added to
			// the pool; every other child starts out as a ready button.
			Transform prefab = poolParentTransform.GetChild(0);
			System.Func<ClothesButton> newButtonFactory = () => new ClothesButton(Instantiate(prefab).transform);
			prefabsManager = new PrefabButtonsManager<ClothesButton>(poolParentTransform, newButtonFactory);

			for (int i = 1; i < poolParentTransform.childCount; i++)
			{
				prefabsManager.AddItemIntoPool(new ClothesButton(poolParentTransform.GetChild(i)));
			}
		}
	}
}
