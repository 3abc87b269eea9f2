/*
 * Drives the loading screen shown on the way to match results. Create instantiates the Start
 * prefab under the canvas, and Update shows the scene loader's progress.
 */
using GameClient.UI.MainMenu;
using GameClient.Resources;

using UnityEngine;

namespace GameClient.UI.LoadingScreens
{
    public class ToMatchResult : MonoBehaviour
    {
        private ProgressBar progressBar;

        /// <summary>
        /// Is set once a scene loader has been seen.
        /// </summary>
        private bool loadingStarted;

        public static void Create(GameObject parentCanvas)
        {
            var loadingScreenPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/LoadingScreens/Start");
            var loadingScreen = Object.Instantiate(loadingScreenPrefab);
            loadingScreen.transform.SetParent(parentCanvas.transform, false);
        }

        public void Awake()
        {
            this.progressBar = UiExtensions.FindChildComponent<ProgressBar>(transform, "ProgressBar");
        }

        public void Update()
        {
            // Reads 0 before a loader appears, then the loader's progress, then 1 once the loader
            // has gone away again.
            this.progressBar.SetProgress(ResourceManager.SceneLoader != null ? ResourceManager.SceneLoader.Progress() : (loadingStarted ? 1 : 0));
            if (ResourceManager.SceneLoader != null)
                loadingStarted = true;
        }
    }
}
