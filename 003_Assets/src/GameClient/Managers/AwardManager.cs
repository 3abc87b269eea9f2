/*
 * Keeps the client's level-up tables and the match rewards that the UI has not yet shown.
 * GetLevelUpInfo reads every bundle that grants the level item and fills the requirement, price
 * and award tables, each keyed by the level being reached. CheckLevelUp needs those tables, so it
 * must run after GetLevelUpInfo. It buys the next level's bundle whenever the profile has enough
 * experience, and each success stores that level's award, queues the level under LastMatchId and
 * checks again. AddMatchAward splits a match's award bundles into experience, soft and hard
 * currency totals and item lists keyed by match id, then reports currency gains to analytics.
 */
using System.Collections.Generic;
using System.Linq;
using static Common.Lobby.Protocol.L2C;
using GameClient.Analytics;
using GameClient.Network;
using GameClient.UI.MainMenu;
using UnityEngine;

namespace GameClient.Managers
{
    public class AwardManager : MonoBehaviour
    {
        /// <summary>
        /// Only the first instance to wake sets this. Later instances return early from Awake and
        /// leave their own dictionaries unset, and only that same instance clears this field when
        /// it is destroyed.
        /// </summary>
        public static AwardManager Instance;

        public uint WinsCount;
        public ulong LastMatchId;

        /// <summary>
        /// Holds level-up awards waiting to be shown, keyed by level. OnLevelUpSuccess adds them
        /// with Dictionary.Add, so if a level is still present here, a second add for it throws.
        /// </summary>
        public Dictionary<int, List<ItemPossession>> NotShownLevelUpAward = new Dictionary<int, List<ItemPossession>>();
        /// <summary>
        /// For each match id, holds the levels bought while LastMatchId held that id, in the order
        /// they were bought.
        /// </summary>
        public Dictionary<ulong, Queue<int>> ReceivedLevelsAfterMatch = new Dictionary<ulong, Queue<int>>();
        /// <summary>
        /// The four NotShownMatch dictionaries share their keys. AddMatchAward creates all four
        /// entries for a match id before AddItemToMatchAward adds to them.
        /// </summary>
        public Dictionary<ulong, List<ItemPossession>> NotShownMatchAward { get; private set; }
        public Dictionary<ulong, int> NotShownMatchAwardExperience { get; private set; }
        public Dictionary<ulong, int> NotShownMatchAwardSoftCurrency { get; private set; }
        public Dictionary<ulong, int> NotShownMatchAwardHardCurrency { get; private set; }

        /// <summary>
        /// Holds the experience needed for each level being reached. Only GetLevelUpInfo creates
        /// it, so it stays null until that runs, while Awake already creates the price and award
        /// tables.
        /// </summary>
        public Dictionary<int, int> LevelUpRequirements { get; private set; }
        public Dictionary<int, ulong> LevelUpPrices { get; private set; }
        public Dictionary<int, List<ItemPossession>> LevelUpAwards { get; private set; }

        private void Awake()
        {
            if (Instance != null)
                return;

            Instance = this;

            NotShownMatchAward = new Dictionary<ulong, List<ItemPossession>>();
            NotShownMatchAwardExperience = new Dictionary<ulong, int>();
            NotShownMatchAwardSoftCurrency = new Dictionary<ulong, int>();
            NotShownMatchAwardHardCurrency = new Dictionary<ulong, int>();

            LevelUpPrices = new Dictionary<int, ulong>();
            LevelUpAwards = new Dictionary<int, List<ItemPossession>>();
		}

        private void OnDestroy()
        {
            if (Instance != this)
                return;

            Instance = null;
        }

        public void GetLevelUpInfo()
        {
			if (LevelUpRequirements == null)
            {
                LevelUpRequirements = new Dictionary<int, int>();
                LevelUpPrices = new Dictionary<int, ulong>();
                LevelUpAwards = new Dictionary<int, List<ItemPossession>>();
            }
            else
            {
                LevelUpRequirements.Clear();
                LevelUpPrices.Clear();
                LevelUpAwards.Clear();
            }

            // Level 1 needs no experience, so a new profile's level has an entry even though no
            // bundle grants it.
            LevelUpRequirements[1] = 0;

            var bundles = ItemsManager.Instance.GetBundleContentByItemId(ItemsManager.Instance.LevelId);
            var requirements = new List<Common.BundleRequirement>();

            // Bundles state the level they are bought from, so a bundle that needs level 3 and 500
            // experience fills key 4 with 500.
            int levelRequirement = 0, experienceRequirement = 0;
            foreach (var bundleContent in bundles)
            {
                requirements.Clear();
                requirements = ItemsManager.Instance.GetBundleRequirementsByBundle(bundleContent.bundle);

                foreach (var requirement in requirements)
                {
                    if (requirement.item == ItemsManager.Instance.LevelId)
                        levelRequirement = requirement.amount;
                    else if (requirement.item == ItemsManager.Instance.ExperienceId)
                        experienceRequirement = requirement.amount;
                }

                LevelUpRequirements[levelRequirement + 1] = experienceRequirement;
                // First throws if the price list has no entry for this bundle. That stops the
                // rebuild and leaves the tables partly filled.
                LevelUpPrices[levelRequirement + 1] = LobbyNet.instance.Items.price.First(price => price.bundle == bundleContent.bundle);
                LevelUpAwards[levelRequirement + 1] = new List<ItemPossession>();

                var content = ItemsManager.Instance.GetBundleContentByBundleId(bundleContent.bundle);

                foreach (var cont in content)
                {
                    // The level item is left out of the award list. Items with no known info are
                    // dropped, and the others get possession id 0.
                    if (cont.item == ItemsManager.Instance.LevelId)
                        continue;

                    var itemInfo = ItemsManager.Instance.GetItemInfoById(cont.item);
                    if (itemInfo != null)
                    {
                        LevelUpAwards[levelRequirement + 1].Add(new ItemPossession(itemInfo, cont.amount, 0));
                    }
                }
            }
        }

        /// <summary>
        /// Example: at level 2 with 1200 experience, and requirements of 500 for level 3 and 1000
        /// for level 4, this buys level 3. The success callback then calls it again, which buys
        /// level 4 if the profile still holds at least 1000 experience.
        /// </summary>
        public void CheckLevelUp()
        {
            var level = LobbyNet.instance.CurrentProfile.Level;
            var experience = LobbyNet.instance.CurrentProfile.Experience;
            // The chain stops at the highest level in the table, because level+1 has no key there.
            if (Instance.LevelUpRequirements.ContainsKey(level+1) && experience >= Instance.LevelUpRequirements[level+1])
            {
                LobbyNet.instance.RequestPurchase(Instance.LevelUpPrices[level + 1],
                    buyBundles =>
                    {
                        OnLevelUpSuccess(buyBundles);
                    }, OnLevelUpFail, 1);
            }
        }

        void OnLevelUpSuccess(BuyBundleResult buyBundles)
        {
            // The level is read from the profile after the purchase succeeds. LevelUpAwards must
            // have an entry for it, or the lookup below throws.
            int level = LobbyNet.instance.CurrentProfile.Level;
            SendLevelReceived(level);

            NotShownLevelUpAward.Add(level, LevelUpAwards[level]);
            if (!ReceivedLevelsAfterMatch.ContainsKey(LastMatchId))
                ReceivedLevelsAfterMatch.Add(LastMatchId, new Queue<int>());
            ReceivedLevelsAfterMatch[LastMatchId].Enqueue(level);
            // Several levels earned at once are bought one after another, and each purchase waits
            // for the previous purchase's callback.
            CheckLevelUp();
        }

        void OnLevelUpFail()
        {
            Debug.LogWarning("LevelUp failed!");
        }

        /// <summary>
        /// Calling this again with the same match id replaces that match's earlier totals and items
        /// instead of adding to them.
        /// </summary>
        public void AddMatchAward(ulong matchId, MatchAward.AwardInfo[] receivedAwards)
        {
            NotShownMatchAward[matchId] = new List<ItemPossession>();
            NotShownMatchAwardExperience[matchId] = 0;
            NotShownMatchAwardSoftCurrency[matchId] = 0;
            NotShownMatchAwardHardCurrency[matchId] = 0;

            foreach (var award in receivedAwards)
            {
                var bundle = award.bundle;
                AddItemToMatchAward(matchId, bundle, award.amount);
            }

            SendHardCurrencyReceived(NotShownMatchAwardHardCurrency[matchId]);
            SendSoftCurrencyReceived(NotShownMatchAwardSoftCurrency[matchId]);
        }

        /// <summary>
        /// Each bundle content is multiplied by amount and rounded with Mathf.RoundToInt, which
        /// rounds halves to the even integer: 15 experience times 1.5 is 22.5, counted as 22. The
        /// four entries for matchId must already exist, since += on a missing key throws. Any item
        /// other than experience or the two currencies becomes an ItemPossession that carries the
        /// profile's possession id for that item.
        /// </summary>
        public void AddItemToMatchAward(ulong matchId, ulong bundle, float amount)
        {
            var bundleContents = ItemsManager.Instance.GetBundleContentByBundleId(bundle);
            foreach (var content in bundleContents)
            {
                if (content.item == ItemsManager.Instance.ExperienceId)
                    NotShownMatchAwardExperience[matchId] += Mathf.RoundToInt(content.amount * amount);
                else if (content.item == ItemsManager.Instance.SoftCurrencyId)
                    NotShownMatchAwardSoftCurrency[matchId] += Mathf.RoundToInt(content.amount * amount);
                else if (content.item == ItemsManager.Instance.HardCurrencyId)
                    NotShownMatchAwardHardCurrency[matchId] += Mathf.RoundToInt(content.amount * amount);
                else
                {
                    var itemInfo = ItemsManager.Instance.GetItemInfoById(content.item);
                    if (itemInfo != null)
                    {
                        NotShownMatchAward[matchId].Add(new ItemPossession(itemInfo,
                            Mathf.RoundToInt(content.amount * amount),
                            LobbyNet.instance.CurrentProfile.QueryPossessionId(itemInfo.Id)));
                    }
                }
            }
        }

        void SendHardCurrencyReceived(int receivedHardCurrency)
        {
            // No event is sent for a zero or negative total. The level sent is the profile's level
            // at the time of sending.
            if (receivedHardCurrency > 0)
            {
                var gameEvent = new GameEvent("hardCurrencyReceived");
                gameEvent.AddParam("level", LobbyNet.instance.CurrentProfile.Level);
                gameEvent.AddParam("amount", receivedHardCurrency.ToString());
                gameEvent.AddParam("source", "Match");
                ClientAnalytics.instance.SendEvent(gameEvent);
            }
        }

        void SendSoftCurrencyReceived(int receivedSoftCurrency)
        {
            if (receivedSoftCurrency > 0)
            {
                var gameEvent = new GameEvent("softCurrencyReceived");
                gameEvent.AddParam("level", LobbyNet.instance.CurrentProfile.Level);
                gameEvent.AddParam("amount", receivedSoftCurrency.ToString());
                gameEvent.AddParam("source", "match");
                ClientAnalytics.instance.SendEvent(gameEvent);
            }
        }

        void SendLevelReceived(int receivedLevel)
        {
            var gameEvent = new GameEvent("levelUp");
            gameEvent.AddParam("level", receivedLevel.ToString());
            ClientAnalytics.instance.SendEvent(gameEvent);
        }
    }
}
