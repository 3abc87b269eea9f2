/*
 * Checks the client's first start against a content server on a free loopback port. The test
 * copies the shipped Config.xml into a temporary resources folder, rewriting its content URL to
 * that port, and copies Version.txt beside it. It then loads the first scene, checks the lobby
 * settings and runs frames until Main appears. A second test loads the shipped localization texts
 * on a fresh engine.
 */
using System;
using System.IO;
using System.Threading;
using GameClient;
using UnityEngine;
using Xunit;

namespace Tests.ClientJobs
{
    // Job: the start. The first scene's GameConfig loads the client's settings from Resources, confirms the
    // version with the content server and loads scene Main.
    [Collection("Unity")]
    public class StartTests
    {
        [Fact]
        public void FirstSceneLoadsSettingsAndMain()
        {
            var content = new global::Servers.ContentServer(0);
            content.Start();
            int port = content.Port;
            var resources = Path.Combine(Path.GetTempPath(), "client-resources-" + port);
            Directory.CreateDirectory(resources);
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            File.WriteAllText(Path.Combine(resources, "Config.xml"),
                File.ReadAllText(Path.Combine(shipped, "Config.xml")).Replace("http://localhost:8080/", "http://127.0.0.1:" + port + "/"));
            File.Copy(Path.Combine(shipped, "Version.txt"), Path.Combine(resources, "Version.txt"), true);

            try
            {
                Engine.Reset();
                Engine.ResourcesPath = resources;
                Host.Scenes.Register();
                Engine.LoadFirstScene(Host.Scenes.First);
                Assert.Equal(4000, GameConfig.ConfigStorage.lobbyPort);
                Assert.Equal("127.0.0.1", GameConfig.ConfigStorage.lobbyAddress);

                // Allows up to 20 seconds of frames, so a stalled start ends in the assert below
                // rather than hanging; each 10 ms sleep gives the server replies time to arrive.
                var until = DateTime.Now.AddSeconds(20);
                while (GameObject.Find("Main") == null && DateTime.Now < until)
                {
                    Engine.Frame();
                    Thread.Sleep(10);
                }
                Assert.NotNull(GameObject.Find("Main"));
                // Because the copied Version.txt came from the shipped one, the text the client
                // loaded must equal the shipped file's.
                Assert.Equal(File.ReadAllText(Path.Combine(shipped, "Version.txt")), GameConfig.contentVersionText);
            }
            finally
            {
                Engine.Reset();
                content.Stop();
            }
            // Points Engine back at the shipped Resources folder for tests run after this one.
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        // The localization that the client ships loads through Resources; ClientMonitor is made first, as Singleton makes it.
        [Fact]
        public void LocalizationManagerLoadsTheShippedTexts()
        {
            Engine.Reset();
            new ClientMonitor();
            var go = new GameObject("Main");
            var localization = go.AddComponent<LocalizationManager>();
            Assert.Equal("Buy", localization.GetLocalizedValue("Buy"));
            Assert.Equal("You have 3", string.Format(localization.GetLocalizedValue("YouHaveX"), 3));
            Assert.NotEmpty(localization.loadingScreenAdvicesTexsts);
            Engine.Reset();
        }
    }
}
