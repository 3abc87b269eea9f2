/*
 * Shows one extractor slot in the grid: its locked overlay, the icon of the extracted item, and a
 * countdown or status text, with a Toggle used for selection. Awake binds the children. The panel
 * then sets IsUnlocked, pushes images and timer values, and reads CurrentExtractId to know whether
 * the slot is showing an item.
 */
using Common;
using static Common.Lobby.Protocol.L2C;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GameClient.UI.MainMenu.Views.ExtractableItems
{
    public sealed class ExtractorView : MonoBehaviour
    {
        /// <summary>
        /// 0 means no item is shown. It is set by UpdateItemImage and reset by HideItemImage.
        /// </summary>
        public ulong CurrentExtractId { get; private set; }

        //Views
        private Text timerLabel;

        private DownloadableIcon itemIcon;

        private Image lockedImage;

        private Image clockImage;

        public Toggle Toggle;

        //Getters/Setters
        public int Slot { get { return transform.GetSiblingIndex(); } }

        private bool isUnlocked;
        /// <summary>
        /// Locking also hides the item image, which resets CurrentExtractId to 0.
        /// </summary>
        public bool IsUnlocked { get { return isUnlocked; } set { lockedImage.enabled = !value; isUnlocked = value; if (!value) { HideItemImage(); } } }

        private void Awake()
        {
            BindGameObjects();
        }

        private void BindGameObjects()
        {
            timerLabel = transform.FindChildComponent<Text>("Timer*/TimerText*");
            clockImage = transform.FindChildComponent<Image>("Timer*/Image*");
            itemIcon = transform.FindChildComponent<DownloadableIcon>("ItemImageFillZone*/Image*");
            lockedImage = transform.FindChildComponent<Image>("Locked*");
            Toggle = GetComponent<Toggle>();
        }

        public void UpdateItemImage(ActiveExtractor extractorInfo)
        {
            var spriteName = ItemsManager.Instance.GetItemById(extractorInfo.extract).name;
            itemIcon.DownloadIcon(spriteName, GameClient.Resources.ResourceType.ChestImages);
            // The id is stored after the icon request, so the panel treats the slot as filled from
            // this point on.
            CurrentExtractId = extractorInfo.extract;
        }
        public void HideItemImage()
        {
            itemIcon.HideIcon();
            CurrentExtractId = 0;
        }

        /// <summary>
        /// Returns true while counting down. Once a component is negative, it hides the clock,
        /// shows "ExtractFinished" and returns false.
        /// </summary>
        public bool SetTimerText(TimeSpan timeLeft)
        {
            if (timeLeft.Seconds >= 0 && timeLeft.Minutes >= 0 && timeLeft.Hours >= 0)
            {
                if (!timerLabel.enabled)
                {
                    timerLabel.enabled = true;
                }
                if (!clockImage.gameObject.activeSelf)
                {
                    clockImage.gameObject.SetActive(true);
                }
                timerLabel.text = MainMenuApplication.Instance.View.TimeSpanToString(timeLeft);
                return true;
            }
            else
            {
                if (clockImage.gameObject.activeSelf)
                {
                    clockImage.gameObject.SetActive(false);
                }
                timerLabel.text = LocalizationManager.instance.GetLocalizedValue("ExtractFinished");
                return false;
            }
        }
        public void SetTimerText(string text)
        {
            // The text form always hides the clock, for status strings such as "Empty".
            clockImage.gameObject.SetActive(false);
            if (!timerLabel.enabled)
            {
                timerLabel.enabled = true;
            }
            timerLabel.text = text;
        }
    }
}
