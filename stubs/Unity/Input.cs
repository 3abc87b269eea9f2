// Stand-in for Unity's input: no keyboard, mouse or touch here, so nothing is ever pressed.
namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Escape = 27,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53,
        BackQuote = 96,
        B = 98, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, P = 112, T = 116, U = 117, V = 118,
        F1 = 282, F4 = 285, F5 = 286, F12 = 293,
        RightShift = 303, LeftShift = 304,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static void ResetInputAxes() { }
    }

    public enum CursorLockMode
    {
        None
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        private static int screenWidth = 1280;
        private static int screenHeight = 720;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution
        {
            // This stub returns the size last given to SetResolution, with refresh fixed at 60;
            // Unity returns the display's own mode, which in windowed mode is the desktop
            // resolution.
            get { return new Resolution { width = screenWidth, height = screenHeight, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            screenWidth = width;
            screenHeight = height;
            fullScreen = fullscreen;
        }
    }

    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }
}
