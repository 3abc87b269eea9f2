using System.Collections.Generic;
using UnityEngine;

namespace GameClient
{
	/// <summary>
	/// Bullet hole decals of the match (the oldest goes when there are too many) and the blood spray settings.
	/// </summary>
	public class DecalRenderer
	{
		public struct Decal
		{
			public Vector3 point;
			public Vector3 normal;
		}

		public const int MaxDecals = 100;

		public float bloodSpread = 0.3f;
		public float initialBloodSpread = 0.05f;
		public float bloodInitialSpeed = 3f;

		public readonly Queue<Decal> decals = new Queue<Decal>();

		public void AddDecal(Vector3 point, Vector3 normal)
		{
			// At MaxDecals the oldest decal is dropped first, so the queue never holds more than
			// 100.
			if (decals.Count >= MaxDecals)
				decals.Dequeue();
			// Lifted 0.01 along the normal so the decal sits just above the surface instead of
			// inside it.
			decals.Enqueue(new Decal { point = point + normal * 0.01f, normal = normal });
		}
	}
}
