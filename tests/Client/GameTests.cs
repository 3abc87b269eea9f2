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
            {
                Engine.Reset();
                Host.Scenes.Register();
            }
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
        // lives), the HUD canvas and the map scene's camera.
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
            Hud();
            UnityEngine.SceneManagement.SceneManager.LoadScene("mobile_factory_v1", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            Engine.Frame();
            return match;
        }

        // Host's HUD canvas as GuiManager.SceneWasLoaded instantiates it for a battle (GuiManager and the localization are
        // on scene Main's object), with the queries of its scripts that GameMatch.Start builds
        protected static Transform Hud()
        {
            if (GuiManager.Instance == null)
            {
                new ClientMonitor(); // as Singleton makes it, before the localization
                new GameObject("Main", typeof(LocalizationManager), typeof(GuiManager));
            }
            GuiManager.Instance.SceneWasLoaded(GameClient.Managers.SceneManager.SceneType.Game);
            var queries = new QueryExecutor(null);
            foreach (var init in new System.Action<QueryExecutor>[] { MatchResultWindow.Init, StatsWindow.Init, PickupIndicator.Init, ReloadIndicator.Init,
                EnduranceIndicator.Init, GameClient.UI.HUD.HitIndicator.Init, KillIndicator.Init, GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInClip.Init,
                GameClient.UI.HUD.WeaponAmmo.WeaponAmmoInInventory.Init, WeaponInfoPanel.Init, KillerInfo.Init, HealthWindow.Init })
                init(queries);
            return GuiManager.GuiCanvas.transform;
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
        // Jobs: the mines and beacons (the local avatar's), the flying grenades and the team's drops (not the other team's) are
        // shown where the state puts them while it has them.
        [Fact]
        public void MineBeaconGrenadeAndPickupManagersShowTheirRowsOfTheState()
        {
            var match = NewMatch();
            var managers = new Manager[] { new MineManager(match, new QueryExecutor(null)), new BeaconManager(match, new QueryExecutor(null)),
                new GrenadeManager(match, new QueryExecutor(null)), new PickupManager(match, new QueryExecutor(null)) };
            server.mine.Add(10, new Common.Game.Mine { owner = AvatarId });
            server.beacon.Add(11, new Common.Game.Beacon { owner = AvatarId });
            server.grenade.Add(12, new Common.Game.Grenade { owner = AvatarId });
            server.bodyVelocity.Add(12, new BodyVelocity());
            server.drop.Add(13, new Drop { type = Drop.DropType.Ammo, team = 1 });
            server.drop.Add(14, new Drop { type = Drop.DropType.Ammo, team = 2 });
            foreach (ulong id in new ulong[] { 10, 11, 12, 13, 14 })
                server.transformation.Add(id, new Transformation { position = new BEPUutilities.Vector3(id, 0, 0) });
            Receive(match);
            Update(managers);
            Assert.Equal(new ulong[] { 10, 11 }, Shown<GameClient.Character>());
            Assert.Equal((12f, 13f), (Clones("F1_grenade_tpn").Single().x, Clones("Drop_box_v2").Single().x));

            server.mine.Delete(10);
            server.beacon.Delete(11);
            server.drop.Delete(13);
            server.transformation.AddReplace(12, new Transformation { position = new BEPUutilities.Vector3(4, 2, 3) });
            Receive(match);
            Update(managers);
            Assert.Equal((0, 4f, 0), (Shown<GameClient.Character>().Length, Clones("F1_grenade_tpn").Single().x, Clones("Drop_box_v2").Length));

            server.grenade.Delete(12);
            Receive(match);
            Update(managers);
            Assert.Empty(Clones("F1_grenade_tpn"));
        }

        static void Update(Manager[] managers)
        {
            foreach (var manager in managers)
                manager.FrameUpdate();
            Engine.Frame();
        }

        [Fact]
        public void DeathLogShowsWhoKilledWhomAsTheStateLogsIt()
        {
            var match = NewMatch();
            serverProfiles.account.Add(5, new Account { login = "alice", avatarUrl = "" });
            serverProfiles.account.Add(6, new Account { login = "bob", avatarUrl = "" });
            var content = Hud().Find("DeathLog/Content");
            var manager = new DeathLogManager(match, new QueryExecutor(null));

            server.deathLog.Add(20, new Common.Game.DeathLog { killerUserId = 5, victimUserId = 6 });
            Receive(match);
            manager.FrameUpdate();

            var lines = content.GetComponentsInChildren<DeathLogEntry>();
            Assert.Contains(lines, l => l.GetComponentInChildren<Text>().text == "alice > bob");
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

        // Job: the explosions. A grenade explosion of the state (explosionEffect) shows the explosion's effect where the
        // grenade blew and is heard there (AudioManager.PlayGrenadeExplosion: the clip from AudioClipStore on a source of
        // AudioSourcePool through the GrenadeExplosion group); the effect goes with the row, the source back to its pool
        // when the clip is over.
        [Fact]
        public void EffectManagerShowsAndPlaysTheGrenadeExplosionsOfTheState()
        {
            using (var client = BattleClient())
            {
                var clip = AudioClipStore.Add("grenade_explosion", ResourceType.General);
                Assert.True(client.Run(() => clip.IsLoaded, 5));
                var match = InBattle(client);
                Started<AvatarManager>(match);
                var effects = Started<EffectManager>(match);

                server.explosionEffect.Add(40, new ExplosionEffect { position = new BEPUutilities.Vector3(6, 0, 0) });
                Receive(match);
                effects.FrameUpdate();
                Assert.Equal(new[] { new Vector3(6, 0, 0) }, Explosions());
                var group = MixerGroupManager.GetGroup(MixerGroupManager.Group.GrenadeExplosion);
                var sound = Object.FindObjectsOfType<AudioSourcePoolItem>().Single(s => s.source.isPlaying && s.source.outputAudioMixerGroup == group);
                Assert.Same(clip.clips[0], sound.source.clip);
                Assert.Equal(new Vector3(6, 0, 0), sound.transform.position);

                server.explosionEffect.Delete(40);
                Receive(match);
                effects.FrameUpdate();
                Engine.Frame();
                Assert.Empty(Explosions());
                Assert.True(client.Run(() => !sound.gameObject.activeSelf && !sound.source.isPlaying, AudioHandle.ExtraLifetime + 2));
            }
        }

        // while the explosion's effect is still loading, the explosion is heard once, not at each frame
        [Fact]
        public void EffectManagerPlaysAnExplosionOnceWhileItsEffectLoads()
        {
            using (var client = BattleClient())
            {
                var clip = AudioClipStore.Add("grenade_explosion", ResourceType.General);
                Assert.True(client.Run(() => clip.IsLoaded, 5));
                var match = NewMatch(false);
                var effects = Started<EffectManager>(match);

                server.explosionEffect.Add(40, new ExplosionEffect { position = new BEPUutilities.Vector3(6, 0, 0) });
                Receive(match);
                effects.FrameUpdate();
                effects.FrameUpdate();
                var group = MixerGroupManager.GetGroup(MixerGroupManager.Group.GrenadeExplosion);
                Assert.Single(Object.FindObjectsOfType<AudioSourcePoolItem>(), s => s.source.isPlaying && s.source.outputAudioMixerGroup == group);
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
                // the HUD atlas is art, not here
                foreach (var award in new[] { "Headshot", "Kill" })
                    ResourceManager.hudSprites[award] = new Sprite { name = award };
                var rewards = Started<RewardManager>(match);

                serverAchievements.awardedClient.Add(50, new AwardedClient { client = ClientId });
                serverAchievements.headShot.Add(50, new HeadShot());
                serverAchievements.awardedClient.Add(51, new AwardedClient { client = 4 });
                serverAchievements.kill.Add(51, new Kill());
                Receive(match);
                Engine.Frame();
                rewards.FrameUpdate();
                Assert.Equal(new[] { "Headshot" }, new[] { "Headshot", "Kill" }.Where(a => GuiManager.GuiCanvas.transform.Find(a) != null).ToArray());
            }
        }

        [Fact]
        public void KickManagerShowsTheKickWindowAndLeavesForTheMenuAtTheKicksTime()
        {
            using (var client = BattleClient())
            {
                var match = InBattle(client);
                var kick = Started<KickManager>(match);
                server.kickMessage.Add(ClientId, new KickMessage { time = 100 });
                Receive(match);
                kick.FrameUpdate();
                Assert.True(GuiManager.GuiCanvas.transform.Find("KickMessage").gameObject.activeSelf);
                Assert.Equal(GameClient.Managers.SceneManager.LoadingState.Idle, GameClient.Managers.SceneManager.State);

                match.gamestate.Time = 100;
                kick.FrameUpdate();
                Assert.Equal((GameClient.Managers.SceneManager.LoadingState.Loading, GameConfig.ConfigStorage.mainMenuSceneName),
                    (GameClient.Managers.SceneManager.State, GameClient.Managers.SceneManager.CurrentSceneName));
            }
        }
    }
}
