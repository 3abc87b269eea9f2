/*
 * Base for the in-game pause menu, whose Yes button leaves the match for the main menu. Awake
 * first finds the panel, confirm dialog and buttons, then wires the buttons, and subclasses can
 * override either step. Subclasses implement Switch, and can use InGame and SetCanvasGroupState to
 * decide when the panel may open and to show or hide it.
 */
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;
using GameClient.Managers;
using GameClient.Audio;
using GameClient.Analytics;

namespace GameClient.UI.HUD {
    internal abstract class PauseGameWindow : MonoBehaviour {
        protected CanvasGroup confirmWindowCanvasGroup;
        protected Button confirmYesButton;
        protected Button confirmNoButton;
        protected Transform pauseGameWindowTransform;

        private void Awake() {
            // Must come before BindInteractiveComponents, which adds listeners to the buttons
            // found here.
            BindGameObjects();

            BindInteractiveComponents();
        }

        /// <summary>
        /// Bind window components.
        ///
        /// If window components have different names in
        /// different clients override and redefine this method
        /// </summary>
        protected virtual void BindGameObjects() {
            pauseGameWindowTransform = transform.Find("PausePanel*");
            confirmWindowCanvasGroup = transform.Find("PausePanel*/ConfirmWindow*").GetComponent<CanvasGroup>();
            // Looked up under pauseGameWindowTransform, so that field must be set by the previous
            // lines first.
            confirmYesButton = pauseGameWindowTransform.FindChild("ConfirmWindow*/Buttons*/YesButton*").GetComponent<Button>();
            confirmNoButton = pauseGameWindowTransform.FindChild("ConfirmWindow*/Buttons*/NoButton*").GetComponent<Button>();
        }

        /// <summary>
        /// Bind interactive window components.
        ///
        /// If window components have different names in
        /// different clients override and redefine this method
        /// </summary>
        protected virtual void BindInteractiveComponents() {
            confirmYesButton.onClick.AddListener(() => {
                // Sends the match length first, while GameMatch still holds the running match.
                ClientAnalytics.instance.SendEvent(new GameEvent("matchFinish")
                    .AddParam("reason", "mainmenu")
                    .AddParam("duration", GameMatch.instance.GetMatchSeconds()));
                
                SetCanvasGroupState(confirmWindowCanvasGroup, false);
                // Clears the pause flag before the scene load so the flag is not left set.
                GameMatch.instance.pauseMode = false;
                SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName,
                    SceneManager.SceneType.MainMenu);
                AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            });
        }

        protected bool InGame {
            get {
                // True only when a match exists, at least one respawn has happened, and the match
                // is not finished.
                return GameMatch.instance != null && GameMatch.instance.respawnCount > 0 && !GameMatch.instance.IsFinished();
            }
        }

        /// <summary>
        /// Changes alpha and raycast blocking but leaves interactable as it is.
        /// </summary>
        protected void SetCanvasGroupState(CanvasGroup group, bool isActive) {
            if (isActive) {
                group.alpha = 1;
                group.blocksRaycasts = true;
            } else {
                group.alpha = 0;
                group.blocksRaycasts = false;
            }
        }

        #region ABSTRACT
        public abstract void Switch();
        #endregion
    }
}
