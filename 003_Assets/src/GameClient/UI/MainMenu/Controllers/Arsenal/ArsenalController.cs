/*
 * Groups the arsenal screen's sub-controllers, each created together with this controller.
 * InitReferences forwards to the clothes, weapons and upgrade panel controllers and caches the
 * arsenal view. OnUserInfoRefresh refreshes the weapons, clothes and consumables controllers, in
 * that order.
 */
using Common;

using UnityEngine;

using GameClient.Network;
using GameClient.UI.MainMenu.Views.Arsenal;
using GameClient.UI.MainMenu.Models;

namespace GameClient.UI.MainMenu.Controllers.Arsenal
{
    public class ArsenalController : IReferencingObject
    {
        public ClothesWindowController ClothesWindowController = new ClothesWindowController();
        public WeaponsWindowController WeaponsWindowController = new WeaponsWindowController();
        public UpgradePanelController UpgradePanelController = new UpgradePanelController();
        public StorePanelController StorePanelController = new StorePanelController();
        public LeaseItemsController LeaseItemsController = new LeaseItemsController();
        public ConsumableItemsController ConsumableItemsController = new ConsumableItemsController();

		private ArsenalWindowView view;
        /// <summary>
        /// Reads ArsenalView from MainMenuApplication.Instance.View, so the view has to be set up
        /// before this runs.
        /// </summary>
        public void InitReferences()
        {
			this.ClothesWindowController.InitReferences ();
			this.WeaponsWindowController.InitReferences ();
			this.UpgradePanelController.InitReferences ();
			this.view = MainMenuApplication.Instance.View.ArsenalView;
        }

        public void OnUserInfoRefresh()
        {
			this.WeaponsWindowController.RefreshUserInfo ();
			this.ClothesWindowController.RefreshUserInfo ();
			this.ConsumableItemsController.RefreshUserInfo ();
        }
    }
}
