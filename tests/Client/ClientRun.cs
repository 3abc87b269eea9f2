using System;
using System.IO;
using System.Threading;
using GameClient.Network;
using UnityEngine;
using SceneManager = GameClient.Managers.SceneManager;

namespace Tests.ClientJobs
{
    // The client started as Host starts it, against the lobby, content and game server stand-ins on free loopback ports
    // (the shipped Config with their ports), run frame by frame.
    public class ClientRun : IDisposable
    {
        public readonly global::Servers.LobbyServer lobby;
        public readonly global::Servers.ContentServer content;
        public readonly global::Servers.GameServer gameServer;
        private readonly string resources;

        public ClientRun()
        {
            var free = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0));
            int gameServerPort = ((System.Net.IPEndPoint)free.Client.LocalEndPoint).Port;
            free.Close();
            lobby = new global::Servers.LobbyServer(0, gameServerPort);
            lobby.Start();
            gameServer = new global::Servers.GameServer(lobby, gameServerPort);
            gameServer.Start();
            content = new global::Servers.ContentServer(0);
            content.Start();
            resources = Path.Combine(Path.GetTempPath(), "client-resources-" + lobby.Port);
            Directory.CreateDirectory(resources);
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            File.WriteAllText(Path.Combine(resources, "Config.xml"), File.ReadAllText(Path.Combine(shipped, "Config.xml"))
                .Replace("http://localhost:8080/", "http://127.0.0.1:" + content.Port + "/")
                .Replace("<lobbyPort>4000<", "<lobbyPort>" + lobby.Port + "<"));
            File.Copy(Path.Combine(shipped, "Version.txt"), Path.Combine(resources, "Version.txt"), true);
            Directory.CreateDirectory(Path.Combine(resources, "Localization"));
            foreach (var file in Directory.GetFiles(Path.Combine(shipped, "Localization")))
                File.Copy(file, Path.Combine(resources, "Localization", Path.GetFileName(file)), true);

            // как новый процесс (Unity перезагружает домен на каждый запуск): снова первый старт, лобби ещё нет
            LobbyNet.instance = null;
            typeof(SceneManager).GetField("isFirstStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
            Engine.Reset();
            Engine.ResourcesPath = resources;
            Host.Scenes.Register();
        }

        public void StartToMainMenu()
        {
            Engine.LoadFirstScene(Host.Scenes.First);
            Frames(() => LobbyNet.instance != null && LobbyNet.instance.CurrentProfile != null
                && SceneManager.CurrentSceneType == SceneManager.SceneType.MainMenu && SceneManager.State == SceneManager.LoadingState.Idle, 3000);
        }

        // Список игровых серверов для Pinger (LobbyNet.Play добавляет их пинги): Pinger просит его в своём Start, и ответ
        // теряется, если вход закрыл то соединение с лобби раньше; здесь он просится после входа, как просил бы Pinger.
        public static void ListGameServers()
        {
            LobbyNet.instance.GetGameServers();
            Frames(() => false, 30);
        }

        // Frames (about 60 a second) until done; false when it did not come within the limit.
        public static bool Frames(Func<bool> done, int limit = 1000)
        {
            for (int i = 0; i < limit && !done(); i++)
            {
                Engine.Frame();
                Thread.Sleep(16);
            }
            return done();
        }

        public void Dispose()
        {
            Engine.Reset();
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            lobby.Stop();
            content.Stop();
            gameServer.Stop();
        }
    }
}
