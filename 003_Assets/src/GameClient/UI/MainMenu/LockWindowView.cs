/*
 * Controls a lock overlay made of a blocking Image, a message label and an Animator whose
 * "enabled" bool shows the message. The Enable overloads differ in whether and when that bool is
 * set, and Disable clears all three.
 */
using System.Collections;
using GameClient.Network;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu
{
    public sealed class LockWindowView : MonoBehaviour, IReferencingObject
    {
        public void InitReferences()
        { }

        private void Awake()
        {
            animator = GetComponent<Animator>();
            lockImage = GetComponent<Image>();
            lockLabel = transform.FindChildComponent<Text>("LockObjects*/Text*");
        }

        /// <summary>
        /// The bool is set only after timeToShowMessage seconds, so a lock that ends through
        /// Disable before then never animates the message in.
        /// </summary>
        public void Enable(string lockMessage, float timeToShowMessage)
        {
            lockImage.enabled = true;
            lockLabel.text = lockMessage;

            StartCoroutine(LockCounter(timeToShowMessage));
        }

        public void Enable(string lockMessage)
        {
            lockImage.enabled = true;
            lockLabel.text = lockMessage;

            animator.SetBool("enabled", true);
        }

        /// <summary>
        /// Shows only the blocking image; the label and animator are left unchanged.
        /// </summary>
        public void Enable()
        {
            lockImage.enabled = true;
        }     

        public void Disable()
        {
            lockImage.enabled = false;
            // Stops a pending LockCounter so it cannot set the bool after the lock is gone.
            StopAllCoroutines();

            animator.SetBool("enabled", false);
        }

        public bool Enabled { get { return lockImage.enabled; } }

        private IEnumerator LockCounter(float time)
        {
            yield return new WaitForSeconds(time);
            animator.SetBool("enabled", true);
        }

        private Animator animator;
        private Image lockImage;
        private Text lockLabel;
    }
}
