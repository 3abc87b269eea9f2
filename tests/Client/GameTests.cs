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
    // that receives the server's tables whole through the project's packers, as GameMatchBase applies a full state; the
    // managers' FrameUpdate and the HUD's Update run as GameMatch.Update and the frame loop run them.
    [Collection("Unity")]
    public class GameTests
    {
        const ulong ClientId = 1, AvatarId = 2;

        // the server's side of the state
        readonly GameStateTables server = new GameStateTables();
        readonly MatchStateTables serverMatchState = new MatchStateTables();
        readonly UserTables serverProfiles = new UserTables();

        GameMatch NewMatch()
        {
            Engine.Reset();
            var match = new GameMatch(new Net());
            match.gamestate = new GameState(new MatchMonitor(), new TableComparer(), new PhyDescTables(), new UserTables(),
                new ItemTables(), new CardTables(), new MatchStateTables(), new InputActionTables(), new NavAgentTables(),
                new AchievementTables(), null);
            match.localClientID = ClientId;
            match.localAvatarID = AvatarId;
            server.client.Add(ClientId, new Client { team = 1 });
            server.avatar.Add(AvatarId, new Common.Game.Avatar { client = ClientId, team = 1 });
            return match;
        }

        static void Receive<T>(T sent, T received) where T : TableSet<T>, new()
        {
            var data = new byte[1 << 16];
            TableSetPacker.PackFull(sent, new BitPacker(data));
            TableSetPacker.UnpackFull(received, new BitPacker(data));
        }

        void Receive(GameMatch match)
        {
            Receive(server, match.gamestate.tables);
            Receive(serverMatchState, match.gamestate.matchState);
            Receive(serverProfiles, match.gamestate.profiles);
            // the character sheet is not sent: the client works it out from the avatar's cards
            match.gamestate.tables.characterSheetParams.AddReplace(AvatarId, new CharacterSheetParams());
        }

        static ulong[] Shown<T>() where T : GameClient.Character
        {
            return Object.FindObjectsOfType<T>().Select(c => c.id).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void MineManagerShowsTheMinesOfTheStateAndDropsThemWhenTheyGo()
        {
            var match = NewMatch();
            var mines = new MineManager(match, new QueryExecutor(null));

            server.mine.Add(10, new Common.Game.Mine { owner = AvatarId });
            server.transformation.Add(10, new Transformation());
            server.mine.Add(11, new Common.Game.Mine { owner = AvatarId });
            server.transformation.Add(11, new Transformation());
            Receive(match);
            mines.FrameUpdate();
            Engine.Frame();
            Assert.Equal(new ulong[] { 10, 11 }, Shown<GameClient.Character>());

            server.mine.Delete(10);
            server.transformation.Delete(10);
            Receive(match);
            mines.FrameUpdate();
            Engine.Frame();
            Assert.Equal(new ulong[] { 11 }, Shown<GameClient.Character>());
        }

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
        public void DeathLogShowsWhoKilledWhomAsTheStateLogsIt()
        {
            var match = NewMatch();
            serverProfiles.account.Add(5, new Account { login = "alice", avatarUrl = "" });
            serverProfiles.account.Add(6, new Account { login = "bob", avatarUrl = "" });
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

            server.deathLog.Add(20, new Common.Game.DeathLog { killerUserId = 5, victimUserId = 6 });
            Receive(match);
            manager.FrameUpdate();

            var lines = content.GetComponentsInChildren<DeathLogEntry>();
            Assert.Contains(lines, l => l.GetComponentInChildren<Text>().text == "alice > bob");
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
    }
}
