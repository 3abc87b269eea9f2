/*
 * Runs the main menu's level-up flow. Each user info refresh calls CheckLevelUp, which compares
 * experience with the next level's requirement and, if it is met, locks the menu and asks the
 * lobby server to buy that level. On success it sends analytics, unlocks the menu, queues the
 * level's award in AwardManager and refreshes the other controllers. It then checks again for a
 * further level, and only when no further level is due does it start showing the queued awards.
 * TryShowLevelUpAward passes itself as the view's callback, so pending awards appear one after
 * another. InitReferences must run before the other methods, because view and model come from
 * MainMenuApplication.
 */
using System.Collections.Generic;
using System.Linq;
using GameClient.Analytics;
using GameClient.Audio;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu.Models;
using GameClient.UI.MainMenu.Views;
using ES;
using static Common.Lobby.Protocol.L2C;
using Common.Debug;

namespace GameClient.UI.MainMenu.Controllers
{
    public class RewardPanelController : IReferencingObject
    {
        private RewardPanelView view;
        private RewardPanelModel model;
        /// <summary>
        /// Lowest pending award level, recorded by the first TryShowLevelUpAward call that finds
        /// any pending award.
        /// </summary>
        private int minNotShownLevel;
        /// <summary>
        /// Cleared once minNotShownLevel is recorded, so later calls don't overwrite it.
        /// </summary>
        private bool isFirstUserInfoRefresh = true;

        public void InitReferences()
        {
            view = MainMenuApplication.Instance.View.RewardPanelView;
            model = MainMenuApplication.Instance.Model.RewardPanelModel;
        }

        public void TryShowMatchAward(int levelBeforeAward)
        {
        }


        /// <summary>
        /// Returns true when an award is shown. The view calls this method again when the award
        /// closes, so with levels 3 and 5 pending, level 3 shows first and then level 5. The call
        /// after that finds nothing, closes the award window and returns false.
        /// </summary>
        public bool TryShowLevelUpAward()
        {
            if (model.NotShownLevelUpAward.Count > 0)
            {
                // Finds the smallest key by hand: for keys {5, 3, 4}, level ends as 3.
                var levels = model.NotShownLevelUpAward.Keys.ToArray();
                var level = levels[0];
                foreach (var l in levels)
                    if (level > l)
                        level = l;
                if (isFirstUserInfoRefresh)
                {
                    minNotShownLevel = level;
                    isFirstUserInfoRefresh = false;
                }
                
                // Closes any open match award window before the level-up award is shown.
                view.MatchAwardClose();
                view.ShowLevelUpAward(level, model.NotShownLevelUpAward[level].ToArray(), () => TryShowLevelUpAward());
                // The level is removed from both the AwardManager queue and the model's
                // collection, so neither offers it again.
                AwardManager.Instance.NotShownLevelUpAward.Remove(level);
                model.NotShownLevelUpAward.Remove(level);
                return true;
            }
            else
            {
                view.LevelUpAwardClose();
            }
            return false;
        }

        /// <summary>
        /// A level-up needs the next level to be listed in LevelUpRequirements and experience at or
        /// above its threshold. For example, level 4 with 1200 experience and a level-5 requirement
        /// of 1000 buys level 5 at LevelUpPrices[5]. Returns true when a request was sent, which
        /// tells OnLevelUpSuccess to wait for that reply.
        /// </summary>
        private bool CheckLevelUp()
        {
            int userLevel = MainMenuApplication.Instance.Model.UserInfoModel.UserLevel;
            int userExp = MainMenuApplication.Instance.Model.UserInfoModel.Experience;
            if (AwardManager.Instance.LevelUpRequirements.ContainsKey(userLevel + 1) && userExp >= AwardManager.Instance.LevelUpRequirements[userLevel + 1])
            {
                // The lock view blocks the menu until OnLevelUpSuccess or OnLevelUpFail disables
                // it.
                MainMenuApplication.Instance.View.LockView.Enable(LocalizationManager.instance.GetLocalizedValue("WaitMessageOnLevelUp"));
                LobbyNet.instance.RequestPurchase(AwardManager.Instance.LevelUpPrices[userLevel + 1],
                    buyBundles => OnLevelUpSuccess(buyBundles, userLevel + 1), () => OnLevelUpFail());
                return true;
            }
            return false;
        }

        public void OnUserInfoRefresh()
        {
            CheckLevelUp();
        }

        /// <summary>
        /// The other controllers refresh before the re-check, so CheckLevelUp reads the updated
        /// level and experience through UserInfoController. If enough experience remains for
        /// another level, that level is requested and the award display waits for the chain to end.
        /// </summary>
        private void OnLevelUpSuccess(BuyBundleResult buyBundles, int receivedLevel)
        {
            SendAnalyticEvents(buyBundles, receivedLevel);
            MainMenuApplication.Instance.View.LockView.Disable();
            // Dictionary.Add throws if this level is already queued.
            AwardManager.Instance.NotShownLevelUpAward.Add(receivedLevel, AwardManager.Instance.LevelUpAwards[receivedLevel]);
            MainMenuApplication.Instance.Controller.UserInfoController.OnUserInfoRefresh();
            MainMenuApplication.Instance.Controller.ArsenalController.ClothesWindowController.RefreshUserInfo();
            MainMenuApplication.Instance.Controller.ExtractableItemsPanelController.OnUserInfoRefresh();
            if (!CheckLevelUp())
                TryShowLevelUpAward();
        }

        /// <summary>
        /// Unlocks the menu, shows a sync error message and logs a warning; no award is queued and
        /// nothing is retried here.
        /// </summary>
        private void OnLevelUpFail()
        {
            MainMenuApplication.Instance.View.LockView.Disable();
            MainMenuApplication.Instance.View.MessagesPanelView.ShowMessage("ОШИБКА!", "ОШИБКА СИНХРОНИЗАЦИИ С СЕРВЕРОМ");
            UnityEngine.Debug.LogWarning("LevelUp failed!");
        }

        /// <summary>
        /// Reads the hard and soft currency amounts from the bundle; if an item appears more than
        /// once, the last entry wins. Sends a levelUp event, plus one currency event for each
        /// currency with an amount above zero.
        /// </summary>
        private void SendAnalyticEvents(BuyBundleResult buyBundles, int receivedLevel)
        {
            int hcAmount = 0;
            int scAmount = 0;
            foreach (var itemAmount in buyBundles.ItemAmount)
            {
                if (itemAmount.item == ItemsManager.Instance.HardCurrencyId)
                {
                    hcAmount = itemAmount.amount;
                }
                else if (itemAmount.item == ItemsManager.Instance.SoftCurrencyId)
                {
                    scAmount = itemAmount.amount;
                }
            }

            GameEvent gEvent = new GameEvent("levelUp");
            gEvent.AddParam("level", receivedLevel.ToString());
            ClientAnalytics.instance.SendEvent(gEvent);
            if (hcAmount > 0)
            {
                gEvent = new GameEvent("hardCurrencyReceived");
                gEvent.AddParam("level", receivedLevel.ToString());
                gEvent.AddParam("amount", hcAmount.ToString());
                gEvent.AddParam("source", "levelUp");
                ClientAnalytics.instance.SendEvent(gEvent);
            }
            if (scAmount > 0)
            {
                gEvent = new GameEvent("softCurrencyReceived");
                gEvent.AddParam("level", receivedLevel.ToString());
                gEvent.AddParam("amount", scAmount.ToString());
                gEvent.AddParam("source", "levelUp");
                ClientAnalytics.instance.SendEvent(gEvent);
            }
        }
    }
}
