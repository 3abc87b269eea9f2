// Stand-in for the client's Unity scenes and prefabs (not in the repository): what they hold where the code needs it to start.
// As in a saved Unity scene, scripts are named; a script that is not in Assembly-CSharp is reported missing, as Unity does.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string First = "Start";

        public static void Register()
        {
            // Экран загрузки: LoadingScreenManager проявляет его через CanvasGroup и только потом продолжает вход.
            Engine.RegisterPrefab("Prefabs/UI/LoadingScreens/LoadingScreensCanvas", canvas =>
            {
                canvas.AddComponent<RectTransform>();
                canvas.AddComponent<Canvas>();
                canvas.AddComponent<CanvasGroup>();
            });

            // Первая сцена: GameConfig читает настройки, проверяет версию и загружает сцену Main.
            Engine.RegisterScene(First, () =>
            {
                var config = new GameObject("GameConfig");
                AddScript(config, "GameClient.GameConfig");
            });

            // Сцена Main: SceneManager рассылает SceneWasLoaded через SendMessage, поэтому все получатели на одном объекте.
            Engine.RegisterScene("Main", () =>
            {
                var main = new GameObject("Main");
                AddScript(main, "GameClient.Singleton");
                AddScript(main, "GameClient.Managers.LoginManager");
                AddScript(main, "GameClient.Resources.ResourceManager");
                AddScript(main, "GameClient.UI.MainMenu.ItemsManager");
                AddScript(main, "GameClient.Managers.SceneManager");
                AddScript(main, "GameClient.Audio.AudioManager");
                AddScript(main, "GameClient.Managers.GuiManager");
                AddScript(main, "GameClient.Map.MapDescriptionLoader");
                AddScript(main, "GameClient.Managers.Game.MiniMapManager");
                AddScript(main, "GameClient.Managers.LoadingScreenManager");
                AddScript(main, "GameClient.Managers.AwardManager");
                AddScript(main, "GameClient.Audio.AudioClipStore");
                AddScript(main, "GameClient.Audio.MusicBox");
                AddScript(main, "LocalizationManager");
                AddScript(main, "GameClient.Managers.UserSettingsManager");
                AddScript(main, "GameClient.Network.Pinger");
            });

            // Сцена MainMenu (загружается SceneManager'ом поверх Main): корень главного меню, его вид и аниматор панелей.
            Engine.RegisterScene("MainMenu", () =>
            {
                var menu = new GameObject("MainMenu");
                menu.AddComponent<Animator>();
                AddScript(menu, "GameClient.UI.MainMenu.Views.MainMenuView");
                AddScript(menu, "GameClient.UI.MainMenu.MainMenuApplication");

                // Отладочный выбор игрока (меню уже есть, профиль получен): свой холст с CanvasGroup и кнопкой-образцом "Button" (из неё он делает "Refresh").
                var dbg = new GameObject("DbgSelectPlayer");
                dbg.AddComponent<CanvasGroup>();
                var button = new GameObject("Button");
                button.transform.SetParent(dbg.transform, false);
                button.AddComponent<Button>();
                var text = new GameObject("Text");
                text.transform.SetParent(button.transform, false);
                text.AddComponent<Text>();
                AddScript(dbg, "GameClient.Menu.DbgSelectPlayer");
            });
        }

        private static void AddScript(GameObject go, string typeName)
        {
            Type type = typeof(GameClient.GameConfig).Assembly.GetType(typeName);
            if (type == null)
            {
                UnityEngine.Debug.LogWarning("The referenced script (" + typeName + ") on this Behaviour (Game Object '" + go.name + "') is missing!");
                return;
            }
            go.AddComponent(type);
        }
    }
}
