using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
            int port = FreePort();
            var resources = Path.Combine(Path.GetTempPath(), "client-resources-" + port);
            Directory.CreateDirectory(resources);
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            File.WriteAllText(Path.Combine(resources, "Config.xml"),
                File.ReadAllText(Path.Combine(shipped, "Config.xml")).Replace("http://localhost:8080/", "http://127.0.0.1:" + port + "/"));
            File.Copy(Path.Combine(shipped, "Version.txt"), Path.Combine(resources, "Version.txt"), true);

            using (var content = new HttpListener())
            {
                content.Prefixes.Add("http://127.0.0.1:" + port + "/");
                content.Start();
                content.BeginGetContext(ServeVersion, content);

                Engine.Reset();
                Engine.ResourcesPath = resources;
                Host.Scenes.Register();
                Engine.LoadFirstScene(Host.Scenes.First);
                Assert.Equal(4000, GameConfig.ConfigStorage.lobbyPort);
                Assert.Equal("127.0.0.1", GameConfig.ConfigStorage.lobbyAddress);

                for (int i = 0; i < 300 && GameObject.Find("Main") == null; i++)
                {
                    Engine.Frame();
                    Thread.Sleep(10);
                }
                Assert.NotNull(GameObject.Find("Main"));
                Assert.Equal("1.0.0", GameConfig.contentVersionText);
            }
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        private static void ServeVersion(IAsyncResult ar)
        {
            var listener = (HttpListener)ar.AsyncState;
            var context = listener.EndGetContext(ar);
            byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/Version.txt" ? "1.0.0" : "");
            context.Response.StatusCode = body.Length > 0 ? 200 : 404;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
