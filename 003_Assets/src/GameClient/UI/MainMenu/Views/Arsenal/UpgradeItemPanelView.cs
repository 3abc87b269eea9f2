/*
 * Drives the arsenal item detail window, which opens through an animator flag on the main menu
 * application and is filled for one selected item. FillInfo looks the item up in the arsenal
 * model's lease, weapon, clothes or consumable lists to learn whether the user owns it, then hands
 * it to a category-specific fill method. The overload is picked by static type. All the fill paths
 * share one set of widgets (labels, stats grid, recipe, buy, equip and fix buttons, lease cost
 * list, lease option popup and timer), so each path shows or hides every widget it cares about.
 * Nothing is reset between selections. Widgets are bound in Awake, so FillInfo works before Start,
 * but Show and Hide need the animator, which is only fetched in Start. Update keeps the countdown
 * of a selected lease possession current.
 */
namespace GameClient.UI.MainMenu.Views.Arsenal
{
    using System;

    using Common;
    using Common.Debug;



    using GameClient.Network;
    using GameClient.UI.MainMenu.Controllers.Arsenal;
    using GameClient.UI.MainMenu.Models.ArsenalWindow;

    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public sealed class UpgradeItemPanelView : MonoBehaviour, IReferencingObject
    {
        /// <summary>
        /// Minimum number of seconds Update lets pass between two refreshes of the lease countdown
        /// label.
        /// </summary>
        private const float TIMER_UPDATE_FREQUENCY = 1.0f; // seconds

        // default
        private Button equipButton;
        private Text equipButtonLabel;
        private Button closeButton;
        private DigitalStatsView<EquipItemStats> itemStatsView;
        private Animator animator;

        // common objects
        private Text nameLabel;
        private Text levelLabel;
        private DownloadableIcon image;
        private EquipItemUpgradeRecipeView recipeView;

        // consumable objects
        private Text textDescriptionLabel;
        private Text consumableAmountLabel;

        // primary weapon else objects
        private BuyButtonObject buyButtonObject;
        private FixButton fixButton;
        private RepairInfoObject repairInfoObject;

        // lease related
        private string buyLocalizedText;
        private string extendLocalizedText;
        private string equipLocalizedText;
        private string unequipLocalizedText;

        /// <summary>
        /// The countdown label and icon for a leased item. FillInfo(EquipItemInfo) turns them on
        /// only when the resolved item is a lease possession.
        /// </summary>
        private LeaseDurationObject leaseTimer;
        private LeaseItemCostManager leaseItemCostManager;
        /// <summary>
        /// The popup listing lease durations and prices. The buy button of a leased-but-not-owned
        /// weapon opens it, and every FillInfo call first hides it again.
        /// </summary>
        private SelectLeaseOptionObject selectLeaseOptionWindow;
        /// <summary>
        /// Set by FillInfo(EquipItemInfo) when the shown item is a leased weapon the user holds,
        /// and cleared otherwise. Update reads it to decide whether the countdown should tick.
        /// </summary>
        private LeaseEquipItemPossession selectedLeaseItemPossession;
        /// <summary>
        /// Seconds gathered since the last countdown refresh. It is not reset when another item is
        /// selected.
        /// </summary>
        private float timeFromLastTimerUpdate = 0.0f;

        public void InitReferences()
        {

        }

        /// <summary>
        /// The close button hides this window and also clears the toggle selection in the arsenal
        /// list, so no item stays highlighted after closing.
        /// </summary>
        private void BindInteractiveComponents()
        {
            closeButton.onClick.AddListener(() =>
                {
                    this.Hide();
                    MainMenuApplication.Instance.View.ArsenalView.UnselectToggles();
                });
        }

        /// <summary>
        /// BindGameObjects must run before BindInteractiveComponents, because the latter adds a
        /// listener to closeButton, which is only assigned during binding.
        /// </summary>
        private void Awake()
        {
            this.BindGameObjects();
            this.GetLocalizedTexts();
            this.BindInteractiveComponents();
        }

        /// <summary>
        /// Caches the button captions once per instance. Later fill calls reuse these strings
        /// instead of asking the localization manager each time.
        /// </summary>
        private void GetLocalizedTexts()
        {
            this.buyLocalizedText = LocalizationManager.instance.GetLocalizedValue("Buy");
            this.extendLocalizedText = LocalizationManager.instance.GetLocalizedValue("Extend");
            this.equipLocalizedText = LocalizationManager.instance.GetLocalizedValue("Equip");
            this.unequipLocalizedText = LocalizationManager.instance.GetLocalizedValue("Unequip");
        }

        /// <summary>
        /// Bind all game objects in Awake, because FillInfo can be called before Start.
        /// </summary>
        private void BindGameObjects()
        {
            this.nameLabel = this.transform.FindChildComponent<Text>("Window*/ItemDescriptionPanel*/ItemName*");
            this.levelLabel = this.transform.FindChildComponent<Text>("Window*/ItemDescriptionPanel*/Level*");
            this.image = this.transform.FindChildComponent<DownloadableIcon>("Window*/ItemDescriptionPanel*/ItemImageFillZone*/Image*");
            this.closeButton = this.transform.FindChildComponent<Button>("Window*/CloseButton*");
            this.equipButton = this.transform.FindChildComponent<Button>("Window*/ItemDescriptionPanel*/EquipButton*");
            this.equipButtonLabel = this.equipButton.transform.FindChildComponent<Text>("Text*");
            this.textDescriptionLabel = this.transform.FindChildComponent<Text>("Window*/ItemDescriptionPanel*/TextDescription*");
            this.consumableAmountLabel = this.transform.FindChildComponent<Text>("Window*/ItemDescriptionPanel*/ConsumableAmountText*");
            this.recipeView = this.transform.FindChildComponent<EquipItemUpgradeRecipeView>("Window*/RecipePanel*");
            // The stats grid, buy button, fix button and repair badge are wrapped in helper
            // objects. Those objects hold their own child references and toggle them.
            this.itemStatsView = new DigitalStatsView<EquipItemStats>(this.transform.FindChild("Window*/StatsPanel*/StatsGrid*"));
            this.buyButtonObject = new BuyButtonObject(this.transform.FindChild("Window*/BuyButton*"));
            this.fixButton = new FixButton(this.transform.FindChild("Window*/ItemDescriptionPanel*/FixButton*"));
            this.repairInfoObject = new RepairInfoObject(this.transform.FindChild("Window*/ItemDescriptionPanel*/RepairImage*"));

            // The time-left text and image are switched together through
            // LeaseDurationObject.Enabled.
            this.leaseTimer = new LeaseDurationObject(
                this.transform.FindChildComponent<Text>("Window*/TimeLeftText*"),
                this.transform.FindChildComponent<Image>("Window*/TimeLeftImage*")
            );
            this.leaseItemCostManager = new LeaseItemCostManager(this.transform.FindChild("Window*/LeaseItemCostObj*"));
            this.selectLeaseOptionWindow = new SelectLeaseOptionObject(this.transform.FindChild("Window*/SelectLeaseCostObj*"));
        }

        /// <summary>
        /// The animator lives on the main menu application object, not on this panel. Show, Hide
        /// and PlayShowWindowAnim all read it, so they need Start to have run first.
        /// </summary>
        private void Start()
        {
            this.animator = MainMenuApplication.Instance.GetComponent<Animator>();
        }

        /// <summary>
        /// Plays the open animation before filling. The EquipItemInfo overload is used here, so
        /// ownership is resolved from the arsenal model rather than taken from the caller.
        /// </summary>
        public void Show(EquipItemInfo item)
        {
            this.PlayShowWindowAnim();
            this.FillInfo(item);
        }

        /// <summary>
        /// Only clears the flag when it is set, so calling Hide on a window that is already closed
        /// leaves the animator untouched.
        /// </summary>
        public void Hide()
        {
            if (this.animator.GetBool("ArsenalInfoWindow"))
            {
                this.animator.SetBool("ArsenalInfoWindow", false);
            }
        }
        
        /// <summary>
        /// Fill info for items possessed by user
        /// </summary>
        /// <param name="item"></param>
        public void FillInfo(EquipItemPossession item)
        {
            this.image.DownloadIcon(item);
            this.selectLeaseOptionWindow.Hide();

            switch (item.ItemCategory)
            {
                case ItemCategory.PrimaryWeapon:
                    this.FillPrimaryWeaponInfo(item);
                    break;
                case ItemCategory.Armor:
                    this.FillArmorInfo(item);
                    break;
                case ItemCategory.Consumables:
                    this.FillConsumableInfo(item);
                    break;
            }
        }
        
        /// <summary>
        /// Fill item info
        /// </summary>
        /// <param name="item"></param>
        public void FillInfo(EquipItemInfo item)
        {
            this.image.DownloadIcon(item);
            this.selectLeaseOptionWindow.Hide();

            // Each category has its own list model. An Id found in one list says nothing about the
            // others.
            var arsenalModel = MainMenuApplication.Instance.Model.ArsenalPanelModel;
            EquipItemInfo itemPossession = null;
            switch (item.ItemCategory)
            {
                case ItemCategory.PrimaryWeapon:
                    itemPossession = arsenalModel.LeaseItemsListModel.FindItemInPossessed(item.Id);

                    if (itemPossession != null)
                    {
                        this.FillPrimaryWeaponInfo(itemPossession as LeaseEquipItemPossession);
                    }
                    else 
                    {
                        if (item is LeaseEquipItemInfo)
                        {
                            this.FillPrimaryWeaponInfo(item as LeaseEquipItemInfo);
                        }
                        else 
                        {
                            itemPossession = arsenalModel.WeaponsListModel.FindItemInPossessed(item.Id);

                            if (itemPossession != null)
                            {
                                this.FillPrimaryWeaponInfo(itemPossession as EquipItemPossession);
                            }
                            else
                            {
                                this.FillPrimaryWeaponInfo(item);
                            }
                        }
                    }
                    break;
                case ItemCategory.Armor:
                    itemPossession = arsenalModel.ClothesPanelModel.FindItemInPossessed(item.Id);

                    if (itemPossession != null)
                    {
                        this.FillArmorInfo(itemPossession as EquipItemPossession);
                    }
                    else
                    {
                        this.FillArmorInfo(item);
                    }
                    break;
                case ItemCategory.Consumables:
                    itemPossession = arsenalModel.ConsumablesModel.FindItemInPossessed(item.Id);

                    if (itemPossession != null)
                    {
                        this.FillConsumableInfo(itemPossession as EquipItemPossession);
                    }
                    else
                    {
                        this.FillConsumableInfo(item);
                    }
                    break;
                default:
                    throw new NotImplementedException("Fill info doesn't implemented for this item category: " + item.ItemCategory.ToString());
            }

            // Runs after the fill. Only a leased weapon that is held keeps the timer visible and
            // hands its possession to Update. Every other result clears the selection, so Update
            // stops refreshing.
            if (itemPossession != null && itemPossession is LeaseEquipItemPossession)
            {
                this.selectedLeaseItemPossession = itemPossession as LeaseEquipItemPossession;
                this.leaseTimer.Enabled = true;
            }
            else
            {
                this.leaseTimer.Enabled = false;
                this.selectedLeaseItemPossession = null;
            }
        }

        /// <summary>
        /// Before raising its own flag, closes the extractable items panel if it is open and always
        /// hides the locked group panel. It then puts a one-shot handler on the controller's
        /// callback slot; that handler hides this window and clears itself, so a later click does
        /// nothing to this panel.
        /// </summary>
        private void PlayShowWindowAnim()
        {
            if (this.animator.GetBool("ExtractableItemsPanel"))
            {
                MainMenuApplication.Instance.View.ExtractableItemsPanelView.Hide();
            }

            MainMenuApplication.Instance.View.ArsenalView.LockedGroupPanelView.Hide();
            animator.SetBool("ArsenalInfoWindow", true);
            MainMenuApplication.Instance.Controller.OnMalevichButtonClickCallback = () => 
            {
                this.Hide();
                MainMenuApplication.Instance.Controller.OnMalevichButtonClickCallback = null;
            };
        }

        /// <summary>
        /// Show primary weapon item, which user not possess. 
        /// Shows  button "Buy"
        /// </summary>
        /// <param name="item"></param>
        private void FillPrimaryWeaponInfo(EquipItemInfo item)
        {
            this.HideConsumablesObjects();

            this.PrepareToShowNotPossessedItem(item);

            if (!item.Stats.ContainsKey(1))
            {
                ClientMonitor.logger.Error(LogTag.DEBUG_MENU_ARSENAL, "Item " + item.Id + " doesn't contains stats for level 1");
            }
            else
            {
                this.itemStatsView.ShowStats(item.Stats[1], item.Slot);
            }

            // The lambda captures item, so the controller receives exactly the weapon that was
            // shown, even if the panel is filled again before the click.
            UnityAction buyCallback = () =>
                    MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.OnWeaponBuyClick(item);

            this.buyButtonObject.Init(item.CraftRecipe.SoftCurrency, CurrencyKind.SoftCurrency, buyCallback, this.buyLocalizedText);
        }

        /// <summary>
        /// Fill info for primary weapons, possessed by user.
        /// </summary>
        /// <param name="item"></param>
        private void FillPrimaryWeaponInfo(EquipItemPossession item)
        {
            this.leaseItemCostManager.Disable();
            this.HideConsumablesObjects();

            this.levelLabel.text = item.Level.ToRomanString();
            this.buyButtonObject.Disable();
            this.nameLabel.text = LocalizationManager.instance.GetLocalizedValue(item.Name);
            this.itemStatsView.ShowStats(item.CurrentStats, item.Slot);
            this.repairInfoObject.Init(item);
            this.fixButton.Init(item);

            if (!item.IsMaxLevel)
            {
                this.recipeView.ShowRecipe(item, null, () =>
                    MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.OnWeaponUpgraded(item));
                this.itemStatsView.ShowStatsDelta(item.CurrentStats, item.NextLevelStats);
            }
            else
            {
                this.recipeView.DisableRecipe(false);
                this.itemStatsView.HideStatsDelta();
            }

            // Equality against the equipped weapon decides whether the equip button is offered.
            // The weapon already in use gets no button.
            bool isWeaponEquipped = item.Equals(
                MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel.EquippedWeapon);

            if (isWeaponEquipped)
            {
                this.equipButton.gameObject.SetActive(false);
            }
            else
            {
                this.InitEquipButton(() =>
                    MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.OnEquipButtonClick(item), this.equipLocalizedText);
            }
        }

        /// <summary>
        /// Show not possessed primary weapon on lease. 
        /// Shows button "Buy"
        /// </summary>
        /// <param name="item"></param>
        private void FillPrimaryWeaponInfo(LeaseEquipItemInfo item)
        {
            this.HideConsumablesObjects();

            this.PrepareToShowNotPossessedItem(item);
            this.selectLeaseOptionWindow.Init(item);

            this.buyButtonObject.Init(
                item.LeaseRecipes[0].CurrencyAmount,
                CurrencyKind.HardCurrency,
                this.selectLeaseOptionWindow.Show,
                this.buyLocalizedText);

            if (!item.Stats.ContainsKey(1))
            {
                ClientMonitor.logger.Error(LogTag.DEBUG_MENU_ARSENAL, "Item " + item.Id + " doesn't contains stats for level 1");
            }
            else
            {
                this.itemStatsView.ShowStats(item.Stats[1], item.Slot);
            }
        }

        /// <summary>
        /// Fill info for primary lease weapon, possessed by user.
        /// </summary>
        /// <param name="item"></param>
        private void FillPrimaryWeaponInfo(LeaseEquipItemPossession item)
        {
            this.leaseItemCostManager.Disable();
            this.HideConsumablesObjects();

            this.selectLeaseOptionWindow.Init(item);

            this.levelLabel.text = "";
            this.buyButtonObject.Disable();
            this.nameLabel.text = LocalizationManager.instance.GetLocalizedValue(item.Name);

            if (!item.Stats.ContainsKey(1))
            {
                ClientMonitor.logger.Error(LogTag.DEBUG_MENU_ARSENAL, "Item " + item + " hasn't stats for level 1");
            }
            else
            {
                this.itemStatsView.ShowStats(item.Stats[1], item.Slot);
            }

            this.repairInfoObject.Disable();
            this.fixButton.Disable();
            this.recipeView.DisableRecipe(false);

            // Compared by Id rather than Equals. EquippedWeapon must be non-null here, because its
            // Id is read directly.
            bool isWeaponEquipped = item.Id == MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel.EquippedWeapon.Id;

            if (isWeaponEquipped)
            {
                this.equipButton.gameObject.SetActive(false);
            }
            else
            {
                // The popup is hidden before equipping, so an open duration list does not stay on
                // screen over the equipped state.
                this.InitEquipButton(() =>
                {
                    this.selectLeaseOptionWindow.Hide();
                    MainMenuApplication.Instance.Controller.ArsenalController.LeaseItemsController.OnEquipButtonClick(item);
                }, this.equipLocalizedText);
            }
        }

        /// <summary>
        /// Show armor item, which user not possess. 
        /// Shows button "Buy"
        /// </summary>
        /// <param name="item"></param>
        private void FillArmorInfo(EquipItemInfo item)
        {
            var userModel = MainMenuApplication.Instance.Model.UserInfoModel;
            bool isPlayerHasRequiredLevel = item.LevelRequirement <= userModel.UserLevel;

            this.HideConsumablesObjects();

            this.PrepareToShowNotPossessedItem(item);
            this.itemStatsView.ShowStats(item.Stats[1], item.Slot); //armor has stats only on 1st level

            if (isPlayerHasRequiredLevel)
            {
                UnityAction buyCallback = () =>
                        MainMenuApplication.Instance.Controller.ArsenalController.ClothesWindowController.OnClothesBuyClick(item);

                this.buyButtonObject.Init(item.CraftRecipe.SoftCurrency, CurrencyKind.SoftCurrency, buyCallback, this.buyLocalizedText);
            }
            else
            {
                this.buyButtonObject.Disable();
            }
        }

        /// <summary>
        /// Fill info for armor possessed by user.
        /// </summary>
        /// <param name="item"></param>
        private void FillArmorInfo(EquipItemPossession item)
        {
            this.leaseItemCostManager.Disable();
            this.HideConsumablesObjects();
            
            this.repairInfoObject.Disable();
            this.fixButton.Disable();

            this.levelLabel.text = "";
            this.buyButtonObject.Disable();
            this.nameLabel.text = LocalizationManager.instance.GetLocalizedValue(item.Name);
            this.itemStatsView.ShowStats(item.CurrentStats, item.Slot);
            this.recipeView.DisableRecipe(item.Slot == EquipmentSlot.Helmet);
            this.itemStatsView.HideStatsDelta();

            // EquippedItems is indexed by the item's slot, so only the piece worn in that same
            // slot counts as equipped.
            bool itemIsEquipped = item.Equals(MainMenuApplication.Instance.Model.ArsenalPanelModel.ClothesPanelModel.EquippedItems[item.Slot]);
            if (itemIsEquipped)
            {
                this.equipButton.gameObject.SetActive(false);
            }
            else
            {
                this.InitEquipButton(() =>
                            MainMenuApplication.Instance.Controller.ArsenalController.ClothesWindowController.OnEquipButtonClick(item), this.equipLocalizedText);
            }
        }

        /// <summary>
        /// Show extractable item window.
        /// Sets buy callback to consumables controller.
        /// </summary>
        /// <param name="item"></param>
        private void FillConsumableInfo(EquipItemInfo item)
        {
            if (item.ItemCategory != ItemCategory.Consumables)
            {
                throw new ArgumentException("Item category must be 'Consumables'");
            }

            // This also hides the equip button. Only the possessed overload may turn it back on
            // afterwards.
            this.PrepareToShowNotPossessedItem(item); 
            this.buyButtonObject.Disable();
            this.itemStatsView.HideGrid();

            this.recipeView.ShowRecipe(
                                new EquipItemPossession(item, 0, 0, 0),
                                null,
                                () => MainMenuApplication.Instance.Controller.ArsenalController.ConsumableItemsController.OnItemBought(item));

            if (!this.textDescriptionLabel.gameObject.activeSelf)
            {
                this.textDescriptionLabel.gameObject.SetActive(true);
            }

            this.textDescriptionLabel.text = LocalizationManager.instance.GetLocalizedValue(item.Name + "_description");
            this.consumableAmountLabel.text = String.Format(LocalizationManager.instance.GetLocalizedValue("YouHaveX"), 0);
        }

        /// <summary>
        /// Show possessed extractable item.
        /// Sets buy callback to consumables controller.
        /// </summary>
        /// <param name="item"></param>
        private void FillConsumableInfo(EquipItemPossession item)
        {
            this.FillConsumableInfo((EquipItemInfo)item);
            this.consumableAmountLabel.text = String.Format(LocalizationManager.instance.GetLocalizedValue("YouHaveX"), item.Amount);

            bool consumableUseStateActive = LobbyNet.instance.CurrentProfile.IsEquipped(item);
            ConsumableItemsController consumablesController = MainMenuApplication.Instance.Controller.ArsenalController.ConsumableItemsController;

            // Three states. Equipped with stock shows Unequip. Stock but not equipped shows Equip.
            // No stock hides the button, even when the profile still marks the item as equipped;
            // for example, equipped with Amount 0 shows no button.
            if (consumableUseStateActive && item.Amount > 0)
            {
                this.InitEquipButton(() => consumablesController.OnUnequipClick(item), this.unequipLocalizedText);
            }
            else if (item.Amount > 0)
            {
                this.InitEquipButton(() => consumablesController.OnEquipClick(item), this.equipLocalizedText);
            }
            else
            {
                this.equipButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Resets the shared widgets to the state for an item that is not owned. The lease cost
        /// list is shown only for a lease offer. A lease possession, which these fill methods also
        /// pass where a LeaseEquipItemInfo is expected, is excluded explicitly so held leases never
        /// show the price list. Repair, fix, level, recipe, stat change and equip button are all
        /// cleared.
        /// </summary>
        private void PrepareToShowNotPossessedItem(BaseItemInfo item)
        {
            if (item is LeaseEquipItemInfo && !(item is LeaseEquipItemPossession))
            {
                this.leaseItemCostManager.Init(item as LeaseEquipItemInfo);
            }
            else
            {
                this.leaseItemCostManager.Disable();
            }

            this.repairInfoObject.Disable();
            this.fixButton.Disable();
            this.levelLabel.text = "";
            this.recipeView.DisableRecipe(false);

            if (this.equipButton.gameObject.activeSelf)
            {
                this.equipButton.gameObject.SetActive(false);
            }

            this.itemStatsView.HideStatsDelta();
            this.nameLabel.text = LocalizationManager.instance.GetLocalizedValue(item.Name);
        }

        /// <summary>
        /// Called by the weapon and armor paths, because the consumable description and amount
        /// labels would otherwise keep the text of a consumable shown earlier.
        /// </summary>
        private void HideConsumablesObjects()
        {
            this.consumableAmountLabel.text = "";

            if (this.textDescriptionLabel.gameObject.activeSelf)
            {
                this.textDescriptionLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A null or empty label keeps whatever caption the button already shows. Old listeners are
        /// removed first, so each click runs only the callback from the latest fill, never one for
        /// an item shown earlier.
        /// </summary>
        private void InitEquipButton(Action callback, string labelText)
        {
            if (!String.IsNullOrEmpty(labelText))
            {
                this.equipButtonLabel.text = labelText;
            }

            if (!equipButton.gameObject.activeSelf)
            {
                equipButton.gameObject.SetActive(true);
            }

            this.equipButton.onClick.RemoveAllListeners();
            this.equipButton.onClick.AddListener(() => callback());
        }

        #region LeaseItem

        /// <summary>
        /// Works only while a held lease with time left is selected. Frame deltas are added up, and
        /// once the sum passes one second the label is refreshed and the sum drops to zero,
        /// discarding the overshoot. With 0.4 s frames, the sums are 0.4, 0.8, then 1.2, which
        /// triggers a refresh and a reset. Once TimeLeft reaches zero, refreshing stops and the
        /// label keeps its last value.
        /// </summary>
        private void Update()
        {
            if (this.selectedLeaseItemPossession != null && this.selectedLeaseItemPossession.TimeLeft > TimeSpan.Zero)
            {
                this.timeFromLastTimerUpdate += Time.deltaTime;
                if (this.timeFromLastTimerUpdate > TIMER_UPDATE_FREQUENCY)
                {
                    this.timeFromLastTimerUpdate = 0.0f;
                    this.leaseTimer.SetTimer(this.selectedLeaseItemPossession.TimeLeft);
                }
            }
        }

        /// <summary>
        /// Selects which currency icon BuyButtonObject shows next to the price.
        /// </summary>
        private enum CurrencyKind
        {
            HardCurrency,
            SoftCurrency
        }

        #endregion

        /// <summary>
        /// Fix button for damaged items. On click opens the bank if silver is short, otherwise requests repair.
        /// </summary>
        private sealed class FixButton
        {
            private Button button;
            private Text priceLabel;

            /// <summary>
            /// Takes the fix button's transform. The price text is a child of the button.
            /// </summary>
            public FixButton(Transform t)
            {
                this.button = t.GetComponent<Button>();
                this.priceLabel = t.FindChildComponent<Text>("Price*");
            }

            /// <summary>
            /// Full health (100) hides the button and ends there. Otherwise the button is shown
            /// with the total repair price. The price is fixed at Init time, but the silver balance
            /// is read at click time. A user who is short is sent to the silver page of the bank;
            /// otherwise repair is requested for this possession.
            /// </summary>
            public void Init(EquipItemPossession pos)
            {
                var health = pos.Health;
                //if item not damaged - hide button else show
                if (health == 100)
                {
                    if (this.button.gameObject.activeSelf)
                    {
                        this.button.gameObject.SetActive(false);
                    }

                    return;
                }

                if (!this.button.gameObject.activeSelf)
                {
                    this.button.gameObject.SetActive(true);
                }

                var totalRepairCost = this.GetRepairCost(pos);
                this.priceLabel.text = totalRepairCost.ToString();

                // Clearing listeners keeps one repair handler per button. Without it, refilling
                // the panel for several items would queue repairs for every item shown before.
                this.button.onClick.RemoveAllListeners();
                this.button.onClick.AddListener( () =>
                    {
                        var userSilver = MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency;
                        if (totalRepairCost > userSilver)
                        {
                            MainMenuApplication.Instance.View.BankView
                                .Open(BankView.ProductCategory.Silver);
                            return;
                        }
                        MainMenuApplication.Instance.Controller
                            .ArsenalController.UpgradePanelController
                            .OnRequestRepair(pos);
                    });
            }

            public void Disable()
            {
                if (this.button.gameObject.activeSelf)
                {
                    this.button.gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// Price scales linearly with missing health. For example, RepairCost 3 at Health 70
            /// gives 30 missing points and a total of 90.
            /// </summary>
            private int GetRepairCost(EquipItemPossession pos)
            {
                int stepCost = pos.RepairCost;
                int stepCount = 100 - pos.Health;

                return stepCost * stepCount;
            }
        }

        /// <summary>
        /// Object which shows repair info of the item.
        /// </summary>
        private sealed class RepairInfoObject
        {
            private GameObject gameObject;
            private Text healthLabel;
            private Text damageReduceLabel;

            /// <summary>
            /// Unity rich-text colors for the three health bands that Init picks from.
            /// </summary>
            private static string NOT_DAMAGED_LABEL_COLOR = "#C0C6C6FF";
            private static string WORN_LABEL_COLOR = "#D09517FF";
            private static string BROKEN_LABEL_COLOR = "#D05017FF";

            public RepairInfoObject(Transform t)
            {
                this.gameObject = t.gameObject;
                this.healthLabel = t.FindChildComponent<Text>("Text*");
                this.damageReduceLabel = t.FindChildComponent<Text>("DamageReduce*");
            }

            /// <summary>
            /// Always shows the badge. Health of 80 or more uses the first color with no damage
            /// reduction. 60 to 79 uses the worn color and EquipItemInfo.WornDamageReduce. Below 60
            /// uses the broken color and BrokenDamageReduce. For example, Health 65 falls in the
            /// worn band.
            /// </summary>
            public void Init(EquipItemPossession pos)
            {
                if (!this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(true);
                }

                var pickedHealth = pos.Health;
                string healthColor;
                int damageReduce = 0;

                if (pickedHealth >= 80)
                {
                    healthColor = NOT_DAMAGED_LABEL_COLOR;
                }
                else if (pickedHealth >= 60)
                {
                    healthColor = WORN_LABEL_COLOR;
                    damageReduce = EquipItemInfo.WornDamageReduce;
                }
                else // repair critical
                {
                    healthColor = BROKEN_LABEL_COLOR;
                    damageReduce = EquipItemInfo.BrokenDamageReduce;
                }

                // Renders as the colored current health over a fixed 100, using rich-text color
                // tags.
                this.healthLabel.text = string.Format("<color={2}>{0}</color>/{1}", pickedHealth.ToString(), 100.ToString(), healthColor);
                // The damage line is shown only when a reduction applies. When the reduction is
                // zero, its text keeps the last value but is hidden.
                this.damageReduceLabel.enabled = damageReduce != 0;

                if (damageReduce != 0)
                {
                    this.damageReduceLabel.text = string.Format("<color={2}>{0} {1}%</color>", LocalizationManager.instance.GetLocalizedValue("DamageReduction"), damageReduce.ToString(), healthColor);
                }
            }

            public void Disable()
            {
                if (this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Buy button object, which can shows different currency.
        /// </summary>
        private sealed class BuyButtonObject
        {
            private Button button;
            private Text buttonLabel;
            private Image hardCurrencyImage;
            private Image softCurrencyImage;
            private Text currencyAmountLabel;

            public BuyButtonObject(Transform objTransform)
            {
                this.button = objTransform.GetComponent<Button>();
                this.buttonLabel = objTransform.FindChildComponent<Text>("Text*");
                this.currencyAmountLabel = objTransform.FindChildComponent<Text>("CostText*");
                this.hardCurrencyImage = objTransform.FindChildComponent<Image>("CostText*/HardCurrencyImage*");
                this.softCurrencyImage = objTransform.FindChildComponent<Image>("CostText*/SoftCurrencyImage*");
            }

            /// <summary>
            /// First enables every part, then switches the two currency icons so exactly one shows.
            /// A null onClick leaves the button with no listener after the clear. The cost is shown
            /// as a plain integer.
            /// </summary>
            public void Init(int cost, CurrencyKind currency, UnityAction onClick, string buttonLabelText)
            {
                this.currencyAmountLabel.enabled =
                        this.hardCurrencyImage.enabled =
                        this.softCurrencyImage.enabled =
                        this.button.targetGraphic.enabled = this.buttonLabel.enabled = true;

                this.buttonLabel.text = buttonLabelText;

                this.button.onClick.RemoveAllListeners();

                if (onClick != null)
                {
                    this.button.onClick.AddListener(onClick);
                }

                this.hardCurrencyImage.enabled = currency == CurrencyKind.HardCurrency;
                this.softCurrencyImage.enabled = currency == CurrencyKind.SoftCurrency;

                this.currencyAmountLabel.text = cost.ToString();
            }

            /// <summary>
            /// Hides the price, both icons, the button graphic and the caption. Listeners added by
            /// Init are not removed here.
            /// </summary>
            public void Disable()
            {
                this.currencyAmountLabel.enabled =
                        this.hardCurrencyImage.enabled =
                        this.softCurrencyImage.enabled =
                        this.button.targetGraphic.enabled =
                        this.buttonLabel.enabled = false;
            }
        }

        /// <summary>
        /// Wraps the lease countdown text and icon. Enabled reads only the label's state, but
        /// setting it switches both parts together.
        /// </summary>
        private sealed class LeaseDurationObject
        {
            private Image image;
            private Text label;

            public LeaseDurationObject(Text label, Image timerImage)
            {
                this.label = label;
                this.image = timerImage;
            }

            public void SetTimer(TimeSpan time)
            {
                // Formatting is delegated to the main view's shared TimeSpan formatter, which the
                // cost rows also use.
                this.label.text = MainMenuApplication.Instance.View.TimeSpanToString(time);
            }

            public bool Enabled
            {
                get { return label.enabled; }
                set { this.label.enabled = this.image.enabled = value; }
            }
        }

        /// <summary>
        /// Lists one duration/price row per lease recipe for items that are offered but not held.
        /// Rows come from a PrefabButtonsManager seeded with every child already under PrefabsPool.
        /// </summary>
        private sealed class LeaseItemCostManager
        {
            private Transform transform;
            private Transform prefabsPool;
            protected PrefabButtonsManager<CostInfoObject> prefabsManager;
            private Text costHeaderLabel;

            public LeaseItemCostManager(Transform t)
            {
                transform = t;
                prefabsPool = t.FindChild("PrefabsPool*");
                costHeaderLabel = t.FindChildComponent<Text>("CostStatic*");

                // The first pooled child serves as the template. The factory instantiates copies
                // of it as new rows, so the pool object must have at least one child when this is
                // constructed.
                Transform prefab = prefabsPool.GetChild(0);
                Func<CostInfoObject> func = () => new CostInfoObject(GameObject.Instantiate(prefab));
                prefabsManager = new PrefabButtonsManager<CostInfoObject>(prefabsPool, func);
                for (int i = 0; i < prefabsPool.childCount; i++)
                {
                    prefabsManager.AddItemIntoPool(new CostInfoObject((prefabsPool.GetChild(i))));
                }
            }

            /// <summary>
            /// Hides every row, then takes one per recipe in array order and reparents it under
            /// this manager's own transform. A recipe array of length 3 therefore yields three
            /// visible rows.
            /// </summary>
            public void Init(LeaseEquipItemInfo item)
            {
                this.costHeaderLabel.enabled = true;

                prefabsManager.HideAll();
                for (int i = 0; i < item.LeaseRecipes.Length; ++i)
                {
                    var view = prefabsManager.Take();
                    view.Init(item.LeaseRecipes[i], this.transform);
                }
            }

            public void Disable()
            {
                this.costHeaderLabel.enabled = false;
                prefabsManager.HideAll();
            }
        }

        /// <summary>
        /// Popup for choosing a lease duration. Both the root button (the area around the content)
        /// and the close button inside Bg hide it. Its rows are CostOptionButtons placed in the Bg
        /// grid, and a click buys the chosen recipe.
        /// </summary>
        private sealed class SelectLeaseOptionObject
        {
            private Transform transform;
            private Transform gridTransform;
            private PrefabButtonsManager<CostOptionButton> prefabsManager;
            private Transform prefabsPool;

            public SelectLeaseOptionObject(Transform t)
            {
                this.transform = t;
                this.gridTransform = t.FindChild("Bg*");
                this.prefabsPool = t.FindChild("PrefabsPool*");

                // A single delegate bound to this instance's Hide is shared by both close
                // listeners.
                Action closeCallback = this.Hide;

                t.GetComponent<Button>().onClick.AddListener(() => closeCallback());
                t.FindChildComponent<Button>("Bg*/CloseButton*").onClick.AddListener(() => closeCallback());
                
                Transform prefab = prefabsPool.GetChild(0);
                Func<CostOptionButton> func = () => new CostOptionButton(GameObject.Instantiate(prefab));
                this.prefabsManager = new PrefabButtonsManager<CostOptionButton>(prefabsPool, func);
                for (int i = 0; i < prefabsPool.childCount; i++)
                {
                    prefabsManager.AddItemIntoPool(new CostOptionButton((prefabsPool.GetChild(i))));
                }
            }

            /// <summary>
            /// Rebuilds the option rows for the given lease item but leaves the popup's visibility
            /// as it is. Show has to be called separately.
            /// </summary>
            public void Init(LeaseEquipItemInfo item)
            {
                prefabsManager.HideAll();
                for (int i = 0; i < item.LeaseRecipes.Length; ++i)
                {
                    var view = prefabsManager.Take();
                    view.Init(item.LeaseRecipes[i], this.gridTransform);
                }
            }

            public void Show()
            {
                if (!this.transform.gameObject.activeSelf)
                {
                    this.transform.gameObject.SetActive(true);
                }
            }

            public void Hide()
            {
                if (transform.gameObject.activeSelf)
                {
                    this.transform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Pooled row that shows one lease recipe as a duration followed by " -" and then its
        /// currency amount.
        /// </summary>
        private class CostInfoObject : IPrefabButton
        {
            private Transform transform;
            private Text durationLabel;
            private Text costLabel;

            public CostInfoObject(Transform t)
            {
                transform = t;
                this.durationLabel = t.FindChildComponent<Text>("Duration*");
                this.costLabel = t.FindChildComponent<Text>("Cost*");
            }

            Transform IPrefabButton.Transform
            {
                get { return transform; }
            }

            /// <summary>
            /// Passing false to SetParent keeps the row's local position, rotation and scale, so it
            /// lays out inside the new parent rather than keeping its world placement.
            /// </summary>
            public virtual void Init(LeaseRecipe recipe, Transform gridTransform)
            {
                this.transform.SetParent(gridTransform, false);
                this.durationLabel.text = MainMenuApplication.Instance.View.TimeSpanToString(recipe.Duration) + " -";
                this.costLabel.text = recipe.CurrencyAmount.ToString();
            }

            /// <summary>
            /// Does nothing here. CostOptionButton overrides it to drop click listeners.
            /// </summary>
            public virtual void OnPrefabHide()
            {
            }
        }

        private sealed class CostOptionButton : CostInfoObject
        {
            private Button button;

            public CostOptionButton(Transform t) : base(t)
            {
                this.button = t.GetComponent<Button>();
            }

            /// <summary>
            /// Clears listeners before adding, so a pooled button reused for another recipe only
            /// buys the recipe it shows now. The lambda captures recipe and looks up the lease
            /// controller at click time.
            /// </summary>
            public override void Init(LeaseRecipe recipe, Transform gridTransform)
            {
                base.Init(recipe, gridTransform);

                this.button.onClick.RemoveAllListeners();
                this.button.onClick.AddListener(() =>
                    {
                        LeaseItemsController contoller = MainMenuApplication.Instance.Controller.ArsenalController.LeaseItemsController;
                        contoller.OnBuyButtonClick(recipe);
                    });
            }

            /// <summary>
            /// Removing listeners on hide stops a pooled button from keeping the buy action of a
            /// recipe it no longer shows.
            /// </summary>
            public override void OnPrefabHide()
            {
                base.OnPrefabHide();
                this.button.onClick.RemoveAllListeners();
            }
        }
    }
}
