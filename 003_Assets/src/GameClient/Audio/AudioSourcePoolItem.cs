/*
 * Resets a pooled audio source, detaches and hides it, then pushes it onto AudioSourcePool's free
 * stack.
 */
using UnityEngine;

namespace GameClient.Audio
{
    public class AudioSourcePoolItem : MonoBehaviour
    {
        public AudioSource source;
        public AudioLowPassFilter lowPass;

        public void ReturnToPool()
        {
            // Cancelling first stops a pending timed return from pushing this item a second time.
            CancelInvoke("ReturnToPool");
            source.Stop();
            source.clip = null;
            source.loop = false;
            lowPass.enabled = false;
            transform.SetParent(null, false);
            gameObject.SetActive(false);
            AudioSourcePool.Return(this);
        }
    }
}
