/*
 * Toggles the match's pause mode and shows or hides the confirm window with it, doing nothing
 * outside a game; the confirm window's No button toggles it too.
 */
namespace GameClient.UI.HUD {
    internal sealed class PauseGameWindowMobile : PauseGameWindow {
        protected override void BindInteractiveComponents() {
            base.BindInteractiveComponents();

            confirmNoButton.onClick.AddListener(Switch);
        }

        public override void Switch() {
            if (!InGame) {
                return;
            }

            GameMatch.instance.pauseMode = !GameMatch.instance.pauseMode;
            SetCanvasGroupState(confirmWindowCanvasGroup, GameMatch.instance.pauseMode);
        }
    }
}
