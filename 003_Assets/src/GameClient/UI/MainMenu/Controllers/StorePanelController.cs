/*
 * Handles store actions in the arsenal: upgrading a craft material and buying a chest. Each action
 * checks the user's balances before sending a purchase request through LobbyNet. The controller
 * keeps no cached references and reads views and models from MainMenuApplication on every call.
 * Success callbacks refresh the user info controller and the store panel model before updating the
 * view. A failed upgrade reloads the profile before showing an error, while a failed chest
 * purchase is only logged.
 */
using GameClient.Network;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using GameClient.UI.MainMenu.Views;
using GameClient.UI.MainMenu.Views.Arsenal;
using Common;
using Common.Debug;
using static Common.Lobby.Protocol.L2C;

using GameClient.Audio;
using GameClient.Managers;


/// <summary>
/// Controls actions when user interacts with StorePanel
/// </summary>
namespace GameClient.UI.MainMenu.Controllers
{
    public sealed class StorePanelController
    {
        /// <summary>
        /// Number of units of the lower-grade material needed for one upgrade, checked on the
        /// client before any request.
        /// </summary>
        private const int MATERIALS_REQUIREMENT_AMOUNT = 2;

        public void OnMaterialUpgradeClick(CraftMaterial materialToReceive)
        {
            var storeView = MainMenuApplication.Instance.View.ArsenalView.StorePanelView;

            UserInfoModel userInfo = MainMenuApplication.Instance.Model.UserInfoModel;
            StorePanelModel storeModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel;

            int currentSoftCurrencyAmount = userInfo.SoftCurrency;
            // Ownership is counted for the material one grade below, not for the one being
            // received; having no possession counts as 0.
            MaterialPossession materialPossession = storeModel.FindMaterialPossession(materialToReceive.WorseRelative.Id);
            int currentMaterialAmount = materialPossession == null ? 0 : materialPossession.Amount;

            // Soft currency is checked before materials, so a user short on both only sees the
            // money message. With enough money and 1 material, the view is told 1 of 2.
            if (currentSoftCurrencyAmount < materialToReceive.CraftRecipe.SoftCurrency)
            {
                storeView.ShowNotAnoughMoney();
                return;
            }
            else if (currentMaterialAmount < MATERIALS_REQUIREMENT_AMOUNT)
            {
                storeView.ShowNotAnoughMaterials(currentMaterialAmount, MATERIALS_REQUIREMENT_AMOUNT);
                return;
            }
            else
            {
                // The wait text is a fixed string rather than a localized value.
                MainMenuApplication.Instance.View.LockView.Enable("Производится улучшение материала...", 0.5f);
                LobbyNet.instance.RequestPurchase(materialToReceive.CraftRecipe.PriceId,
                    result =>
                    {
                        // User info and the store model refresh before the view shows the upgrade,
                        // and the lock is released last.
                        MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                        MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel.OnUserInfoRefresh();
                        storeView.ShowMaterialUpgraded(materialToReceive);
                        MainMenuApplication.Instance.View.LockView.Disable();
                    },
                     () =>
                     {
                         ClientMonitor.logger.Error(LogTag.Lwp, "Material upgrade error! Material = "
                             + materialToReceive.Name + ", price id = " + materialToReceive.CraftRecipe.PriceId);
                         // The profile is reloaded before the error is shown, the lock released
                         // and all user info refreshed.
                         LobbyNet.instance.RequestProfile(() =>
                         {
                             MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("ОШИБКА", "Ошибка улучшения материала, попробуйте, пожалуйста, еще раз");
                             MainMenuApplication.Instance.View.LockView.Disable();
                             MainMenuApplication.Instance.Controller.OnUserInfoRefresh();
                         });
                     },
                    1);
            }
        }

        public void OnChestBuyClick(ChestItemInfo chest)
        {
            int currentHardCurrencyAmount = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;
            int requiredHardCurrencyAmount = chest.Recipe.HardCurrency;

            // Only hard currency is compared, and an equal balance is enough; 50 against a price
            // of 50 buys, while 49 opens the gold bank page.
            if (currentHardCurrencyAmount >= requiredHardCurrencyAmount)
            {
                // No lock view is shown for chest purchases.
                LobbyNet.instance.RequestPurchase(chest.Recipe.PriceId,
                      result =>
                      {
                          MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                          MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel.OnUserInfoRefresh();
                          var storeView = MainMenuApplication.Instance.View.ArsenalView;
                          // The arsenal view, not the store panel, receives the purchase result
                          // together with the chest.
                          storeView.ShowChestBought(result, chest);
                      },
                      () => ClientMonitor.logger.Error(LogTag.Lwp, "Error! Try buy chest: "
                     + chest.Name + ", priceId = " + chest.Recipe.PriceId),
                   1);
            }
            else
            {
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Gold);
            }
        }

        public void OnUserInfoRefresh()
        {
            // Only redraws the store grid from the store panel's current data.
            MainMenuApplication.Instance.View.ArsenalView.StorePanelView.UpdateGrid();
        }
    }
}
