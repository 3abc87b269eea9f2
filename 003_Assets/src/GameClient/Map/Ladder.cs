/*
 * Editor helper that keeps a ladder volume upright and draws it as a translucent green box with a
 * rung line every 0.4 units of height.
 */
using UnityEngine;

namespace GameClient.Map
{
    [ExecuteInEditMode]
    public class Ladder : MonoBehaviour
        {
        private readonly Color ladderColor = new Color(0, 1, 0, 0.4f);
        private readonly Color lineColor = new Color(0, 1, 0, 1f);

        protected void Update()
        {
            // In play mode the component disables itself on its first Update, so the clamping
            // below runs only while editing.
            if (Application.isPlaying)
            {
                enabled = false;
            }
            else
            {
                // Only the yaw is kept so the ladder stays vertical, and the next line floors each
                // scale axis at 0.1.
                transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
                transform.localScale = Vector3.Max(transform.localScale, new Vector3(0.1f, 0.1f, 0.1f));
            }
        }

        protected void OnDrawGizmos()
        {
            Matrix4x4 restoreGizmos = Gizmos.matrix;
            // The matrix uses unit scale while the cube is drawn with lossyScale, so the box
            // matches the object's size without being scaled twice.
            Matrix4x4 newGizmos = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1,1,1));
            Gizmos.matrix = newGizmos;
            Gizmos.color = ladderColor;
            Gizmos.DrawCube(Vector3.zero, transform.lossyScale);
            Gizmos.color = lineColor;
            Gizmos.DrawWireCube(Vector3.zero, transform.lossyScale);
            Gizmos.matrix = restoreGizmos;

            // Rungs are spaced 0.4 apart from the bottom face, so a height of 2 gives five rungs,
            // the last at the top. Each rung lies along the local z = -0.5 face, with world y
            // overwritten.
            var stepcount = (int) (transform.lossyScale.y / 0.4f);
            var startStepPoint = transform.TransformPoint(-0.5f, 0, -0.5f);
            var endStepPoint = transform.TransformPoint(0.5f, 0, -0.5f);

            float startY = (-(transform.lossyScale.y/2) + transform.position.y);
            for (var i = 1; i <= stepcount; i++) {
                float curY = i * 0.4f;
                startStepPoint.y = curY + startY;
                endStepPoint.y = curY + startY;
                Gizmos.DrawLine(startStepPoint, endStepPoint);
            }            
        }
    }
}
