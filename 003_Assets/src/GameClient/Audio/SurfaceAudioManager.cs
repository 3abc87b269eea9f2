/*
 * Plays surface sounds at world positions, building the clip name from a prefix and the lowercased
 * material name. Play looks the name up in a cache and on a miss registers the clip with
 * AudioClipStore, so each name is added once, and Load later loads every clip seen so far. Step
 * sounds use the first-person or third-person effects mixer group, chosen by the local flag; hit
 * and ricochet sounds use the shared effects group.
 */
using System.Collections.Generic;
using GameClient.Resources;
using UnityEngine;

namespace GameClient.Audio
{
    /// <summary>
    /// Звуки поверхностей: шаги и попадания по материалу поверхности (звуки step_, hit_ и ricochet_ + имя материала).
    /// </summary>
    public class SurfaceAudioManager
    {
        private readonly Dictionary<string, AudioClipHandle> clips = new Dictionary<string, AudioClipHandle>();

        public void Load()
        {
            foreach (var clip in clips.Values)
                clip.Load();
        }

        public void PlayStepSound(Vector3 position, string physicMaterialName, bool left, bool local)
        {
            var group = local
                ? MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.SoundEffects)
                : MixerGroupManager.GetThirdPersonGroup(MixerGroupManager.Group.SoundEffects);
            Play("step_" + physicMaterialName.ToLower(), group, position);
        }

        public void PlaySurfaceHitSound(Vector3 position, string materialName, bool useRicochete)
        {
            // For example, material "Metal" with useRicochete gives "ricochet_metal".
            string name = (useRicochete ? "ricochet_" : "hit_") + materialName.ToLower();
            Play(name, MixerGroupManager.GetGroup(MixerGroupManager.Group.SoundEffects), position);
        }

        private void Play(string name, UnityEngine.Audio.AudioMixerGroup group, Vector3 position)
        {
            AudioClipHandle clip;
            if (!clips.TryGetValue(name, out clip))
            {
                clip = AudioClipStore.Add(name, ResourceType.General, 1, false);
                clips[name] = clip;
            }
            // A new handle is made for every call and placed in 3D before it plays.
            var handle = new SingleAudioHandle(clip, group);
            new AudioEvent3DPos(handle, position);
            handle.Play();
        }
    }
}
