using System.Linq;
using Common;
using Common.Game;
using ES;
using GameClient;
using GameClient.Audio;
using GameClient.Inventory.Controllers;
using GameClient.Inventory.Loaders;
using GameClient.Managers;
using GameClient.Managers.Game;
using GameClient.Player;
using GameClient.Resources;
using UnityEngine;
using Xunit;
using SceneManager = GameClient.Managers.SceneManager;

namespace Tests.ClientJobs
{
    // Loading, audio and animation jobs, on one client started to the main menu.
    [Collection("Unity")]
    public class PresentationTests : IClassFixture<StartedClient>
    {
        readonly StartedClient client;

        public PresentationTests(StartedClient client)
        {
            this.client = client;
        }

        // Job: loading the equipped weapons and clothes for a battle. SceneManager's preload (the menu's, for the next
        // battle, as the battle's own) gives each equipped weapon and mp5 a first- and third-person loader, and each
        // equipped and default clothes a clothes loader; they load the content stand-in's described bundles through
        // ResourceManager.
        [Fact]
        public void PreloadLoadsTheEquippedWeaponsAndClothes()
        {
            var weapons = SceneManager.loadingWeapons.SelectMany(o => o.GetComponents<WeaponLoader>()).ToArray();
            var clothes = SceneManager.loadingClothes.Select(o => o.GetComponent<ClothesLoader>()).ToArray();
            Assert.True(client.Run(() => weapons.All(l => l.Weapon != null) && clothes.All(l => l.Clothes != null), 20));

            // the lobby stand-in equips a new user with mp5, glock and vest_light
            Assert.Contains(weapons, l => l is FirstPersonWeaponLoader && l.ItemName == "glock");
            Assert.Contains(weapons, l => l is ThirdPersonWeaponLoader && l.ItemName == "glock");
            Assert.Contains(clothes, l => l.ItemName == "vest_light");
            Assert.All(weapons.OfType<ThirdPersonWeaponLoader>(), l => Assert.NotNull(l.Weapon.GetComponentInChildren<Renderer>()));
            Assert.All(weapons.OfType<FirstPersonWeaponLoader>(), l => Assert.NotNull(l.Animator.runtimeAnimatorController));
            Assert.Subset(clothes.Select(l => l.ItemName).ToHashSet(), GameClient.Storage.Config.DefaultClothes.ToHashSet());
            Assert.All(clothes, l => Assert.NotNull(l.Clothes[0].GetComponent<SkinnedMeshRenderer>()));

            // a model's attachment (AddWithSkinnedMesh) goes with its skinned meshes to the same bone of the new root
            var model = new GameObject("model");
            new GameObject("bone").transform.SetParent(model.transform);
            var attachment = new GameObject("attachment", typeof(SkinnedMeshRenderer), typeof(AddWithSkinnedMesh));
            attachment.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
            attachment.transform.SetParent(model.transform.Find("bone"));
            var root = new GameObject("root").transform;
            new GameObject("bone").transform.SetParent(root);
            SkinnedMeshTools.AddSkinnedMeshTo(model, root);
            Assert.NotNull(root.Find("bone/attachment"));
        }

        // Job: the menu music. SceneManager.OnSceneLoaded stops the loading theme and plays main_menu_theme from
        // AudioClipStore through the Music mixer group.
        [Fact]
        public void MenuMusicPlaysThroughTheMusicGroup()
        {
            var tracks = MusicBox.Instance.GetComponentsInChildren<MusicTrack>();
            var menuTrack = tracks.Single(t => t.TrackName == "main_menu_theme");
            var menu = menuTrack.GetComponent<AudioSource>();
            var loading = tracks.Single(t => t.TrackName == "loading_theme").GetComponent<AudioSource>();
            Assert.True(client.Run(() => menu.isPlaying && !loading.isPlaying, 5));
            Assert.Same(menuTrack.Clip.clips[0], menu.clip);
            Assert.Same(MixerGroupManager.GetGroup(MixerGroupManager.Group.Music), menu.outputAudioMixerGroup);
        }

        // Job: the settings' volumes reach the mixer (SettingsPanelView -> UserSettingsManager -> PlayerPreferences and
        // the group's AudioMixer); muted, at the lowest level, and back to the kept volume.
        [Fact]
        public void SettingsVolumesReachTheMixer()
        {
            var settings = UserSettingsManager.Instance;
            settings.MusicVolumeMute = false;
            settings.SetMusicVolume(0.0625f);
            Assert.Equal(-60f, Mixed(MixerGroupManager.Group.Music, "MusicVolume"));
            settings.MusicVolumeMute = true;
            Assert.Equal(-80f, Mixed(MixerGroupManager.Group.Music, "MusicVolume"));
            settings.MusicVolumeMute = false;
            Assert.Equal(-60f, Mixed(MixerGroupManager.Group.Music, "MusicVolume"));

            // the kept general volume comes back at the next start (Singleton.Awake: PlayerPreferences.Prepare)
            settings.SetGeneralVolume(0.25f);
            GameClient.Storage.PlayerPreferences.Prepare();
            Assert.Equal(0.25f, GameClient.Storage.PlayerPreferences.SettingsGeneralVolume);
            settings.SetGeneralVolume(1f);
        }

        static float Mixed(MixerGroupManager.Group group, string parameter)
        {
            float value;
            Assert.True(MixerGroupManager.GetGroup(group).audioMixer.GetFloat(parameter, out value));
            return value;
        }

        // Job: animation. A third-person avatar's CharacterAnimationController sets its skin's Animator parameters from
        // the avatar's state every frame: jump, crouch, movement. The content stand-in's skin animations are blank, so
        // the test gives ResourceManager the downloaded asset: a skin with its Animator.
        [Fact]
        public void AvatarAnimationFollowsTheCharacterState()
        {
            const ulong AvatarId = 2;
            var match = ReceivedState.NewMatch();
            match.displayTables = new GameMatch.DisplayTables();
            CharacterAnimationController.Init(new QueryExecutor(null));
            var skin = new GameObject("soldier");
            skin.AddComponent<Animator>().runtimeAnimatorController = new AnimatorOverrideController();
            ResourceManager.SaveResource(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, "soldier",
                ResourceType.Skin, ResourceFormat.Animation), new Object[] { skin });

            var avatar = new GameObject("Avatar");
            var skinLoader = avatar.AddComponent<AvatarSkinAnimationLoader>();
            skinLoader.ItemName = "soldier";
            avatar.AddComponent<HandsItemModelLoader>();
            avatar.AddComponent<AvatarDescription>().id = AvatarId;
            avatar.AddComponent<CharacterAnimationController>();

            var server = new GameStateTables();
            server.characterState.Add(AvatarId, new CharacterState { body = CharacterState.Body.Crouch, ground = CharacterState.Ground.Air, whyInAir = CharacterState.AirReason.BecauseJumped });
            server.look.Add(AvatarId, new Look { rotation = new BEPUutilities.Quaternion(0, 0, 0, 1) });
            server.bodyVelocity.Add(AvatarId, new BodyVelocity { linearVelocity = new BEPUutilities.Vector3(0, 0, 3) });
            server.knifeState.Add(AvatarId, new KnifeState());
            ReceivedState.Receive(server, match.gamestate.tables);
            Engine.Frame();
            var animator = skinLoader.Animator;
            Assert.True(animator.GetBool("IsJump") && animator.GetBool("isCrouch") && animator.GetBool("IsMoving"));
            Assert.True(animator.GetFloat("Vertical") > 0);

            server.characterState.AddReplace(AvatarId, new CharacterState());
            server.bodyVelocity.AddReplace(AvatarId, new BodyVelocity());
            ReceivedState.Receive(server, match.gamestate.tables);
            Engine.Frame();
            Assert.False(animator.GetBool("IsJump") || animator.GetBool("isCrouch") || animator.GetBool("IsMoving"));
            Object.Destroy(avatar);
        }
    }
}
