/*
 * Cycles shuffled advice texts on the loading screen. Awake finds the child text label, makes it
 * invisible, shuffles the advice list from LocalizationManager and starts the SwitchText
 * coroutine. Each pass fades the label out, sets the next text in the shuffled order (going back
 * to the first after the last), fades it in, holds it for seven seconds, then starts a new pass.
 * If no texts were loaded, the first pass logs an error after fading out, and the cycle ends
 * there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Common.Debug;

namespace GameClient.UI.MainMenu
{
    public class LoadingScreenAdvicesLoader : MonoBehaviour
    {
        System.Random rand = new System.Random();
        private string[] texts;
        private Text label;
        private CanvasGroup labelCanvasGroup;
        private Image backGround;
        private int currentTextIndex;
        private string path = "general/service_texts/advices";
        private string url;

        /// <summary>
        /// Scales Time.deltaTime on each frame of a fade; at 0.5, a full fade between 0 and 1 takes
        /// about two seconds.
        /// </summary>
        public float FadeTime = 0.5f;

        private void Awake()
        {
            label = transform.FindChildComponent<Text>("Text*");
            labelCanvasGroup = label.GetComponent<CanvasGroup>();
            labelCanvasGroup.alpha = 0f;

            backGround = GetComponent<Image>();

            Init(LocalizationManager.instance.loadingScreenAdvicesTexsts);
            StartCoroutine(SwitchText());
        }

        private void Init(LinkedList<string> advices)
        {
            // With null advices, texts stays null and SwitchText logs an error after its first
            // fade-out.
            if (advices != null)
            {
                texts = new string[advices.Count];
                // Ordering by a random number drawn for each element shuffles the advices once for
                // this component.
                texts = (from x in advices orderby rand.Next() select x).ToArray();
            }
        }

        private IEnumerator SwitchText()
        {
            if (!backGround.enabled)
                backGround.enabled = true;

            // The loop stops about one frame's step short of zero, then alpha is set to exactly 0.
            while (labelCanvasGroup.alpha - Time.deltaTime > 0)
            {
                labelCanvasGroup.alpha -= Time.deltaTime * FadeTime;
                yield return null;
            }
            labelCanvasGroup.alpha = 0f;

            if (texts == null || texts.Length == 0)
            {
                ClientMonitor.instance.Log.Error(LogTag.UI, string.Format("Advice texts wasn't loaded, check \"{0}\", and save it in UTF-8 withowt BOM", url));
                yield break;
            }

            // Going back to index 0 repeats the texts in the same shuffled order.
            if (currentTextIndex > texts.Length - 1)
                currentTextIndex = 0;
            label.text = texts[currentTextIndex++];
            while (labelCanvasGroup.alpha + Time.deltaTime < 1f)
            {
                labelCanvasGroup.alpha += Time.deltaTime * FadeTime;
                yield return null;
            }
            labelCanvasGroup.alpha = 1f;

            yield return new WaitForSeconds(7);

            // Each pass starts a new coroutine instead of looping, so cycling continues while the
            // component's coroutines keep running.
            StartCoroutine(SwitchText());
        }
    }
}
