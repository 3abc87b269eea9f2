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
    // prefabs its managers instantiate are not written: the test registers what they look for.
    [Collection("Unity")]
    public class MatchEndTests
    {
        [Fact]
        public void MatchPlaysEndsAndGoesBackToTheMenu()
        {
            using (var client = new StartedClient(false))
            {
                LoadingScreensTests.RegisterScreens();
                RegisterHud();
                client.StartToMainMenu();
                client.ListGameServers();
                var menu = MainMenuApplication.Instance;
                client.gameServer.matchDuration = 6;

                LobbyNet.instance.Play("mobile_factory_v1", map => SceneManager.LoadScene(map, SceneManager.SceneType.Game), () => { });
                Assert.True(client.Run(() => GameMatch.instance != null && GameMatch.instance.localAvatarID != 0, 30));
                var match = GameMatch.instance;
                Assert.Equal(client.UserId, match.gamestate.tables.client.GetCopy(match.localClientID).user);
                Assert.Equal(match.localClientID, match.gamestate.tables.avatar.GetCopy(match.localAvatarID).client);
                Assert.True(client.Run(() => match.GetAvatarManager().LocalAvatarCamera != null, 2));

                // лист персонажа: параметры карты листа, которую прислал сервер, ствол по взгляду, оружие от первого лица
                var tables = match.gamestate.tables;
                var avatar = match.localAvatarID;
                var card = tables.characterSheet.GetCopy(avatar).card;
                Assert.Equal(match.gamestate.cards.baseCharacterSheetParams.GetCopy(card).avatarHeight, tables.characterSheetParams.GetCopy(avatar).avatarHeight);
                Assert.Equal(tables.look.GetCopy(avatar).dir, tables.barrelDirection.GetCopy(avatar).gunDirection);
                Assert.True(client.Run(() => match.GetAvatarManager().LocalAvatarDescription.GetComponent<CameraAimController>().weaponLoader != null, 2));

                // конец боя: результат у GameMatch, окно результата HUD показывает счёт команд, его кнопка ведёт в меню
                Assert.True(client.Run(() => match.IsFinished(), 15));
                Assert.False(match.gamestate.tables.characterSheetParams.Exists(avatar));
                var window = Object.FindObjectOfType<MatchResultWindow>().transform;
                Assert.True(client.Run(() => window.Find("MatchResultScoreWindow").gameObject.activeSelf, 2));
                window.Find("MatchResultWindow/ReturnButton").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(SceneManager.SceneType.MainMenu, SceneManager.CurrentSceneType);
                Assert.True(client.Run(() => GameMatch.instance == null && MainMenuApplication.Instance != null && MainMenuApplication.Instance != menu, 20));
            }
        }

        // Что держат сцена карты (камера с постэффектами), префабы менеджеров боя и префаб HUD: кнопки, которые ищет
        // GuiManager, миникарта, StartMatch, лог смертей, сообщение об убийце и окно результата боя с его частями.
        static void RegisterHud()
        {
            Engine.RegisterScene("mobile_factory_v1", () => new GameObject("Camera", typeof(Camera), typeof(PostProcessing)));
            Engine.RegisterPrefab("Prefabs/CameraAnimation", animation => animation.AddComponent<Animator>());
            Engine.RegisterPrefab("Prefabs/UI/HUD/NickAbove", nick =>
            {
                nick.AddComponent<RectTransform>();
                MatchResultTests.Make(nick, "Nick", typeof(CanvasGroup));
                MatchResultTests.Make(nick, "Nick/Name", typeof(Text));
                MatchResultTests.Make(nick, "Nick/Health/Fill", typeof(RectTransform));
                MatchResultTests.Make(nick, "Nick/Armor/Fill", typeof(RectTransform));
                MatchResultTests.Make(nick, "Nick/YouKilledMarker", typeof(Image));
                MatchResultTests.Make(nick, "AllyMarker", typeof(Image));
                nick.AddComponent<NickAbove>();
            });
            foreach (var marker in new[] { "Prefabs/UI/HUD/DamageMarker", "Prefabs/UI/HUD/MiniMapMarkers/LocalPlayerMarker" })
                Engine.RegisterPrefab(marker, prefab =>
                {
                    prefab.AddComponent<RectTransform>();
                    MatchResultTests.Make(prefab, "Image", typeof(Image));
                });
            Engine.RegisterPrefab("Prefabs/UI/HUD/DeathMarker", marker =>
            {
                marker.AddComponent<RectTransform>();
                marker.AddComponent<Image>();
                marker.AddComponent<DeathMarker>();
            });
            Engine.RegisterPrefab("Prefabs/UI/HUD/Canvas", canvas =>
            {
                canvas.AddComponent<Canvas>();
                foreach (var name in new[] { "GameOverlay", "KnifeButton", "ShootButton", "AimButton", "FirstAidKitButton", "GrenadeButton", "MobileControlPad" })
                    MatchResultTests.Make(canvas, name);
                MatchResultTests.Make(canvas, "MiniMap", typeof(RectTransform));
                MatchResultTests.Make(canvas, "MiniMap/MiniMapImage", typeof(RectTransform), typeof(RawImage), typeof(MiniMapImage));
                canvas.AddComponent<StartMatch>();
                MatchResultTests.Make(canvas, "PickupIndicator/Progress", typeof(Image));
                MatchResultTests.Make(canvas, "PickupIndicator", typeof(CanvasGroup), typeof(PickupIndicator));
                for (int i = 0; i < 3; i++)
                {
                    MatchResultTests.Make(canvas, "DeathLog/Content/Line" + i + "/Killer", typeof(Text));
                    MatchResultTests.Make(canvas, "DeathLog/Content/Line" + i + "/Victim", typeof(Text));
                    MatchResultTests.Make(canvas, "DeathLog/Content/Line" + i, typeof(RectTransform), typeof(DeathLogEntry));
                }
                MatchResultTests.Make(canvas, "DeathLog", typeof(DeathLog));
                foreach (var path in new[] { "HatBg/Name", "HealthInfo/Health/Text", "HealthInfo/Armor/Text" })
                    MatchResultTests.Make(canvas, "Kill/KillMessage/" + path, typeof(Text));
                foreach (var item in new[] { "Weapon", "Pants", "Cap", "Jacket" })
                    MatchResultTests.Make(canvas, "Kill/KillMessage/EquipInfo/" + item + "/Image", typeof(RawImage), typeof(AspectRatioFitter), typeof(DownloadableIcon));
                MatchResultTests.Make(canvas, "Kill/KillMessage", typeof(CanvasGroup));
                MatchResultTests.Make(canvas, "Kill", typeof(KillMessage));

                var result = MatchResultTests.Make(canvas, "MatchResult");
                foreach (var path in new[] { "MatchResultScoreWindow", "MatchResultWindow", "MatchResultWindow/Win/Text", "MatchResultWindow/Lose/Text",
                    "MatchResultWindow/Award/NoSlotsChest", "MatchResultWindow/Award/LoadedChestImageFillZone", "MatchResultWindow/Award/Mask/BackImage",
                    "MatchResultWindow/Award/SoftCurrencyImage", "MatchResultWindow/Award/ExperienceImage", "MatchResultWindow/League",
                    "MatchResultWindow/LeagueWindow", "MatchResultWindow/LeagueWindow/CurrentLeagueImage", "MatchResultWindow/LevelUp" })
                    MatchResultTests.Make(result, path, typeof(CanvasGroup));
                foreach (var path in new[] { "MatchResultScoreWindow/Label", "MatchResultScoreWindow/Team1Score", "MatchResultScoreWindow/Team2Score",
                    "MatchResultWindow/Award/SoftCurrency", "MatchResultWindow/Award/Experience", "MatchResultWindow/Award/VIPSoftCurrency",
                    "MatchResultWindow/Award/VIPExperience", "MatchResultWindow/League/CurrentRating", "MatchResultWindow/League/DropRating",
                    "MatchResultWindow/League/RequiredRating", "MatchResultWindow/LeagueWindow/Text", "MatchResultWindow/LevelUp/ReceivedLevelText" })
                    MatchResultTests.Make(result, path, typeof(Text));
                foreach (var path in new[] { "MatchResultWindow/League/CurrentLeagueBack/Image", "MatchResultWindow/League/NextLeagueBack/Image",
                    "MatchResultWindow/LeagueWindow/CurrentLeagueImage" })
                    MatchResultTests.Make(result, path, typeof(Image));
                foreach (var path in new[] { "MatchResultWindow/ReturnButton", "MatchResultWindow/LeagueWindow/Button", "MatchResultWindow/LevelUp/GetRewardButton" })
                    MatchResultTests.Make(result, path, typeof(Button));
                foreach (var path in new[] { "MatchResultScoreWindow/Win", "MatchResultScoreWindow/Lose", "MatchResultWindow/Award/VIPButton",
                    "MatchResultWindow/Award/AwardWaitText", "MatchResultWindow/LeagueWindow/Congratulations", "MatchResultWindow/LeagueWindow/Leftdown" })
                    MatchResultTests.Make(result, path);
                MatchResultTests.Make(result, "MatchResultWindow/League/ProgressBar", typeof(Slider));
                MatchResultTests.Make(result, "MatchResultWindow/Award/LoadedChestImageFillZone/Icon", typeof(RawImage), typeof(AspectRatioFitter), typeof(DownloadableIcon));
                foreach (var list in new[] { "PlayerList1", "PlayerList2" })
                    foreach (var column in new[] { "Score", "Kills", "Name" })
                    {
                        MatchResultTests.Make(result, "MatchResultWindow/" + list + "/PlayerLineTemplate/" + column, typeof(Image));
                        MatchResultTests.Make(result, "MatchResultWindow/" + list + "/PlayerLineTemplate/" + column + "/Text", typeof(Text));
                    }
                result.AddComponent<MatchResultWindow>();
            });
        }
    }
}
