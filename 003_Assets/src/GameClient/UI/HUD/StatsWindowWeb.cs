/*
 * While Tab is held the scoreboard fades in and both teams refresh each frame; otherwise it fades
 * out, both using unscaled time.
 */
using UnityEngine;

namespace GameClient.UI.HUD {
    public sealed class StatsWindowWeb : StatsWindow {
        void Update() {
            if (Input.GetKey(KeyCode.Tab)) {
                canvasGroup.alpha = Mathf.Min(canvasGroup.alpha + ShowSpeed * Time.unscaledDeltaTime, 1F);
                updateTeamInfo(this, 1);
                updateTeamInfo(this, 2);

            } else {
                canvasGroup.alpha = Mathf.Max(canvasGroup.alpha - HideSpeed * Time.unscaledDeltaTime, 0F);
            }
        }
    }
}
