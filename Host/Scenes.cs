// Stand-in for the client's Unity scenes and prefabs (not in the repository): what they hold where the code needs it to start.
// As in a saved Unity scene, scripts are named; a script that is not in Assembly-CSharp is reported missing, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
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
                // вход через Google (его просит кнопка переподключения): здесь без службы входа, кода не получает
                main.GetComponent<GameClient.Managers.LoginManager>().googleLogin = new GoogleSignIn.GoogleLogin();
                AddScript(main, "GameClient.Resources.ResourceManager");
                AddScript(main, "GameClient.UI.MainMenu.ItemsManager");
                AddScript(main, "GameClient.Managers.SceneManager");
                AddScript(main, "GameClient.Audio.AudioManager");
                AddScript(main, "GameClient.Managers.GuiManager");
                AddScript(main, "GameClient.Map.MapDescriptionLoader");
                // спрайты фракций (арт): пустые, по одному на фракцию
                main.GetComponent<GameClient.Map.MapDescriptionLoader>().factionSprites = Enum.GetNames(typeof(GameClient.Map.MapDescription.FactionType))
                    .Select(faction => new Sprite { name = faction }).ToArray();
                AddScript(main, "GameClient.Managers.Game.MiniMapManager");
                AddScript(main, "GameClient.Managers.LoadingScreenManager");
                AddScript(main, "GameClient.Managers.AwardManager");
                AddScript(main, "GameClient.Audio.AudioClipStore");
                AddScript(main, "GameClient.Audio.MusicBox");
                AddScript(main, "LocalizationManager");
                AddScript(main, "GameClient.Managers.UserSettingsManager");
            });

            // Сцена MainMenu (загружается SceneManager'ом поверх Main): корень главного меню (холст его UI), его вид и аниматор панелей.
            Engine.RegisterScene("MainMenu", () =>
            {
                var menu = new GameObject("MainMenu");
                menu.AddComponent<Canvas>();
                menu.AddComponent<Animator>();
                AddScript(menu, "GameClient.UI.MainMenu.Views.MainMenuView");
                AddScript(menu, "GameClient.UI.MainMenu.MainMenuApplication");
                // Pinger просит у лобби игровые серверы в Start: лобби уже подключено
                AddScript(menu, "GameClient.Network.Pinger");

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

            // Сцена карты (бандл сцены с сервера контента пустой): камера с постэффектами.
            Engine.RegisterScene("mobile_factory_v1", () => Build(new GameObject("Camera"), ": Camera, PostProcessing"));

            Hud.Register();
            Prefabs.Register();
        }

        // Объекты под root по строкам "путь: Тип, Тип" (недостающие промежуточные создаются; путь "" или "." — сам root),
        // компоненты по имени класса из UnityEngine и Assembly-CSharp; Selectable получает Graphic своего объекта, как в редакторе.
        public static GameObject Build(GameObject root, params string[] lines)
        {
            foreach (var line in lines)
            {
                int colon = line.IndexOf(':');
                var child = root.transform;
                foreach (var part in (colon < 0 ? line : line.Substring(0, colon)).Trim().Split('/'))
                {
                    if (part.Length == 0 || part == ".")
                        continue;
                    var next = child.Find(part);
                    if (next == null)
                    {
                        next = new GameObject(part).transform;
                        next.SetParent(child, false);
                    }
                    child = next;
                }
                foreach (var name in colon < 0 ? new string[0] : line.Substring(colon + 1).Split(','))
                    if (name.Trim().Length > 0)
                        child.gameObject.AddComponent(ComponentType(name.Trim()));
                foreach (var selectable in child.GetComponents<UnityEngine.UI.Selectable>())
                    selectable.targetGraphic = selectable.targetGraphic ?? child.GetComponent<UnityEngine.UI.Graphic>();
            }
            return root;
        }

        private static Dictionary<string, Type[]> componentTypes;

        private static Type ComponentType(string name)
        {
            if (componentTypes == null)
                componentTypes = new[] { typeof(Component).Assembly, typeof(GameClient.GameConfig).Assembly }.SelectMany(a => a.GetTypes())
                    .Where(t => typeof(Component).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.ToArray());
            Type[] types;
            if (!componentTypes.TryGetValue(name, out types) || types.Length != 1)
                throw new ArgumentException("no single component type named " + name);
            return types[0];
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
