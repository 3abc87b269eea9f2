/*
 * Shows one craft step in the store: the lower-tier material, the material it becomes, and an
 * upgrade button labelled with the soft-currency cost. StorePanelView calls Init with the store
 * controller in its Start, and LoadItem throws until then. LoadItem either fills the slots and
 * routes the button to OnMaterialUpgradeClick, or, for a material with no WorseRelative, hides the
 * slots and shows a localized notice. Clear hides the slots and asks the player to pick an item.
 */
using System;
using GameClient.UI.MainMenu.Controllers;
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class MaterialsUpgrader : MonoBehaviour
    {
        #region private class

        /// <summary>
        /// Wraps the upgrade button and its price text.
        /// </summary>
        private sealed class UpButton
        {
            #region private fields

            private Button button;
            private Text label;

            #endregion

            #region public methods

            public UpButton(Transform bTransform)
            {
                button = bTransform.GetComponent<Button>();
                label = bTransform.FindChildComponent<Text>("Text");
            }

            public void Init(CraftMaterial materialToReceive, Action onClick)
            {
                // Old listeners are removed first, so loading another material leaves only the
                // newest click handler.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => { onClick(); });
                label.text = materialToReceive.CraftRecipe.SoftCurrency.ToString();
            }

            #endregion
        }

        #endregion

        #region private fields

        private StorePanelController storePanelController;

        private UpButton button;
        /// <summary>
        /// Index 0 shows the source material and index 1 the result.
        /// </summary>
        private DownloadableIcon[] icons = new DownloadableIcon[2];
        private CanvasGroup loadedItemCanvasGroup;
        private Text label;

        #endregion

        #region public fields

        public float CanvasGroupAnimTime = 1f;

        #endregion

        #region public methods

        public void LoadItem(CraftMaterial materialToReceive)
        {
            if (storePanelController == null)
            {
                throw new NullReferenceException("Upgrader isn't inited. Call 'Init' first.");
            }
            // A material without a WorseRelative can't be crafted from anything, so the slots are
            // made invisible and stop catching clicks.
            if (materialToReceive.WorseRelative == null)
            {
                loadedItemCanvasGroup.alpha = 0f;
                loadedItemCanvasGroup.blocksRaycasts = false;
                label.text = LocalizationManager.instance.GetLocalizedValue("CantProduceThisItem");
                return;
            }
            loadedItemCanvasGroup.alpha = 1f;
            loadedItemCanvasGroup.blocksRaycasts = true;
            label.text = "";
            icons[0].DownloadIcon(materialToReceive.WorseRelative);
            if (materialToReceive != null)
            {
                icons[1].DownloadIcon(materialToReceive);
            }
            // The click passes the loaded material to the controller; the label shows its recipe's
            // soft-currency amount.
            button.Init(materialToReceive, () =>
            {
                storePanelController.OnMaterialUpgradeClick(materialToReceive);
            });
        }

        public void Clear()
        {
            loadedItemCanvasGroup.alpha = 0f;
            loadedItemCanvasGroup.blocksRaycasts = false;
            label.text = LocalizationManager.instance.GetLocalizedValue("SelectItemToReceive");
        }

        #endregion

        public void Init(StorePanelController storeController)
        {
            storePanelController = storeController;
        }
        
        #region unity methods

        private void Awake()
        {
            BindGameObjects();
        }

        #endregion

        #region private methods

        private void BindGameObjects()
        {
            button = new UpButton(transform.FindChild("LoadedObjects*/UpButton*"));
            icons[0] = transform.FindChildComponent<DownloadableIcon>("LoadedObjects*/BgFirst*/ImageFillZone*/Image*");
            icons[1] = transform.FindChildComponent<DownloadableIcon>("LoadedObjects*/BgSecond*/ImageFillZone*/Image*");
            loadedItemCanvasGroup = transform.FindChildComponent<CanvasGroup>("LoadedObjects*");
            label = transform.FindChildComponent<Text>("Label*");
        }
        #endregion
    }
}
