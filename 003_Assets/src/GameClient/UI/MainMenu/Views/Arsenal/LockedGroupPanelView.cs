/*
 * Shows a panel for a locked arsenal tier: grayscale icons of every weapon in that tier, the
 * tier's currency cost, an upgrade-points text and a buy button. Awake binds child objects, wires
 * the close button and builds a pool; the pool's first child is the template, and the rest are
 * preloaded as reusable entries. Show fills the content for a group and then sets the
 * "ArsenalLockedGroup" animator bool to reveal the panel; Hide clears that bool. The animator is
 * fetched from the MainMenuApplication object the first time Show or Hide needs it.
 */
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class LockedGroupPanelView : MonoBehaviour
    {
        private PrefabButtonsManager<WeaponInfoObject> prefabsManager;
        private Transform prefabsPoolTransform;
        private Transform contentTransform;
        private Button buyButton;
        private Text costLabel;
        private Animator animator;
        private Text infoLabel;
        private Button closeButton;
        private Text tierNameLabel;

        /// <summary>
        /// Content is filled before the animator bool is set. The arsenal view's toggles are then
        /// unselected.
        /// </summary>
        public void Show(int groupId)
        {
            FillInfo(groupId);
            if (animator == null)
            {
                animator = MainMenuApplication.Instance.GetComponent<Animator>();
            }
            animator.SetBool("ArsenalLockedGroup", true);
            MainMenuApplication.Instance.View.ArsenalView.UnselectToggles();
        }

        public void Hide()
        {
            if (animator == null)
            {
                animator = MainMenuApplication.Instance.GetComponent<Animator>();
            }
            animator.SetBool("ArsenalLockedGroup", false);
        }

        private void Awake()
        {
            BindGameObjects();
            BindInteractiveObjects();
            InitPrefabsManager();
            FillPrefabsManager();
        }

        private void BindGameObjects()
        {
            prefabsPoolTransform = transform.FindChild("Window*/WeapopnsScrollView*/PrefabsPool*");
            contentTransform = transform.FindChild("Window*/WeapopnsScrollView*/Content*");

            buyButton = transform.FindChildComponent<Button>("Window*/BuyButton*");
            costLabel = transform.FindChildComponent<Text>("Window*/TextContainer*/CostText*");
            infoLabel = transform.FindChildComponent<Text>("Window*/LockedImage*/Text*");
            closeButton = transform.FindChildComponent<Button>("Window*/CloseButton*");
            tierNameLabel = transform.FindChildComponent<Text>("Window*/ItemName*");
        }

        private void BindInteractiveObjects()
        {
            closeButton.onClick.AddListener(Hide);
        }

        /// <summary>
        /// Child 0 of the pool transform is used only as the template that the creator clones; it
        /// is never handed out itself.
        /// </summary>
        private void InitPrefabsManager()
        {
            GameObject prefab = prefabsPoolTransform.GetChild(0).gameObject;
            Func<WeaponInfoObject> prefabCreator = () =>
            {
                return new WeaponInfoObject(Instantiate<GameObject>(prefab).transform);
            };
            prefabsManager = new PrefabButtonsManager<WeaponInfoObject>(prefabsPoolTransform, prefabCreator);
        }

        private void FillPrefabsManager()
        {
            // Starts at index 1 because child 0 is the template; the other existing children
            // become ready pool entries without being instantiated.
            for (int i = 1; i < prefabsPoolTransform.childCount; ++i)
            {
                prefabsManager.AddItemIntoPool(new WeaponInfoObject(prefabsPoolTransform.GetChild(i)));
            }
        }

        /// <summary>
        /// Rebuilds the panel for one tier each time Show is called.
        /// </summary>
        private void FillInfo(int arsenalGroupId)
        {
            WeaponListModel model = MainMenuApplication.Instance.Model.ArsenalPanelModel.WeaponsListModel;
            Dictionary<int, WeaponListModel.ArsenalGroupOpenRequirement> requerements = model.GroupsRequirements;
            // Returns the previous tier's weapon entries to the pool before adding the new tier's
            // weapons.
            prefabsManager.HideAll();

            foreach ( var item in model.AllWeapons)
            {
                if (item.ArsenalGroup == arsenalGroupId)
                {
                    AddWeapon(item);
                }
            }

            // The buy button is enabled only for tiers up to one above the user's current group.
            // Example: with UsersArsenalGroup 2, tiers 1 to 3 are clickable and tier 4 is not.
            buyButton.interactable = arsenalGroupId <= model.UsersArsenalGroup + 1;
            // Clearing first keeps a second Show from adding a duplicate click handler.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.OnGroupBuyClick);
            // Builds the title from the localized "Tier" text followed by the group id.
            tierNameLabel.text = string.Format("{0} {1}", LocalizationManager.instance.GetLocalizedValue("Tier"), arsenalGroupId.ToString());
            // If the tier has no requirement entry, only a warning is logged, and the cost and
            // info labels keep the text from the previously shown tier.
            if (requerements.ContainsKey(arsenalGroupId))
            {
                costLabel.text = requerements[arsenalGroupId].currencyAmount.ToString();
                SetInfoText(requerements[arsenalGroupId].upgradePoints, MainMenuApplication.Instance.Model.UserInfoModel.UpgradePoints);
            }
            else
            {
                ClientMonitor.logger.Warning(Common.Debug.LogTag.WINDOW_ARSENAL, "Requirements for arsenal group with id " + arsenalGroupId + "doesn't exist");
            }
        }

        /// <summary>
        /// Places one pooled entry in the content area; the grayscale material marks the weapon as
        /// locked.
        /// </summary>
        private void AddWeapon(EquipItemInfo item)
        {
            WeaponInfoObject prefab = prefabsManager.Take();
            prefab.Transform.SetParent(contentTransform, false);
            prefab.Icon.DownloadIcon(item);
            prefab.IconImage.material = WeaponInfoObject.GrayScaleMaterial;
        }

        private void SetInfoText(int upgradePointsRequirement, int usersUpgradePoints)
        {
            // The requirement is passed as format argument 0 and the user's points as argument 1.
            infoLabel.text = string.Format(LocalizationManager.instance.GetLocalizedValue("LockedTierComment"), upgradePointsRequirement, usersUpgradePoints);
        }

        /// <summary>
        /// The static constructor loads the grayscale material once, and every entry shares it.
        /// </summary>
        private class WeaponInfoObject : IPrefabButton
        {
            static WeaponInfoObject()
            {
                GrayScaleMaterial = UnityEngine.Resources.Load<Material>("Materials/Grayscale");
            }

            public WeaponInfoObject(Transform objTransform)
            {
                Transform = objTransform;
                Icon = objTransform.FindChildComponent<DownloadableIcon>("Weapon*/WeaponImgFill*/WeaponImg*");
                IconImage = Icon.GetComponent<RawImage>();
            }

            public static Material GrayScaleMaterial
            {
                get;
                protected set;
            }

            public Transform Transform
            {
                get;
                private set;
            }

            public DownloadableIcon Icon
            {
                get;
                private set;
            }

            public RawImage IconImage
            {
                get;
                private set;
            }

            public void OnPrefabHide()
            {

            }
        }
    }
}
