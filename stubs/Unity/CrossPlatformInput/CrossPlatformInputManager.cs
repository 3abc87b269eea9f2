// Stand-in for Unity Standard Assets' CrossPlatformInputManager: no input device here, so axes are 0 and buttons are up.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return 0f; }
        public static bool GetButton(string name) { return false; }
    }
}
