using System.Linq;
using System.Threading;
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
    // The in-match side shared by GameTests (managers) and HudTests (HUD): a GameMatch without its worker thread holds a
    // game state that receives the server's tables whole through the project's packers, as GameMatchBase applies a full
    // state; the managers' FrameUpdate and the HUD's Update run as GameMatch.Update and the frame loop run them.
    public abstract class InMatch
    {
        protected const ulong ClientId = 1, AvatarId = 2;

        // the server's side of the state
        protected readonly GameStateTables server = new GameStateTables();
        protected readonly MatchStateTables serverMatchState = new MatchStateTables();
        protected readonly UserTables serverProfiles = new UserTables();
        // the local avatar's character sheet, which the client works out from the avatar's cards
        protected CharacterSheetParams sheet = new CharacterSheetParams();

        // reset = false: the engine holds a started client (StartedClient) that the match joins
        protected GameMatch NewMatch(bool reset = true)
        {
            DataPackerGame.Init(false); // as Singleton.Awake does: the actions of the client's own table sets (handles)
            if (reset)
                Engine.Reset();
            var match = new GameMatch(new Net());
            match.gamestate = new GameState(new MatchMonitor(), new TableComparer(), new PhyDescTables(), new UserTables(),
                new ItemTables(), new CardTables(), new MatchStateTables(), new InputActionTables(), new NavAgentTables(),
                new AchievementTables(), null);
            match.displayTables = new GameMatch.DisplayTables();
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

        protected void Receive(GameMatch match)
        {
            Receive(server, match.gamestate.tables);
            Receive(serverMatchState, match.gamestate.matchState);
            Receive(serverProfiles, match.gamestate.profiles);
            // the character sheet is not sent: the client works it out from the avatar's cards
            match.gamestate.tables.characterSheetParams.AddReplace(AvatarId, sheet);
        }

        protected static ulong[] Shown<T>() where T : GameClient.Character
        {
            return Object.FindObjectsOfType<T>().Select(c => c.id).OrderBy(id => id).ToArray();
        }

        // a child object of the prefab content that an element looks for, with its component
        protected static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        // frames of the loop until the condition holds (10 s at most)
        protected static void Frames(System.Func<bool> until)
        {
            var end = System.DateTime.Now.AddSeconds(10);
            while (!until() && System.DateTime.Now < end)
            {
                Engine.Frame();
                Thread.Sleep(2);
            }
        }

        // the positions of the copies of a blank prefab (Resources.Load of art that is not here)
        protected static Vector3[] Clones(string prefab)
        {
            return Object.FindObjectsOfType<GameObject>().Where(g => g.name == prefab + "(Clone)").Select(g => g.transform.position)
                .OrderBy(p => p.x).ToArray();
        }
    }

    // Jobs: the in-match managers create and remove their objects as the game state's rows come and go.
    [Collection("Unity")]
    public class GameTests : InMatch
    {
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
        public void GrenadeManagerShowsTheFlyingGrenadesWhereTheStatePutsThem()
        {
            var match = NewMatch();
            var grenades = new GrenadeManager(match, new QueryExecutor(null));

            server.grenade.Add(10, new Common.Game.Grenade { owner = AvatarId });
            server.transformation.Add(10, new Transformation { position = new BEPUutilities.Vector3(1, 2, 3) });
            server.bodyVelocity.Add(10, new BodyVelocity());
            Receive(match);
            grenades.FrameUpdate();
            Assert.Equal(1f, Clones("F1_grenade_tpn").Single().x, 3);

            server.transformation.AddReplace(10, new Transformation { position = new BEPUutilities.Vector3(4, 2, 3) });
            Receive(match);
            grenades.FrameUpdate();
            Assert.Equal(4f, Clones("F1_grenade_tpn").Single().x, 3);

            server.grenade.Delete(10);
            Receive(match);
            grenades.FrameUpdate();
            Engine.Frame();
            Assert.Empty(Clones("F1_grenade_tpn"));
        }

        [Fact]
        public void BeaconManagerShowsTheLocalAvatarsBeaconsAndDropsThemWhenTheyGo()
        {
            var match = NewMatch();
            var beacons = new BeaconManager(match, new QueryExecutor(null));

            server.beacon.Add(10, new Common.Game.Beacon { owner = AvatarId });
            server.transformation.Add(10, new Transformation());
            Receive(match);
            beacons.FrameUpdate();
            Engine.Frame();
            Assert.Equal(new ulong[] { 10 }, Shown<GameClient.Character>());

            server.beacon.Delete(10);
            Receive(match);
            beacons.FrameUpdate();
            Engine.Frame();
            Assert.Empty(Shown<GameClient.Character>());
        }

        [Fact]
        public void PickupManagerShowsTheTeamsDropsAndDropsThemWhenTheyArePickedUp()
        {
            var match = NewMatch();
            var pickups = new PickupManager(match, new QueryExecutor(null));

            server.drop.Add(10, new Drop { type = Drop.DropType.Ammo, team = 1 });
            server.transformation.Add(10, new Transformation { position = new BEPUutilities.Vector3(5, 0, 0) });
            server.drop.Add(11, new Drop { type = Drop.DropType.Ammo, team = 2 }); // the other team's
            server.transformation.Add(11, new Transformation { position = new BEPUutilities.Vector3(7, 0, 0) });
            Receive(match);
            pickups.FrameUpdate();
            Assert.Equal(5f, Clones("Drop_box_v2").Single().x, 3);

            server.drop.Delete(10);
            Receive(match);
            pickups.FrameUpdate();
            Engine.Frame();
            Assert.Empty(Clones("Drop_box_v2"));
        }

        [Fact]
        public void FlinchManagerTurnsTheCameraOnTheLocalAvatarsFlinchesOnly()
        {
            var match = NewMatch();
            var flinches = new FlinchManager(match, new QueryExecutor(null));
            sheet.flinchAmountPerDamageUnit = 3;
            sheet.flinchLimit = 30;
            sheet.flinchSpeed = 3;
            // the display tables hold the avatar where GameMatch.Update puts it
            match.displayTables.transformation.Add(AvatarId, new Transformation { rotation = new BEPUutilities.Quaternion(0, 0, 0, 1) });
            Engine.Frame();
            Thread.Sleep(20);
            Engine.Frame(); // a frame's time for the flinch to turn

            server.flinch.Add(10, new Common.Game.Flinch { victim = 3, direction = new BEPUutilities.Vector3(1, 0, 0), damage = 10 });
            Receive(match);
            flinches.FrameUpdate();
            Assert.True(Quaternion.Angle(Quaternion.identity, flinches.Rotate(Quaternion.identity)) < 0.01f);

            server.flinch.Add(11, new Common.Game.Flinch { victim = AvatarId, direction = new BEPUutilities.Vector3(1, 0, 0), damage = 10 });
            Receive(match);
            flinches.FrameUpdate();
            Assert.True(Quaternion.Angle(Quaternion.identity, flinches.Rotate(Quaternion.identity)) > 1f);
        }

        [Fact]
        public void WeaponChangeManagerLogsTheStartAndTheEndOfAChange()
        {
            var match = NewMatch();
            var changes = new WeaponChangeManager(match, new QueryExecutor(null));
            var log = (Common.Debug.Logger)GameMatch.Log;
            var before = log.LastID;

            server.changingWeapon.Add(AvatarId, new ChangingWeapon { state = ChangingWeapon.State.Hide });
            Receive(match);
            changes.FrameUpdate();
            changes.FrameUpdate();
            Assert.Equal(before + 1, log.LastID);

            server.changingWeapon.Delete(AvatarId);
            Receive(match);
            changes.FrameUpdate();
            Assert.Equal(before + 2, log.LastID);
        }
    }
}
