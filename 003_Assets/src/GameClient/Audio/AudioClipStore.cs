/*
 * A singleton registry of AudioClipHandles, keyed by the path GetFullName gives for a name and
 * type with index -1. Add returns the existing handle for that key or creates a new one and loads
 * it unless loading is deferred. Get throws for unknown keys. Reload calls Load on every
 * registered handle. All static members go through Instance, so a store must have run Awake before
 * any of them is called.
 */
using GameClient.Resources;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.Audio
{
    public class AudioClipStore : MonoBehaviour
    {
        /// <summary>
        /// Chooses where AudioClipHandle.LoadClip fetches clips from: the local Resources folder
        /// when true, asset URLs otherwise.
        /// </summary>
        public static bool LoadFromLocalResources = false;

        public static AudioClipStore Instance;
        private readonly Dictionary<string, AudioClipHandle> clipHandles = new Dictionary<string, AudioClipHandle>();

        private void Awake()
        {
            // The first store to wake keeps the Instance slot, and later ones are not registered.
            if(Instance != null)
            {
                return;
            }
            Instance = this;
        }

        public static AudioClipHandle Add(string name, ResourceType type, int variationsCount = 1, bool defferLoad = false)
        {
            AudioClipHandle clipHandle;
            string fullName = AudioClipHandle.GetFullName(name, type, -1);
            // An existing handle is returned as is, even if variationsCount or defferLoad differ
            // from the first call.
            if(Instance.clipHandles.TryGetValue(fullName, out clipHandle))
            {
                return clipHandle;
            }

            var clip = new AudioClipHandle(name, type, variationsCount);
            Instance.clipHandles.Add(fullName, clip);
            if(!defferLoad)
            {
                clip.Load();
            }
            return clip;
        }

        /// <summary>
        /// fullName must be the resolved path, not the short sound name, because that is the
        /// dictionary key.
        /// </summary>
        public static AudioClipHandle Get(string fullName)
        {
            if(Instance.clipHandles.ContainsKey(fullName))
            {
                return Instance.clipHandles[fullName];
            }

            string log = "AudioClipStore: Can't find Clip:" + fullName;
            ClientMonitor.logger.Error(Common.Debug.LogTag.Sound, log);
            throw new System.Exception(log);
        }

        public static void Reload()
        {
            foreach(KeyValuePair<string, AudioClipHandle> pair in Instance.clipHandles)
            {
                pair.Value.Load();
            }
        }
    }
}
