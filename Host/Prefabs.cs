// Stand-in for the client's UI prefabs outside the HUD (not in the repository): loading screens, match result, messages.
// Each holds the objects and components that its scripts look up, and nothing more.
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Fills each UI prefab through Scenes.Build, whose lines read "path: Type, Type": a path alone
    /// makes an empty object, a leading colon puts the components on the prefab root, and a
    /// repeated path reuses the object that Find already sees.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Called from Scenes.Register after Hud.Register. Each builder gets the prefab's root
        /// object, and Build returns that root, so calls can nest: in the loading screens the inner
        /// call makes the progress bar and the outer call adds the screen's script to the root.
        /// </summary>
        public static void Register()
        {
            // Экраны загрузки: полоска прогресса (ProgressBar берёт Progress и Text), у ToBattle ещё заголовок с картой.
            Engine.RegisterPrefab("Prefabs/UI/LoadingScreens/Start", screen => Scenes.Build(Scenes.Build(screen, ProgressBar), ": ToMainMenu"));
            // Same as Start, plus a Title child with a Text. The ToBattle script goes on the root
            // only after the bar and the Title exist.
            Engine.RegisterPrefab("Prefabs/UI/LoadingScreens/ToBattle", screen => Scenes.Build(Scenes.Build(screen, ProgressBar), "Title: Text", ": ToBattle"));

            // Сообщения: кнопка переподключения (GuiManager вешает на неё вход заново), запрос обновления (GameConfig).
            Engine.RegisterPrefab("Prefabs/UI/ReconnectMessage", message => Scenes.Build(message, ": Button"));
            Engine.RegisterPrefab("Prefabs/UpdateRequestCanvas", canvas => Scenes.Build(canvas, "Image/Button: Button", "Image/Text: Text"));

            // Награды за уровень (LevelUpWindowView, RewardPanelView) и расходники арсенала (ConsumablesListView).
            Engine.RegisterPrefab("Prefabs/UI/MainMenu/RewardItem", item => Scenes.Build(item, "RarityImg: Image",
                "ImageFill/Image: RawImage, AspectRatioFitter, DownloadableIcon", "CounterText: Text", "NameText: Text"));
            // As in RewardItem, the RawImage and AspectRatioFitter go on the image object before
            // DownloadableIcon does.
            Engine.RegisterPrefab("Prefabs/UI/MainMenu/ConsumableTab", tab => Scenes.Build(tab, "toggle: Toggle",
                "WeaponImgFill/WeaponImg: RawImage, AspectRatioFitter, DownloadableIcon", "EquippedImg: Image", "AmountText: Text"));

            // Результаты матча: окна, которые находит MatchResultView, с тем, что ищут их виды.
            Engine.RegisterPrefab("Prefabs/UI/MatchResultCanvas", canvas =>
            {
                // In each window the Animation comes first, then the children, then the window's
                // view component, so every object under a view exists before the view is added.
                // The root gets the three match-result scripts, and PlayerNickNamesContainer is an
                // empty object.
                Scenes.Build(canvas, ": MatchResultApplication, MatchResultView, Players3DView", "PlayerNickNamesContainer", "Malevich: Button",
                    "WinLoseWindow: Animation", "WinLoseWindow/Win: Image", "WinLoseWindow/Lose: Image", "WinLoseWindow/Label: Text",
                    "WinLoseWindow/Team1Score: Text", "WinLoseWindow/Team2Score: Text", "WinLoseWindow: WinLoseWindowView",
                    "TeamResultsWindow: Animation", "TeamResultsWindow/Team1/TeamResults", "TeamResultsWindow/Team1/TeamStatusTextBlock/TeamNameLabel: Text",
                    "TeamResultsWindow/Team2/TeamResults", "TeamResultsWindow/Team2/TeamStatusTextBlock/TeamNameLabel: Text",
                    "TeamResultsWindow: TeamResultsWindowView",
                    "MeritsWindow: Animation", "MeritsWindow/ScrollView/Merits/Achievements");
                // Twenty-four statistic rows, each a value child with a Text. For example,
                // TotalDamage gives MeritsWindow/ScrollView/Merits/Statistics/TotalDamage/value.
                // Statistics is created on the first pass and found on the rest, and every row
                // exists before the next call adds MeritsWindowView.
                foreach (var value in new[] { "MaxRunDistance", "TotalRunDistance", "PlayTime", "TotalAimTime", "TotalCrouchTime",
                    "TotalShotCount", "MaxShotCount", "TotalJumpCount", "TotalBackStabCount", "TotalCrouchKillCount", "TotalAimKillCount",
                    "MaxKillCount", "DeathCount", "TotalAssistCount", "MaxAssistCount", "TotalFlyDistance", "TotalZombieKillCount",
                    "TotalQteKillCount", "QteDeathCount", "TotalRescueCount", "MaxRescueCount", "TotalDamage", "MaxDamage", "TotalHitCount" })
                    Scenes.Build(canvas, "MeritsWindow/ScrollView/Merits/Statistics/" + value + "/value: Text");
                // Each type name must match exactly one Component type across UnityEngine and
                // Assembly-CSharp, or ComponentType throws ArgumentException. The
                // AwardWindow/AwardInfo object that the following SetActive(false) finds exists
                // only as an intermediate of these paths.
                Scenes.Build(canvas, "MeritsWindow: MeritsWindowView",
                    "TooltipsPanel/StatsTooltip: RectTransform, CanvasGroup", "TooltipsPanel/TextTooltipBack: RectTransform, CanvasGroup",
                    "TooltipsPanel/TextTooltipBack/Text: Text", "TooltipsPanel: TooltipsPanelView",
                    "AwardWindow: Animation", "AwardWindow/Preloader", "AwardWindow/AwardInfo/XPReceivedObj/value: Text",
                    "AwardWindow/AwardInfo/GoldReceivedObj/value: Text", "AwardWindow/AwardInfo/RancDiffObj/value: Text",
                    "AwardWindow/AwardInfo/LeagueObj/value: Text", "AwardWindow/AwardInfo/RatingScrollbar: Scrollbar",
                    "AwardWindow/AwardInfo/RatingScrollbar/UserRatingText: Text", "AwardWindow/AwardInfo/RatingScrollbar/LeagueDecreaseValText: Text",
                    "AwardWindow/AwardInfo/RatingScrollbar/LeagueIncreaseValText: Text", "AwardWindow: AwardWindowView",
                    "ChestWindow: Animation, CanvasGroup", "ChestWindow/RewardItem/ImageFill/Image: RawImage, AspectRatioFitter, DownloadableIcon",
                    "ChestWindow/TextBlock/NameText: Text", "ChestWindow/GetRewardButton: Button", "ChestWindow/GetRewardButton/Text: Text",
                    "ChestWindow: ChestWindowView",
                    "InteractiveObjectsPanel: Animation", "InteractiveObjectsPanel/RightButton: Button", "InteractiveObjectsPanel/LeftButton: Button",
                    "InteractiveObjectsPanel/ToMainMenuButton: Button", "InteractiveObjectsPanel/ToBattleButton: Button",
                    "InteractiveObjectsPanel: InteractiveObjectsView",
                    "LevelUpPanel: Animation, Button", "LevelUpPanel/LevelUpReward/ReceivedLevelTextBack/Text: Text",
                    "LevelUpPanel/LevelUpReward/ItemsScrollView/ItemsGrid", "LevelUpPanel/LevelUpReward/GetRewardButton: Button",
                    "LevelUpPanel: LevelUpWindowView");
                // сведения о награде скрыты, пока она не пришла (AwardWindowView показывает их вместо Preloader)
                canvas.transform.Find("AwardWindow/AwardInfo").gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Shared by both loading screens. The RectTransforms and the Text are added before the
        /// ProgressBar script, which goes on the bar object last.
        /// </summary>
        private static readonly string[] ProgressBar = { "ProgressBar: RectTransform", "ProgressBar/Progress: RectTransform", "ProgressBar/Text: Text", "ProgressBar: ProgressBar" };
    }
}
