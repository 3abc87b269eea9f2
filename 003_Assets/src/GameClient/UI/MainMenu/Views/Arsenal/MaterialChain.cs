/*
 * Drives one row of five toggle buttons for a chain of craft materials linked from worse to
 * better, each showing the material's icon and how many the user owns. Awake binds the buttons to
 * the first five children and finds the "Name" label. Init must then supply the upgrader, store
 * model and shared toggle group before Load is called. Load walks the chain through BetterRelative
 * from its head and sets up each button. Switching a button on loads that material into the
 * upgrader and sets the model's TargetItem; switching it off clears the upgrader.
 */
using GameClient.UI.MainMenu.Models.ArsenalWindow;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class MaterialChain : MonoBehaviour, IPrefabButton
    {
        /// <summary>
        /// Sets both the array size and the number of children Awake binds, so the object needs at
        /// least this many children.
        /// </summary>
        private static int MATERIALS_COUNT = 5;
        private StorePanelModel model;
        private MaterialsUpgrader upgrader;
        private MaterialButtonObject[] materialObjects = new MaterialButtonObject[MATERIALS_COUNT];
        private Text nameLabel;
        private ToggleGroup itemsToggleGroup;

        public Transform Transform
        {
            get { return transform; }
        }

        public void Init(MaterialsUpgrader upgrader, StorePanelModel model, ToggleGroup itemsToggleGroup)
        {
            this.upgrader = upgrader;
            this.model = model;
            this.itemsToggleGroup = itemsToggleGroup;
        }

        /// <summary>
        /// The chain must have at least MATERIALS_COUNT links, since each loop step reads the next
        /// element. A materialToSelectId of 0 selects a button only if some material in the chain
        /// has Id 0.
        /// </summary>
        public void Load(CraftMaterial firstMaterialInChain, UInt64 materialToSelectId = 0)
        {
            if (upgrader == null)
                throw new NullReferenceException("Material chain isn't inited, call Init first");
            // Only the head of a chain, whose WorseRelative is null, is accepted; this keeps
            // button 0 always on the worst material.
            if (firstMaterialInChain.WorseRelative != null)
                throw new ArgumentException("Argument must be a first material in the chain");
            nameLabel.text = LocalizationManager.instance.GetLocalizedValue(firstMaterialInChain.Name).ToUpper();
            CraftMaterial currentElement = firstMaterialInChain;
            bool select = false;
            for (int i = 0; i < materialObjects.Length; ++i)
            {
                // Recomputed on each step, so only buttons whose Id matches are told to select.
                select = currentElement.Id == materialToSelectId;
                materialObjects[i].Init(currentElement, model, upgrader, itemsToggleGroup, select);
                currentElement = currentElement.BetterRelative;
            }
        }

        public void OnPrefabHide()
        {

        }

        private void Awake()
        {
            BindGameObjects();
        }

        /// <summary>
        /// Child i becomes button i in order; the title label is found by the exact name "Name".
        /// </summary>
        private void BindGameObjects()
        {
            for (int i = 0; i < materialObjects.Length; ++i)
            {
                materialObjects[i] =  new MaterialButtonObject(transform.GetChild(i).transform);
            }
            nameLabel = transform.FindChildComponent<Text>("Name");
        }

        private sealed class MaterialButtonObject
        {
            private Toggle toggle;
            private DownloadableIcon icon;
            private Text label;

            public MaterialButtonObject(Transform objTransform)
            {
                toggle = objTransform.GetComponent<Toggle>();
                icon = objTransform.FindChildComponent<DownloadableIcon>("ImageFill*/Image*");
                label = objTransform.FindChildComponent<Text>("CounterBg*/CounterText*");
            }

            /// <summary>
            /// A material with no possession shows a count of 0. The listener is replaced rather
            /// than added to, so reloading a chain leaves one handler per toggle.
            /// </summary>
            public void Init(CraftMaterial item, StorePanelModel model, MaterialsUpgrader upgrader,
                ToggleGroup itemsToggleGroup, bool select = false)
            {
                MaterialPossession possesion =  model.FindMaterialPossession(item.Id);
                int amountPossessed = possesion == null ? 0 : possesion.Amount;
                icon.DownloadIcon(item);
                label.text = amountPossessed.ToString();
                toggle.group = itemsToggleGroup;
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn)
                    {
                        upgrader.LoadItem(item);
                        model.TargetItem = item;
                    }
                    else
                    {
                        upgrader.Clear();
                    }
                });
                // Same selection pattern as elsewhere: invoke the event by hand when already on,
                // since assigning true again would fire nothing.
                if (select)
                {
                    if (toggle.isOn)
                    {
                        toggle.onValueChanged.Invoke(true);
                    }
                    else
                    {
                        toggle.isOn = true;
                    }
                }
            }

            /// <summary>
            /// Clears the icon and count text but leaves the toggle, its group and its listener
            /// unchanged.
            /// </summary>
            public void Reset()
            {
                icon.HideIcon();
                label.text = "";
            }
        }
    }
}
