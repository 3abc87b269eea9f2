/*
 * Forwards Unity pointer events to assignable callbacks, so other code can react to hover and
 * presses without its own handler component. OnPointerPressedCallback is called every frame
 * between pointer-down and pointer-up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameClient.UI.MainMenu
{
    public class SelectableItemHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Action OnPointerEnterCallback;
        public Action OnPointerExitCallback;
        public Action OnPointerDownCallback;
        public Action OnPointerUpCallback;
        public Action OnPointerPressedCallback;
        private bool isPressed;

        public void OnPointerEnter(PointerEventData eventData)
            => OnPointerEnterCallback?.Invoke();

        public void OnPointerExit(PointerEventData eventData)
            => OnPointerExitCallback?.Invoke();

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            OnPointerDownCallback?.Invoke();
        }

        /// <summary>
        /// Unity's event system sends pointer-up to the object that got the pointer-down, so the
        /// held state ends even when the pointer is released elsewhere.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
            OnPointerUpCallback?.Invoke();
        }

        private void Update()
        {
            if (isPressed)
            {
                OnPointerPressedCallback?.Invoke();
            }
        }

        /// <summary>
        /// Clears the enter, exit, down and up callbacks.
        /// </summary>
        public void ClearAllCallbacks()
        {
            OnPointerEnterCallback = null;
            OnPointerExitCallback = null;
            OnPointerDownCallback = null;
            OnPointerUpCallback = null;
        }
    }
}
