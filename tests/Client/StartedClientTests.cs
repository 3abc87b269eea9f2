using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Common;
using GameClient;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu;
using UnityEngine;
using Xunit;

namespace Tests.ClientJobs
{
    // The jobs of the start, on one started client.
    [Collection("Unity")]
    public partial class StartedClientTests : IClassFixture<StartedClient>
    {
        /// <summary>
        /// One client is shared by every test of the class, so each test must leave it logged in at
        /// the main menu.
        /// </summary>
        readonly StartedClient client;

        public StartedClientTests(StartedClient client)
        {
            this.client = client;
        }

        // Job: settings, lobby, debug login, profile, items and cards, ItemsManager.Reload, main menu scene.
        [Fact]
        public void StartLogsInAndLoadsTheMainMenu()
        {
            Assert.NotEqual(0ul, client.UserId);
            // The user is the one that LoginManager's debug login picked.
            Assert.Equal(LoginManager.instance.DbgUserId, client.UserId);
            Assert.True(LobbyNet.instance.Users.account.Exists(client.UserId));
            Assert.True(LobbyNet.instance.Items.item.Count > 0);
            Assert.True(LobbyNet.instance.Cards.card.Count > 0);
            Assert.Contains(ItemsManager.Instance.EquipItems, i => i.Name == "mp5");
            Assert.Equal(SceneManager.SceneType.MainMenu, SceneManager.CurrentSceneType);
            Assert.NotNull(GameObject.Find("MainMenu"));
            Assert.True(LobbyNet.instance.Connected());
        }

        // Job: the debug web server shows the lobby tables of LobbyNet.
        [Fact]
        public void DebugServerShowsTheLobbyTables()
        {
            var www = Singleton.instance.www;
            using (var http = new HttpClient())
            {
                // The wait runs client frames for up to 30 seconds instead of blocking, so the
                // engine keeps ticking while the request is pending.
                Func<string, string, string> post = (path, body) =>
                {
                    Task<string> reply = http.PostAsync("http://127.0.0.1:" + www.Port + path, new StringContent(body))
                        .ContinueWith(t => t.Result.Content.ReadAsStringAsync().Result);
                    Assert.True(client.Run(() => reply.IsCompleted, 30));
                    return reply.Result;
                };
                // A user row is written as {id:<user id>, followed by its other fields.
                Assert.Contains("{id:" + client.UserId + ",", post("/users/data/", ""));
                Assert.Contains("\"mp5\"", post("/items/data/", ""));
                Assert.Contains("card:[", post("/cards/data/", ""));
            }
        }
    }

    // Job: after the lobby drops the connection, LoginManager restores the session; while the lobby is down the restore
    // fails, so GuiManager shows Host's ReconnectMessage, and its button logs in again (Google sign-in gives no code).
    [Collection("Unity")]
    public class LobbyDropTests
    {
        [Fact]
        public void LoginManagerRestoresTheSessionOrLogsInAgainFromTheReconnectMessage()
        {
            // This uses its own client rather than the class fixture, because the test stops the
            // lobby.
            using (var client = new StartedClient())
            {
                client.lobby.CloseSessions();
                // First the drop must be seen, then the restore must end connected within 10
                // seconds.
                Assert.True(client.Run(() => !LobbyNet.instance.Connected(), 5));
                Assert.True(client.Run(() => LobbyNet.instance.Connected() && !LobbyNet.instance.ConnectionRestoreInProgress, 10));
                Assert.False(LobbyNet.instance.RestoreConnectionAuthFailed);
                bool profile = false;
                LobbyNet.instance.RequestProfile(() => profile = true);
                Assert.True(client.Run(() => profile, 5));

                // the lobby goes down: the restore's connections are refused, and after the last try the message shows
                int port = client.lobby.Port;
                client.lobby.Stop();
                int exceptions = 0;
                // Counts the exceptions that the engine logs.
                Application.logMessageReceived += (condition, trace, type) => exceptions += type == LogType.Exception ? 1 : 0;
                Assert.True(client.Run(() => GameObject.Find("ReconnectMessage(Clone)") != null, 20));
                // Counting starts again once the message shows, and the next second of frames must
                // log no exception.
                exceptions = 0;
                client.Run(() => false, 1);
                Assert.Equal(0, exceptions);

                var restarted = new global::Servers.LobbyServer(port);
                restarted.Start();
                // The message's button starts a new login against the restarted lobby.
                GameObject.Find("ReconnectMessage(Clone)").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                // the restarted lobby knows the user again: the debug login made it there
                Assert.True(client.Run(() => { lock (restarted.accounts) return restarted.accounts.Get(client.UserId) != null; }, 10));
                restarted.Stop();
            }
        }
    }
}
