/*
 * Holds one controller per main menu panel and passes calls on to them. InitReferences reaches all
 * seven; OnUserInfoRefresh reaches six, skipping SelectLevelController, and starts with
 * UserInfoController, then TopPanelController. A Malevich button click goes to whatever callback
 * is set.
 */
using System;
using GameClient.UI.MainMenu.Controllers;
using GameClient.UI.MainMenu.Controllers.Arsenal;

namespace GameClient.UI.MainMenu
{
    /// <summary>
    /// Контроллеры панелей главного меню.
    /// </summary>
    public class MainMenuController : IReferencingObject
    {
        public ArsenalController ArsenalController = new ArsenalController();
        public BankController BankController = new BankController();
        public ExtractableItemsPanelController ExtractableItemsPanelController = new ExtractableItemsPanelController();
        public RewardPanelController RewardPanelController = new RewardPanelController();
        public SelectLevelController SelectLevelController = new SelectLevelController();
        public TopPanelController TopPanelController = new TopPanelController();
        public UserInfoController UserInfoController = new UserInfoController();

        /// <summary>
        /// Set from outside; while it is null, a click does nothing.
        /// </summary>
        public Action OnMalevichButtonClickCallback;

        /// <summary>
        /// Called from MainMenuApplication's Start, after its Awake built this object; the panels
        /// are set up in declaration order.
        /// </summary>
        public void InitReferences()
        {
            ArsenalController.InitReferences();
            BankController.InitReferences();
            ExtractableItemsPanelController.InitReferences();
            RewardPanelController.InitReferences();
            SelectLevelController.InitReferences();
            TopPanelController.InitReferences();
            UserInfoController.InitReferences();
        }

        public void OnUserInfoRefresh()
        {
            UserInfoController.OnUserInfoRefresh();
            TopPanelController.OnUserInfoRefresh();
            ArsenalController.OnUserInfoRefresh();
            BankController.OnUserInfoRefresh();
            ExtractableItemsPanelController.OnUserInfoRefresh();
            RewardPanelController.OnUserInfoRefresh();
        }

        public void OnMalevichButtonClick()
        {
            // The null check stops a click with no callback set from throwing.
            if (OnMalevichButtonClickCallback != null)
                OnMalevichButtonClickCallback();
        }
    }
}
