/*
 * Checks that the physics scene read from a content server's .bepu file lets a character
 * controller fall and come to rest on the ground. The test starts a content server, downloads the
 * mobile_factory_v1 scene's .bepu bytes and stops the server. It then builds the scene through
 * PhyBoss with the Bepu backend and creates a game state holding one avatar controller. After 60
 * ticks, it asserts that the controller is on the ground and that its transformation matches its
 * position.
 */
using System.Net.Http;
using BEPUutilities;
using Common;
using Common.Game;
using Common.Game.Physics;
using ES;
using GameClient;
using Xunit;

namespace Tests.ClientJobs
{
    // Job: the match's physics. The worker reads the scene's .bepu from the content server at the path SceneManager
    // asks for, builds the scene through PhyBoss and PhyBepuBackend, and its processors move the local avatar's
    // character controller: the avatar falls onto the ground box and stands there.
    public class PhysicsTests
    {
        [Fact]
        public void LocalAvatarFallsOntoTheGroundBoxOfTheScene()
        {
            // With port 0 the URL below is built from content.Port, the port the server actually
            // listens on.
            var content = new global::Servers.ContentServer(0);
            content.Start();
            byte[] bytes;
            try
            {
                using (var http = new HttpClient())
                    bytes = http.GetByteArrayAsync("http://127.0.0.1:" + content.Port + "/content_android/scenes/mobile_factory_v1/mobile_factory_v1.bepu").Result;
            }
            finally
            {
                // Runs in finally, so the server stops even when the download throws.
                content.Stop();
            }

            var monitor = new MatchMonitor();
            var queryExecutor = new QueryExecutor(null);
            var phyBoss = new PhyBoss((ES.Monitor)monitor);
            phyBoss.SetBackend(_ => new PhyBepuBackend(_));
            PhyBepu.ReadBepuDescMemory(bytes, out var descs);
            var phyScene = phyBoss.backend.CreateScene(descs);
            phyScene.GeneratePhysicsProcessors(queryExecutor);
            var processors = new Processors<GameState>(new[] { typeof(GameState) }, new object[] { phyScene }, queryExecutor, ProcessorFlags.CLIENT);

            var gamestate = new GameState(monitor, new TableComparer(), new PhyDescTables(), new UserTables(), new ItemTables(),
                new CardTables(), new MatchStateTables(), new InputActionTables(), new NavAgentTables(), new AchievementTables(), null);
            ulong avatar = gamestate.tables.gameEntity.Next();
            // The avatar starts 3 units up at x 1, z 2; the expected end position (1, 0, 2) keeps
            // x and z, so the fall must be straight down onto the ground box at height 0.
            gamestate.tables.characterController.Add(avatar, new CharacterController { position = new Vector3(1, 3, 2) });
            gamestate.tables.characterControllerDesc.Add(avatar, new CharacterControllerDesc { gravity = 20, standHeight = 1.8f, radius = 0.4f });
            gamestate.tables.transformation.Add(avatar, new Transformation());
            phyScene.SetLocalController(avatar);

            for (int tick = 0; tick < 60; tick++)
            {
                // Each tick pushes the controllers from the game state into the scene before
                // StartTick and the processors run, in this order.
                phyScene.setControllers(gamestate);
                gamestate.StartTick();
                gamestate.RunProcessors(processors.actions);
            }

            var ctrl = gamestate.tables.characterController.GetCopy(avatar);
            Assert.True(ctrl.isOnGround);
            Assert.Equal(new Vector3(1, 0, 2), ctrl.position);
            // The transformation has to equal the controller position, so the processors must copy
            // the controller's result back into it.
            Assert.Equal(ctrl.position, gamestate.tables.transformation.GetCopy(avatar).position);
        }
    }
}
