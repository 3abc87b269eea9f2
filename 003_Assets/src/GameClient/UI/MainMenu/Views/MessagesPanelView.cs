/*
 * Shows a modal message panel with a header, text and optional pooled buttons, fading it in and
 * out through a CanvasGroup. A Button on the panel root hides the panel when clicked. An optional
 * one-shot action set by ShowMessage runs on that hide or on HideMessage. Everything is set up in
 * Awake. Each ShowMessage overload first calls the two-argument one, which hides old buttons and
 * clears the pending action, before adding its own.
 */
using System;
using System.Collections;
using GameClient.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class MessagesPanelView : MonoBehaviour, IReferencingObject
    {
        public struct ButtonParams
        {
            public string text;
            public Action action;
        }

        private Text messageLabel;
        private Text messageHeaderLabel;
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Duration in seconds of a fade. Show and Hide scale their speed so that a fade from the
        /// current alpha takes this long.
        /// </summary>
        public float fadeTime = 0.2f;

        private Button malevichButton;
        /// <summary>
        /// Pending one-shot action, cleared after it runs and on every new ShowMessage.
        /// </summary>
        private Action onMalevichButtonClick;

        private PrefabButtonsManager<MyButton> prefabsManager;
        private Transform prefabsPool;
        private Transform buttonsContainer;

        #region IReferencingObject realization

        public void InitReferences()
        {
        }

        #endregion

        #region MonoBehaviour calls

        public void Awake()
        {
            BindGameObjects();
            InitPrefabsManager();
            FillPrefabsManager();
            BindInteractiveComponenets();
        }
        #endregion

        #region Init

        private void BindGameObjects()
        {
            messageLabel = transform.FindChildComponent<Text>("MessageBackImage*/Text*");
            messageHeaderLabel = transform.FindChildComponent<Text>("MessageBackImage*/HeaderText*");
            canvasGroup = GetComponent<CanvasGroup>();
            malevichButton = GetComponent<Button>();
            prefabsPool = transform.FindChild("ButtonsPool*");
            buttonsContainer = transform.FindChild("MessageBackImage*/ButtonsContainer*");
        }

        private void BindInteractiveComponenets()
        {
            malevichButton.onClick.AddListener(delegate
            {
                // Stopping running coroutines keeps a half-finished Show from raising alpha while
                // Hide lowers it.
                StopAllCoroutines();
                StartCoroutine(Hide());
                if (onMalevichButtonClick != null)
                {
                    onMalevichButtonClick();
                    onMalevichButtonClick = null;
                }
                AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            });
        }

        private void InitPrefabsManager()
        {
            var prefab = prefabsPool.GetChild(0).gameObject;
            Func<MyButton> prefabFactory = () =>
            {
                var gameObject = GameObject.Instantiate(prefab);
                var buttonTransform = gameObject.transform;
                return new MyButton(buttonTransform);
            };
            prefabsManager = new PrefabButtonsManager<MyButton>(prefabsPool, prefabFactory);
        }

        public void FillPrefabsManager()
        {
            // Starts at 1: child 0 is the template cloned by the factory and is not handed out
            // itself.
            for (int i = 1; i < prefabsPool.childCount; i++)
            {
                prefabsManager.AddItemIntoPool(new MyButton(prefabsPool.GetChild(i)));
            }
        }
        #endregion

        #region Public Interface

        public void ShowMessage(string header, string message)
        {
            prefabsManager.HideAll();
            onMalevichButtonClick = null;
            messageHeaderLabel.text = header;
            messageLabel.text = message;
            StopAllCoroutines();
            StartCoroutine(Show());
        }

        public void ShowMessage(string header, string message, Action onMessageClick)
        {
            ShowMessage(header, message);
            // Assigned after the base call because that call clears onMalevichButtonClick.
            onMalevichButtonClick = onMessageClick;
        }
        
        public void ShowMessage(string header, string message, params ButtonParams[] buttonsParams)
        {
            ShowMessage(header, message);
            
            foreach (var param in buttonsParams)
            {
                var button = prefabsManager.Take();
                // Pooled buttons may still hold an earlier listener, so it is removed before this
                // param's action is bound.
                button.Button.onClick.RemoveAllListeners();
                button.Button.onClick.AddListener(() => param.action());
                button.Label.text = param.text;
                button.Transform.SetParent(buttonsContainer, false);
            }
        }

        public void HideMessage()
        {
            StopAllCoroutines();
            StartCoroutine(Hide());
            if (onMalevichButtonClick != null)
            {
                onMalevichButtonClick();
                onMalevichButtonClick = null;
            }
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }
        #endregion

        #region Private

        private IEnumerator Show()
        {
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.windowOpen));
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;

            // Speed is the alpha still to cover divided by fadeTime. Example: alpha 0.5 and
            // fadeTime 0.2 give 2.5 per second, about 0.04 a frame at 60 fps, so roughly 12
            // frames. The loop stops before a step would reach 1 and then sets 1 exactly. At alpha
            // 1 the speed is 0 and the loop ends at once.
            float speed = (1f - canvasGroup.alpha)/fadeTime;
            float deltaAlpha = 0f;
            while (canvasGroup.alpha + (deltaAlpha = Time.deltaTime*speed) < 1f)
            {
                canvasGroup.alpha += deltaAlpha;
                yield return null;
            }
            canvasGroup.alpha = 1f;
        }

        private IEnumerator Hide()
        {
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.windowClose));

            // Raycasts stop at once so clicks pass through during the fade, but interactable stays
            // on until the fade finishes.
            canvasGroup.blocksRaycasts = false;

            float speed = (canvasGroup.alpha)/fadeTime;
            float deltaAlpha = 0f;
            while (canvasGroup.alpha - (deltaAlpha = Time.deltaTime*speed) > 0f)
            {
                canvasGroup.alpha -= deltaAlpha;
                yield return null;
            }

            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
        }
        #endregion

        #region MyButton class
        private class MyButton : IPrefabButton
        {
            public MyButton(Transform buttonTransform)
            {
                Transform = buttonTransform;
                Button = buttonTransform.GetComponent<Button>();
                Label = buttonTransform.FindChildComponent<Text>("Text");
            }

            public Transform Transform { get; private set; }
            public Button Button { get; private set; }
            public Text Label { get; private set; }

            /// <summary>
            /// Drops the button's listeners when hidden so a reused button cannot fire an earlier
            /// message's action.
            /// </summary>
            public void OnPrefabHide()
            {
                Button.onClick.RemoveAllListeners();
            }
        }
        #endregion
    }
}
