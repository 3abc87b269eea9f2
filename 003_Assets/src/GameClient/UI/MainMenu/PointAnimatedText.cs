/*
 * Animates trailing dots on a UI Text by appending one dot at a time to the text captured at
 * start, then starting over. StartAnimation captures that base text and runs the coroutine.
 * StopAnimation halts it, restores the base text and resets the dot count and delay to their
 * defaults.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu
{
    [RequireComponent(typeof(Text))]
    public class PointAnimatedText : MonoBehaviour
    {
        private const int defaultPointsCount    = 3;
        private const float defaultDeltaTime    = 0.5f;

        private int pointsCount                 = defaultPointsCount;
        private float deltaTime                 = defaultDeltaTime;

        private Text animatedText;
        private string animatedString;

        private bool isAnimating;

        private void Awake()
        {
            animatedText = GetComponent<Text>();
        }

        public void StartAnimation()
        {
            if (isAnimating)
            {
                StopAnimation();
            }

            // This is read after any StopAnimation, so the base is the restored text and not one
            // that already carries dots.
            animatedString = animatedText.text;
            StopAllCoroutines();
            StartCoroutine(Animation());
        }

        public void StartAnimation(int pointsCount)
        {
            this.pointsCount = pointsCount;
            StartAnimation();
        }

        public void StartAnimation(int pointsCount, float deltaTime)
        {
            this.pointsCount = pointsCount;
            this.deltaTime   = deltaTime;

            StartAnimation();
        }

        public void StopAnimation()
        {
            StopAllCoroutines();
            animatedText.text = animatedString;

            pointsCount  = defaultPointsCount;
            deltaTime    = defaultDeltaTime;

            isAnimating = false;
        }

        private IEnumerator Animation()
        {
            int pointsNow = 1;
            string currentText = animatedString;

            isAnimating = true;

            while (true)
            {
                // With pointsCount 3 the label shows one, two and three dots, each for deltaTime;
                // the fourth check then resets and waits one frame. With pointsCount 0 no dot is
                // ever added.
                if (pointsNow++ <= pointsCount)
                {
                    currentText += ".";
                    animatedText.text = currentText;
                    yield return new WaitForSeconds(deltaTime);
                }
                else
                {
                    pointsNow = 1;
                    currentText = animatedString;
                    yield return null;
                }
            }
        }
    }
}
