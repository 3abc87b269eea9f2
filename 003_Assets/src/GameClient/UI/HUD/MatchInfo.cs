/*
 * Drives the match HUD each frame from the replicated game state: team scores, a pre-start
 * countdown, a warm-up label and a remaining-time clock. The team score labels are found once,
 * through InitProgressbars, after the local client's row appears, since which child counts as ally
 * depends on the local team. The whole panel is hidden through the canvas group while the match is
 * finished or while no match state row 1 exists.
 */
using Common.Debug;
using Common.Game;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
	/// <summary>
	/// Текущие кол-во фрагов, время, ...
	/// </summary>
	public class MatchInfo : MonoBehaviour
	{
		private CanvasGroup canvasGroup;
		private Text matchInfo;
		private Text matchTime;
		private Text startMatchText;
		private Text allyTeamScore;
		private Text enemyTeamScore;

		private bool progressbarsInited;

		private void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			matchInfo = transform.Find("MatchInfoText").GetComponent<Text>();
			matchTime = transform.Find("Time").GetComponent<Text>();
			startMatchText = transform.Find("StartMatchText").GetComponent<Text>();
		}

		/// <summary>
		/// Показываем информацию о том, какая осталась продолжительность у матча
		/// </summary>
		private void Update()
		{
			if (GameMatch.instance.IsFinished())
			{
				canvasGroup.alpha = 0;
				canvasGroup.interactable = false;
				return;
			}
			GameState gs = GameMatch.instance.gamestate;
			MatchState matchState = new MatchState();
			// Retried every frame until the local client row exists; until then both score labels
			// stay null.
			if (!progressbarsInited)
			{
				InitProgressbars(gs);
			}
			if (!gs.matchState.matchState.TryGetCopy(1, ref matchState))
			{
				canvasGroup.alpha = 0;
				return;
			}
			canvasGroup.alpha = 1;
			try
			{
				// Score row 1 goes to the label chosen as ally, and row 2 goes to the other label.
				TeamScore tScore = gs.matchState.teamScore.GetCopy(1);
				allyTeamScore.text = tScore.score.ToString();
				allyTeamScore.enabled = true;
			}
			catch (Exception)
			{
				// This also catches the null label before InitProgressbars succeeds, which is why
				// the null check is needed here.
				if (allyTeamScore != null)
					allyTeamScore.enabled = false;
			}
			try
			{
				TeamScore tScore = gs.matchState.teamScore.GetCopy(2);
				enemyTeamScore.text = tScore.score.ToString();
				enemyTeamScore.enabled = true;
			}
			catch (Exception)
			{
				if (enemyTeamScore != null)
					enemyTeamScore.enabled = false;
			}

			if (matchState.matchMode == MatchMode.INACTIVE)
			{
				float deltaTimeInFrames = matchState.matchModeSwitchTime - GameMatch.instance.lastReceivedTime;
				// Ticks to seconds; the +1 below shows 2.4 s remaining as 3 and 0.2 s as 1.
				float deltaTimeInSec = deltaTimeInFrames * (1f / Ticks.PerSecond);
				startMatchText.enabled = true;
				startMatchText.text = string.Format("{0} {1}",
					 LocalizationManager.instance.GetLocalizedValue("MatchStartAfter"), (int)deltaTimeInSec + 1);
			}
			else
			{
				startMatchText.enabled = false;
			}

			switch (matchState.matchMode)
			{
				case MatchMode.WAITINGFORPLAYERS:
					matchInfo.text = LocalizationManager.instance.GetLocalizedValue("WarmUp");
					matchTime.enabled = false;
					break;
				case MatchMode.INACTIVE:
					matchInfo.text = "";
					matchTime.enabled = false;
					break;
				case MatchMode.COUNTDOWN:
				case MatchMode.ACTIVE:
				case MatchMode.RESULTS:
					matchInfo.text = "";
					// Timer text is mm:ss: 125 seconds left gives minutes 2, seconds 5 and
					// "02:05".
					int deltaTimeTicks = matchState.matchModeSwitchTime - GameMatch.instance.lastReceivedTime;
					int deltaTimeSec = deltaTimeTicks / Ticks.PerSecond;
					int seconds = deltaTimeSec % 60;
					int minutes = deltaTimeSec / 60;
					string remainingTimeText = "";
					if (minutes < 10)
					{
						remainingTimeText += "0";
					}
					remainingTimeText += minutes.ToString();
					remainingTimeText += ":";
					if (seconds < 10)
					{
						remainingTimeText += "0";
					}
					remainingTimeText += seconds.ToString();
					matchTime.text = remainingTimeText;
					matchTime.enabled = true;
					break;
				default:
					break;
			}
		}


		///Функция для корректной инициализации имен команд
		private void InitProgressbars(GameState gs)
		{
			Client myClient = new Client();
			if (!gs.tables.client.TryGetCopy(GameMatch.instance.localClientID, ref myClient))
			{
				return;
			}
			// Team 2 takes Team2 as ally and Team1 as enemy; any other team value takes Team2 as
			// enemy.
			int reverseId = 2;
			if (myClient.team == 2)
			{
				reverseId = 1;
			}
			allyTeamScore = transform.Find("Team" + myClient.team + "/Text").GetComponent<Text>();
			enemyTeamScore = transform.Find("Team" + reverseId + "/Text").GetComponent<Text>();

			// Set only after both labels are found, so a missing client row leads to another try
			// next frame.
			progressbarsInited = true;
		}
	}
}
