using System.Linq;
using Common;
using Common.Game;
using ES;
using GameClient;
using GameClient.Managers.Game;
using GameClient.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.ClientJobs
{
    // Jobs: the in-match managers and HUD read the game state. A GameMatch without its worker thread holds a game state
    // that the test fills the way the applied server state fills it; the managers' FrameUpdate and the HUD's Update run
    // as GameMatch.Update and the frame loop run them.
    [Collection("Unity")]
    public class GameTests
    {
        const ulong ClientId = 1, AvatarId = 2;

        static GameMatch NewMatch()
        {
            Engine.Reset();
            var match = new GameMatch(new Net());
            match.gamestate = new GameState(new MatchMonitor(), new TableComparer(), new PhyDescTables(), new UserTables(),
                new ItemTables(), new CardTables(), new MatchStateTables(), new InputActionTables(), new NavAgentTables(),
                new AchievementTables(), null);
            match.localClientID = ClientId;
            match.localAvatarID = AvatarId;
            var tables = match.gamestate.tables;
            tables.client.Add(ClientId, new Client { team = 1 });
            tables.avatar.Add(AvatarId, new Common.Game.Avatar { client = ClientId, team = 1 });
            tables.characterSheetParams.Add(AvatarId, new CharacterSheetParams());
            return match;
        }

        static ulong[] Shown<T>() where T : GameClient.Character
        {
            return Object.FindObjectsOfType<T>().Select(c => c.id).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void MineManagerShowsTheMinesOfTheStateAndDropsThemWhenTheyGo()
        {
            var match = NewMatch();
            var tables = match.gamestate.tables;
            var mines = new MineManager(match, new QueryExecutor(null));

            tables.mine.Add(10, new Common.Game.Mine { owner = AvatarId });
            tables.transformation.Add(10, new Transformation());
            tables.mine.Add(11, new Common.Game.Mine { owner = AvatarId });
            tables.transformation.Add(11, new Transformation());
            mines.FrameUpdate();
            Engine.Frame();
            Assert.Equal(new ulong[] { 10, 11 }, Shown<GameClient.Character>());

            tables.mine.Delete(10);
            tables.transformation.Delete(10);
            mines.FrameUpdate();
            Engine.Frame();
            Assert.Equal(new ulong[] { 11 }, Shown<GameClient.Character>());
        }

        [Fact]
        public void HealthWindowShowsTheLocalAvatarsHealthAndArmour()
        {
            var match = NewMatch();
            match.gamestate.tables.health.Add(AvatarId, new Health { hp = 75, maxHp = 100, ap = 20, maxAp = 50 });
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
        public void DeathLogShowsWhoKilledWhomAsTheStateLogsIt()
        {
            var match = NewMatch();
            match.gamestate.profiles.account.Add(5, new Account { login = "alice" });
            match.gamestate.profiles.account.Add(6, new Account { login = "bob" });
            var log = new GameObject("DeathLog");
            var content = new GameObject("Content");
            content.transform.SetParent(log.transform);
            for (int i = 0; i < 3; i++)
            {
                var line = new GameObject("Line" + i);
                line.AddComponent<RectTransform>();
                line.transform.SetParent(content.transform);
                foreach (var child in new[] { "Killer", "Victim" })
                    new GameObject(child).AddComponent<Text>().transform.SetParent(line.transform);
                line.AddComponent<DeathLogEntry>();
            }
            log.AddComponent<GameClient.UI.HUD.DeathLog>();
            var manager = new DeathLogManager(match, new QueryExecutor(null));

            match.gamestate.tables.deathLog.Add(20, new Common.Game.DeathLog { killerUserId = 5, victimUserId = 6 });
            manager.FrameUpdate();

            var lines = content.GetComponentsInChildren<DeathLogEntry>();
            Assert.Contains(lines, l => l.killer == "alice" && l.victim == "bob"
                && l.transform.Find("Killer").GetComponent<Text>().text == "alice");
        }

        [Fact]
        public void AmmoInClipShowsTheCurrentWeaponsAmmo()
        {
            var match = NewMatch();
            var tables = match.gamestate.tables;
            tables.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 30 });
            tables.weaponAmmo.Add(30, new Common.Game.WeaponAmmo { ammoInClip = 17, ammoInInventory = 60 });
            GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInClip.Init(new QueryExecutor(null));
            var text = new GameObject("AmmoInClip").AddComponent<Text>();
            text.gameObject.AddComponent<GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInClip>();
            Engine.Frame();
            Assert.Equal("17", text.text);

            tables.currentWeapon.Delete(AvatarId);
            Engine.Frame();
            Assert.Equal("---", text.text);
        }

        [Fact]
        public void MatchInfoShowsTheTeamsScoresAndTheTimeLeft()
        {
            var match = NewMatch();
            var matchState = match.gamestate.matchState;
            matchState.teamScore.Add(1, new TeamScore { score = 7 });
            matchState.teamScore.Add(2, new TeamScore { score = 3 });
            match.lastReceivedTime = 300;
            matchState.matchState.Add(1, new MatchState { matchMode = MatchMode.ACTIVE, matchModeSwitchTime = 300 + 75 * 30 });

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
    }
}
