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
    // in it (nothing in the first commit loads that scene). The prefab is not written: the test registers what its
    // views look for. MatchResultController.Start runs the
    // windows by the model's delays up to the award window, which shows the experience of the award; its buttons start
    // the next match (SceneManager.PlayNextMatch: a new match through LobbyNet.Play) or go back to the main menu.
    [Collection("Unity")]
    public class MatchResultTests
    {
        [Fact]
        public void WindowsShowTheAwardAndTheNextMatchStarts()
        {
            using (var client = new StartedClient(false))
            {
                var matchId = MatchEnded(client);
                var canvas = ToMatchResult();

                var model = MatchResultApplication.Instance.Model;
                Assert.True(client.Run(() => model.CurrentWindow == MatchResultModel.MatchResultState.Award, 18));
                Assert.Equal(100, model.XpReceivedCount);
                Assert.Equal("100", Find<Text>(canvas, "AwardWindow/AwardInfo/XPReceivedObj/value").text);
                Assert.True(Find<Transform>(canvas, "AwardWindow/AwardInfo").gameObject.activeSelf);

                Find<Button>(canvas, "InteractiveObjectsPanel/ToBattleButton").onClick.Invoke();
                Assert.NotNull(Object.FindObjectOfType<ToBattle>());
                Assert.True(client.Run(() => LobbyNet.instance.CurrentMatchId != 0 && LobbyNet.instance.CurrentMatchId != matchId, 12));
                Assert.Equal(LobbyNet.instance.CurrentMatchId, AwardManager.Instance.LastMatchId);
            }
        }

        [Fact]
        public void ToMainMenuButtonGoesBackToTheMenu()
        {
            using (var client = new StartedClient(false))
            {
                MatchEnded(client);
                var canvas = ToMatchResult();

                Assert.True(client.Run(() => MatchResultApplication.Instance.Model.CurrentWindow == MatchResultModel.MatchResultState.TeamResults, 4));
                Find<Button>(canvas, "InteractiveObjectsPanel/ToMainMenuButton").onClick.Invoke();
                Assert.Equal(SceneManager.SceneType.MainMenu, SceneManager.CurrentSceneType);
                Assert.Equal(SceneManager.LoadingState.Loading, SceneManager.State);
                Assert.NotNull(Object.FindObjectOfType<ToMainMenu>());
            }
        }

        // Клиент в главном меню, бой через лобби, конец боя у лобби: награда дошла до AwardManager.
        static ulong MatchEnded(StartedClient client)
        {
            LoadingScreensTests.RegisterScreens();
            RegisterMatchResultCanvas();
            client.StartToMainMenu();
            client.ListGameServers();
            LobbyNet.instance.Play("mobile_factory_v1", map => { }, () => { });
            Assert.True(client.Run(() => LobbyNet.instance.CurrentMatchId != 0, 12));
            var matchId = LobbyNet.instance.CurrentMatchId;
            Assert.True(client.lobby.MatchEnded(LobbyNet.instance.CurrentProfile.UserId, matchId, true, new Dictionary<ulong, int>()));
            Assert.True(client.Run(() => AwardManager.Instance.NotShownMatchAward.ContainsKey(matchId), 12));
            return matchId;
        }

        // Сцена результатов загружена: SceneManager рассылает SceneWasLoaded, GuiManager ставит MatchResultCanvas.
        static GameObject ToMatchResult()
        {
            GameObject.Find("Main").SendMessage("SceneWasLoaded", SceneManager.SceneType.MatchResult);
            Assert.NotNull(MatchResultApplication.Instance);
            return MatchResultApplication.Instance.gameObject;
        }

        // Что держит префаб MatchResultCanvas там, где его ищут виды результатов матча.
        static void RegisterMatchResultCanvas()
        {
            Engine.RegisterPrefab("Prefabs/UI/MatchResultCanvas", canvas =>
            {
                canvas.AddComponent<MatchResultApplication>();
                canvas.AddComponent<MatchResultView>();
                canvas.AddComponent<Players3DView>();
                Make(canvas, "PlayerNickNamesContainer");
                Make(canvas, "Malevich", typeof(Button));

                var winLose = Make(canvas, "WinLoseWindow", typeof(Animation));
                Make(winLose, "Win", typeof(Image));
                Make(winLose, "Lose", typeof(Image));
                Make(winLose, "Label", typeof(Text));
                Make(winLose, "Team1Score", typeof(Text));
                Make(winLose, "Team2Score", typeof(Text));
                winLose.AddComponent<WinLoseWindowView>();

                var teams = Make(canvas, "TeamResultsWindow", typeof(Animation));
                foreach (var team in new[] { "Team1", "Team2" })
                {
                    Make(teams, team + "/TeamResults");
                    Make(teams, team + "/TeamStatusTextBlock/TeamNameLabel", typeof(Text));
                }
                teams.AddComponent<TeamResultsWindowView>();

                var merits = Make(canvas, "MeritsWindow", typeof(Animation));
                Make(merits, "ScrollView/Merits/Achievements");
                foreach (var value in new[] { "MaxRunDistance", "TotalRunDistance", "PlayTime", "TotalAimTime", "TotalCrouchTime",
                    "TotalShotCount", "MaxShotCount", "TotalJumpCount", "TotalBackStabCount", "TotalCrouchKillCount", "TotalAimKillCount",
                    "MaxKillCount", "DeathCount", "TotalAssistCount", "MaxAssistCount", "TotalFlyDistance", "TotalZombieKillCount",
                    "TotalQteKillCount", "QteDeathCount", "TotalRescueCount", "MaxRescueCount", "TotalDamage", "MaxDamage", "TotalHitCount" })
                    Make(merits, "ScrollView/Merits/Statistics/" + value + "/value", typeof(Text));
                merits.AddComponent<MeritsWindowView>();

                var tooltips = Make(canvas, "TooltipsPanel");
                Make(tooltips, "StatsTooltip", typeof(RectTransform), typeof(CanvasGroup));
                Make(tooltips, "TextTooltipBack", typeof(RectTransform), typeof(CanvasGroup));
                Make(tooltips, "TextTooltipBack/Text", typeof(Text));
                tooltips.AddComponent<TooltipsPanelView>();

                var award = Make(canvas, "AwardWindow", typeof(Animation));
                Make(award, "Preloader");
                foreach (var value in new[] { "XPReceivedObj", "GoldReceivedObj", "RancDiffObj", "LeagueObj" })
                    Make(award, "AwardInfo/" + value + "/value", typeof(Text));
                Make(award, "AwardInfo/RatingScrollbar", typeof(Scrollbar));
                foreach (var value in new[] { "UserRatingText", "LeagueDecreaseValText", "LeagueIncreaseValText" })
                    Make(award, "AwardInfo/RatingScrollbar/" + value, typeof(Text));
                Make(award, "AwardInfo").SetActive(false);
                award.AddComponent<AwardWindowView>();

                var chest = Make(canvas, "ChestWindow", typeof(Animation), typeof(CanvasGroup));
                Make(chest, "RewardItem/ImageFill/Image", typeof(RawImage), typeof(AspectRatioFitter), typeof(DownloadableIcon));
                Make(chest, "TextBlock/NameText", typeof(Text));
                Make(chest, "GetRewardButton", typeof(Button));
                Make(chest, "GetRewardButton/Text", typeof(Text));
                chest.AddComponent<ChestWindowView>();

                var interactive = Make(canvas, "InteractiveObjectsPanel", typeof(Animation));
                foreach (var button in new[] { "RightButton", "LeftButton", "ToMainMenuButton", "ToBattleButton" })
                    Make(interactive, button, typeof(Button));
                interactive.AddComponent<InteractiveObjectsView>();

                var levelUp = Make(canvas, "LevelUpPanel", typeof(Animation), typeof(Button));
                Make(levelUp, "LevelUpReward/ReceivedLevelTextBack/Text", typeof(Text));
                Make(levelUp, "LevelUpReward/ItemsScrollView/ItemsGrid");
                Make(levelUp, "LevelUpReward/GetRewardButton", typeof(Button));
                levelUp.AddComponent<LevelUpWindowView>();
            });
        }

        // Объект по пути от parent (недостающие промежуточные создаются) с компонентами.
        internal static GameObject Make(GameObject parent, string path, params System.Type[] components)
        {
            var current = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var next = current.Find(name);
                if (next == null)
                {
                    next = LoadingScreensTests.Child(current.gameObject, name).transform;
                }
                current = next;
            }
            foreach (var type in components)
                current.gameObject.AddComponent(type);
            return current.gameObject;
        }

        static T Find<T>(GameObject root, string path) where T : Component
        {
            return root.transform.Find(path).GetComponent<T>();
        }
    }
}
