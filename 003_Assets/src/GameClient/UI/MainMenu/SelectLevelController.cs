/*
 * Handles the to-battle button in the main menu. A click toggles searching, and when searching
 * turns on, the lobby is asked to find a game. On a confirmed scene it loads the game scene and
 * clears all pending match and level-up awards in AwardManager. On failure it explains the cause
 * through the menu views and turns searching off. The search flag is kept in SelectLevelPanelModel
 * and shown on the button view.
 */
using UnityEngine;
using GameClient.UI.MainMenu;
using GameClient.UI.MainMenu.Models;
using Common.Debug;
using GameClient.Network;
using GameClient.Managers;
using GameClient.Analytics;
using GameClient.Audio;

namespace GameClient.UI.MainMenu
{
    public class SelectLevelController : IReferencingObject
    {
        private SelectLevelPanelModel model;
        private Views.ToBattleButtonView view;

        public void InitReferences()
        {
            model = MainMenuApplication.Instance.Model.SelectLevelPanelModel;
            view = MainMenuApplication.Instance.View.ToBattleButtonView;
        }

        /// <summary>
        /// Shows the lease-over message if the equipped weapon is a lease no longer held. Otherwise
        /// it shows the no-servers message, but only if a search was running. Either way, the flag
        /// and the button are then reset.
        /// </summary>
        public void OnLevelLoadingError()
        {
            if (!MainMenuApplication.Instance.Model.ArsenalPanelModel.LeaseItemsListModel.GetIsItAllowedToGoIntoBattle())
            {
                MainMenuApplication.Instance.View.ArsenalView.WeaponsListView.ShowMessageAboutLeaseOver();
            }
            else if (model.isSearching)
            {
                MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage(
                    "ОШИБКА!", "НЕТ ДОСТУПНЫХ СЕРВЕРОВ");
            }
                
            view.IsSearching = false;
            model.isSearching = false;
        }

        public void OnToBattleButtonClick()
        {
            ClientAnalytics.instance.SendEvent(new GameEvent("toBattleClicked"));

            AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));

            // The assignment inside the condition flips the flag and tests its new value, so a
            // click during a search only sets the flag back to false.
            if (model.isSearching = !model.isSearching)
            {
                view.IsSearching = true;
                LobbyNet.instance.Play(
                    "",
                    confirmedScene => 
                    {
                        SceneManager.LoadScene(confirmedScene, SceneManager.SceneType.Game);
                        // Awards queued before the match are discarded instead of being carried
                        // into it.
                        AwardManager.Instance.NotShownMatchAward.Clear();
                        AwardManager.Instance.NotShownMatchAwardExperience.Clear();
                        AwardManager.Instance.NotShownMatchAwardSoftCurrency.Clear();
                        AwardManager.Instance.NotShownLevelUpAward.Clear();
                    },
                    () => OnLevelLoadingError());
            }
        }
    }
}
