// Stand-in for Unity Standard Assets' CrossPlatformInputManager: no input device here, so axes are 0 and buttons are up.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return 0f; }
        public static float GetAxisRaw(string name) { return 0f; }
        public static bool GetButton(string name) { return false; }
        public static bool GetButtonDown(string name) { return false; }
        public static bool GetButtonUp(string name) { return false; }
        public static void SetButtonDown(string name) { }
        public static void SetButtonUp(string name) { }
        public static void SetAxis(string name, float value) { }
    }
}
