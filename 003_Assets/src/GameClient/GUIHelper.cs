/*
 * Draws a line of any width and colour in immediate-mode GUI by stretching one shared 1x1 texture
 * into a rotated rectangle, and flips bottom-up screen points into top-down GUI points.
 */
using UnityEngine;

namespace GameClient
{
    public class GUIHelper
    {
        private static readonly Texture2D Tex = new Texture2D(1, 1);
        public static void DrawLine(Vector2 start, Vector2 end, int width, Color color)
        {
            var r           = end - start;
            // Atan only spans -90 to 90 degrees, so leftward vectors get 180 added: r=(-1,1) gives
            // -45, then 135.
            var angle       = 180.0f / Mathf.PI * Mathf.Atan(r.y / r.x);
            if (r.x < 0.0f)
            {
                angle += 180.0f;
            }

            int width2 = (int)Mathf.Ceil(width / 2.0f); 

            Tex.SetPixel(0, 0, color);
            Tex.Apply();
            GUIUtility.RotateAroundPivot(angle, start);
            GUI.DrawTexture(new Rect(start.x, start.y - width2, r.magnitude, width), Tex);
            GUIUtility.RotateAroundPivot(-angle, start);
        }

        public static Vector2 ConvertScreenPoint(Vector2 point)
        {
            point.y = Screen.height - point.y;
            return point;
        }
    }
}
