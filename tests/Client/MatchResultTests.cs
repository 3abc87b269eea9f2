using System.Collections.Generic;
using GameClient;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.LoadingScreens;
using GameClient.UI.MainMenu;
using GameClient.UI.MatchResult;
using GameClient.UI.MainMenu.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SceneManager = GameClient.Managers.SceneManager;

namespace Tests.ClientJobs
{
    // Job: the match result. After a battle that the lobby stand-in ends (MatchEnded: L2C.MatchAward through LobbyNet
    // into AwardManager), a MatchResult scene is loaded: SceneWasLoaded makes GuiManager put the MatchResultCanvas prefab
    // in it (nothing in the first commit loads that scene; the prefab is Host's). MatchResultController.Start runs the
    // windows by the model's delays up to the award window, which shows the experience of the award; its buttons start
    // the next match (SceneManager.PlayNextMatch: a new match through LobbyNet.Play) or go back to the main menu.
    [Collection("Unity")]
    public class MatchResultTests
    {
        [Fact]
        public void WindowsShowTheAwardAndTheNextMatchStarts()
        {
            using (var client = new StartedClient())
            {
                // The ended match's id is kept to tell it apart from the next match.
                var matchId = MatchEnded(client);
                var canvas = ToMatchResult();

                var model = MatchResultApplication.Instance.Model;
                // The windows advance by the model's delays, so this waits up to the Award window.
                Assert.True(client.Run(() => model.CurrentWindow == MatchResultModel.MatchResultState.Award, 18));
                Assert.Equal(100, model.XpReceivedCount);
                // The label shows the same amount as the model, as a plain string.
                Assert.Equal("100", Find<Text>(canvas, "AwardWindow/AwardInfo/XPReceivedObj/value").text);
                Assert.True(Find<Transform>(canvas, "AwardWindow/AwardInfo").gameObject.activeSelf);

                Find<Button>(canvas, "InteractiveObjectsPanel/ToBattleButton").onClick.Invoke();
                // Present right after the click: loading the battle starts during the click.
                Assert.NotNull(Object.FindObjectOfType<ToBattle>());
                // The next match must have an id, and that id must differ from the ended one.
                Assert.True(client.Run(() => LobbyNet.instance.CurrentMatchId != 0 && LobbyNet.instance.CurrentMatchId != matchId, 12));
                // AwardManager tracks the new match as its last one.
                Assert.Equal(LobbyNet.instance.CurrentMatchId, AwardManager.Instance.LastMatchId);
            }
        }

        [Fact]
        public void ToMainMenuButtonGoesBackToTheMenu()
        {
            using (var client = new StartedClient())
            {
                MatchEnded(client);
                var canvas = ToMatchResult();

                // The menu button is pressed at TeamResults, before the Award window.
                Assert.True(client.Run(() => MatchResultApplication.Instance.Model.CurrentWindow == MatchResultModel.MatchResultState.TeamResults, 4));
                Find<Button>(canvas, "InteractiveObjectsPanel/ToMainMenuButton").onClick.Invoke();
                // All three checks run with no step after the click: the scene type, the Loading
                // state and the Start screen are set during it.
                Assert.Equal(SceneManager.SceneType.MainMenu, SceneManager.CurrentSceneType);
                Assert.Equal(SceneManager.LoadingState.Loading, SceneManager.State);
                Assert.NotNull(Object.FindObjectOfType<ToMainMenu>());
            }
        }

        // Клиент в главном меню, бой через лобби, конец боя у лобби: награда дошла до AwardManager.
        static ulong MatchEnded(StartedClient client)
        {
            client.ListGameServers();
            // The map callback does nothing, so no battle scene is loaded; only the match id is
            // needed.
            LobbyNet.instance.Play("mobile_factory_v1", map => { }, () => { });
            Assert.True(client.Run(() => LobbyNet.instance.CurrentMatchId != 0, 12));
            var matchId = LobbyNet.instance.CurrentMatchId;
            Assert.True(client.lobby.MatchEnded(LobbyNet.instance.CurrentProfile.UserId, matchId, true, new Dictionary<ulong, int>()));
            // The award reaches AwardManager asynchronously through LobbyNet, so this waits for
            // it.
            Assert.True(client.Run(() => AwardManager.Instance.NotShownMatchAward.ContainsKey(matchId), 12));
            return matchId;
        }

        // Сцена результатов загружена: SceneManager рассылает SceneWasLoaded, GuiManager ставит MatchResultCanvas.
        static GameObject ToMatchResult()
        {
            // This sends the message SceneManager would broadcast, without loading any scene.
            // GameObject.Find returns null when there is no active "Main", so the call throws
            // then.
            GameObject.Find("Main").SendMessage("SceneWasLoaded", SceneManager.SceneType.MatchResult);
            // GuiManager builds the canvas during SendMessage, so the instance is there at once.
            Assert.NotNull(MatchResultApplication.Instance);
            return MatchResultApplication.Instance.gameObject;
        }

        static T Find<T>(GameObject root, string path) where T : Component
        {
            // Transform.Find returns null for a missing path, so GetComponent then throws.
            return root.transform.Find(path).GetComponent<T>();
        }
    }
}
