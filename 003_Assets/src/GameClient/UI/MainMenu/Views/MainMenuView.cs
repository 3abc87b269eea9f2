/*
 * Root main-menu view: on Awake it finds each child panel view under its transform, wires the back
 * button and caches short localized time-unit suffixes. InitReferences, called later, passes the
 * call on to the child views and fetches the controller from MainMenuApplication. Awake must run
 * before InitReferences, because InitReferences calls through the properties that BindGameObjects
 * fills. DisableAllPanels resets the Animator's parameters, and TimeSpanToString formats durations
 * with the cached suffixes.
 */
using UnityEngine;
using GameClient.Network;
using GameClient.UI.MainMenu.Views.ExtractableItems;
using GameClient.UI.MainMenu.Views.Arsenal;

namespace GameClient.UI.MainMenu.Views
{
    public class MainMenuView : MonoBehaviour, IReferencingObject
    {
        private MainMenuController controller;
        // Animators

        private Animator animator;

        // Messages localization

        private string secondsLocalizedText;
        private string minutesLocalizedText;
        private string hoursLocalizedText;
        private string daysLocalizedText;

        private string leaseTimeIsOverLocalizedText;

        // Child views

        public ArsenalWindowView ArsenalView { get; protected set; }

        public LockWindowView LockView { get; protected set; }

        public TopPanelView TopPanelView { get; protected set; }

        public MessagesPanelView MessagesPanelView { get; protected set; }

        public RewardPanelView RewardPanelView { get; protected set; }

        public BankView BankView { get; protected set; }

        public PlayerModel3DView PlayerModel3DView { get; protected set; }

        public ToBattleButtonView ToBattleButtonView { get; protected set; }

        public ExtractableItemsPanelView ExtractableItemsPanelView { get; protected set; }

        public EquipmentPreviewView EquipmentPreviewView { get; protected set; }
        public UserInfoView UserInfoView { get; protected set; }

        public SettingsPanelView SettingsPanelView { get; protected set; }
        // View`s part

        public void InitReferences()
        {
            ArsenalView.InitReferences();

            LockView.InitReferences();

            this.TopPanelView.InitReferences();

            this.MessagesPanelView.InitReferences();

            this.RewardPanelView.InitReferences();

            this.BankView.InitReferences();

            ExtractableItemsPanelView.InitReferences();
            ExtractableItemsPanelView.InitReferences();

            // The controller is read here rather than in Awake, so the back-button callback set in
            // Awake works only once this has run.
            controller = MainMenuApplication.Instance.Controller;

            this.UserInfoView.InitReferences();
        }

        public void DisableAllPanels()
        {
            // The Animator is fetched on the first call and cached for later calls.
            if (animator == null)
            {
                animator = this.GetComponent<Animator>();
            }

            // Every Animator parameter is set to false by name with SetBool, so any panel driven
            // by a bool parameter is switched off.
            foreach (AnimatorControllerParameter param in animator.parameters)
            {
                animator.SetBool(param.name, false);
            }
        }

        /// <summary>
        /// Shows only the two largest units, each padded to two digits by {0:00} and followed by
        /// its localized suffix. Example: 2 days 5 hours 30 minutes gives "02" plus the days
        /// suffix, then " 05" plus the hours suffix, and the minutes are dropped.
        /// </summary>
        public string TimeSpanToString(System.TimeSpan timeSpan)
        {
            if (timeSpan.Days > 0)
            {
                return string.Format("{0:00}{2} {1:00}{3}", timeSpan.Days, timeSpan.Hours, daysLocalizedText, hoursLocalizedText);
            }

            if (timeSpan.Hours > 0)
            {
                return string.Format("{0:00}{2} {1:00}{3}", timeSpan.Hours, timeSpan.Minutes, hoursLocalizedText, minutesLocalizedText);
            }

            // Spans under an hour fall through to here, so a zero span gives "00" plus the minutes
            // suffix, then " 00" plus the seconds suffix.
            return string.Format("{0:00}{2} {1:00}{3}", timeSpan.Minutes, timeSpan.Seconds, minutesLocalizedText, secondsLocalizedText);
        }

        //--------------------------------------------------------------------//
        private void Awake()
        {
            // Binding must come first because the next line registers a callback on backButton,
            // which BindGameObjects assigns. The lambda reads controller at press time, and
            // InitReferences is what sets controller.
            this.BindGameObjects();
            this.backButton.OnPointerDownCallback = () => this.controller.OnMalevichButtonClick();
            GetLocalizedTexts();
        }

        /// <summary>
        /// Suffixes are fetched once in Awake and reused by every TimeSpanToString call.
        /// </summary>
        private void GetLocalizedTexts()
        {
            secondsLocalizedText = LocalizationManager.instance.GetLocalizedValue("SecondsShort");
            minutesLocalizedText = LocalizationManager.instance.GetLocalizedValue("MinutesShort");
            hoursLocalizedText = LocalizationManager.instance.GetLocalizedValue("HoursShort");
            daysLocalizedText = LocalizationManager.instance.GetLocalizedValue("DaysShort");

            leaseTimeIsOverLocalizedText = LocalizationManager.instance.GetLocalizedValue("LeaseTimeIsOver");
        }

        /// <summary>
        /// Virtual so that a subclass can call base and then bind extra panels.
        /// </summary>
        protected virtual void BindGameObjects()
        {
            ArsenalView = this.transform.FindChildComponent<ArsenalWindowView>("ArsenalWindowPanel*");
            LockView = this.transform.FindChildComponent<LockWindowView>("LockPanel*");

            this.TopPanelView = this.transform.FindChildComponent<TopPanelView>("TopPanel*");
            this.MessagesPanelView = this.transform.FindChildComponent<MessagesPanelView>("MessengerPanel*");
            this.RewardPanelView = this.transform.FindChildComponent<RewardPanelView>("RewardWindowPanel*");
            this.BankView = this.transform.FindChildComponent<BankView>("BankPanel*");
            ExtractableItemsPanelView = this.transform.FindChildComponent<ExtractableItemsPanelView>("ExtractableItemsPanel*");
            // PlayerModel3DView sits on this same GameObject, not on a child.
            this.PlayerModel3DView = this.GetComponent<PlayerModel3DView>();
            this.ToBattleButtonView = this.transform.FindChildComponent<ToBattleButtonView>("TopPanel*/ToBattleButton*");
            this.backButton = this.transform.FindChildComponent<SelectableItemHandler>("Malevich*");

            this.EquipmentPreviewView = this.transform.FindChildComponent<EquipmentPreviewView>("EquipmentPreview*");
            this.SettingsPanelView = transform.FindChildComponent<SettingsPanelView>("SettingsPanel*");
                            
            // UserInfoView is a component on the TopPanel object, so TopPanelView must be found
            // first.
            UserInfoView = this.TopPanelView.GetComponent<UserInfoView>();
        }

        private SelectableItemHandler backButton { get; set; }
    }
}
