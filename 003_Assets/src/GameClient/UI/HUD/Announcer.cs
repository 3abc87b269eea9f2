/*
 * Drives a single HUD text label that fades in, holds and fades out one announcement at a time:
 * respawn countdowns, the final countdown before the match mode switches, periodic progress
 * messages, and changes of which side leads. Update advances a four-state machine (Idle, Show,
 * Wait, Hide) using actionTime, which grows every frame and is reset at most transitions. New
 * announcements are chosen in CheckState, which runs only while Idle or while a message is held,
 * so nothing new starts during a fade. Scores and match timing come from the GameMatch singleton's
 * game state, and prevLeadState remembers which lead was last announced or recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Game;

namespace GameClient.UI.HUD
{
    public class Announcer : MonoBehaviour
    {
        enum State
        {
            Idle,
            Show,
            Wait,
            Hide,
        };

        /// <summary>
        /// The type decides how a held message ends. Default and Scheduled hide after waitTime;
        /// Respawn and FinalCountDown stay until CheckState or Respawn sends them to Hide.
        /// </summary>
        enum MessageType
        {
            Default,
            Respawn,
            Scheduled,
            FinalCountDown,
        };

        /// <summary>
        /// Lead from the local team's side: Win means it is ahead by at least 200, Lose means it is
        /// behind by at least 200.
        /// </summary>
        enum LeadState
        {
            Draw,
            Win,
            Lose
        }

        #region Fields
        Text label;
        CanvasGroup canvasGroup;
        /// <summary>
        /// Last lead recorded when a message finished hiding. A lead message starts only when
        /// leadState is not Draw and differs from this value.
        /// </summary>
        LeadState prevLeadState = LeadState.Draw;
        LeadState leadState = LeadState.Draw;
        #endregion

        #region State vars
        State state = State.Idle;
        /// <summary>
        /// Seconds spent in the current state. Show and Hide compare it with showHideTime, and Wait
        /// compares it with waitTime.
        /// </summary>
        float actionTime = 0f;
        public float showHideTime = 0.5f;
        public float waitTime = 2f;
        MessageType messageType = MessageType.Default;
        /// <summary>
        /// Number of 1800-tick steps already announced. A larger count computed in CheckState
        /// triggers the next scheduled message.
        /// </summary>
        int minute = 0;
        /// <summary>
        /// UpdateScore puts the local client's team score here and the other team's score in
        /// slytherinScore.
        /// </summary>
        int gryffindorScore = 0;
        int slytherinScore = 0;
        /// <summary>
        /// Set by the third scheduled message so that Hide follows it with one more message instead
        /// of going Idle.
        /// </summary>
        private bool showLastMessage;
        #endregion

        #region UnityEngine Methods
        private void Awake()
        {
            // Expects a child named Text and a CanvasGroup on this object. Alpha starts at 0, so
            // the label stays invisible until the first Show.
            label = this.transform.Find("Text").GetComponent<Text>();
            canvasGroup = this.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
        }

        // Update is called once per frame
        private void Update()
        {
            // Accumulated before the dispatch in every state, including Idle, so it keeps growing
            // until a transition resets it.
            actionTime += Time.deltaTime;
            switch (state)
            {
                case State.Idle:
                    CheckState();
                    break;
                case State.Show:
                    Show();
                    break;
                // While a message is held, CheckState runs first so a countdown can refresh its
                // text or end the hold before Wait checks the timeout.
                case State.Wait:
                    CheckState();
                    Wait();
                    break;
                case State.Hide:
                    Hide();
                    break;
            }
        }
        #endregion

        #region Update methods
        void CheckState()
        {
            // Once the match is finished, no new announcement starts and a held one begins fading
            // out.
            if (GameMatch.instance.IsFinished())
            {
                if (state == State.Wait)
                {
                    state = State.Hide;
                }
                return;
            }

            // A respawn message takes priority over everything below; while it is active, nothing
            // else is chosen.
            if (Respawn())
            {
                return;
            }

            MatchState matchState = new MatchState();
            // Only an active match mode, read from the match state row with key 1, produces
            // countdown, progress or lead messages.
            if (!GameMatch.instance.gamestate.matchState.matchState.TryGetCopy(1, ref matchState) || matchState.matchMode != MatchMode.ACTIVE)
            {
                return;
            }

            int duration = GameMatch.instance.gamestate.matchState.matchSettings.GetCopy(1).matchDuration.ToTicks();
            // Ticks left until the match mode switch. Subtracting this from the full duration
            // gives the elapsed ticks used for scheduled messages.
            int deathmatchTime = matchState.matchModeSwitchTime - GameMatch.instance.gamestate.Time;

            // A held message is never replaced here. The hold ends once the switch time is
            // reached, and while 300 or fewer ticks remain only the countdown text is refreshed.
            if (state == State.Wait)
            {
                if (deathmatchTime <= 0)
                {
                    state = State.Hide;
                }
                else if (deathmatchTime <= 300)
                {
                    // Integer division rounds down, so with one and a half seconds' worth of ticks
                    // left the label shows 1.
                    int countDown = deathmatchTime / Ticks.PerSecond;
                    label.text = string.Format("{0}: {1}", LocalizationManager.instance.GetLocalizedValue("match_finish"), countDown);
                }
                return;
            }

            // From Idle, entering the last 300 ticks starts the FinalCountDown message, which Wait
            // never times out.
            if (deathmatchTime <= 300)
            {
                int countDown = deathmatchTime / Ticks.PerSecond;
                messageType = MessageType.FinalCountDown;
                label.text = string.Format("{0}: {1}", LocalizationManager.instance.GetLocalizedValue("match_finish"), countDown);
                state = State.Show;
                return;
            }

            UpdateScore();

            // Elapsed ticks counted in whole 1800-tick steps. For example, duration 10000 with
            // 6000 ticks left gives 4000 elapsed and newMinute 2, so if minute was 1 the second
            // scheduled message shows. A jump of more than one step shows only the message for the
            // new value.
            int newMinute = (duration - deathmatchTime) / 1800;
            if (newMinute > minute)
            {
                minute = newMinute;
                ShowScheduledMessage();
            }
            else if (prevLeadState != leadState && leadState != LeadState.Draw)
            {
                // Reached only when no scheduled message is due. It announces a lead that differs
                // from the last one recorded; a return to Draw is never announced.
                if (leadState == LeadState.Win)
                {
                    label.text = LocalizationManager.instance.GetLocalizedValue("gryffindor_in_the_lead");
                }
                else
                {
                    label.text = LocalizationManager.instance.GetLocalizedValue("slytherin_in_the_lead");
                }
                messageType = MessageType.Default;
                state = State.Show;
                actionTime = 0f;
            }
        }

        /// <summary>
        /// Refreshes the two scores from the local client's team and derives leadState. If there is
        /// no local client ID or the client row is missing, the previous scores are kept and the
        /// lead is recomputed from them.
        /// </summary>
        void UpdateScore()
        {
            if (GameMatch.instance.localClientID != 0)
            {
                Client localclient = new Client();
                if (GameMatch.instance.gamestate.tables.client.TryGetCopy(GameMatch.instance.localClientID, ref localclient))
                {
                    int score1 = GameMatch.instance.gamestate.matchState.teamScore.GetCopy(1).score;
                    int score2 = GameMatch.instance.gamestate.matchState.teamScore.GetCopy(2).score;
                    // Team 1's score counts as the local side only when the local client is on
                    // team 1; any other team value takes team 2's score as its own.
                    if (localclient.team == 1)
                    {
                        gryffindorScore = score1;
                        slytherinScore = score2;
                    }
                    else
                    {
                        gryffindorScore = score2;
                        slytherinScore = score1;
                    }
                }
            }
            // A difference between -199 and 199 counts as Draw. For example, 250 gives Win, 150
            // gives Draw and -200 gives Lose.
            if (gryffindorScore - slytherinScore >= 200)
            {
                leadState = LeadState.Win;
            }
            else if (gryffindorScore - slytherinScore <= -200)
            {
                leadState = LeadState.Lose;
            }
            else
            {
                leadState = LeadState.Draw;
            }
        }

        /// <summary>
        /// Returns true while the respawn message owns the label. It returns false when respawn is
        /// already requested, the match is finished, StartMatch.isUserRespawned is false, or the
        /// respawn time is negative. In those cases it also starts hiding a respawn message that is
        /// being held.
        /// </summary>
        bool Respawn()
        {
            if (GameMatch.instance.localInput.respawn || GameMatch.instance.IsFinished() || !StartMatch.isUserRespawned)
            {
                if (messageType == MessageType.Respawn && state == State.Wait)
                {
                    state = State.Hide;
                    actionTime = 0f;
                }
                return false;
            }

            int respawnTime = GameMatch.instance.GetRespawnTime();
            if (respawnTime < 0)
            {
                if (messageType == MessageType.Respawn && state == State.Wait)
                {
                    state = State.Hide;
                    actionTime = 0f;
                }
                return false;
            }

            // Only Idle starts a new fade-in. In Show or Wait, the label text and type switch to
            // the respawn message in place.
            if (state == State.Idle)
            {
                state = State.Show;
            }

            messageType = MessageType.Respawn;
            // Whole seconds, rounded down. Anything below one second gives 0, which switches the
            // text to the tap prompt.
            int seconds = (int)((float)respawnTime / Ticks.PerSecond);
            bool wait = seconds > 0;
            if (wait)
            {
                label.text = LocalizationManager.instance.GetLocalizedValue("RespawnAfter") + seconds;
            }
            else
            {
                label.text = string.Format("{0} {1}", LocalizationManager.instance.GetLocalizedValue("Tap"), LocalizationManager.instance.GetLocalizedValue("ToRevive"));
            }

            if (!wait)
            {
                // A held left mouse button or any touch sets the respawn request. The next call
                // then returns false and hides the message.
                if (Input.GetMouseButton(0) || Input.touchCount > 0)
                {
                    GameMatch.instance.localInput.respawn = true;

                }
            }

            return true;
        }

        /// <summary>
        /// Picks the text for the current minute from seven bands of score difference, tested in
        /// order: -800 or less, -300 or less, below 0, 800 or more, 300 or more, above 0, and
        /// exactly 0. For example, minute 2 with a difference of 450 fails the first four tests and
        /// takes the 300-or-more text. Only minutes 1 to 3 have cases.
        /// </summary>
        void ShowScheduledMessage()
        {
            actionTime = 0f;
            messageType = MessageType.Scheduled;
            state = State.Show;
            switch (minute)
            {
                case 1:
                    if (gryffindorScore - slytherinScore <= -800)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("enemies_in_the_lead");
                    }
                    else if (gryffindorScore - slytherinScore <= -300)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_fall_behind");
                    }
                    else if (gryffindorScore - slytherinScore < 0)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("they_outrun_us");
                    }
                    else if (gryffindorScore - slytherinScore >= 800)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_ve_got_advantage");
                    }
                    else if (gryffindorScore - slytherinScore >= 300)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("good_start");
                    }
                    else if (gryffindorScore - slytherinScore > 0)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_outrun_them");
                    }
                    else
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("one_minute_passed");
                    }
                    break;
                case 2:
                    if (gryffindorScore - slytherinScore <= -800)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("enemy_is_far_ahead_fight_back");
                    }
                    else if (gryffindorScore - slytherinScore <= -300)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_are_behind_catch_up");
                    }
                    else if (gryffindorScore - slytherinScore < 0)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_are_not_far_ahead");
                    }
                    else if (gryffindorScore - slytherinScore >= 800)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_control_the_battle");
                    }
                    else if (gryffindorScore - slytherinScore >= 300)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_are_ahead_dont_relax");
                    }
                    else if (gryffindorScore - slytherinScore > 0)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("they_are_not_far_ahead");
                    }
                    else
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_are_equal_fight");
                    }
                    break;
                case 3:
                    if (gryffindorScore - slytherinScore <= -800)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("enemy_is_far_ahead_make_effort");
                    }
                    else if (gryffindorScore - slytherinScore <= -300)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("enemy_in_the_lead_catch_up");
                    }
                    else if (gryffindorScore - slytherinScore < 0)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("they_are_not_far_ahead_catch_up");
                    }
                    else if (gryffindorScore - slytherinScore >= 800)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("enemy_is_far_behind");
                    }
                    else if (gryffindorScore - slytherinScore >= 300)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_are_ahead");
                    }
                    else if (gryffindorScore - slytherinScore > 0)
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("we_are_ahead_but_not_too_far");
                    }
                    else
                    {
                        label.text = LocalizationManager.instance.GetLocalizedValue("competotors_are_equal");
                    }
                    // After this message hides, Hide shows one further message instead of
                    // returning to Idle.
                    showLastMessage = true;
                    break;
            }
        }

        /// <summary>
        /// Eases in with x*(2-x): at actionTime 0.25 and showHideTime 0.5, x is 0.5 and alpha is
        /// 0.75. The &gt;= test comes first, so a showHideTime of 0 completes at once without
        /// dividing by zero.
        /// </summary>
        void Show()
        {
            if (actionTime >= showHideTime)
            {
                canvasGroup.alpha = 1.0f;
                actionTime = 0f;
                state = State.Wait;
            }
            else
            {
                float x = actionTime / showHideTime;
                canvasGroup.alpha = x * (2 - x);
            }
        }

        void Wait()
        {
            // Only Default and Scheduled messages time out here; the other two types are ended
            // from CheckState or Respawn.
            if (actionTime >= waitTime && messageType != MessageType.Respawn && messageType != MessageType.FinalCountDown)
            {
                actionTime = 0f;
                state = State.Hide;
            }
        }

        void Hide()
        {
            if (actionTime >= showHideTime)
            {
                canvasGroup.alpha = 0f;
                actionTime = 0f;

                // If the lead flipped back while a lead message was showing, prevLeadState is set
                // to the opposite of the current lead so CheckState announces it next. For
                // example, Win was announced with prev Lose, then the lead returned to Lose, so
                // prev becomes Win. Otherwise any non-Draw lead is recorded, even when a different
                // message type was showing, so that lead gets no separate announcement.
                if (prevLeadState == leadState && leadState != LeadState.Draw && messageType == MessageType.Default)
                {
                    prevLeadState = (leadState == LeadState.Win ? LeadState.Lose : LeadState.Win);
                }
                else if (leadState != LeadState.Draw)
                {
                    prevLeadState = leadState;
                }

                // The follow-up keeps the Scheduled type and the reset actionTime, so it fades in
                // straight away and times out like the message before it.
                if (showLastMessage)
                {
                    label.text = LocalizationManager.instance.GetLocalizedValue("crucial_minute");
                    state = State.Show;
                    showLastMessage = false;
                }
                else
                {
                    state = State.Idle;
                }
            }
            else
            {
                float x = actionTime / showHideTime;
                // Eases out with 1-x²: at x 0.5, alpha is 0.75.
                canvasGroup.alpha = 1 - x * x;
            }
        }
        #endregion
    }
}
