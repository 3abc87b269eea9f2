/*
 * Drives the match result screen as a chain of timed steps. Each step shows, hides or moves one
 * window and schedules the next step through DelayedInvoke, using a delay taken from the model.
 * CurrentWindow moves through TeamResults, Merits, Award and, when a chest is found, Chest. While
 * a window animates, the view's malevich callback lets one click stop the pending steps, show the
 * windows at once, and rebind itself to the next hide step. After the interactive panel appears,
 * the left and right handlers move between the same windows as a state machine.
 */
using Common;
using Common.Debug;
using GameClient.Audio;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu;
using static GameClient.GameConfig;
using UnityEngine;
using SceneManager = GameClient.Managers.SceneManager;

namespace GameClient.UI.MatchResult {
    public class MatchResultController {

        public MatchResultView view;
        public MatchResultModel model;

        /// <summary>
        /// Must run before Start, because Start and every later step use these two fields.
        /// </summary>
        public void InitReferences() {
            view = MatchResultApplication.Instance.View;
            model = MatchResultApplication.Instance.Model;
        }

        public void Start() {
            model.FillPlayersInfo();
            
            view.Players3dView.ShowPlayers();

            

            // First link of the chain; each later step schedules its own successor.
            MatchResultApplication.Instance.DelayedInvoke(model.ShowWinLoseWindowDelay, ShowWinLoseWindow);
        }

        private void ShowWinLoseWindow() {
            view.WinLoseWindowView.Show(isWin: MatchResultModel.Win);
            
            view.SetMalevichButtonCallback(() => {
                // StopAllCoroutines cancels the pending DelayedInvoke step, so the sequence only
                // continues when the rebound callback is clicked.
                MatchResultApplication.Instance.StopAllCoroutines();
                view.WinLoseWindowView.ShowInstantly(isWin: MatchResultModel.Win);
                view.TeamResultsWindowView.ShowInstantly();
                view.SetMalevichButtonCallback(HideWinLoseWindow);
            });

            MatchResultApplication.Instance.DelayedInvoke(model.ShowTeamResultsWindowDelay, ShowTeamResultsWindow);

        }

        private void ShowTeamResultsWindow() {

            view.TeamResultsWindowView.Show();

            MatchResultApplication.Instance.DelayedInvoke(model.HideWinLoseWindowDelay, HideWinLoseWindow);

            // From here on, the arrow handlers treat the team results window as the current one.
            model.CurrentWindow = MatchResultModel.MatchResultState.TeamResults;
        }

        private void HideWinLoseWindow() {
            view.WinLoseWindowView.Hide();
            view.ClearMalevichButtonCallbacks();

            MatchResultApplication.Instance.DelayedInvoke(model.ShowMeritsWindowDelay, ShowMeritsWindow);
        }

        private void ShowMeritsWindow() {
            view.MeritsWindowView.Show();

            view.SetMalevichButtonCallback(() => {
                MatchResultApplication.Instance.StopAllCoroutines();
                view.MeritsWindowView.ShowInstantly();
                view.SetMalevichButtonCallback(HideTeamResultWindow);
            });

            MatchResultApplication.Instance.DelayedInvoke(model.HideTeamResultWindowDelay, HideTeamResultWindow);
        }


        private void HideTeamResultWindow() {
            view.ClearMalevichButtonCallbacks();
            view.TeamResultsWindowView.Hide();

            MatchResultApplication.Instance.DelayedInvoke(model.MoveDownMeritsWindowDelay, MoveDownMeritsWindow);
        }

        private void MoveDownMeritsWindow() {
            view.MeritsWindowView.MoveFromTopToMid();

            MatchResultApplication.Instance.DelayedInvoke(model.AwardWindowShowDelay, ShowAwardWindow);
            model.CurrentWindow = MatchResultModel.MatchResultState.Merits;
        }

        private void ShowAwardWindow() {
            view.AwardWindowView.FillAwardInfo(model.XpReceivedCount, model.GoldReceivedCount);
            view.AwardWindowView.Show();

            view.SetMalevichButtonCallback(() => {
                MatchResultApplication.Instance.StopAllCoroutines();
                view.AwardWindowView.ShowInstantly();
                // A second click then runs HideMeritsWindow at once, instead of waiting out
                // MeritsWindowHideDelay.
                view.SetMalevichButtonCallback(HideMeritsWindow);
            });

            MatchResultApplication.Instance.DelayedInvoke(model.MeritsWindowHideDelay, HideMeritsWindow);
        }


        private void HideMeritsWindow() {
            view.ClearMalevichButtonCallbacks();
            view.MeritsWindowView.MoveFromMidToLeft();

            MatchResultApplication.Instance.DelayedInvoke(model.AwardWindowMoveDownDelay, MoveDownAwardWindow);
        }

        private void MoveDownAwardWindow() {
            view.AwardWindowView.MoveDown();

            MatchResultApplication.Instance.DelayedInvoke(model.ChestWindowShowDelay, TryShowChestWindow);
            model.CurrentWindow = MatchResultModel.MatchResultState.Award;
        }

        private void TryShowChestWindow() {
            // If the award for the last match is already known, the first item whose extract has a
            // nonzero bundle opens the chest window and the method returns. The interactive panel
            // is then scheduled later, by MoveDownChestWindow.
            if (AwardManager.Instance.NotShownMatchAward.ContainsKey(AwardManager.Instance.LastMatchId)) {
                foreach (var item in AwardManager.Instance.NotShownMatchAward[AwardManager.Instance.LastMatchId]) {

                    Extract extract = ItemsManager.Instance.TryGetExtractByItemId(item.Id);

                    if (extract.bundle != 0) {

                        
                        
                        var slots = LobbyNet.instance.CurrentProfile.ExtractorPossessionsSlots;
                        var extractsCount = LobbyNet.instance.CurrentProfile.QueryExtractorsInfo;

                        // CheckForFreeExtractor decides whether the card shows an opening timer or
                        // a disabled button.
                        view.ChestWindowView.Show(item, extract.duration, model.CheckForFreeExtractor());
                        model.isChestReceived = true;
                        
                        MatchResultApplication.Instance.DelayedInvoke(model.HideAwardWindowDelay, HideAwardWindow);

                        return;
                    }
                }
            }else {
                // Otherwise the chest is handled when the award arrives. The handler refills the
                // card and clicks right until CurrentWindow is Chest. For example, from Award that
                // takes one click, and from TeamResults three: Merits, Award, then Chest.
                MatchResultApplication.Instance.OnMatchAwardReceived += () => {
                    foreach (var item in AwardManager.Instance.NotShownMatchAward[AwardManager.Instance.LastMatchId]) {
                        Extract extract = ItemsManager.Instance.TryGetExtractByItemId(item.Id);

                        if (extract.bundle != 0) {
                        
                            var slots = LobbyNet.instance.CurrentProfile.ExtractorPossessionsSlots;
                            var extractsCount = LobbyNet.instance.CurrentProfile.QueryExtractorsInfo;

                            view.ChestWindowView.FillChestWindow(item, extract.duration, model.CheckForFreeExtractor());
                            
                            model.isChestReceived = true;

                            do {
                                OnRightButtonClick();
                            } while (model.CurrentWindow != MatchResultModel.MatchResultState.Chest);
                        }
                    }
                };
            }
            // Reached when the award is still pending or no item has an extract bundle, so the
            // panel appears without a chest step.
            MatchResultApplication.Instance.DelayedInvoke(model.IntearctiveObjectsPanelShowDelay, ShowInteractiveObjectsPanel);
        }
        
        private void HideAwardWindow() {
            view.AwardWindowView.MoveFromMidToLeft();
            MatchResultApplication.Instance.DelayedInvoke(model.ChestWindowMoveDownDelay, MoveDownChestWindow);
        }
        
        private void MoveDownChestWindow() {
            view.ChestWindowView.MoveDown();

            MatchResultApplication.Instance.DelayedInvoke(model.IntearctiveObjectsPanelShowDelay, ShowInteractiveObjectsPanel);
            model.CurrentWindow = MatchResultModel.MatchResultState.Chest;
        }

        private void ShowInteractiveObjectsPanel() {
            CheckLevelUp();
            view.InteractiveObjectsView.Show();
            
        }

        private void CheckLevelUp() {
            // Both checks are needed: the match may have no entry, or its queue of reached levels
            // may already be empty.
            if (AwardManager.Instance.ReceivedLevelsAfterMatch.ContainsKey(AwardManager.Instance.LastMatchId) &&
                AwardManager.Instance.ReceivedLevelsAfterMatch[AwardManager.Instance.LastMatchId].Count > 0) {
                // Dequeue removes the level, so each call shows at most one level, the oldest one
                // queued.
                view.LevelUpWindowView.ShowLevelUp(AwardManager.Instance.ReceivedLevelsAfterMatch[AwardManager.Instance.LastMatchId].Dequeue());
            }
        }

        #region InteractiveObjects

        public void OnToMainMenuButtonClick() {
            SceneManager.LoadScene(ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }

        public void OnToBattleButtonClick() {
            SceneManager.PlayNextMatch();
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
        }
        
        public void OnLeftButtonClick() {
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            // Each case moves the current window right and brings the previous window into the
            // middle. Reaching TeamResults disables left, since it is the first window.
            switch (model.CurrentWindow) {
                case MatchResultModel.MatchResultState.Merits:
                    view.MeritsWindowView.MoveFromMidToRight();
                    view.TeamResultsWindowView.MoveFromLeftToMid();

                    model.CurrentWindow = MatchResultModel.MatchResultState.TeamResults;

                    view.InteractiveObjectsView.LeftButtonEnabled = false;
                    
                    break;

                case MatchResultModel.MatchResultState.Award:
                    view.AwardWindowView.MoveFromMidToRight();
                    view.MeritsWindowView.MoveFromLeftToMid();

                    model.CurrentWindow = MatchResultModel.MatchResultState.Merits;
                    
                    // Stepping back from Award or Chest always leaves a window to the right, so
                    // the right arrow is re-enabled.
                    view.InteractiveObjectsView.RightButtonEnabled = true;
                    break;

                case MatchResultModel.MatchResultState.Chest:
                    view.ChestWindowView.MoveFromMidToRight();
                    view.AwardWindowView.MoveFromLeftToMid();

                    model.CurrentWindow = MatchResultModel.MatchResultState.Award;
                    
                    view.InteractiveObjectsView.RightButtonEnabled = true;
                    break;

                default:
                    // Any other state, such as TeamResults, has nothing to its left, so the error
                    // is logged and the arrow disabled.
                    ClientMonitor.logger.Error(LogTag.UX, "Left button must be inactive on window: " + model.CurrentWindow, 0);
                    view.InteractiveObjectsView.LeftButtonEnabled = false;
                    break;

            }
            
            
            
        }

        public void OnRightButtonClick() {
            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            switch (model.CurrentWindow) {

                case MatchResultModel.MatchResultState.TeamResults:
                    
                    view.TeamResultsWindowView.MoveFromMidToLeft();
                    view.MeritsWindowView.MoveFromRightToMid();

                    model.CurrentWindow = MatchResultModel.MatchResultState.Merits;

                    view.InteractiveObjectsView.LeftButtonEnabled = true;
                    break;


                case MatchResultModel.MatchResultState.Merits:
                    view.MeritsWindowView.MoveFromMidToLeft();
                    view.AwardWindowView.MoveFromRightToMid();

                    model.CurrentWindow = MatchResultModel.MatchResultState.Award;

                    // Award is the last window unless a chest was received; in that case right
                    // stays enabled so Chest can be reached.
                    if (!model.isChestReceived)
                        view.InteractiveObjectsView.RightButtonEnabled = false;
                    break;
                case MatchResultModel.MatchResultState.Award:
                    view.AwardWindowView.MoveFromMidToLeft();
                    view.ChestWindowView.MoveFromRightToMid();

                    model.CurrentWindow = MatchResultModel.MatchResultState.Chest;
                    
                    // Chest is always the last window.
                    view.InteractiveObjectsView.RightButtonEnabled = false;
                    break;
                default:
                    ClientMonitor.logger.Error(LogTag.UX, "Right button must be inactive on window: " + model.CurrentWindow, 0);
                    view.InteractiveObjectsView.RightButtonEnabled = false;
                    break;
            }
        }

        #endregion

        #region ChestWindow

        public void OnExtractChestButtonClick(ulong possessionId) {
            // Stepping left from Chest returns to Award. Clearing isChestReceived and disabling
            // right then stop the arrows from reaching the chest window again.
            OnLeftButtonClick();
            
            model.isChestReceived = false;

            view.InteractiveObjectsView.RightButtonEnabled = false;
        }

        #endregion
    }
}
