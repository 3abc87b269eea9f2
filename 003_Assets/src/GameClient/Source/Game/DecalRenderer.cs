using System.Collections.Generic;
using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Следы попаданий и крови на поверхностях.
    /// </summary>
    public class DecalRenderer
    {
        public float bloodSpread = 0.3f;
        public float initialBloodSpread = 0.05f;
        public float bloodInitialSpeed = 3.0f;

        private const int MaxDecals = 256;
        private readonly Queue<Ray> decals = new Queue<Ray>();

        public void AddDecal(Vector3 point, Vector3 normal)
        {
            if (decals.Count == MaxDecals)
                decals.Dequeue();
            decals.Enqueue(new Ray(point, normal));
        }
    }
}
