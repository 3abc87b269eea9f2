using System.Collections.Generic;
using GameClient;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.LoadingScreens;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SceneManager = GameClient.Managers.SceneManager;

namespace Tests.ClientJobs
{
    // Job: the loading screens. SceneManager.LoadScene picks the kind for LoadingScreenManager: the first start shows
    // the Start screen at once, a battle fades the ToBattle screen in, the main menu the Start screen (the match result
    // too: ToMatchResult.Create loads the same prefab); each screen sets its ProgressBar from the loading. The screens
    // are Host's prefabs.
    [Collection("Unity")]
    public class LoadingScreensTests
    {
        [Fact]
        public void FirstStartBattleAndMainMenuShowTheirScreens()
        {
            // The false argument is used as it stands; MatchEndTests passes it too,
            // MatchResultTests passes none.
            using (var client = new StartedClient(false))
            {
                // первый старт: экран сразу виден, прогресс сцены меню доходит до конца
                Engine.LoadFirstScene(Host.Scenes.First);
                Assert.True(client.Run(() => Object.FindObjectOfType<ToMainMenu>() != null, 20));
                // Exactly 1 with no frame run since the screen appeared, so the first-start screen
                // shows at once and does not fade in.
                Assert.Equal(1f, Canvas<ToMainMenu>().alpha);
                var seen = new List<string>();
                // The bar text is sampled on every step while the screen exists, because once the
                // state is Idle the screen may be gone; "100%" only has to appear in one sample.
                Assert.True(client.Run(() =>
                {
                    var screen = Object.FindObjectOfType<ToMainMenu>();
                    if (screen != null)
                        seen.Add(BarText(screen));
                    return SceneManager.State == SceneManager.LoadingState.Idle;
                }, 60));
                Assert.Contains("100%", seen);
                // Done before Play here, as in every test below that plays.
                client.ListGameServers();

                // в бой: экран ToBattle проявляется, с названием карты и прогрессом загрузки
                LobbyNet.instance.Play("mobile_factory_v1", map => SceneManager.LoadScene(map, SceneManager.SceneType.Game), () => { });
                Assert.True(client.Run(() => Object.FindObjectOfType<ToBattle>() != null, 12));
                var toBattle = Object.FindObjectOfType<ToBattle>();
                // Below 1 right after the screen appears, so ToBattle fades in.
                Assert.True(Canvas<ToBattle>().alpha < 1);
                Assert.True(client.Run(() => BarText(toBattle).EndsWith("%"), 6));
                Assert.Contains(LocalizationManager.instance.GetLocalizedValue("mobile_factory_v1"),
                    toBattle.transform.Find("Title").GetComponent<Text>().text);

                // в главное меню: экран Start проявляется
                SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
                // Checked with no step run after LoadScene, so the Start screen begins transparent
                // and then fades in.
                Assert.Equal(0f, Canvas<ToMainMenu>().alpha);
                Assert.True(client.Run(() => Canvas<ToMainMenu>().alpha > 0 && BarText(Object.FindObjectOfType<ToMainMenu>()).EndsWith("%"), 6));
            }
        }

        static CanvasGroup Canvas<T>() where T : Component
        {
            // The CanvasGroup sits on the screen's parent, not on the screen. FindObjectOfType
            // returns null when there is no T, so this throws then.
            return Object.FindObjectOfType<T>().transform.parent.GetComponent<CanvasGroup>();
        }

        static string BarText(Component screen)
        {
            // A null screen gives "", so the polling lambdas can call this before the screen
            // exists or after it is gone.
            return screen == null ? "" : screen.transform.Find("ProgressBar/Text").GetComponent<Text>().text ?? "";
        }
    }
}
