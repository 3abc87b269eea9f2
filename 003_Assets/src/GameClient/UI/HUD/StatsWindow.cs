/*
 * Scoreboard for two teams of up to six players each. The static Init prepares a query and stores
 * a delegate, updateTeamInfo, shared by all subclasses; their Update calls it for team 1 and team
 * 2. For one team, the delegate collects each client's summed total and live score, sorts the rows
 * and writes them into that team's row widgets. It clears the rows left over and refreshes the
 * match time left. Awake builds the widget lookup from the "StatsWindow" child and must run before
 * the first update.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ES;
using GameClient.UI.MainMenu;

namespace GameClient.UI.HUD {
    /// <summary> Window with the match statistics </summary>
    public abstract class StatsWindow : UnityEngine.MonoBehaviour {
        private struct PlayerInfo {
            /// <summary>
            /// Chaining to this() fully assigns the struct, which C# requires before a constructor
            /// can call the auto-property setters.
            /// </summary>
            public PlayerInfo(string name, int score, int kills, int assists, int deaths, int ping, bool selected) : this() {
                this.name = name;
                this.score = score;
                this.kills = kills;
                this.assists = assists;
                this.deaths = deaths;
                this.ping = ping;
                this.selected = selected;
            }

            public string name { get; private set; }
            public int score { get; private set; }
            public int kills { get; private set; }
            public int assists { get; private set; }
            public int deaths { get; private set; }
            public int ping { get; private set; }
            public bool selected { get; private set; }
        }

        /// <summary> Window fields associated with the team </summary>
        private class TeamFields {
            public UnityEngine.UI.Image bookmarkImage;
            private readonly PlayerFields[] players;

            public TeamFields(UnityEngine.Transform transform, int team) {
                players = new PlayerFields[PlayersCount];
                // For team 2 this resolves "Team2/Headers/Bookmark", and the rows below resolve
                // "Team2/Players/Player1" through "Player6".
                bookmarkImage = transform.Find("Team" + team + "/Headers/Bookmark").GetComponent<UnityEngine.UI.Image>();
                for (int i = 0; i < PlayersCount; ++i) {
                    int playerID = i + 1;
                    UnityEngine.RectTransform playerTransform = transform.Find("Team" + team + "/Players/" + "Player" + playerID).GetComponent<UnityEngine.RectTransform>();
                    players[i] = new PlayerFields(playerTransform);
                }
            }

            public void ClearPlayerInfo(int index) {
                // Blanks every label and shows the row with neutral colors.
                SetPlayerInfo(index, "", "", "", "", "", "", false);
            }

            /// <summary>
            /// Writes rows 0 to Count-1, so the list may hold at most PlayersCount entries; the
            /// update delegate caps it at that.
            /// </summary>
            public void UpdatePlayersInfo(List<PlayerInfo> playersInfo) {
                for (int i = 0; i < playersInfo.Count; ++i) {
                    SetPlayerInfo(i, playersInfo[i].name, playersInfo[i].score.ToString(), playersInfo[i].kills.ToString(),
                        playersInfo[i].assists.ToString(), playersInfo[i].deaths.ToString(), playersInfo[i].ping.ToString(), playersInfo[i].selected);
                }
            }

            private void SetPlayerInfo(int index, string name, string score, string kills, string assists, string deaths, string ping, bool selected) {
                PlayerFields playerFields = players[index];
                // The indexes follow LabelNames order: 0 name, 1 score, 2 kills, 3 deaths, 4
                // assists.
                playerFields.Labels[0].text = name;
                playerFields.Labels[1].text = score;
                playerFields.Labels[2].text = kills;
                playerFields.Labels[4].text = assists;
                playerFields.Labels[3].text = deaths;
                playerFields.isSelected = selected;
            }

            /// <summary> Window fields associated with the player</summary>
            private class PlayerFields {
                /// <summary>
                /// Both arrays have one slot per LabelNames value, five in all.
                /// </summary>
                public UnityEngine.UI.Text[] Labels = new UnityEngine.UI.Text[Enum.GetValues(typeof(LabelNames)).Length];
                private UnityEngine.UI.Image[] labelBackgrounds = new UnityEngine.UI.Image[Enum.GetValues(typeof(LabelNames)).Length];

                public PlayerFields(UnityEngine.Transform playerFildTransform) {
                    for (int i = 0; i < Labels.Length; ++i) {
                        // Each row needs at least five children: the i-th child is the background
                        // Image and its first child is the Text.
                        labelBackgrounds[i] = playerFildTransform.GetChild(i).GetComponent<UnityEngine.UI.Image>();
                        Labels[i] = labelBackgrounds[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
                    }
                }

                public bool isSelected {
                    // Reads selection from the color of the second background, as the setter
                    // paints all backgrounds alike.
                    get { return labelBackgrounds[1].color == selectedBgColor; }
                    set {
                        Color32 bgColor = value ? selectedBgColor : neutralBgColor;
                        Color32 labelColor = value ? selectedLabelColor : neutralLabelColor;

                        for (int i = 0; i < Labels.Length; ++i) {
                            labelBackgrounds[i].color = bgColor;
                            Labels[i].color = labelColor;
                        }
                    }
                }

                private static readonly Color32 selectedBgColor = new Color32(174, 124, 79, 255);
                private static readonly Color32 neutralBgColor = new Color32(83, 92, 100, 255);
                private static readonly Color32 selectedLabelColor = Color.white;
                private static readonly Color32 neutralLabelColor = new Color32(165, 168, 172, 255);

                public enum LabelNames {
                    name,
                    score,
                    kills,
                    deaths,
                    assists
                }
            }
        }

        /// <summary>
        /// Team numbers 1 and 2 map to array slots 0 and 1.
        /// </summary>
        private const int TeamsCount = 2;
        private const int PlayersCount = 6;
        
        /// <summary>
        /// Alpha change per second of unscaled time: a full fade-in takes about 1/13 s and a full
        /// fade-out about 1/7 s.
        /// </summary>
        protected const float ShowSpeed = 13F;
        protected const float HideSpeed = 7F;
        
        private UnityEngine.UI.Text timeLeftLabel;
        private UnityEngine.UI.Text timeLeftStaticLabel;
        /// <summary>
        /// Ensures the bookmark sprites are swapped only once, since swapping again would undo it.
        /// </summary>
        private bool teamBookmarksSetted;
        
        protected UnityEngine.CanvasGroup canvasGroup;
        private TeamFields[] teams;
        /// <summary>
        /// Null until Init is called, so subclass Updates depend on Init having run.
        /// </summary>
        protected static Action<StatsWindow, ulong> updateTeamInfo;

        public static void Init(QueryExecutor queryExecutor) {
            updateTeamInfo = MakeProcessorUpdateTeamInfo(queryExecutor);
        }

        private static Action<StatsWindow, ulong> MakeProcessorUpdateTeamInfo(QueryExecutor queryExecutor) {
            // Starts from match state client scores, joins each to its game state client and
            // connection rating, then through client.user to the account for the login.
            var query = new Query()

            .Join<Common.Game.MatchStateTables>()
            .Components<Common.Game.ClientScore, Common.Game.ClientScore>((ts) => ts.totalScore, (ts) => ts.liveScore)
            .Join<Common.Game.GameStateTables>()
            .Components<Common.Game.ConnectionRating, Common.Game.Client>((ts) => ts.connectionRating, (ts) => ts.client)
            .Join<Common.UserTables>((ts) => ts.client, (c) => c.user)
            .Components <Common.Account>(ts => ts.account)

            .Prepare(queryExecutor);

            return delegate(StatsWindow self, ulong team) {
                var gameState = GameMatch.instance.gamestate;
                var tables = gameState.tables;
                // Team 1 maps to slot 0 and team 2 to slot 1; any other team number falls outside
                // the two slots.
                int teamIndex = ((int)team - 1);
                // Counts the rows accepted for this team and later marks where clearing starts.
                int playerIndex = 0;
                TeamFields teamFields = self.teams[teamIndex];
                var playersInfo = new List<PlayerInfo>();

                query.Exec(
                    gameState.matchState,
                    tables,
                    gameState.profiles,
                    delegate(ulong scoreID, ref Common.Game.ClientScore totalScore, ref Common.Game.ClientScore liveScore,
                    ulong clientID, ref Common.Game.ConnectionRating connectionRating, ref Common.Game.Client client,
                    ulong userID, ref Common.Account user
                ) {
                    if (client.team != team) {
                        return;
                    }
                    // Rows beyond PlayersCount are dropped so UpdatePlayersInfo never writes past
                    // the six widgets.
                    if (playerIndex >= PlayersCount) {
                        return;
                    }

                    playersInfo.Add(new PlayerInfo(
                        user.login,
                        totalScore.score + liveScore.score,
                        totalScore.kills + liveScore.kills,
                        totalScore.assists + liveScore.assists,
                        totalScore.deaths + liveScore.deaths,
                        (int)(connectionRating.rating * 33.333332f),
                        GameMatch.instance.localClientID == clientID
                    ));

                    ++playerIndex;
                    // When the local client plays on team 2, the two team bookmarks exchange
                    // sprites once.
                    if (!self.teamBookmarksSetted && GameMatch.instance.localClientID == clientID && team == 2) {
                        self.teams[0].bookmarkImage.SwapSprites(self.teams[1].bookmarkImage);
                        self.teamBookmarksSetted = true;
                    }
                });
                // Sorts by score descending, then kills descending, then by name.
                playersInfo.Sort(ComparePlayerInfoByScore);
                
                teamFields.UpdatePlayersInfo(playersInfo);
                // With four players on the team, rows 0 to 3 are filled and rows 4 and 5 are
                // blanked.
                for (int i = playerIndex; i < PlayersCount; ++i) {
                    teamFields.ClearPlayerInfo(i);
                }

                var matchState = new Common.Game.MatchState();
                if (!gameState.matchState.matchState.TryGetCopy(1UL, ref matchState)) {
                    // With no match state row for id 1, the time labels keep their previous text.
                    return;
                }
                if (matchState.matchMode == Common.Game.MatchMode.ACTIVE) {
                    int time = matchState.matchModeSwitchTime - GameMatch.instance.gamestate.Time;
                    // Converts the remaining ticks to whole seconds; 125 seconds left shows as
                    // "02:05".
                    int secondsLeft = time / Common.Game.Ticks.PerSecond;
                    self.timeLeftLabel.text = string.Format("{0:00}:{1:00}", secondsLeft / 60, secondsLeft % 60);

                    string untillTheEndOfMatchText = LocalizationManager.instance.GetLocalizedValue("UntilTheEndOfTheMatch");
                    self.timeLeftStaticLabel.text = untillTheEndOfMatchText;
                
                } else {
                    self.timeLeftLabel.text = "";
                    self.timeLeftStaticLabel.text = "";
                }
            };
        }

        protected virtual void Awake() {
            var transform = this.transform.Find("StatsWindow");
            // The canvas group is on the "StatsWindow" child, not on this object; zero alpha
            // starts the board hidden.
            this.canvasGroup = transform.GetComponent<UnityEngine.CanvasGroup>();
            this.canvasGroup.alpha = 0.0F;

            teams = new TeamFields[TeamsCount];
            for (int i = 0; i < TeamsCount; ++i) {
                this.teams[i] = new TeamFields(transform, i + 1);
            }

            timeLeftLabel = transform.FindChild("TimeLeft").GetComponent<UnityEngine.UI.Text>();
            timeLeftStaticLabel = transform.FindChild("TimeLeftStatic").GetComponent<UnityEngine.UI.Text>();
        }

        private static int ComparePlayerInfoByScore(PlayerInfo player1, PlayerInfo player2) {
            if (player1.score < player2.score) {
                return 1;
            }
            if (player1.score > player2.score) {
                return -1;
            }
            if (player1.kills < player2.kills) {
                return 1;
            }
            if (player1.kills > player2.kills) {
                return -1;
            }
            // Names are compared with the arguments reversed, so equal score and kills order names
            // descending.
            return player2.name.CompareTo(player1.name);
        }
    }
}
