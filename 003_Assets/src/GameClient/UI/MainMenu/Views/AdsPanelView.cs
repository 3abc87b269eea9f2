/*
 * Drives a rewarded-video panel: an open button, shown only while a rewardedVideo ad is ready,
 * opens a window that moves through watch, reward and opened-chest states. Awake binds child
 * components and listeners, and Update polls ad readiness every few seconds while no ad is ready.
 * SetWindowState fades the window in and swaps its images, texts and button action. A finished ad
 * leads to the reward state, whose button locks the view and plays the chest animation; the
 * profile is then polled until hard currency rises, and the final button fades the window out.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Debug;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class AdsPanelView : MonoBehaviour
    {
        /// <summary>
        /// closed only routes SetWindowState to Close; each of the other states sets up the
        /// window's contents.
        /// </summary>
        private enum WindowState { closed, adNotViewed, adViewed, chestOpened }
        /// <summary>
        /// These are the seconds between profile requests after the chest opens, the seconds
        /// between readiness checks while no ad is ready, and the most profile requests made.
        /// </summary>
        private const float TIME_BEETWEEN_AWARD_CHECK = 2f;
        private const float TIME_BEENWEEN_ADS_AVAILABILITY_CHECK = 5f;
        private const int MAX_AWARD_CHECKS_COUNT = 5;

        public float animTime = 0.2f;

        private float openButtonUpdateElapsedTime = 0f;
        private Coroutine windowCoroutine;

        private Image blackScreenImage;
        private SelectableItemHandler blackScreenButton;
        private Button openButton;

        private CanvasGroup windowCanvasGroup;
        private CanvasGroup openButtonCanvasGroup;

        private Image chestOpenedImage;
        private Image chestClosedImage;
        private Button windowButton;
        private Text windowHeaderLabel;
        private Text windowButtonLabel;
        private Image playImage;
        private Animation openChestAnim;

        private bool lastAdsAccessibilityState;

        private void Awake()
        {
            BindGameObjects();
            BindInteractiveComponents();
            SetOpenButtonState();
        }

        public void Open()
        {
            // The running fade is stopped so that a fade-in and a fade-out never change the alpha
            // at the same time.
            if (windowCoroutine != null)
            {
                StopCoroutine(windowCoroutine);
            }

            windowCoroutine = StartCoroutine(OpenIEnumerator());
        }

        public void Close()
        {
            if (windowCoroutine != null)
            {
                StopCoroutine(windowCoroutine);
            }

            windowCoroutine = StartCoroutine(CloseIEnumerator());
        }

        private void BindGameObjects()
        {
            blackScreenImage = transform.FindChildComponent<Image>("BlackScreenButton*");
            blackScreenButton = transform.FindChildComponent<SelectableItemHandler>("BlackScreenButton*");

            // The open button is looked up under the main menu application's transform, not under
            // this panel.
            openButton = MainMenuApplication.Instance.transform.FindChildComponent<Button>("AdsPanelOpenButton*");
            windowCanvasGroup = transform.FindChildComponent<CanvasGroup>("Window*");

            openButtonCanvasGroup = openButton.GetComponent<CanvasGroup>(); 
            chestOpenedImage = transform.FindChildComponent<Image>("Window*/ChestOpenedImage*");
            chestClosedImage = transform.FindChildComponent<Image>("Window*/ChestClosedImage*");
            windowButton = transform.FindChildComponent<Button>("Window*/Button*");

            windowHeaderLabel = transform.FindChildComponent<Text>("Window*/HeaderText*");
            windowButtonLabel = transform.FindChildComponent<Text>("Window*/Button*/Text*");
            playImage = transform.FindChildComponent<Image>("Window*/Button*/PlayImage*");
            openChestAnim = chestOpenedImage.GetComponent<Animation>();
        }

        private void BindInteractiveComponents()
        {
            openButton.onClick.AddListener(() => SetWindowState(WindowState.adNotViewed));
            // Pressing the dimmed backdrop closes the window directly, without changing the state;
            // the open button always restarts at adNotViewed.
            blackScreenButton.OnPointerDownCallback = Close;
        }

        private void SetOpenButtonState()
        {
            // Resetting the counter restarts the wait that Update counts before its next readiness
            // check.
            openButtonUpdateElapsedTime = 0f;

            bool adsIsEnabled = Advertisement.IsReady("rewardedVideo");

            // lastAdsAccessibilityState starts false, so the first check logs only if an ad is
            // already ready.
            if (lastAdsAccessibilityState != adsIsEnabled)
            {
                ClientMonitor.logger.Log(LogTag.Ads, "Advertisement state changed: " + "Advertisement.IsReady = " + adsIsEnabled);
            }

            lastAdsAccessibilityState = adsIsEnabled;

            if (!adsIsEnabled)
            {
                openButtonCanvasGroup.alpha = 0f;
                openButtonCanvasGroup.blocksRaycasts = false;

                return;
            }

            openButtonCanvasGroup.alpha = 1f;
            openButtonCanvasGroup.blocksRaycasts = true;
        }

        private void SetWindowState(WindowState state, int reseivedCurrencyAmount = 0)
        {
            SetOpenButtonState();

            if (state == WindowState.closed)
            {
                Close();
                return;
            }

            // Open runs for every non-closed state. If the window is already fully shown, range
            // and speed are 0, the loop is skipped and the window snaps to fully shown.
            Open();

            // The play icon shows only before the ad and the text label otherwise; the
            // opened-chest image shows only in the final state.
            playImage.enabled = state == WindowState.adNotViewed;
            windowButtonLabel.enabled = !playImage.enabled;

            chestOpenedImage.enabled = state == WindowState.chestOpened;
            chestClosedImage.enabled = !chestOpenedImage.enabled;

            switch (state)
            {
                case WindowState.adNotViewed:
                    {
                        windowHeaderLabel.text = LocalizationManager.instance.GetLocalizedValue("WatchToGetReward");
                        windowButtonLabel.text = "";

                        SetWindowButtonListener(() =>
                        {
                            ShowOptions options = new ShowOptions();
                            options.gamerSid = GameClient.Network.LobbyNet.instance.CurrentProfile.UserId.ToString();
                            // Only a finished ad moves on; a skipped or failed show leaves the
                            // window in this state. The amount shown comes from the ads model,
                            // while the real credit is checked later by polling the profile.
                            options.resultCallback = (result) =>
                            {
                                if (result == ShowResult.Finished)
                                {
                                    SetWindowState(WindowState.adViewed, MainMenuApplication.Instance.Model.AdsPanelModel.AwardAmount);
                                }
                            };

                            // Readiness is checked again at click time, because it may have
                            // changed since the button was shown.
                            if (Advertisement.IsReady("rewardedVideo"))
                            {
                                ClientMonitor.logger.Log(LogTag.Ads, "Advertisement is ready and requested");
                                Advertisement.Show("rewardedVideo", options);
                            }
                            else
                            {
                                ClientMonitor.logger.Log(LogTag.Ads, "Advertisement isn't ready (OnShowButtonClick)");
                            }
                        });

                        break;
                    }

                case WindowState.adViewed:
                    {
                        windowHeaderLabel.text = string.Format(
                            LocalizationManager.instance.GetLocalizedValue("YouGetXGold"),
                            reseivedCurrencyAmount.ToString());
                        windowButtonLabel.text = LocalizationManager.instance.GetLocalizedValue("Open");
                        SetWindowButtonListener(() =>
                        {
                            // The view stays locked from here until the chest animation ends.
                            // chestOpened is set before the animation, so the opened image is
                            // showing while it plays.
                            MainMenuApplication.Instance.View.LockView.Enable();
                            SetWindowState(WindowState.chestOpened);
                            PlayOpenChestAnimation();
                        });

                        break;
                    }

                case WindowState.chestOpened:
                    {
                        windowHeaderLabel.text = LocalizationManager.instance.GetLocalizedValue("RewardReceived");
                        windowButtonLabel.text = LocalizationManager.instance.GetLocalizedValue("Great");
                        SetWindowButtonListener(() => SetWindowState(WindowState.closed));

                        break;
                    }
            }
        }

        private void SetWindowButtonListener(System.Action callback)
        {
            // Each state replaces the previous state's runtime listeners, so a click runs only the
            // current state's callback.
            windowButton.onClick.RemoveAllListeners();
            windowButton.onClick.AddListener(() => callback());
        }

        private void PlayOpenChestAnimation()
        {
            // This coroutine is not kept in windowCoroutine, so Open and Close do not stop the
            // animation or the profile polling.
            StartCoroutine(OpenChestAnimationIEnumerator());
        }

        private IEnumerator OpenIEnumerator()
        {
            // The backdrop catches pointers from this point, so pressing it during the fade
            // already closes the window.
            blackScreenImage.raycastTarget = true;
            float range = 1f - windowCanvasGroup.alpha;
            // Speed scales with the remaining range, so the fade takes animTime from any starting
            // alpha: alpha 0.5 with animTime 0.2 gives 2.5 per second, which takes 0.2 seconds.
            float speed = range / animTime;

            while (Time.deltaTime * speed + windowCanvasGroup.alpha < 1f)
            {
                float deltaAlpha = Time.deltaTime * speed;
                windowCanvasGroup.alpha += deltaAlpha;

                openButtonCanvasGroup.alpha = 1f - windowCanvasGroup.alpha;

                // Backdrop darkness tracks half the window alpha and ends at 128 of 255.
                blackScreenImage.color =
                    new Color(0f, 0f, 0f, windowCanvasGroup.alpha / 2f);
                yield return null;
            }

            windowCanvasGroup.alpha = 1f;
            blackScreenImage.color = new Color32(0, 0, 0, 128);
            // This is set after the loop, so a window opening from hidden takes clicks only once
            // it is fully shown.
            windowCanvasGroup.blocksRaycasts = true;
        }

        private IEnumerator CloseIEnumerator()
        {
            bool isReady = false;
            // Readiness is read once for the whole fade. The open button fades back in alongside
            // only if an ad is ready, and SetOpenButtonState sets its final alpha afterwards.
            isReady = Advertisement.IsReady("rewardedVideo");
            float range = windowCanvasGroup.alpha;
            float speed = range / animTime;

            while (windowCanvasGroup.alpha - Time.deltaTime * speed > 0f)
            {
                float deltaAlpha = Time.deltaTime * speed;
                windowCanvasGroup.alpha -= deltaAlpha;

                if (isReady)
                {
                    openButtonCanvasGroup.alpha = 1f - windowCanvasGroup.alpha;
                }

                blackScreenImage.color =
                    new Color(0f, 0f, 0f, windowCanvasGroup.alpha / 2f);

                yield return null;
            }

            windowCanvasGroup.alpha = 0f;
            windowCanvasGroup.blocksRaycasts = false;
            SetOpenButtonState();
            blackScreenImage.color = Color.clear;
            blackScreenImage.raycastTarget = false;
        }

        private IEnumerator OpenChestAnimationIEnumerator()
        {
            // Rewinds the clip to its start and plays it at once.
            openChestAnim["AdsChestOpenAnimation"].time = 0f;
            openChestAnim.PlayQueued("AdsChestOpenAnimation", QueueMode.PlayNow);

            while(openChestAnim.isPlaying)
            {
                yield return null;
            }

            // Makes up to MAX_AWARD_CHECKS_COUNT profile requests, TIME_BEETWEEN_AWARD_CHECK
            // apart: requests go out at 0, 2, 4, 6 and 8 seconds, and the coroutine ends by 10
            // seconds at the latest.
            int checksCount = 0;

            MainMenuApplication.Instance.View.LockView.Disable();

                do
                {
                    ++checksCount;
                    // The baseline is read before each request, and the callback compares it with
                    // the model value after the refresh.
                    int oldHardCurrencyAmount = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;

                    ClientMonitor.logger.Log(LogTag.Ads, "RequestProfile...");
                    GameClient.Network.LobbyNet.instance.RequestProfile(() =>
                    {
                        MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();

                        int newHardCurrencyAmount = MainMenuApplication.Instance.Model.UserInfoModel.HardCurrency;

                        ClientMonitor.logger.Log(LogTag.Ads,
                            "ProfileRequested: old hard currency value = " +
                            oldHardCurrencyAmount + ", new hard currency value = " + newHardCurrencyAmount);

                        if (oldHardCurrencyAmount < newHardCurrencyAmount)
                        {
                            ClientMonitor.logger.Log(LogTag.Ads, "UpdateProfile...");
                            // A rise in hard currency ends the polling, because the loop sees the
                            // maxed count after the current wait. A reply that arrives after its
                            // own wait still ends the loop at the next check.
                            checksCount = MAX_AWARD_CHECKS_COUNT;
                            return;
                        }

                        ClientMonitor.logger.Log(LogTag.Ads, "will try request profile..,");
                    });

                yield return new WaitForSeconds(TIME_BEETWEEN_AWARD_CHECK);

            } while (checksCount < MAX_AWARD_CHECKS_COUNT);
        }

        private void Update()
        {
            // Time is counted only while no ad is ready. Once an ad is ready, readiness is next
            // checked when the window state changes or a close fade ends.
            if (!lastAdsAccessibilityState)
            {
                if ((openButtonUpdateElapsedTime += Time.deltaTime) > TIME_BEENWEEN_ADS_AVAILABILITY_CHECK)
                {
                    SetOpenButtonState();
                }
            }
        }
    }
}
