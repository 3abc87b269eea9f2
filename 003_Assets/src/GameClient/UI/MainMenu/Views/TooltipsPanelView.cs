/*
 * Shows one of two tooltips near the mouse, a stats panel or a one-line text panel. It fades the
 * tooltip in, keeps it beside the cursor for showTime seconds, then fades both out. Each show
 * zeroes the other tooltip's alpha and stops all running coroutines, so a new tooltip cancels any
 * pending fade or countdown. Fades step alpha by Time.deltaTime / FadeTime per frame.
 * CanvasGoTransform supplies the canvas scale for positioning and falls back to whichever menu
 * application instance exists.
 */
using System.Collections;
using GameClient.UI.MatchResult;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public class TooltipsPanelView : MonoBehaviour, IReferencingObject
    {
        public float FadeTime;
        public float showTime = 5.0f;
        public Transform CanvasGoTransform;

        private const float offsetY = 20;

        private GameObject statsTooltip;
        private GameObject textTooltip;

        private RectTransform statsTooltipTransform;
        private RectTransform textTooltipTransform;
        private RectTransform visibleTooltipTransform;

        private CanvasGroup statsTooltipCanvasGroup;
        private CanvasGroup textTooltipCanvasGroup;

        private Text textTooltipMessageLabel;

        private Coroutine countdownToHideCoroutine;

        private Color32 defaultTextColor = new Color32(153, 159, 164, 255);
        
        public void InitReferences()
        {
        }

        void Awake()
        {
            // A FadeTime of 0 would make every fade step infinite, so an unset value defaults to
            // half a second.
            if (FadeTime == 0)
            {
                FadeTime = 0.5f;
            }

            statsTooltip = transform.FindChild("StatsTooltip*").gameObject;
            statsTooltipTransform = statsTooltip.GetComponent<RectTransform>();
            statsTooltipCanvasGroup = transform.FindChildComponent<CanvasGroup>("StatsTooltip*");

            textTooltip = transform.FindChild("TextTooltipBack*").gameObject;
            textTooltipTransform = textTooltip.GetComponent<RectTransform>();
            textTooltipCanvasGroup = textTooltip.GetComponent<CanvasGroup>();

            textTooltipMessageLabel = textTooltip.transform.FindChildComponent<Text>("Text*");
        }

        void Start()
        {
            if (CanvasGoTransform == null)
            {
                if (MainMenuApplication.Instance != null)
                {
                    CanvasGoTransform = MainMenuApplication.Instance.transform;
                }
                else if (MatchResultApplication.Instance != null)
                {
                    CanvasGoTransform = MatchResultApplication.Instance.transform;
                }
            }
        }

        public void ShowStatsTooltip(IItemStats stats1, IItemStats stats2)
        {
            if (textTooltipCanvasGroup.alpha != 0)
            {
                textTooltipCanvasGroup.alpha = 0;
            }

            StopAllCoroutines();
            visibleTooltipTransform = statsTooltipTransform;
            ShowTooltip(statsTooltipCanvasGroup);
        }

        // Show one line message, change transparency for this tooltip
        public void ShowTextTooltip(string text)
        {
            if (statsTooltipCanvasGroup.alpha != 0)
            {
                statsTooltipCanvasGroup.alpha = 0;
            }
            // The default color is restored on every call, so a color set through the colored
            // overload does not persist.
            textTooltipMessageLabel.color = this.defaultTextColor;
            textTooltipMessageLabel.text = text;
            StopAllCoroutines();
            visibleTooltipTransform = textTooltipTransform;
            ShowTooltip(textTooltipCanvasGroup);
        }

        public void ShowTextTooltip(string text, Color textColor)
        {
            // The color is applied after the call because that call resets it to the default.
            this.ShowTextTooltip(text);
            textTooltipMessageLabel.color = textColor;
        }

        public void HideTooltips()
        {
            // Both groups fade at the same time, and each deactivates its object once its alpha
            // reaches 0.
            StopAllCoroutines();
            StartCoroutine(HideTooltipSmootly(statsTooltipCanvasGroup));
            StartCoroutine(HideTooltipSmootly(textTooltipCanvasGroup));
        }

        private void SetTooltipPosition(RectTransform tooltipTransform)
        {
            var scale = CanvasGoTransform.localScale.x;
            // Places the tooltip left of the cursor when its scaled width would pass the right
            // screen edge. Vertically it goes below the cursor by its height plus offsetY, unless
            // that would fall below 0. Example: scale 1, width 300, screen 1920 and mouse x 1800
            // give 1800 + 300 > 1920, so x = 1500.
            var x = Input.mousePosition.x + tooltipTransform.rect.width * scale > Screen.width ? Input.mousePosition.x - tooltipTransform.rect.width * scale : Input.mousePosition.x;
            var y = Input.mousePosition.y - tooltipTransform.rect.height * scale - offsetY > 0 ? Input.mousePosition.y - tooltipTransform.rect.height * scale - offsetY : Input.mousePosition.y;
            tooltipTransform.position = new Vector3(x, y, 0);
        }

        private IEnumerator HideTooltipSmootly(CanvasGroup group)
        {
            while (group.alpha > 0)
            {
                // With FadeTime 0.5 at 60 fps, each frame removes about 0.033, so a full fade
                // takes about 30 frames.
                group.alpha -= Time.deltaTime / FadeTime;
                yield return null;
            }
            countdownToHideCoroutine = null;
            group.gameObject.SetActive(false);
        }

        private void ShowTooltip(CanvasGroup group)
        {
            StartCoroutine(ShowTooltipSmootly(group));
            countdownToHideCoroutine = StartCoroutine(CountdownForTooltipHide());
        }

        private IEnumerator ShowTooltipSmootly(CanvasGroup group)
        {
            group.alpha = 0;
            group.gameObject.SetActive(true);
            while (group.alpha < 1)
            {
                group.alpha += Time.deltaTime / FadeTime;
                yield return null;
            }
        }

        private IEnumerator CountdownForTooltipHide()
        {
            float time = 0f;
            // Repositions the tooltip every frame while counting, so it follows the mouse until
            // showTime elapses; then the fade-out starts.
            while ((time += Time.deltaTime) < showTime)
            {
                SetTooltipPosition(visibleTooltipTransform);
                yield return null;
            }
            HideTooltips();
        }
    }
}
