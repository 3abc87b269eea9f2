/*
 * Keeps a stack of inactive pooled audio sources and hands them out active, creating a persistent
 * 3D source when the stack is empty; items come back through AudioSourcePoolItem.ReturnToPool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameClient.Audio
{
    /// <summary>
    /// Пул источников звука: источник возвращается в пул сам по истечении времени жизни (0 - до ReturnToPool).
    /// </summary>
    public static class AudioSourcePool
    {
        private static readonly Stack<AudioSourcePoolItem> free = new Stack<AudioSourcePoolItem>();

        public static AudioSourcePoolItem GetAudio3DSource(float lifetime)
        {
            AudioSourcePoolItem item = null;
            // Popping skips entries that compare equal to null, which in Unity includes items
            // whose GameObject has been destroyed.
            while (item == null && free.Count > 0)
                item = free.Pop();

            if (item == null)
            {
                var go = new GameObject("AudioSource");
                Object.DontDestroyOnLoad(go);
                item = go.AddComponent<AudioSourcePoolItem>();
                item.source = go.AddComponent<AudioSource>();
                item.source.playOnAwake = false;
                item.source.spatialBlend = 1f;
                item.lowPass = go.AddComponent<AudioLowPassFilter>();
                item.lowPass.enabled = false;
            }

            item.gameObject.SetActive(true);
            // A lifetime of 0 or less schedules no return, so the caller must call ReturnToPool
            // itself.
            if (lifetime > 0f)
                item.Invoke("ReturnToPool", lifetime);
            return item;
        }

        internal static void Return(AudioSourcePoolItem item)
        {
            free.Push(item);
        }
    }
}
