/*
 * Drives the match-result award window. Awake caches the Animation component and child widgets
 * found by wildcard paths, and Show and the Move methods only play named clips. FillAwardInfo
 * writes the XP and gold numbers, then fills rating, league and league progress from the current
 * profile. Meanwhile a coroutine keeps the preloader visible until AwardManager holds an award for
 * its last match id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.Managers;
using GameClient.Network;
using GameClient.UI.MainMenu;
using GameClient.UI.MatchResult;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class AwardWindowView : MonoBehaviour, IReferencingObject
    {
        private MatchResultModel model;
        private Animation anim;

        private Text xpReceivedCountText;
        private Text goldReceivedCountText;

        private Text ratingDiffText;
        private Text leagueText;
        private Text ratingText;

        private Text leagueDecreaseText;
        private Text leagueIncreaseText;
        private GameObject awardInfoObj;
        private GameObject preloaderObj;
        private Scrollbar ratingScrollbar;

        /// <summary>
        /// Keys are league numbers. leagueTextColors must hold the same keys, because a name hit
        /// indexes the colour dictionary directly and a missing colour would throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<ushort, string> leagueNames = new Dictionary<ushort, string>
        {
            { 1, "БРОНЗОВАЯ ЛИГА" },
            { 2, "СЕРЕБРЯНАЯ ЛИГА" },
            { 3, "ЗОЛОТАЯ ЛИГА" }
        };

        private Dictionary<ushort, Color32> leagueTextColors = new Dictionary<ushort, Color32>
        {
            { 1, new Color32(185, 137, 66, 255) },
            { 2, new Color32(211, 219, 233, 255) },
            { 3, new Color32(246, 204, 45, 255) }
        };
        
        /// <summary>
        /// Must run for model to be set; Awake does not assign it.
        /// </summary>
        public void InitReferences()
        {
            model = MatchResultApplication.Instance.Model;
        }

        public void Awake()
        {
            anim = GetComponent<Animation>();
            xpReceivedCountText = transform.FindChildComponent<Text>("AwardInfo*/XPReceivedObj*/value*");
            goldReceivedCountText = transform.FindChildComponent<Text>("AwardInfo*/GoldReceivedObj*/value*");
            awardInfoObj = transform.FindChild("AwardInfo*").gameObject;
            preloaderObj = transform.FindChild("Preloader*").gameObject;
            ratingDiffText = transform.FindChildComponent<Text>("AwardInfo*/RancDiffObj*/value*");
            leagueText = transform.FindChildComponent<Text>("AwardInfo*/LeagueObj*/value*");
            ratingText = transform.FindChildComponent<Text>("AwardInfo*/RatingScrollbar*/UserRatingText*");
            leagueDecreaseText = transform.FindChildComponent<Text>("AwardInfo*/RatingScrollbar*/LeagueDecreaseValText*");
            leagueIncreaseText = transform.FindChildComponent<Text>("AwardInfo*/RatingScrollbar*/LeagueIncreaseValText*");
            ratingScrollbar = transform.FindChildComponent<Scrollbar>("AwardInfo*/RatingScrollbar*");
        }
        
        public void Show()
        {
            anim.Play("AwardWindowShow");
        }

        public void ShowInstantly()
        {
            Show();
            // Jumping the clip time to its length puts the window in the final pose of the show
            // animation at once.
            anim["AwardWindowShow"].time = anim["AwardWindowShow"].length;
        }

        public void MoveDown()
        {
            anim.Play("AwardWindowMoveTop-Bot");
        }

        public void MoveFromMidToLeft()
        {
            anim.Play("AwardWindowMoveMid-Left");
        }

        public void MoveFromMidToRight()
        {
            anim.Play("AwardWindowMoveMid-Right");
        }

        public void MoveFromRightToMid()
        {
            anim.Play("AwardWindowMoveRight-Mid");
        }

        public void MoveFromLeftToMid()
        {
            anim.Play("AwardWindowMoveLeft-Mid");
        }

        public void FillAwardInfo(int xpReceived,int goldReceived)
        {
            // Started first. StartCoroutine runs the check once immediately, so an award that is
            // already present hides the preloader right away.
            StartCoroutine(WaitForMatchAwardReceive());
            xpReceivedCountText.text = xpReceived.ToString();
            goldReceivedCountText.text = goldReceived.ToString();
            FillRatingInfo();
        }

        private void FillRatingInfo()
        {
            Common.Rating rating = LobbyNet.instance.CurrentProfile.Rating;
            // Rating change over the match: 1000 before and 1050 after shows +50, a drop to 980
            // shows -20, and no change shows +0.
            int ratingDiff = rating.score - MatchResultModel.RatingBeforeMatch;
            ratingText.text = rating.score.ToString();
            ratingDiffText.text = ratingDiff < 0 ? ratingDiff.ToString() : string.Format("+{0}", ratingDiff);

            if (leagueNames.ContainsKey((ushort)rating.league))
            {
                leagueText.text = leagueNames[(ushort) rating.league];
                leagueText.color = leagueTextColors[(ushort) rating.league];
            }
            else
            {
                leagueText.text = rating.league.ToString();
                ClientMonitor.instance.Log.Error(LogTag.AssetsBundles, "Dictionary leagueNames doesn't contain key " + rating.league);
            }

            if (ItemsManager.Instance.LeaguesInfo.ContainsKey((ushort)rating.league))
            {
                Common.League league = ItemsManager.Instance.LeaguesInfo[(ushort)rating.league];
                // Bar fill is the score's position between the league's thresholds. League 1 has
                // no lower bound, so score 300 with increaseRating 500 fills 0.6.
                if (rating.league == 1)
                {
                    leagueDecreaseText.text = "";
                    leagueIncreaseText.text = league.increaseRating.ToString();
                    ratingScrollbar.size = (float)rating.score/(float) league.increaseRating;
                }
                else if ((long)rating.league == ItemsManager.Instance.LeaguesInfo.Count)
                {
                    leagueDecreaseText.text = league.decreaseRating.ToString();
                    leagueIncreaseText.text = "";
                    ratingScrollbar.size = 1;
                }
                else
                {
                    leagueIncreaseText.text = league.increaseRating.ToString();
                    leagueDecreaseText.text = league.decreaseRating.ToString();
                    // Middle leagues: decreaseRating 500, increaseRating 1500 and score 1000 give
                    // (1000-500)/(1500-500) = 0.5.
                    ratingScrollbar.size = (float) (rating.score - league.decreaseRating)/
                                           (float) (league.increaseRating - league.decreaseRating);
                }
            }
            else
            {
                ClientMonitor.instance.Log.Error(LogTag.AssetsBundles, string.Format("LeaguesInfo dictionary doesn't contain key {0}, leagues info changes will not shown correctly", rating.league.ToString()));
            }
        }

        /// <summary>
        /// Polls once per frame until the last match's award appears in NotShownMatchAward, then
        /// swaps the preloader for the award info.
        /// </summary>
        IEnumerator WaitForMatchAwardReceive()
        {
            while (!AwardManager.Instance.NotShownMatchAward.ContainsKey(AwardManager.Instance.LastMatchId))
            {
                yield return null;
            }
            preloaderObj.SetActive(false);
            awardInfoObj.SetActive(true);
        }
    }
}
