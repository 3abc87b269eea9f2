/*
 * Toggles full screen with F12: leaving drops to windowed mode, and entering switches to the
 * monitor's current resolution in full screen.
 */
using UnityEngine;

namespace GameClient {
  public class FullScreenSwitcher : MonoBehaviour {
    void Update() {
      if (Input.GetKeyDown(KeyCode.F12)) {
        if (Screen.fullScreen) {
          Screen.fullScreen = false;
        } else {
          var resolution = Screen.currentResolution;
          Screen.SetResolution(resolution.width, Screen.currentResolution.height, true);
        }
      }
    }
  }
}
