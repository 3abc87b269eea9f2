/*
 * Links the user info model and view: InitReferences fetches both from MainMenuApplication, and
 * each OnUserInfoRefresh reloads the model and then redraws the view.
 */
using UnityEngine;
using GameClient.UI.MainMenu.Views;
using GameClient.UI.MainMenu.Models;
using GameClient.Network;

namespace GameClient.UI.MainMenu.Controllers
{
    public class UserInfoController : IReferencingObject
    {
        private UserInfoModel model;
        private UserInfoView view;

        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.UserInfoView;
            model = MainMenuApplication.Instance.Model.UserInfoModel;
        }

        public void OnUserInfoRefresh()
        {
            // The model is refreshed first so the view draws from current values.
            model.RefreshUserInfo();
            view.RefreshUserInfo();
        }
    }
}
