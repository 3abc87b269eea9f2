/*
 * Holds the state for the match result screen: per-team player rows, match totals, the window
 * being shown and a set of show/hide delays. FillPlayersInfo reads the static matchResultInfo
 * arrays for teams 1 and 2 and builds sorted per-team lists in PlayersInfo. The reward counts are
 * read from AwardManager for its last match id. Most match totals and the raw result data are
 * static, so every instance sees the same values while PlayersInfo, CurrentWindow and the delays
 * belong to one instance.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.Managers;
using GameClient.Network;

namespace GameClient.UI.MatchResult
{
    public class MatchResultModel
    {
        /// <summary>
        /// Keyed by team id 1 and 2 once FillPlayersInfo has run; null before that.
        /// </summary>
        public Dictionary<ulong, List<PlayerInfo>> PlayersInfo = null;
        public static bool Win = false;
        public static ulong PlayerTeamId = 0;
        public static int TotalScoreTeam1 = 0;
        public static int TotalScoreTeam2 = 0;
        public static int RatingBeforeMatch = 0;
        /// <summary>
        /// Starts at the first window of the result sequence.
        /// </summary>
        public MatchResultState CurrentWindow = MatchResultState.TeamResults;
        public bool isChestReceived = false;

        //Show-Hide delays
        public float ShowWinLoseWindowDelay = 1f; 
        public float ShowTeamResultsWindowDelay = 1f;
        public float HideWinLoseWindowDelay = 1f;
        public float ShowMeritsWindowDelay = 0.2f;
        public float HideTeamResultWindowDelay = 2f;
        public float MoveDownMeritsWindowDelay = 0.1f;
        public float AwardWindowShowDelay = 0.5f;
        public float MeritsWindowHideDelay = 1f;
        public float AwardWindowMoveDownDelay = 0.1f;
        public float ChestWindowShowDelay = 0.5f;
        public float HideAwardWindowDelay = 0.5f;
        public float ChestWindowMoveDownDelay = 0.1f;
        public float IntearctiveObjectsPanelShowDelay = 0.5f;
        public int XpReceivedCount
        {
            get
            {
                // A missing match id is logged and reported as 0 instead of throwing;
                // GoldReceivedCount below follows the same rule.
                if (AwardManager.Instance.NotShownMatchAwardExperience.ContainsKey(AwardManager.Instance.LastMatchId))
                {
                    return AwardManager.Instance.NotShownMatchAwardExperience[AwardManager.Instance.LastMatchId]; 
                }
                ClientMonitor.logger.Error(LogTag.UI, "NotShownMatchAwardExperience doesn't contain key " + AwardManager.Instance.LastMatchId);
                return 0;
            }
        }
        public int GoldReceivedCount
        {
            get
            {
                if (AwardManager.Instance.NotShownMatchAwardSoftCurrency.ContainsKey(AwardManager.Instance.LastMatchId))
                {
                    return AwardManager.Instance.NotShownMatchAwardSoftCurrency[AwardManager.Instance.LastMatchId];
                }
                ClientMonitor.logger.Error(LogTag.UI, "NotShownMatchAwardSoftCurrency doesn't contain key " + AwardManager.Instance.LastMatchId);
                return 0;
            }
        }

        public readonly ushort PlayersCount = 6;
        public readonly ushort TeamsCount = 2;

        /// <summary>
        /// Raw per-team results, indexed by player slot; entries may be null or arrays may be
        /// shorter than PlayersCount.
        /// </summary>
        public static Dictionary<ulong, PlayerInfo[]> matchResultInfo = new Dictionary<ulong, PlayerInfo[]>();

        public static PlayerStatistics playerStatistics = new PlayerStatistics();

        /// <summary>
        /// Reuses the dictionary and team lists if they already exist, creating them only when
        /// absent.
        /// </summary>
        public void FillPlayersInfo()
        {
            if (PlayersInfo == null)
            {
                PlayersInfo = new Dictionary<ulong, List<PlayerInfo>>(TeamsCount);
            }

            for (ulong team = 1; team <= TeamsCount; team++)
            {
                if (!PlayersInfo.ContainsKey(team))
                {
                    PlayersInfo.Add(team, new List<PlayerInfo>(PlayersCount));
                }

                // Probes every slot 0..5 and keeps only the ones present, so a team with three
                // results gets a list of three.
                for (int playerIndex = 0; playerIndex < PlayersCount; playerIndex++)
                {
                    PlayerInfo info = TryGetPlayerInfo(team, playerIndex);
                    if (info != null)
                    {
                        PlayersInfo[team].Add(info);
                    }
                }
                // Sorted after filling so the list order is best player first, as defined by
                // ComparePlayerInfoByScore.
                PlayersInfo[team].Sort(ComparePlayerInfoByScore);
            }
        }

        private PlayerInfo TryGetPlayerInfo(ulong team, int index)
        {
            PlayerInfo[] results;
            // Returns null both for an unknown team and for an index past the end of that team's
            // array.
            if (!matchResultInfo.TryGetValue(team, out results) || results.Length <= index)
            {
                return null;
            }
            return results[index];
        }

        public class PlayerInfo
        {
            public string name;
            public int kills;
            public int deaths;
            public int assists;
            public int score;
            public bool selected;
            public string skin;
            public string weapon;
            public Item[] items;

            /// <summary>
            /// One equipped item, tagged with the slot it occupies.
            /// </summary>
            public class Item
            {
                public EquipmentSlot slot;
                public string name;
            }
        }

        public class PlayerStatistics
        {
            public float maxRunDistance;
            public float totalRunDistance;
            public float playTime;
            public float totalAimTime;
            public float totalCrouchTime;
            public int totalShotCount;
            public int maxShotCount;
            public int totalJumpCount;
            public int totalBackStabCount;
            public int totalCrouchKillCount;
            public int totalAimKillCount;
            public int maxKillCount;
            public int deathCount;
            public int totalAssistCount;
            public int maxAssistCount;
            public float totalFlyDistance;
            public int totalZomieKillCount;

            public int totalQteKillCount;
            public int qteDeathCount;
            public int totalRescueCount;
            public int maxRescueCount;

            public float totalDamage;
            public float maxDamage;
            public int totalHitCount;

            public Achievement achievements;

            /// <summary>
            /// Each member is a separate bit, so the achievements field can hold any combination of
            /// the 17 values, for example Reaper | Runner = 3.
            /// </summary>
            [Flags]
            public enum Achievement
            {
                Reaper =        1 << 0,
                Runner =        1 << 1,
                LowerThanGrass =1 << 2,
                Rambo =         1 << 3,
                Fighter =       1 << 4,
                Juggernaut =    1 << 5,
                Dancer =        1 << 6,
                TrueStory =     1 << 7,
                MotherTeresa =  1 << 8,
                KillingMachine = 1 << 9,
                Punisher =       1 << 10,
                TrueSurviver =   1 << 11,
                Loafer =         1 << 12,
                MyFirstGame =    1 << 13, 
                Freshmeat =      1 << 14,
                Cowboy =         1 << 15,
                Miser =          1 << 16
            }
        }

        /// <summary>
        /// Orders nulls last, then higher score first, then more kills first, then by name in
        /// reverse comparison order.
        /// </summary>
        private static int ComparePlayerInfoByScore(PlayerInfo playerInfo1, PlayerInfo playerInfo2)
        {
            if (playerInfo1 == null)
            {
                if (playerInfo2 == null)
                {
                    return 0;
                }
                return 1;
            }
            if (playerInfo2 == null)
            {
                return -1;
            }

            // For example, scores 10 and 10 with kills 3 and 5 fall through to the kills check,
            // and the player with 5 kills sorts first.
            if (playerInfo1.score > playerInfo2.score)
            {
                return -1; 
            }
            if (playerInfo1.score < playerInfo2.score)
            {
                return 1; 
            }
            if (playerInfo1.kills > playerInfo2.kills)
            {
                return -1; 
            }
            if (playerInfo1.kills < playerInfo2.kills)
            {
                return 1;
            }
            // Arguments are swapped on purpose of the ordering: with equal score and kills, a name
            // comparing greater sorts earlier.
            return playerInfo2.name.CompareTo(playerInfo1.name);
        }

        /// <summary>
        /// True as soon as any owned slot id has no extractor in it; false when there are no slots
        /// or all are filled.
        /// </summary>
        public bool CheckForFreeExtractor()
        {
            bool hasFreeExtractor = false;

            foreach (int extractorSlotId in LobbyNet.instance.CurrentProfile.ExtractorPossessionsSlots)
            {
                if (LobbyNet.instance.CurrentProfile.QueryExtractor(extractorSlotId) == null)
                {
                    hasFreeExtractor = true;
                    break;
                }
            }

            return hasFreeExtractor;
        }

        public enum MatchResultState
        {
            TeamResults,
            Merits,
            Award,
            Chest
        }
    }
}
