using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GameClient;
using GameClient.Audio;
using GameClient.Managers;
using UnityEngine;
using Xunit;

namespace Tests.ClientJobs
{
    // Jobs: loading the equipped weapons and clothes, and audio. The client starts against the lobby and content
    // stand-ins; at the main menu SceneManager's preload drives the weapon and clothes loaders through ResourceManager
    // until both progresses reach 1; MusicBox plays the menu music from AudioClipStore through the Music mixer group,
    // and the settings' music volume reaches the mixer.
    [Collection("Unity")]
    public class PresentationTests
    {
        private static void Frames(int count, Func<bool> until)
        {
            for (int i = 0; i < count && !until(); i++)
            {
                Engine.Frame();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void BattleLoadPreloadsWeaponsAndClothesAndMenuPlaysMusic()
        {
            var lobby = new global::Servers.LobbyServer(0, 0);
            lobby.Start();
            var content = new global::Servers.ContentServer(0);
            content.Start();
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            var resources = Path.Combine(Path.GetTempPath(), "client-presentation-" + content.Port);
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(shipped, resources)));
                File.Copy(file, file.Replace(shipped, resources), true);
            }
            File.WriteAllText(Path.Combine(resources, "Config.xml"), File.ReadAllText(Path.Combine(shipped, "Config.xml"))
                .Replace("http://localhost:8080/", "http://127.0.0.1:" + content.Port + "/").Replace("<lobbyPort>4000", "<lobbyPort>" + lobby.Port));
            var log = new List<string>();
            Application.LogCallback onLog = (message, stackTrace, type) => { lock (log) log.Add(message); };
            Application.logMessageReceived += onLog;
            try
            {
                Engine.Reset();
                Engine.ResourcesPath = resources;
                Host.Scenes.Register();
                // Экран загрузки в бой (префаб сцены): его скрипт.
                Engine.RegisterPrefab("Prefabs/UI/LoadingScreens/ToBattle", screen => screen.AddComponent<GameClient.UI.LoadingScreens.ToBattle>());
                Engine.LoadFirstScene(Host.Scenes.First);
                Frames(3000, () => GameObject.Find("MainMenu") != null && SceneManager.State == SceneManager.LoadingState.Idle);
                SceneManager.LoadScene("mobile_factory_v1", SceneManager.SceneType.Game);
                Func<bool> loaded = () => { lock (log) return log.Contains("weapons loaded") && log.Contains("clothes loaded"); };
                Frames(3000, loaded);
                Assert.True(loaded());
                Assert.Equal(1f, SceneManager.LoadingWeaponsProgress());
                Assert.Equal(1f, SceneManager.LoadingClothesProgress());

                MusicTrack menuTrack = null;
                foreach (var track in MusicBox.Instance.GetComponentsInChildren<MusicTrack>())
                    if (track.TrackName == "main_menu_theme")
                        menuTrack = track;
                Frames(300, () => menuTrack.GetComponent<AudioSource>().clip != null);
                Assert.True(menuTrack.Clip.IsLoaded);
                Assert.NotNull(menuTrack.GetComponent<AudioSource>().clip);
                Assert.Same(MixerGroupManager.GetGroup(MixerGroupManager.Group.Music), menuTrack.GetComponent<AudioSource>().outputAudioMixerGroup);

                UserSettingsManager.Instance.SetMusicVolume(0.25f);
                float volume;
                Assert.True(MixerGroupManager.GetGroup(MixerGroupManager.Group.Music).audioMixer.GetFloat("MusicVolume", out volume));
                Assert.Equal(-40f, volume);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
                Engine.Reset();
                Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
                lobby.Stop();
                content.Stop();
            }
        }
    }
}
