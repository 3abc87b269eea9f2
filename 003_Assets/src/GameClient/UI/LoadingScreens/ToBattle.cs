/*
 * Drives the loading screen shown on the way into a battle. Update mixes four weighted stages into
 * one progress value: preload subscriptions 5%, clothes 15%, weapons 10% and scene loading 70%,
 * which together make 1. A non-empty static ToBattleStatusMessage.text replaces the percentage,
 * and Awake clears it. The title shows the localized word for the map followed by the localized
 * name of the current scene.
 */
using GameClient.UI.MainMenu;
using GameClient.Resources;
using GameClient.Managers;

using UnityEngine;
using UnityEngine.UI;

using System;

namespace GameClient.UI.LoadingScreens
{
    /// <summary>
    /// Is static, so any code can post a message. While it is non-empty, the bar shows it in place
    /// of the percentage.
    /// </summary>
    public class ToBattleStatusMessage
    {
        public static string text = "";
    }

    public class ToBattle : MonoBehaviour
    {
        private ProgressBar progressBar;

        /// <summary>
        /// Records that a scene loader has existed. After that loader is gone, the scene stage
        /// counts as complete rather than falling back to 0.
        /// </summary>
        private bool loadingStarted;

        private Text title;

        public static void Create(GameObject parentCanvas)
        {
            // Loads the prefab from Resources, instantiates it under the canvas and keeps local
            // layout values.
            var loadingScreenPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/LoadingScreens/ToBattle");
            var loadingScreen = UnityEngine.Object.Instantiate(loadingScreenPrefab);
            loadingScreen.transform.SetParent(parentCanvas.transform, false);
            loadingScreen.GetComponent<ToBattle>().Init(SceneManager.CurrentSceneName);
        }

        public void Awake()
        {
            // Clears any message left over from an earlier screen, so the percentage shows from
            // the start.
            ToBattleStatusMessage.text = "";

            this.progressBar = UiExtensions.FindChildComponent<ProgressBar>(transform, "ProgressBar");
            this.title = UiExtensions.FindChildComponent<Text>(transform, "Title");
        }

        public void Init(string mapName)
        {
        }

        public void Update()
        {
            const float preloadProportion = 0.05f;
            const float loadClothesProportion = 0.15f;
            const float loadWeaponsProportion = 0.1f;
            const float sceneLoaderProportion = 0.7f;

            var progress = 0f;

            if (SceneManager.preloadSubscriptions != null)
            {
                var totalWeight = 0f;
                var totalProgress = 0f;

                foreach (var subscr in SceneManager.preloadSubscriptions)
                {
                    if (subscr == null)
                        continue;

                    // Sums absolute progress and weights separately, so that heavier subscriptions
                    // count for more.
                    totalProgress += subscr.AbsoluteProgress();
                    totalWeight += subscr.LoadingWeight();
                }

                // For example, progress values 1 and 3 with weights 2 and 4 give 4/6 × 0.05 ≈
                // 0.033. A total weight of 0 skips the division.
                if (totalWeight > 0)
                    progress += totalProgress / totalWeight * preloadProportion;
            }

            progress += SceneManager.LoadingClothesProgress() * loadClothesProportion;
            progress += SceneManager.LoadingWeaponsProgress() * loadWeaponsProportion;
            // For example, clothes at 1, weapons at 0.5 and no loader yet, with loading not
            // started, give 0.15 + 0.05 + 0 = 0.20 before the preload share is added.
            progress += sceneLoaderProportion *
                (ResourceManager.SceneLoader == null ? (loadingStarted ? 1 : 0) : ResourceManager.SceneLoader.Progress());

            if (ResourceManager.SceneLoader != null)
                loadingStarted = true;



            if (!string.IsNullOrEmpty(ToBattleStatusMessage.text))
                this.progressBar.SetText(ToBattleStatusMessage.text);
            else
                this.progressBar.SetProgress(progress);

            var titleStr = System.String.Format("{0} {1}", LocalizationManager.instance.GetLocalizedValue("Map"), LocalizationManager.instance.GetLocalizedValue(SceneManager.CurrentSceneName));
            // Assigns the title only when the string changes, so the label is not rewritten every
            // frame.
            if (this.title.text != titleStr)
                this.title.text = titleStr;
        }
    }
}
