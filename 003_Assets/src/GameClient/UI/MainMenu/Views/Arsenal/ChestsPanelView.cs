/*
 * Shows the chests the player can buy and a preview of what each one contains. Awake binds child
 * objects and builds two pools, one for chest entries and one for preview material icons, each
 * seeded with the existing pool children after the first. Start then takes one chest entry per
 * available chest from the model. Turning a chest's toggle on fills the preview from that chest's
 * contents, plays the opening animation once and reveals its buy button, which forwards the chest
 * to the store controller. The close button plays the same animation backwards and switches the
 * selected toggle off, which in turn hides that chest's buy button.
 */
using System;
using GameClient.UI.MainMenu.Controllers;
using GameClient.UI.MainMenu.Models;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class ChestsPanelView : MonoBehaviour
    {
        #region private fields

        /// <summary>
        /// Clip on this object's Animation; it plays forwards to show the preview and backwards to
        /// hide it.
        /// </summary>
        private const string CHEST_OPEN_ANIM_NAME = "ChestPreviewOpen";
        private PrefabButtonsManager<MaterialPreviewObject> materialsPrefabManager;
        private PrefabButtonsManager<ChestObject> chestsPrefabsManager;
        private Transform materialsPrefabsPool;
        private Transform chestsPrefabsPool;
        private Transform materialsGrid;
        private Transform chestsGrid;
        private Animation chestPreviewObjAnimation;
        private Button closePreviewButton;
        private ToggleGroup toggleGroup;
        private Text chestPreviewLabel;
        /// <summary>
        /// True while the preview is shown; it keeps repeated chest selections from replaying the
        /// opening clip.
        /// </summary>
        private bool chestPreviewOpened;

        #endregion

        #region private class

        /// <summary>
        /// Wraps one pooled material icon in the preview grid.
        /// </summary>
        sealed class MaterialPreviewObject : IPrefabButton
        {
            public MaterialPreviewObject(Transform t)
            { 
                Transform = t;
                Icon = t.FindChildComponent<DownloadableIcon>("IconImgFill*/Img*");
            }

            public Transform Transform { get; private set; }
            public DownloadableIcon Icon { get; private set; }

            public void OnPrefabHide()
            {
            }
        }

        /// <summary>
        /// Wraps one pooled chest entry: its selection toggle, price text, icon and buy button.
        /// </summary>
        sealed class ChestObject : IPrefabButton
        {
            public ChestObject(Transform t)
            {
                Transform = t;
                Toggle = t.FindChildComponent<Toggle>("toggle*");
                CostLabel = t.FindChildComponent<Text>("CostImg*/Text*");
                Icon = t.FindChildComponent<DownloadableIcon>("ImgFill*/Img*");
                BuyButton = t.FindChildComponent<Button>("BuyButton*");
            }

            public Transform Transform { get; private set; }
            public Toggle Toggle { get; private set; }
            public Text CostLabel { get; private set; }
            public DownloadableIcon Icon { get; private set; }
            public Button BuyButton { get; private set; }

            /// <summary>
            /// Drops the toggle and buy listeners that FillChests adds, so a reused entry keeps no
            /// handlers tied to an earlier chest.
            /// </summary>
            public void OnPrefabHide()
            {
                Toggle.onValueChanged.RemoveAllListeners();
                BuyButton.onClick.RemoveAllListeners();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Rebuilds the material grid for the given chest. All material icons are hidden, then one
        /// is taken per entry in InsideContent and parented under the grid. The description key is
        /// the chest name plus "_description", so a chest named "Wood" reads "Wood_description".
        /// </summary>
        private void OpenChestPreview(ChestItemInfo chest)
        {
            materialsPrefabManager.HideAll();
            chestPreviewLabel.text = LocalizationManager.instance.GetLocalizedValue(chest.Name + "_description");
            foreach (var c in chest.InsideContent)
            {
                MaterialPreviewObject materialObject = materialsPrefabManager.Take();
                materialObject.Icon.DownloadIcon(c);
                materialObject.Transform.SetParent(materialsGrid, false);
            }
            // Only the first selection after a close starts the clip; switching between chests
            // while the preview is open just swaps the contents.
            if (!chestPreviewOpened)
            {

                // Speed is reset to forwards because CloseChestPreview leaves it at -1.
                chestPreviewObjAnimation[CHEST_OPEN_ANIM_NAME].speed = 1;
                // PlayQueued waits for a running clip, such as the reverse close, to finish before
                // opening.
                chestPreviewObjAnimation.PlayQueued(CHEST_OPEN_ANIM_NAME);
                chestPreviewOpened = true;
            }

        }

        private void CloseChestPreview()
        {
            chestPreviewOpened = false;
            // Running at speed -1 from the clip's end plays the opening in reverse, which returns
            // the panel to its closed pose.
            chestPreviewObjAnimation[CHEST_OPEN_ANIM_NAME].speed = -1;
            chestPreviewObjAnimation[CHEST_OPEN_ANIM_NAME].time = chestPreviewObjAnimation[CHEST_OPEN_ANIM_NAME].length;
            chestPreviewObjAnimation.Play(CHEST_OPEN_ANIM_NAME);
            // Clearing the toggle also hides that chest's buy button through the toggle listener.
            UnselectChests();
        }

        /// <summary>
        /// Order matters: the pool and grid transforms must be bound before the managers are
        /// created, and the managers must exist before the existing children are added to them.
        /// </summary>
        private void Awake()
        {
            BindGameObjects();
            InitMaterialsPrefabManager();
            InitChestsPrefabManager();
            FillMaterialsPrefabManager();
            FillChestsPrefabManager();
        }

        /// <summary>
        /// Runs after every Awake, so both pools are ready when the chest entries are taken.
        /// </summary>
        private void Start()
        {
            FillChests();
        }

        private void BindGameObjects()
        {
            materialsPrefabsPool = transform.FindChild("BlackScreen*/ScrollBg*/ChestPreviewScrollView*/PrefabsPool*");
            chestsPrefabsPool = transform.FindChild("ChestsScrollView*/PrefabsPool*");
            materialsGrid = transform.FindChild("BlackScreen*/ScrollBg*/ChestPreviewScrollView*/Grid*");
            chestsGrid = transform.FindChild("ChestsScrollView*/Grid*");
            chestPreviewObjAnimation = GetComponent<Animation>();
            closePreviewButton = transform.FindChildComponent<Button>("BlackScreen*/ScrollBg*/ClosePreviewButton*");
            chestPreviewLabel = transform.FindChildComponent<Text>("BlackScreen*/ScrollBg*/Description*");
            // The chest toggles join the grid's ToggleGroup, so selecting one switches the others
            // off.
            toggleGroup = chestsGrid.GetComponent<ToggleGroup>();
            BindInteractiveElements();
        }

        private void BindInteractiveElements()
        {
            closePreviewButton.onClick.AddListener(CloseChestPreview);
        }

        /// <summary>
        /// Takes one chest entry per AvailableChests item and wires its toggle and buy button to
        /// that chest. It shows the chest's icon and hard-currency price and parents the entry
        /// under the grid.
        /// </summary>
        private void FillChests()
        {
            var model = MainMenuApplication.Instance.Model.MaterialsUpgradePanelModel.ChestsPanelModel;
            var controller = MainMenuApplication.Instance.Controller.ArsenalController.StorePanelController;
            foreach (var chest in model.AvailableChests)
            {
                var prefab = chestsPrefabsManager.Take();
                // Each listener captures its own chest and entry, so an entry always opens the
                // preview of the chest it was created for.
                prefab.Toggle.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        OpenChestPreview(chest);
                        if (!prefab.BuyButton.gameObject.activeSelf)
                            prefab.BuyButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Deselecting, whether by picking another chest or by closing the preview,
                        // hides this entry's buy button.
                        prefab.BuyButton.gameObject.SetActive(false);
                    }
                });
                prefab.BuyButton.onClick.AddListener(()=> controller.OnChestBuyClick(chest));
                // New entries start with the buy button hidden until their toggle is turned on.
                if (prefab.BuyButton.gameObject.activeSelf)
                    prefab.BuyButton.gameObject.SetActive(false);
                prefab.Icon.DownloadIcon(chest);
                prefab.CostLabel.text = chest.Recipe.HardCurrency.ToString();
                prefab.Transform.SetParent(chestsGrid, false);
                prefab.Toggle.group = toggleGroup;
            }
        }

        /// <summary>
        /// Child 0 of the pool is the template; the factory given to the manager clones it and
        /// wraps the clone.
        /// </summary>
        private void InitMaterialsPrefabManager()
        {
            var prefab = materialsPrefabsPool.GetChild(0);
            Func<MaterialPreviewObject> materialButtonFactory = () =>
            {
                return new MaterialPreviewObject(Instantiate(prefab.transform));
            };
            materialsPrefabManager = new PrefabButtonsManager<MaterialPreviewObject>(materialsPrefabsPool, materialButtonFactory);
        }

        private void InitChestsPrefabManager()
        {
            var prefab = chestsPrefabsPool.GetChild(0);
            Func<ChestObject> chestButtonFactory = () =>
            {
                return new ChestObject(Instantiate(prefab.transform));
            };
            chestsPrefabsManager = new PrefabButtonsManager<ChestObject>(chestsPrefabsPool, chestButtonFactory);
        }

        /// <summary>
        /// Starts at index 1 so the template at index 0 is never handed out; the other children
        /// already in the pool are registered as ready entries.
        /// </summary>
        private void FillMaterialsPrefabManager()
        {
            for (int i = 1; i < materialsPrefabsPool.childCount; ++i)
            {
                materialsPrefabManager.AddItemIntoPool(new MaterialPreviewObject(materialsPrefabsPool.GetChild(i)));
            }
        }

        private void FillChestsPrefabManager()
        {
            for (int i = 1; i < chestsPrefabsPool.childCount; ++i)
            {
                chestsPrefabsManager.AddItemIntoPool(new ChestObject(chestsPrefabsPool.GetChild(i)));
            }
        }

        /// <summary>
        /// Switches off the first selected chest among the used entries and then stops; the toggle
        /// group lets no more than one be on. With three entries and the second one selected, the
        /// loop stops at i = 1.
        /// </summary>
        private void UnselectChests()
        {
            for(int i = 0; i < chestsPrefabsManager.UsedPrefabsCount; ++i)
            {
                var chestObject = chestsPrefabsManager.TakeUsed(i);
                if(chestObject.Toggle.isOn)
                {
                    chestObject.Toggle.isOn = false;
                    return;
                }
            }
        }

        #endregion

    }
}
