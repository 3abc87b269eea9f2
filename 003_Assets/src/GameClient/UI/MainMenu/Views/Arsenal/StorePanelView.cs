/*
 * Drives the store window that lists material families and their upgrades. Awake binds the
 * upgrader, grid, pool, close button and two arrow buttons. Start builds the chain pool from the
 * template at pool child 0 plus the other existing children, hands the upgrader the store
 * controller, and fills the grid. Each fill hides all chains and takes one per first material of
 * each family, passing an id to select. The public methods let other code open or close the window
 * and show outcomes: missing silver opens the bank, missing materials shows a message, and a
 * finished upgrade refills the grid with that material selected.
 */
using System;
using GameClient.UI.MainMenu.Controllers;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class StorePanelView : MonoBehaviour
    {
        #region private fields

        private PrefabButtonsManager<MaterialChain> chainsPrefabManager;
        private Transform chainsPrefabsPool;
        private Transform chainsGrid;
        private MaterialsUpgrader upgrader;
        private Animator animator;
        private Button closeButton;
        private ToggleGroup chainItemsToggleGroup;
        private ScrollButton scrollUp;
        private ScrollButton scrollDown;

        /// <summary>
        /// Arrow that scrolls the chain list while held and dims while pressed.
        /// </summary>
        private sealed class ScrollButton
        {
            #region enum

            public enum ScrollDirection
            {
                Up,
                Down
            }

            #endregion
            
            public ScrollRect ScrollRect;
            private ScrollDirection direction;

            private SelectableItemHandler handler;
            private Image image;

            #region constructor

            public ScrollButton(Transform t, ScrollRect scrollRect, ScrollDirection direction)
            {
                handler = t.GetComponent<SelectableItemHandler>();
                image = t.GetComponent<Image>();
                ScrollRect = scrollRect;
                Direction = direction;
                InitColorCorrection();
            }
            
            #endregion

            #region properties

            /// <summary>
            /// Setting the direction replaces the held callback; a value other than Up or Down
            /// leaves no callback.
            /// </summary>
            public ScrollDirection Direction
            {
                get
                {
                    return direction;
                }
                set
                {
                    direction = value;
                    handler.OnPointerPressedCallback = null;
                    switch (value)
                    {
                        // Each call moves the list by half of deltaTime in normalized units, where
                        // 1 is the top and 0 the bottom. Called once per frame, that is half the
                        // range per second, so a full sweep takes two seconds.
                        case ScrollDirection.Up:
                            handler.OnPointerPressedCallback = () =>
                            {
                                ScrollRect.verticalNormalizedPosition += Time.deltaTime * (1f / 2f);
                            };
                            break;
                        case ScrollDirection.Down:
                            handler.OnPointerPressedCallback = () =>
                            {
                                ScrollRect.verticalNormalizedPosition -= Time.deltaTime * (1f / 2f);
                            };
                            break;
                    }
                }
            }
            #endregion

            #region private methods
            
            /// <summary>
            /// Dims the arrow to alpha 0.75 on press and restores 1 on release, keeping its RGB
            /// values.
            /// </summary>
            private void InitColorCorrection()
            {
                handler.OnPointerDownCallback = () => image.color = new Color(image.color.r, image.color.g, image.color.b, 0.75f);
                handler.OnPointerUpCallback = () => image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            }
            #endregion
        }
        #endregion

        #region public methods

        public void ShowNotAnoughMoney()
        {
            MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Silver);
        }

        public void ShowNotAnoughMaterials(int amountInPossession, int amountRequired)
        {
            string messageHeader = LocalizationManager.instance.GetLocalizedValue("MessageNotAnoughMaterialsHeader");
            // The localized text takes the required amount as {0} and the owned amount as {1};
            // needing 5 with 2 owned fills in 5, then 2.
            string messageText = string.Format(LocalizationManager.instance.GetLocalizedValue("MessageNotAnoughMaterialsText"), amountRequired, amountInPossession);
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(messageHeader, messageText);
        }

        /// <summary>
        /// Refills the grid and passes the upgraded material as the one to select.
        /// </summary>
        public void ShowMaterialUpgraded(CraftMaterial material)
        {
            UpdateGrid(material);
        }

        /// <summary>
        /// Clears the animator's StorePanel flag, returns the arsenal to the PrimaryWeapon category
        /// and disables all panels.
        /// </summary>
        public void Close()
        {
            animator.SetBool("StorePanel", false);
            MainMenuApplication.Instance.View.ArsenalView.OpenCategory(ItemCategory.PrimaryWeapon);
            MainMenuApplication.Instance.View.DisableAllPanels();
        }

        /// <summary>
        /// The Animator lives on the application object and is fetched on the first open. The
        /// StorePanel flag is then set, and the grid is rebuilt with nothing selected.
        /// </summary>
        public void Open()
        {
            if (animator == null)
            {
                animator = MainMenuApplication.Instance.GetComponent<Animator>();
            }
            MainMenuApplication.Instance.View.ArsenalView.UnselectToggles();
            animator.SetBool("StorePanel", true);
            UpdateGrid();
        }

        /// <summary>
        /// Returns every chain to the pool and takes one per family first in the store model, in
        /// model order. With no item to select the id passed is 0; otherwise it is the item's Id.
        /// Every chain receives the same id.
        /// </summary>
        public void UpdateGrid(CraftMaterial itemToSelect = null)
        {
            chainsPrefabManager.HideAll();
            StorePanelModel storeModel = MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel;
            ulong id = itemToSelect == null ? 0 : itemToSelect.Id;
            foreach (CraftMaterial material in storeModel.MaterialFamiliesFirsts)
            {
                MaterialChain chain = chainsPrefabManager.Take();
                chain.transform.SetParent(chainsGrid, false);
                chain.Load(material, id);
            }
        }
        #endregion

        #region unity methods

        private void Awake()
        {
            BindGameObjects();
            BindInteractiveElements();
        }

        /// <summary>
        /// Runs after Awake has bound the upgrader and the pool, so chains can be given the
        /// upgrader as they are created.
        /// </summary>
        private void Start()
        {
            InitPrefabsManager();
            FillPrefabsManager();
            upgrader.Init(MainMenuApplication.Instance.Controller.ArsenalController.StorePanelController);
            UpdateGrid();
        }

        private void BindGameObjects()
        {
            upgrader = transform.FindChildComponent<MaterialsUpgrader>("Window*/MaterialUpgrader*");
            closeButton = transform.FindChildComponent<Button>("Window*/CloseButton*");
            chainsGrid = transform.FindChild("Window*/ChainsGridScrollView*/Grid*");
            chainsPrefabsPool = transform.FindChild("Window*/ChainsGridScrollView*/ChainsPool*");
            chainItemsToggleGroup = chainsGrid.GetComponent<ToggleGroup>();
            var scrollRect = transform.FindChildComponent<ScrollRect>("Window*/ChainsGridScrollView*");
            scrollUp = new ScrollButton(transform.FindChild("Window*/ChainsGridScrollView*/ArrowUp*"), scrollRect, ScrollButton.ScrollDirection.Up);
            scrollDown = new ScrollButton(transform.FindChild("Window*/ChainsGridScrollView*/ArrowDown*"), scrollRect, ScrollButton.ScrollDirection.Down);
        }

        private void BindInteractiveElements()
        {
            closeButton.onClick.AddListener(Close);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Chains cloned from the template are initialized with the upgrader, the store model and
        /// the grid's toggle group before the manager receives them.
        /// </summary>
        private void InitPrefabsManager()
        {
            GameObject prefab = chainsPrefabsPool.GetChild(0).gameObject;
            Func<MaterialChain> materialChainFactory = () =>
            {
                MaterialChain materialChain = Instantiate(prefab.GetComponent<MaterialChain>());
                materialChain.Init(upgrader, MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel, chainItemsToggleGroup);
                return materialChain;
            };
            chainsPrefabManager = new PrefabButtonsManager<MaterialChain>(chainsPrefabsPool, materialChainFactory);
        }

        /// <summary>
        /// Index 0 is skipped because it is the template; the remaining existing chains get the
        /// same Init as clones and are registered in the pool.
        /// </summary>
        private void FillPrefabsManager()
        {
            for (int i = 1; i < chainsPrefabsPool.childCount; ++i)
            {
                var item = chainsPrefabsPool.GetChild(i).GetComponent<MaterialChain>();
                item.Init(upgrader, MainMenuApplication.Instance.Model.ArsenalPanelModel.StorePanelModel, chainItemsToggleGroup);
                chainsPrefabManager.AddItemIntoPool(item);
            }
        }
        #endregion
    }
}
