using System.Linq;
using System.Threading;
using Common;
using Common.Game;
using ES;
using GameClient;
using GameClient.Audio;
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Resources;
using GameClient.UI.MainMenu;
using GameClient.UI.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.ClientJobs
{
    // The in-match side shared by GameTests (managers) and HudTests (HUD): a GameMatch without its worker thread holds a
    // game state that receives the server's tables whole through the project's packers, as GameMatchBase applies a full
    // state; the managers' FrameUpdate and the HUD's Update run as GameMatch.Update and the frame loop run them.
    public abstract class InMatch : System.IDisposable
    {
        protected const ulong ClientId = 1, AvatarId = 2;

        // the server's side of the state
        protected readonly GameStateTables server = new GameStateTables();
        protected readonly MatchStateTables serverMatchState = new MatchStateTables();
        protected readonly UserTables serverProfiles = new UserTables();
        protected readonly AchievementTables serverAchievements = new AchievementTables();
        // the local avatar's character sheet, which the client works out from the avatar's cards
        protected CharacterSheetParams sheet = new CharacterSheetParams();

        // reset = false: the engine holds a started client (StartedClient) that the match joins
        protected GameMatch NewMatch(bool reset = true)
        {
            DataPackerGame.Init(false); // as Singleton.Awake does: the actions of the client's own table sets (handles)
            if (reset)
                Engine.Reset();
            var match = ReceivedState.NewMatch();
            match.displayTables = new GameMatch.DisplayTables();
            match.localInput = new GameMatchBase.LocalInput();
            match.localClientID = ClientId;
            match.localAvatarID = AvatarId;
            server.client.Add(ClientId, new Client { team = 1 });
            server.avatar.Add(AvatarId, new Common.Game.Avatar { client = ClientId, team = 1 });
            return match;
        }

        // The client started to the main menu (StartedClient) for a battle; the content stand-in serves the skins, the hands'
        // item animations and the explosion as described bundles (the skins' head bones, the clips' containers, the particles).
        protected static StartedClient BattleClient()
        {
            return new StartedClient();
        }

        // What the battle's loading leaves for the match: the skins that SceneManager.Preload loads (and the explosion's
        // effect, which EffectManager loads as it starts, loaded here before: its loading waits while the local avatar
        // lives), the HUD canvas of
        // GuiManager.SceneWasLoaded and the pieces that the managers add to it, and the scene's camera. The prefabs are not
        // written: registered with what their scripts look for.
        protected GameMatch InBattle(StartedClient client)
        {
            foreach (var bundle in new[] { ("default", ResourceType.Skin, ResourceFormat.Animation), (ZombieManager.ZombieAnimation, ResourceType.Skin,
                ResourceFormat.Animation), ("explosion_grenade", ResourceType.General, ResourceFormat.ParticlesEffect) })
            {
                bool loaded = false;
                ResourceManager.LoadAssets(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, bundle.Item1, bundle.Item2,
                    bundle.Item3), ResourceLoader.Flags.DontDropOnSceneChange, (url, assets) => loaded = true);
                Assert.True(client.Run(() => loaded, 10));
            }
            var match = NewMatch(false);
            Engine.RegisterPrefab("Prefabs/UI/HUD/Canvas", canvas =>
            {
                canvas.AddComponent<Canvas>();
                foreach (var child in new[] { "GameOverlay", "MiniMap", "KnifeButton", "ShootButton", "AimButton", "FirstAidKitButton", "GrenadeButton", "MobileControlPad" })
                    Child<RectTransform>(canvas, child);
                var killMessage = Child<CanvasGroup>(canvas, "KillMessage").gameObject;
                foreach (var text in new[] { "HatBg/Name", "HealthInfo/Health/Text", "HealthInfo/Armor/Text" })
                    Path<Text>(killMessage, text);
                foreach (var icon in new[] { "Weapon", "Pants", "Cap", "Jacket" })
                    Path<RawImage>(killMessage, "EquipInfo/" + icon + "/Image").gameObject.AddComponent<DownloadableIcon>();
            });
            Engine.RegisterPrefab("Prefabs/UI/HUD/NickAbove", nick =>
            {
                nick.AddComponent<RectTransform>();
                Child<Image>(nick, "AllyMarker");
                var name = Child<CanvasGroup>(nick, "Nick").gameObject;
                Child<Text>(name, "Name");
                Child<Image>(name, "YouKilledMarker");
                foreach (var bar in new[] { "Health", "Armor" })
                    Child<RectTransform>(Child<RectTransform>(name, bar).gameObject, "Fill");
                nick.AddComponent<NickAbove>();
            });
            foreach (var marker in new[] { "DamageMarker", "MiniMapMarkers/LocalPlayerMarker", "MiniMapMarkers/RemotePlayerFriendMarker", "MiniMapMarkers/RemotePlayerEnemyMarker" })
                Engine.RegisterPrefab("Prefabs/UI/HUD/" + marker, m =>
                {
                    m.AddComponent<RectTransform>();
                    Child<Image>(m, "Image");
                });
            Engine.RegisterPrefab("Prefabs/UI/HUD/DeathMarker", m =>
            {
                m.AddComponent<RectTransform>();
                m.AddComponent<DeathMarker>();
            });
            Engine.RegisterPrefab("Prefabs/CameraAnimation", animation => animation.AddComponent<Animator>());
            GuiManager.Instance.SceneWasLoaded(GameClient.Managers.SceneManager.SceneType.Game);
            GuiManager.GuiCanvas.gameObject.AddComponent<KillMessage>(); // one of the canvas (KillMessage refuses a second)
            new GameObject("Camera", typeof(Camera), typeof(PostProcessing));
            return match;
        }

        protected const ulong EnemyId = 3;

        // the local avatar and an enemy's ("bob"), with their loadouts, where the display tables put them
        protected void TwoAvatars(GameMatch match)
        {
            server.avatarLoadout.Add(AvatarId, new AvatarLoadout { loadout = 1 });
            server.avatar.Add(EnemyId, new Common.Game.Avatar { client = 4, team = 2 });
            server.avatarLoadout.Add(EnemyId, new AvatarLoadout { loadout = 2 });
            server.client.Add(4, new Client { team = 2, user = 6 });
            serverProfiles.account.Add(6, new Account { login = "bob", avatarUrl = "" });
            Receive(match);
            match.displayTables.transformation.Add(AvatarId, new Transformation());
            match.displayTables.transformation.Add(EnemyId, new Transformation { position = new BEPUutilities.Vector3(5, 0, 0) });
        }

        // the managers that GameMatch.Start creates, in its order, as the managers find each other (GetManager)
        protected static T Started<T>(GameMatch match) where T : Manager
        {
            var managers = (System.Collections.Generic.List<Manager>)typeof(GameMatch)
                .GetField("managers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(match);
            var manager = (T)System.Activator.CreateInstance(typeof(T), match, new QueryExecutor(null));
            managers.Add(manager);
            return manager;
        }

        // the match is over, as GameMatch.Kill ends it (no worker here): ResourceManager and the HUD no longer see it
        public void Dispose()
        {
            typeof(GameMatch).GetProperty("instance").SetValue(null, null);
        }

        protected void Receive(GameMatch match)
        {
            ReceivedState.Receive(server, match.gamestate.tables);
            ReceivedState.Receive(serverMatchState, match.gamestate.matchState);
            ReceivedState.Receive(serverProfiles, match.gamestate.profiles);
            ReceivedState.Receive(serverAchievements, match.gamestate.pendingAchievements);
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

        // a descendant by its path (its missing parents made)
        protected static T Path<T>(GameObject root, string path) where T : Component
        {
            foreach (var name in path.Split('/'))
                root = root.transform.Find(name) != null ? root.transform.Find(name).gameObject : Child<Transform>(root, name).gameObject;
            return root.GetComponent<T>() ?? root.AddComponent<T>();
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
            var content = DeathLogLines();
            var manager = new DeathLogManager(match, new QueryExecutor(null));

            server.deathLog.Add(20, new Common.Game.DeathLog { killerUserId = 5, victimUserId = 6 });
            Receive(match);
            manager.FrameUpdate();

            var lines = content.GetComponentsInChildren<DeathLogEntry>();
            Assert.Contains(lines, l => l.GetComponentInChildren<Text>().text == "alice > bob");
        }

        // the HUD's death log with the lines of its content
        static GameObject DeathLogLines()
        {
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
            return content;
        }

        // Job: the kill message. The local player's death in the death log (DeathLogManager) shows who killed him
        // (KillMessage with KillerInfo: the killer's name, health and weapon) and gives the death camera its killer.
        [Fact]
        public void KillMessageShowsTheKillerOfTheLocalPlayer()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var deathLog = Started<DeathLogManager>(match);
                Started<AvatarManager>(match);
                KillerInfo.Init(new QueryExecutor(null)); // as GameMatch.Start does
                DeathLogLines();
                Equip(match, "glock", 40, 42, EquipmentSlot.SecondaryWeapon);
                server.currentWeapon.Add(EnemyId, new CurrentWeapon { weapon = 42 });
                server.health.Add(EnemyId, new Health { hp = 80, maxHp = 100, ap = 5, maxAp = 50 });
                server.deathLog.Add(20, new Common.Game.DeathLog { killerAvatarId = EnemyId, killerUserId = 6, victimClientId = ClientId });
                TwoAvatars(match);
                deathLog.FrameUpdate();

                var message = GuiManager.GuiCanvas.transform.Find("KillMessage");
                Assert.True(message.gameObject.activeSelf);
                Assert.Equal(("bob", "80/100", "5/50"), (message.Find("HatBg/Name").GetComponent<Text>().text,
                    message.Find("HealthInfo/Health/Text").GetComponent<Text>().text, message.Find("HealthInfo/Armor/Text").GetComponent<Text>().text));
                Assert.Equal(EnemyId, typeof(AvatarManager).GetField("killerId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(match.GetManager<AvatarManager>()));
            }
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

        // Job: weapon change. Each avatar holds its current weapon (currentWeapon, one of its equipped items): the enemy's
        // other weapon is hidden, and the local avatar's first-person weapon follows (AvatarManager.SetLocalAvatarCurrentWeapon).
        [Fact]
        public void WeaponChangeManagerShowsTheCurrentWeaponOfEachAvatar()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var managers = new Manager[] { Started<AvatarManager>(match), Started<WeaponChangeManager>(match) };
                match.GetManager<AvatarManager>().CreateLocalAvatar();
                ulong glock = Equip(match, "glock", 40, 42, EquipmentSlot.SecondaryWeapon), mp5 = Equip(match, "mp5", 41, 43, EquipmentSlot.PrimaryWeapon);
                server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 41 });
                server.currentWeapon.Add(EnemyId, new CurrentWeapon { weapon = 42 });
                TwoAvatars(match);
                managers[0].FrameUpdate();
                // the enemy came from the default pool (its loadout's pool is made for its next life): its weapons as
                // the loadout's pool gives them
                var enemy = match.GetManager<AvatarManager>().GetAvatarDescription(EnemyId);
                foreach (var id in new[] { glock, mp5 })
                {
                    var weapon = enemy.gameObject.AddComponent<GameClient.Player.WeaponDescription>();
                    (weapon.id, weapon.weaponLoader) = (id, enemy.gameObject.AddComponent<GameClient.Inventory.Loaders.ThirdPersonWeaponLoader>());
                    enemy.weaponDescriptions.Add(weapon);
                }
                managers[1].FrameUpdate();
                Assert.Equal(new[] { glock }, Held(enemy.weaponDescriptions));
                Assert.Equal(new[] { mp5 }, Held(match.GetManager<AvatarManager>().LocalAvatarDescription.GetComponents<GameClient.Player.WeaponDescription>()));

                server.currentWeapon.AddReplace(EnemyId, new CurrentWeapon { weapon = 43 });
                server.currentWeapon.AddReplace(AvatarId, new CurrentWeapon { weapon = 40 });
                Receive(match);
                foreach (var manager in managers)
                    manager.FrameUpdate();
                Assert.Equal(new[] { mp5 }, Held(enemy.weaponDescriptions));
                Assert.Equal(new[] { glock }, Held(match.GetManager<AvatarManager>().LocalAvatarDescription.GetComponents<GameClient.Player.WeaponDescription>()));
            }
        }

        // the catalogue's weapon equipped by the local avatar (as equipped item localId) and by the enemy (enemyId)
        ulong Equip(GameMatch match, string name, ulong localId, ulong enemyId, EquipmentSlot slot)
        {
            var items = GameClient.Network.LobbyNet.instance.Items.item;
            var id = items.First(c => c.name == name);
            match.gamestate.items.item.AddReplace(id, items.GetCopy(id));
            server.equippedItem.Add(localId, new EquippedItem { avatar = AvatarId, item = id, slot = slot });
            server.equippedItem.Add(enemyId, new EquippedItem { avatar = EnemyId, item = id, slot = slot });
            return id;
        }

        // the weapons in the hands: those enabled
        static ulong[] Held(System.Collections.Generic.IEnumerable<GameClient.Player.WeaponDescription> weapons)
        {
            return weapons.Where(w => w.id != 0 && w.WeaponEnabled).Select(w => w.id).ToArray();
        }

        [Fact]
        public void AvatarManagerShowsTheAvatarsAndLeavesTheCorpsesOfTheDead()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var avatars = Started<AvatarManager>(match);
                avatars.CreateLocalAvatar();
                TwoAvatars(match);
                avatars.FrameUpdate();
                Assert.Equal(AvatarId, avatars.LocalAvatarDescription.id);
                var enemy = avatars.GetAvatarDescription(EnemyId);
                Assert.Equal((true, 5f), (enemy.isEnemy, enemy.transform.position.x));

                // the enemy dies: its corpse stays where it fell while the state has it, then goes back to the pool
                server.avatar.Delete(EnemyId);
                server.corpse.Add(EnemyId, new Corpse { dmgType = Damage.DamageType.Grenade });
                Receive(match);
                avatars.FrameUpdate();
                Assert.Null(avatars.GetAvatarDescription(EnemyId));
                Assert.True(enemy.GetComponent<GameClient.Inventory.Loaders.AvatarSkinAnimationLoader>().Animator.GetBool("death"));
                Assert.Equal(5f, enemy.transform.position.x);

                server.corpse.Delete(EnemyId);
                Receive(match);
                avatars.FrameUpdate();
                Assert.Equal(-136f, enemy.transform.position.y);
            }
        }

        [Fact]
        public void NicknamesAndMiniMapMarkersFollowTheAvatars()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var managers = new Manager[] { Started<AvatarManager>(match), Started<MiniMapMarkerManager>(match), Started<PlayerNickManager>(match) };
                match.GetManager<AvatarManager>().CreateLocalAvatar();
                TwoAvatars(match);
                foreach (var manager in managers)
                    manager.FrameUpdate();
                var nick = match.GetManager<AvatarManager>().GetAvatarDescription(EnemyId).nickAbove;
                Assert.Equal(("bob", false, true), (nick.Name, nick.IsAlly, nick.gameObject.activeSelf));
                Assert.Equal(new[] { MiniMapMarker.MarkerType.LocalPlayer, MiniMapMarker.MarkerType.RemotePlayerEnemy }, Markers());

                server.avatar.Delete(EnemyId);
                Receive(match);
                foreach (var manager in managers)
                    manager.FrameUpdate();
                Engine.Frame();
                Assert.False(nick.gameObject.activeSelf);
                Assert.Equal(new[] { MiniMapMarker.MarkerType.LocalPlayer }, Markers());
            }
        }

        static MiniMapMarker.MarkerType[] Markers()
        {
            return Object.FindObjectsOfType<MiniMapMarker>().Select(m => m.markerType).OrderBy(t => t).ToArray();
        }

        [Fact]
        public void ZombieManagerTakesAZombieOfThePoolForEachZombieOfTheState()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                Started<AvatarManager>(match);
                var zombies = Started<ZombieManager>(match);
                match.GetManager<AvatarManager>().CreateLocalAvatar();

                server.zombie.Add(20, new Common.Game.Zombie { state = Common.Game.Zombie.State.walkingAmbulant });
                server.bodyVelocity.Add(20, new BodyVelocity());
                server.health.Add(20, new Health { hp = 100 });
                Receive(match);
                match.displayTables.transformation.Add(20, new Transformation { position = new BEPUutilities.Vector3(3, 0, 4) });
                zombies.FrameUpdate();
                var zombie = GameObject.Find("Zombie_20");
                Assert.Equal((20ul, 3f), (zombie.GetComponent<GameClient.Character>().id, zombie.transform.position.x));

                server.zombie.Delete(20);
                Receive(match);
                zombies.FrameUpdate();
                Assert.Null(GameObject.Find("Zombie_20"));
            }
        }

        [Fact]
        public void EffectManagerShowsTheGrenadeExplosionsOfTheState()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                Started<AvatarManager>(match);
                var effects = Started<EffectManager>(match);

                server.explosionEffect.Add(40, new ExplosionEffect { position = new BEPUutilities.Vector3(6, 0, 0) });
                Receive(match);
                effects.FrameUpdate();
                Assert.Equal(new[] { new Vector3(6, 0, 0) }, Explosions());

                server.explosionEffect.Delete(40);
                Receive(match);
                effects.FrameUpdate();
                Engine.Frame();
                Assert.Empty(Explosions());
            }
        }

        static Vector3[] Explosions()
        {
            return Object.FindObjectsOfType<ParticleSystem>().Select(p => p.transform.position).ToArray();
        }

        // Job: the shot effects. A shot of the state (weaponShotEffect) flashes at the muzzle of the shooter's current weapon
        // (a flash of the pool that WeaponShotEffectPoolLoader makes from the weapon's description) and is heard through the
        // first-person shooting group; the flash goes back to its pool after the weapon's shot effect time. The weapon, its
        // sound and its flash are those that the battle's loading loads (SceneManager's weapon preload, mp5 among them):
        // ResourceManager holds new loads while the local avatar lives. (weaponHitEffect, the hits' decals, blood and
        // tracers, is not sent and nothing in the client makes it.)
        [Fact]
        public void EffectManagerShowsTheShotsOfTheState()
        {
            using (var client = BattleClient())
            {
                Assert.True(client.Run(() => GameClient.Managers.SceneManager.loadingWeapons.All(w => w.GetComponent<GameClient.Inventory.Loaders.WeaponEffectsLoader>().IsDone), 20));
                var match = InBattle(client);
                var avatars = Started<AvatarManager>(match);
                var effects = Started<EffectManager>(match);
                avatars.CreateLocalAvatar();
                Equip(match, "mp5", 41, 43, EquipmentSlot.PrimaryWeapon);
                server.currentWeapon.Add(AvatarId, new CurrentWeapon { weapon = 41 });
                TwoAvatars(match);
                avatars.FrameUpdate();
                var weapon = avatars.LocalAvatarDescription.GetComponents<GameClient.Player.WeaponDescription>().Single(w => w.id != 0).weaponLoader;
                Assert.True(client.Run(() => weapon.WeaponShotEffectTransform != null && weapon.GetComponent<GameClient.Inventory.Loaders.WeaponShotEffectPoolLoader>() == null, 10));

                server.weaponShotEffect.Add(50, new WeaponShotEffect { shooter = AvatarId });
                Receive(match);
                effects.FrameUpdate();
                Assert.Single(weapon.WeaponShotEffectTransform.GetComponentsInChildren<ParticleSystem>());
                var group = MixerGroupManager.GetFirstPersonGroup(MixerGroupManager.Group.Shooting);
                var sound = Object.FindObjectsOfType<AudioSourcePoolItem>().Single(s => s.source.isPlaying && s.source.outputAudioMixerGroup == group);
                Assert.Same(AudioClipStore.Add("mp5_shot", ResourceType.Weapon).clips[0], sound.source.clip);

                Assert.True(client.Run(() => weapon.WeaponShotEffectTransform.GetComponentsInChildren<ParticleSystem>().Length == 0, 5));
            }
        }

        [Fact]
        public void DamageMarkerManagerShowsWhereTheLocalAvatarIsHitFrom()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                Started<AvatarManager>(match);
                var damageMarkers = Started<DamageMarkerManager>(match);
                match.GetManager<AvatarManager>().CreateLocalAvatar();

                server.damageMarker.Add(30, new Common.Game.DamageMarker { avatar = AvatarId, damagePosition = new BEPUutilities.Vector3(0, 0, 10) });
                server.damageMarker.Add(31, new Common.Game.DamageMarker { avatar = EnemyId });
                Receive(match);
                damageMarkers.FrameUpdate();
                Engine.Frame();
                Assert.Equal(new ulong[] { 30 }, Object.FindObjectsOfType<GameClient.UI.HUD.DamageMarker>().Select(m => m.Id).ToArray());

                server.damageMarker.Delete(30);
                Receive(match);
                damageMarkers.FrameUpdate();
                Frames(() => Object.FindObjectsOfType<GameClient.UI.HUD.DamageMarker>().Length == 0); // the marker fades out
                Assert.Empty(Object.FindObjectsOfType<GameClient.UI.HUD.DamageMarker>());
            }
        }

        [Fact]
        public void RewardManagerShowsTheLocalPlayersAwards()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                // the HUD atlas and the award's prefab are not written
                foreach (var award in new[] { "Headshot", "Kill" })
                    ResourceManager.hudSprites[award] = new Sprite { name = award };
                Engine.RegisterPrefab("Prefabs/UI/HUD/Achievement", a =>
                {
                    a.AddComponent<RectTransform>();
                    a.AddComponent<Image>();
                });
                var rewards = Started<RewardManager>(match);

                serverAchievements.awardedClient.Add(50, new AwardedClient { client = ClientId });
                serverAchievements.headShot.Add(50, new HeadShot());
                serverAchievements.awardedClient.Add(51, new AwardedClient { client = 4 });
                serverAchievements.kill.Add(51, new Kill());
                Receive(match);
                Engine.Frame();
                rewards.FrameUpdate();
                Assert.Equal(new[] { "Headshot" }, GuiManager.GuiCanvas.GetComponentsInChildren<Image>().Select(i => i.name).ToArray());
            }
        }

        [Fact]
        public void KickManagerShowsTheKickWindowAndLeavesForTheMenuAtTheKicksTime()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var kick = Started<KickManager>(match);
                var window = new GameObject("KickWindow");
                Path<Text>(window, "KickMessage/Text");
                window.AddComponent<KickWindow>();

                server.kickMessage.Add(ClientId, new KickMessage { time = 100 });
                Receive(match);
                kick.FrameUpdate();
                Assert.True(window.transform.Find("KickMessage").gameObject.activeSelf);
                Assert.Equal(GameClient.Managers.SceneManager.LoadingState.Idle, GameClient.Managers.SceneManager.State);

                match.gamestate.Time = 100;
                kick.FrameUpdate();
                Assert.Equal((GameClient.Managers.SceneManager.LoadingState.Loading, GameConfig.ConfigStorage.mainMenuSceneName),
                    (GameClient.Managers.SceneManager.State, GameClient.Managers.SceneManager.CurrentSceneName));
            }
        }
    }
}
