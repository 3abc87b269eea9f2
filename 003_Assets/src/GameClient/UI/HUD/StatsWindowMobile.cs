/*
 * Scoreboard for touch screens: tapping the "MatchInfo" button fades it in, and tapping the board
 * fades it out. Each tap stops any running fade and starts a coroutine that changes alpha by
 * unscaled time, so it still runs while time scale is zero. Input is enabled only when the board
 * is fully shown and disabled once it is fully hidden. Update refreshes both teams whenever the
 * board is at all visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD {
    public sealed class StatsWindowMobile : StatsWindow {
        public Button showButton { get; set; }

        public Button hideButton { get; set; }

        private Coroutine transitionCoroutine;

        protected override void Awake() {
            // Runs first because canvasGroup, used below, is set by the base Awake.
            base.Awake();
            if ((showButton = transform.FindChild("MatchInfo").GetComponent<Button>()) == null) {
                showButton = transform.FindChild("MatchInfo").gameObject.AddComponent<Button>();
            }
            // The hide button sits on the board's own object, so tapping anywhere on the board
            // hides it.
            if ((hideButton = canvasGroup.GetComponent<Button>()) == null) {
                hideButton = canvasGroup.gameObject.AddComponent<Button>();
            }
            showButton.onClick.AddListener(this.Show);
            hideButton.onClick.AddListener(this.Hide);
        }

        void Update() {
            if (canvasGroup.alpha != 0.0F) {
                updateTeamInfo(this, 1);
                updateTeamInfo(this, 2);
            }
        }

        void Show() {
            // Stopping the previous fade keeps two coroutines from moving alpha in opposite
            // directions.
            StopTransitionCoroutine();
            transitionCoroutine = StartCoroutine(ShowStats());
        }

        void Hide() {
            StopTransitionCoroutine();
            transitionCoroutine = StartCoroutine(HideStats());
        }

        private void StopTransitionCoroutine() {
            if (transitionCoroutine != null) {
                StopCoroutine(transitionCoroutine);
                transitionCoroutine = null;
            }
        }

        private IEnumerator HideStats() {
            do {
                // At 60 frames per second each step subtracts about 0.117, so a full fade-out
                // takes about nine frames.
                canvasGroup.alpha = Mathf.Max(canvasGroup.alpha - HideSpeed * Time.unscaledDeltaTime, 0F);
                yield return null;
            }
            while (canvasGroup.alpha != 0F);
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        private IEnumerator ShowStats() {
            do {
                canvasGroup.alpha = Mathf.Min(canvasGroup.alpha + ShowSpeed * Time.unscaledDeltaTime, 1F);
                yield return null;
            }
            while (canvasGroup.alpha != 1F);
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
        }
    }
}
