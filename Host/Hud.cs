// Stand-in for the client's HUD prefabs (not in the repository): what the match's HUD scripts look up, in its plainest form.
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Registers builder callbacks with Engine.RegisterPrefab for HUD resource paths; each callback
    /// receives the prefab object and fills it through Scenes.Build with the child paths and
    /// component names listed.
    /// </summary>
    public static class Hud
    {
        public static void Register()
        {
            // Холст HUD (его создаёт GuiManager.SceneWasLoaded): на корне скрипты, что ищут своё окно по имени ребёнка,
            // кнопки и оверлей, что ищет GuiManager, и окна HUD с тем, что ищут их скрипты.
            Engine.RegisterPrefab("Prefabs/UI/HUD/Canvas", canvas =>
            {
                // Each string is a child path relative to canvas, optionally followed by a colon
                // and component type names. The first entry's path is empty, so its components
                // belong to the canvas root, and entries with no colon, such as "GameOverlay",
                // name a child with no listed components.
                Scenes.Build(canvas,
                    ": Canvas, StartMatch, KillMessage, KickWindow, StatsWindowMobile, MatchResultWindow, BadConnectionIcon, ConnectionLostMessage, QteButton, PauseGameWindowMobile",
                    "GameOverlay", "MobileControlPad/KnifeButton", "MobileControlPad/ShootButton", "MobileControlPad/AimButton",
                    "MobileControlPad/FirstAidKitButton", "MobileControlPad/GrenadeButton",
                    "MiniMap: RectTransform", "MiniMap/MiniMapImage: RectTransform, RawImage, MiniMapImage",
                    "DeathLog: DeathLog", "DeathLog/Content/Line0: RectTransform, DeathLogEntry", "DeathLog/Content/Line0/Text: Text",
                    "DeathLog/Content/Line1: RectTransform, DeathLogEntry", "DeathLog/Content/Line1/Text: Text",
                    "DeathLog/Content/Line2: RectTransform, DeathLogEntry", "DeathLog/Content/Line2/Text: Text",
                    "KillMessage: CanvasGroup", "KillMessage/HatBg/Name: Text", "KillMessage/HealthInfo/Health/Text: Text",
                    "KillMessage/HealthInfo/Armor/Text: Text", "KillMessage/EquipInfo/Weapon/Image: RawImage, AspectRatioFitter, DownloadableIcon",
                    "KillMessage/EquipInfo/Pants/Image: RawImage, AspectRatioFitter, DownloadableIcon",
                    "KillMessage/EquipInfo/Cap/Image: RawImage, AspectRatioFitter, DownloadableIcon",
                    "KillMessage/EquipInfo/Jacket/Image: RawImage, AspectRatioFitter, DownloadableIcon",
                    "KickMessage/Text: Text",
                    "HealthWindow: CanvasGroup, HealthWindow", "HealthWindow/HealthImage: Image", "HealthWindow/ArmorImage: Image",
                    "HealthWindow/HealthText: Text", "HealthWindow/ArmorText: Text",
                    "WeaponAmmo: CanvasGroup, LocalAvatarElement", "WeaponAmmo/AmmoInClip: Text, WeaponAmmoInClip",
                    "WeaponAmmo/AmmoInInventory: Text, WeaponAmmoInInventory",
                    "WeaponInfoPanel: CanvasGroup, WeaponInfoPanel", "WeaponInfoPanel/Ammunition: Text", "WeaponInfoPanel/WeaponName: Text",
                    "WeaponInfoPanel/WeaponIconFillZone/WeaponImage: RawImage, AspectRatioFitter, DownloadableIcon",
                    "KillIndicator: CanvasGroup, KillIndicator", "HitIndicator: CanvasGroup, HitIndicator",
                    "ReloadIndicator: CanvasGroup, ReloadIndicator", "ReloadIndicator/Progress: Image",
                    "EnduranceIndicator: CanvasGroup, EnduranceIndicator", "EnduranceIndicator/Progress: Image",
                    "PickupIndicator: CanvasGroup, PickupIndicator", "PickupIndicator/Progress: Image",
                    "Sight: CanvasGroup, Sight", "Sight/Up/Image: Image", "Sight/Up/ImageCircle: Image", "Sight/Down/Image: Image",
                    "Sight/Down/ImageCircle: Image", "Sight/Left/Image: Image", "Sight/Left/ImageCircle: Image", "Sight/Right/Image: Image",
                    "Sight/Right/ImageCircle: Image", "Sight/OutOfRangeIndicator: CanvasRenderer",
                    "MatchInfo: CanvasGroup, Button, MatchInfo", "MatchInfo/MatchInfoText: Text", "MatchInfo/Time: Text",
                    "MatchInfo/StartMatchText: Text", "MatchInfo/Team1/Text: Text", "MatchInfo/Team2/Text: Text",
                    "StatsWindow: CanvasGroup, Button", "StatsWindow/TimeLeft: Text", "StatsWindow/TimeLeftStatic: Text",
                    "Announcer: CanvasGroup, Announcer", "Announcer/Text: Text",
                    "BadConnection/PacketLoss: Image", "BadConnection/HighPing: Image", "BadConnection/LowFps: Image",
                    "ConnectionLostMessage/Text: Text", "QteButton: RectTransform",
                    "MapInfo/MapName: Text, MapNameTextLoader", "MapInfo/MapDescription: Text, MapDescriptionTextLoader",
                    "MapInfo/Team1/FactionName: Text, FactionNameLoader", "MapInfo/Team2/FactionName: Text, FactionNameLoader",
                    "MapInfo/Team1/FactionImage: Image, FactionImageLoader", "MapInfo/Team2/FactionImage: Image, FactionImageLoader",
                    "PausePanel/ConfirmWindow: CanvasGroup", "PausePanel/ConfirmWindow/Buttons/YesButton: Button",
                    "PausePanel/ConfirmWindow/Buttons/NoButton: Button");
                // таблица игроков: строки команд, в каждой поля в порядке StatsWindow (имя, очки, убийства, смерти, помощь)
                foreach (var team in new[] { "StatsWindow/Team1", "StatsWindow/Team2" })
                {
                    // One Bookmark image under each team's Headers, built once per team before the
                    // player rows.
                    Scenes.Build(canvas, team + "/Headers/Bookmark: Image");
                    // Player rows are numbered 1 to 6, so paths run from Player1 to Player6, with
                    // no Player0.
                    for (int player = 1; player <= 6; player++)
                    {
                        // Each row root gets only a RectTransform; its fields are built under it
                        // next.
                        Scenes.Build(canvas, team + "/Players/Player" + player + ": RectTransform");
                        // Each field is an Image with a Text child. For example, team
                        // StatsWindow/Team2, player 3 and field Kills builds
                        // "StatsWindow/Team2/Players/Player3/Kills: Image" and
                        // "StatsWindow/Team2/Players/Player3/Kills/Text: Text". Two teams times
                        // six rows times five fields gives 60 field cells.
                        foreach (var field in new[] { "Name", "Score", "Kills", "Deaths", "Assists" })
                            Scenes.Build(canvas, team + "/Players/Player" + player + "/" + field + ": Image", team + "/Players/Player" + player + "/" + field + "/Text: Text");
                    }
                }
                // окно результата боя: счёт команд, списки игроков по образцу строки, награда, лига, новый уровень
                Scenes.Build(canvas, "MatchResultScoreWindow: CanvasGroup", "MatchResultScoreWindow/Label: Text",
                    "MatchResultScoreWindow/Team1Score: Text", "MatchResultScoreWindow/Team2Score: Text", "MatchResultScoreWindow/Win",
                    "MatchResultScoreWindow/Lose",
                    "MatchResultWindow: CanvasGroup", "MatchResultWindow/Win/Text: CanvasGroup", "MatchResultWindow/Lose/Text: CanvasGroup",
                    "MatchResultWindow/ReturnButton: Button",
                    "MatchResultWindow/Award/SoftCurrency: Text", "MatchResultWindow/Award/Experience: Text",
                    "MatchResultWindow/Award/VIPSoftCurrency: Text", "MatchResultWindow/Award/VIPExperience: Text", "MatchResultWindow/Award/VIPButton",
                    "MatchResultWindow/Award/NoSlotsChest: CanvasGroup", "MatchResultWindow/Award/LoadedChestImageFillZone: CanvasGroup",
                    "MatchResultWindow/Award/LoadedChestImageFillZone/Icon: RawImage, AspectRatioFitter, DownloadableIcon",
                    "MatchResultWindow/Award/Mask/BackImage: CanvasGroup", "MatchResultWindow/Award/AwardWaitText",
                    "MatchResultWindow/Award/SoftCurrencyImage: CanvasGroup", "MatchResultWindow/Award/ExperienceImage: CanvasGroup",
                    "MatchResultWindow/League: CanvasGroup", "MatchResultWindow/League/CurrentLeagueBack/Image: Image",
                    "MatchResultWindow/League/NextLeagueBack/Image: Image", "MatchResultWindow/League/CurrentRating: Text",
                    "MatchResultWindow/League/DropRating: Text", "MatchResultWindow/League/RequiredRating: Text",
                    "MatchResultWindow/League/ProgressBar: Slider",
                    "MatchResultWindow/LeagueWindow: CanvasGroup", "MatchResultWindow/LeagueWindow/Congratulations",
                    "MatchResultWindow/LeagueWindow/Leftdown", "MatchResultWindow/LeagueWindow/Text: Text",
                    "MatchResultWindow/LeagueWindow/CurrentLeagueImage: Image, CanvasGroup", "MatchResultWindow/LeagueWindow/Button: Button",
                    "MatchResultWindow/LevelUp: CanvasGroup", "MatchResultWindow/LevelUp/ReceivedLevelText: Text",
                    "MatchResultWindow/LevelUp/GetRewardButton: Button");
                // Unlike the stats table, each result list gets a single PlayerLineTemplate row,
                // with Score, Kills and Name each built as an Image plus a Text child, for example
                // "MatchResultWindow/PlayerList1/PlayerLineTemplate/Score/Text: Text".
                foreach (var list in new[] { "PlayerList1", "PlayerList2" })
                    foreach (var field in new[] { "Score", "Kills", "Name" })
                        Scenes.Build(canvas, "MatchResultWindow/" + list + "/PlayerLineTemplate/" + field + ": Image",
                            "MatchResultWindow/" + list + "/PlayerLineTemplate/" + field + "/Text: Text");
                // команда загрузчика фракции — значение префаба; окно подтверждения выхода скрыто; шаблон сообщения о потере связи
                foreach (ulong team in new ulong[] { 1, 2 })
                {
                    // These Find calls rely on the Build call above having created
                    // MapInfo/TeamN/FactionName and FactionImage with their loaders;
                    // Transform.Find returns null for a missing path, and the chained GetComponent
                    // would then throw. The loop value doubles as the path digit, so team 2 finds
                    // "MapInfo/Team2/FactionName" and sets that loader's team to 2.
                    canvas.transform.Find("MapInfo/Team" + team + "/FactionName").GetComponent<GameClient.UI.HUD.FactionNameLoader>().team = team;
                    canvas.transform.Find("MapInfo/Team" + team + "/FactionImage").GetComponent<GameClient.UI.HUD.FactionImageLoader>().team = team;
                }
                // Runs after Scenes.Build, so it overrides the CanvasGroup's starting alpha of 1;
                // only alpha is changed here.
                canvas.transform.Find("PausePanel/ConfirmWindow").GetComponent<CanvasGroup>().alpha = 0;
                // Assigned after the Text was built, so this string replaces whatever text the
                // component started with; the [TIME] token is kept literally in it.
                canvas.transform.Find("ConnectionLostMessage/Text").GetComponent<UnityEngine.UI.Text>().text = "Connection lost: [TIME] s";
            });

            // Метки и ники, что менеджеры боя создают из префабов и кладут на холст.
            Engine.RegisterPrefab("Prefabs/UI/HUD/NickAbove", nick => Scenes.Build(nick, ": RectTransform, NickAbove", "AllyMarker: Image",
                "Nick: CanvasGroup", "Nick/Name: Text", "Nick/YouKilledMarker: Image", "Nick/Health/Fill: RectTransform", "Nick/Armor/Fill: RectTransform"));
            // NickName is just a root RectTransform with a Text, with no children.
            Engine.RegisterPrefab("Prefabs/UI/HUD/NickName", nick => Scenes.Build(nick, ": RectTransform, Text"));
            // DeathMarker likewise carries everything on its root: a RectTransform, an Image and
            // the DeathMarker script.
            Engine.RegisterPrefab("Prefabs/UI/HUD/DeathMarker", marker => Scenes.Build(marker, ": RectTransform, Image, DeathMarker"));
            // The four marker prefabs share one shape: a RectTransform root with a single Image
            // child. The loop prefixes each name, so "MiniMapMarkers/LocalPlayerMarker" is
            // registered as "Prefabs/UI/HUD/MiniMapMarkers/LocalPlayerMarker". The callback uses
            // only its own parameter, so it does not depend on the loop variable.
            foreach (var marker in new[] { "DamageMarker", "MiniMapMarkers/LocalPlayerMarker", "MiniMapMarkers/RemotePlayerFriendMarker",
                "MiniMapMarkers/RemotePlayerEnemyMarker" })
                Engine.RegisterPrefab("Prefabs/UI/HUD/" + marker, m => Scenes.Build(m, ": RectTransform", "Image: Image"));
            // Achievement and AchievementTemplate are separate paths with different root
            // components: the first has a RectTransform and an Image, the second an Image and a
            // SelectableItemHandler.
            Engine.RegisterPrefab("Prefabs/UI/HUD/Achievement", achievement => Scenes.Build(achievement, ": RectTransform, Image"));
            Engine.RegisterPrefab("Prefabs/UI/HUD/AchievementTemplate", achievement => Scenes.Build(achievement, ": Image, SelectableItemHandler"));
            // CameraAnimation sits outside Prefabs/UI/HUD but is registered in the same pass; its
            // root gets only an Animator.
            Engine.RegisterPrefab("Prefabs/CameraAnimation", animation => Scenes.Build(animation, ": Animator"));
        }
    }
}
