/*
 * Upgrades an owned equipment item, first buying any missing crafting materials with hard currency
 * when asked, and repairs items. On the buy-and-upgrade path, the hard price of all missing
 * materials is summed and checked against the player's balance. If the player is short, the bank
 * opens; otherwise one purchase request goes out per material entry, and materialsCount tracks how
 * many are still pending. When the last one succeeds, the currency displays are refreshed and the
 * upgrade itself is bought. Every server call raises LockView first, and the success and error
 * handlers lower it again.
 */
using System;
using System.Collections.Generic;
using Common;
using static Common.Lobby.Protocol.L2C;
using GameClient;
using GameClient.Analytics;
using GameClient.Network;
using GameClient.UI.MainMenu;
using GameClient.UI.MainMenu.Controllers.Arsenal;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using GameClient.UI.MainMenu.Views;
using GameClient.UI.MainMenu.Views.Arsenal;
using UnityEngine;

namespace GameClient.UI.MainMenu.Controllers.Arsenal
{
    /// <summary>
    /// Controller for the upgrade panel. It reaches the UI, models and network only through the
    /// MainMenuApplication and LobbyNet singletons.
    /// </summary>
    public class UpgradePanelController : IReferencingObject
    {
        private UpgradesWindowModel model;
        private UpgradeItemPanelView view;

        /// <summary>
        /// Number of material purchase requests still awaiting an answer. It rises by one per
        /// request sent and falls on each success and on each OnError call. The upgrade is
        /// requested only when a success brings it back to exactly zero, and because it is a field
        /// it carries over between clicks.
        /// </summary>
        private int materialsCount;

        public UpgradePanelController()
        {
            
        }

        /// <summary>
        /// Caches the upgrade item panel view and the upgrades window model from the application
        /// singleton.
        /// </summary>
        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.ArsenalView.UpgradeItemPanelView;
            model = MainMenuApplication.Instance.Model.ArsenalPanelModel.UpgradesWindowModel;
        }

        /// <summary>
        /// missingMaterialsCost maps each material's cost record to how many units must be bought.
        /// onCompleted is passed on and runs only after the upgrade that follows the purchases
        /// succeeds.
        /// </summary>
        public void OnBuyAndUpgradeButtonClick(EquipItemPossession possession, Dictionary<CraftMaterial.Cost, int> missingMaterialsCost, Action onCompleted)
        {
            int totalHardPriceOfMissingMaterials = 0;
            foreach (var item in missingMaterialsCost)
            {
                // Per-entry hard price times quantity. For example, entries {5 gold × 3, 4 gold ×
                // 2} give 15 + 8 = 23.
                totalHardPriceOfMissingMaterials += item.Key.HardCurrency*item.Value;
            }
            // The whole total is checked before any request is sent, so a short balance opens the
            // gold bank and no material purchase starts.
            if (MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency < totalHardPriceOfMissingMaterials)
            {
                MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Gold);
                return;
            }

            RequestPurchaiseMaterials(missingMaterialsCost, possession, onCompleted);
        }
        
        public void OnUpgradeButtonClick(EquipItemPossession possession, Action onComplete = null)
        {
            RequestUpgrade(possession, onComplete);
        }

        /// <summary>
        /// An upgrade is bought like any other item, through the recipe's price id.
        /// </summary>
        private void RequestUpgrade( EquipItemPossession possession, Action onComplete = null)
        {
            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnUpgradeClick"));
            LobbyNet.instance.RequestPurchase(possession.Recipe.PriceId,
                result =>
                {
                    // OnWeaponUpgradeSuccessful lowers the lock, so onComplete runs with the UI
                    // already unlocked.
                    OnWeaponUpgradeSuccessful(possession);
                    if (onComplete != null)
                        onComplete();
                },
                () =>
                {
                    // Called with no arguments, so OnError receives its default recipe and an id
                    // of zero.
                    OnError();
                });
        }


        /// <summary>
        /// Reports the upgrade to analytics and unlocks the UI. itemLevel is sent as the
        /// possession's Level plus one, so a Level of 2 is reported as 3.
        /// </summary>
        private void OnWeaponUpgradeSuccessful( EquipItemPossession possession)
        {
            GameEvent gameEvent = new GameEvent("weaponUpgrade");
            gameEvent.AddParam("itemId", possession.Id.ToString());
            gameEvent.AddParam("playerLevel", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
            gameEvent.AddParam("itemLevel", (possession.Level + 1).ToString());
            ClientAnalytics.instance.SendEvent(gameEvent);
            MainMenuApplication.Instance.View.LockView.Disable();
        }

        /// <summary>
        /// All material purchases are sent at once without waiting for each other, so their answers
        /// may arrive in any order. Only the counter decides when the upgrade starts.
        /// </summary>
        private void RequestPurchaiseMaterials(Dictionary<CraftMaterial.Cost, int> missingMaterialsCost, EquipItemPossession possession, Action onCompleted)
        {
            int materialsAmoutForPurchaise;
            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnMaterialPurchaiseClick"), 0.5f);
            foreach (var item in missingMaterialsCost)
            {
                // Copied per entry so that the error callback logs the price id of the material
                // that failed.
                ulong priceId = item.Key.PriceId;
                // The count of units is passed as the last argument of RequestPurchase, which buys
                // several units under one price id.
                materialsAmoutForPurchaise = item.Value;
                materialsCount++;
                LobbyNet.instance.RequestPurchase(priceId,
                     result => { OnPurchaiseMaterialSuccess(missingMaterialsCost, possession, onCompleted); },
                      () => { OnError(possession.Recipe, priceId);}, materialsAmoutForPurchaise);
            }
        }

        /// <summary>
        /// Runs once per successful material purchase. With two entries the counter goes 2 → 1 → 0,
        /// and only the second success continues.
        /// </summary>
        private void OnPurchaiseMaterialSuccess(Dictionary<CraftMaterial.Cost, int> missingMaterialsCost, EquipItemPossession possession,Action onCompleted)
        {
            materialsCount--;

            if(materialsCount == 0)
            {
                // The top panel and store model are refreshed so that the currency spent on
                // materials shows before the upgrade request goes out.
                MainMenuApplication.Instance.Controller.TopPanelController.OnUserInfoRefresh();
                MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel.OnUserInfoRefresh();
                this.RequestUpgrade(possession, onCompleted);
            }
        }

        /// <summary>
        /// Shared failure handler for both material and upgrade purchases. recipe and id identify a
        /// failed material purchase for logging.
        /// </summary>
        private void OnError(Recipe recipe = default(Recipe), ulong id = 0UL)
        {
            // Only a call carrying a recipe with a non-zero price id is written to the Unity
            // console and the client monitor log.
            if (recipe.PriceId != 0)
            {
                string errorMessage = string.Format("Can't buy some item in {0}. Error was occurred, when try buy price {1}", recipe.ToString(), id.ToString());
                UnityEngine.Debug.LogError(errorMessage);
                ClientMonitor.logger.Error(Common.Debug.LogTag.Client, errorMessage, 0);
            }
            MainMenuApplication.Instance.View.LockView.Disable();
            string header = LocalizationManager.instance.GetLocalizedValue("ErrorMessageEquipUpgradeFailedHeader");
            string message = LocalizationManager.instance.GetLocalizedValue("ErrorMessageEquipUpgradeFailedText");
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, message);
            materialsCount--;
        }

        /// <summary>
        /// Sends the repair request. Whatever the result, it lowers the lock and reloads the
        /// profile, then branches on the repair's isSuccess inside the profile callback.
        /// </summary>
        public void OnRequestRepair(EquipItemPossession possession)
        {
            MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnRepairClick"), 0.5f);
            LobbyNet.instance.RequestRepairPossession(possession.PossessionId, isSuccess => {
                MainMenuApplication.Instance.View.LockView.Disable();
                // The branch runs after the profile reload, so the success path refreshes user
                // info and arsenal data from the fresh profile before showing the repaired weapon.
                LobbyNet.instance.RequestProfile(() =>
                    {
                        var arsenalView = MainMenuApplication.Instance.View.ArsenalView;
                        if (isSuccess)
                        {
                            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                            MainMenuApplication.Instance.Controller.ArsenalController.OnUserInfoRefresh();
                            arsenalView.ShowWeaponRepaired(possession);
                        }
                        else
                        {
                            string header = LocalizationManager.instance.GetLocalizedValue("ErrorMessageRepairFailedHeader");
                            string message = LocalizationManager.instance.GetLocalizedValue("ErrorMessageRepairFailedText");
                            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, message);
                        }
                    });
                });
        }
    }
}
