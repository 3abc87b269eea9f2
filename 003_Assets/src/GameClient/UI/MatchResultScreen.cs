/*
 * Drives a match result screen built from a canvas prefab: Awake wires its navigation and match
 * buttons and creates six player labels from a template. Update runs a countdown to the next
 * match, keeps nickname labels over world positions and switches between the team view and the
 * player view as the page index changes. Entering the player page calls FillPlayerInfo, which
 * clears the spawned player objects, nicknames and any running coroutines. The static result
 * dictionary and statistics are shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using GameClient.Audio;
using GameClient.Managers;
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI {
	public class MatchResultScreen : MonoBehaviour {
		private const int PlayersCount = 6;

		public static bool win;
		public static ulong startTeam;
		private readonly List<Transform> playerLabels = new List<Transform>();

        private readonly List<GameObject> playerGameObjects = new List<GameObject>(PlayersCount);

        private readonly List<NickName> playerNickNameObjects = new List<NickName>(PlayersCount);

		private Text nextMatchText;

		private Camera cam;

		private int screenIndex;

        private GameObject matchResultsObject;
	
        private GameObject teamObject;

	    private GameObject playerObject;

        /// <summary>
        /// Countdown in seconds, decreased by unscaled time so a paused time scale does not stop
        /// it.
        /// </summary>
        private float timeBeforeStartMatch = 20000;

		public static Dictionary<ulong, PlayerInfo[]> matchResultInfo = new Dictionary<ulong, PlayerInfo[]>();

		public static PlayerStatistics playerStatistics = new PlayerStatistics();

		public class PlayerInfo {
			public string name;
			public int kills;
			public int deaths;
			public int assists;
			public int score;
			public bool selected;
			public string skin;
			public string weapon;
			public Item[] items;

			public class Item {
				public EquipmentSlot slot;
				public string name;
			}
		}

        private class NickName
        {
            public Vector3 worldPos;
            public GameObject gameObject;
        }

		public class PlayerStatistics {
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

            [System.Flags]
            public enum Achievement
            {
                Reaper = 1 << 0,
                Runner = 1 << 1,
                LowerThanGrass = 1 << 2,
                Rambo = 1 << 3,
                Fighter = 1 << 4,
                Juggernaut = 1 << 5,
                Dancer = 1 << 6,
                TrueStory = 1 << 7,
                MotherTeresa = 1 << 8,
                KillingMachine = 1 << 9,
                Punisher = 1 << 10,
                TrueSurviver = 1 << 11,
                Loafer = 1 << 12,
                MyFirstGame = 1 << 13,
                Freshmeat = 1 << 14,
                Cowboy = 1 << 15,
                Miser = 1 << 16
            }
		}

        private int prevScreenIndex = -1;

		private void Awake()
		{
            matchResultsObject = Instantiate(UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MatchResultCanvas"));
            teamObject = matchResultsObject.transform.Find("Team").gameObject;
            playerObject = matchResultsObject.transform.Find("Player").gameObject;

            // Left and right only move the index; Update clamps it to 0..2 and applies the page
            // change.
            matchResultsObject.transform.Find("LeftButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                screenIndex--;
                AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            });
		    matchResultsObject.transform.Find("RightButton").GetComponent<Button>().onClick.AddListener(() =>
		    {
		        screenIndex++;
		        AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
		    });
            matchResultsObject.transform.Find("MainMenuButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                SceneManager.LoadScene(GameConfig.ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
                AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            });
            matchResultsObject.transform.Find("MatchButton").GetComponent<Button>().onClick.AddListener(() => { 	
                SceneManager.PlayNextMatch();
                AudioManager.PlaySound(MainMenuSoundNames.GetSoundName(MainMenuSoundNames.SoundType.buttonClick));
            });
			nextMatchText = matchResultsObject.transform.Find("NextMatchText").GetComponent<Text>();

            Transform teamPlayers = teamObject.transform.Find("Players");
			var templateTr = teamPlayers.Find("[Template]");

			// Each label is a copy of the template, kept in order in playerLabels; the template is
			// destroyed afterwards so only the six copies remain.
			for (int i = 0; i < PlayersCount; i++) 
			{
				GameObject playerLabel = Instantiate(templateTr.gameObject);
				playerLabel.transform.SetParent(teamPlayers, false);
				playerLabels.Add(playerLabel.transform);
			}

			Destroy(templateTr.gameObject);
		}

	    /// <summary>
	    /// Each call copies the template at its current spot, then moves the template down by its
	    /// own height, so successive calls stack entries downward; with a 30-unit height the first
	    /// entry sits at y 0 and the second at y -30.
	    /// </summary>
	    private void AddAchievement(string s, Text template, Transform parent, Color color)
	    {
	        Text achievement = Instantiate(template);
	        RectTransform templateRectTransform = template.transform as RectTransform;
	        templateRectTransform.anchoredPosition -= new Vector2(0, templateRectTransform.rect.height);
            achievement.text = s;
	        achievement.color = color;
	        achievement.gameObject.SetActive(true);
	        achievement.transform.SetParent(parent, false);
        }
		
        private void Update()
        {
			timeBeforeStartMatch -= Time.unscaledDeltaTime;
			if (timeBeforeStartMatch > 0) {
				// Shows whole seconds rounded up, for example 4.3 seconds left displays 5.
				nextMatchText.text = "Поиск следующего боя: " + (int)(timeBeforeStartMatch + 1f);
			} 
			else if (SceneManager.State == SceneManager.LoadingState.Idle) {
				SceneManager.PlayNextMatch();
			}

            // Re-projected every frame so labels follow their world points as the camera moves.
            foreach (NickName nn in playerNickNameObjects)
		    {
                Vector3 scrPoint = cam.WorldToScreenPoint(nn.worldPos);
                RectTransform rt = nn.gameObject.GetComponent<RectTransform>();
		        rt.position = scrPoint;
		    }
            // Clamping here keeps button presses past either end from leaving the valid range
            // 0..2.
            if (screenIndex < 0) screenIndex = 0;
            else if (screenIndex > 2) screenIndex = 2;
            // Page changes are applied only once per index change, not every frame.
            if (prevScreenIndex != screenIndex)
                {
                prevScreenIndex = screenIndex;
                // Pages 0 and 1 both show the team view, so moving between them changes nothing
                // visible.
                if (screenIndex < 2)
                {
                    teamObject.SetActive(true);
                    playerObject.SetActive(false);
                }
                else
                {
                    teamObject.SetActive(false);
                    playerObject.SetActive(true);
                    FillPlayerInfo();
                }
            }
		}

        private void FillPlayerInfo()
        {
            // Also stops any character animation coroutine still waiting for its Skin child.
            StopAllCoroutines();
            foreach (GameObject playerGameObject in playerGameObjects)
            {
                Destroy(playerGameObject);
            }
            playerGameObjects.Clear();
            foreach (var nickName in playerNickNameObjects)
            {
                Destroy(nickName.gameObject);
            }
            playerNickNameObjects.Clear();
        }

        /// <summary>
        /// Polls once per frame until a child named Skin exists, then passes the result code to its
        /// Animator; it never ends on its own if Skin never appears.
        /// </summary>
        private IEnumerator PlayEndGameCharacterAnimation(Transform tr, int animationType)
        {
            var skin = tr.Find("Skin");
            while (skin == null)
            {
                yield return new WaitForEndOfFrame();
                skin = tr.Find("Skin");
            }
            skin.GetComponent<Animator>().SetInteger("winCondition", animationType);
        }

        /// <summary>
        /// Null for an unknown team or an index past that team's array, matching the lookup in
        /// MatchResultModel.
        /// </summary>
        private PlayerInfo TryGetPlayerInfo(ulong team, int index)
        {
            PlayerInfo[] results;
            if (!matchResultInfo.TryGetValue(team, out results) || results.Length <= index)
            {
                return null;
            }
            return results[index];
        }

        private GameObject CreateNickName(string nickName, GameObject canvasObject, Vector3 position)
        {
            Vector3 screenPoint = cam.WorldToScreenPoint(position);

            // The prefab is loaded on every call and a new label instance is made each time.
            GameObject nickNameRes = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/HUD/NickName");

            GameObject go = Instantiate(nickNameRes);

            RectTransform rt = go.GetComponent<RectTransform>();
            // The screen position is set after parenting, so the label starts over the given world
            // point.
            rt.SetParent(canvasObject.transform);

            rt.position = screenPoint;
            rt.GetComponent<Text>().text = nickName;

            return go;
        }

        private void ShowMatchAward()
        {
            // Reveals the award info and hides the preloader before filling in the items.
            var awardItemsParent = playerObject.transform.Find("Scroll View/Viewport/Content/MatchAward");
            var itemResource = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/MainMenu/CraftMaterial");
            var carftItemsParent = awardItemsParent.FindChildComponent<Transform>("AwardInfo*/Items");
            awardItemsParent.FindChild("AwardInfo*").gameObject.SetActive(true);
            awardItemsParent.FindChild("Preloader*").gameObject.SetActive(false);
            // These lookups index the dictionaries directly, so LastMatchId must be present in the
            // item, experience and soft currency tables or a KeyNotFoundException is thrown.
            foreach (var item in AwardManager.Instance.NotShownMatchAward[AwardManager.Instance.LastMatchId])
            {
                var newCraftItemIcon = Instantiate(itemResource);
                newCraftItemIcon.transform.SetParent(carftItemsParent, false);
                // Each item becomes an icon with its own downloaded image and an amount counter.
                newCraftItemIcon.FindChildComponent<DownloadableIcon>("ImageFill*/Image*").DownloadIcon(item);
                newCraftItemIcon.FindChildComponent<Text>("CounterText*").text = item.Amount.ToString();
            }
            awardItemsParent.FindChildComponent<Text>("AwardInfo*/ReceivedXpCount*").text = AwardManager.Instance.NotShownMatchAwardExperience[AwardManager.Instance.LastMatchId].ToString();
            awardItemsParent.FindChildComponent<Text>("AwardInfo*/ReceivedSoftCurrencyCount*").text = AwardManager.Instance.NotShownMatchAwardSoftCurrency[AwardManager.Instance.LastMatchId].ToString();
        }

   	}
}
