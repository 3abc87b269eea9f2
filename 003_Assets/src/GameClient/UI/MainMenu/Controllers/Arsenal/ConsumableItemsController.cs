/*
 * Handles the consumables list in the arsenal. Equip and unequip requests go to the lobby profile
 * while the lock view shows a localized waiting message. Their callbacks release the lock and
 * update the list view. A purchase or a user info refresh reloads the consumables model before the
 * view redraws.
 */
using Common;
using static Common.Lobby.Protocol.C2L;
using static Common.Lobby.Protocol.L2C;

using UnityEngine;

using GameClient.Network;
using GameClient.UI.MainMenu.Models.ArsenalWindow;

namespace GameClient.UI.MainMenu.Controllers.Arsenal
{
    public class ConsumableItemsController
    {
		public void OnEquipClick(EquipItemPossession item)
		{
			var lockView = MainMenuApplication.Instance.View.LockView;

			lockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnEquipClick"), 1.0f);

			 // Releases the lock, refreshes the user info view and marks the item equipped, all
			 // inside the completion callback.
			 LobbyNet.instance.CurrentProfile.RequiestEquip(item, () => {
				lockView.Disable();
				MainMenuApplication.Instance.View.UserInfoView.RefreshUserInfo();
				MainMenuApplication.Instance.View.ArsenalView.ConsumablesListView.ShowItemEquipped (item);
			});
		}
		
		public void OnUnequipClick(EquipItemPossession item)
		{
			var lockView = MainMenuApplication.Instance.View.LockView;

			lockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnEquipClick"), 1.0f);

			// Unequip always targets the ActiveConsumable0 slot. The item only tells the list view
			// which entry to update.
			LobbyNet.instance.CurrentProfile.RequiestUnequip(EquipmentSlot.ActiveConsumable0, () => {
				lockView.Disable();
				MainMenuApplication.Instance.View.ArsenalView.ConsumablesListView.ShowItemUnequipped (item);
			});
		}

		/// <summary>
		/// Refreshes the models and user info before the list view shows the bought item, so the
		/// view reads updated data.
		/// </summary>
		public void OnItemBought(EquipItemInfo item)
		{
			MainMenuApplication.Instance.Model.ArsenalPanelModel.ConsumablesModel.RefreshUserInfo ();
			MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh ();
			MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel.OnUserInfoRefresh ();
			MainMenuApplication.Instance.View.ArsenalView.ConsumablesListView.ShowItemBought (item);
		}

        /// <summary>
        /// Reloads the model before the view so the view redraws from fresh data.
        /// </summary>
        public void RefreshUserInfo()
        {
            MainMenuApplication.Instance.Model.ArsenalPanelModel.ConsumablesModel.RefreshUserInfo ();
            MainMenuApplication.Instance.View.ArsenalView.ConsumablesListView.RefreshUserInfo ();
        }
    }
}
