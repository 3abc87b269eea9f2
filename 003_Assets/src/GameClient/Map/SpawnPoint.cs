/*
 * Draws a spawn point in the editor as a 1×2×1 box standing on its origin, with an arrow along its
 * forward axis. The color follows the SpawnZone that last claimed it through parentSpawnZone: that
 * zone's first-team colors for team 1, its second-team colors for team 2, white for any other
 * team, and magenta when no zone has claimed the point.
 */
using UnityEngine;

namespace GameClient.Map
{
    public class SpawnPoint : MonoBehaviour
    {
        public readonly Color errorSphereColor = new Color(1f, 0f, 1f, 0.4f);
        public readonly Color errorLineColor = Color.magenta;       

        public SpawnZone parentSpawnZone;

        protected void OnDrawGizmos()
        {
            var sphereColor = new Color(1, 1, 1, 0.4f);
            var lineColor = new Color(1, 1, 1, 1f);
            if (parentSpawnZone != null)
            {
                ulong team = parentSpawnZone.startTeam;
                switch (team)
                {
                    case 1:
                        sphereColor = parentSpawnZone.firstTeamSphereColor;
                        lineColor = parentSpawnZone.firstTeamLineColor;
                        break;
                    case 2:
                        sphereColor = parentSpawnZone.secondTeamSphereColor;
                        lineColor = parentSpawnZone.secondTeamLineColor;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                sphereColor = errorSphereColor;
                lineColor = errorLineColor;
            }

            var restoreGizmos = Gizmos.matrix;
            var gizmosMatrix = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1, 1, 1));
            Gizmos.matrix = gizmosMatrix;
            Gizmos.color = sphereColor;
            Gizmos.DrawCube(new Vector3(0,1,0), new Vector3(1,2,1));
            Gizmos.color = lineColor;
            Gizmos.DrawWireCube(new Vector3(0,1,0), new Vector3(1,2,1));
            Gizmos.matrix = restoreGizmos;

            // The arrow runs in local z from half a unit behind the point to 1.5 ahead, with two
            // head lines back to (±0.75, 0, 0.75).
            Gizmos.DrawLine(transform.TransformPoint(0,0,-0.5f), transform.TransformPoint(0,0,+1.5f));
            Gizmos.DrawLine(transform.TransformPoint(0,0,+1.5f), transform.TransformPoint(-0.75f,0,+0.75f));
            Gizmos.DrawLine(transform.TransformPoint(0,0,+1.5f), transform.TransformPoint(+0.75f,0,+0.75f));
            
            // The link is cleared after every draw, so a zone's OnDrawGizmos must claim the point
            // again before its next draw. A point moved out of every zone's radius falls back to
            // the magenta colors.
            parentSpawnZone = null;
        }
    }
}
