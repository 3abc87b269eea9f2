/*
 * Buys and equips lease items. A buy first compares hard currency with the recipe's cost, and
 * opens the bank on its gold category when the player is short. Otherwise it locks the UI and
 * sends a purchase request. On success it refreshes the lease model, finds the bought possession
 * and equips it into the current loadout.
 */
using GameClient.Network;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using static GameClient.UI.MainMenu.Views.BankView;

namespace GameClient.UI.MainMenu.Controllers.Arsenal
{
    public sealed class LeaseItemsController
    {
        public void OnBuyButtonClick(LeaseRecipe recipe)
        {
            var hardCurrencyAmount = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;
            // For example, 40 held against a cost of 50 opens the bank and sends no request.
            if (hardCurrencyAmount < recipe.CurrencyAmount)
            {
                MainMenuApplication.Instance.View.BankView.Open(ProductCategory.Gold);
                return;
            }

            var lockView = MainMenuApplication.Instance.View.LockView;

            lockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnLevelUp"), 1.0f);

            LobbyNet.instance.RequestPurchase(recipe.PriceId, result =>
            {
                var model = MainMenuApplication.Instance.Model.ArsenalPanelModel.LeaseItemsListModel;
                model.OnUserInfoRefresh();
                // Takes the first returned item amount as the bought item and looks it up among
                // the freshly refreshed possessions.
                var item = model.FindItemInPossessed(result.ItemAmount[0].item);

                lockView.Disable();
                MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                OnEquipButtonClick(item);

            }, () =>
            {
                // On failure it shows an error message and releases the lock.
                MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("Error!", "RequiestPurchaise failed...");
                lockView.Disable();
            }, 1);
        }

        public void OnEquipButtonClick(LeaseEquipItemPossession item)
        {
            var arsenalView = MainMenuApplication.Instance.View.ArsenalView;
            // Equips into the item's own slot in the current loadout, with no lock shown.
            LobbyNet.instance.RequestEquip(item.PossessionId, LobbyNet.instance.CurrentProfile.CurrentLoadout.Id, item.Slot, () => {
                arsenalView.ShowLeaseItemEquipped(item);
            });
        }
    }
}
