using System;
using GameClient;
using GameClient.Inventory.Controllers;
using GameClient.Network;
using GameClient.UI.HUD;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using SceneManager = GameClient.Managers.SceneManager;

namespace Tests.ClientJobs
{
    // Job: the match. From the menu to battle (as ToBattleTests), GameMatch.Start builds its managers and GameState and
    // the worker thread plays through Net against the game server stand-in, whose match the test makes short: the state
    // is applied to gamestate.tables, the HUD's StartMatch asks for the respawn until the local avatar is there and the
    // avatar manager shows it; at the end (MatchResult: IsFinished) the HUD's MatchResultWindow shows the teams' score,
    // and its return button loads the main menu: the battle goes with the scene (GameMatch.Kill) and the menu scene is
    // loaded again. LoadMainMenu's LobbyNet.Disconnect (C2L.ToMainMenu) comes after ArsenalController.OnUserInfoRefresh,
    // which meets the menu's unwritten panels, so it is not reached here. The map scene's camera, the HUD and the
    // prefabs its managers instantiate are Host's.
    [Collection("Unity")]
    public class MatchEndTests
    {
        [Fact]
        public void MatchPlaysEndsAndGoesBackToTheMenu()
        {
            using (var client = new StartedClient(false))
            {
                client.StartToMainMenu();
                client.ListGameServers();
                // Kept so the end can prove the menu was loaded anew: a different
                // MainMenuApplication instance.
                var menu = MainMenuApplication.Instance;
                // Kept short so the match finishes inside the IsFinished wait below.
                client.gameServer.matchDuration = 6;

                LobbyNet.instance.Play("mobile_factory_v1", map => SceneManager.LoadScene(map, SceneManager.SceneType.Game), () => { });
                // A localAvatarID of 0 counts as no avatar yet; both the match and its avatar must
                // be there.
                Assert.True(client.Run(() => GameMatch.instance != null && GameMatch.instance.localAvatarID != 0, 30));
                var match = GameMatch.instance;
                // These two checks chain user to client to avatar through the state tables.
                Assert.Equal(client.UserId, match.gamestate.tables.client.GetCopy(match.localClientID).user);
                Assert.Equal(match.localClientID, match.gamestate.tables.avatar.GetCopy(match.localAvatarID).client);
                // The camera comes after the avatar, so it gets its own wait.
                Assert.True(client.Run(() => match.GetAvatarManager().LocalAvatarCamera != null, 2));

                // лист персонажа: параметры карты листа, которую прислал сервер, ствол по взгляду, оружие от первого лица
                var tables = match.gamestate.tables;
                // The avatar id keys every per-avatar table below. It is kept in a local so it
                // still holds after the match ends.
                var avatar = match.localAvatarID;
                var card = tables.characterSheet.GetCopy(avatar).card;
                // The sheet's params are taken from the base params of the card the sheet names.
                Assert.Equal(match.gamestate.cards.baseCharacterSheetParams.GetCopy(card).avatarHeight, tables.characterSheetParams.GetCopy(avatar).avatarHeight);
                Assert.Equal(tables.look.GetCopy(avatar).dir, tables.barrelDirection.GetCopy(avatar).gunDirection);
                Assert.True(client.Run(() => match.GetAvatarManager().LocalAvatarDescription.GetComponent<CameraAimController>().weaponLoader != null, 2));

                // конец боя: результат у GameMatch, окно результата HUD показывает счёт команд, его кнопка ведёт в меню
                Assert.True(client.Run(() => match.IsFinished(), 15));
                // When the match ends, the avatar's sheet params row is removed.
                Assert.False(match.gamestate.tables.characterSheetParams.Exists(avatar));
                // Looked up only after the end, once the result window exists.
                var window = Object.FindObjectOfType<MatchResultWindow>().transform;
                Assert.True(client.Run(() => window.Find("MatchResultScoreWindow").gameObject.activeSelf, 2));
                // The button's onClick is invoked directly, with no UI input.
                window.Find("MatchResultWindow/ReturnButton").GetComponent<Button>().onClick.Invoke();
                // The scene type switches during the click itself, before any step runs.
                Assert.Equal(SceneManager.SceneType.MainMenu, SceneManager.CurrentSceneType);
                // The battle must be gone and a new menu instance must stand in place of the kept
                // one.
                Assert.True(client.Run(() => GameMatch.instance == null && MainMenuApplication.Instance != null && MainMenuApplication.Instance != menu, 20));
            }
        }
    }
}
