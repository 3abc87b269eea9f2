/*
 * Drives a grid of item stat rows, one row per public property of the type parameter. Each row
 * holds a name label, a current value, and a difference container with sign and difference labels.
 * The constructor collects the property names of the type by reflection and then finds each row's
 * objects by those names, so the grid's children must be named to match. ShowStats writes values
 * from a stats object and hides rows whose value is zero. ShowStatsDelta shows signed, coloured
 * differences between two stats objects, and HideStatsDelta clears them. The whole grid is shown
 * or hidden through its canvas group's alpha.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.Arsenal
{
    public sealed class DigitalStatsView<T> where T : IItemStats
    {
        /// <summary>
        /// All of these dictionaries are keyed by property name and filled together in
        /// BindGameObjects.
        /// </summary>
        private readonly Dictionary<string, Text> statsLabels = new Dictionary<string, Text>();
        private readonly Dictionary<string, Text> statsSignLabels = new Dictionary<string, Text>();
        private readonly Dictionary<string, Text> statsDeltaLabels = new Dictionary<string, Text>();
        private readonly Dictionary<string, Text> statsNameLabels = new Dictionary<string, Text>();
        private readonly Dictionary<string, GameObject> statsObjects = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, GameObject> diffTextContainers = new Dictionary<string, GameObject>();
        private Image[] statsImages;

        private string[] statTypes;
        /// <summary>
        /// Green is used for stats that rise on upgrade and dark red for stats that fall.
        /// </summary>
        private Color32 increasedTextColor = new Color32(73, 184, 65, 255);
        private Color32 decreasedTextColor = new Color32(156, 57, 30, 255);
        private CanvasGroup canvasGroup;

        public DigitalStatsView(Transform statsGrid)
        {
            canvasGroup = statsGrid.GetComponent<CanvasGroup>();
            FillStatTypes();
            BindGameObjects(statsGrid);
        }

        public void ShowStats(IItemStats stats, Common.EquipmentSlot slot)
        {
            ShowGrid();

            var statsType = stats.GetType();

            // These are read from the runtime type, so each of its property names must also be a
            // property of the type parameter, or the dictionary lookups below throw.
            var props = statsType.GetProperties();

            // The per-row images are turned on only for the primary weapon slot.
            SetStatsImages(slot == Common.EquipmentSlot.PrimaryWeapon);

            foreach (var pr in props)
            {
                // Each property must hold a float, and casting to int drops the fraction toward
                // zero: 2.7 shows as 2, and 0.6 becomes 0, which hides the row.
                int propValue = (int)(float)pr.GetValue(stats, null);
                if (propValue == 0)
                {
                    if (statsObjects[pr.Name].activeSelf)
                    {
                        statsObjects[pr.Name].SetActive(false);
                    }
                }
                else
                {
                    if (!statsObjects[pr.Name].activeSelf)
                    {
                        statsObjects[pr.Name].SetActive(true);
                    }
                    // The localization key is the property name followed by the slot's enum name;
                    // for example, Accuracy with PrimaryWeapon gives AccuracyPrimaryWeapon.
                    var statName = pr.Name + slot;
                    statsNameLabels[pr.Name].text = LocalizationManager.instance.GetLocalizedValue(statName);
                    statsLabels[pr.Name].text = propValue.ToString();
                }
            }
        }

        public void ShowStatsDelta(IItemStats currentStats, IItemStats upgradedStats)
        {
            var deltaStats = upgradedStats.Substract(currentStats);

            foreach (var statType in statTypes)
            {
                // Properties are looked up by name on the delta object, so it must expose every
                // property name of the type parameter.
                var props = TypeDescriptor.GetProperties(deltaStats);
                var prop = props[statType];

                // The same truncation applies here: a difference of 0.4 becomes 0 and hides that
                // row's difference container.
                int propValue = (int)(float)prop.GetValue(deltaStats);
                if (propValue == 0)
                {
                    if (diffTextContainers[statType].activeSelf)
                    {
                        diffTextContainers[statType].SetActive(false);
                    }
                }
                else
                {
                    if (!diffTextContainers[statType].activeSelf)
                    {
                        diffTextContainers[statType].SetActive(true);
                    }
                    if (statsDeltaLabels.ContainsKey(statType))
                    {
                        statsDeltaLabels[statType].text = propValue.ToString();
                    }
                    else
                    {
                        ClientMonitor.instance.Log.Error(Common.Debug.LogTag.UI | Common.Debug.LogTag.Client, "statsDeltaLabels doesn't contain label for " + statType);
                        // The break ends the whole loop, so rows after this one keep whatever
                        // difference they showed before.
                        break;
                    }
                    if (propValue < 0)
                    {
                        //down
                        statsSignLabels[statType].text = "-";
                        statsDeltaLabels[statType].color = decreasedTextColor;
                        statsSignLabels[statType].color = decreasedTextColor;
                    }
                    else
                    {
                        //up
                        statsSignLabels[statType].text = "+";
                        statsDeltaLabels[statType].color = increasedTextColor;
                        statsSignLabels[statType].color = increasedTextColor;
                    }
                }
            }
        }

        public void HideStatsDelta()
        {
            foreach (var statType in statTypes)
            {
                // The chained assignment clears both the difference text and the sign text.
                statsDeltaLabels[statType].text = statsSignLabels[statType].text = "";
                if (diffTextContainers[statType].activeSelf)
                {
                    diffTextContainers[statType].SetActive(false);
                }
            }
        }

        private void ShowGrid()
        {
            canvasGroup.alpha = 1f;
        }

        public void HideGrid()
        {
            canvasGroup.alpha = 0f;
        }

        private void FillStatTypes()
        {
            var statsType = typeof(T);
            var props = statsType.GetProperties();
            // Row order follows the order in which reflection returns the properties.
            statTypes = new string[props.Length];
            for (int i = 0; i < props.Length; i++)
            {
                statTypes[i] = props[i].Name;
            }
        }

        private void SetStatsImages(bool isOn)
        {
            // There is one image for each child of the grid, filled in BindGameObjects.
            for (int i = 0; i < statsImages.Length; i++)
            {
                statsImages[i].enabled = isOn;
            }
        }

        private void BindGameObjects(Transform statsGridTransform)
        {
            foreach (var statType in statTypes)
            {
                statsLabels[statType] = statsGridTransform.FindChildComponent<Text>(string.Format("{0}*/current*", statType));
                statsDeltaLabels[statType] = statsGridTransform.FindChildComponent<Text>(string.Format("{0}*/DiffTextContainer*/difference*", statType));
                statsSignLabels[statType] = statsGridTransform.FindChildComponent<Text>(string.Format("{0}*/DiffTextContainer*/sign*", statType));
                statsNameLabels[statType] = statsGridTransform.FindChildComponent<Text>(string.Format("{0}*/name*", statType));
                statsObjects[statType] = statsGridTransform.FindChild(statType + "*").gameObject;
                diffTextContainers[statType] = statsGridTransform.FindChild(string.Format("{0}*/DiffTextContainer*", statType)).gameObject;
            }

            // The array is sized by the grid's child count, so every child gets an entry, whether
            // or not it is a stat row.
            statsImages = new Image[statsGridTransform.childCount];
            for (var i = 0; i < statsGridTransform.childCount; i++)
            {
                statsImages[i] = statsGridTransform.GetChild(i).FindChildComponent<Image>("Image*");
            }
        }
    }
}
