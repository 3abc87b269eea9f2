// Stand-in for Unity's immediate-mode GUI (OnGUI): layout values are kept, nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Only MiddleCenter of Unity's nine anchors exists, with Unity's value 4.
    /// </summary>
    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            padding = new RectOffset { left = other.padding.left, right = other.padding.right, top = other.padding.top, bottom = other.padding.bottom };
        }

        public TextAnchor alignment { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }
}
