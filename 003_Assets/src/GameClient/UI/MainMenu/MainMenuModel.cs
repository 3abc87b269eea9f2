/*
 * Groups the main menu's panel models and gives static access to the lobby connection's
 * client-server time difference.
 */
using System;
using GameClient.Network;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using GameClient.UI.MainMenu.Models.ExtractableItemsWindow;

namespace GameClient.UI.MainMenu
{
    /// <summary>
    /// Модели панелей главного меню; создаются, когда профиль и предметы уже получены.
    /// </summary>
    public class MainMenuModel
    {
        /// <summary>
        /// Read from LobbyNet.instance on every access, with nothing cached, so the lobby net
        /// object must exist when this is read.
        /// </summary>
        public static TimeSpan ClientServerTimeDiff
        {
            get { return LobbyNet.instance.ClientServerTimeDiff; }
        }

        /// <summary>
        /// Each model is built by its field initializer, in declaration order, when MainMenuModel
        /// is constructed.
        /// </summary>
        public UserInfoModel UserInfoModel = new UserInfoModel();
        public ArsenalPanelModel ArsenalPanelModel = new ArsenalPanelModel();
        public BankPanelModel BankPanelModel = new BankPanelModel();
        public ExtractableItemsPanelModel ExtractableItemsPanelModel = new ExtractableItemsPanelModel();
        public MaterialsUpgradePanelModel MaterialsUpgradePanelModel = new MaterialsUpgradePanelModel();
        public PremiumPanelModel PremiumPanelModel = new PremiumPanelModel();
        public RewardPanelModel RewardPanelModel = new RewardPanelModel();
        public SelectLevelPanelModel SelectLevelPanelModel = new SelectLevelPanelModel();
        public AdsPanelModel AdsPanelModel = new AdsPanelModel();
    }
}
