/*
 * Fills a grid with pooled toggle buttons, one for each consumable in the arsenal model, and keeps
 * each button's owned-amount label and selection handler up to date. Awake binds child objects and
 * creates the pool. Start places a button for every model item and then wires each one through
 * UpdateItemButton. Each time UpdateItemButton runs, it rebuilds the toggle listener: switching a
 * button on shows the user's possession in the upgrade panel if one exists, otherwise the
 * catalogue entry. Equip, unequip and purchase calls repeat this refresh for the affected item and
 * update the equipment preview.
 */
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class ConsumablesListView : MonoBehaviour
    {
        /// <summary>
        /// UsedPrefabsCount and TakeUsed(i) are how every method here walks the buttons currently
        /// placed in the grid.
        /// </summary>
        private PrefabButtonsManager<ConsumableButton> prefabsManager;
        private GameObject itemPrefab;
        private Transform grid;
        private ScrollRect contentScrollRect;
        private Transform poolParentTransform;
        /// <summary>
        /// Set by ToggleSelected and cleared by ToggleUnselected, so it holds the toggle whose
        /// listener last reported being switched on.
        /// </summary>
        private Toggle selectedToggle;
        private ToggleGroup toggleGroup;
        private Animator animator;

        public void UnselectItem()
        {
            if (selectedToggle != null) selectedToggle.isOn = false;
        }

        /// <summary>
        /// Rebuilds listeners and amounts for every placed button and forces on only the button
        /// whose Id matches itemToSelect; with null, no button is selected.
        /// </summary>
        public void UpdateConsumablesList(BaseItemInfo itemToSelect = null)
        {
            var model = MainMenuApplication.Instance.Model.ArsenalPanelModel.ConsumablesModel;
            for (int i = 0; i < prefabsManager.UsedPrefabsCount; i++)
            {
                var prefab = prefabsManager.TakeUsed(i);
                // Example: if itemToSelect has Id 7, only the button whose ItemInfo.Id is 7 is
                // passed select = true; every other button gets false.
                UpdateItemButton(prefab, itemToSelect != null && itemToSelect.Id == prefab.ItemInfo.Id);
            }
        }

        public void SelectFirst()
        {
            if (prefabsManager.UsedPrefabsCount == 0)
            {
                return;
            }
            var button = prefabsManager.TakeUsed(0);
            // Assigning true to a toggle that is already on raises no onValueChanged, so the event
            // is invoked by hand to make the listener show the upgrade panel again.
            if (button.Toggle.isOn)
            {
                button.Toggle.onValueChanged.Invoke(true);
            }
            else
            {
                button.Toggle.isOn = true;
            }
        }

        /// <summary>
        /// Turns on every button whose Id matches; a button that is already on fires no event, so
        /// the panel is not refreshed in that case.
        /// </summary>
        public void SelectItem(EquipItemInfo item)
        {
            for (int i = 0; i < prefabsManager.UsedPrefabsCount; ++i)
            {
                if (prefabsManager.TakeUsed(i).ItemInfo.Id == item.Id) prefabsManager.TakeUsed(i).Toggle.isOn = true;
            }
        }

        /// <summary>
        /// The possession is passed as the item to select, so all buttons are refreshed and the
        /// equipped one ends up selected.
        /// </summary>
        public void ShowItemEquipped(EquipItemPossession item)
        {
            UpdateConsumablesList(item);
            MainMenuApplication.Instance.View.EquipmentPreviewView.UpdateSlotPreview(item);
        }

        /// <summary>
        /// Refreshes and selects only this item's button, then hides the preview icon for its slot.
        /// </summary>
        public void ShowItemUnequipped(EquipItemPossession item)
        {
            UpdateItemButton(item, true);
            MainMenuApplication.Instance.View.EquipmentPreviewView.HideIcon(item.Slot);
        }

        /// <summary>
        /// Refreshes and selects the bought item's button; the slot preview is updated only when
        /// the current loadout has an entry for that slot with a non-zero Amount.
        /// </summary>
        public void ShowItemBought(EquipItemInfo item)
        {
            UpdateItemButton(item, true);
            var cm = GameClient.Network.LobbyNet.instance.CurrentProfile.CurrentLoadout.Content;
            if (cm.ContainsKey(item.Slot) && cm[item.Slot].Amount != 0)
            {
                MainMenuApplication.Instance.View.EquipmentPreviewView.UpdateSlotPreview(cm[item.Slot]);
            }
        }

        /// <summary>
        /// Takes one pooled button per model item and puts it in the grid. No listener or amount
        /// text is set here, which is why Start calls UpdateConsumablesList right after this.
        /// </summary>
        private void FillConsumablesList()
        {
            var model = MainMenuApplication.Instance.Model.ArsenalPanelModel.ConsumablesModel;
            for (int i = 0; i < model.AllItems.Count; i++)
            {
                var item = model.AllItems[i];
                var prefab = prefabsManager.Take();
                prefab.Transform.SetParent(grid, false);
                prefab.ItemInfo = item;
                // Sharing the grid's ToggleGroup lets only one consumable be on at a time.
                prefab.Toggle.group = toggleGroup;
                prefab.Icon.DownloadIcon(item);
            }
        }

        /// <summary>
        /// Re-reads possessions for every button but keeps the current selection: a button that is
        /// on is passed select = true, so its new listener fires and the panel shows fresh data.
        /// </summary>
        public void RefreshUserInfo()
        {
            for (int i = 0; i < prefabsManager.UsedPrefabsCount; ++i)
            {
                UpdateItemButton(prefabsManager.TakeUsed(i), prefabsManager.TakeUsed(i).Toggle.isOn);
            }
        }

        /// <summary>
        /// Looks up the user's possession by the button's item Id and captures the result in the
        /// new listener, so a later change in possession needs another call to this method.
        /// </summary>
        private void UpdateItemButton(ConsumableButton prefab, bool select)
        {
            var model = MainMenuApplication.Instance.Model.ArsenalPanelModel.ConsumablesModel;
            var possessedItem = model.FindItemInPossessed(prefab.ItemInfo.Id);
            // Clearing first keeps repeated refreshes from stacking several handlers on the same
            // toggle.
            prefab.Toggle.onValueChanged.RemoveAllListeners();
            if (possessedItem == null)
            {
                prefab.Toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn)
                    {
                        ToggleSelected(prefab.Toggle, prefab.ItemInfo);
                    }
                    else
                    {
                        ToggleUnselected();
                    }
                });
            }
            else
            {
                prefab.Toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn)
                    {
                        ToggleSelected(prefab.Toggle, possessedItem);
                    }
                    else
                    {
                        ToggleUnselected();
                    }
                });
            }
            // Items the user does not own show an amount of 0.
            if (possessedItem == null)
                prefab.AmountLabel.text = "0";
            else
                prefab.AmountLabel.text = possessedItem.Amount.ToString();
            // Same pattern as SelectFirst: fire the event by hand if the toggle is already on,
            // otherwise let the isOn assignment fire it.
            if (select)
            {
                if (prefab.Toggle.isOn)
                {
                    prefab.Toggle.onValueChanged.Invoke(true);
                }
                else
                {
                    prefab.Toggle.isOn = true;
                }
            }
        }

        /// <summary>
        /// Finds buttons by item Id and updates every match; if no button matches, nothing happens.
        /// </summary>
        private void UpdateItemButton(EquipItemInfo item, bool select)
        {
            for (int i = 0; i < prefabsManager.UsedPrefabsCount; i++)
            {
                var prefab = prefabsManager.TakeUsed(i);
                if (prefab.ItemInfo.Id == item.Id)
                {
                    UpdateItemButton(prefab, select);
                }
            }
        }

        private void Awake()
        {
            BindGameObjects();
        }

        /// <summary>
        /// The grid must be filled before UpdateConsumablesList, because that method walks only
        /// buttons already taken from the pool. The animator is read later by ToggleUnselected.
        /// </summary>
        private void Start()
        {
            FillConsumablesList();
            UpdateConsumablesList();
            animator = MainMenuApplication.Instance.GetComponent<Animator>();
        }

        /// <summary>
        /// Runs in Awake, so the pool and the grid's ToggleGroup exist before Start fills the list.
        /// </summary>
        private void BindGameObjects()
        {
            itemPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MainMenu/ConsumableTab");
            grid = transform.FindChildComponent<Transform>("Grid*");
            contentScrollRect = GetComponent<ScrollRect>();
            poolParentTransform = transform.FindChildComponent<Transform>("PrefabsPool*");
            // The pool keeps spare buttons under PrefabsPool and creates a new one through
            // CreateConsumableButtonPrefab when it needs more.
            prefabsManager = new PrefabButtonsManager<ConsumableButton>(poolParentTransform, CreateConsumableButtonPrefab);
            toggleGroup = grid.GetComponent<ToggleGroup>();
        }

        private ConsumableButton CreateConsumableButtonPrefab()
        {
            var itemGo = Instantiate<GameObject>(itemPrefab);
            return new ConsumableButton(itemGo.transform);
        }

        private void ToggleSelected(Toggle toggle, EquipItemInfo selectedItem)
        {
            this.selectedToggle = toggle;
            MainMenuApplication.Instance.View.ArsenalView.UpgradeItemPanelView.Show(selectedItem);
        }

        private void ToggleSelected(Toggle toggle, EquipItemPossession selectedItem)
        {
            this.selectedToggle = toggle;
            MainMenuApplication.Instance.View.ArsenalView.UpgradeItemPanelView.Show(selectedItem);
        }

        /// <summary>
        /// The upgrade panel is hidden only while the animator's "ArsenalInfoWindow" bool is true.
        /// </summary>
        private void ToggleUnselected()
        {
            selectedToggle = null;
            if (animator.GetBool("ArsenalInfoWindow"))
                MainMenuApplication.Instance.View.ArsenalView.UpgradeItemPanelView.Hide();
        }

        /// <summary>
        /// Wraps one instantiated ConsumableTab. OnPrefabHide strips the toggle listeners so a
        /// button returned to the pool keeps no handler bound to its old item.
        /// </summary>
        private class ConsumableButton : IPrefabButton
        {
            public ConsumableButton(Transform buttonTransform)
            {
                Transform = buttonTransform;
                Toggle = buttonTransform.FindChildComponent<Toggle>("toggle*");
                Icon = buttonTransform.FindChildComponent<DownloadableIcon>("WeaponImgFill*/WeaponImg*");
                EquippedImage = buttonTransform.FindChildComponent<Image>("EquippedImg*");
                AmountLabel = buttonTransform.FindChildComponent<Text>("AmountText*");
            }

            public Toggle Toggle
            {
                get;
                private set;
            }

            public DownloadableIcon Icon
            {
                get;
                private set;
            }

            public Image EquippedImage
            {
                get;
                private set;
            }

            public Text AmountLabel
            {
                get;
                private set;
            }

            public Transform Transform
            {
                get;
                private set;
            }

            public EquipItemInfo ItemInfo
            {
                get;
                set;
            }

            public virtual void OnPrefabHide()
            {
                Toggle.onValueChanged.RemoveAllListeners();
            }
        }
    }
}
