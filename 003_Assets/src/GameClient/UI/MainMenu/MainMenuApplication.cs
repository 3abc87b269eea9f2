/*
 * In Awake, makes the main menu's model and controller and takes the view from its own object. In
 * Start, once all Awake calls have run, the view and controller set up their references.
 */
using GameClient.UI.MainMenu.Views;
using UnityEngine;

namespace GameClient.UI.MainMenu
{
    /// <summary>
    /// Корень главного меню (сцена MainMenu): модель, вид и контроллер.
    /// </summary>
    public class MainMenuApplication : MonoBehaviour
    {
        public static MainMenuApplication Instance;

        [HideInInspector]
        public MainMenuModel Model;

        [HideInInspector]
        public MainMenuView View;

        [HideInInspector]
        public MainMenuController Controller;

        private void Awake()
        {
            // A second menu root leaves Instance pointing at the first one.
            if (Instance == null)
                Instance = this;

            Model = new MainMenuModel();
            Controller = new MainMenuController();
            View = GetComponent<MainMenuView>();
        }

        private void Start()
        {
            View.InitReferences();
            Controller.InitReferences();
        }

        private void OnDestroy()
        {
            Instance = null;
        }
    }
}
