/*
 * Runs the currency bank. It registers store products with Unity IAP and builds the soft and hard
 * currency price lists shown by the bank model. It also starts real-money purchases and activates
 * premium with an owned item or with hard currency. The constructor prepares one query over items
 * carrying a ProductGoogle component, registers each as a consumable and starts Unity IAP
 * initialization. OnInitialized then stores the store controller and fills the price lists.
 * ProcessPurchase hands each receipt to LobbyNet and returns Pending, confirming the purchase only
 * after the server accepts it and the profile reloads. OnPurchaseSuccess reloads the profile and
 * reports received currency against balances saved at the buy click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameClient.Network;
using GameClient.UI.MainMenu;
using ES;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Views;
using Common;
using Common.Debug;
using UnityEngine.Purchasing;
using UnityEngine;
using GameClient.Audio;
using GameClient.Managers;
using static Common.Lobby.Protocol.L2C;

namespace GameClient.UI.MainMenu.Controllers
{
    public class BankController : IReferencingObject, IStoreListener
    {
        private BankView view;
        private BankPanelModel model;

        /// <summary>
        /// Saved in OnCurrencyBuyButtonClick; SendHardCurrencyReceived and SendSoftCurrencyReceived
        /// subtract them from the balances after the profile reload.
        /// </summary>
        private int lastSavedHardCurrencyAmount;
        private int lastSavedSoftCurrencyAmount;

        /// <summary>
        /// Both are assigned only in OnInitialized, and IsInitialized requires both. Buying and
        /// price filling therefore do nothing until the store is ready.
        /// </summary>
        private IStoreController m_StoreController;
        private IExtensionProvider m_StoreExtensionProvider;

        /// <summary>
        /// Built in the constructor as closures so they can share the prepared product query and
        /// the configuration builder without keeping those in fields.
        /// </summary>
        private Action InitializeProducts;
        private Action<List<CurrencyProductPriceInfo>, List<CurrencyProductPriceInfo>> FillProductInfo;

        public BankController()
        {
            // This single builder is captured by InitializeProducts; every product is added to it
            // before UnityPurchasing.Initialize receives it.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Prepared once against LobbyNet's query executor; it walks items joined with
            // ItemTables that have a ProductGoogle component and yields each item id.
            var productQuery = new Query().Join<ItemTables>().Components<ProductGoogle>(ts => ts.productGoogle).Prepare(LobbyNet.instance.queryExecutor);

            InitializeProducts = () =>
            {
                productQuery.Exec(LobbyNet.instance.Items, (ulong productId, ref ProductGoogle productGoogle) =>
                {
                    // The numeric item id, as a string, serves as the store product id;
                    // FillProductInfo and BuyProduct look products up by the same string form.
                    builder.AddProduct(productId.ToString(), ProductType.Consumable);
                });

                // Initialization is asynchronous, with this controller as the listener, so the
                // outcome arrives through OnInitialized or OnInitializeFailed.
                UnityPurchasing.Initialize(this, builder);
            };

            FillProductInfo = (softCurrencyInfo, hardCurrencyInfo) =>
            {
                // Both lists are cleared on every call, so they are rebuilt rather than appended
                // to, and they stay empty while the store is not initialized.
                softCurrencyInfo.Clear();
                hardCurrencyInfo.Clear();

                if (!IsInitialized())
                {
                    return;
                }
                productQuery.Exec(LobbyNet.instance.Items, (ulong productBundleId, ref ProductGoogle productGoogle) =>
                {
                    Product product = m_StoreController.products.WithID(productBundleId.ToString());
                    //get bundle content
                    List<BundleContent> bundle = ItemsManager.Instance.GetBundleContentByBundleId(productBundleId);

                    // Only bundles with exactly one entry are priced. The entry goes to the hard
                    // or soft list by its item id, and an entry holding any other item is skipped
                    // without a message. Bundles with zero or several entries log a warning
                    // instead.
                    if (bundle.Count == 1)
                    {
                        var meta = m_StoreController.products.WithID(productBundleId.ToString()).metadata;
                        string bundleName = ItemsManager.Instance.GetBundleNameById(bundle[0].bundle);

                        if (bundle[0].item == ItemsManager.Instance.HardCurrencyId)
                        {
                            Debug.Log("Hard: " + meta.localizedTitle);
                            // The currency amount comes from the bundle entry; the price text and
                            // ISO currency code come from the store's localized metadata.
                            hardCurrencyInfo.Add(new CurrencyProductPriceInfo(bundle[0].amount, meta.localizedPrice, productBundleId, bundleName, meta.isoCurrencyCode)); 
                        }
                        else if (bundle[0].item == ItemsManager.Instance.SoftCurrencyId)
                        {
                            Debug.Log("Soft: " + meta.localizedTitle);
                            softCurrencyInfo.Add(new CurrencyProductPriceInfo(bundle[0].amount, meta.localizedPrice, productBundleId, bundleName, meta.isoCurrencyCode)); 
                        }
                    }
                    else
                        Debug.LogWarning(string.Format("Currency bundle cuntent contains not 1 item!, productGoogle = '{0}'", productBundleId));
                });
                // Both lists are sorted ascending by Cost; for example, products costing 5, 1 and
                // 3 end up in the order 1, 3, 5.
                softCurrencyInfo.Sort( (product1, product2) => product1.Cost.CompareTo(product2.Cost) ); 
                hardCurrencyInfo.Sort( (product1, product2) => product1.Cost.CompareTo(product2.Cost) );
            };

            // Store initialization starts as soon as the controller is constructed, which can be
            // before InitReferences sets the model.
            InitializeProducts();
        }

        #region Interface realizations
        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.BankView;
            model = MainMenuApplication.Instance.Model.BankPanelModel;
        } 
        #endregion

        #region Programm intereaction
        public void OnCloseButtonClick()
        {
            view.Close();
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }

        public void OnCurrencyBuyButtonClick(ulong productId)
        {
            // Traces the product id under the Payment tag before buying.
            ClientMonitor.logger.Trace(LogTag.Payment, "Call JS VkOrder(), productId =" + productId);

            // Both balances are saved before buying so OnProfileRequested can later report how
            // much currency arrived.
            lastSavedHardCurrencyAmount = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;
            lastSavedSoftCurrencyAmount = MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency;
            BuyProduct(productId.ToString());
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }

        /// <summary>
        /// Premium is activated with a held premium item when the possession count for
        /// AlternativeCurrencyId is nonzero, and with hard currency otherwise.
        /// </summary>
        public void OnPremiumActivateClick(PremiumProductPriceInfo productInfo)
        {
            var bankModel = MainMenuApplication.Instance.Model.BankPanelModel;
            var userInfoModel = MainMenuApplication.Instance.Model.UserInfoModel;

            var lockView = MainMenuApplication.Instance.View.LockView;
            var bankView = MainMenuApplication.Instance.View.BankView;

            //если есть нужное количество конкретной премии
            if (bankModel.GetItemPossessionAmount(productInfo.AlternativeCurrencyId) != 0)
            {
                lockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageGeneral"), 1f);

                ulong recipeId = productInfo.AlternativeCurrencyPriceId;
                // Success shows the activation in the bank view and refreshes the shared user
                // info.
                Action OnPurchaiseSucceed = () =>        //call if purchaise was succesfull
                {
                    bankView.ShowPremiumActivated(productInfo);

                    MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                };
                Action OnPurchaiseFailed = () =>     //call if purchaise was failed
                {
                    // On failure the profile is requested again, and the failure is shown only
                    // after it returns.
                    LobbyNet.instance.RequestProfile(() =>
                    {
                        bankView.ShowPremiumActivationFailed(productInfo.AlternativeCurrencyPriceId);
                    });
                };
                RequestPurchaisePremium(recipeId, OnPurchaiseSucceed, OnPurchaiseFailed);
            }
            else
            {
                // A hard balance below the cost, for example 40 against 50, opens the bank on the
                // gold category and returns without sending a request.
                if (userInfoModel.HardCurrency < productInfo.HardCurrencyCost)
                {
                    bankView.Open(BankView.ProductCategory.Gold);
                    return;
                }

                // The hard currency path buys with the hard currency price id instead of the
                // alternative one.
                ulong recipeId = productInfo.HardCurrencyPriceId;
                Action OnPurchaiseSucceed = () =>        //call if purchaise was succesfull
                {
                    bankView.ShowPremiumActivated(productInfo);

                    MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
                };
                Action OnPurchaiseFailed = () =>     //call if purchaise was failed
                {
                    LobbyNet.instance.RequestProfile(() =>
                    {
                        bankView.ShowPremiumActivationFailed(productInfo.AlternativeCurrencyPriceId);
                    });
                };
                RequestPurchaisePremium(recipeId, OnPurchaiseSucceed, OnPurchaiseFailed);
            }

        }

        private void RequestPurchaisePremium(ulong priceId, Action onSuccess, Action onFailed)
        {
            // Adapts RequestPurchase to plain success and failure actions; the bundle result is
            // not passed on.
            var bankView = MainMenuApplication.Instance.View.BankView;

            LobbyNet.instance.RequestPurchase(priceId,
                bundleResult =>
                {
                    onSuccess();
                },
                onFailed,
                1);
        }

        public void OnUserInfoRefresh()
        {
            // Rebuilds both price lists in the model before the view redraws from them.
            FillProductInfo(model.SoftCurrencyProductsInfo, model.HardCurrencyProductsInfo);
            view.OnUserInfoRefresh();
        }

        private void OnProfileRequested()
        {
            // Refreshes the displayed user info, then sends the received-currency events against
            // the balances saved at the buy click.
            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();

            SendHardCurrencyReceived();
            SendSoftCurrencyReceived();
        }
        #endregion

        #region Submits
        public void OnPurchaseSuccess()
        {
            // The profile is reloaded first, so the received amounts are computed from the
            // server's current balances.
            LobbyNet.instance.RequestProfile(OnProfileRequested);
        }

        public void OnPurchaseFail()
        {
            // Shows a fixed header and text that are not taken from LocalizationManager.
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("ОШИБКА!", "Покупка не удалась");
        }
        #endregion

        #region GooglePlayStore IStoreListener functions

        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyProduct(string productId)
        {
            // A purchase needs an initialized store and a non-empty VKUserID, which is passed to
            // InitiatePurchase as the developer payload.
            if (IsInitialized() && LoginManager.instance != null && !String.IsNullOrEmpty(LoginManager.instance.VKUserID))
            {
                Product product = m_StoreController.products.WithID(productId);

                // A product that is not found or not purchasable is only logged; no message
                // reaches the user.
                if (product != null && product.availableToPurchase)
                    m_StoreController.InitiatePurchase(product, LoginManager.instance.VKUserID);
                else
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
            else
                Debug.Log("BuyProductID FAIL. Not initialized.");
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restoring runs only on iPhone and OSX players, through the Apple extension; on every
            // other platform it logs and stops.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                        ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Stored before the lists are filled, so IsInitialized is already true inside
            // FillProductInfo.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            // Initialization can finish before InitReferences has run, so the model is fetched
            // here when it is still null.
            if (model == null)
            {
                model = MainMenuApplication.Instance.Model.BankPanelModel;
            }
            FillProductInfo(model.SoftCurrencyProductsInfo, model.HardCurrencyProductsInfo);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // The receipt goes to LobbyNet. After the server accepts it and the profile reloads,
            // the screen unlocks and all user info refreshes, and only then is the pending
            // purchase confirmed with the store.
            LobbyNet.instance.BuyProductGoogle(args.purchasedProduct.receipt, () =>
            {
                LobbyNet.instance.RequestProfile(() =>
                {
                    MainMenuApplication.Instance.View.LockView.Disable();
                    MainMenuApplication.Instance.Controller.OnUserInfoRefresh();
                    m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
                });
            });
            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Unlocks the screen and logs the store-specific product id with the reason; no
            // message is shown to the user.
            MainMenuApplication.Instance.View.LockView.Disable();
            Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        #endregion GooglePlayStore IStoreListener functions

        private void SendHardCurrencyReceived()
        {
            // Only a positive gain is reported; for example, 100 saved and 600 now sends 500,
            // while zero or a negative difference sends nothing.
            int receivedAmount = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency - lastSavedHardCurrencyAmount;

            if (receivedAmount > 0)
            {
                Analytics.GameEvent ev = new Analytics.GameEvent("hardCurrencyReceived");
                ev.AddParam("level", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
                ev.AddParam("amount", receivedAmount.ToString());
                ev.AddParam("source", "bank");

                GameClient.Analytics.ClientAnalytics.instance.SendEvent(ev);
            }
        }

        private void SendSoftCurrencyReceived()
        {
            // Same rule for soft currency, with the source always reported as "bank".
            int receivedAmount = MainMenuApplication.Instance.Model.UserInfoModel.SoftCurrency - lastSavedSoftCurrencyAmount;

            if (receivedAmount > 0)
            {
                Analytics.GameEvent ev = new GameClient.Analytics.GameEvent("softCurrencyReceived");
                ev.AddParam("level", MainMenuApplication.Instance.Model.UserInfoModel.UserLevel.ToString());
                ev.AddParam("amount", receivedAmount.ToString());
                ev.AddParam("source", "bank");

                GameClient.Analytics.ClientAnalytics.instance.SendEvent(ev);
            }
        }
    }
}
