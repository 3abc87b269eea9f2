/*
 * Draws an editor gizmo for a waypoint: a translucent orange 1×2×1 box with a wire outline,
 * standing on the object and turned with it, plus an arrow along its local forward axis.
 */
namespace GameClient.Map
{
	using UnityEngine;

	using System.Xml.Serialization;

	public class WayPoint : MonoBehaviour
	{
		public readonly Color waypointColorWalk = new Color(0.9f, 0.4f, 0f, 0.6f);

		void OnDrawGizmos()
		{
			var oldGizmoMatrix = Gizmos.matrix;
			// Unit scale keeps the box size fixed; the arrow below uses TransformPoint and so does
			// scale.
			var newGizmosMatrix = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, 1f));
			Gizmos.matrix = newGizmosMatrix;
			Gizmos.color = waypointColorWalk;

			Gizmos.DrawCube(new Vector3(0f, 1.0f, 0f),
				new Vector3(1f,
				2.0f,
				1f));
			Gizmos.color = waypointColorWalk;
			Gizmos.DrawWireCube(new Vector3(0f, 1.0f, 0f),
				new Vector3(1f,
				2.0f,
				1f));
			// draw forward
			Gizmos.matrix = oldGizmoMatrix;


			Gizmos.DrawLine(transform.TransformPoint(0f, 0f, -0.5f), transform.TransformPoint(0f, 0f, 1.5f));
			Gizmos.DrawLine(transform.TransformPoint(0f, 0f, 1.5f), transform.TransformPoint(-0.75f, 0f, 0.75f));
			Gizmos.DrawLine(transform.TransformPoint(0f, 0f, 1.5f), transform.TransformPoint(0.75f, 0f, 0.75f));

		}
	}
}
