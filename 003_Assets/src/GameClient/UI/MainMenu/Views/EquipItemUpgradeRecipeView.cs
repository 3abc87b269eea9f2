/*
 * Builds the materials panel for upgrading or creating an owned equipment item, and wires its
 * single action button. Awake binds the child objects, sets up a pool of material buttons from the
 * PrefabsPool children, and caches the localized labels. ShowRecipe first returns every pooled
 * button. It then takes one button per required material, compares the required amount with the
 * player's stored amount, and sums the hard-currency cost of any shortfall. Whether there is a
 * shortfall decides if the action button calls the plain upgrade handler, or the buy-and-upgrade
 * handler with a dictionary of what is missing. DisableRecipe returns the buttons and deactivates
 * the widget.
 */
using System;
using System.Collections.Generic;
using Common.Debug;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    /// <summary>
    /// Виджет крафта предметов.
    /// </summary>
    public sealed class EquipItemUpgradeRecipeView : MonoBehaviour
    {
        #region Nested types

        /// <summary>
        /// Вспомогательный класс для отображения информации о предмете крафта.
        /// </summary>
        private sealed class MaterialButtonObject : IPrefabButton
        {
            #region Consts

            /// <summary>
            /// These are the rich-text colors SetCounterLabel chooses between: the first when the
            /// owned amount meets the requirement, the second when it falls short.
            /// </summary>
            private const string isEnoughtResourcesColor = "#009600ff";
            private const string isInsufficientlyResourcesColor = "#960000ff";

            #endregion

            private DownloadableIcon icon;
            private Text amountLabel;
            private SelectableItemHandler pointerHandler;

            /// <summary>
            /// Looks up the icon and counter text under fixed child paths relative to the given
            /// transform, so the prefab's children must keep those names for the lookups to find
            /// them.
            /// </summary>
            public MaterialButtonObject(Transform bTransform)
            {
                Transform = bTransform;
                pointerHandler = bTransform.GetComponent<SelectableItemHandler>();
                icon = bTransform.FindChildComponent<DownloadableIcon>("ImageFill*/Image*");
                amountLabel = bTransform.FindChildComponent<Text>("CounterBg*/CounterText*");
            }

            public Transform Transform { get; private set; }

            /// <summary>
            /// Обновляет графический счетчик.
            /// </summary>
            public void SetCounterLabel(int possessionAmount, int possessionRequirement)
            {
                // Only a strictly smaller owned amount counts as short. Example: owned 2 of 5
                // gives "<color=#960000ff>2</color>/5", while owned 5 of 5 uses the other color.
                string color = possessionAmount < possessionRequirement ? isInsufficientlyResourcesColor : isEnoughtResourcesColor;
                amountLabel.text = string.Format("<color={2}>{0}</color>/{1}", possessionAmount, possessionRequirement, color);
            }

            /// <summary>
            /// Скачивает иконку предмета.
            /// </summary>
            public void DownloadIcon(BaseItemInfo item)
            {
                icon.DownloadIcon(item);
            }

            public void SetParentObject(Transform parent)
            {
                // Passing false for worldPositionStays keeps the prefab's local layout when the
                // button moves into the grid, instead of preserving its world position.
                Transform.SetParent(parent, false);
            }

            public void SetOnClickCallback(Action callback)
            {
                pointerHandler.OnPointerDownCallback = callback;
            }

            public void OnPrefabHide()
            {
                // Clears the pointer callback, so a button back in the pool no longer invokes the
                // handler captured for an earlier material.
                pointerHandler.OnPointerDownCallback = null;
            }
        }

        #endregion Nested types

        /// <summary>
        /// Кнопка апгрейда/покупки/крафта предмета.
        /// </summary>
        private Button upgradeButton;

        /// <summary>
        /// Трансформ для грида матриалов для апгрейда.
        /// </summary>
        private Transform recipeGridTransform;

        /// <summary>
        /// Загаловок секции
        /// </summary>
        private Text header;

        /// <summary>
        /// Лэйбл кнопки улучшения.
        /// </summary>
        private Text upgradeButtonLabel;

        /// <summary>
        /// Цена апгрейда.
        /// </summary>
        private Text costLabel;

        /// <summary>
        /// Картинка валюты для апгрейда.
        /// </summary>
        private Image currencyImage;

        /// <summary>
        /// Объект с префабами для машины состояний.
        /// </summary>
        private Transform prefabsPoolTransform;

        /// <summary>
        /// Машина стостояний префабов.
        /// </summary>
        private PrefabButtonsManager<MaterialButtonObject> prefabsManager;

        #region Кешированные локализованные строки

        private string buyLocalizedStr;
        private string upgradeLocalizedStr;
        private string createLocalizedStr;

        #endregion

        /// <summary>
        /// Отображает интерфейс для помощи в обновлении предмета или его создании.
        /// </summary>
        public void ShowRecipe(EquipItemPossession possession, Action<CraftMaterial> onMaterialClick = null, 
            Action onUpgradeCompleted = null)
        {
            // Returns all previously shown material buttons to the pool before taking new ones, so
            // repeated calls do not pile up buttons in the grid.
            prefabsManager.HideAll();
            // The header is hidden for level-0 possessions, which this method treats as not yet
            // created (see the create label below).
            header.enabled = possession.Level != 0;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Holds each short material's Price as key and its missing count as value, and is
            // handed to the buy-and-upgrade handler.
            var prices = new Dictionary<CraftMaterial.Cost, int>();

            var materialPossessions = MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel.MaterialPossessions;
            int totalPrice = 0;
            // Becomes false as soon as any material is short. When MaterialRequirements is null,
            // the error is logged and the flag stays true, so the plain upgrade path is wired.
            bool isEnoughtSpaceForUpgrade = true;

            var recipe = possession.Recipe;
            if (recipe.MaterialRequirements == null)
            {
                ClientMonitor.instance.Log.Error(LogTag.Client, "recipe.MaterialRequirements == null");
            }
            else
            {
                foreach (var material in possession.Recipe.MaterialRequirements)
                {
                    // A material the player has never had has no entry, so Find returns null and
                    // the owned amount stays 0.
                    var materialPossession = materialPossessions.Find(matPos => matPos.Id == material.Id);
                    int matPosAmount = 0;

                    var button = prefabsManager.Take();
                    button.SetParentObject(recipeGridTransform);
                    if (onMaterialClick != null)
                    {
                        // The callback is set only when a handler was supplied, and each button's
                        // callback passes the material from its own iteration.
                        button.SetOnClickCallback(() => { onMaterialClick(material); });
                    }

                    button.DownloadIcon(material);

                    if (materialPossession != null)
                    {
                        matPosAmount = materialPossession.Amount;
                    }

                    button.SetCounterLabel(matPosAmount, material.Amount);

                    // Example: required 5, owned 2, HardCurrency price 10. This gives a shortfall
                    // of 3, stores 3 under that Price, and adds 30 to totalPrice. Owning 5 or more
                    // adds nothing.
                    var notPossessedAmountOfMaterial = material.Amount - matPosAmount;
                    if (notPossessedAmountOfMaterial > 0)
                    {
                        prices.Add(material.Price, notPossessedAmountOfMaterial);
                        isEnoughtSpaceForUpgrade = false;
                        totalPrice += material.Price.HardCurrency * notPossessedAmountOfMaterial;
                    }
                }
            }

            // Removes listeners added by earlier calls, so one click does not also fire handlers
            // for a previously shown possession.
            upgradeButton.onClick.RemoveAllListeners();
            if (isEnoughtSpaceForUpgrade)
            {
                costLabel.enabled = false;
                currencyImage.enabled = false;
                upgradeButton.onClick.AddListener(() => { MainMenuApplication.Instance.Controller.ArsenalController.UpgradePanelController.OnUpgradeButtonClick(possession, onUpgradeCompleted); });
                // With every material owned, a level-0 item shows the create label and any other
                // level shows the upgrade label.
                if (possession.Level == 0)
                {
                    upgradeButtonLabel.text = createLocalizedStr;
                }
                else
                {
                    upgradeButtonLabel.text = upgradeLocalizedStr;
                }
            }
            else
            {
                costLabel.enabled = true;
                // Shows the summed hard-currency cost of all missing materials next to the
                // currency image.
                costLabel.text = totalPrice.ToString();
                currencyImage.enabled = true;
                upgradeButton.onClick.AddListener(() => { MainMenuApplication.Instance.Controller.ArsenalController.UpgradePanelController.OnBuyAndUpgradeButtonClick(possession, prices, onUpgradeCompleted); });
                // With materials missing, a level-0 item shows the buy label, while higher levels
                // keep the upgrade label even though the click goes to the buy-and-upgrade
                // handler.
                if (possession.Level == 0)
                {
                    upgradeButtonLabel.text = buyLocalizedStr;
                }
                else
                {
                    upgradeButtonLabel.text = upgradeLocalizedStr;
                }
            }
        }

        /// <summary>
        /// Returns the material buttons to the pool and deactivates the widget; ShowRecipe
        /// activates it again.
        /// </summary>
        public void DisableRecipe(bool buttonVisibility)
        {
            prefabsManager.HideAll();
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Assigning a button also rebinds the cost text and currency image found under it. The
        /// button's own label is bound only in BindGameObjects.
        /// </summary>
        public Button BuyButton
        {
            get { return upgradeButton; }
            set
            {
                upgradeButton = value;
                costLabel = upgradeButton.transform.FindChildComponent<Text>("Container*/CostText*");
                currencyImage = upgradeButton.transform.FindChildComponent<Image>("Container*/Image*");
            }
        }

        /// <summary>
        /// Order matters here, because InitPrefabsManager and FillPrefabsManager read
        /// prefabsPoolTransform, which BindGameObjects assigns.
        /// </summary>
        private void Awake()
        {
            BindGameObjects();
            InitPrefabsManager();
            FillPrefabsManager();
            GetLocalizedStrings();
        }

        private void BindGameObjects()
        {
            // Goes through the BuyButton setter, so costLabel and currencyImage are bound along
            // with the button.
            BuyButton = transform.FindChildComponent<Button>("UpgradeButton*");
            recipeGridTransform = transform.FindChild("RecipeGrid*");
            prefabsPoolTransform = transform.FindChild("PrefabsPool*");
            upgradeButtonLabel = BuyButton.transform.FindChildComponent<Text>("Text*");
            header = transform.FindChildComponent<Text>("Header*");
        }

        private void GetLocalizedStrings()
        {
            buyLocalizedStr = LocalizationManager.instance.GetLocalizedValue("Buy");
            upgradeLocalizedStr = LocalizationManager.instance.GetLocalizedValue("Upgrade");
            createLocalizedStr = LocalizationManager.instance.GetLocalizedValue("ToCreate");
        }

        private void InitPrefabsManager()
        {
            // Child 0 of the pool object is the template; each button the factory creates is an
            // Instantiate copy of it.
            var prefab = prefabsPoolTransform.GetChild(0);
            Func<MaterialButtonObject> factory = () =>
            {
                return new MaterialButtonObject(Instantiate(prefab).transform);
            };

            prefabsManager = new PrefabButtonsManager<MaterialButtonObject>(prefabsPoolTransform, factory);
        }

        private void FillPrefabsManager()
        {
            // Starts at index 1, so the template at index 0 is not added to the pool while the
            // other children already in the scene become pooled buttons.
            for (int i = 1; i < prefabsPoolTransform.childCount; i++)
            {
                prefabsManager.AddItemIntoPool(new MaterialButtonObject(prefabsPoolTransform.GetChild(i)));
            }
        }
    }
}
