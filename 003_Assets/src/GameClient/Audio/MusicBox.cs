/*
 * A MusicBox singleton creates one child object with a MusicTrack component for each fixed track
 * name in Awake. It registers deferred handles for them in AudioClipStore and starts loading them
 * in Start. PlayTrack stops the current track with a fade and plays the named one. A MusicTrack
 * whose clip is not loaded yet polls each frame and plays once loading finishes. AddTrack calls
 * AudioClipStore.Add, so AudioClipStore.Instance must exist before MusicBox wakes.
 */
using GameClient.Resources;
using System.Collections.Generic;
using UnityEngine;

// Manager-class for background music

namespace GameClient.Audio
{
    public class MusicBox : MonoBehaviour
    {
        public static MusicBox Instance;

        private List<MusicTrack> tracks = new List<MusicTrack>();
        private MusicTrack currentPlaying;

        private void Awake()
        {
            // Later instances return here without registering any tracks.
            if(Instance != null)
            {
                return;
            }

            Instance = this;
            AddTrack("main_menu_theme");
            AddTrack("loading_theme");
        }

        private void Start()
        {
            Load();
        }

        public void Load()
        {
            foreach(var track in tracks)
            {
                track.Clip.Load();
            }
        }

        public static void PlayTrack(string trackName)
        {
            // The current track is stopped first, so a name that is not found still leaves the
            // music stopped.
            if(Instance.currentPlaying != null)
            {
                Instance.currentPlaying.Stop();
            }

            // Find returns the first track with this name, or null if none matches.
            MusicTrack destinatedTrack = Instance.tracks.Find(t => t.TrackName == trackName);
            if(destinatedTrack != null)
            {
                Instance.currentPlaying = destinatedTrack;
                Instance.currentPlaying.Play();
            }
            else
            {
                ClientMonitor.logger.Warning(Common.Debug.LogTag.Sound, "Track " + trackName + " not found!");
            }
        }

        public static void Stop()
        {
            if(Instance.currentPlaying != null)
            {
                Instance.currentPlaying.Stop();
            }
        }

        private void AddTrack(string name)
        {
            GameObject trackGo = new GameObject("Track: " + name);
            trackGo.transform.SetParent(this.gameObject.transform, false);

            MusicTrack track = trackGo.AddComponent<MusicTrack>();
            track.TrackName = name;
            // Loading is deferred here so that Load in Start does it for all tracks.
            track.Clip = AudioClipStore.Add(name, ResourceType.General, 1, true);

            tracks.Add(track);
        }
    }

    public class MusicTrack : MonoBehaviour
    {
        public string TrackName;
        public AudioClipHandle Clip;
        private AudioSource source;

        /// <summary>
        /// The AudioSource is created in Start, so Play and Stop need this component's Start to
        /// have run.
        /// </summary>
        private void Start()
        {
            source = gameObject.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = MixerGroupManager.GetGroup(MixerGroupManager.Group.Music);
            source.spatialBlend = 0f;
            source.playOnAwake = false;
        }

        public void Play()
        {
            // Stopping all coroutines first cancels a pending SchedulePlay or fade from an earlier
            // call.
            StopAllCoroutines();
            if(Clip.IsLoaded)
            {
                source.clip = Clip.GetRandom();
                source.Play();
            }
            else
            {
                // If the clip is not loaded yet, SchedulePlay waits for IsLoaded and then calls
                // Play again.
                StartCoroutine(SchedulePlay());
            }
        }

        public void Stop()
        {
            StopAllCoroutines();
            if(source.isPlaying)
            {
                StartCoroutine(StopWithFade());
            }
        }

        private System.Collections.IEnumerator SchedulePlay()
        {
            while(true)
            {
                if(Clip.IsLoaded)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            Play();
        }

        private System.Collections.IEnumerator StopWithFade()
        {
            while(source.volume > 0.01f)
            {
                // Volume falls by 0.5 per second, so a fade from 1 takes about 2 seconds.
                source.volume = Mathf.MoveTowards(source.volume, 0, Time.deltaTime * 0.5f);
                yield return new WaitForEndOfFrame();
            }
            // Volume is restored to 1 after stopping, so the next Play starts at full volume.
            source.volume = 1f;
            source.Stop();
        }

        private void Update()
        {
        }

        private void Load()
        {
            Clip = AudioClipStore.Add(this.name, ResourceType.General, 1, true);
        }
    }
}
