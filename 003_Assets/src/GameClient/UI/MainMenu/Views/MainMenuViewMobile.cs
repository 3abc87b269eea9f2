/*
 * Mobile main menu that binds every base panel and also finds the ads panel under its transform.
 */
using Common;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Views.Arsenal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class MainMenuViewMobile : MainMenuView
    {
        public AdsPanelView AdsView { get; private set; }

        protected override void BindGameObjects()
        {
            // Base binding runs first so the shared panels exist before the ads lookup.
            base.BindGameObjects();
            AdsView = base.transform.FindChildComponent<AdsPanelView>("AdsPanel*");
        }
    }
}
