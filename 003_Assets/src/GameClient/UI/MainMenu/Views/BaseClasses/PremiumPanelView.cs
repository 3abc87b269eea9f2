/*
 * Shows the premium status on a button that opens the bank's premium category. Awake binds the
 * button and label and loads the localized words. Start wires the button and sets the first state,
 * and Update then refreshes the state from the model about once a second. A positive time left
 * shows "premium" with the remaining time; otherwise the label offers activation. The user info
 * view's premium background follows the same flag.
 */
using System;
using GameClient.UI.MainMenu.Models;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views.BaseClasses
{
    public sealed class PremiumPanelView : MonoBehaviour
    {
        #region const

        /// <summary>
        /// Seconds between refreshes of the remaining time.
        /// </summary>
        private const float UPDATE_TIMER_DELTA_TIME = 1f;

        #endregion

        #region private fields

        private Button openBankButton;
        private Text stateLabel;
        private string hoursText;
        private string minutesText;
        private string secondsText;
        private string daysText;
        private string premiumText;
        private string activateText;
        private float updateTimer;
        /// <summary>
        /// State from the last SetState; it lets the activation text be written only on the change
        /// from active to inactive.
        /// </summary>
        private bool isPremiumEnabled;

        #endregion

        #region public methods

        /// <summary>
        /// A zero or negative span rewrites the label only when premium was on, so an inactive
        /// panel isn't rewritten every second. The background flag is set on every call.
        /// </summary>
        public void SetState(TimeSpan timeLeft)
        {
            if (timeLeft > TimeSpan.Zero)
            {
                isPremiumEnabled = true;
                stateLabel.text = string.Format("{0} {1}", premiumText, MainMenuApplication.Instance.View.TimeSpanToString(timeLeft));
            }
            else if (isPremiumEnabled)
            {
                isPremiumEnabled = false;
                stateLabel.text = string.Format("{0} {1}", activateText, premiumText);
            }
            MainMenuApplication.Instance.View.UserInfoView.PremiumBgEnabled = isPremiumEnabled;
        }

        #endregion

        #region unity methods

        private void Awake()
        {
            BindGameObjects();
            GetLocalizedTexts();
        }

        private void Start()
        {
            BindInteractiveComponents();
            SetState(MainMenuApplication.Instance.Model.PremiumPanelModel.GetPremiumTimeLeft());
            // SetState writes no text for an inactive start, because the flag begins false, so the
            // activation text is set here.
            if(!isPremiumEnabled)
            {
                stateLabel.text = string.Format("{0} {1}", activateText, premiumText);
            }
        }

        private void Update()
        {
            // Accumulates frame time and refreshes once it passes one second, then resets to zero.
            // The overshoot is dropped, so a 1.02 s total starts the next period from 0.
            if ((updateTimer += Time.deltaTime) > UPDATE_TIMER_DELTA_TIME)
            {
                updateTimer = 0f;
                SetState(MainMenuApplication.Instance.Model.PremiumPanelModel.GetPremiumTimeLeft());
            }
        }
        #endregion

        #region private methods

        private void BindGameObjects()
        {
            openBankButton = transform.FindChildComponent<Button>("Button*");
            stateLabel = transform.FindChildComponent<Text>("Button*/StateText*");
        }

        private void BindInteractiveComponents()
        {
            var bankView = MainMenuApplication.Instance.View.BankView;
            openBankButton.onClick.AddListener(() =>
            {
                bankView.Open(BankView.ProductCategory.Premium);
            });
        }

        private void GetLocalizedTexts()
        {
            hoursText = LocalizationManager.instance.GetLocalizedValue("HoursShort");
            minutesText = LocalizationManager.instance.GetLocalizedValue("MinutesShort");
            secondsText = LocalizationManager.instance.GetLocalizedValue("SecondsShort");
            daysText = LocalizationManager.instance.GetLocalizedValue("DaysShort");
            activateText = LocalizationManager.instance.GetLocalizedValue("Activate");
            premiumText = LocalizationManager.instance.GetLocalizedValue("Premium");
        }

        #endregion
    }
}
