/*
 * Shows the end-of-match screens once the match is finished and its result has arrived. Update
 * decides whether the local team won, fills both player lists and starts StartShowWindowLogic,
 * which fades in a team score panel and then the main result window with sliding player lists.
 * Separately, the static UpdateAward runs ShowAward on the live instance. ShowAward waits for the
 * main window to be fully visible, then reveals league rating progress, counts up currency and
 * experience, shows a chest and chains level-up popups. Awake copies the lobby's user tables into
 * profile so ShowLeagueInfo can compare the rating held at that moment with the lobby's later
 * values. Every animation is driven by unscaled time, so it keeps running while the match is in
 * pause mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameClient.Analytics;
using GameClient.Managers;
using GameClient.Resources;
using GameClient.UI.MainMenu;
using GameClient.UI.MatchResult;
using Common;
using Common.Game;
using static Common.Lobby.Protocol.L2C;
using ES;
using static GameClient.GameConfig;
using GameClient.Network;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.HUD
{
	public class MatchResultWindow : MonoBehaviour
	{
		/// <summary>
		/// A league index is appended to this path, so index 3 loads
		/// "Sprites/UI/HUD/MatchResult/League_03".
		/// </summary>
		private const string LeaguesSpritesPath = "Sprites/UI/HUD/MatchResult/League_0";

		/// <summary>
		/// One team's list panel, the hidden row that rows are cloned from, and the x positions the
		/// panel slides between.
		/// </summary>
		class PlayerList
		{
			public readonly GameObject list;
			public readonly GameObject lineTemplate;
			public readonly float startPos;
			public readonly float endPos;

			/// <summary>
			/// Requires a child named "PlayerLineTemplate"; the template is deactivated so it never
			/// shows as a row itself, and clones are activated one by one.
			/// </summary>
			public PlayerList(GameObject list, float startPos, float endPos)
			{
				this.list = list;
				this.startPos = startPos;
				this.endPos = endPos;
				lineTemplate = list.transform.Find("PlayerLineTemplate").gameObject;
				lineTemplate.SetActive(false);
			}
		}

		/// <summary>
		/// Builds the delegate only on the first call, so later calls with another executor change
		/// nothing. It must have run before Update reaches the fill step, because that step invokes
		/// the delegate directly.
		/// </summary>
		public static void Init(QueryExecutor queryExecutor)
		{
			if (fillMatchResultInfo == null)
				fillMatchResultInfo = MakeProcessorFillMatchResultInfo(queryExecutor);
		}

		/// <summary>
		/// Prepares one query joining match scores, clients and user accounts, then returns a
		/// delegate that, for a given team, adds a row per client of that team to the window's list
		/// and orders the rows by score.
		/// </summary>
		static Action<MatchResultWindow, ulong> MakeProcessorFillMatchResultInfo(QueryExecutor queryExecutor)
		{
			var query = new Query().Join<MatchStateTables>().Components<ClientScore, ClientScore>(
				ts => ts.totalScore, ts => ts.bestScore).Join<GameStateTables>().Components<Client>(ts => ts.client).Join<UserTables>(
				ts => ts.client, c => c.user).Components<Account>(ts => ts.account)
				.Prepare(queryExecutor);
			return (window, team) => {
				var gameState = GameMatch.instance.gamestate;
				// The local player's team always goes to lists[0] and the other team to lists[1],
				// whichever of team 1 or 2 it is.
				int listId = gameState.tables.client.GetCopy(
						GameMatch.instance.localClientID).team == team
					? 0
					: 1;
				PlayerList list = window.lists[listId];
				var lines = new List<KeyValuePair<Transform, int>>();
				query.Exec(
					gameState.matchState, gameState.tables, gameState.profiles,
					(ulong statsId, ref ClientScore totalScore, ref ClientScore bestScore,
						ulong clientId, ref Client client,
						ulong userId, ref Account user) => {
						// The query yields every client in the match, so clients of other teams
						// are skipped here.
						if (client.team != team)
							return;
						var ui = Instantiate(list.lineTemplate);
						ui.transform.Find("Score/Text").GetComponent<Text>().text = totalScore.score.ToString();
						ui.transform.Find("Kills/Text").GetComponent<Text>().text = totalScore.kills.ToString();
						ui.transform.Find("Name/Text").GetComponent<Text>().text = user.login;
						// The local player's row gets a highlight colour on its three cells.
						if (GameMatch.instance.localClientID == clientId) {
							var color = new Color32(255,190,57,82);
							ui.transform.Find("Score").GetComponent<Image>().color = color;
							ui.transform.Find("Kills").GetComponent<Image>().color = color;
							ui.transform.Find("Name").GetComponent<Image>().color = color;
						}
						// Passing false keeps the template's local layout instead of its world
						// position.
						ui.transform.SetParent(list.list.transform, false);
						ui.SetActive(true);
						lines.Add(new KeyValuePair<Transform, int>(ui.transform, totalScore.score));
					});
				// Sorts by total score, highest first, then sets sibling order to match. For
				// example, rows scoring 30, 50 and 10 end up at indices 0, 1 and 2 as 50, 30, 10.
				lines.Sort((a,b) => b.Value - a.Value);
				for (int i = 0; i < lines.Count; i++)
					lines[i].Key.SetSiblingIndex(i);
			};
		}
		/// <summary>
		/// Null until Init runs.
		/// </summary>
		static Action<MatchResultWindow, ulong> fillMatchResultInfo;

		private GameObject matchResultWindowObject;
		private CanvasGroup canvasGroup;
		private GameObject win;
		private GameObject lose;

		private CanvasGroup winTextCanvasGroup;
		private CanvasGroup loseTextCanvasGroup;

		Text softCurrency;
		Text experience;
		
		private Text vipSoftCurrency;
		private Text vipExperience;
		private GameObject vipImage;
		
		/// <summary>
		/// Index 0 is the local player's team and index 1 the other team, as chosen in the fill
		/// delegate.
		/// </summary>
		private PlayerList[] lists;

		GameObject noSlotsChest;
		GameObject reseivedChest;
		DownloadableIcon chestIcon;
		
		private CanvasGroup noSlotsChestCanvasGroup;
		private CanvasGroup reseivedChestCanvasGroup;
		
		GameObject awardWaitTextObject;

		GameObject awardBack;
		CanvasGroup awardBackCanvasGroup;

		GameObject softCurrencyImage;
		CanvasGroup softCurrencyCanvasGroup;

		GameObject experienceImage;
		CanvasGroup experienceCanvasGroup;

		CanvasGroup leagueCanvasGroup;

		Text dropRatingText;
		Text currentRatingText;
		Text requiredRatingText;

		Image currentLeagueImage;

		GameObject nextLeague;
		Image nextLeagueImage;

		Slider leagueProgressBar;

		private GameObject teamWindowObject;
		private CanvasGroup teamWindowCanvasGroup;
		private Text teamWindowLabel;
		private Text teamWindow1Score;
		private Text teamWindow2Score;
		private GameObject teamWindowWin;
		private GameObject teamWindowLose;

		private GameObject leagueWindow;
		private CanvasGroup leagueWindowCanvasGroup;
		private GameObject leagueWindowCongratulations;
		private GameObject leagueWindowLeftdown;
		private Text leagueWindowText;
		private GameObject currentLeagueWindowImageObject;
		private Image currentLeagueWindowImage;
		private CanvasGroup currentLeagueWindowImageCanvasGroup;

		Transform levelUpTransform;
		CanvasGroup levelUpCanvasGroup;
		Text levelUpLevelLabel;
		Button levelUpButton;

		/// <summary>
		/// Makes sure the result sequence in Update starts only once.
		/// </summary>
		private bool showWindowCoroutineStarted;

		/// <summary>
		/// Registers the instance for UpdateAward and snapshots the lobby user tables into profile
		/// before the result updates them. It then caches the UI parts and hides or zeroes their
		/// alpha, so every later fade starts from nothing.
		/// </summary>
		void Awake()
		{
			instance = this;
			profile = new UserTables();
			profile.Copy(LobbyNet.instance.Users);

			var winLoose = transform.Find("MatchResultWindow");
			matchResultWindowObject = winLoose.gameObject;

			teamWindowObject = transform.Find("MatchResultScoreWindow").gameObject;
			teamWindowCanvasGroup = teamWindowObject.GetComponent<CanvasGroup>();
			teamWindowCanvasGroup.alpha = 0f;

			teamWindowLabel = teamWindowCanvasGroup.transform.Find("Label").GetComponent<Text>();
			teamWindow1Score = teamWindowCanvasGroup.transform.Find("Team1Score").GetComponent<Text>();
			teamWindow2Score = teamWindowCanvasGroup.transform.Find("Team2Score").GetComponent<Text>();

			teamWindowWin = teamWindowCanvasGroup.transform.Find("Win").gameObject;
			teamWindowLose = teamWindowCanvasGroup.transform.Find("Lose").gameObject;
			teamWindowWin.SetActive(false);
			teamWindowLose.SetActive(false);

			teamWindowObject.SetActive(false);

			canvasGroup = winLoose.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;

			win = winLoose.Find("Win").gameObject;
			lose = winLoose.Find("Lose").gameObject;

			winTextCanvasGroup = win.transform.Find("Text").GetComponent<CanvasGroup>();
			loseTextCanvasGroup = lose.transform.Find("Text").GetComponent<CanvasGroup>();

			winTextCanvasGroup.alpha = 0;
			loseTextCanvasGroup.alpha = 0;

			win.SetActive(false);
			lose.SetActive(false);

			matchResultWindowObject.SetActive(false);
			
			// The first list slides in from x -1440 to -478; the second list mirrors it, from 1440
			// to 478.
			lists = new[] {
				new PlayerList(winLoose.Find("PlayerList1").gameObject, -1440, -478),
				new PlayerList(winLoose.Find("PlayerList2").gameObject, 1440, 478)
			};
			
			softCurrency = winLoose.Find("Award/SoftCurrency").GetComponent<Text>();
			experience = winLoose.Find("Award/Experience").GetComponent<Text>();

			vipSoftCurrency = winLoose.Find("Award/VIPSoftCurrency").GetComponent<Text>();
			vipExperience = winLoose.Find("Award/VIPExperience").GetComponent<Text>();
			vipImage = winLoose.Find("Award/VIPButton").gameObject;
			
			noSlotsChest = winLoose.Find("Award/NoSlotsChest").gameObject;
			reseivedChest = winLoose.Find("Award/LoadedChestImageFillZone").gameObject;

			noSlotsChestCanvasGroup = noSlotsChest.GetComponent<CanvasGroup>();
			reseivedChestCanvasGroup = reseivedChest.GetComponent<CanvasGroup>();

			chestIcon = reseivedChest.transform.FindChildComponent<DownloadableIcon>("Icon");
			
			noSlotsChest.SetActive(false);

			noSlotsChestCanvasGroup.alpha = 0;
			reseivedChestCanvasGroup.alpha = 0;

			awardBack = winLoose.Find("Award/Mask/BackImage").gameObject;
			awardBackCanvasGroup = awardBack.GetComponent<CanvasGroup>();
			awardBack.SetActive(false);
			awardBackCanvasGroup.alpha = 0;

			awardWaitTextObject = winLoose.Find("Award/AwardWaitText").gameObject;

			softCurrencyImage = winLoose.Find("Award/SoftCurrencyImage").gameObject;
			softCurrencyCanvasGroup = softCurrencyImage.GetComponent<CanvasGroup>();
			softCurrencyCanvasGroup.alpha = 0;
			softCurrencyImage.SetActive(false);

			experienceImage = winLoose.Find("Award/ExperienceImage").gameObject;
			experienceCanvasGroup = experienceImage.GetComponent<CanvasGroup>();
			experienceCanvasGroup.alpha = 0;
			experienceImage.SetActive(false);

			leagueCanvasGroup = winLoose.Find("League").GetComponent<CanvasGroup>();
			leagueCanvasGroup.alpha = 0;

			currentLeagueImage = leagueCanvasGroup.transform.Find("CurrentLeagueBack/Image").GetComponent<Image>();

			nextLeague = leagueCanvasGroup.transform.Find("NextLeagueBack").gameObject;
			nextLeagueImage = nextLeague.transform.Find("Image").GetComponent<Image>();

			currentRatingText = leagueCanvasGroup.transform.Find("CurrentRating").GetComponent<Text>();
			dropRatingText = leagueCanvasGroup.transform.Find("DropRating").GetComponent<Text>();
			requiredRatingText = leagueCanvasGroup.transform.Find("RequiredRating").GetComponent<Text>();

			leagueProgressBar = leagueCanvasGroup.transform.Find("ProgressBar").GetComponent<Slider>();
			
			leagueWindow = winLoose.Find("LeagueWindow").gameObject;
			leagueWindowCanvasGroup = leagueWindow.GetComponent<CanvasGroup>();
			leagueWindowCongratulations = leagueWindow.transform.Find("Congratulations").gameObject;
			leagueWindowLeftdown = leagueWindow.transform.Find("Leftdown").gameObject;
			leagueWindowText = leagueWindow.transform.Find("Text").GetComponent<Text>();
			currentLeagueWindowImageObject = leagueWindow.transform.Find("CurrentLeagueImage").gameObject;
			currentLeagueWindowImageObject.SetActive(false);
			currentLeagueWindowImage = currentLeagueWindowImageObject.GetComponent<Image>();
			currentLeagueWindowImageCanvasGroup = currentLeagueWindowImageObject.GetComponent<CanvasGroup>();

			// Closing the league popup fades it out while scaling it up to 4. Interaction is
			// switched off at once, so a second click cannot start another fade.
			leagueWindow.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
				StartCoroutine(ThrowElement(
					leagueWindow, 
					leagueWindowCanvasGroup, 
					Vector3.one, 
					new Vector3(4, 4, 4), 
					true));
				leagueWindowCanvasGroup.interactable = false;
				leagueWindowCanvasGroup.blocksRaycasts = false;
			});
			
			leagueWindow.SetActive(false);

			// Leaves the match by loading the main menu scene.
			winLoose.Find("ReturnButton").GetComponent<Button>().onClick.AddListener(() => {
				Managers.SceneManager.LoadScene(ConfigStorage.mainMenuSceneName, Managers.SceneManager.SceneType.MainMenu);
			});

			levelUpTransform = winLoose.FindChild("LevelUp");
			levelUpCanvasGroup = winLoose.FindChildComponent<CanvasGroup>("LevelUp");
			levelUpLevelLabel = winLoose.FindChildComponent<Text>("LevelUp/ReceivedLevelText*");
			levelUpButton = winLoose.FindChildComponent<Button>("LevelUp/GetRewardButton*");
			
			// Any subscription status other than 2 hides the VIP button; ShowAward uses the same
			// check to decide whether to show the doubled amounts.
			if (LobbyNet.instance.CurrentProfile.GetSubscriptionStatus() != 2)
				vipImage.SetActive(false);
		}

		/// <summary>
		/// Clearing instance makes later UpdateAward calls do nothing once the window is gone.
		/// </summary>
		void OnDestroy()
		{
			instance = null;
		}

		private static MatchResultWindow instance;

		/// <summary>
		/// The award is not stored, so a call made while no window exists is simply dropped.
		/// </summary>
		public static void UpdateAward(MatchAward matchAward)
		{
			if (instance == null)
				return;
			instance.StartCoroutine(instance.ShowAward(matchAward));
		}

		private UserTables profile;

		/// <summary>
		/// Waits until StartShowWindowLogic has fully faded in the main window, then runs the award
		/// sequence. League info runs in parallel, while currency, experience, chest and level-up
		/// follow one after another.
		/// </summary>
		private IEnumerator ShowAward(MatchAward matchAward)
		{
			while (canvasGroup.alpha < 1)
				yield return new WaitForEndOfFrame();
			
			DownloadChestIcon(matchAward.leagueAwardActiveExtractor);

			StartCoroutine(ShowLeagueInfo());
			
			awardWaitTextObject.SetActive(false);
			
			awardBack.SetActive(true);
			// The award background fades in while easing from x -480 to 0.
			StartCoroutine(ShowCanvasGroupElement(awardBackCanvasGroup, 0.8f));
			Vector3 oldPos = awardBack.transform.localPosition;
			StartCoroutine(LerpElementPos(
				awardBack, 
				new Vector3(-480, oldPos.y, oldPos.z), 
				new Vector3(0, oldPos.y, oldPos.z),
				1));

			yield return new WaitForSeconds(2);

			int softCurrencyn = 0;
			int experiencen = 0;
			
			// Enumerable.First throws if the item list has no entry with either name.
			ulong experienceId = LobbyNet.instance.Items.item.First(i => i.name == "experience");
			ulong softCurrencyId = LobbyNet.instance.Items.item.First(i => i.name == "soft currency");

			// Each received bundle contributes every line of its contents, multiplied by the award
			// amount and rounded. For example, a bundle holding 50 soft currency awarded with
			// amount 2 adds 100.
			foreach (var award in matchAward.receivedAwards) 
			{
					foreach (var info in LobbyNet.instance.Items.bundleContent.data)
					if (info.bundle == award.bundle)
					{
						if (info.item == experienceId)
							experiencen += Mathf.RoundToInt(info.amount * award.amount);
						else if (info.item == softCurrencyId)
							softCurrencyn += Mathf.RoundToInt(info.amount * award.amount);
					}
				
			}

			bool isVip = LobbyNet.instance.CurrentProfile.GetSubscriptionStatus() == 2;

			softCurrencyImage.SetActive(true);
			yield return ThrowElement(softCurrencyImage, softCurrencyCanvasGroup, new Vector3(3, 3, 3), Vector3.one);
			yield return new WaitForSeconds(0.5f);

			// The VIP line counts up to double the base amount, so 100 base shows 200.
			yield return StartCoroutine(LerpText(softCurrency, 0, softCurrencyn, 5));
			if (isVip) {
				yield return new WaitForSeconds(0.3f);
				yield return StartCoroutine(LerpText(vipSoftCurrency, 0, softCurrencyn * 2, 5));
			}

			yield return new WaitForSeconds(1);
			experienceImage.SetActive(true);
			yield return ThrowElement(experienceImage, experienceCanvasGroup, new Vector3(3, 3, 3), Vector3.one);
			yield return new WaitForSeconds(0.5f);

			yield return StartCoroutine(LerpText(experience, 0, experiencen, 5));
			if (isVip) {
				yield return new WaitForSeconds(0.3f);
				yield return StartCoroutine(LerpText(vipExperience, 0, experiencen * 2, 5));
			}

			yield return new WaitForSeconds(1);

			// The chest step runs only for the winning side.
			if (teamWin)
				StartCoroutine(instance.ShowChest(matchAward.leagueAwardActiveExtractor));

			yield return new WaitForSeconds(1);
			
			// Runs after the other award steps so the level-up popup appears last.
			TryShowLevelUp();
		}

		/// <summary>
		/// Compares the rating stored in profile with the lobby's current one. Progress is where a
		/// score sits between the league's decrease and increase thresholds: with 1000 and 1500, a
		/// score of 1250 gives 0.5. In league 9 both progresses are fixed at 1 and the next-league
		/// slot is hidden.
		/// </summary>
		IEnumerator ShowLeagueInfo()
		{
			ulong userId = GameMatch.instance.localUserID;
			Rating userRatingBeforeMatch = profile.rating.GetCopy(userId);
			Rating userRatingAfterMatch = LobbyNet.instance.Users.rating.GetCopy(userId);
			
			League league = LobbyNet.instance.Items.league.GetCopy(userRatingBeforeMatch.league);
			float startProgress = userRatingBeforeMatch.league == 9 ? 
				1 : 
				Mathf.InverseLerp(
					league.decreaseRating,
					league.increaseRating,
					userRatingBeforeMatch.score);
			
			float finishProgress = userRatingBeforeMatch.league == 9 ? 
				1 : 
				Mathf.InverseLerp(
					league.decreaseRating,
					league.increaseRating,
					userRatingAfterMatch.score);

			// Capped at 9, so league 9 looks up its own sprite as the next one.
			int nextLeagueIndex = (int)userRatingBeforeMatch.league + 1;
			if (nextLeagueIndex > 9)
				nextLeagueIndex = 9;
			
			RefreshLeaguesValues((int)userRatingBeforeMatch.league, nextLeagueIndex, startProgress);
			currentRatingText.text = userRatingBeforeMatch.score.ToString();

			// League 1 shows no drop threshold, and league 9 no required threshold below.
			if (userRatingBeforeMatch.league == 1)
				dropRatingText.enabled = false;
			else
				dropRatingText.text = league.decreaseRating.ToString();
			
			if (userRatingBeforeMatch.league == 9)
				requiredRatingText.enabled = false;
			else
				requiredRatingText.text = league.increaseRating.ToString();

			if (userRatingBeforeMatch.league == 9) {
				nextLeague.SetActive(false);
				nextLeagueImage.enabled = false;
			}

			// On a rerun after a league change the group is already at alpha 1, so this returns at
			// once.
			yield return ShowCanvasGroupElement(leagueCanvasGroup);
			yield return new WaitForSeconds(0.7f);
			// The rating count-up is not awaited and runs alongside the progress bar.
			StartCoroutine(LerpText(currentRatingText, userRatingBeforeMatch.score, userRatingAfterMatch.score, 1.33f));


			yield return StartCoroutine(StartLeagueProgressBarLogic(startProgress, finishProgress));

			// On a league change the popup is shown, the new league is written into the snapshot,
			// and the panel reruns with that league's thresholds. The snapshot still holds the old
			// score, so the bar animates again from the old score to the new one. The second run
			// finds equal leagues and stops.
			if (userRatingBeforeMatch.league != userRatingAfterMatch.league) {
				StartCoroutine(ShowLeagueWindow((int)userRatingBeforeMatch.league, (int)userRatingAfterMatch.league));

				userRatingBeforeMatch.league = userRatingAfterMatch.league;
				profile.rating.AddReplace(userId, userRatingBeforeMatch);

				StartCoroutine(ShowLeagueInfo());
			}
		}
		
		/// <summary>
		/// A higher index counts as an increase and a lower one as a decrease. The window text is
		/// followed by the new league number.
		/// </summary>
		IEnumerator ShowLeagueWindow(int prevLeague, int currentLeague)
		{
			var currentLeagueSprite = UnityEngine.Resources.Load<Sprite>(LeaguesSpritesPath + currentLeague);
			currentLeagueWindowImage.sprite = currentLeagueSprite;

			if (prevLeague < currentLeague)
			{
				leagueWindowText.text = $"{LocalizationManager.instance.GetLocalizedValue("LeagueIncreased")} {currentLeague}";
				leagueWindowCongratulations.SetActive(true);
				leagueWindowLeftdown.SetActive(false);
			}
			else
			{
				leagueWindowText.text = $"{LocalizationManager.instance.GetLocalizedValue("LeagueDecreased")} {currentLeague}";
				leagueWindowCongratulations.SetActive(false);
				leagueWindowLeftdown.SetActive(true);
			}
			
			leagueWindow.SetActive(true);
			yield return StartCoroutine(ThrowElement(
				leagueWindow, leagueWindowCanvasGroup, new Vector3(3, 3, 3), Vector3.one));
			
			yield return new WaitForSeconds(0.5f);
			
			currentLeagueWindowImageObject.SetActive(true);
			yield return StartCoroutine(ThrowElement(
				currentLeagueWindowImageObject, 
				currentLeagueWindowImageCanvasGroup, 
				new Vector3(3, 3, 3), 
				Vector3.one));
		}

		/// <summary>
		/// If no sprite exists for the next index, the next-league slot is hidden instead.
		/// </summary>
		void RefreshLeaguesValues(int currentLeagueIndex, int nextLeagueIndex, float progress)
		{
			var currentLeagueSprite = UnityEngine.Resources.Load<Sprite>(LeaguesSpritesPath + currentLeagueIndex);
			var nextLeagueSprite = UnityEngine.Resources.Load<Sprite>(LeaguesSpritesPath + nextLeagueIndex);

			currentLeagueImage.sprite = currentLeagueSprite;

			if (nextLeagueSprite != null)
				nextLeagueImage.sprite = nextLeagueSprite;
			else
				nextLeague.SetActive(false);
			
			leagueProgressBar.value = progress;
		}

		/// <summary>
		/// Moves the bar from start to finish linearly over about 1.33 seconds, since the step is
		/// 0.75 per unscaled second.
		/// </summary>
		IEnumerator StartLeagueProgressBarLogic(float startProgress, float finishProgress)
		{
			float currentValue = 0;

			while (currentValue < 1) {
				leagueProgressBar.value = Mathf.Lerp(startProgress, finishProgress, currentValue);
				currentValue = Mathf.MoveTowards(currentValue, 1, Time.unscaledDeltaTime * 0.75f);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Eases toward the target by a share of the remaining gap each frame and stops once the
		/// rounded value reaches it. Going from 0 to 100 at speed 5 with 0.02 s frames, the shown
		/// values run 10, 19, 27 and so on.
		/// </summary>
		IEnumerator LerpText(Text text, int startValue, int endValue, float speedMultiplier)
		{
			float currentValue = startValue;
			do {
				currentValue = Mathf.Lerp(currentValue, endValue, Time.unscaledDeltaTime * speedMultiplier);
				int val = Mathf.RoundToInt(currentValue);
				text.text = val.ToString();
				if (val == endValue)
					yield break;
				yield return new WaitForEndOfFrame();
			} while (!currentValue.Equals(endValue));
			text.text = endValue.ToString();
		}

		/// <summary>
		/// A nonzero extractor id shows the received chest. Otherwise the no-slots chest appears
		/// only when every possession slot already holds an extractor. Any empty slot means nothing
		/// is shown.
		/// </summary>
		IEnumerator ShowChest(ulong leagueAwardActiveExtractor)
		{
			if (leagueAwardActiveExtractor != 0uL)
			{
				reseivedChest.SetActive(true);
				yield return StartCoroutine(ThrowElement(reseivedChest, reseivedChestCanvasGroup, new Vector3(4, 4, 4), Vector3.one));
				yield break;
			}

			foreach (int slot in LobbyNet.instance.CurrentProfile.ExtractorPossessionsSlots)
				if (LobbyNet.instance.CurrentProfile.QueryExtractor(slot) == null)
					yield break;

			noSlotsChest.SetActive(true);
			yield return StartCoroutine(ThrowElement(noSlotsChest, noSlotsChestCanvasGroup, new Vector3(4, 4, 4), Vector3.one));
 		}

		/// <summary>
		/// Scales and fades over a quarter second of unscaled time, fading out instead when
		/// alphaInverse is set. The lines after the loop apply t = 1, so the element always ends
		/// exactly at endScale and full or zero alpha.
		/// </summary>
		IEnumerator ThrowElement(GameObject obj, CanvasGroup objCanvasGroup, Vector3 startScale, Vector3 endScale, bool alphaInverse = false)
		{
			float t = 0;
			while (t < 1)
			{
				obj.transform.localScale = Vector3.Lerp(startScale, endScale, t);
				objCanvasGroup.alpha = alphaInverse ? 1 - t : t;
				t = Mathf.Min(t + Time.unscaledDeltaTime * 4, 1);
				yield return new WaitForEndOfFrame();
			}

			obj.transform.localScale = Vector3.Lerp(startScale, endScale, t);
			objCanvasGroup.alpha = alphaInverse ? 1 - t : t;
		}

		/// <summary>
		/// Turns the blur on every frame once the match is finished. The rest waits until the match
		/// result has been received and then runs only once.
		/// </summary>
		void Update()
		{
			if (!GameMatch.instance.IsFinished()) {
				return;
			}

			BlurEffect.Enabled = true;

			if (showWindowCoroutineStarted || !GameMatch.instance.matchResultRecieved) 
				return;
			
			ClientAnalytics.instance.SendEvent(
				new GameEvent(
				"matchFinish")
					.AddParam("match", LobbyNet.instance.CurrentMatchId)
					.AddParam("duration", GameMatch.instance.GetMatchSeconds()));
			
			showWindowCoroutineStarted = true;

			// Scores are read from the team score table under keys 1 and 2.
			int team1score = GameMatch.instance.gamestate.matchState.teamScore.GetCopy(1).score;
			int team2score = GameMatch.instance.gamestate.matchState.teamScore.GetCopy(2).score;

			ulong playerTeam = 0;

			// A local client id of 0 leaves playerTeam at 0, which makes teamWin false.
			if (GameMatch.instance.localClientID != 0uL)
				playerTeam = GameMatch.instance.gamestate.tables.client.GetCopy(GameMatch.instance.localClientID).team;

			// Ties count as a win for both sides. With 5 to 5, a player on team 1 and a player on
			// team 2 both see a win.
			teamWin = (playerTeam == 1 && team1score >= team2score) || (playerTeam == 2 && team1score <= team2score);

			MatchResultModel.Win = teamWin;
			if (teamWin) { AwardManager.Instance.WinsCount++; }
			
			MatchResultModel.matchResultInfo.Clear();
			// Both teams are filled; the delegate picks the list for each team.
			fillMatchResultInfo(this, 1);
			fillMatchResultInfo(this, 2);
			
			StartCoroutine(StartShowWindowLogic());
		}

		private bool teamWin;

		/// <summary>
		/// Pauses the match and shows the team score panel, fading it in over about 0.67 s. After a
		/// 2 s hold it hides the panel. The lists are moved to their start x before the main window
		/// fades in, then slide in while the win or lose text fades. ShowAward waits on this main
		/// window's alpha.
		/// </summary>
		IEnumerator StartShowWindowLogic()
		{
			GameMatch.instance.pauseMode = true;

			teamWindowObject.SetActive(true);

			int team1score = GameMatch.instance.gamestate.matchState.teamScore.GetCopy(1).score;
			int team2score = GameMatch.instance.gamestate.matchState.teamScore.GetCopy(2).score;

			teamWindowLabel.text = teamWin ? "Победа!" : "Поражение!";

			MatchResultModel.TotalScoreTeam1 = team1score;
			MatchResultModel.TotalScoreTeam2 = team2score;

			teamWindow1Score.text = team1score.ToString();
			teamWindow2Score.text = team2score.ToString();

			teamWindowWin.SetActive(teamWin);
			teamWindowLose.SetActive(!teamWin);

			yield return StartCoroutine(ShowCanvasGroupElement(teamWindowCanvasGroup, 1.5f));

			yield return new WaitForSeconds(2f);
			teamWindowObject.SetActive(false);

			foreach (PlayerList list in lists)
				ResetPlayerListPos(list);

			win.SetActive(teamWin);
			lose.SetActive(!teamWin);
			matchResultWindowObject.SetActive(true);
			
			yield return StartCoroutine(ShowCanvasGroupElement(canvasGroup, 2)); 
	
			yield return new WaitForSeconds(0.8f);

			foreach (PlayerList list in lists)
				StartCoroutine(MovePlayerList(list));
			StartCoroutine(ShowCanvasGroupElement(teamWin ? winTextCanvasGroup : loseTextCanvasGroup, 2));
		}

		/// <summary>
		/// Raises alpha by unscaled time times speed, so speed 2 takes 0.5 s from zero. It ends at
		/// once if alpha is already 1.
		/// </summary>
		IEnumerator ShowCanvasGroupElement(CanvasGroup group, float speedMultiplier = 1)
		{
			while (group.alpha < 1) {
				group.alpha = Mathf.Min(group.alpha + Time.unscaledDeltaTime * speedMultiplier, 1);
				if (group.alpha >= 1)
					break;
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Places the element at startPos, then each frame moves it a fifth-per-second share of the
		/// remaining distance toward endPos.
		/// </summary>
		IEnumerator LerpElementPos(GameObject obj, Vector3 startPos, Vector3 endPos, float speedMultiplier = 1)
		{
			obj.transform.localPosition = startPos;

			while(!obj.transform.localPosition.Equals(endPos)) {
				obj.transform.localPosition = Vector3.Lerp(obj.transform.localPosition, endPos, Time.unscaledDeltaTime * 5);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// A zero id means no chest. Otherwise the active extractor record leads to the item whose
		/// name selects the icon.
		/// </summary>
		void DownloadChestIcon(ulong leagueAwardActiveExtractorId)
		{
			if (leagueAwardActiveExtractorId == 0uL)
				return;

			var activeExtractor = LobbyNet.instance.Users.activeExtractor.GetCopy(leagueAwardActiveExtractorId);

			var extractorName = ItemsManager.Instance.GetItemById(activeExtractor.extract).name;
			chestIcon.DownloadIcon(extractorName, ResourceType.Extract);
		}

		/// <summary>
		/// Only x is reset; y and z keep their current values.
		/// </summary>
		void ResetPlayerListPos(PlayerList list)
		{
			Vector3 oldPos = list.list.transform.localPosition;
			list.list.transform.localPosition = new Vector3(list.startPos, oldPos.y, oldPos.z);
		}

		/// <summary>
		/// Eases x toward endPos the same way LerpElementPos does, leaving y and z unchanged.
		/// </summary>
		IEnumerator MovePlayerList(PlayerList list)
		{
			while(!list.list.transform.localPosition.x.Equals(list.endPos)) {
				Vector3 oldPos = list.list.transform.localPosition;
				list.list.transform.localPosition = new Vector3(
					Mathf.Lerp(oldPos.x, list.endPos, Time.unscaledDeltaTime * 5), oldPos.y, oldPos.z);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Shows the lowest pending level, removes it from the pending set and returns true, or
		/// returns false when none remain. Each button press calls this again: pending levels 5 and
		/// 4 show 4 then 5, and the third press hides the popup.
		/// </summary>
		bool TryShowLevelUp()
		{
			if (AwardManager.Instance.NotShownLevelUpAward.Count != 0)
			{
				int level = AwardManager.Instance.NotShownLevelUpAward.Keys.Min();

				levelUpLevelLabel.text = level.ToString();
				levelUpCanvasGroup.alpha = 0;
				levelUpCanvasGroup.blocksRaycasts = true;

				StartCoroutine(ShowCanvasGroupElement(levelUpCanvasGroup));
				StartCoroutine(ThrowElement(
					levelUpTransform.gameObject, 
					levelUpCanvasGroup, 
					new Vector3(3, 3, 3), 
					Vector3.one));

				// The listener is replaced on each call so handlers do not pile up across repeated
				// popups.
				levelUpButton.onClick.RemoveAllListeners();
				levelUpButton.onClick.AddListener(() => {
					if (!TryShowLevelUp())
					{
						levelUpCanvasGroup.blocksRaycasts = false;
						StartCoroutine(ThrowElement(
							levelUpTransform.gameObject, 
							levelUpCanvasGroup, 
							Vector3.one, 
							new Vector3(1.3f, 1.3f, 1.3f), 
							true));
					}
				});

				AwardManager.Instance.NotShownLevelUpAward.Remove(level);
				return true;
			}

			return false;
		}
	}
}
