using System;
using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// Attach to a game object so that it will be destroyed after a given time
    /// </summary>
    [ExecuteInEditMode()]
    public class GameObjectRealTimeDestructor : MonoBehaviour
    {
        /// <summary>
        /// Private variables
        /// </summary>
        bool destroyed = false;
        /// <summary>
        /// Real time is used, so the countdown ignores Time.timeScale and keeps running while the
        /// game is paused.
        /// </summary>
        float startTime = 0.0f;
        float destroyTime = 0.0f;

        /// Destroy the object after the given time
        public static void Destroy(GameObject obj, float time)
        {
            // Awake runs inside AddComponent, so the countdown starts at this call. A time of zero
            // destroys the object on its first Update.
            GameObjectRealTimeDestructor dem = obj.AddComponent<GameObjectRealTimeDestructor>();
            dem.destroyTime = time;
        }

        // Called automatically by Unity. Here we set the start time to the current real time
        void Awake()
        {
            // Captured before destroyTime is assigned; only the start matters here.
            startTime = Time.realtimeSinceStartup;
        }

        // Called once per frame by the engine. Here we check whether the object should be destroyed
        void Update()
        {
            // don't change this comparison to >, as we want to delete the object in the first frame where the time has elapsed
            if (Time.realtimeSinceStartup - startTime >= destroyTime && !destroyed)
            {
                // Destroy the game object after time has elapsed
                UnityEngine.Object.DestroyImmediate(gameObject);

                // Avoid repeatedly destroying the game object every frame in the same second
                destroyed = true;
            }
        }
    }
}
