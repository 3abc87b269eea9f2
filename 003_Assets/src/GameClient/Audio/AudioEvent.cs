/*
 * Each AudioEvent subclass decides where and how a pooled audio source plays: 2D under the
 * AudioManager, 3D at a fixed point, 3D attached to a parent object, or at the listener with no
 * spatialization. The constructor links handle and event in both directions. A handle's Play then
 * calls ProcessSoundSource on each source it takes from the pool, before assigning the clip and
 * starting playback.
 */
using UnityEngine;

namespace GameClient.Audio
{
    public abstract class AudioEvent
    {
        public AudioHandle AudioHandle;

        public abstract void ProcessSoundSource(AudioSourcePoolItem source);

        protected AudioEvent(AudioHandle handle)
        {
            this.AudioHandle = handle;
            // The handles call AudioEvent.ProcessSoundSource without a null check, so a handle has
            // to be wrapped in an event before Play is called.
            this.AudioHandle.AudioEvent = this;
        }
    }

    public class AudioEvent2D : AudioEvent
    {
        public AudioEvent2D(AudioHandle handle) : base(handle) { }
        public override void ProcessSoundSource(AudioSourcePoolItem source)
        {
            // A spatialBlend of 0 is fully 2D. The source is reparented with worldPositionStays
            // false, so its local transform is kept under the manager.
            source.source.spatialBlend = 0;
            Transform audioManagerTransform = AudioManager.Instance.gameObject.transform;
            source.source.gameObject.transform.SetParent(audioManagerTransform, false);
        }
    }

    public class AudioEvent3D : AudioEvent
    {
        public AudioEvent3D(AudioHandle handle) : base(handle) { }
        public override void ProcessSoundSource(AudioSourcePoolItem source)
        {
            // A spatialBlend of 1 is fully 3D. The low-pass filter is turned on only when
            // AudioManager's ray check from this source reports a hit, and off otherwise.
            source.source.spatialBlend = 1;

            float distance;
            bool bHit = AudioManager.CheckRayCast(source.source, out distance);

            source.lowPass.enabled = bHit;
        }
    }

    public class AudioEvent3DPos : AudioEvent3D
    {
        private Vector3 position;

        public static AudioEvent3DPos Create(AudioHandle handle, Vector3 pos)
        {
            return new AudioEvent3DPos(handle, pos);
        }

        public AudioEvent3DPos(AudioHandle handle, Vector3 pos) : base(handle)
        {
            position = pos;
        }
        public override void ProcessSoundSource(AudioSourcePoolItem source)
        {
            // The position is set before the base call, so the ray check runs from the new
            // position.
            source.transform.position = position;
            base.ProcessSoundSource(source);
        }
    }

    public class AudioEvent3DParent : AudioEvent3D
    {
        private GameObject parent;

        public static AudioEvent3DParent Create(AudioHandle handle, GameObject parentObj)
        {
            return new AudioEvent3DParent(handle, parentObj);
        }

        public AudioEvent3DParent(AudioHandle handle, GameObject parentObj) : base(handle)
        {
            parent = parentObj;
        }
        public override void ProcessSoundSource(AudioSourcePoolItem source)
        {
            // The source is parented, then zeroed locally so it sits at the parent's origin and
            // follows it. The base ray check then runs from there.
            source.gameObject.transform.SetParent(parent.transform, false);
            source.gameObject.transform.localPosition = Vector3.zero;
            base.ProcessSoundSource(source);
        }
    }

    public class AudioEvent3DListener : AudioEvent
    {
        public static AudioEvent3DListener Create(AudioHandle handle)
        {
            return new AudioEvent3DListener(handle);
        }

        public AudioEvent3DListener(AudioHandle handle) : base(handle) { }
        public override void ProcessSoundSource(AudioSourcePoolItem source)
        {
            // Placed at the listener with 2D blend and no low-pass, the sound plays unfiltered
            // regardless of the scene.
            GameObject listenerObj =  AudioManager.Instance.listenerObj;
            source.gameObject.transform.SetParent(listenerObj.transform, false);
            source.gameObject.transform.localPosition = Vector3.zero;
            source.source.spatialBlend = 0;

            source.lowPass.enabled = false;
        }
    }
}
