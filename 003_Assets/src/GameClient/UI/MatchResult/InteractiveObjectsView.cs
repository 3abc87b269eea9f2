/*
 * Holds the navigation panel of the match result screen. Awake finds the left, right, main menu
 * and battle buttons under fixed child paths and binds each one directly to the matching handler
 * on the match result controller. Show plays the panel's appear clip. The two properties let the
 * controller enable or disable the left and right arrows as the current window changes.
 */
using GameClient.Audio;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class InteractiveObjectsView : MonoBehaviour, IReferencingObject
    {
        private Animation anim;

        private Button rightButton;

        private Button leftButton;

        private Button toMainMenuButton;
        private Button toBattleButton;
        
        public void InitReferences()
        {

        }

        private void Awake()
        {
            anim = GetComponent<Animation>();
            rightButton = transform.FindChildComponent<Button>("RightButton*");
            leftButton = transform.FindChildComponent<Button>("LeftButton*");
            toMainMenuButton = transform.FindChildComponent<Button>("ToMainMenuButton*");
            toBattleButton = transform.FindChildComponent<Button>("ToBattleButton*");

            // Binding reads MatchResultApplication.Instance.Controller, so the application's Awake
            // must already have created the controller and set Instance. The handlers only touch
            // the view and model later, when they are clicked.
            BindInteractiveComponents();
        }

        private void BindInteractiveComponents()
        {
            rightButton.onClick.AddListener(MatchResultApplication.Instance.Controller.OnRightButtonClick);
            leftButton.onClick.AddListener(MatchResultApplication.Instance.Controller.OnLeftButtonClick);

            toMainMenuButton.onClick.AddListener(MatchResultApplication.Instance.Controller.OnToMainMenuButtonClick);
            toBattleButton.onClick.AddListener(MatchResultApplication.Instance.Controller.OnToBattleButtonClick);
        }

        public void Show() {
            anim.Play("InteractiveObjectsPanelShow");
        }
        
        public bool LeftButtonEnabled {
            // Reading and writing go straight to the button's interactable flag, so the
            // controller's choice shows at once and there is no copy to keep in sync.
            get { return leftButton.interactable; }
            set { leftButton.interactable = value; }
        }

        public bool RightButtonEnabled {
            get { return rightButton.interactable; }
            set { rightButton.interactable = value; }
        }
    }

}
