/*
 * Handles the arsenal weapons window: selecting, buying, equipping and upgrading weapons, and
 * buying or automatically opening arsenal groups. Each server action raises LockView, calls
 * LobbyNet, and on success lowers the lock and refreshes the affected models and views; purchase
 * failures go through OnOperationFailed. A weapon purchase snapshots both currencies before the
 * request, so the success handler can report the amounts spent to analytics. After a group is
 * bought, TryOpenGroup runs again, so enough upgrade points can open several groups in a row. A
 * caller's callback runs once that chain stops.
 */
using System;
using Common.Debug;
using GameClient.Analytics;
using GameClient.Audio;
using GameClient.Network;
using GameClient.UI.MainMenu.Controllers;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using GameClient.UI.MainMenu.Views;
using GameClient.UI.MainMenu.Views.Arsenal;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu
{
    /// <summary>
    /// Controller for the weapons list in the arsenal, holding the arsenal view and panel model set
    /// by InitReferences.
    /// </summary>
    public class WeaponsWindowController : IReferencingObject
    {
        private ArsenalWindowView view;
        private ArsenalPanelModel model;



        /// <summary>
        /// Balances saved at the moment a weapon purchase is sent. The spent-currency analytics
        /// events compare them with the model's values.
        /// </summary>
        private int hardCurrencySaved;
        private int softCurrencySaved;

        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.ArsenalView;
            model = MainMenuApplication.Instance.Model.ArsenalPanelModel;
        }

        public void OnWeaponButtonClick(bool isOn, EquipItemInfo itemInfo)
        {
            view.ShowWeaponSelection(isOn, itemInfo);
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }

        /// <summary>
        /// Refreshes weapon, store and user data, then tries to open the next group automatically.
        /// If a group purchase starts, the upgraded message is deferred to the end of the group
        /// chain; otherwise it is shown at once.
        /// </summary>
        public void OnWeaponUpgraded(EquipItemPossession possession)
        {
            MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel.UpdatePossessedWeapons();
            MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel.OnUserInfoRefresh();
            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
            // This goes through the application's instance of this controller rather than this
            // one, so the chain runs on that instance's state.
            bool opened = MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.TryOpenGroup(
            () =>
            {
                MainMenuApplication.Instance.View.ArsenalView.ShowWeaponUpgraded(possession);
            }
            );
            if (!opened)
            {
                MainMenuApplication.Instance.View.ArsenalView.ShowWeaponUpgraded(possession);
            }
        }

        public void RefreshUserInfo()
        {
            model.WeaponsListModel.UpdatePossessedWeapons();
            view.UpdateWeaponList();
        }

        /// <summary>
        /// CurrentItem is set before the panel is shown, so the upgrades window model already
        /// points at the chosen possession.
        /// </summary>
        public void OnItemUpgradeClick(EquipItemPossession itemPossession)
        {
            MainMenuApplication.Instance.Model.ArsenalPanelModel.UpgradesWindowModel.CurrentItem = itemPossession;
            view.UpgradeItemPanelView.Show(itemPossession);
        }

        public void OnEquipButtonClick(EquipItemPossession itemPossession)
        {
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnEquipClick"), 0.5f);
            // Equips the possession into the current loadout at the possession's own slot.
            LobbyNet.instance.RequestEquip(itemPossession.PossessionId, LobbyNet.instance.CurrentProfile.CurrentLoadout.Id, itemPossession.Slot,
                () =>
                {
                    OnWeaponEquipSuccessful(itemPossession);
                }
                );
        }

        /// <summary>
        /// Only the recipe's soft currency cost is checked, and a short balance opens the silver
        /// bank.
        /// </summary>
        public void OnWeaponBuyClick( EquipItemInfo itemInfo)
        {
            if (MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency < itemInfo.CraftRecipe.SoftCurrency)
            {
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Silver);
                return;
            }

            // The balances must be captured before the request, since the success handler derives
            // the amounts spent from them.
            hardCurrencySaved = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;
            softCurrencySaved = MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency;

            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnWeaponBuy"), 0.5f);
            LobbyNet.instance.RequestPurchase(itemInfo.CraftRecipe.PriceId,
                result => { OnWeaponBuySuccessful(itemInfo); },
                ()=>{
                    OnOperationFailed(itemInfo.CraftRecipe.PriceId, "(OnWeaponBuyClick())");
                });
        }

        /// <summary>
        /// Opens the next group when enough upgrade points have been earned. It returns true only
        /// when the purchase request was sent, and in that case onOpenedMessageClick is handled by
        /// the success chain instead of by the caller.
        /// </summary>
        public bool TryOpenGroup(Action onOpenedMessageClick)
        {
            UserInfoModel userModel = MainMenuApplication.Instance.Model.UserInfoModel;
            WeaponListModel weaponListModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel;
            var usersGroup =  weaponListModel.UsersArsenalGroup;
            int requiredUpgradePoints = weaponListModel.UpgradePointsRequirement;
            // A requirement of zero means nothing to auto-open. For example, with 10 points
            // required and 12 held, the purchase starts.
            if (requiredUpgradePoints != 0 && userModel.UpgradePoints >= requiredUpgradePoints)
            {
                MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnGroupBuyAuto"), 0.5f);
                // Automatic opening uses GroupOpenPriceId, while the manual buy below uses
                // GroupBuyPriceId and is gated on hard currency.
                LobbyNet.instance.RequestPurchase(model.WeaponsListModel.GroupOpenPriceId,
                    result => OnGroupBoughtSuccessful(result, onOpenedMessageClick),
                    () => OnOperationFailed(model.WeaponsListModel.GroupOpenPriceId, "TryOpenGroup()"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Buys the group with hard currency, opening the gold bank if the balance is below
        /// CurrencyRequirement.
        /// </summary>
        public void OnGroupBuyClick()
        {
            if (MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency < model.WeaponsListModel.CurrencyRequirement)
            {
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Gold);
                return;
            }

            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnGroupBuyClick"), 0.5f);
            LobbyNet.instance.RequestPurchase(model.WeaponsListModel.GroupBuyPriceId,
                result => { OnGroupBoughtSuccessful(result); },
                () =>
                {
                    OnOperationFailed(model.WeaponsListModel.GroupBuyPriceId, "(OnGroupBuyClick())");
                }
                );
        }

        /// <summary>
        /// Shows a hard-coded sync error and unlocks. Logging happens only when a price id is
        /// given, together with the caller tag in message.
        /// </summary>
        private void OnOperationFailed(ulong? priceId = null, string message = "")
        {
            if (priceId != null)
            {
                UnityEngine.Debug.LogError(string.Format("Error, when try buy item with price id: {0}. {1} ", priceId, message));
                ClientMonitor.logger.Error(Common.Debug.LogTag.Client, string.Format("Error, when try buy item with price id: {0}. {1} ", priceId, message), 0);
            }
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("ОШИБКА!", "ОШИБКА ПРИ СИНХРОНИЗАЦИИ С СЕРВЕРОМ");
            MainMenuApplication.Instance.View.LockView.Disable();
        }


        /// <summary>
        /// Analytics are sent before user info is refreshed, comparing the saved balances with the
        /// values UserInfoModel holds at that moment.
        /// </summary>
        private void OnWeaponBuySuccessful(EquipItemInfo itemInfo)
        {
            SendWeaponBuyEvent(itemInfo.Id);
            SendSpentHardCurrency(itemInfo.Id);
            SendSpentSoftCurrency(itemInfo.Id);

            MainMenuApplication.Instance.View.LockView.Disable();
            model.WeaponsListModel.UpdatePossessedWeapons();
            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
            view.ShowWeaponBought(itemInfo);
        }

        private void OnWeaponEquipSuccessful(EquipItemPossession itemPossession)
        {
            MainMenuApplication.Instance.View.LockView.Disable();
            view.ShowWeaponEquipped(itemPossession);
        }

        /// <summary>
        /// After a group opens, it immediately tries the next one. onMessageClick runs only when no
        /// further group purchase starts, so it fires once, at the end of the chain.
        /// </summary>
        private void OnGroupBoughtSuccessful(Common.Lobby.Protocol.L2C.BuyBundleResult result, Action onMessageClick = null)
        {
            MainMenuApplication.Instance.View.LockView.Disable();
            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
            view.ShowArsenalGroupOpened();
            if (!this.TryOpenGroup(onMessageClick))
            {
                if (onMessageClick != null)
                    onMessageClick();
            }
        }


        /// <summary>
        /// Spent amount = saved balance minus current balance. For example, 500 saved and 320 now
        /// reports 180, and zero or a negative result sends no event.
        /// </summary>
        private void SendSpentHardCurrency(ulong itemId)
        {
            int spentHardCurrency = hardCurrencySaved - MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;
            if (spentHardCurrency > 0)
            {
                GameEvent gameEvent = new GameEvent("spentHardCurrency");
                gameEvent.AddParam("amount", spentHardCurrency);
                gameEvent.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
                gameEvent.AddParam("target", "Weapon buy, id = " + itemId);
                ClientAnalytics.instance.SendEvent(gameEvent);
            }
        }
        /// <summary>
        /// Same as the hard currency event, but for soft currency and under its own event name.
        /// </summary>
        private void SendSpentSoftCurrency(ulong itemId)
        {
            int spentSoftCurrency = softCurrencySaved - MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency;
            if (spentSoftCurrency > 0)
            {
                GameEvent gameEvent = new GameEvent("SpentSoftCurrency");
                gameEvent.AddParam("amount", spentSoftCurrency);
                gameEvent.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
                gameEvent.AddParam("target", "weapon buy, id = " + itemId);
                ClientAnalytics.instance.SendEvent(gameEvent);
            }
        }

        /// <summary>
        /// Records the weapon id and the player level for every successful weapon purchase.
        /// </summary>
        private void SendWeaponBuyEvent(ulong itemId)
        {
            GameEvent gameEvent = new GameEvent("weaponBought");
            gameEvent.AddParam("itemId", itemId.ToString());
            gameEvent.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
            ClientAnalytics.instance.SendEvent(gameEvent);
        }

        
    }
}
