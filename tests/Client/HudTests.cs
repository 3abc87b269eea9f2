/*
 * Tests that each HUD element fills its widgets from the game state. Most tests build a match with
 * NewMatch, put rows into the server-side tables, apply them with Receive(match), find the element
 * under Hud() and run Engine.Frame() so its Update reads the received state. The assertions then
 * read Text strings, Image fill amounts and CanvasGroup alphas. The order matters: rows are
 * received before the frame that should show them. Tests that need the full battle canvas use
 * BattleClient and InBattle and search GuiManager.GuiCanvas instead.
 */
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
    // Jobs: each HUD element of Host's HUD canvas (GuiManager.SceneWasLoaded) fills from the game state: its static query
    // is built as GameMatch.Start builds it, and its Update runs in the frame loop over GameMatch.instance.gamestate.
    [Collection("Unity")]
    public class HudTests : InMatch
    {
        /// <summary>
        /// Health is shown as raw numbers, while armour is shown both as a number and as a fill
        /// ratio.
        /// </summary>
        [Fact]
        public void HealthWindowShowsTheLocalAvatarsHealthAndArmour()
        {
            var match = NewMatch();
            // The row is keyed by the local avatar, so it is the one the window reads.
            server.health.Add(AvatarId, new Health { hp = 75, maxHp = 100, ap = 20, maxAp = 50 });
            Receive(match);
            var hud = Hud().Find("HealthWindow");
            // The element is found before the frame so that the state seen is the one this first
            // Update produces.
            Engine.Frame();

            Assert.True(hud.GetComponent<HealthWindow>().IsVisible);
            // The expected fill of 0.4 is ap 20 out of maxAp 50; the texts are hp and ap without
            // their maximums.
            Assert.Equal(("75", "20", 0.4f), (Text(hud, "HealthText"), Text(hud, "ArmorText"), hud.Find("ArmorImage").GetComponent<Image>().fillAmount));
        }

        // the clip's and the inventory's ammo of the current weapon, none without one
        [Fact]
        public void AmmoTextsShowTheCurrentWeaponsAmmo()
        {
            var match = NewMatch();
            // The avatar's current weapon is the id 30, which is the key of the ammo row below.
            server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 30 });
            server.weaponAmmo.Add(30, new Common.Game.WeaponAmmo { ammoInClip = 17, ammoInInventory = 60 });
            Receive(match);
            var hud = Hud().Find("WeaponAmmo");
            Engine.Frame();
            // An alpha of 1 means the ammo panel is visible while a weapon is current.
            Assert.Equal(1f, hud.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(("17", "60"), (Text(hud, "AmmoInClip"), Text(hud, "AmmoInInventory")));

            // Deleting the current weapon row and receiving again puts both texts in their empty
            // state, shown as "---".
            server.currentWeapon.Delete(AvatarId);
            Receive(match);
            Engine.Frame();
            Assert.Equal(("---", "---"), (Text(hud, "AmmoInClip"), Text(hud, "AmmoInInventory")));
        }

        [Fact]
        public void MatchInfoShowsTheTeamsScoresAndTheTimeLeft()
        {
            var match = NewMatch();
            serverMatchState.teamScore.Add(1, new TeamScore { score = 7 });
            serverMatchState.teamScore.Add(2, new TeamScore { score = 3 });
            // The time left is measured from lastReceivedTime, so it is set before the state is
            // received.
            match.lastReceivedTime = 300;
            serverMatchState.matchState.Add(1, new MatchState { matchMode = MatchMode.ACTIVE, matchModeSwitchTime = 300 + 75 * 30 });
            Receive(match);
            var hud = Hud().Find("MatchInfo");
            Engine.Frame();

            // The switch time is 75 * 30 = 2250 units after 300, and the expected 01:15 is 75
            // seconds, so the test counts 30 units per second.
            Assert.Equal(("7", "3", "01:15"), (Text(hud, "Team1/Text"), Text(hud, "Team2/Text"), Text(hud, "Time")));
        }

        // the kill indicator on the local player's kills, the hit indicator on the local avatar's hits, not on others'
        [Fact]
        public void KillAndHitIndicatorsFlashOnTheLocalPlayersOwnOnly()
        {
            var match = NewMatch();
            var hud = Hud();
            var indicators = new[] { hud.Find("KillIndicator").GetComponent<CanvasGroup>(), hud.Find("HitIndicator").GetComponent<CanvasGroup>() };

            // Killer client 4 and shooter 3 are neither the local client nor the local avatar.
            server.deathLog.Add(20, new Common.Game.DeathLog { killerClientId = 4, dmgType = Damage.DamageType.Grenade });
            server.hitIndicator.Add(10, new Common.Game.HitIndicator { shooter = 3, createdTime = 5 });
            Receive(match);
            Engine.Frame();
            // Foreign kills and hits leave both alphas at 0.
            Assert.Equal(new[] { 0f, 0f }, indicators.Select(i => i.alpha));

            // New keys 21 and 11 are used, so these rows arrive as new events next to the earlier
            // ones.
            server.deathLog.Add(21, new Common.Game.DeathLog { killerClientId = ClientId, dmgType = Damage.DamageType.Grenade });
            server.hitIndicator.Add(11, new Common.Game.HitIndicator { shooter = AvatarId, createdTime = 6 });
            Receive(match);
            Engine.Frame();
            // Only alpha above 0.5 is checked, because the indicators fade after they flash.
            Assert.All(indicators, i => Assert.True(i.alpha > 0.5f));
        }

        [Fact]
        public void EnduranceIndicatorShowsTheEnduranceLeftOfTheSheets()
        {
            var match = NewMatch();
            // The sheet's endurance of 100 is the maximum the fill is divided by.
            sheet.endurance = 100;
            server.endurance.Add(AvatarId, new Endurance { endurance = 30 });
            Receive(match);
            var hud = Hud().Find("EnduranceIndicator");
            var progress = hud.Find("Progress").GetComponent<Image>();
            Engine.Frame();
            // 30 out of 100 gives a fill of 0.3, and a partial endurance makes the indicator
            // visible.
            Assert.Equal((0.3f, 1f), (progress.fillAmount, hud.GetComponent<CanvasGroup>().alpha));

            server.endurance.AddReplace(AvatarId, new Endurance { endurance = 100 });
            Receive(match);
            Engine.Frame();
            // Full endurance gives a fill of 1 and hides the indicator, with alpha 0.
            Assert.Equal((1f, 0f), (progress.fillAmount, hud.GetComponent<CanvasGroup>().alpha));
        }

        [Fact]
        public void ReloadIndicatorShowsTheReloadsProgressUntilItsEnd()
        {
            var match = NewMatch();
            server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 30 });
            // The reload row is keyed by the weapon id 30 that is current for the avatar.
            server.reloading.Add(30, new Reloading { state = Reloading.State.Reloading, endTime = 100 });
            Receive(match);
            var hud = Hud().Find("ReloadIndicator");
            var progress = hud.Find("Progress").GetComponent<Image>();

            match.localTime = 40; // the reload is seen to start
            Engine.Frame();
            match.localTime = 70;
            Engine.Frame();
            // The reload is first seen at 40 and ends at 100, so at 70 it has done (70 - 40) /
            // (100 - 40) = 0.5 of its time.
            Assert.Equal((0.5f, 1f), (progress.fillAmount, hud.GetComponent<CanvasGroup>().alpha));

            // Switching to the Load state ends the reload, and the next frame empties the fill.
            server.reloading.AddReplace(30, new Reloading { state = Reloading.State.Load });
            Receive(match);
            Engine.Frame();
            Assert.Equal(0f, progress.fillAmount);
        }

        [Fact]
        public void StatsWindowListsThePlayersOfEachTeamWithTheirScores()
        {
            var match = NewMatch();
            // AddReplace is used because the base match already has a client row for the local
            // client.
            server.client.AddReplace(ClientId, new Client { team = 1, user = 5 });
            server.client.Add(3, new Client { team = 2, user = 6 });
            serverProfiles.account.Add(5, new Account { login = "alice", avatarUrl = "" });
            serverProfiles.account.Add(6, new Account { login = "bob", avatarUrl = "" });
            foreach (var client in new ulong[] { ClientId, 3 })
                server.connectionRating.Add(client, new ConnectionRating());
            // A player's shown values add the total and the live scores.
            serverMatchState.totalScore.Add(ClientId, new ClientScore { score = 10, kills = 2 });
            serverMatchState.liveScore.Add(ClientId, new ClientScore { score = 5, kills = 1 });
            // Bob's live score is empty, so his row shows only his total.
            serverMatchState.totalScore.Add(3, new ClientScore { score = 4, kills = 1, deaths = 3 });
            serverMatchState.liveScore.Add(3, new ClientScore());
            Receive(match);
            var hud = Hud();
            var window = hud.Find("StatsWindow");

            // The table is only filled once it is opened through its show button.
            hud.GetComponent<StatsWindowMobile>().showButton.onClick.Invoke(); // the player opens the table
            // The rows fill over several frames, so the test waits until bob's name, the last one
            // checked, has appeared.
            Frames(() => Text(window, "Team2/Players/Player1/Name/Text") == "bob");
            // Alice's score is 10 + 5 = 15, her kills are 2 + 1 = 3, and her deaths stay at 0.
            Assert.Equal(new[] { "alice", "15", "3", "0" }, Row(window, "Team1/Players/Player1"));
            Assert.Equal(new[] { "bob", "4", "1", "3" }, Row(window, "Team2/Players/Player1"));
        }

        /// <summary>
        /// Reads the Name, Score, Kills and Deaths cells of one player row in table order, which
        /// matches the order of the expected arrays.
        /// </summary>
        static string[] Row(Transform window, string path)
        {
            return new[] { "Name", "Score", "Kills", "Deaths" }.Select(f => Text(window, path + "/" + f + "/Text")).ToArray();
        }

        [Fact]
        public void MatchInfoShowsTheWarmUpAndTheCountdownToTheStart()
        {
            var match = NewMatch();
            // While waiting for players, the match info shows the warm-up text and hides the
            // timer.
            serverMatchState.matchState.Add(1, new MatchState { matchMode = MatchMode.WAITINGFORPLAYERS });
            Receive(match);
            var hud = Hud().Find("MatchInfo");
            Engine.Frame();
            Assert.Equal(("Warm up", false), (Text(hud, "MatchInfoText"), hud.Find("Time").GetComponent<Text>().enabled));

            match.lastReceivedTime = 300;
            // The start is 75 units away, which is 2.5 seconds at 30 a second.
            serverMatchState.matchState.AddReplace(1, new MatchState { matchMode = MatchMode.INACTIVE, matchModeSwitchTime = 300 + 75 });
            Receive(match);
            Engine.Frame();
            // The expected "after 3" shows that the countdown rounds 2.5 seconds up, and the info
            // text is emptied while the countdown shows.
            Assert.Equal(("", "Match start after 3"), (Text(hud, "MatchInfoText"), Text(hud, "StartMatchText")));
        }

        /// <summary>
        /// Transform.Find returns null for a missing path, so a wrong path fails the test with a
        /// null reference rather than with an assertion message.
        /// </summary>
        static string Text(Transform hud, string path)
        {
            return hud.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void PickupIndicatorOffersTheTeamsDropsAtTheLocalAvatarsFeet()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                // The avatar stands at (10, 0, 10) and the team 1 drop half a unit away, close
                // enough to be offered.
                server.transformation.Add(AvatarId, new Transformation { position = new BEPUutilities.Vector3(10, 0, 10) });
                server.drop.Add(10, new Drop { team = 1 });
                server.transformation.Add(10, new Transformation { position = new BEPUutilities.Vector3(10.5f, 0, 10) });
                Receive(match);
                var canvasGroup = GuiManager.GuiCanvas.transform.Find("PickupIndicator").GetComponent<CanvasGroup>();
                // Two frames run before each check of the pickup state.
                Engine.Frame();
                Engine.Frame();
                Assert.True(GuiManager.Instance.pickupButton.activeSelf); // the pickup button and the prompt show
                Assert.True(canvasGroup.alpha > 0);

                // Moving the drop 10 units away takes it out of reach, so the button hides.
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
                // The local avatar is created through the match's started AvatarManager before the
                // two avatars are set up.
                var avatars = Started<AvatarManager>(match);
                avatars.CreateLocalAvatar();
                TwoAvatars(match);
                // the spread is not sent: the client's own ticks work it out, as they do the character sheet
                match.gamestate.tables.spreadState.Add(AvatarId, new SpreadState { currentSpread = 2 });
                avatars.FrameUpdate();
                var hud = GuiManager.GuiCanvas.transform.Find("Sight");
                Engine.Frame();
                // With a spread of 2, the upper and left marks move 28 units out from the centre,
                // symmetrically.
                Assert.Equal((28f, -28f), (hud.Find("Up").localPosition.y, hud.Find("Left").localPosition.x));
                Assert.True(hud.Find("Up/Image").GetComponent<Image>().enabled);
            }
        }

        // Job: the pause window. Escape in a match calls the HUD canvas's PauseGameWindow.Switch (InputController; the input
        // stand-in presses no key, so the test sends Switch to the canvas, the window's class being internal): the window
        // to leave the match opens and the input pauses; No closes it, Yes leaves for the main menu.
        [Fact]
        public void PauseWindowOpensOnEscapeAndLeavesForTheMenu()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                match.respawnCount = 1; // the local player is in the game
                var window = GuiManager.GuiCanvas.transform.Find("PausePanel/ConfirmWindow");
                GuiManager.GuiCanvas.gameObject.SendMessage("Switch", null);
                // Opening the window shows it and sets the match's pauseMode.
                Assert.Equal((1f, true), (window.GetComponent<CanvasGroup>().alpha, match.pauseMode));
                window.Find("Buttons/NoButton").GetComponent<Button>().onClick.Invoke();
                // No hides the window again and clears pauseMode.
                Assert.Equal((0f, false), (window.GetComponent<CanvasGroup>().alpha, match.pauseMode));

                GuiManager.GuiCanvas.gameObject.SendMessage("Switch", null);
                // Yes leaves the match: pauseMode is cleared and the scene manager starts loading
                // the main menu scene.
                window.Find("Buttons/YesButton").GetComponent<Button>().onClick.Invoke();
                Assert.Equal((false, GameClient.Managers.SceneManager.LoadingState.Loading, GameConfig.ConfigStorage.mainMenuSceneName),
                    (match.pauseMode, GameClient.Managers.SceneManager.State, GameClient.Managers.SceneManager.CurrentSceneName));
            }
        }

        [Fact]
        public void MatchResultWindowShowsTheTeamsTheirPlayersAndTheMatchAward()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                // The local user id is set so that the result window can tell which account's
                // award it shows.
                match.localUserID = client.UserId;
                server.client.AddReplace(ClientId, new Client { team = 1, user = 5 });
                serverProfiles.account.Add(5, new Account { login = "alice", avatarUrl = "" });
                serverMatchState.totalScore.Add(ClientId, new ClientScore { score = 12, kills = 3 });
                // A best score row is added for the local client next to its total score.
                serverMatchState.bestScore.Add(ClientId, new ClientScore());
                serverMatchState.teamScore.Add(1, new TeamScore { score = 7 });
                serverMatchState.teamScore.Add(2, new TeamScore { score = 3 });
                Receive(match);
                var hud = GuiManager.GuiCanvas.transform;
                // the lobby's award for the match, with the league's chest put into an extractor, comes before the window
                // shows: the soft currency of its bundle counts up in the window once it shows
                client.Grant("chest_small_extract", 1);
                var softCurrency = LobbyNet.instance.Items.item.First(i => i.name == "soft currency");
                var content = LobbyNet.instance.Items.bundleContent.data.First(c => c.item == softCurrency);
                // The expected soft currency adds every soft currency line of the bundle, each one
                // doubled for the award amount of 2 and rounded to a whole number.
                var expected = LobbyNet.instance.Items.bundleContent.data.Where(c => c.bundle == content.bundle && c.item == softCurrency)
                    .Sum(c => Mathf.RoundToInt(c.amount * 2));
                MatchResultWindow.UpdateAward(new Common.Lobby.Protocol.L2C.MatchAward { matchId = 1, leagueAwardActiveExtractor =
                    LobbyNet.instance.CurrentProfile.QueryExtractor(0).Id, receivedAwards = new[] {
                    new Common.Lobby.Protocol.L2C.MatchAward.AwardInfo { bundle = content.bundle, amount = 2 } } });
                match.matchResultRecieved = true; // the worker has the match's result
                Engine.Frame();
                // The label and the team scores 7 and 3 come from the received team scores.
                Assert.Equal(("Победа!", "7", "3"), (Text(hud, "MatchResultScoreWindow/Label"), Text(hud, "MatchResultScoreWindow/Team1Score"),
                    Text(hud, "MatchResultScoreWindow/Team2Score")));
                var list = hud.Find("MatchResultWindow/PlayerList1");
                // Single checks that exactly one line of team 1's list is active, namely alice's.
                var line = Enumerable.Range(0, list.childCount).Select(list.GetChild).Single(l => l.gameObject.activeSelf);
                Assert.Equal(("alice", "12", "3"), (Text(line, "Name/Text"), Text(line, "Score/Text"), Text(line, "Kills/Text")));

                // The soft currency counts up over time, so the check polls until the text reaches
                // the expected sum or the limit of 20 runs out.
                Assert.True(client.Run(() => Text(hud, "MatchResultWindow/Award/SoftCurrency") == expected.ToString(), 20));
            }
        }
    }
}
