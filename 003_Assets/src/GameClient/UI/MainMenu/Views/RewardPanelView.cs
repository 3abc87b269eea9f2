/*
 * Runs an animated reward panel with three modes: match award, custom award and level-up award.
 * Each mode is opened and closed by setting a bool of the same name on the Animator. Awake finds
 * the child widgets by path pattern and adds the fixed button listeners. Each Show method fills an
 * item grid from one prefab and rebinds the panel's own Button, so a click on the panel closes or
 * confirms the mode shown last. ShowMatchAward takes its totals from AwardManager's not-shown
 * collections and the user model, then starts a coroutine that animates the level bar from the
 * pre-award XP up to the current XP.
 */
using System.Collections;
using System.Collections.Generic;
using static Common.Lobby.Protocol.L2C;
using GameClient.Audio;
using GameClient.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu.Views
{
	public sealed class RewardPanelView : MonoBehaviour, IReferencingObject
	{
		private Controllers.RewardPanelController controller;

		private Animator animator;
		private Button getCustomAwardButton;
		private Button malevichButton;
		private Button getLevelUpAwardButton;
		private Button getButtonRewardButton;

		private Text levelBeforeRewardText;
		private Text receivedSoftCurrencyText;
		private Text matchesCountText;
		private Text winsCountText;
		private Text levelUpReceivedLevelText;
		private Text matchAwardReceivedLevelText; 
		private Text xpAmountText; 

		private Scrollbar levelProgressBar;

		private GameObject itemPrefab;
		private Transform battleRewardGrid;
		private Transform customRewardGrid;

		
		/// <summary>
		/// Reads the controller from MainMenuApplication.Instance, so this can only run once that
		/// singleton and its Controller exist.
		/// </summary>
		public void InitReferences()
		{
			controller = MainMenuApplication.Instance.Controller.RewardPanelController;
		}

		private void Awake()
		{
			animator = GetComponent<Animator>();

			receivedSoftCurrencyText = transform.FindChildComponent<Text>("BattleReward*/Texts*/Currency*/SoftCurrencyText*");
			levelBeforeRewardText = transform.FindChildComponent<Text>("BattleReward*/Level*");
			levelProgressBar = transform.FindChildComponent<Scrollbar>("BattleReward*/Scrollbar*");

			getCustomAwardButton = transform.FindChildComponent<Button>("CustomReward*/GetCustomRewardButton*");

			itemPrefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MainMenu/RewardItem");
			
			battleRewardGrid = transform.FindChildComponent<Transform>("BattleReward*/ItemsScrollRect*/ItemsGrid*");
			customRewardGrid = transform.FindChildComponent<Transform>("CustomReward*/ItemsScrollView*/ItemsGrid*");

			matchesCountText = transform.FindChildComponent<Text>("BattleReward*/Texts*/MatchesCountText*");
			winsCountText = transform.FindChildComponent<Text>("BattleReward*/Texts*/WinsCount*");
			xpAmountText = transform.FindChildComponent<Text>("BattleReward*/Xp*/Text*");
			
			getLevelUpAwardButton = transform.FindChildComponent<Button>("LevelUpReward*/GetRewardButton*");
			levelUpReceivedLevelText = transform.FindChildComponent<Text>("LevelUpReward*/ReceivedLevelText*");
			matchAwardReceivedLevelText = transform.FindChildComponent<Text>("BattleReward*/Texts*/ReceivedLevelsText*");
			
			getButtonRewardButton = transform.FindChildComponent<Button>("BattleReward*/OkButton*");

			// This is the Button on the panel's own GameObject. Every Show method clears its
			// onClick and binds a new action, so it always carries the action of the latest
			// rebinding.
			malevichButton = GetComponent<Button>();
			
			// This runs once per component lifetime. UnityEvent.AddListener accepts duplicates, so
			// a second call would fire each handler twice.
			BindInteractiveElements();
		}

		private void BindInteractiveElements()
		{
			// This only lowers the CustomAward bool. The caller's onOkButtonClick is not called
			// here, because it lives on the panel button.
			getCustomAwardButton.onClick.AddListener(() =>
			{
				animator.SetBool("CustomAward", false);
				AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
			});

			// The OK button forwards to whatever the panel button holds at click time, so it
			// follows each later rebinding.
			getButtonRewardButton.onClick.AddListener(() => { malevichButton.onClick.Invoke(); });
		}

		/// <summary>
		/// Reads the not-shown match and level-up collections of AwardManager but does not clear
		/// them; only WinsCount is reset here.
		/// </summary>
		public void ShowMatchAward()
		{
			ClearMatchAwardGrid();

			var allReceivedExperience = 0;
			var allReceivedSoftCurrency = 0;
			var levelBeforeAward = GetLevelBeforeAward();

			foreach (var individualReceivedExperience in AwardManager.Instance.NotShownMatchAwardExperience.Values)
			{
				allReceivedExperience += individualReceivedExperience;
			}

			foreach (var individualReceivedSoftCurrency in AwardManager.Instance.NotShownMatchAwardSoftCurrency.Values)
			{
				allReceivedSoftCurrency += individualReceivedSoftCurrency;
			}

			// The pre-award XP is the current XP minus the summed not-shown match XP. For example,
			// Experience 1200 with entries of 150 and 100 gives 950.
			var xpBeforeAward = MainMenuApplication.Instance.Model.UserInfoModel.Experience - allReceivedExperience;
			
			matchesCountText.text = AwardManager.Instance.NotShownMatchAward.Count.ToString();
			winsCountText.text = AwardManager.Instance.WinsCount.ToString();
			
			var receivedXp = 0;
			foreach (var xpForMatch in AwardManager.Instance.NotShownMatchAwardExperience.Values)
			{
				receivedXp += xpForMatch;
			}

			xpAmountText.text = "+" + receivedXp.ToString();
			
			var receivedLevel = MainMenuApplication.Instance.Model.UserInfoModel.UserLevel;
			
			// Shows the new level only when GetLevelBeforeAward found a lower starting level;
			// otherwise it shows "-".
			if (levelBeforeAward < receivedLevel)
			{
				matchAwardReceivedLevelText.text = receivedLevel.ToString();
			}
			else
			{
				matchAwardReceivedLevelText.text = "-";
			}
			
			AwardManager.Instance.WinsCount = 0;

			// Match rewards and level-up rewards are merged by item Id, so each item gets one grid
			// row with its amounts summed.
			var matchAwardSum = new Dictionary<ulong, ItemPossession>();
			
			foreach (var matchAward in AwardManager.Instance.NotShownMatchAward.Values)
			{
				AddItemsToMatchAwardSum(matchAward, ref matchAwardSum);
			}
			
			foreach (var levelUpAward in AwardManager.Instance.NotShownLevelUpAward.Values)
			{
				AddItemsToMatchAwardSum(levelUpAward, ref matchAwardSum);
			}

			foreach (var itemPossession in matchAwardSum)
			{
				AddItemToMatchAward(itemPossession.Value);
			}
			
			receivedSoftCurrencyText.text = string.Format("+{0}", allReceivedSoftCurrency);

			// The object is activated before the coroutine starts, because Unity cannot start
			// coroutines on an inactive GameObject. StopAllCoroutines cancels any XP animation or
			// pending callback binding left from an earlier show.
			gameObject.SetActive(true);
			StopAllCoroutines();
			animator.SetBool("MatchAward", true);

			// The bar animation runs only when the pre-award XP reaches the threshold of the
			// pre-award level. Otherwise the bar keeps its old state and only a warning is logged.
			if (xpBeforeAward >= AwardManager.Instance.LevelUpRequirements[levelBeforeAward])
			{
				ShowReceivedXp(levelBeforeAward, xpBeforeAward);
			}
			else
			{
				Debug.LogWarning(string.Format("Xp before reward < requirements for level before reward " +
				                               "({0} < {1}), XpReceiving will not show", xpBeforeAward, 
					AwardManager.Instance.LevelUpRequirements[levelBeforeAward]));
			}

			
			// This gives the panel an immediate close action. The coroutine binds the same action
			// again once the MatchAwardOpen state is reached.
			malevichButton.onClick.RemoveAllListeners();
			malevichButton.onClick.AddListener(MatchAwardClose);
		}

		/// <summary>
		/// Starts from the current level and lowers it to one below the smallest key among the
		/// not-shown level-up awards. For example, level 7 with keys 6 and 7 gives 5. With no keys,
		/// the current level is returned unchanged.
		/// </summary>
		private int GetLevelBeforeAward()
		{
			var levelBeforeAward = MainMenuApplication.Instance.Model.UserInfoModel.UserLevel;
			
			foreach (var shownLevel in AwardManager.Instance.NotShownLevelUpAward.Keys)
			{
				if (shownLevel - 1 < levelBeforeAward)
				{
					levelBeforeAward = shownLevel - 1;
				}
			}
			return levelBeforeAward;
		}
		
		/// <summary>
		/// Each ShowCustomAward overload clears the custom grid and fills it. It then raises
		/// CustomAward and defers binding the callback until the opening animation has played.
		/// </summary>
		public void ShowCustomAward(ItemPossession[] award, System.Action onOkButtonClick)
		{
			StopAllCoroutines();
			
			ClearCustomRewardGrid();
			
			foreach (var itemPossession in award)
			{
				AddItemCustomReward(itemPossession);
			}

			animator.SetBool("CustomAward", true);
			
			ReinitMalevichCallback(onOkButtonClick);
		}
		
		/// <summary>
		/// Each ItemAmount becomes an ItemPossession through an ItemsManager lookup by item id,
		/// with possession id 0.
		/// </summary>
		public void ShowCustomAward(BuyBundleResult buyBundles, System.Action onOkButtonClick)
		{
			StopAllCoroutines();
			
			ClearCustomRewardGrid();

			ItemPossession itemPossession;

			foreach (ItemAmount itemAmount in buyBundles.ItemAmount)
			{
				itemPossession =  new ItemPossession(
					ItemsManager.Instance.GetItemInfoById(itemAmount.item), itemAmount.amount, 0);
				AddItemCustomReward(itemPossession);
			}

			animator.SetBool("CustomAward", true);
			
			ReinitMalevichCallback(onOkButtonClick);
		}

		public void ShowCustomAward(TakeExtractedContentResult buyBundles, System.Action onOkButtonClick)
		{
			StopAllCoroutines();
			
			ClearCustomRewardGrid();

			ItemPossession itemPossession;

			foreach (ItemAmount itemAmount in buyBundles.ItemAmount)
			{
				itemPossession =  new ItemPossession(
					ItemsManager.Instance.GetItemInfoById(itemAmount.item), itemAmount.amount, 0);
				AddItemCustomReward(itemPossession);
			}

			animator.SetBool("CustomAward", true);
			
			ReinitMalevichCallback(onOkButtonClick);
		}

		/// <summary>
		/// Both the panel button and the level-up get button call onOkButtonClick, but only the get
		/// button plays the click sound. Listeners are cleared first so that repeated calls do not
		/// stack.
		/// </summary>
		public void ShowLevelUpAward(int receivedLevel, IItemPossession[] award, System.Action onOkButtonClick)
		{
			StopAllCoroutines();
			
			levelUpReceivedLevelText.text = receivedLevel.ToString();
			animator.SetBool("LevelUpAward", true);
			
			malevichButton.onClick.RemoveAllListeners();
			malevichButton.onClick.AddListener(() => { onOkButtonClick(); });
			
			getLevelUpAwardButton.onClick.RemoveAllListeners();

			getLevelUpAwardButton.onClick.AddListener(() =>
			{
				onOkButtonClick();
				AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
			});
		}

		public void MatchAwardClose()
		{
			animator.SetBool("MatchAward", false);
		}

		public void CloseCustomAward()
		{ 
			animator.SetBool("CustomAward", false); 
		}

		/// <summary>
		/// Lowers MatchAward as well as LevelUpAward, so both panels close together.
		/// </summary>
		public void LevelUpAwardClose()
		{	
			animator.SetBool("LevelUpAward", false);
			animator.SetBool("MatchAward", false);
		}

		private void ShowReceivedXp(int levelBeforeReward, int xpBeforeReward)
		{
			// The third argument, 5, is animSpeed, which scales how fast the XP steps grow.
			StartCoroutine(ShowXpReceivingProcess(levelBeforeReward, xpBeforeReward, 5));
		}

		private void AddItemToMatchAward(ItemPossession itemPossession)
		{
			AddItemToAward(itemPossession, battleRewardGrid);
		}

		private void AddItemCustomReward(ItemPossession itemPossession)
		{
			AddItemToAward(itemPossession, customRewardGrid);
		}

		private void ClearMatchAwardGrid()
		{
			ClearItemsGrid(battleRewardGrid);
		}
		
		private void ClearCustomRewardGrid()
		{
			ClearItemsGrid(customRewardGrid);
		}

		private void AddItemToAward(ItemPossession itemPossession, Transform itemsGrid)
		{
			var item = Instantiate(itemPrefab);
			// Passing false for worldPositionStays lets the grid's layout place the item in its
			// own local space.
			item.transform.SetParent(itemsGrid, false);

			var icon = item.transform.FindChildComponent<DownloadableIcon>("ImageFill*/Image*");
			icon.DownloadIcon(itemPossession);

			var counter = item.transform.FindChildComponent<Text>("CounterText*");
			counter.text = itemPossession.Amount.ToString();
			
			var name = item.transform.FindChildComponent<Text>("NameText*");
			name.text = LocalizationManager.instance.GetLocalizedValue(itemPossession.Name );
		}

		private void ClearItemsGrid(Transform itemsGrid)
		{
			// Destroy is deferred to the end of the frame, so the old children still exist while
			// the grid is refilled in the same call.
			foreach (Transform item in itemsGrid)
			{
				Destroy(item.gameObject);
			}
		}

		/// <summary>
		/// The bar fraction is (xp − req[level]) / (req[level+1] − req[level]). For example,
		/// req[5]=800, req[6]=1000 and 950 XP give 150/200 = 0.75. If level+1 has no entry, the
		/// range is zero and the bar is drawn full.
		/// </summary>
		private IEnumerator ShowXpReceivingProcess(int levelBeforeReward, int xpBeforeReward, int animSpeed)
		{
			var xpRequirements = AwardManager.Instance.LevelUpRequirements;

			var currentShowedLevel = levelBeforeReward;
			var gainedXp = MainMenuApplication.Instance.Model.UserInfoModel.Experience - xpBeforeReward;
			var xpRequirementsForLevelBeforeReward = xpRequirements.ContainsKey(levelBeforeReward) ? xpRequirements[levelBeforeReward] : 0;
			var xpRequirementsForNextLevel = xpRequirements.ContainsKey(levelBeforeReward + 1) ? xpRequirements[levelBeforeReward + 1] : xpRequirements[levelBeforeReward];

			levelBeforeRewardText.text = string.Format("уровень: {0}", levelBeforeReward);

			var userXpForNextLevelBeforeReward = (float)xpBeforeReward - xpRequirementsForLevelBeforeReward;
			var xpRequiredForNextLevel = (float)xpRequirementsForNextLevel - xpRequirementsForLevelBeforeReward;
			SetUserXpProgressbar(userXpForNextLevelBeforeReward, xpRequiredForNextLevel);
			
			// Waits for the Animator's MatchAwardOpen state before counting XP, so the counting is
			// visible.
			while (!animator.GetCurrentAnimatorStateInfo(0).IsName("MatchAwardOpen"))
			{
				yield return null;
			}
			
			malevichButton.onClick.RemoveAllListeners();
			malevichButton.onClick.AddListener(() => { MatchAwardClose(); });
			
			// XP gained animation
			var xpLeft = gainedXp;
			var allAnimTime = 0f;
			var deltaXp = 0;

			// Each step grows with the square of the scaled elapsed time and is truncated to an
			// int. At 60 fps with animSpeed 5, allAnimTime is n/12 after n frames and the step is
			// n²/1728. Steps therefore stay 0 until about frame 42, which is about 0.7 s.
			while (xpLeft > 0)
			{
				allAnimTime += Time.deltaTime * animSpeed;
				deltaXp = (int)(Time.deltaTime * animSpeed * allAnimTime * allAnimTime);
				
				xpLeft -= deltaXp;
				// Trims the overshoot on the last step, so exactly gainedXp is added in total.
				if (xpLeft < 0)
				{
					deltaXp += xpLeft;
				}
				
				userXpForNextLevelBeforeReward += deltaXp;
				
				// When the range is filled and the table has the next level, the shown level
				// advances. The excess is carried into the new range only if a level after that
				// also exists. Otherwise, on a later pass, the else branch pins both values to the
				// level's requirement, so the bar reads full.
				if (userXpForNextLevelBeforeReward >= xpRequiredForNextLevel)
				{
					if (xpRequirements.ContainsKey(currentShowedLevel + 1))
					{
						currentShowedLevel += 1;
						if (xpRequirements.ContainsKey(currentShowedLevel + 1))
						{
							userXpForNextLevelBeforeReward -= xpRequiredForNextLevel;
							xpRequiredForNextLevel = xpRequirements[currentShowedLevel + 1] - xpRequirements[currentShowedLevel];
						}	
					}
					else
					{
						if (userXpForNextLevelBeforeReward != xpRequirements[currentShowedLevel])
						{
							userXpForNextLevelBeforeReward = xpRequiredForNextLevel = xpRequirements[currentShowedLevel];
						}
					}
					
					levelBeforeRewardText.text = string.Format("уровень: {0}", currentShowedLevel);
				}
				
				SetUserXpProgressbar(userXpForNextLevelBeforeReward, xpRequiredForNextLevel);
				
				yield return null;
			}
		}
		
		private void SetUserXpProgressbar(float xpToShow, float xpForNextLevel)
		{
			// A zero range shows a full bar, which also avoids dividing by zero.
			if (xpForNextLevel == 0)
			{
				levelProgressBar.size = 1;
				return;
			}
			
			levelProgressBar.size = xpToShow / xpForNextLevel;
		}

		private void ReinitMalevichCallback(System.Action action)
		{
			StartCoroutine(InitMalevichCallbackAfterCustomRewardAnim(action));
		}
		
		/// <summary>
		/// Waits for the LevelUpOpen state, then loops while its normalizedTime is below the
		/// state's length. Until then the panel button keeps its previous listeners. A later Show's
		/// StopAllCoroutines cancels the pending binding.
		/// </summary>
		private IEnumerator InitMalevichCallbackAfterCustomRewardAnim(System.Action action)
		{
			while (!animator.GetCurrentAnimatorStateInfo(0).IsName("LevelUpOpen"))
			{
				yield return null;
			}

			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < animator.GetCurrentAnimatorStateInfo(0).length)
			{
				yield return null;
			}
			
			malevichButton.onClick.RemoveAllListeners();
			malevichButton.onClick.AddListener(() => action());
		}

		/// <summary>
		/// The first entry keeps its data while amounts are summed and the latest PossessionId is
		/// used. For example, Id 42 with amounts 3 and then 2 becomes a single entry of 5.
		/// </summary>
		private void AddItemsToMatchAwardSum(
			List<ItemPossession> items, ref Dictionary<ulong, ItemPossession> matchAwardSum)
		{
			foreach (var item in items)
			{
				if (matchAwardSum.ContainsKey(item.Id))
				{
					matchAwardSum[item.Id] = new ItemPossession(item, 
						item.Amount + matchAwardSum[item.Id].Amount, item.PossessionId);
				}
				else
				{
					matchAwardSum[item.Id] = item;
				}
			}
		}
	}
}
