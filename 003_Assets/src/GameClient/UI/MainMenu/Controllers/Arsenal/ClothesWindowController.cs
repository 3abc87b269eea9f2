/*
 * Handles the clothes part of the arsenal window: showing a selection, buying an item and
 * equipping an owned item. InitReferences must run before any handler, because it caches the
 * arsenal view and the clothes panel model that the handlers use. A buy click saves both currency
 * balances and then either opens the bank or locks the screen and sends a purchase request. On
 * success the controller sends analytics comparing the saved balances with the current ones, then
 * refreshes the model and views. On failure it logs, unlocks and shows an error. Equipping uses
 * the same pattern of locking, requesting and refreshing.
 */
using GameClient.Network;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using GameClient.UI.MainMenu.Views;
using Common;
using Common.Debug;
using static Common.Lobby.Protocol.L2C;
using UnityEngine;
using GameClient.Audio;
using GameClient.UI.MainMenu.Views.Arsenal;
using GameClient.Managers;

namespace GameClient.UI.MainMenu.Controllers.Arsenal
{
    public class ClothesWindowController : IReferencingObject
    {
        private ArsenalWindowView view;
        private ClothesPanelModel model;

        /// <summary>
        /// Balances captured at the start of OnClothesBuyClick; SendSpentHardCurrency and
        /// SendSpentSoftCurrency subtract the current balances from these to find what the purchase
        /// cost.
        /// </summary>
        private int hardCurrencySaved;
        private int softCurrencySaved;

        public void InitReferences()
        {
            // Logs 1, 2 or 3 to show whether the application instance, its view or the arsenal
            // view is the missing link.
            if (MainMenuApplication.Instance == null)
                UnityEngine.Debug.Log(1);
            else if (MainMenuApplication.Instance.View == null)
                UnityEngine.Debug.Log(2);
            else if (MainMenuApplication.Instance.View.ArsenalView == null)
                UnityEngine.Debug.Log(3);
            view = MainMenuApplication.Instance.View.ArsenalView;

            model = MainMenuApplication.Instance.Model.ArsenalPanelModel.ClothesPanelModel;
        }

        /// <summary>
        /// Passes the toggle state straight to the view, so deselecting an item goes through this
        /// same path with isOn false.
        /// </summary>
        public void OnClothesSelect(bool isOn, EquipItemInfo itemInfo)
        {
            view.ShowClothesSelection(isOn, itemInfo);
        }

        public void OnClothesBuyClick(EquipItemInfo itemInfo)
        {
            // Snapshot taken before the request so the success analytics can measure the spend;
            // for example, 500 soft before and 350 after is reported as 150.
            hardCurrencySaved = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;
            softCurrencySaved = MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency;

            // When the soft balance is below the recipe's soft price (for example 90 against 100),
            // no request is sent and the bank opens on the silver category.
            if (softCurrencySaved < itemInfo.CraftRecipe.SoftCurrency)
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Silver);
            else
            {
                // Blocks the screen with a localized wait message while the purchase request is
                // pending.
                MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnClothesBuy"), 0.5f);

                // Both callbacks capture itemInfo so the handlers know which item the request was
                // for; the success result itself is not read.
                LobbyNet.instance.RequestPurchase(itemInfo.CraftRecipe.PriceId,
                    result => OnClothesBoughtSuccessful(itemInfo),
                    () => OnOperationFailed(itemInfo), 1);
            }

        }

        public void RefreshUserInfo()
        {
            // The model is refreshed before the list redraws, so the list is built from the
            // refreshed user data.
            model.OnUserInfoRefresh();
            view.ClothesListView.UpdateClothesList();
        }

        #region OnEquipClick
        public void OnEquipButtonClick(EquipItemPossession itemPossession)
        {
            LocalizationManager.instance.GetLocalizedValue(itemPossession.Name);


            // The lock goes up before the request, and OnEquipSuccess takes it down once the
            // server answers.
            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnEquipClick"), 0.5f);
            // Equips the possession into its own slot on the profile's current loadout; only a
            // success callback is supplied.
            LobbyNet.instance.RequestEquip(itemPossession.PossessionId, LobbyNet.instance.CurrentProfile.CurrentLoadout.Id, itemPossession.Slot, () =>
            {
                OnEquipSuccess(itemPossession);
            });
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }

        /// <summary>
        /// Order on confirmation: unlock the screen, refresh the model, then mark the item as
        /// equipped in the view.
        /// </summary>
        private void OnEquipSuccess(EquipItemPossession itemPossession)
        {
            MainMenuApplication.Instance.View.LockView.Disable();
            model.OnUserInfoRefresh();
            view.ShowClothesEquipped(itemPossession);
        }
        #endregion

        /// <summary>
        /// itemInfo defaults to null; in that case the two log calls are skipped, but the screen is
        /// still unlocked and the localized failure message is still shown.
        /// </summary>
        private void OnOperationFailed(EquipItemInfo itemInfo = null)
        {
            if (itemInfo != null)
            {
                // The same text goes to the Unity console and to the client monitor under the Lwp
                // tag.
                UnityEngine.Debug.LogError(string.Format("Error! Try buy item {0}, id = {1}, priceId = {2}"
                , itemInfo.Name, itemInfo.Id, itemInfo.CraftRecipe.PriceId));

                ClientMonitor.logger.Error(LogTag.Lwp, string.Format("Error! Try buy item {0}, id = {1}, priceId = {2}"
                    , itemInfo.Name, itemInfo.Id, itemInfo.CraftRecipe.PriceId));
            }

            MainMenuApplication.Instance.View.LockView.Disable();

            string msgHeader = LocalizationManager.instance.GetLocalizedValue("ErrorMessageClothesBuyFailedHeader");
            string msgText = LocalizationManager.instance.GetLocalizedValue("ErrorMessageClothesBuyFailedText");
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(msgHeader, msgText);
        }

        private void OnClothesBoughtSuccessful(EquipItemInfo item)
        {
            // The analytics run first, comparing the saved balances with whatever UserInfoModel
            // holds at this point. After that, the clothes model and view update, and the shared
            // user info controller refreshes.
            SendClothesBuyEvent(item.Id);
            SendSpentHardCurrency(item.Id);
            SendSpentSoftCurrency(item.Id);

            model.OnUserInfoRefresh();
            view.ShowClothesBought(item);

            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
        }

        private void SendSpentHardCurrency(ulong itemId)
        {
            // Only a positive difference is reported; with 200 saved and 200 now, no event is
            // sent.
            int spentAmount = hardCurrencySaved - MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;

            if (spentAmount > 0)
            {
                Analytics.GameEvent ev = new Analytics.GameEvent("spentHardCurrency");
                ev.AddParam("amount", spentAmount.ToString());
                ev.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
                ev.AddParam("target", "Clothes buy, id = " + itemId.ToString());

                Analytics.ClientAnalytics.instance.SendEvent(ev);
            }
        }

        private void SendSpentSoftCurrency(ulong itemId)
        {
            // Same rule for soft currency; for example, 1000 saved and 800 now sends an amount of
            // 200.
            int spentAmount = softCurrencySaved - MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency;

            if (spentAmount > 0)
            {
                Analytics.GameEvent ev = new Analytics.GameEvent("spentSoftCurrency");
                ev.AddParam("amount", spentAmount.ToString());
                ev.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
                ev.AddParam("target", "clothes buy, id = " + itemId.ToString());

                Analytics.ClientAnalytics.instance.SendEvent(ev);
            }
        }

        private void SendClothesBuyEvent(ulong itemId)
        {
            // Sent once for every successful clothes purchase, whether or not any currency change
            // was detected.
            Analytics.GameEvent ev = new Analytics.GameEvent("clothesBought");
            ev.AddParam("itemId", itemId.ToString());
            ev.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());

            Analytics.ClientAnalytics.instance.SendEvent(ev);
        }
    }
}
