/*
 * AudioHandle variants that turn an AudioClipHandle into playing pooled sources. LoopAudioHandle
 * keeps one looping source until FinishLoop lets the current pass end. SingleAudioHandle plays
 * once and returns the same source until Reset. MultipleAudioHandle takes a new source on every
 * Play. ChainAudioHandle starts several SingleAudioHandles at once with per-item delays and, with
 * Autoreset, derives IsPlaying from elapsed time. Every Play needs AudioEvent to be set first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using Common.Debug;

namespace GameClient.Audio
{
    public abstract class AudioHandle
    {
        public AudioEvent AudioEvent;
        /// <summary>
        /// ChainAudioHandle reads this flag to compute IsPlaying from elapsed time instead of a
        /// stored flag.
        /// </summary>
        public bool Autoreset = false;

        /// <summary>
        /// These seconds are added to each pool lifetime, so a source is not returned to the pool
        /// exactly as its clip ends.
        /// </summary>
        public static float ExtraLifetime = 1f;
        public abstract bool IsPlaying { get; protected set; }
        
        public abstract void Reset();
        public abstract AudioSourcePoolItem Play();

        public abstract float GetTotalDuration();
    }

    public class LoopAudioHandle : AudioHandle
    {
        private AudioSourcePoolItem loopedSound;

        public LoopAudioHandle(AudioClipHandle clip, AudioMixerGroup mixerGroup = null)
        {
            Clip = clip;
            MixerGroup = mixerGroup;
        }

        public override void Reset()
        {
            FinishLoop();
        }

        public AudioClipHandle Clip { get; set; }
        public AudioMixerGroup MixerGroup { get; set; }

        public override bool IsPlaying { get; protected set; }

        /// <summary>
        /// While the loop is playing, Play returns the same source without restarting it.
        /// </summary>
        public override AudioSourcePoolItem Play()
        {
            if(!IsPlaying)
            {
                AudioClip audioClip = Clip.GetRandom();
                // The Unity object comparison treats a null clip as false, so a handle with no
                // loaded clip returns null.
                if(audioClip)
                {
                    // Unlike the one-shot handles, this passes no clip-based lifetime, because
                    // FinishLoop schedules the return.
                    loopedSound = AudioSourcePool.GetAudio3DSource(0);
                    AudioEvent.ProcessSoundSource(loopedSound);

                    loopedSound.source.gameObject.name = audioClip.name;
                    loopedSound.source.clip = audioClip;
                    loopedSound.source.loop = true;
                    loopedSound.source.outputAudioMixerGroup = MixerGroup;
                    loopedSound.source.Play();

                    IsPlaying = true;
                }
                else
                {
                    return null;
                }
            }

            return loopedSound;
        }

        public void FinishLoop()
        {
            IsPlaying = false;
            if(loopedSound == null)
            {
                return;
            }
            loopedSound.source.loop = false;
            // Looping stops, so the clip ends naturally, and the source returns after the rest of
            // the current pass. For example, a 4 s clip at time 1.5 returns after 2.5+1=3.5 s.
            // Clearing loopedSound makes the next Play take a fresh source.
            loopedSound.Invoke("ReturnToPool", loopedSound.source.clip.length - loopedSound.source.time + AudioHandle.ExtraLifetime);
            loopedSound = null;
        }

        public override float GetTotalDuration()
        {
            // A loop has no end, so 0 is reported.
            return 0f;
        }
    }

    public class SingleAudioHandle : AudioHandle
    {
        private AudioSourcePoolItem currentSrc;

        public SingleAudioHandle(AudioClipHandle clip, AudioMixerGroup mixerGroup = null)
        {
            Clip = clip;
            MixerGroup = mixerGroup;
        }

        public override void Reset()
        {
            // Reset only clears the flag. A playing source keeps going and returns to the pool
            // through its lifetime.
            IsPlaying = false;
        }
        
        public AudioClipHandle Clip { get; set; }
        public AudioMixerGroup MixerGroup { get; set; }

        public override bool IsPlaying
        {
            get;
            protected set;
        }

        public override AudioSourcePoolItem Play()
        {
            // Only Reset clears IsPlaying, so repeated Play calls return the previous source
            // without replaying.
            if(!IsPlaying)
            {
                AudioClip audioClip = Clip.GetRandom();
                if(audioClip)
                {
                    // The lifetime is the clip length plus ExtraLifetime: a 2 s clip holds its
                    // source for 3 s.
                    currentSrc = AudioSourcePool.GetAudio3DSource(audioClip.length + AudioHandle.ExtraLifetime);
                    AudioEvent.ProcessSoundSource(currentSrc);

                    currentSrc.source.gameObject.name = audioClip.name;
                    currentSrc.source.clip = audioClip;
                    currentSrc.source.outputAudioMixerGroup = MixerGroup;
                    currentSrc.source.Play();

                    IsPlaying = true;
                }
                else
                {
                    return null;
                }
            }

            return currentSrc;
        }

        public override float GetTotalDuration()
        {
            return Clip.Duration;
        }
    }

    public class MultipleAudioHandle : AudioHandle
    {
        private AudioSourcePoolItem currentSrc;

        public MultipleAudioHandle(AudioClipHandle clip, AudioMixerGroup mixerGroup = null)
        {
            Clip = clip;
            MixerGroup = mixerGroup;
        }

        public override void Reset()
        {
            IsPlaying = false;
        }

        public AudioClipHandle Clip { get; set; }
        public AudioMixerGroup MixerGroup { get; set; }

        public override bool IsPlaying { get; protected set; }

        public override AudioSourcePoolItem Play()
        {
            // There is no IsPlaying check, so each call takes a new source that overlaps earlier
            // ones. currentSrc holds only the latest source.
            AudioClip audioClip = Clip.GetRandom();
            if(audioClip)
            {
                currentSrc = AudioSourcePool.GetAudio3DSource(audioClip.length + AudioHandle.ExtraLifetime);
                AudioEvent.ProcessSoundSource(currentSrc);

                currentSrc.source.gameObject.name = audioClip.name;
                currentSrc.source.clip = audioClip;
                currentSrc.source.outputAudioMixerGroup = MixerGroup;
                currentSrc.source.Play();

                IsPlaying = true;
            }
            else
            {
                return null;
            }

            return currentSrc;
        }

        public override float GetTotalDuration()
        {
            return Clip.Duration;
        }
    }

    // Chain of SingleAudioHandles
    public class ChainAudioHandle : AudioHandle
    {
        /// <summary>
        /// Each item pairs a handle with its start offset from the chain start. totalLifetime is
        /// the offset plus the clip duration, and playingItem is the source used on the last Play.
        /// </summary>
        private class ChainItem
        {
            public SingleAudioHandle handle;
            public float delay;
            public float totalLifetime;
            public AudioSourcePoolItem playingItem;
        }
        private List<ChainItem> chainItems = new List<ChainItem>();

        /// <summary>
        /// A value of -1 means not started. Under Autoreset, IsPlaying returns false while this is
        /// negative.
        /// </summary>
        public float startPlayTime = -1f;
        public float totalDuration;
        private bool isPlaying;

        public override bool IsPlaying
        {
            get
            {
                if(Autoreset)
                {
                    if(startPlayTime < 0f)
                    {
                        return false;
                    }
                    // With a start of 10 and a total of 3, IsPlaying is true only for 10 <
                    // Time.time < 13. In the frame Play was called, Time.time equals the start, so
                    // this reads false.
                    isPlaying = Time.time > startPlayTime && Time.time < startPlayTime + totalDuration;
                }
                return isPlaying;
            }
            protected set
            {
                // Under Autoreset the setter is ignored, and the time window decides the value.
                if(!Autoreset)
                {
                    isPlaying = value;
                }
            }
        }

        public override void Reset()
        {
            // Each source's scheduled ReturnToPool is cancelled before it is returned immediately,
            // so it is not returned twice.
            startPlayTime = -1f;
            foreach(ChainItem item in chainItems)
            {
                if(item.playingItem != null)
                {
                    item.playingItem.CancelInvoke("ReturnToPool");
                    item.playingItem.ReturnToPool();
                    item.playingItem = null;
                }
            }
            IsPlaying = false;
        }

        public override AudioSourcePoolItem Play()
        {
            // All items start in this one call, and PlayDelayed provides the offsets. Play always
            // returns null because several sources are involved.
            if(!IsPlaying)
            {
                IsPlaying = true;
                startPlayTime = Time.time;
                foreach(ChainItem item in chainItems)
                {
                    AudioClip audioClip = item.handle.Clip.GetRandom();
                    if(audioClip == null)
                    {
                        continue;
                    }
     
                    // Each source lives for its own end time plus ExtraLifetime.
                    var src = AudioSourcePool.GetAudio3DSource(item.totalLifetime + AudioHandle.ExtraLifetime);
                    item.playingItem = src;
                    AudioEvent.ProcessSoundSource(src);

                    src.source.clip = audioClip;
                    src.source.gameObject.name = audioClip.name;
                    src.source.outputAudioMixerGroup = item.handle.MixerGroup;
                    src.source.PlayDelayed(item.delay);
                }
            }
            return null;
        }

        public void AddClip(SingleAudioHandle handle, float delay)
        {
            // The delay here is an absolute offset from the chain start. Adding a 2 s clip at 1
            // and a 1.5 s clip at 0 gives a totalDuration of 3.
            ChainItem newItem = new ChainItem { handle = handle, delay = delay };
            if(newItem.handle.Clip != null)
            {
                // Clip.Duration is 0 until a variation has loaded, so adding an unloaded clip
                // underestimates the durations.
                totalDuration = Mathf.Max(totalDuration, newItem.handle.Clip.Duration + delay);
                newItem.totalLifetime = newItem.handle.Clip.Duration + delay;
                chainItems.Add(newItem);
            }
            else
            {
                ClientMonitor.logger.Error(LogTag.Sound, "newItem.handle.Clip == null");
            }
        }

        public void AppendClip(SingleAudioHandle handle, float delay = 0)
        {
            // Appending starts after everything so far. With totalDuration 3, appending a 2 s clip
            // with delay 0.5 starts it at 3.5, and both totalDuration and its lifetime become 5.5.
            ChainItem newItem = new ChainItem { handle = handle, delay = totalDuration + delay };
            if(newItem.handle.Clip != null)
            {
                totalDuration += newItem.handle.Clip.Duration + delay;
                newItem.totalLifetime = totalDuration;
                chainItems.Add(newItem);
            }
            else
            {
                ClientMonitor.logger.Error(LogTag.Sound, "newItem.handle.Clip == null");
            }
        }

        public override float GetTotalDuration()
        {
            return totalDuration;
        }
    }
}
