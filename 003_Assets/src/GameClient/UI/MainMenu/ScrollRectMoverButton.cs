/*
 * Scrolls a ScrollRect continuously in one direction while this button is held, and disables the
 * button when the content fits the view along that axis. Awake attaches a SelectableItemHandler
 * whose pointer-down and pointer-up callbacks set and clear the pressed flag. Update moves the
 * scroll position each frame while the flag is set, and refreshes the button's interactable state
 * on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu
{
    [RequireComponent(typeof(Button))]
    public class ScrollRectMoverButton : MonoBehaviour
    {
        public enum ScrollDirectionality { top, bottom, left, right }

        public ScrollRect ScrollRect;
        public ScrollDirectionality Directionality;

        private SelectableItemHandler handler;
        private bool isButtonPressed;

        private RectTransform scrollRectContentTransform;
        private RectTransform scrollRectTransform;
        private Button button;

        private void Awake()
        {
            handler = gameObject.AddComponent<SelectableItemHandler>();
            handler.OnPointerDownCallback = () => isButtonPressed = true;
            handler.OnPointerUpCallback = () => isButtonPressed = false;

            // ScrollRect must already be assigned when Awake runs, because its content and
            // transform are cached here.
            scrollRectContentTransform = ScrollRect.content;
            scrollRectTransform = ScrollRect.GetComponent<RectTransform>();

            button = GetComponent<Button>();

            if (button == null)
            {
                button = gameObject.AddComponent<Button>();
            }
        }

        private void Update()
        {
            if (isButtonPressed)
            {
                Move();
            }

            ButtonViewUpdate();
        }

        /// <summary>
        /// Each frame adds frame time times view size over content size to the normalized position,
        /// so one second covers the view's share of the content. Content 1000 high in a 250-high
        /// view gives 0.25 per second and reaches the end in about four seconds. The bound checks
        /// stop motion once the position is at or past 1 (top, right) or 0 (bottom, left), which
        /// are the ScrollRect's ends.
        /// </summary>
        private void Move()
        {
            switch (Directionality)
            {
                case ScrollDirectionality.top:
                    {
                        if (ScrollRect.verticalNormalizedPosition < 1f)
                        {
                            ScrollRect.verticalNormalizedPosition +=
                                Time.deltaTime / scrollRectContentTransform.rect.height * scrollRectTransform.rect.height;
                        }

                        break;
                    }

                case ScrollDirectionality.bottom:
                    {
                        if (ScrollRect.verticalNormalizedPosition > 0f)
                        {
                            ScrollRect.verticalNormalizedPosition -=
                                Time.deltaTime / scrollRectContentTransform.rect.height * scrollRectTransform.rect.height;
                        }

                        break;
                    }

                case ScrollDirectionality.left:
                    {
                        if (ScrollRect.horizontalNormalizedPosition > 0f)
                        {
                            ScrollRect.horizontalNormalizedPosition -=
                                Time.deltaTime / scrollRectContentTransform.rect.width * scrollRectTransform.rect.width;
                        }

                        break;
                    }

                    case ScrollDirectionality.right:
                    {
                        if (ScrollRect.horizontalNormalizedPosition < 1f)
                        {
                            ScrollRect.horizontalNormalizedPosition +=
                                Time.deltaTime / scrollRectContentTransform.rect.width * scrollRectTransform.rect.width;
                        }

                        break;
                    }
            }
        }

        public void ButtonViewUpdate()
        {
            // Content smaller than the view on the scrolled axis has nothing to scroll, so the
            // button is disabled; equal sizes leave it enabled.
            if (Directionality == ScrollDirectionality.top || Directionality == ScrollDirectionality.bottom)
            {
                if (scrollRectContentTransform.rect.height < scrollRectTransform.rect.height)
                {
                    button.interactable = false;
                }
                else
                {
                    button.interactable = true;
                }
            }
            else
            {
                if (scrollRectContentTransform.rect.width < scrollRectTransform.rect.width)
                {
                    button.interactable = false;
                }
                else
                {
                    button.interactable = true;
                }
            }
        }
    }
}
