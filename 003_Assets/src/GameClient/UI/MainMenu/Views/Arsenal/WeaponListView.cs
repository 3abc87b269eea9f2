/*
 * Builds and drives the arsenal weapon list, which has two tabs: weapons owned normally and leased
 * weapons. On Start the component finds its toggles, grids, labels and prefab pools under its own
 * transform, builds one nested view per tab, then opens the tab that matches the currently
 * equipped weapon. Each nested view fills its grid from the arsenal model through a
 * PrefabButtonsManager and handles selection in its own way. The outer class forwards each call to
 * whichever view fits the item or the active tab. Lease expiries arrive as model events, are
 * queued, and are applied one per frame from Update.
 */
using Common.Debug;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameClient.UI.MainMenu.Models.ArsenalWindow;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    /// <summary>
    /// Routes IItemsListView calls between the normal and lease views. The two dictionaries are
    /// keyed by the same PossessionKind values and are filled only by BindGameObjects, so members
    /// that read them depend on Start having run.
    /// </summary>
    public sealed class WeaponListView : MonoBehaviour, IItemsListView
    {
        private readonly Dictionary<PossessionKind, Toggle> possessionKindToggles = new Dictionary<PossessionKind, Toggle>();
        private readonly Dictionary<PossessionKind, Transform> possessionKindGrids = new Dictionary<PossessionKind, Transform>();
        private NormalItemsView normalItemsView;
        private LeaseItemsView leaseItemsView;

        /// <summary>
        /// Label colour for the active tab's toggle; disabledFilterColor is applied to a label when
        /// its toggle turns off.
        /// </summary>
        private Color32 enabledFilterColor = new Color32(243, 187, 22, 255);

        private Color32 disabledFilterColor = new Color32(0, 0, 0, 255);

        private Text normalItemsLabel;
        private Text leaseItemsLabel;

        /// <summary>
        /// The getter returns the kind of the first toggle that is on, in dictionary order, and
        /// throws when neither is on. The setter only switches the requested toggle on and relies
        /// on that toggle's listener from BindPossessionKindToggles to swap grids and label
        /// colours.
        /// </summary>
        public PossessionKind SelectedPossessionKind
        {
            get
            {
                foreach (var toggle in possessionKindToggles)
                {
                    if (toggle.Value.isOn)
                    {
                        return toggle.Key;
                    }
                }
                throw new Exception("Possession kind isn't selected in the weapons category");
            }
            set
            {
                possessionKindToggles[value].isOn = true;
            }
        }

        /// <summary>
        /// Opens the tab holding the equipped weapon and selects the first entry in that tab, which
        /// is not necessarily the equipped weapon itself. The equipped weapon counts as leased when
        /// the lease model finds its id; otherwise the normal tab is used.
        /// </summary>
        public PossessionKind SelectFirst()
        {
            ArsenalPanelModel arsenalPanelModel = MainMenuApplication.Instance.Model.ArsenalPanelModel;
            EquipItemPossession equippedWeapon = arsenalPanelModel.WeaponsListModel.EquippedWeapon;

            if (arsenalPanelModel.LeaseItemsListModel.TryFindItem(equippedWeapon.Id) != null)
            {
                SelectedPossessionKind = PossessionKind.Lease;
                leaseItemsView.SelectFirst();
                return PossessionKind.Lease;
            }
            SelectedPossessionKind = PossessionKind.Normal;
            normalItemsView.SelectFirst();
            return PossessionKind.Normal;
        }

        /// <summary>
        /// Lease items are recognised by their runtime type LeaseEquipItemInfo, and every other
        /// BaseItemInfo goes to the normal view. The tab is switched before the item is selected,
        /// so the item's grid is the visible one.
        /// </summary>
        public void SelectItem(BaseItemInfo itemInfo)
        {
            if (itemInfo is LeaseEquipItemInfo)
            {
                SelectedPossessionKind = PossessionKind.Lease;
                leaseItemsView.SelectItem(itemInfo);
            }
            else
            {
                SelectedPossessionKind = PossessionKind.Normal;
                normalItemsView.SelectItem(itemInfo);
            }
        }

        /// <summary>
        /// Clears the selection only in the active tab; this goes through the
        /// SelectedPossessionKind getter and so throws if neither toggle is on.
        /// </summary>
        public void UnselectItem()
        {
            if (SelectedPossessionKind == PossessionKind.Normal)
            {
                normalItemsView.UnselectItem();
            }
            else
            {
                leaseItemsView.UnselectItem();
            }
        }

        /// <summary>
        /// normalItemsView exists only after Start has run BindGameObjects, so before that this
        /// call does nothing. Only the normal list is rebuilt here; lease entries are untouched.
        /// </summary>
        public void UpdateWeaponsList(BaseItemInfo itemToSelect = null)
        {
            if (normalItemsView != null)
            {
                normalItemsView.UpdateWeaponsList(itemToSelect);
            }
        }

        public void UpdateGroups()
        {
            normalItemsView.UpdateGroups();
        }

        public void ShowMessageAboutLeaseOver()
        {
            leaseItemsView.ShowMessageAboutLeaseOver();
        }

        /// <summary>
        /// BindGameObjects must run first because it fills the toggle, grid and label fields that
        /// BindPossessionKindToggles reads.
        /// </summary>
        void Start()
        {
            BindGameObjects();
            BindPossessionKindToggles();
        }

        /// <summary>
        /// Applies at most one queued lease expiry per frame, so several expiries arriving together
        /// are spread across successive frames.
        /// </summary>
        private void Update()
        {
            leaseItemsView.UpdateItemsCallbacks();
        }

        /// <summary>
        /// Sets the initial tab from the equipped weapon, then attaches a listener to each toggle.
        /// The initial isOn values are assigned before the listeners are added, so this first
        /// assignment does not trigger them.
        /// </summary>
        private void BindPossessionKindToggles()
        {
            ArsenalPanelModel arsenalPanelModel = MainMenuApplication.Instance.Model.ArsenalPanelModel;
            EquipItemPossession equippedWeapon = arsenalPanelModel.WeaponsListModel.EquippedWeapon;

            PossessionKind equippedWeaponType;
            if (arsenalPanelModel.LeaseItemsListModel.TryFindItem(equippedWeapon.Id) != null)
            {
                equippedWeaponType = PossessionKind.Lease;
            }
            else
            {
                equippedWeaponType = PossessionKind.Normal;
            }

            foreach (var toggle in possessionKindToggles)
            {
                // Copied into a local so each listener closure keeps its own key and toggle.
                var togglePair = toggle;

                // Example: if the equipped weapon is leased, the lease toggle and LeaseWeaponsGrid
                // are switched on, and the normal toggle and WeaponGroupsGrid are switched off.
                togglePair.Value.isOn = equippedWeaponType == togglePair.Key;
                possessionKindGrids[togglePair.Key].gameObject.SetActive(equippedWeaponType == togglePair.Key);

                // Only the active tab's label is coloured here; the inactive label keeps whatever
                // colour it already has.
                if (togglePair.Key == PossessionKind.Lease && equippedWeaponType == PossessionKind.Lease)
                {
                    leaseItemsLabel.color = enabledFilterColor;
                }
                if (togglePair.Key == PossessionKind.Normal && equippedWeaponType == PossessionKind.Normal)
                {
                    normalItemsLabel.color = enabledFilterColor;
                }

                // Fetched once per toggle and captured by the listener below.
                Animator mainMenuAnimator = MainMenuApplication.Instance.GetComponent<Animator>();
                togglePair.Value.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        if (togglePair.Key == PossessionKind.Lease)
                        {
                            // The first item is auto-selected on a tab switch only while the
                            // animator bool ArsenalInfoWindow is set; otherwise the tab changes
                            // without touching the selection.
                            if (mainMenuAnimator.GetBool("ArsenalInfoWindow"))
                            {
                                leaseItemsView.SelectFirst();
                            }
                            leaseItemsLabel.color = enabledFilterColor;
                        }
                        else
                        {
                            if (mainMenuAnimator.GetBool("ArsenalInfoWindow"))
                            {
                                normalItemsView.SelectFirst();
                            }
                            normalItemsLabel.color = enabledFilterColor;
                        }

                        // Shows the grid whose key matches the toggle that turned on and hides
                        // every other grid.
                        foreach (var grid in possessionKindGrids)
                        {
                            grid.Value.gameObject.SetActive(togglePair.Key == grid.Key);
                        }
                    }
                    else
                    {
                        // When a toggle turns off, only its label is dimmed; the grids are
                        // switched by the toggle that turns on.
                        if (togglePair.Key == PossessionKind.Lease)
                        {
                            leaseItemsLabel.color = disabledFilterColor;
                        }
                        else
                        {
                            normalItemsLabel.color = disabledFilterColor;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Looks up children by path patterns ending in asterisks. The toggles and grids must be
        /// stored before the labels and nested views are built, because those lookups read from the
        /// dictionaries. Constructing each nested view fills its list from the model immediately.
        /// </summary>
        private void BindGameObjects()
        {
            possessionKindToggles[PossessionKind.Normal] = transform.FindChildComponent<Toggle>("Filters*/ToggleNormal*");
            possessionKindToggles[PossessionKind.Lease] = transform.FindChildComponent<Toggle>("Filters*/ToggleLease*");
            possessionKindGrids[PossessionKind.Normal] = transform.FindChild("WeaponsScrollView*/WeaponGroupsGrid*");
            possessionKindGrids[PossessionKind.Lease] = transform.FindChild("WeaponsScrollView*/LeaseWeaponsGrid*");

            normalItemsLabel = possessionKindToggles[PossessionKind.Normal].transform.FindChildComponent<Text>("Label*");
            leaseItemsLabel = possessionKindToggles[PossessionKind.Lease].transform.FindChildComponent<Text>("Label*");

            normalItemsView = new NormalItemsView(groupsPrefabsPool: transform.FindChild("WeaponsScrollView*/GroupsPrefabsPool*"),
                                                        buttonsPrefabsPool: transform.FindChild("WeaponsScrollView*/ButtonsPrefabsPool*"),
                                                        groupsGrid: possessionKindGrids[PossessionKind.Normal]);
            leaseItemsView = new LeaseItemsView(prefabsPool: transform.FindChild("WeaponsScrollView*/LeasePrefabsPool*"),
                                                      grid: possessionKindGrids[PossessionKind.Lease]);
        }

        /// <summary>
        /// Lists leased weapons as LeaseItemTab entries in one grid. Tabs are taken from the
        /// manager in the same order as LeaseItemsListModel.AllItems, so used tab i corresponds to
        /// model item i; UpdateItemCallback depends on this.
        /// </summary>
        private sealed class LeaseItemsView : IItemsListView
        {
            /// <summary>
            /// Ids of items whose lease ran out. The model event fills this queue, and
            /// UpdateItemsCallbacks drains it one id per frame.
            /// </summary>
            private readonly Queue<ulong> leaseOverItemIds = new Queue<ulong>();
            private PrefabButtonsManager<LeaseItemTab> prefabsManager;
            private Transform prefabsPool;
            private Transform grid;
            private ToggleGroup itemsToggleGroup;

            /// <summary>
            /// The manager must exist before FillItemsList takes tabs from it, and itemsToggleGroup
            /// must be read before the fill because each tab's Init receives it.
            /// </summary>
            public LeaseItemsView(Transform prefabsPool, Transform grid)
            {
                itemsToggleGroup = grid.GetComponent<ToggleGroup>();
                this.prefabsPool = prefabsPool;
                this.grid = grid;

                InitItemsManager();
                FillItemsList();
            }

            /// <summary>
            /// Selects the first used tab if there is one; with an empty lease list nothing is
            /// selected, but Lease is still returned.
            /// </summary>
            public PossessionKind SelectFirst()
            {
                if (prefabsManager.UsedPrefabsCount != 0)
                {
                    prefabsManager.TakeUsed(0).Select();
                }
                return PossessionKind.Lease;
            }

            /// <summary>
            /// Selects the first tab whose ItemId equals the item's Id; if none matches, nothing
            /// changes.
            /// </summary>
            public void SelectItem(BaseItemInfo itemInfo)
            {
                for (int i = 0; i < prefabsManager.UsedPrefabsCount; i++)
                {
                    if (prefabsManager.TakeUsed(i).ItemId == itemInfo.Id)
                    {
                        prefabsManager.TakeUsed(i).Select();
                        return;
                    }
                }
            }

            /// <summary>
            /// Stops at the first selected tab it finds.
            /// </summary>
            public void UnselectItem()
            {
                for (int i = 0; i < prefabsManager.UsedPrefabsCount; i++)
                {
                    if (prefabsManager.TakeUsed(i).IsSelected)
                    {
                        prefabsManager.TakeUsed(i).Unselect();
                        return;
                    }
                }
            }

            /// <summary>
            /// Header and body text come from the localisation keys MessageLeaseOverHeader and
            /// MessageLeaseOverText.
            /// </summary>
            public void ShowMessageAboutLeaseOver()
            {
                string header = LocalizationManager.instance.GetLocalizedValue("MessageLeaseOverHeader");
                string message = LocalizationManager.instance.GetLocalizedValue("MessageLeaseOverText");
                MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, message);
            }

            public void UpdateItemsCallbacks()
            {
                if (leaseOverItemIds.Count != 0)
                {
                    UpdateItemCallback(leaseOverItemIds.Dequeue());
                }
            }

            /// <summary>
            /// Finds the model entry with the expired id and refreshes the tab at the same index
            /// with that entry's current data. A tab that is already selected is selected again so
            /// it reflects the refreshed item. An id not present in AllItems only produces the log
            /// line.
            /// </summary>
            private void UpdateItemCallback(ulong itemId)
            {
                LeaseItemsListModel leaseItemsListModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.LeaseItemsListModel;

                ClientMonitor.logger.Log(LogTag.ARSENAL, "Callback for lease item " + itemId + " updating...");

                for (int i = 0; i < leaseItemsListModel.AllItems.Length; i++)
                {
                    if (leaseItemsListModel.AllItems[i].Id == itemId)
                    {
                        prefabsManager.TakeUsed(i).UpdateOnClickHandler(leaseItemsListModel.AllItems[i]);

                        if (prefabsManager.TakeUsed(i).IsSelected)
                        {
                            prefabsManager.TakeUsed(i).Select();
                        }
                    }
                }
            }

            /// <summary>
            /// Takes one tab per model item, then subscribes to lease-expiry events. The handler
            /// only enqueues the id, so the UI work happens later in Update rather than inside the
            /// event.
            /// </summary>
            private void FillItemsList()
            {
                ClientMonitor.logger.Log(LogTag.ARSENAL, "Fill lease items list...");

                LeaseItemsListModel leaseItemsListModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.LeaseItemsListModel;

                for (int i = 0; i < leaseItemsListModel.AllItems.Length; i++)
                {
                    prefabsManager.Take().Init(leaseItemsListModel.AllItems[i], itemsToggleGroup);
                }

                leaseItemsListModel.onItemLeaseDurationOver += itemId =>
                {
                    leaseOverItemIds.Enqueue(itemId);
                };
            }

            /// <summary>
            /// Child 0 of the pool is the template that the factory clones for each new tab;
            /// children from index 1 onward are existing instances registered as free tabs.
            /// Example: a pool with three children yields the template plus two ready tabs.
            /// </summary>
            private void InitItemsManager()
            {
                Transform prefab = prefabsPool.transform.GetChild(0);

                Func<LeaseItemTab> create = () =>
                {
                    return new LeaseItemTab(UnityEngine.Object.Instantiate(prefab));
                };

                prefabsManager = new PrefabButtonsManager<LeaseItemTab>(prefabsPool, create);

                for (int i = 1; i < prefabsPool.childCount; i++)
                {
                    prefabsManager.AddItemIntoPool(new LeaseItemTab(prefabsPool.GetChild(i)));
                }
            }
        }

        /// <summary>
        /// Lists normally owned weapons as WeaponButton entries, placed inside one ArsenalGroupView
        /// per arsenal group number. Groups are built once in the constructor; UpdateWeaponsList
        /// rebuilds the buttons and UpdateGroups refreshes the lock overlays.
        /// </summary>
        private sealed class NormalItemsView : IItemsListView
        {
            private PrefabButtonsManager<WeaponButton> buttonsPrefabsManager;
            private PrefabButtonsManager<ArsenalGroupView> groupsPrefabsManager;
            private Transform groupsPrefabsPool;
            private Transform buttonsPrefabsPool;
            private Transform groupsGrid;
            private ToggleGroup toggleGroup;
            /// <summary>
            /// The last toggle whose value changed through a weapon button listener; UnselectItem
            /// turns it off.
            /// </summary>
            private Toggle selectedToggle;
            /// <summary>
            /// Keyed by group number from 1 to GroupsMaxAmount; null until FillGroups runs.
            /// </summary>
            public Dictionary<int, ArsenalGroupView> ArsenalGroupViews { get; private set; }

            /// <summary>
            /// Order matters: both managers must exist before FillGroups takes group views, and
            /// UpdateGroups and UpdateWeaponsList both read ArsenalGroupViews, which FillGroups
            /// creates.
            /// </summary>
            public NormalItemsView(Transform groupsPrefabsPool, Transform buttonsPrefabsPool, Transform groupsGrid)
            {
                this.groupsPrefabsPool = groupsPrefabsPool;
                this.buttonsPrefabsPool = buttonsPrefabsPool;
                this.groupsGrid = groupsGrid;
                toggleGroup = groupsGrid.GetComponent<ToggleGroup>();

                InitButtonsPrefabsManager();
                InitGroupsPrefabsManager();

                FillGroups();
                UpdateGroups();
                MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.TryOpenGroup(null);
                UpdateWeaponsList();
            }

            /// <summary>
            /// A group is locked when its number exceeds UsersArsenalGroup. Example: with
            /// UsersArsenalGroup 2 and four groups, groups 3 and 4 show the locked overlay with
            /// upgrade points and currency from GroupsRequirements, and their button opens
            /// LockedGroupPanelView for that group, while groups 1 and 2 hide the overlay. Every
            /// locked group number needs an entry in GroupsRequirements, since the dictionary
            /// indexer is used.
            /// </summary>
            public void UpdateGroups()
            {
                var weaponListModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel;
                var groupToRequirementMap = weaponListModel.GroupsRequirements;

                foreach (var arsenalGroup in ArsenalGroupViews)
                {
                    Action lockedGroupPanelViewCallback = null;

                    if (weaponListModel.UsersArsenalGroup < arsenalGroup.Key)
                    {
                        arsenalGroup.Value.EnableLockedObject(
                            groupToRequirementMap[arsenalGroup.Key].upgradePoints,
                            groupToRequirementMap[arsenalGroup.Key].currencyAmount);

                        if (lockedGroupPanelViewCallback == null)
                        {
                            // Local copy so the closure keeps this group's key.
                            var group = arsenalGroup;
                            lockedGroupPanelViewCallback = () =>
                            {
                                MainMenuApplication.Instance.View.ArsenalView.LockedGroupPanelView.Show(group.Key);
                            };
                        }
                        arsenalGroup.Value.SetLockedObjectButton(lockedGroupPanelViewCallback);
                    }
                    else
                    {
                        arsenalGroup.Value.DisableLockedObject();
                    }
                }
            }

            public void UnselectItem()
            {
                if (selectedToggle != null)
                {
                    selectedToggle.isOn = false;
                }
            }

            /// <summary>
            /// Hides every button, then takes one button per weapon in AllWeapons order and parents
            /// it into the group view for weapon.ArsenalGroup. A weapon whose group number is not a
            /// key in ArsenalGroupViews gets no button, only an error log.
            /// </summary>
            public void UpdateWeaponsList(BaseItemInfo itemToSelect = null)
            {
                if (ArsenalGroupViews == null)
                {
                    return;
                }

                var weaponsListModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel;
                buttonsPrefabsManager.HideAll();

                // Marks the selection step as done. When itemToSelect is null, it becomes true at
                // the first unlocked weapon without selecting anything; otherwise it becomes true
                // once the matching unlocked weapon is selected.
                bool isItemSelected = false;

                EquipItemPossession equippedWeapon = weaponsListModel.EquippedWeapon;
                foreach (EquipItemInfo weapon in weaponsListModel.AllWeapons)
                {
                    if (ArsenalGroupViews.ContainsKey(weapon.ArsenalGroup))
                    {
                        WeaponButton weaponButtonPrefab = buttonsPrefabsManager.Take();

                        ArsenalGroupViews[weapon.ArsenalGroup].AddGameObjectPrefab(weaponButtonPrefab.Transform);

                        weaponButtonPrefab.Toggle.group = toggleGroup;
                        // The listener runs on both on and off changes: it forwards to the weapons
                        // window controller and records the toggle as selectedToggle.
                        weaponButtonPrefab.Toggle.onValueChanged.AddListener(isOn =>
                        {
                            MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.OnWeaponButtonClick(isOn, weapon);
                            selectedToggle = weaponButtonPrefab.Toggle;
                        });

                        weaponButtonPrefab.Icon.DownloadIcon(weapon);
                        weaponButtonPrefab.itemId = weapon.Id;

                        var craftRecipe = weapon.CraftRecipe;
                        // A weapon is locked when its CraftRecipe.ArsenalCategory is above
                        // UsersArsenalGroup. Example: category 3 with user group 2 gets the
                        // grayscale material and hides the level, repair, cost, decor, equipped
                        // and unlocked marks. The continue skips the selection step, so a locked
                        // weapon is never selected through itemToSelect.
                        if (craftRecipe.ArsenalCategory > MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel.UsersArsenalGroup)
                        {
                            weaponButtonPrefab.IconImage.material = WeaponButton.GrayScaleMaterial;
                            weaponButtonPrefab.LevelLabel.enabled = false;
                            weaponButtonPrefab.RepairImage.enabled = false;
                            weaponButtonPrefab.RepairLabel.enabled = false;
                            weaponButtonPrefab.IsEquipped = false;
                            weaponButtonPrefab.CostObject.SetActive(false);
                            weaponButtonPrefab.DecorBg.enabled = false;
                            weaponButtonPrefab.UnlockedImage.enabled = false;
                            continue;
                        }

                        weaponButtonPrefab.UnlockedImage.enabled = true;
                        weaponButtonPrefab.IconImage.material = null;

                        // A null possession means the weapon is not owned, so the button shows its
                        // SoftCurrency cost instead of its level and repair state.
                        EquipItemPossession weaponPossession = weaponsListModel.FindItemInPossessed(weapon.Id);
                        bool isPossessed = weaponPossession != null;

                        weaponButtonPrefab.CostObject.SetActive(!isPossessed);
                        weaponButtonPrefab.DecorBg.enabled = true;
                        weaponButtonPrefab.LevelLabel.enabled = isPossessed;
                        weaponButtonPrefab.RepairImage.enabled = isPossessed;
                        weaponButtonPrefab.RepairLabel.enabled = isPossessed;

                        if (!isPossessed)
                        {
                            weaponButtonPrefab.CostLabel.text = weapon.CraftRecipe.SoftCurrency.ToString();
                            weaponButtonPrefab.UpgradeAvailableImg.enabled = false;
                            weaponButtonPrefab.IsEquipped = false;
                        }
                        else
                        {
                            weaponButtonPrefab.SetRepairLabel(weaponPossession.Health);
                            // The equipped mark comes from comparing the equipped possession with
                            // this weapon's possession through Equals.
                            weaponButtonPrefab.IsEquipped = equippedWeapon.Equals(weaponPossession);
                            weaponButtonPrefab.UpgradeAvailableImg.enabled = !weaponPossession.IsMaxLevel;
                            weaponButtonPrefab.LevelLabel.text = weaponPossession.Level.ToRomanString();
                        }

                        if (!isItemSelected)
                        {
                            if (itemToSelect != null)
                            {
                                if (itemToSelect.Id == weapon.Id)
                                {
                                    // Unity's Toggle raises no onValueChanged when isOn is set to
                                    // the value it already has, so an already-on toggle gets its
                                    // event invoked directly to rerun the selection handler.
                                    if (weaponButtonPrefab.Toggle.isOn)
                                    {
                                        weaponButtonPrefab.Toggle.onValueChanged.Invoke(true);
                                    }
                                    else
                                    {
                                        weaponButtonPrefab.Toggle.isOn = true;
                                    }
                                    isItemSelected = true;
                                }
                            }
                            else
                            {
                                isItemSelected = true;
                            }
                        }
                    }
                    else
                    {
                        ClientMonitor.logger.Error(LogTag.ARSENAL, string.Format("Item '{0}' can't be in {1} arsenal group (group requirement must be value from 1 to arsenalGroup possessionLimit)", weapon.Id, weapon.ArsenalGroup));
                    }
                }
            }

            /// <summary>
            /// Selects every button whose itemId matches, not just the first. An already-on toggle
            /// has its event invoked by hand, for the same reason as in UpdateWeaponsList.
            /// </summary>
            public void SelectItem(BaseItemInfo item)
            {
                for (int i = 0; i < buttonsPrefabsManager.UsedPrefabsCount; i++)
                {
                    WeaponButton button = buttonsPrefabsManager.TakeUsed(i);
                    if (button.itemId == item.Id)
                    {
                        if (button.Toggle.isOn)
                        {
                            button.Toggle.onValueChanged.Invoke(true);
                        }
                        else
                        {
                            button.Toggle.isOn = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Selects the first used button in take order; that order follows AllWeapons and can
            /// land on a locked weapon. An empty list selects nothing.
            /// </summary>
            public PossessionKind SelectFirst()
            {
                if (buttonsPrefabsManager.UsedPrefabsCount != 0)
                {
                    WeaponButton firstButton = buttonsPrefabsManager.TakeUsed(0);
                    if (firstButton.Toggle.isOn)
                    {
                        firstButton.Toggle.onValueChanged.Invoke(true);
                    }
                    else
                    {
                        firstButton.Toggle.isOn = true;
                    }
                }
                return PossessionKind.Normal;
            }

            /// <summary>
            /// Takes GroupsMaxAmount group views and parents them under groupsGrid without keeping
            /// world position. Example: GroupsMaxAmount 3 yields keys 1, 2 and 3. A limit of zero
            /// or less leaves the dictionary empty, and then every weapon is logged as out of
            /// range.
            /// </summary>
            private void FillGroups()
            {
                var weaponListModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel;
                int arsenalGroupsPossessionLimit = weaponListModel.GroupsMaxAmount;
                ArsenalGroupViews = new Dictionary<int, ArsenalGroupView>(arsenalGroupsPossessionLimit);

                for (int i = 1; i <= arsenalGroupsPossessionLimit; i++)
                {
                    ArsenalGroupView group = groupsPrefabsManager.Take();
                    group.transform.SetParent(groupsGrid, false);
                    ArsenalGroupViews.Add(i, group.GetComponent<ArsenalGroupView>());
                }
            }

            /// <summary>
            /// Same layout as the lease pool: child 0 is the template the factory clones, and
            /// children from index 1 onward are registered as free buttons.
            /// </summary>
            private void InitButtonsPrefabsManager()
            {
                Transform prefab = buttonsPrefabsPool.transform.GetChild(0);
                Func<WeaponButton> create = () =>
                {
                    Transform weaponButton = UnityEngine.Object.Instantiate(prefab);
                    return new WeaponButton(weaponButton);
                };

                buttonsPrefabsManager = new PrefabButtonsManager<WeaponButton>(buttonsPrefabsPool, create);

                for (int i = 1; i < buttonsPrefabsPool.childCount; i++)
                {
                    buttonsPrefabsManager.AddItemIntoPool(new WeaponButton(buttonsPrefabsPool.GetChild(i)));
                }
            }

            /// <summary>
            /// Unlike the buttons pool, registration here starts at child 0, so the template child
            /// is both one of the free group views and the object the factory clones.
            /// </summary>
            private void InitGroupsPrefabsManager()
            {
                Transform prefab = groupsPrefabsPool.transform.GetChild(0);
                Func<ArsenalGroupView> create = () =>
                {
                    return UnityEngine.Object.Instantiate(prefab).GetComponent<ArsenalGroupView>();
                };

                groupsPrefabsManager = new PrefabButtonsManager<ArsenalGroupView>(groupsPrefabsPool, create);

                for (int i = 0; i < groupsPrefabsPool.childCount; i++)
                {
                    groupsPrefabsManager.AddItemIntoPool(groupsPrefabsPool.GetChild(i).GetComponent<ArsenalGroupView>());
                }
            }

            /// <summary>
            /// Wraps the child objects of one weapon button prefab, which the constructor locates
            /// by path patterns.
            /// </summary>
            private class WeaponButton : IPrefabButton
            {
                private static Color32 NOT_DAMAGED_LABEL_COLOR = new Color32(192, 198, 198, 255);
                private static Color32 WORN_LABEL_COLOR = new Color32(208, 149, 23, 255);
                private static Color32 BROKEN_LABEL_COLOR = new Color32(208, 80, 23, 255);

                public static Material GrayScaleMaterial { get; protected set; }
                public Toggle Toggle { get; protected set; }
                public Text CostLabel { get; protected set; }
                public Text LevelLabel { get; protected set; }
                public DownloadableIcon Icon { get; protected set; }
                private Image EquippedImgMain { get; set; }
                public Image UpgradeAvailableImg { get; protected set; }
                public Image DecorBg { get; protected set; }
                public Image UnlockedImage { get; protected set; }
                public RawImage IconImage { get; protected set; }
                public GameObject CostObject { get; protected set; }
                public Image RepairImage { get; protected set; }
                public Transform Transform { get; protected set; }
                public ulong itemId { get; set; }

                /// <summary>
                /// The equipped state is simply whether the EquippedImg image is enabled.
                /// </summary>
                public bool IsEquipped
                {
                    get
                    {
                        return EquippedImgMain.enabled;
                    }
                    set
                    {
                        EquippedImgMain.enabled = value;
                    }
                }

                public Text RepairLabel { get; private set; }

                /// <summary>
                /// Loads the grayscale material from Resources once for the type; UpdateWeaponsList
                /// assigns it to the icons of locked weapons.
                /// </summary>
                static WeaponButton()
                {
                    GrayScaleMaterial = UnityEngine.Resources.Load<Material>("Materials/Grayscale");
                }

                /// <summary>
                /// Every lookup path is relative to the button root, except RepairLabel, which is
                /// found under RepairImage.
                /// </summary>
                public WeaponButton(Transform buttonTransform)
                {
                    Transform = buttonTransform;
                    Toggle = Transform.FindChildComponent<Toggle>("toggle*");
                    CostLabel = Transform.FindChildComponent<Text>("toggle*/CostObj*/Text*");
                    LevelLabel = Transform.FindChildComponent<Text>("toggle*/Level*");
                    Icon = Transform.FindChildComponent<DownloadableIcon>("toggle*/WeaponImgFill*/WeaponImg*");
                    EquippedImgMain = Transform.FindChildComponent<Image>("toggle*/EquippedImg*");
                    CostObject = Transform.FindChildObject("toggle*/CostObj*");
                    RepairImage = Transform.FindChildComponent<Image>("toggle*/RepairImage*");
                    RepairLabel = RepairImage.transform.FindChildComponent<Text>("Text*");
                    UpgradeAvailableImg = Transform.FindChildComponent<Image>("UpgradeAvailableImg*");
                    DecorBg = Transform.FindChildComponent<Image>("toggle*/DecorBg*");
                    UnlockedImage = Transform.FindChildComponent<Image>("toggle*/UnlockedImg*");
                    IconImage = Icon.GetComponent<RawImage>();
                }

                /// <summary>
                /// Picks the label colour from the health value: 80 or more is not damaged, 60 to
                /// 79 is worn, and below 60 is broken. Example: 85 uses NOT_DAMAGED_LABEL_COLOR, 70
                /// uses WORN_LABEL_COLOR, and 30 uses BROKEN_LABEL_COLOR.
                /// </summary>
                public void SetRepairLabel(int weaponHealth)
                {
                    RepairLabel.text = weaponHealth.ToString();
                    if (weaponHealth >= 80)
                    {
                        RepairLabel.color = NOT_DAMAGED_LABEL_COLOR;
                    }
                    else if (weaponHealth >= 60)
                    {
                        RepairLabel.color = WORN_LABEL_COLOR;
                    }
                    else
                    {
                        RepairLabel.color = BROKEN_LABEL_COLOR;
                    }
                }

                /// <summary>
                /// Clears every onValueChanged listener, including those added by
                /// UpdateWeaponsList, so a reused button carries no handler for its previous
                /// weapon.
                /// </summary>
                public virtual void OnPrefabHide()
                {
                    Toggle.onValueChanged.RemoveAllListeners();
                }
            }
        }
    }
}
