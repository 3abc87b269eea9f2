/*
 * Compares an equipped item's stats with a candidate item's stats side by side. The constructor
 * reads the public property names of T and finds a current label and a new label for each one
 * under the grid. ShowComparison fills both columns by reflecting over the stats objects and
 * truncating each float to an int. It colours each new value by whether it is below the equipped
 * one. ShowGrid and HideGrid only change the canvas alpha.
 */
using Common;
using Common.Debug;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class StatsComparerView<T> where T : IItemStats
    {
        private Text equippedNameLabel;
        private Text targetNameLabel;
        private Dictionary<string, Text> equippedItemStatsLabels = new Dictionary<string, Text>();
        private Dictionary<string, Text> targetItemStatsLabels = new Dictionary<string, Text>();
        private string[] statNames;
        /// <summary>
        /// Applied when the new value is equal to or above the equipped one.
        /// </summary>
        private Color32 increasedTextColor = new Color32(255, 201, 23, 255);
        private Color32 decreasedTextColor = new Color32(135, 135, 135, 255);
        private CanvasGroup canvasGroup;

        public StatsComparerView(Transform gridTransform)
        {
            equippedNameLabel = gridTransform.FindChildComponent<Text>("ItemNames*/staticVs*/equipped*");
            targetNameLabel = gridTransform.FindChildComponent<Text>("ItemNames*/staticVs*/new*");
            canvasGroup = gridTransform.GetComponent<CanvasGroup>();
            FillStatsNames();
            foreach (string statName in statNames)
            {
                equippedItemStatsLabels[statName] = gridTransform.FindChildComponent<Text>(statName + "*/current*");
                targetItemStatsLabels[statName] = gridTransform.FindChildComponent<Text>(statName + "*/new*");
            }
        }

        /// <summary>
        /// Logs and then throws KeyNotFoundException when the equipped item has no stats or the
        /// target's Stats has no key 1.
        /// </summary>
        public void ShowComparison(EquipItemPossession equippedWeapon, EquipItemInfo targetWeapon)
        {
            equippedNameLabel.text = LocalizationManager.instance.GetLocalizedValue(equippedWeapon.Name);
            targetNameLabel.text = LocalizationManager.instance.GetLocalizedValue(targetWeapon.Name);
            if(equippedWeapon.Stats == null)
            {
                ClientMonitor.logger.Error(LogTag.UI, string.Format("WeaponDisplayStats for weapon {0}(item id: {1}) doesn't setted)",
                                                                 equippedWeapon.Name, equippedWeapon.Id), 0ul);
                throw new KeyNotFoundException(string.Format("WeaponDisplayStats for weapon {0}(item id: {1}) doesn't setted)", equippedWeapon.Name,
                                               equippedWeapon.Id));
            }
            // Properties are read from the runtime stats type, so each must be a float, since
            // anything else fails the unbox. Each must also share a name with a property of T, or
            // the dictionary lookup throws. A value of 12.9 is shown as 12.
            foreach (PropertyInfo p in equippedWeapon.Stats.GetType().GetProperties())
            {
                equippedItemStatsLabels[p.Name].text = ((int)(float)p.GetValue(equippedWeapon.Stats, null)).ToString();
            }
            if(!targetWeapon.Stats.ContainsKey(1))
            {
                ClientMonitor.logger.Error(LogTag.UI, string.Format("WeaponDisplayStats for weapon {0}(item id: {1}) doesn't setted)",
                                                                  targetWeapon.Name, equippedWeapon.Id), 0ul);
                throw new KeyNotFoundException(string.Format("WeaponDisplayStats for weapon {0}(item id: {1}) doesn't setted)", targetWeapon.Name,
                                               equippedWeapon.Id));
            }
            foreach (PropertyInfo p in targetWeapon.Stats[1].GetType().GetProperties())
            {
                targetItemStatsLabels[p.Name].text = ((int)(float)p.GetValue(targetWeapon.Stats[1], null)).ToString();
                string equippedText = equippedItemStatsLabels[p.Name].text;
                string targetText = targetItemStatsLabels[p.Name].text;
                int equippedValue, targetValue;
                // When both labels parse as integers the numbers are compared; otherwise the
                // strings are. An equipped 30 against a new 25 counts as decreased, and 25 against
                // 25 does not.
                bool isDecreased = int.TryParse(equippedText, out equippedValue) && int.TryParse(targetText, out targetValue)
                    ? equippedValue > targetValue
                    : equippedText.CompareTo(targetText) > 0;
                if(isDecreased)
                {
                    targetItemStatsLabels[p.Name].color = decreasedTextColor;
                }
                else
                {
                    targetItemStatsLabels[p.Name].color = increasedTextColor;
                }
            }
        }

        private void FillStatsNames()
        {
            var props = typeof(T).GetProperties();
            statNames = new string[props.Length];
            for (int i = 0; i < props.Length; i++)
            {
                statNames[i] = props[i].Name;
            }
        }

        /// <summary>
        /// Only the alpha changes; raycast blocking and interactivity stay as they were.
        /// </summary>
        public void ShowGrid()
        {
            canvasGroup.alpha = 1f;
        }

        public void HideGrid()
        {
            canvasGroup.alpha = 0f;
        }
    }
}
