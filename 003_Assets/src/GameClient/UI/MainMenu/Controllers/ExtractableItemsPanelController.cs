/*
 * Drives the extractor panel: buying a new extractor slot with hard currency and collecting the
 * contents of an active extractor. Collecting early costs hard currency for the time still
 * remaining. Both paths check the player's balance locally and open the gold bank if it is too
 * low. Otherwise they raise LockView and call LobbyNet, and the success or failure handler lowers
 * the lock, reloads or refreshes user data and shows the outcome.
 */
using System;
using System.Linq;
using static Common.Lobby.Protocol.L2C;
using GameClient.Analytics;
using GameClient.Network;
using GameClient.UI.MainMenu.Models.ExtractableItemsWindow;
using GameClient.UI.MainMenu.Views;
using GameClient.UI.MainMenu.Views.Arsenal;
using GameClient.UI.MainMenu.Views.ExtractableItems;
using Common;
using Common.Lobby;

namespace GameClient.UI.MainMenu.Controllers
{
    /// <summary>
    /// Controller for the extractable items panel. It works with the view and model cached by
    /// InitReferences and with the application and network singletons.
    /// </summary>
    public class ExtractableItemsPanelController : IReferencingObject
    {
        private ExtractableItemsPanelView view;
        private ExtractableItemsPanelModel model;

        #region IReferencing

        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.ExtractableItemsPanelView;
            model = MainMenuApplication.Instance.Model.ExtractableItemsPanelModel;
        }

        #endregion

        #region Machine behaviour

        /// <summary>
        /// extractorIndex selects the slot. The model supplies both the hard currency price and the
        /// price id to buy.
        /// </summary>
        public void OnExtractorBuyClick(int extractorIndex)
        {
            var priceInfo = model.GetExtractorOpenConditionInfo(extractorIndex);

            // The check is strict, so a balance equal to the price is enough to proceed.
            if (priceInfo.hardCurrency > MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency)
            {
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Gold);
                return;
            }

            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnExtractorBuy"), 0.5f);
            LobbyNet.instance.RequestPurchase(priceInfo.priceId,
                buyBundles =>
                {
                    // On success the slot is shown as bought and user info is refreshed before the
                    // lock is lowered.
                    view.ShowExtractorBought(extractorIndex);
                    MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                    MainMenuApplication.Instance.View.LockView.Disable();
                },
                () =>
                {
                    OnExtractorPurchaiseFail(extractorIndex, priceInfo.priceId);
                });
        }

        /// <summary>
        /// Lowers the lock, shows a hard-coded error message naming the slot index, and logs the
        /// price id to the client monitor.
        /// </summary>
        public void OnExtractorPurchaiseFail(int extractorIndex, ulong priceId)
        {
            MainMenuApplication.Instance.View.LockView.Disable();
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("Ошибка", "Ошибка при покупке экстрактора " + extractorIndex);
            ClientMonitor.logger.Error(Common.Debug.LogTag.Client, string.Format("Error occuried while trying buy extractor {0}, price id = {1}", extractorIndex, priceId), 0);
        }

        /// <summary>
        /// Works out how long the extractor still needs, prices skipping that time in hard
        /// currency, and asks the server to hand over the contents.
        /// </summary>
        public void OnGetContentButtonClick(int extractorIndex)
        {
            ActiveExtractorInfo extractorInfo = LobbyNet.instance.CurrentProfile.QueryExtractor(extractorIndex);

            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnChestOpen"), 0.5f);

            // The local clock is shifted by ClientServerTimeDiff to estimate server time, then
            // subtracted from the extractor's end time to give the remaining duration.
            var toExtract = extractorInfo.Extractor.endTime.Subtract(
                DateTime.Now.Subtract(MainMenuModel.ClientServerTimeDiff));

            string chestName = ItemsManager.Instance.GetItemById(extractorInfo.Extractor.extract).name;
            // LINQ First throws if no item is named "player level", so collecting relies on that
            // item being present in LobbyNet.Items.
            var userLevelItemId = LobbyNet.instance.Items.item.First(i => i.name == "player level");
            var freeTime = Functions.GetExtractFreeTime(LobbyNet.instance.Users,
                LobbyNet.instance.CurrentProfile.UserId,
                userLevelItemId);
            // The free time returned for the player is taken off the remaining duration before
            // pricing.
            toExtract -= freeTime;
            // Each started hour costs one hard currency. For example, 61 minutes left gives
            // ceil(1.017) = 2, and exactly 60 minutes gives 1. A finished or overdue extractor
            // gives zero or less, so paid is false and the balance check passes.
            int price = (int)Math.Ceiling(toExtract.TotalSeconds / 3600d);
            bool paid = price > 0;
            if (MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency >= price)
            {
                // paid tells the server whether this collection is being paid for.
                LobbyNet.instance.TakeExtractedContent(extractorInfo.Id,
                    result => OnExtractionSuccess(result, extractorInfo.Extractor.slot, chestName),
                    () => OnExtractionFailed(extractorInfo.Id),
                    paid);
                // The slot's item image is hidden straight away, before the server answers.
                view.Extractors[extractorInfo.Extractor.slot].HideItemImage();
            }
            else
            {
                // The lock was raised above, so it must be lowered before the bank opens.
                MainMenuApplication.Instance.View.LockView.Disable();
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Gold);
            }
        }

        public void OnUserInfoRefresh()
        {
            view.UpdateExtractors();
        }

        /// <summary>
        /// Reloads the profile before unlocking and refreshing every controller, so the result
        /// screen reflects the updated inventory.
        /// </summary>
        private void OnExtractionSuccess(TakeExtractedContentResult result, int extractorIndex, string chestName)
        {
            LobbyNet.instance.RequestProfile(() =>
            {
                MainMenuApplication.Instance.View.LockView.Disable();
                MainMenuApplication.Instance.Controller.OnUserInfoRefresh();
                view.ShowExtractionSuccess(extractorIndex, result, chestName);
            });
        }

        /// <summary>
        /// Shows a hard-coded sync error and logs the extractor id. It then reloads the profile,
        /// redraws the extractors from it and hides the panel.
        /// </summary>
        private void OnExtractionFailed(ulong extractorId)
        {
            MainMenuApplication.Instance.View.LockView.Disable();
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("ОШИБКА!", "ОШИБКА СИНХРОНИЗАЦИИ С СЕРВЕРОМ");
            ClientMonitor.logger.Error(Common.Debug.LogTag.Client, "Error while trying extract extractor with id: " + extractorId + "occuried", 0);

            LobbyNet.instance.RequestProfile(() =>
           {
               MainMenuApplication.Instance.Controller.ExtractableItemsPanelController.OnUserInfoRefresh();
               MainMenuApplication.Instance.View.ExtractableItemsPanelView.Hide();
           }
            );
        }
        #endregion
    }
}
