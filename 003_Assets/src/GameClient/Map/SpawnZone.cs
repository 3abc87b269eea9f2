/*
 * Draws a spawn zone as a sphere colored by startTeam. It links every SpawnPoint inside that
 * sphere by setting the point's parentSpawnZone and draws a yellow line to each one. The linking
 * happens only while gizmos are drawn.
 */
using UnityEngine;

namespace GameClient.Map
{
    public class SpawnZone : MonoBehaviour
    {
        public readonly Color firstTeamSphereColor = new Color(1f, 0f, 0f, 0.4f);
        public readonly Color firstTeamLineColor = Color.red;
        public readonly Color secondTeamSphereColor = new Color(0f, 0f, 1f, 0.4f);
        public readonly Color secondTeamLineColor = Color.blue;      
        private readonly Color lineToSpawnPointColor = Color.yellow;

        public ulong startTeam = 0;

        protected void OnDrawGizmos()
        {
            // The radius is the product of all three scale axes, so scale (2,1,3) gives a radius
            // of 6.
            float radius = transform.lossyScale.x * transform.lossyScale.y * transform.lossyScale.z;

            var sphereColor = new Color(1, 1, 1, 0.4f);
            var lineColor = new Color(1, 1, 1, 1f);

            switch (startTeam)
            {
                case 1:
                    sphereColor = firstTeamSphereColor;
                    lineColor = firstTeamLineColor;
                    break;
                case 2:
                    sphereColor = secondTeamSphereColor;
                    lineColor = secondTeamLineColor;
                    break;
                default:
                    break;
            }

            Gizmos.color = sphereColor;
            Gizmos.DrawSphere(transform.position, radius);
            Gizmos.color = lineColor;
            Gizmos.DrawWireSphere(transform.position, radius);

            Gizmos.color = lineToSpawnPointColor;
            // Every SpawnPoint in the scene is scanned on each draw. Where zones overlap, the last
            // zone drawn before a point's own draw decides that point's colors.
            var spawnPoints = FindObjectsOfType<SpawnPoint>();
            foreach (var point in spawnPoints)
            {
                if (Vector3.Distance(transform.position, point.transform.position) <= radius)
                {
                    point.parentSpawnZone = this;
                    Gizmos.DrawLine(transform.position, point.transform.position);
                }
            }
        }
    }
}
