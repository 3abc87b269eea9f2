/*
 * Fills and animates the two-team scoreboard. Awake caches the row container and the status label
 * for teams 1 and 2. Show fills both teams from the model set by InitReferences and then plays the
 * entry clip. Rows are prebuilt children of each container, and one row is activated for each
 * player.
 */
using System.Collections.Generic;
using Common;
using Common.Debug;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class TeamResultsWindowView : MonoBehaviour, IReferencingObject
    {
        MatchResultModel model;
        Animation anim;
        /// <summary>
        /// Keyed only by team ids 1 and 2; FillTeamInfo logs an error for any other id.
        /// </summary>
        Dictionary<ushort, Transform> teamResultsTransform = new Dictionary<ushort, Transform>(2);
        Dictionary<ushort, Text> teamStatusText = new Dictionary<ushort, Text>(2);

        public void InitReferences()
        {
            model = MatchResultApplication.Instance.Model;
        }

        void Awake()
        {
            anim = GetComponent<Animation>();

            for(ushort i = 1; i < 3; i++)
            {
                teamResultsTransform.Add(i, transform.FindChildComponent<Transform>(string.Format("Team{0}*/TeamResults*", i)));
                teamStatusText.Add(i, transform.FindChildComponent<Text>(string.Format("Team{0}*/TeamStatusTextBlock*/TeamNameLabel*", i)));
            }
        }

        public void Show()
        {
            this.FillTeamInfo(1);
            this.FillTeamInfo(2);
            anim.Play("TeamResultsShow");
        }
        
        public void Hide()
        {
            anim.Play("TeamResultsHide");
        }

        /// <summary>
        /// Fills both tables as Show does, then jumps the clip to its final frame.
        /// </summary>
        public void ShowInstantly()
        {
            Show();
            anim["TeamResultsShow"].time = anim["TeamResultsShow"].length;
        }

        public void MoveFromMidToLeft()
        {
            anim.Play("TeamResultsMoveMid-Left");
        }

        public void MoveFromLeftToMid()
        {
            anim.Play("TeamResultsMoveLeft-Mid");
        }

        /// <summary>
        /// The ulong id is cast to ushort for the lookups, so large ids wrap; for example, 65537
        /// becomes 1.
        /// </summary>
        public void FillTeamInfo(ulong team)
        {
            if (teamResultsTransform.ContainsKey((ushort) team))
            {
                // The winners label goes to the player's team when the player won, and to the
                // other team when the player lost. For example, if the player was on team 1 and
                // lost, team 2 is marked as winners.
                if(MatchResultModel.Win && MatchResultModel.PlayerTeamId == team || !MatchResultModel.Win && MatchResultModel.PlayerTeamId != team)
                {
                    this.teamStatusText[(ushort) team].text = "ПОБЕДИТЕЛИ";
                }
                else
                {
                    this.teamStatusText[(ushort) team].text = "ПРОИГРАВШИЕ";
                }

                // Row i is the container's i-th child, so the container needs at least as many
                // children as players or GetChild throws. Rows beyond the player count keep their
                // previous state, and the Index label counts from 1.
                for(ushort i = 0; i < this.model.PlayersInfo[team].Count; i++)
                {
                    GameObject PlayerInfo = this.teamResultsTransform[(ushort) team].GetChild(i).gameObject;
                    PlayerInfo.SetActive(true);
                    PlayerInfo.FindChildComponent<Text>("Index").text = (i + 1).ToString();
                    PlayerInfo.FindChildComponent<Text>("Name").text = this.model.PlayersInfo[team][i].name;
                    PlayerInfo.FindChildComponent<Text>("Kills").text = this.model.PlayersInfo[team][i].kills.ToString();
                    PlayerInfo.FindChildComponent<Text>("Deaths").text = this.model.PlayersInfo[team][i].deaths.ToString();
                    PlayerInfo.FindChildComponent<Text>("Assists").text = this.model.PlayersInfo[team][i].assists.ToString();
                    PlayerInfo.FindChildComponent<Text>("Score").text = this.model.PlayersInfo[team][i].score.ToString();
                    PlayerInfo.FindChildComponent<Image>("Select").enabled = this.model.PlayersInfo[team][i].selected;
                }
            }
            else
            {
                ClientMonitor.logger.Error(LogTag.PLAYER_STEP, "(FillTeamInfo(ulong team) teamResultsTransform doesn't contain key )" + team);
            }
        }
    }
}
