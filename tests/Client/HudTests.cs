using System.Linq;
using Common;
using Common.Game;
using ES;
using GameClient;
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Network;
using GameClient.UI.MainMenu;
using GameClient.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.ClientJobs
{
    // Jobs: each HUD element fills from the game state. The HUD prefab (Prefabs/UI/HUD/Canvas) is not written: each
    // element gets the children it looks for, its static query is built by Init as GameMatch.Start builds it, and its
    // Update runs in the frame loop over GameMatch.instance.gamestate.
    [Collection("Unity")]
    public class HudTests : InMatch
    {
        [Fact]
        public void HealthWindowShowsTheLocalAvatarsHealthAndArmour()
        {
            var match = NewMatch();
            server.health.Add(AvatarId, new Health { hp = 75, maxHp = 100, ap = 20, maxAp = 50 });
            Receive(match);
            HealthWindow.Init(new QueryExecutor(null));

            var hud = new GameObject("Health");
            foreach (var child in new[] { "HealthImage", "ArmorImage" })
                new GameObject(child).AddComponent<Image>().transform.SetParent(hud.transform);
            foreach (var child in new[] { "HealthText", "ArmorText" })
                new GameObject(child).AddComponent<Text>().transform.SetParent(hud.transform);
            var window = hud.AddComponent<HealthWindow>();
            Engine.Frame();

            Assert.True(window.IsVisible);
            Assert.Equal("75", hud.transform.Find("HealthText").GetComponent<Text>().text);
            Assert.Equal("20", hud.transform.Find("ArmorText").GetComponent<Text>().text);
            Assert.Equal(0.4f, hud.transform.Find("ArmorImage").GetComponent<Image>().fillAmount);
        }

        [Fact]
        public void AmmoInClipShowsTheCurrentWeaponsAmmo()
        {
            var match = NewMatch();
            server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 30 });
            server.weaponAmmo.Add(30, new Common.Game.WeaponAmmo { ammoInClip = 17, ammoInInventory = 60 });
            Receive(match);
            GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInClip.Init(new QueryExecutor(null));
            var text = new GameObject("AmmoInClip").AddComponent<Text>();
            text.gameObject.AddComponent<GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInClip>();
            Engine.Frame();
            Assert.Equal("17", text.text);

            server.currentWeapon.Delete(AvatarId);
            Receive(match);
            Engine.Frame();
            Assert.Equal("---", text.text);
        }

        [Fact]
        public void MatchInfoShowsTheTeamsScoresAndTheTimeLeft()
        {
            var match = NewMatch();
            var matchState = serverMatchState;
            matchState.teamScore.Add(1, new TeamScore { score = 7 });
            matchState.teamScore.Add(2, new TeamScore { score = 3 });
            match.lastReceivedTime = 300;
            matchState.matchState.Add(1, new MatchState { matchMode = MatchMode.ACTIVE, matchModeSwitchTime = 300 + 75 * 30 });
            Receive(match);

            var hud = new GameObject("MatchInfo");
            hud.AddComponent<CanvasGroup>();
            foreach (var child in new[] { "MatchInfoText", "Time", "StartMatchText", "Team1", "Team2" })
                new GameObject(child).AddComponent<Text>().transform.SetParent(hud.transform);
            foreach (var team in new[] { "Team1", "Team2" })
                new GameObject("Text").AddComponent<Text>().transform.SetParent(hud.transform.Find(team));
            hud.AddComponent<MatchInfo>();
            Engine.Frame();

            Assert.Equal("7", hud.transform.Find("Team1/Text").GetComponent<Text>().text);
            Assert.Equal("3", hud.transform.Find("Team2/Text").GetComponent<Text>().text);
            Assert.Equal("01:15", hud.transform.Find("Time").GetComponent<Text>().text);
        }

        [Fact]
        public void KillIndicatorFlashesOnTheLocalPlayersKillsOnly()
        {
            var match = NewMatch();
            KillIndicator.Init(new QueryExecutor(null));
            var hud = new GameObject("KillIndicator");
            var canvasGroup = hud.AddComponent<CanvasGroup>();
            hud.AddComponent<KillIndicator>();

            server.deathLog.Add(20, new Common.Game.DeathLog { killerClientId = 4, dmgType = Damage.DamageType.Grenade });
            Receive(match);
            Engine.Frame();
            Assert.Equal(0f, canvasGroup.alpha);

            server.deathLog.Add(21, new Common.Game.DeathLog { killerClientId = ClientId, dmgType = Damage.DamageType.Grenade });
            Receive(match);
            Engine.Frame();
            Assert.True(canvasGroup.alpha > 0.5f);
        }

        [Fact]
        public void AmmoInInventoryShowsTheCurrentWeaponsSpareAmmo()
        {
            var match = NewMatch();
            server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 30 });
            server.weaponAmmo.Add(30, new Common.Game.WeaponAmmo { ammoInClip = 17, ammoInInventory = 60 });
            Receive(match);
            GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInInventory.Init(new QueryExecutor(null));
            var text = new GameObject("AmmoInInventory").AddComponent<Text>();
            text.gameObject.AddComponent<GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInInventory>();
            Engine.Frame();
            Assert.Equal("60", text.text);

            server.currentWeapon.Delete(AvatarId);
            Receive(match);
            Engine.Frame();
            Assert.Equal("---", text.text);
        }

        [Fact]
        public void EnduranceIndicatorShowsTheEnduranceLeftOfTheSheets()
        {
            var match = NewMatch();
            sheet.endurance = 100;
            server.endurance.Add(AvatarId, new Endurance { endurance = 30 });
            Receive(match);
            EnduranceIndicator.Init(new QueryExecutor(null));
            var hud = new GameObject("EnduranceIndicator");
            var canvasGroup = hud.AddComponent<CanvasGroup>();
            var progress = Child<Image>(hud, "Progress");
            hud.AddComponent<EnduranceIndicator>();
            Engine.Frame();
            Assert.Equal((0.3f, 1f), (progress.fillAmount, canvasGroup.alpha));

            server.endurance.AddReplace(AvatarId, new Endurance { endurance = 100 });
            Receive(match);
            Engine.Frame();
            Assert.Equal((1f, 0f), (progress.fillAmount, canvasGroup.alpha));
        }

        [Fact]
        public void ReloadIndicatorShowsTheReloadsProgressUntilItsEnd()
        {
            var match = NewMatch();
            server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 30 });
            server.reloading.Add(30, new Reloading { state = Reloading.State.Reloading, endTime = 100 });
            Receive(match);
            ReloadIndicator.Init(new QueryExecutor(null));
            var hud = new GameObject("ReloadIndicator");
            var canvasGroup = hud.AddComponent<CanvasGroup>();
            var progress = Child<Image>(hud, "Progress");
            hud.AddComponent<ReloadIndicator>();

            match.localTime = 40; // the reload is seen to start
            Engine.Frame();
            match.localTime = 70;
            Engine.Frame();
            Assert.Equal((0.5f, 1f), (progress.fillAmount, canvasGroup.alpha));

            server.reloading.AddReplace(30, new Reloading { state = Reloading.State.Load });
            Receive(match);
            Engine.Frame();
            Assert.Equal(0f, progress.fillAmount);
        }

        [Fact]
        public void HitIndicatorFlashesOnTheLocalAvatarsHitsOnly()
        {
            var match = NewMatch();
            GameClient.UI.HUD.HitIndicator.Init(new QueryExecutor(null));
            var hud = new GameObject("HitIndicator");
            var canvasGroup = hud.AddComponent<CanvasGroup>();
            hud.AddComponent<GameClient.UI.HUD.HitIndicator>();

            server.hitIndicator.Add(10, new Common.Game.HitIndicator { shooter = 3, createdTime = 5 });
            Receive(match);
            Engine.Frame();
            Assert.Equal(0f, canvasGroup.alpha);

            server.hitIndicator.Add(11, new Common.Game.HitIndicator { shooter = AvatarId, createdTime = 6 });
            Receive(match);
            Engine.Frame();
            Assert.True(canvasGroup.alpha > 0.5f);
        }

        [Fact]
        public void StatsWindowListsThePlayersOfEachTeamWithTheirScores()
        {
            var match = NewMatch();
            server.client.AddReplace(ClientId, new Client { team = 1, user = 5 });
            server.client.Add(3, new Client { team = 2, user = 6 });
            serverProfiles.account.Add(5, new Account { login = "alice", avatarUrl = "" });
            serverProfiles.account.Add(6, new Account { login = "bob", avatarUrl = "" });
            foreach (var client in new ulong[] { ClientId, 3 })
                server.connectionRating.Add(client, new ConnectionRating());
            serverMatchState.totalScore.Add(ClientId, new ClientScore { score = 10, kills = 2 });
            serverMatchState.liveScore.Add(ClientId, new ClientScore { score = 5, kills = 1 });
            serverMatchState.totalScore.Add(3, new ClientScore { score = 4, kills = 1, deaths = 3 });
            serverMatchState.liveScore.Add(3, new ClientScore());
            Receive(match);
            StatsWindow.Init(new QueryExecutor(null));

            var hud = new GameObject("Stats");
            Child<Button>(hud, "MatchInfo");
            var window = Child<CanvasGroup>(hud, "StatsWindow").gameObject;
            foreach (var label in new[] { "TimeLeft", "TimeLeftStatic" })
                Child<Text>(window, label);
            foreach (var team in new[] { "Team1", "Team2" })
            {
                Child<Image>(Child<Transform>(Child<Transform>(window, team).gameObject, "Headers").gameObject, "Bookmark");
                var players = Child<Transform>(window.transform.Find(team).gameObject, "Players").gameObject;
                for (int i = 1; i <= 6; i++)
                {
                    var player = Child<Transform>(players, "Player" + i).gameObject;
                    player.AddComponent<RectTransform>();
                    foreach (var field in new[] { "Name", "Score", "Kills", "Deaths", "Assists" })
                        Child<Text>(Child<Image>(player, field).gameObject, "Text");
                }
            }
            var stats = hud.AddComponent<StatsWindowMobile>();

            stats.showButton.onClick.Invoke(); // the player opens the table
            Frames(() => window.transform.Find("Team2/Players/Player1/Name/Text").GetComponent<Text>().text == "bob");
            Assert.Equal(new[] { "alice", "15", "3", "0" }, Row(window, "Team1/Players/Player1"));
            Assert.Equal(new[] { "bob", "4", "1", "3" }, Row(window, "Team2/Players/Player1"));
        }

        static string[] Row(GameObject window, string path)
        {
            return new[] { "Name", "Score", "Kills", "Deaths" }.Select(f => window.transform.Find(path + "/" + f + "/Text").GetComponent<Text>().text).ToArray();
        }

        [Fact]
        public void MatchInfoShowsTheWarmUpAndTheCountdownToTheStart()
        {
            var match = NewMatch();
            new ClientMonitor(); // as Singleton makes it, before the localization
            new GameObject("Main").AddComponent<LocalizationManager>();
            serverMatchState.matchState.Add(1, new MatchState { matchMode = MatchMode.WAITINGFORPLAYERS });
            Receive(match);
            var hud = new GameObject("MatchInfo");
            hud.AddComponent<CanvasGroup>();
            foreach (var child in new[] { "MatchInfoText", "Time", "StartMatchText", "Team1/Text", "Team2/Text" })
                Path<Text>(hud, child);
            hud.AddComponent<MatchInfo>();
            Engine.Frame();
            Assert.Equal(("Warm up", false), (Text(hud, "MatchInfoText"), hud.transform.Find("Time").GetComponent<Text>().enabled));

            match.lastReceivedTime = 300;
            serverMatchState.matchState.AddReplace(1, new MatchState { matchMode = MatchMode.INACTIVE, matchModeSwitchTime = 300 + 75 });
            Receive(match);
            Engine.Frame();
            Assert.Equal(("", "Match start after 3"), (Text(hud, "MatchInfoText"), Text(hud, "StartMatchText")));
        }

        static string Text(GameObject hud, string path)
        {
            return hud.transform.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void PickupIndicatorOffersTheTeamsDropsAtTheLocalAvatarsFeet()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                server.transformation.Add(AvatarId, new Transformation { position = new BEPUutilities.Vector3(10, 0, 10) });
                server.drop.Add(10, new Drop { team = 1 });
                server.transformation.Add(10, new Transformation { position = new BEPUutilities.Vector3(10.5f, 0, 10) });
                Receive(match);
                PickupIndicator.Init(new QueryExecutor(null));
                var hud = new GameObject("PickupIndicator");
                var canvasGroup = hud.AddComponent<CanvasGroup>();
                Child<Image>(hud, "Progress");
                hud.AddComponent<PickupIndicator>();
                Engine.Frame();
                Engine.Frame();
                Assert.True(GuiManager.Instance.pickupButton.activeSelf); // the pickup button and the prompt show
                Assert.True(canvasGroup.alpha > 0);

                server.transformation.AddReplace(10, new Transformation { position = new BEPUutilities.Vector3(20, 0, 10) });
                Receive(match);
                Engine.Frame();
                Engine.Frame();
                Assert.False(GuiManager.Instance.pickupButton.activeSelf);
            }
        }

        [Fact]
        public void SightSpreadsWithTheLocalAvatarsSpread()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var avatars = Started<AvatarManager>(match);
                avatars.CreateLocalAvatar();
                TwoAvatars(match);
                // the spread is not sent: the client's own ticks work it out, as they do the character sheet
                match.gamestate.tables.spreadState.Add(AvatarId, new SpreadState { currentSpread = 2 });
                avatars.FrameUpdate();
                var hud = new GameObject("Sight");
                hud.AddComponent<CanvasGroup>();
                foreach (var side in new[] { "Up", "Down", "Left", "Right" })
                    foreach (var image in new[] { "Image", "ImageCircle" })
                        Path<Image>(hud, side + "/" + image);
                Child<CanvasRenderer>(hud, "OutOfRangeIndicator");
                hud.AddComponent<Sight>();
                Engine.Frame();
                Assert.Equal((28f, -28f), (hud.transform.Find("Up").localPosition.y, hud.transform.Find("Left").localPosition.x));
                Assert.True(hud.transform.Find("Up/Image").GetComponent<Image>().enabled);
            }
        }

        [Fact]
        public void MatchResultWindowShowsTheTeamsTheirPlayersAndTheMatchAward()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                match.localUserID = client.UserId;
                server.client.AddReplace(ClientId, new Client { team = 1, user = 5 });
                serverProfiles.account.Add(5, new Account { login = "alice", avatarUrl = "" });
                serverMatchState.totalScore.Add(ClientId, new ClientScore { score = 12, kills = 3 });
                serverMatchState.bestScore.Add(ClientId, new ClientScore());
                serverMatchState.teamScore.Add(1, new TeamScore { score = 7 });
                serverMatchState.teamScore.Add(2, new TeamScore { score = 3 });
                Receive(match);
                MatchResultWindow.Init(new QueryExecutor(null));
                var hud = MatchResultWindowContent();
                hud.AddComponent<MatchResultWindow>();

                match.matchResultRecieved = true; // the worker has the match's result
                Engine.Frame();
                var scores = hud.transform.Find("MatchResultScoreWindow");
                Assert.Equal(("Победа!", "7", "3"), (Text(scores.gameObject, "Label"), Text(scores.gameObject, "Team1Score"), Text(scores.gameObject, "Team2Score")));
                var list = hud.transform.Find("MatchResultWindow/PlayerList1");
                var line = Enumerable.Range(0, list.childCount).Select(list.GetChild).Single(l => l.gameObject.activeSelf);
                Assert.Equal(("alice", "12", "3"), (Text(line.gameObject, "Name/Text"), Text(line.gameObject, "Score/Text"), Text(line.gameObject, "Kills/Text")));

                // the lobby's award for the match: the soft currency of its bundle counts up in the window
                var softCurrency = LobbyNet.instance.Items.item.First(i => i.name == "soft currency");
                var content = LobbyNet.instance.Items.bundleContent.data.First(c => c.item == softCurrency);
                var expected = LobbyNet.instance.Items.bundleContent.data.Where(c => c.bundle == content.bundle && c.item == softCurrency)
                    .Sum(c => Mathf.RoundToInt(c.amount * 2));
                MatchResultWindow.UpdateAward(new Common.Lobby.Protocol.L2C.MatchAward { matchId = 1,
                    receivedAwards = new[] { new Common.Lobby.Protocol.L2C.MatchAward.AwardInfo { bundle = content.bundle, amount = 2 } } });
                Assert.True(client.Run(() => Text(hud, "MatchResultWindow/Award/SoftCurrency") == expected.ToString(), 20));
            }
        }

        // what the HUD canvas holds for MatchResultWindow
        static GameObject MatchResultWindowContent()
        {
            var hud = new GameObject("MatchResult");
            var scores = Child<CanvasGroup>(hud, "MatchResultScoreWindow").gameObject;
            foreach (var text in new[] { "Label", "Team1Score", "Team2Score" })
                Child<Text>(scores, text);
            Child<RectTransform>(scores, "Win");
            Child<RectTransform>(scores, "Lose");
            var window = Child<CanvasGroup>(hud, "MatchResultWindow").gameObject;
            foreach (var group in new[] { "Win/Text", "Lose/Text", "Award/NoSlotsChest", "Award/LoadedChestImageFillZone", "Award/Mask/BackImage",
                "Award/SoftCurrencyImage", "Award/ExperienceImage", "League", "LeagueWindow", "LevelUp" })
                Path<CanvasGroup>(window, group);
            foreach (var list in new[] { "PlayerList1", "PlayerList2" })
                foreach (var field in new[] { "Score", "Kills", "Name" })
                    Path<Text>(Path<Image>(window, list + "/PlayerLineTemplate/" + field).gameObject, "Text");
            foreach (var text in new[] { "Award/SoftCurrency", "Award/Experience", "Award/VIPSoftCurrency", "Award/VIPExperience", "League/CurrentRating",
                "League/DropRating", "League/RequiredRating", "LeagueWindow/Text", "LevelUp/ReceivedLevelText" })
                Path<Text>(window, text);
            foreach (var image in new[] { "League/CurrentLeagueBack/Image", "League/NextLeagueBack/Image", "LeagueWindow/CurrentLeagueImage" })
                Path<Image>(window, image);
            Path<CanvasGroup>(window, "LeagueWindow/CurrentLeagueImage");
            foreach (var button in new[] { "LeagueWindow/Button", "ReturnButton", "LevelUp/GetRewardButton" })
                Path<Button>(window, button);
            foreach (var other in new[] { "Award/VIPButton", "Award/AwardWaitText", "LeagueWindow/Congratulations", "LeagueWindow/Leftdown" })
                Path<RectTransform>(window, other);
            Path<Slider>(window, "League/ProgressBar");
            Path<RawImage>(window, "Award/LoadedChestImageFillZone/Icon").gameObject.AddComponent<DownloadableIcon>();
            return hud;
        }
    }
}
