using GameClient;
using GameClient.Network;
using UnityEngine;
using Xunit;
using SceneManager = GameClient.Managers.SceneManager;

namespace Tests.ClientJobs
{
    // Job: to battle. LobbyNet.Play gets the map, SceneManager.LoadScene(map, Game) loads the scene, its physics and the
    // weapon and clothes loaders (SceneManager.WaitResources), and Singleton.SceneWasLoaded creates GameMatchWrapper.
    [Collection("Unity")]
    public class ToBattleTests
    {
        [Fact]
        public void PlayLoadsTheMapAndCreatesTheMatch()
        {
            using (var client = new StartedClient())
            {
                // The game server list must be in before Play, which adds the servers' pings.
                client.ListGameServers();

                // The map callback loads the map as a Game scene, and the last callback is left
                // empty.
                LobbyNet.instance.Play("mobile_factory_v1", map => SceneManager.LoadScene(map, SceneManager.SceneType.Game), () => { });
                // Both the object and GameMatch.instance must exist within 30 seconds.
                Assert.True(client.Run(() => GameObject.Find("__GAME_MATCH__") != null && GameMatch.instance != null, 30));
                Assert.NotNull(GameObject.Find("__GAME_MATCH__").GetComponent<GameMatchWrapper>());
                // the equipped weapons and clothes were loaded for the battle
                Assert.Equal((1f, 1f), (SceneManager.LoadingWeaponsProgress(), SceneManager.LoadingClothesProgress()));

                // the match ends before the client stops (GameMatch.Kill needs the Singleton's Net)
                Object.Destroy(GameObject.Find("__GAME_MATCH__"));
                // Destroy takes effect on a later frame, so frames run until the object is gone.
                Assert.True(client.Run(() => GameObject.Find("__GAME_MATCH__") == null, 2));
            }
        }
    }
}
