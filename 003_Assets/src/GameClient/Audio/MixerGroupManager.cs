/*
 * Resolves mixer groups by path in the Audio/Mixer resource, loading the mixer on the first lookup
 * that misses the cache and caching every path's result. Group names become paths either directly
 * or under a FirstPerson/ or ThirdPerson/ prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace GameClient.Audio
{
    /// <summary>
    /// Группы микшера звука (Resources/Audio/Mixer): общие и отдельно для звуков от первого и третьего лица.
    /// </summary>
    public static class MixerGroupManager
    {
        public enum Group
        {
            Master,
            Music,
            SoundEffects,
            UI,
            Shooting,
            Reloading,
            Jump,
            PlayerDeath,
            ReceiveDamage,
            HitIndicator,
            GrenadeExplosion,
            ZombieDeath,
            ZombieQte,
            ZombieReceiveDamage
        }

        private static AudioMixer mixer;
        private static readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        public static AudioMixerGroup GetGroup(Group group)
        {
            return Find(group.ToString());
        }

        public static AudioMixerGroup GetFirstPersonGroup(Group group)
        {
            // Concatenation uses the enum member's name, so Group.Shooting looks up
            // "FirstPerson/Shooting".
            return Find("FirstPerson/" + group);
        }

        public static AudioMixerGroup GetThirdPersonGroup(Group group)
        {
            return Find("ThirdPerson/" + group);
        }

        private static AudioMixerGroup Find(string path)
        {
            AudioMixerGroup result;
            if (groups.TryGetValue(path, out result))
                return result;
            if (mixer == null)
                mixer = UnityEngine.Resources.Load<AudioMixer>("Audio/Mixer");
            var found = mixer.FindMatchingGroups(path);
            // Only the first match is used; with no match, null is returned and cached, so a
            // missing group is not searched for again.
            result = found.Length > 0 ? found[0] : null;
            groups[path] = result;
            return result;
        }
    }
}
