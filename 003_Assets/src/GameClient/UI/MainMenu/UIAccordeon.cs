/*
 * UIAccordeon ties the element toggles into one ToggleGroup and works out how tall an open content
 * panel may be. Each AccordeonElement animates its content panel open or closed when its header
 * toggle changes. Elements register in Start and deregister in OnDestroy, which keeps the element
 * count and the content height current.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu
{
    [RequireComponent(typeof(ToggleGroup))]
    public class UIAccordeon : MonoBehaviour
    {
        private ToggleGroup group;
        private RectTransform rectTransform;

        public int HeaderHeight = 50;
        public float TransitionTime = 0.25f;
        private int elementsCount;

        private float contentPanelHeight;

        public float ContentPanelHeight
        {
            get { return contentPanelHeight; }
        }

        private void Awake()
        {
            group = GetComponent<ToggleGroup>();
            // With switch-off disallowed, clicking the open header again cannot close it; opening
            // another element turns this one off through the group.
            group.allowSwitchOff = false;

            rectTransform = GetComponent<RectTransform>();
        }

        public void AttachElement(AccordeonElement element)
        {
            elementsCount++;

            element.Toggle.group = group;
            element.HeaderElement.preferredHeight = HeaderHeight;

            // Panel height less one header per element: a 500-high accordion with 50-high headers
            // and four elements leaves 300. Elements that are already open keep their old height
            // until their next transition.
            contentPanelHeight = rectTransform.rect.height - HeaderHeight * elementsCount;
        }

        public void RemoveElement(AccordeonElement element)
        {
            elementsCount--;
            contentPanelHeight = rectTransform.rect.height - HeaderHeight * elementsCount;
        }
    }

    public class AccordeonElement : MonoBehaviour
    {
        public UIAccordeon AccordeonGroup;
        public LayoutElement HeaderElement;
        public LayoutElement ContentElement;

        public Action OnTransitionComplete;

        public Action OnTransitionStart;

        public Toggle Toggle { get; private set; }

        Coroutine coroutine;

        private void Awake()
        {
            Toggle = HeaderElement.GetComponent<Toggle>();
            if (Toggle == null)
            {
                Toggle = HeaderElement.gameObject.AddComponent<Toggle>();
            }

            Toggle.onValueChanged.AddListener((bool isOn) => OnElementStateChange(isOn));
        }

        /// <summary>
        /// Registered in Start rather than Awake, so the group's Awake has cached its RectTransform
        /// before AttachElement reads it.
        /// </summary>
        private void Start()
        {
            if (AccordeonGroup != null)
            {
                AccordeonGroup.AttachElement(this);
            }
            else
            {
                Debug.LogWarning("Item isn't attached to AccordeonGroup (null).");
            }
        }

        private void OnElementStateChange(bool isOn)
        {
            OnTransitionStart?.Invoke();

            // Any running transition is stopped first, so opening and closing never both drive
            // preferredHeight; the new transition continues from the current height.
            if (isOn)
            {
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                    coroutine = null;
                }

                coroutine = StartCoroutine(Open());
            }
            else
            {
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                    coroutine = null;
                }

                coroutine = StartCoroutine(Close());
            }
        }

        private IEnumerator Open()
        {
            // Speed is set so a full open takes TransitionTime: 300 over 0.25 s is 1200 units per
            // second, so a partly open panel finishes sooner. The loop stops before overshooting,
            // and the next line snaps to the exact height.
            float speed = AccordeonGroup.ContentPanelHeight / AccordeonGroup.TransitionTime;

            while (ContentElement.preferredHeight + Time.deltaTime * speed < AccordeonGroup.ContentPanelHeight)
            {
                ContentElement.preferredHeight += Time.deltaTime * speed;
                yield return null;
            }

            ContentElement.preferredHeight = AccordeonGroup.ContentPanelHeight;

            OnTransitionComplete?.Invoke();
        }

        private IEnumerator Close()
        {
            float speed = AccordeonGroup.ContentPanelHeight / AccordeonGroup.TransitionTime;

            while (ContentElement.preferredHeight - Time.deltaTime > 0f)
            {
                ContentElement.preferredHeight -= Time.deltaTime * speed;
                yield return null;
            }

            // Snaps to exactly closed after the stepped shrink.
            ContentElement.preferredHeight = 0f;

            OnTransitionComplete?.Invoke();
        }

        private void OnDestroy()
        {
            if (AccordeonGroup != null)
            {
                AccordeonGroup.RemoveElement(this);
            }
        }
    }
}
