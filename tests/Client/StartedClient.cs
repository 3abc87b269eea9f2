using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu;
using UnityEngine;

namespace Tests.ClientJobs
{
    // The client started as the README starts it (scenes of Host, frame loop of the Unity stand-in) against the lobby and
    // content stand-ins on free loopback ports: settings, lobby, debug login, profile, items and cards, main menu scene.
    public class StartedClient : IDisposable
    {
        /// <summary>
        /// Port 0 lets the lobby choose its own port. The second argument is a UDP port found free
        /// on loopback.
        /// </summary>
        public readonly global::Servers.LobbyServer lobby = new global::Servers.LobbyServer(0, FreeUdpPort());
        public readonly global::Servers.GameServer gameServer;
        public readonly global::Servers.ContentServer content = new global::Servers.ContentServer(0);
        readonly string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");

        public StartedClient() : this(true)
        {
        }

        // start = false: the servers and the settings only, for a test that starts the client itself
        // (Engine.LoadFirstScene or StartToMainMenu)
        internal StartedClient(bool start)
        {
            lobby.Start();
            content.Start();
            // The game server is made only after lobby.Start, because it takes the lobby and its
            // gameServerPort.
            gameServer = new global::Servers.GameServer(lobby, lobby.gameServerPort);
            gameServer.Start();
            // The folder is named after the lobby port, so fixtures that run one after another
            // don't copy over each other's files.
            var resources = Path.Combine(Path.GetTempPath(), "client-resources-" + lobby.Port);
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(resources, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
            File.WriteAllText(Path.Combine(resources, "Config.xml"), File.ReadAllText(Path.Combine(shipped, "Config.xml"))
                .Replace("http://localhost:8080/", "http://127.0.0.1:" + content.Port + "/").Replace(">4000<", ">" + lobby.Port + "<"));

            // as a new process, whatever test of the collection ran before: a first start, no lobby yet (as ClientRun does)
            LobbyNet.instance = null;
            // isFirstStart is a private static, so reflection resets it. Otherwise it would keep
            // the value left by the previous client in the process.
            typeof(SceneManager).GetField("isFirstStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
            Engine.Reset();
            Engine.ResourcesPath = resources;
            Host.Scenes.Register();
            if (start)
                StartToMainMenu();
        }

        public void StartToMainMenu()
        {
            Engine.LoadFirstScene(Host.Scenes.First);
            // Started means the main menu exists, the equipped items are loaded and no scene is
            // loading, with 60 seconds at most.
            Run(() => MainMenuApplication.Instance != null && ItemsManager.Instance.EquipItems != null && SceneManager.State == SceneManager.LoadingState.Idle, 60);
        }

        // Список игровых серверов для Pinger (LobbyNet.Play добавляет их пинги): Pinger просит его в своём Start, и ответ
        // теряется, если вход закрыл то соединение с лобби раньше; здесь он просится после входа, как просил бы Pinger.
        public void ListGameServers()
        {
            LobbyNet.instance.GetGameServers();
            var pingees = typeof(Pinger).GetField("pingees", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // pingees is private. It stops being null once the list of game servers has reached
            // the Pinger.
            Run(() => pingees.GetValue(UnityEngine.Object.FindObjectOfType<Pinger>()) != null, 10);
        }

        /// <summary>
        /// Runs a frame every 2 ms until the condition holds or time runs out. It returns the
        /// condition at the end, so false means a timeout.
        /// </summary>
        public bool Run(Func<bool> until, double seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < end)
            {
                Engine.Frame();
                Thread.Sleep(2);
            }
            return until();
        }

        // the lobby stand-in gives the user a bundle of its catalogue, as it does for a watched ad ("ad_reward") or a
        // paid bank purchase, which the ad and billing stand-ins never make; then the client fetches its profile
        public void Grant(string bundle, int times)
        {
            // The grant runs under the accounts lock, the same lock the tests use when they read
            // lobby accounts.
            lock (lobby.accounts)
                lobby.shop.Grant(UserId, lobby.accounts.Get(UserId), lobby.catalogue.items.bundle.First(b => b.name == bundle), times, false, new List<Common.Lobby.Protocol.L2C.ItemAmount>());
            bool done = false;
            // The client sees the grant only after it fetches its profile again.
            LobbyNet.instance.RequestProfile(() => done = true);
            Run(() => done, 5);
        }

        static int FreeUdpPort()
        {
            // The socket closes when the using block ends, so the port is free but could be taken
            // again before the lobby binds it.
            using (var udp = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
                return ((System.Net.IPEndPoint)udp.Client.LocalEndPoint).Port;
        }

        public ulong UserId
        {
            get { return LobbyNet.instance.CurrentProfile.UserId; }
        }

        public void Dispose()
        {
            // Engine state and ResourcesPath go back to the shipped setup before the servers stop.
            Engine.Reset();
            Engine.ResourcesPath = shipped;
            lobby.Stop();
            content.Stop();
            gameServer.Stop();
        }
    }
}
