/*
 * Caches the top panel view from MainMenuApplication in InitReferences and offers an
 * OnUserInfoRefresh hook for user info refreshes.
 */
using UnityEngine;
using GameClient.UI.MainMenu.Views;
using GameClient.Network;
using GameClient.Audio;
using GameClient.UI.MainMenu.Models.ArsenalWindow;

namespace GameClient.UI.MainMenu.Controllers
{
    public class TopPanelController : IReferencingObject
    {
        private TopPanelView view;

        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.TopPanelView;
        }

        public void OnUserInfoRefresh()
        {
            
        }
    }
}
