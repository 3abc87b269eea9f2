/*
 * Holds a reference to the main menu view, fetched from MainMenuApplication in InitReferences.
 */
using UnityEngine;
using GameClient.UI.MainMenu.Views;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Controllers
{
    public class ToBattleButtonController : IReferencingObject
    {
        private MainMenuView view;

        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View;
        }
    }
}
