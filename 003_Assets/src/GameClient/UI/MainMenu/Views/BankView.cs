/*
 * Drives the main-menu bank window. Three category tabs (Gold, Silver, Premium) each refill a
 * scrollable list of product toggles from the bank model, and the selected product decides what
 * the shared buy button does and what the cost area shows. InitReferences supplies the controller
 * and model, Awake finds child components, and Start builds the two inner helpers and wires the
 * tab callbacks, so InitReferences must have run before Start. BookmarksManager owns the tab
 * toggles and their labels, while ContentManager owns the pooled product entries and the buy
 * button's listener. Payment results arrive through the JS callbacks and are forwarded to the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Debug;
using GameClient.UI.MainMenu.Controllers;
using GameClient.Audio;
using GameClient.Resources;
using GameClient.UI.MainMenu.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class BankView : MonoBehaviour, IReferencingObject
    {
        /// <summary>
        /// Keys every tab lookup. BookmarksManager holds one toggle, label and description per
        /// value, and a value missing from those maps surfaces as NotImplementedException.
        /// </summary>
        public enum ProductCategory
        {
            Gold,
            Silver,
            Premium,
        }

        private BankController controller;
        private BankPanelModel model;

        private ContentManager contentManager;
        private BookmarksManager bookmarksManager;

        private Animator animator;
        private Button closeButton;
        private Button buyButton;

        #region IReferencingObject realization

        /// <summary>
        /// Pulls the controller and model from the application singleton. Start relies on both,
        /// since InitManagers hands the controller to ContentManager and the tab callbacks read the
        /// model's product lists.
        /// </summary>
        public void InitReferences()
        {
            controller = MainMenuApplication.Instance.Controller.BankController;
            model = MainMenuApplication.Instance.Model.BankPanelModel;
        }

        /// <summary>
        /// Each tab callback refills the product list from a different model list. Gold and Silver
        /// reach the currency overload of FillProductsInfo and Premium the premium one, chosen by
        /// the list's element type. This must run after InitManagers, because both helpers are
        /// dereferenced here.
        /// </summary>
        private void BindInteractiveElements()
        {
            closeButton.onClick.AddListener(() => controller.OnCloseButtonClick());
            bookmarksManager.AddCallback(ProductCategory.Gold,
                () => contentManager.FillProductsInfo(model.HardCurrencyProductsInfo));
            bookmarksManager.AddCallback(ProductCategory.Silver,
                () => contentManager.FillProductsInfo(model.SoftCurrencyProductsInfo));
            bookmarksManager.AddCallback(ProductCategory.Premium,
                () => contentManager.FillProductsInfo(model.PremiumProductPriceInfo));
        }

        #endregion

        /// <summary>
        /// Finds the animator and the buttons in Awake so they exist before Start, which binds the
        /// close listener.
        /// </summary>
        private void Awake()
        {
            animator = GetComponent<Animator>();
            closeButton = transform.FindChildComponent<Button>("Back*/CloseButton*");
            buyButton = transform.FindChildComponent<Button>("Back*/BuyButton*");
        }

        private void Start()
        {
            // Helpers are created before callbacks are bound; the binding step dereferences
            // bookmarksManager and captures contentManager.
            InitManagers();
            BindInteractiveElements();
        }

        private void InitManagers()
        {
            // ContentManager receives the same BankPanelModel that InitReferences stored in model,
            // read again from the singleton.
            contentManager = new ContentManager(transform, controller, MainMenuApplication.Instance.Model.BankPanelModel);
            bookmarksManager = new BookmarksManager(transform);
        }

        #region Public interface

        public void Open(ProductCategory category)
        {
            // Selecting the tab first fills the list for that category, so the content is ready
            // while the Open animation plays.
            bookmarksManager.SelectBookmark(category);
            animator.SetBool("Open", true);
        }

        public void Close()
        {
            animator.SetBool("Open", false);
        }

        /// <summary>
        /// Runs after a premium activation succeeds. It unlocks the view and shows a localized
        /// confirmation with one button that hides the message. It then rebuilds the premium list
        /// with productInfo as the item to select, so possession amounts are read from the model
        /// again.
        /// </summary>
        public void ShowPremiumActivated(PremiumProductPriceInfo productInfo)
        {
            var messagesView = MainMenuApplication.Instance.View.MessagesPanelView;
            MainMenuApplication.Instance.View.LockView.Disable();
            string header = LocalizationManager.instance.GetLocalizedValue("PremiumActivatedHeader");
            string text = LocalizationManager.instance.GetLocalizedValue("PremiumActivatedText");
            var button = new MessagesPanelView.ButtonParams()
            {
                text = LocalizationManager.instance.GetLocalizedValue("Great"),
                action = () => messagesView.HideMessage()
            };
            messagesView.ShowMessage(header, text, button);

            contentManager.FillProductsInfo(model.PremiumProductPriceInfo, productInfo);
        }

        /// <summary>
        /// Failure path of activation. It logs the price id, unlocks the view and shows the general
        /// error message with no buttons, leaving the product list as it was.
        /// </summary>
        public void ShowPremiumActivationFailed(ulong priceId)
        {
            ClientMonitor.logger.Error(LogTag.ABTesting, "Premium activation failed, priceId = " + priceId);
            MainMenuApplication.Instance.View.LockView.Disable();
            string header = LocalizationManager.instance.GetLocalizedValue("ErrorMessageGeneralHeader");
            string text = LocalizationManager.instance.GetLocalizedValue("ErrorMessageGeneralText");
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(header, text);
        }

        public void OnUserInfoRefresh()
        {
            // The null check covers a refresh that arrives before Start has built the helpers.
            // Only the Premium tab is refreshed, since premium entries show amounts the user owns.
            // Reselecting it reruns its fill callback through SelectBookmark even though the
            // toggle is already on.
            if (bookmarksManager == null || bookmarksManager.GetSelectedCategory() != ProductCategory.Premium) return;
            bookmarksManager.SelectBookmark(ProductCategory.Premium);
        }

        #endregion

        #region JS callbacks
        /// <summary>
        /// Payment results arrive here from page script; each handler only logs and notifies the
        /// controller, which decides what the view does next.
        /// </summary>
        public void OnOrderSuccess(string orderId)
        {
            ClientMonitor.logger.Trace(LogTag.Payments, "JS callback OnOrderSuccess, orderId=" + orderId);
            controller.OnPurchaseSuccess();
        }

        public void OnOrderFail(string errorCode)
        {
            ClientMonitor.logger.Trace(LogTag.Payments, "JS callback OnOrderFail: errorCode=" + errorCode);
            controller.OnPurchaseFail();
        }

        public void OnOrderCancel(string reason)
        {
            ClientMonitor.logger.Trace(LogTag.Payments, "JS callback OnOrderCancel");
            controller.OnPurchaseSuccess();
        }
        #endregion

        #region inner classes

        /// <summary>
        /// Manages the category tabs: one Toggle per category, the text label under its checkmark,
        /// and the shared description text. Turning a tab's toggle on is what triggers a content
        /// refill, through the callbacks registered by AddCallback.
        /// </summary>
        private sealed class BookmarksManager
        {
            /// <summary>
            /// Label colours for an unselected and a selected tab, applied by the toggle listeners
            /// in AddCallback.
            /// </summary>
            private static readonly Color32 disabledTextColor = new Color32(22, 7, 7, 255);
            private static readonly Color32 enabledTextColor = new Color32(243, 187, 24, 255);

            private readonly Dictionary<ProductCategory, Toggle> categoryToggles;
            private readonly Dictionary<ProductCategory, Text> categoryLabels;
            private readonly Dictionary<ProductCategory, string> categoryDescription;
            private readonly Text categoryDescriptionLabel;

            public BookmarksManager(Transform bankTransform)
            {
                categoryToggles = new Dictionary<ProductCategory, Toggle>();
                categoryLabels = new Dictionary<ProductCategory, Text>();
                // Descriptions are localized once, at construction, and reused on every tab
                // switch.
                categoryDescription = new Dictionary<ProductCategory, string>
                {
                    {ProductCategory.Gold, LocalizationManager.instance.GetLocalizedValue("HardCurrencyDescriptionBank")},
                    {ProductCategory.Silver, LocalizationManager.instance.GetLocalizedValue("SoftCurrencyDescriptionBank")},
                    {ProductCategory.Premium, LocalizationManager.instance.GetLocalizedValue("PremiumDescriptionBank")}
                };

                categoryToggles[ProductCategory.Gold] = bankTransform.FindChildComponent<Toggle>("Back*/Slots*/Gold*");
                categoryToggles[ProductCategory.Silver] = bankTransform.FindChildComponent<Toggle>("Back*/Slots*/Silver*");
                categoryToggles[ProductCategory.Premium] = bankTransform.FindChildComponent<Toggle>("Back*/Slots*/Premium*");

                categoryLabels[ProductCategory.Gold] = bankTransform.FindChildComponent<Text>("Back*/Slots*/Checkmarks*/CheckmarkGold*/slotName*");
                categoryLabels[ProductCategory.Silver] = bankTransform.FindChildComponent<Text>("Back*/Slots*/Checkmarks*/CheckmarkSilver*/slotName*");
                categoryLabels[ProductCategory.Premium] = bankTransform.FindChildComponent<Text>("Back*/Slots*/Checkmarks*/CheckmarkPremium*/slotName*");

                categoryDescriptionLabel = bankTransform.FindChildComponent<Text>("Back*/Description*/Text*");
            }

            /// <summary>
            /// Replaces any earlier listener on the category's toggle, so calling this twice for
            /// one category keeps only the last action. Turning on runs the action first, then
            /// highlights the label and shows the description; turning off only dims the label. The
            /// outer catch covers a category with no toggle at registration time, and the inner one
            /// fires later, inside the listener, when the description is missing.
            /// </summary>
            public void AddCallback(ProductCategory category, Action action)
            {
                try
                {
                    categoryToggles[category].onValueChanged.RemoveAllListeners();
                    categoryToggles[category].onValueChanged.AddListener(isOn =>
                    {
                        if (isOn)
                        {
                            action();
                            categoryLabels[category].color = enabledTextColor;
                            try
                            {
                                categoryDescriptionLabel.text = categoryDescription[category];
                            }
                            catch (KeyNotFoundException)
                            {
                                throw new NotImplementedException("There isn't description for category: "
                                                                  + category);
                            }
                        }
                        else
                        {
                            categoryLabels[category].color = disabledTextColor;
                        }
                    });
                }
                catch (KeyNotFoundException)
                {
                    throw new NotImplementedException("Itsn't realized bookmark for category: "
                                                      + category);
                }
            }

            public void SelectBookmark(ProductCategory category)
            {
                try
                {
                    // Unity's Toggle raises onValueChanged only when isOn actually changes, so an
                    // already selected tab is invoked directly. Otherwise reopening the bank on
                    // the current tab would not refill the list.
                    if (categoryToggles[category].isOn)
                    {
                        categoryToggles[category].onValueChanged.Invoke(true);
                    }
                    else
                    {
                        categoryToggles[category].isOn = true;
                    }
                }
                catch (KeyNotFoundException)
                {
                    throw new NotImplementedException("Itsn't realized bookmark for category: "
                                                      + category);
                }
            }

            /// <summary>
            /// Returns the first toggle found on; if none is on, Silver is reported.
            /// </summary>
            public ProductCategory GetSelectedCategory()
            {
                foreach (var category in categoryToggles)
                {
                    if (category.Value.isOn)
                    {
                        return category.Key;
                    }
                }

                return ProductCategory.Silver;
            }
        }

        /// <summary>
        /// Builds the product list for the active tab from pooled BankProduct entries. It keeps the
        /// buy button, cost text, static cost caption and currency image in step with whichever
        /// product toggle is on. Every entry joins one ToggleGroup in the content container, so
        /// turning one on turns the previously selected one off.
        /// </summary>
        private sealed class ContentManager
        {
            private PrefabButtonsManager<BankProduct> prefabs;

            private Transform productsContainter;
            private BankController controller;
            private BankPanelModel model;

            private ToggleGroup toggleGroup;

            private Button buyButton;
            private Text buyButtonLabel;
            private Text costLabel;
            private Text costLabelStatic;
            private Image costCurrencyImage;

            /// <summary>
            /// Highlight colour for numbers in product names and costs, written as hex into
            /// rich-text colour tags.
            /// </summary>
            private Color32 digitsColor = new Color32(245, 182, 29, 255);

            public ContentManager(Transform bankTransform, BankController controller, BankPanelModel model)
            {
                this.controller = controller;
                this.model = model;

                productsContainter = bankTransform.FindChildComponent<Transform>("Back*/ContentScrollView*/Content*");
                toggleGroup = productsContainter.GetComponent<ToggleGroup>();
                // The pool container's first child is the template cloned for new entries; see
                // InitPrefabsManager.
                var poolContainer = bankTransform.FindChild("Back*/ContentScrollView*/PrefabsPool*");

                buyButton = bankTransform.FindChildComponent<Button>("Back*/BuyButton*");
                costLabel = bankTransform.FindChildComponent<Text>("Back*/Description*/CostContainer*/Cost*");
                costLabelStatic = bankTransform.FindChildComponent<Text>("Back*/Description*/CostStatic*");
                buyButtonLabel = bankTransform.FindChildComponent<Text>("Back*/BuyButton*/Text*");
                costCurrencyImage = bankTransform.FindChildComponent<Image>("Back*/Description*/CostContainer*/CurrencyImage*");

                // InitPrefabsManager must come first, because FillPrefabsManager adds to the
                // manager it creates.
                InitPrefabsManager(poolContainer);
                FillPrefabsManager(poolContainer);
            }

            #region public

            /// <summary>
            /// Rebuilds the list for a currency tab. An empty list disables the buy button and
            /// clears the cost. The first product is selected only when no itemToSelect is given;
            /// otherwise a later product with a matching ProductId is selected. Example: with three
            /// products and itemToSelect null, products[0] is selected. With itemToSelect carrying
            /// products[2]'s id, products[0] is added unselected and products[2] is turned on.
            /// </summary>
            public void FillProductsInfo(List<CurrencyProductPriceInfo> products,
                CurrencyProductPriceInfo itemToSelect = null)
            {
                ClearContent();
                if (products.Count == 0)
                {
                    buyButton.interactable = false;
                    costLabel.text = "";
                }

                if (products.Count != 0)
                {
                    AddCurrencyProduct(products[0], itemToSelect == null);
                }

                if (itemToSelect == null)
                {
                    // A new default instance is created so the loop below can read ProductId
                    // without a null check.
                    itemToSelect = new CurrencyProductPriceInfo();
                }

                for (int i = 1; i < products.Count; i++)
                {
                    AddCurrencyProduct(products[i], itemToSelect.ProductId == products[i].ProductId);
                }
            }

            /// <summary>
            /// Follows the currency overload, but products are matched by
            /// AlternativeCurrencyPriceId and an empty list is also logged as a warning.
            /// </summary>
            public void FillProductsInfo(List<PremiumProductPriceInfo> products,
                PremiumProductPriceInfo itemToSelect = null)
            {
                ClearContent();
                if (products.Count == 0)
                {
                    buyButton.interactable = false;
                    costLabel.text = "";
                }

                if (products.Count != 0)
                {
                    AddPremiumProduct(products[0], itemToSelect == null);
                }
                else
                {
                    ClientMonitor.logger.Warning(LogTag.ABTesting, "There aren't bundles to buy premium");
                }

                if (itemToSelect == null)
                {
                    itemToSelect = new PremiumProductPriceInfo();
                }

                for (int i = 1; i < products.Count; i++)
                {
                    AddPremiumProduct(products[i], itemToSelect.AlternativeCurrencyPriceId == products[i].AlternativeCurrencyPriceId);
                }
            }

            #endregion

            /// <summary>
            /// Takes a pooled entry, parents it under the content container without keeping world
            /// position, and fills the name with coloured digits, the cost and the icon. The
            /// listener rebinds the shared buy button on every change. It clears the button first;
            /// on selection it binds a currency purchase of this ProductId and shows the cost, and
            /// on deselection it disables the button and clears the cost.
            /// </summary>
            private void AddCurrencyProduct(CurrencyProductPriceInfo priceInfo, bool select = false)
            {
                var button = prefabs.Take();
                button.Transform.SetParent(productsContainter, false);

                button.ProductLabel.text = AddColorNodeToDigits(priceInfo.ProductName, digitsColor);
                // Format arguments 2 to 5 are the colour bytes in uppercase hex, giving a tag such
                // as #F5B61DFF around the cost number.
                button.CostLabel.text = string.Format("<color=#{2:X}{3:X}{4:X}{5:X}>{0}</color> {1}", priceInfo.Cost.ToString(), priceInfo.LocalizedCurrencyName,
                    digitsColor.r, digitsColor.g, digitsColor.b, digitsColor.a);

                button.Image.DownloadIcon(priceInfo.BundleName, ResourceType.Icon);

                button.Toggle.onValueChanged.AddListener(delegate(bool isOn)
                {
                    buyButton.onClick.RemoveAllListeners();
                    if (isOn)
                    {
                        buyButton.onClick.AddListener(() => MainMenuApplication.Instance.Controller.BankController.OnCurrencyBuyButtonClick(priceInfo.ProductId));
                        costLabel.text = string.Format("<color=#{2:X}{3:X}{4:X}{5:X}>{0}</color> {1}", priceInfo.Cost.ToString(), priceInfo.LocalizedCurrencyName,
                            digitsColor.r, digitsColor.g, digitsColor.b, digitsColor.a);
                        costCurrencyImage.gameObject.SetActive(false);
                        costLabelStatic.enabled = true;

                        buyButton.interactable = true;
                        buyButtonLabel.text = LocalizationManager.instance.GetLocalizedValue("Buy");
                    }
                    else
                    {
                        buyButton.interactable = false;
                        costLabel.text = "";
                    }
                });

                button.Toggle.group = toggleGroup;
                // A toggle that is already on is invoked directly, because setting isOn to its
                // current value would not raise onValueChanged.
                if (!select) return;

                if (button.Toggle.isOn)
                {
                    button.Toggle.onValueChanged.Invoke(true);
                }
                else
                {
                    button.Toggle.isOn = true;
                }
            }

            /// <summary>
            /// A premium entry takes one of two forms, depending on how much of the alternative
            /// currency the model says the user holds. With a non-zero amount it shows that amount
            /// and the buy button reads Activate with no cost. With zero it shows the hard currency
            /// cost and the currency icon. Both forms bind the buy button to OnPremiumActivateClick
            /// with this priceInfo.
            /// </summary>
            private void AddPremiumProduct(PremiumProductPriceInfo priceInfo, bool select = false)
            {
                var button = prefabs.Take();
                button.Transform.SetParent(productsContainter, false);

                button.ProductLabel.text = AddColorNodeToDigits(priceInfo.ProductName, digitsColor);
                
                button.Image.DownloadIcon(priceInfo.BundleName, ResourceType.Icon);

                button.Toggle.group = toggleGroup;

                int currencyAmount = model.GetItemPossessionAmount(priceInfo.AlternativeCurrencyId);
                if (currencyAmount != 0)
                {
                    button.CurrencyImage.gameObject.SetActive(false);
                    button.CostLabel.text = string.Format(LocalizationManager.instance.GetLocalizedValue("YouHaveXBank"), currencyAmount);

                    button.Toggle.onValueChanged.AddListener(delegate (bool isOn)
                    {
                        buyButton.onClick.RemoveAllListeners();
                        if (isOn)
                        {
                            buyButton.onClick.AddListener(() => MainMenuApplication.Instance.Controller.BankController.OnPremiumActivateClick(priceInfo));
                            costLabel.text = "";
                            costLabelStatic.enabled = false;
                            costCurrencyImage.gameObject.SetActive(false);

                            buyButton.interactable = true;
                            buyButtonLabel.text = LocalizationManager.instance.GetLocalizedValue("Activate");
                        }
                        else
                        {
                            // On deselection only the button is disabled; the cost text is left
                            // for the next selected entry or the empty-list path to overwrite.
                            buyButton.interactable = false;
                        }
                    });
                }
                else
                {
                    button.CurrencyImage.gameObject.SetActive(true);
                    button.CostLabel.text = priceInfo.HardCurrencyCost.ToString();

                    button.Toggle.onValueChanged.AddListener(delegate (bool isOn)
                    {
                        buyButton.onClick.RemoveAllListeners();
                        if (isOn)
                        {
                            buyButton.onClick.AddListener(() => MainMenuApplication.Instance.Controller.BankController.OnPremiumActivateClick(priceInfo));
                            costLabel.text = priceInfo.HardCurrencyCost.ToString();
                            costLabelStatic.enabled = true;
                            costCurrencyImage.gameObject.SetActive(true);

                            buyButton.interactable = true;
                            buyButtonLabel.text = LocalizationManager.instance.GetLocalizedValue("Activate");
                        }
                        else
                        {
                            buyButton.interactable = false;
                        }
                    });
                }

                if (select)
                {
                    if (button.Toggle.isOn)
                    {
                        button.Toggle.onValueChanged.Invoke(true);
                    }
                    else
                    {
                        button.Toggle.isOn = true;
                    }
                }
            }

            /// <summary>
            /// Hides every pooled entry. BankProduct.OnPrefabHide drops toggle listeners and group
            /// membership, which reused entries need before they get new bindings.
            /// </summary>
            private void ClearContent()
            {
                prefabs.HideAll();
            }

            /// <summary>
            /// Wraps each run of digits in a colour tag. The closing tag is appended after the
            /// first non-digit that follows a run, and at the end if the string ends in a digit.
            /// Example: "100 Gold" gives "&lt;color=#F5B61DFF&gt;100 &lt;/color&gt;Gold". str[0] is
            /// read without a length check, so the name must be non-empty.
            /// </summary>
            private string AddColorNodeToDigits(string str, Color32 color)
            {
                string colorString = string.Format("<color=#{0:X}{1:X}{2:X}{3:X}>", color.r, color.g, color.b, color.a);
                string unColorString = "</color>";

                var result = new StringBuilder();
                if (Char.IsDigit(str[0]))
                {
                    result.Append(colorString);
                }
                result.Append(str[0]);
                for (var i = 1; i < str.Length; i++)
                {
                    if (Char.IsDigit(str[i]) && !Char.IsDigit(str[i - 1]))
                    {
                        result.Append(colorString);
                        result.Append(str[i]);
                    }
                    else if (!Char.IsDigit(str[i]) && Char.IsDigit(str[i - 1]))
                    {
                        result.Append(str[i]);
                        result.Append(unColorString);
                    }
                    else
                    {
                        result.Append(str[i]);
                    }
                }
                if (Char.IsDigit(str[str.Length - 1]))
                {
                    result.Append(unColorString);
                }
                return result.ToString();
            }

            #region PrefabsManager realization

            /// <summary>
            /// The factory clones the pool's first child, so every new entry has the hierarchy that
            /// BankProduct's constructor searches.
            /// </summary>
            private void InitPrefabsManager(Transform poolContainer)
            {
                var bankProductPrefab = poolContainer.GetChild(0).gameObject;
                Func<BankProduct> prefabFactory = () =>
                {
                    var gameObject = GameObject.Instantiate(bankProductPrefab);
                    var buttonTransform = gameObject.transform;
                    return new BankProduct(buttonTransform);
                };
                prefabs = new PrefabButtonsManager<BankProduct>(poolContainer, prefabFactory);
            }

            /// <summary>
            /// Wraps every existing child of the pool, the template included, as an available
            /// entry.
            /// </summary>
            private void FillPrefabsManager(Transform poolTransform)
            {
                foreach (Transform buttonTransform in poolTransform)
                {
                    prefabs.AddItemIntoPool(new BankProduct(buttonTransform));
                }
            }

            /// <summary>
            /// Caches the child components of one product entry, found by relative paths, so the
            /// list code can fill them without searching again.
            /// </summary>
            private sealed class BankProduct : IPrefabButton
            {
                public BankProduct(Transform transform)
                {
                    Transform = transform;
                    Toggle = transform.GetComponent<Toggle>();
                    Image = transform.FindChildComponent<DownloadableIcon>("ImageFillZone*/Image*");
                    CostLabel = transform.FindChildComponent<Text>("CostContainer*/CostText*");
                    ProductLabel = transform.FindChildComponent<Text>("AmountText*");
                    CurrencyImage = transform.FindChildComponent<Image>("CostContainer*/CurrencyImage*");
                }
                public Transform Transform{ get; private set; }
                public Toggle Toggle { get; private set; }
                public DownloadableIcon Image { get; private set; }
                public Text CostLabel { get; private set; }
                public Image CurrencyImage { get; private set; }
                public Text ProductLabel { get; private set; }

                /// <summary>
                /// Entries are reused, so clearing listeners and the group keeps a hidden entry
                /// from rebinding the buy button or staying in the toggle group.
                /// </summary>
                public void OnPrefabHide()
                {
                    Toggle.onValueChanged.RemoveAllListeners();
                    Toggle.group = null;
                }
            }

            #endregion
        }

        #endregion
    }
}
