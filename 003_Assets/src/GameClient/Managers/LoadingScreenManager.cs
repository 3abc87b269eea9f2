/*
 * Shows a loading canvas under this object and fades it in or out each frame through its
 * CanvasGroup alpha, calling back when a fade finishes. ActivateLoadingScreen builds the canvas,
 * fills it with the content for the requested transition and starts the music. HideLoadingScreen
 * reverses the fade target. Update moves alpha toward that target and, at the end of a fade-out,
 * destroys the canvas.
 */
using System;
using Common.Debug;
using GameClient.Audio;
using GameClient.UI.LoadingScreens;
using UnityEngine;

namespace GameClient.Managers
{
    public class LoadingScreenManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance whose Awake runs; later instances leave it unchanged.
        /// </summary>
        public static LoadingScreenManager instance;

        /// <summary>
        /// Alpha change per second, so a full fade takes 0.5 seconds; at 60 frames per second each
        /// frame moves alpha by about 0.033.
        /// </summary>
        const float ShowSpeed = 2f; 

        public enum LoadingScreenType
        {
            ToMainMenuFirstStart,
            ToMainMenu,
            ToBattle,
            ToMatchResultScreen
        }

        private GameObject canvas;
        private CanvasGroup canvasGroup;
        private bool isVisible;
        private GameObject canvasPrefab;

        private Action onFullyVisible;
        private Action onFullyHidden;

        public void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            canvasPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/LoadingScreens/LoadingScreensCanvas");
        }

        public void Update()
        {
            if (canvas == null)
            {
                return;
            }

            // Steps toward 1 when visible or 0 when hidden, clamped to 0..1 and scaled by frame
            // time so fade speed does not depend on frame rate.
            canvasGroup.alpha = Mathf.Clamp01(canvasGroup.alpha + (isVisible ? +1 : -1) * ShowSpeed * Time.deltaTime);

            // The hidden callback runs before the canvas is destroyed, and clearing canvas makes
            // later Update calls return early.
            if (!isVisible && canvasGroup.alpha < 0.01f)
            {
                canvasGroup.alpha = 0;

                if (canvas != null)
                {
                    if (onFullyHidden != null)
                    {
                        onFullyHidden();
                    }
                    Destroy(canvas);
                    canvas = null;
                }
            }

            // Snapping at 0.99 fires the callback without waiting for float steps to land exactly
            // on 1; clearing it keeps it to one call.
            if (isVisible && canvasGroup.alpha > 0.99f)
            {
                canvasGroup.alpha = 1f;
                if (onFullyVisible != null)
                {
                    onFullyVisible();
                    onFullyVisible = null;
                }
            }
        }

        public void ActivateLoadingScreen(LoadingScreenType screenType, Action onCompletelyVisible)
        {
            // Only one canvas lives at a time; a new activation replaces any canvas still showing
            // or fading.
            if (canvas != null)
            {
                Destroy(canvas);
            }

            canvas = Instantiate(canvasPrefab);
            canvas.transform.SetParent(transform, false);
            canvasGroup = canvas.GetComponent<CanvasGroup>();
            MusicBox.PlayTrack("loading_theme"); 

            switch (screenType)
            {
                // Shown at full alpha at once, with the callback invoked synchronously, so it must
                // not be null here; the other types start at 0 and wait for Update's fade-in.
                case LoadingScreenType.ToMainMenuFirstStart:
                    {
                        canvasGroup.alpha = 1f;
                        ToMainMenu.Create(canvas);
                        onCompletelyVisible();
                        break;
                    }
                case LoadingScreenType.ToMainMenu:
                    {
                        canvasGroup.alpha = 0;
                        ToMainMenu.Create(canvas);
                        onFullyVisible = onCompletelyVisible;
                        break;
                    }
                case LoadingScreenType.ToBattle:
                    {
                        canvasGroup.alpha = 0;
                        ToBattle.Create(canvas);
                        onFullyVisible = onCompletelyVisible;
                        break;
                    }
                case LoadingScreenType.ToMatchResultScreen:
                    {
                        canvasGroup.alpha = 0;
                        ToMatchResult.Create(canvas);
                        onFullyVisible = onCompletelyVisible;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException("screenType", screenType, null);
            }
            isVisible = true;
        }

        /// <summary>
        /// Takes effect on the next Update, which calls the callback once alpha falls below 0.01.
        /// </summary>
        public void HideLoadingScreen(Action onFullyHidden)
        {
            isVisible = false;
            this.onFullyHidden = onFullyHidden;
        }
    }
}
