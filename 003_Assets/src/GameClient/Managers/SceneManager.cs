/*
 * Drives the client's scene changes through one MonoBehaviour reached via static members.
 * LoadScene stores the requested scene and type, shows a loading screen, then chains asynchronous
 * callbacks (login, profile and item requests, scene download, physics bytes) that end in
 * OnSceneLoaded. Battle loads also call Preload, which queues fixed base resources and runs the
 * weapon and clothes actions built by InitQueries; WaitResources then polls those in turn before
 * the scene counts as loaded. Shared state is static: the instance, the Idle/Loading flag that
 * blocks overlapping loads, and the arrays of temporary loader objects. An instance must exist
 * before LoadScene, and InitQueries must run before any Preload.
 */
using Common;
using Common.Debug;
using Common.Game;
using ES;
using GameClient.Analytics;
using GameClient.Inventory.Loaders;
using GameClient.Network;
using GameClient.Resources;
using GameClient.Storage;
using GameClient.UI;
using GameClient.UI.MainMenu;
using static GameClient.GameConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using ResourceManager = GameClient.Resources.ResourceManager;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameClient.Audio;
namespace GameClient.Managers
{
	public sealed class SceneManager : MonoBehaviour
	{
		/// <summary>
		/// NextGame is only a request value: LoadScene rewrites the stored type to Game straight
		/// away, so CurrentSceneType never reports NextGame. None is the field's default before any
		/// load, which Start uses to trigger the first main menu load.
		/// </summary>
		public enum SceneType
		{
			None,
			MainMenu,
			Game,
			NextGame,
			MatchResult
		}

		/// <summary>
		/// Loading is set by each accepted LoadScene and put back to Idle only by Awake, ResetLogin
		/// or the callback passed in HideLoadingScreen.
		/// </summary>
		public enum LoadingState
		{
			Idle,
			Loading
		}

		/// <summary>
		/// Returns true until the first main menu login succeeds, because isFirstStart is cleared
		/// only inside the login callback in LoadScene.
		/// </summary>
		public static bool NotLoggedIn()
		{
			return SceneManager.isFirstStart;
		}

		/// <summary>
		/// Puts State back to Idle so the next LoadScene is accepted, and stops the login coroutine
		/// if one was started through LoadScene.
		/// </summary>
		public static void ResetLogin()
		{
			SceneManager.State = SceneManager.LoadingState.Idle;
			if (SceneManager.instance != null && SceneManager.instance.loginCoroutine != null)
			{
				SceneManager.instance.StopCoroutine(SceneManager.instance.loginCoroutine);
			}
		}

		/// <summary>
		/// Merges all pending weapon objects into one fraction: each object's WeaponLoader, every
		/// WeaponModLoader and the WeaponEffectsLoader add their progress and weight, and the
		/// result is total progress over total weight. For example, weights 2 and 3 with progress 1
		/// and 3 give 4 / 5 = 0.8. A null array means nothing is pending and gives 1; a non-null
		/// array whose weights sum to zero gives 0.
		/// </summary>
		public static float LoadingWeaponsProgress()
		{
			float num = 0f;
			float num2 = 0f;
			if (SceneManager.loadingWeapons == null)
			{
				return 1f;
			}
			for (int i = 0; i < SceneManager.loadingWeapons.Length; i++)
			{
				WeaponLoader component = SceneManager.loadingWeapons[i].GetComponent<WeaponLoader>();
				num += component.AbsoluteProgress();
				num2 += component.LoadingWeight();
				WeaponModLoader[] components = SceneManager.loadingWeapons[i].GetComponents<WeaponModLoader>();
				for (int j = 0; j < components.Length; j++)
				{
					float num3;
					float num4;
					components[j].LoadingProgress(out num3, out num4);
					num += num3;
					num2 += num4;
				}
				WeaponEffectsLoader component2 = SceneManager.loadingWeapons[i].GetComponent<WeaponEffectsLoader>();
				num += component2.AbsoluteProgress;
				num2 += component2.LoadingWeight;
			}
			if (num2 > 0f)
			{
				return num / num2;
			}
			return 0f;
		}

		/// <summary>
		/// Same weighted ratio as the weapon progress, taken over the single ClothesLoader on each
		/// clothes object; a null array gives 1 and a zero total weight gives 0.
		/// </summary>
		public static float LoadingClothesProgress()
		{
			float num = 0f;
			float num2 = 0f;
			if (SceneManager.loadingClothes == null)
			{
				return 1f;
			}
			for (int i = 0; i < SceneManager.loadingClothes.Length; i++)
			{
				ClothesLoader component = SceneManager.loadingClothes[i].GetComponent<ClothesLoader>();
				num += component.AbsoluteProgress();
				num2 += component.LoadingWeight();
			}
			if (num2 > 0f)
			{
				return num / num2;
			}
			return 0f;
		}

		/// <summary>
		/// Builds the three loader actions from prepared queries. Preload calls the weapons and
		/// clothes actions, so this must run first or they are null; the mods action is stored so
		/// the weapons action can call it for each weapon it creates.
		/// </summary>
		public static void InitQueries(QueryExecutor queryExecutor)
		{
			SceneManager.loadWeaponsAction = SceneManager.MakeProcessorLoadWeapons(queryExecutor);
			SceneManager.loadWeaponModsAction = SceneManager.MakeProcessorLoadMods(queryExecutor);
			SceneManager.loadClothesAction = SceneManager.MakeProcessorLoadClothes(queryExecutor);
		}

		/// <summary>
		/// The first instance claims the static slot and resets State; any later instance returns
		/// here, so the static members keep pointing at the first one.
		/// </summary>
		private void Awake()
		{
			if (SceneManager.instance != null)
			{
				return;
			}
			SceneManager.instance = this;
			SceneManager.State = SceneManager.LoadingState.Idle;
		}

		/// <summary>
		/// Starts the initial main menu load only if no scene has been requested yet, i.e.
		/// sceneType is still its default None.
		/// </summary>
		private void Start()
		{
			if (SceneManager.CurrentSceneType == SceneManager.SceneType.None)
			{
				SceneManager.LoadScene(ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
			}
		}

		/// <summary>
		/// Clears the static reference only when it points to this object, so destroying a second,
		/// unregistered instance leaves the active one in place.
		/// </summary>
		private void OnDestroy()
		{
			if (SceneManager.instance != this)
			{
				return;
			}
			SceneManager.instance = null;
		}

		/// <summary>
		/// Both properties read through the instance, so they throw a NullReferenceException when
		/// no SceneManager exists.
		/// </summary>
		public static SceneManager.SceneType CurrentSceneType
		{
			get
			{
				return SceneManager.instance.sceneType;
			}
		}

		public static string CurrentSceneName
		{
			get
			{
				return SceneManager.instance.sceneName;
			}
		}

		/// <summary>
		/// Entry point for scene changes. Throws if there is no instance. While a load is running,
		/// requests are dropped with an error log unless they target the main menu. The name and
		/// type are stored before the switch so the nested callbacks, Preload and OnSceneLoaded
		/// read them, and loadStartTime is the base for the load-time analytics.
		/// </summary>
		public static void LoadScene(string sceneName, SceneManager.SceneType sceneType)
		{
			if (SceneManager.instance == null)
			{
				throw new Exception("Scene Manager not initialized!");
			}
			// MainMenu requests pass this guard even while Loading, which lets the NextGame
			// fallback below return to the menu in the middle of a load.
			if (SceneManager.State != SceneManager.LoadingState.Idle && sceneType != SceneManager.SceneType.MainMenu)
			{
				ClientMonitor.logger.Error(LogTag.SCENE, "Previous scene loading not completed, skip: " + sceneName, 0UL);
				return;
			}
			ClientAnalytics.instance.SendEvent(new GameEvent("sceneLoadStart").AddParam("scene", sceneName));
			SceneManager.instance.sceneName = sceneName;
			SceneManager.instance.sceneType = sceneType;
			SceneManager.loadStartTime = DateTime.Now;
			SceneManager.SceneType sceneType2 = sceneType;
			switch (sceneType2)
			{
				case SceneManager.SceneType.MainMenu:
					SceneManager.State = SceneManager.LoadingState.Loading;
					ClientMonitor.logger.Log(LogTag.SCENE, "activating loading screen to main menu ...", 0UL);
					// The first-start screen variant is used while isFirstStart is true; later
					// menu loads use ToMainMenu.
					LoadingScreenManager.instance.ActivateLoadingScreen((!SceneManager.isFirstStart) ? LoadingScreenManager.LoadingScreenType.ToMainMenu : LoadingScreenManager.LoadingScreenType.ToMainMenuFirstStart, delegate
					{
						ClientMonitor.logger.Log(LogTag.SCENE, "... loading screen is activated", 0UL);
						// On the first menu load the order is: obtain login data, run the login
						// coroutine, clear isFirstStart, request the profile, request items only
						// if ItemsManager is not yet initialised, and only then download the menu
						// scene. Later menu loads lock the audio listener and go straight to the
						// download.
						if (SceneManager.isFirstStart)
						{
							ClientMonitor.logger.Log(LogTag.SCENE, "this is the first menu load, obtaining VK login data ...", 0UL);
							LoginManager.instance.ObtainLoginData(delegate
							{
								ClientMonitor.logger.Log(LogTag.SCENE, "... login data recieved", 0UL);
								ClientMonitor.logger.Log(LogTag.SCENE, "logging in and requesting items...", 0UL);
								// The coroutine handle is kept so ResetLogin can stop it.
								instance.loginCoroutine = instance.StartCoroutine(LobbyNet.instance.Login(LoginManager.instance, delegate
								{
									// Cleared as soon as login completes and before the profile
									// arrives, so NotLoggedIn returns false even if the later
									// requests never answer.
									SceneManager.isFirstStart = false;
									LobbyNet.instance.RequestProfile(delegate
									{
										if (ItemsManager.isInited)
										{
											ClientMonitor.logger.Log(LogTag.SCENE, "... items requested", 0UL);
											ClientMonitor.logger.Log(LogTag.SCENE, "starting loading scene ...", 0UL);
											ResourceManager.LoadScene(sceneName, new Action<string, string>(OnSceneLoaded), 2);
										}
										else
										{
											LobbyNet.instance.RequestItemsAndCards(delegate
											{
												ItemsManager.Instance.Reload();
												ClientMonitor.logger.Log(LogTag.SCENE, "... items requested", 0UL);
												ClientMonitor.logger.Log(LogTag.SCENE, "starting loading scene ...", 0UL);
												ResourceManager.LoadScene(sceneName, new Action<string, string>(OnSceneLoaded), 2);
											});
										}
									});
								}));
							});
						}
						else
						{
							AudioManager.LockAudioListener(true);
							ResourceManager.LoadScene(sceneName, new Action<string, string>(OnSceneLoaded), 2);
						}
					});
					break;
				// Battle loads call Preload alongside the scene download. Once the scene arrives,
				// the physics bytes at resourceUrl + "scenes/<name>/<name>.bepu" are fetched into
				// ScenePhysics (for sceneName "arena" that is resourceUrl +
				// "scenes/arena/arena.bepu"), and WaitResources then waits for every preload
				// before OnSceneLoaded runs.
				case SceneManager.SceneType.Game:
					SceneManager.State = SceneManager.LoadingState.Loading;
					ClientMonitor.logger.Log(LogTag.SCENE, "activating loading screen to battle ...", 0UL);
					LoadingScreenManager.instance.ActivateLoadingScreen(LoadingScreenManager.LoadingScreenType.ToBattle, delegate
					{
						ClientMonitor.logger.Log(LogTag.SCENE, "... loading screen is on", 0UL);
						ClientMonitor.logger.Log(LogTag.SCENE, "starting downloading scene ...", 0UL);
						AudioManager.Load();
						// Preload must come before WaitResources starts, since WaitResources polls
						// the arrays and subscriptions that Preload fills.
						instance.Preload();
						ResourceManager.LoadScene(sceneName, delegate(string sceneUrl, string loadedSceneName)
						{
							ClientMonitor.logger.Log(LogTag.SCENE, "... finished loading scene", 0UL);
							ClientMonitor.logger.Log(LogTag.SCENE, "started loading bepu ...", 0UL);
							string url = ConfigStorage.resourceUrl + "scenes/" + sceneName + "/" + sceneName + ".bepu";
							ResourceManager.LoadBytes(url, ResourceLoader.Flags.DontDropOnSceneChangeAndDontSave, delegate(string url2, byte[] bytes)
							{
								SceneManager.ScenePhysics = bytes;
								ClientMonitor.logger.Log(LogTag.SCENE, "... finished loading bepu", 0UL);
								ClientMonitor.logger.Log(LogTag.SCENE, "started loading resources list ...", 0UL);
								instance.StartCoroutine(instance.WaitResources());
							}, 0);
						}, 2);
						// Set to true here after the download is queued; LoadMainMenu sets it back
						// to false before it queues preloadingScene.
						ResourceManager.AllowSceneLoading = true;
					});
					break;
				// Starts the next battle without going through the main menu: the stored type
				// becomes Game at once, the profile is refreshed, and the lobby's Play call
				// supplies the scene to load. The name passed in is used only for the
				// sceneLoadStart event and as the stored name until Play answers. The second
				// callback given to Play loads the main menu, which the State guard lets through.
				case SceneManager.SceneType.NextGame:
					SceneManager.State = SceneManager.LoadingState.Loading;
					instance.sceneType = SceneManager.SceneType.Game;
					ClientMonitor.logger.Log(LogTag.SCENE, "proceed to play next match", 0UL);
					ClientMonitor.logger.Log(LogTag.SCENE, "activating loading screen to battle ...", 0UL);
					LoadingScreenManager.instance.ActivateLoadingScreen(LoadingScreenManager.LoadingScreenType.ToBattle, delegate
					{
						ClientMonitor.logger.Log(LogTag.SCENE, "... loading screen is on", 0UL);
						ClientMonitor.logger.Log(LogTag.SCENE, "logging in and requesting items...", 0UL);
						LobbyNet.instance.RequestProfile(delegate
						{
							ClientMonitor.logger.Log(LogTag.SCENE, "... items requested", 0UL);
							ClientMonitor.logger.Log(LogTag.SCENE, "sending Play to lobby", 0UL);
							LobbyNet.instance.Play(string.Empty, delegate(string confirmedScene)
							{
								// The confirmed name overwrites the stored one, so Preload's
								// analytics, WaitResources and OnSceneLoaded report the scene that
								// is actually loaded.
								SceneManager.instance.sceneName = confirmedScene;
								ClientMonitor.logger.Log(LogTag.SCENE, "starting loading scene '" + confirmedScene + "'...", 0UL);
								AudioManager.Load();
								SceneManager.instance.Preload();
								ResourceManager.LoadScene(confirmedScene, delegate(string sceneUrl, string loadedSceneName)
								{
									ClientMonitor.logger.Log(LogTag.SCENE, "... finished loading scene", 0UL);
									ClientMonitor.logger.Log(LogTag.SCENE, "started loading bepu ...", 0UL);
									// Same URL rule as the Game branch, built from the confirmed
									// name.
									string url3 = ConfigStorage.resourceUrl + "scenes/" + confirmedScene + "/" + confirmedScene + ".bepu";
									ResourceManager.LoadBytes(url3, ResourceLoader.Flags.DontDropOnSceneChangeAndDontSave, delegate(string url2, byte[] bytes)
									{
										SceneManager.ScenePhysics = bytes;
										ClientMonitor.logger.Log(LogTag.SCENE, "... finished loading bepu", 0UL);
										ClientMonitor.logger.Log(LogTag.SCENE, "started loading resources list ...", 0UL);
										SceneManager.instance.StartCoroutine(SceneManager.instance.WaitResources());
									}, 0);
								}, 2);
							}, delegate
							{
								SceneManager.LoadScene(ConfigStorage.mainMenuSceneName, SceneManager.SceneType.MainMenu);
							});
						});
					});
					break;
				// Match result loads skip Preload and WaitResources; OnSceneLoaded hides the
				// loading screen itself for this type.
				case SceneManager.SceneType.MatchResult:
					SceneManager.State = SceneManager.LoadingState.Loading;
					LoadingScreenManager.instance.ActivateLoadingScreen(LoadingScreenManager.LoadingScreenType.ToMatchResultScreen, delegate
					{
						AudioManager.LockAudioListener(true);
						ResourceManager.LoadScene(sceneName, new Action<string, string>(OnSceneLoaded), 2);
					});
					break;
			}
		}

		/// <summary>
		/// Sends the fixed preloadingScene name through the NextGame path, where the scene
		/// confirmed by the lobby replaces it.
		/// </summary>
		public static void PlayNextMatch()
		{
			SceneManager.LoadScene(SceneManager.preloadingScene, SceneManager.SceneType.NextGame);
		}

		/// <summary>
		/// State returns to Idle only when the loading screen calls back after hiding, so requests
		/// other than main menu loads are refused until then.
		/// </summary>
		public static void HideLoadingScreen()
		{
			LoadingScreenManager.instance.HideLoadingScreen(delegate
			{
				SceneManager.State = SceneManager.LoadingState.Idle;
			});
		}

		/// <summary>
		/// Last step of each load path. Main menu starts the additive menu load, Game only
		/// broadcasts SceneWasLoaded without hiding the loading screen, and MatchResult broadcasts
		/// and hides the screen. It then increments transitionCount and reports the seconds since
		/// loadStartTime, sent as a float to one reporter and cut to an int in the client event
		/// (12.7 s is sent as 12).
		/// </summary>
		private static void OnSceneLoaded(string url, string loadedSceneName)
		{
			BlurEffect.Enabled = false;
			MusicBox.Stop();
			switch (SceneManager.instance.sceneType)
			{
			case SceneManager.SceneType.MainMenu:
				ClientMonitor.logger.Log(LogTag.SCENE, "started loading main menu ...", 0UL);
				MusicBox.PlayTrack("main_menu_theme");
				SceneManager.instance.StartCoroutine(SceneManager.instance.LoadMainMenu());
				break;
			case SceneManager.SceneType.Game:
				// SendMessage reaches the components on this same GameObject and passes the
				// current scene type as its argument.
				SceneManager.instance.gameObject.SendMessage("SceneWasLoaded", SceneManager.instance.sceneType);
				break;
			case SceneManager.SceneType.MatchResult:
				SceneManager.instance.gameObject.SendMessage("SceneWasLoaded", SceneManager.instance.sceneType);
				SceneManager.HideLoadingScreen();
				break;
			}
			SceneManager.transitionCount++;
			DruidAnalytics.ReportSceneTransition(SceneManager.instance.sceneName, (float)(DateTime.Now - SceneManager.loadStartTime).TotalSeconds, SceneManager.transitionCount);
			ClientAnalytics.instance.SendEvent(new GameEvent("sceneLoadComplete").AddParam("scene", SceneManager.instance.sceneName).AddParam("loadTime", (int)(DateTime.Now - SceneManager.loadStartTime).TotalSeconds));
		}

		/// <summary>
		/// Runs after the menu scene download finishes. It loads the "MainMenu" scene additively,
		/// waiting one frame at a time until done, then calls Preload and queues preloadingScene
		/// with no callback, broadcasts SceneWasLoaded, hides the loading screen and refreshes the
		/// menu's user info views.
		/// </summary>
		private IEnumerator LoadMainMenu()
		{
			ClientMonitor.logger.Log(LogTag.SCENE, "... finished downloading scene", 0UL);
			AsyncOperation asyncOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Additive);
			while (!asyncOp.isDone)
			{
				yield return new WaitForEndOfFrame();
			}
			// Nothing in this coroutine waits for what Preload starts; the loader arrays stay set
			// until a later WaitResources clears them or the next Preload replaces them.
			Preload();
			ResourceManager.AllowSceneLoading = false;
			ResourceManager.LoadScene(SceneManager.preloadingScene, null, -2);
			base.gameObject.SendMessage("SceneWasLoaded", SceneManager.instance.sceneType);
			SceneManager.HideLoadingScreen();
			MainMenuApplication.Instance.Controller.ArsenalController.OnUserInfoRefresh();
			MainMenuApplication.Instance.View.EquipmentPreviewView.RefreshUserInfo();
			// The login callback clears isFirstStart before the menu scene download starts, so by
			// this point it is false and Disconnect runs after first-start loads too.
			if (!SceneManager.isFirstStart)
			{
				LobbyNet.instance.Disconnect();
			}
			yield break;
		}

		/// <summary>
		/// Polls once per frame until, for every pending weapon object, each WeaponLoader has
		/// produced its Weapon, each WeaponModLoader reports Loaded and the WeaponEffectsLoader
		/// IsDone; each pass stops at the first unfinished component. It then destroys the
		/// temporary objects (their loaded children with them), clears loadingWeapons and reports
		/// the time since loadWeaponResourcesStartTime.
		/// </summary>
		private IEnumerator CheckWeaponLoad()
		{
			ClientAnalytics.instance.SendEvent(new GameEvent("sceneWeaponResourcesLoadStart").AddParam("scene", SceneManager.CurrentSceneName));
			bool allLoad = false;
			while (!allLoad && SceneManager.loadingWeapons != null)
			{
				allLoad = true;
				GameObject[] array = SceneManager.loadingWeapons;
				for (int i = 0; i < array.Length; i++)
				{
					WeaponLoader[] components = array[i].GetComponents<WeaponLoader>();
					for (int j = 0; j < components.Length; j++)
					{
						if (components[j].Weapon == null)
						{
							allLoad = false;
							break;
						}
					}
					if (!allLoad)
					{
						break;
					}
					WeaponModLoader[] components2 = array[i].GetComponents<WeaponModLoader>();
					for (int k = 0; k < components2.Length; k++)
					{
						if (!components2[k].Loaded)
						{
							allLoad = false;
							break;
						}
					}
					if (!allLoad)
					{
						break;
					}
					WeaponEffectsLoader component = array[i].GetComponent<WeaponEffectsLoader>();
					if (!component.IsDone)
					{
						allLoad = false;
						break;
					}
				}
				if (!allLoad)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			GameObject[] array2 = SceneManager.loadingWeapons;
			for (int l = 0; l < array2.Length; l++)
			{
				UnityEngine.Object.DestroyImmediate(array2[l]);
			}
			SceneManager.loadingWeapons = null;
			UnityEngine.Debug.Log("weapons loaded");
			ClientAnalytics.instance.SendEvent(new GameEvent("sceneWeaponResourcesLoadFinish").AddParam("scene", SceneManager.CurrentSceneName).AddParam("loadTime", (int)(DateTime.Now - loadWeaponResourcesStartTime).TotalSeconds));
			yield break;
		}

		/// <summary>
		/// Same polling for clothes, done when every ClothesLoader has non-null Clothes. Cleanup
		/// runs only when the loop ended with allLoad true; if loadingClothes is null at the start
		/// or becomes null meanwhile, it returns without touching anything. An empty array finishes
		/// on the first pass. The duration is measured from this coroutine's own start.
		/// </summary>
		private IEnumerator CheckClothesLoad()
		{
			ClientAnalytics.instance.SendEvent(new GameEvent("sceneClothesResourcesLoadStart").AddParam("scene", SceneManager.CurrentSceneName));
			DateTime startTime = DateTime.Now;
			bool allLoad = false;
			while (!allLoad && SceneManager.loadingClothes != null)
			{
				allLoad = true;
				GameObject[] array = SceneManager.loadingClothes;
				for (int i = 0; i < array.Length; i++)
				{
					ClothesLoader component = array[i].GetComponent<ClothesLoader>();
					if (component.Clothes == null)
					{
						allLoad = false;
						break;
					}
				}
				if (!allLoad)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			if (allLoad)
			{
				GameObject[] array2 = SceneManager.loadingClothes;
				for (int j = 0; j < array2.Length; j++)
				{
					UnityEngine.Object.DestroyImmediate(array2[j]);
				}
				SceneManager.loadingClothes = null;
				UnityEngine.Debug.Log("clothes loaded");
				ClientAnalytics.instance.SendEvent(new GameEvent("sceneClothesResourcesLoadFinish").AddParam("scene", SceneManager.CurrentSceneName).AddParam("loadTime", (int)(DateTime.Now - startTime).TotalSeconds));
			}
			yield break;
		}

		/// <summary>
		/// Prepares a query joining each equipped entry to its loadout, its possession and the
		/// possessed item, and returns an action that rebuilds loadingWeapons. Each run first
		/// destroys any earlier temporary objects, then builds one holder per primary or secondary
		/// weapon in the current profile's loadout, with third- and first-person loaders, mod
		/// loaders and an effects loader. A holder for "mp5" is added after the query on every run,
		/// so the array has at least one entry.
		/// </summary>
		private static Action MakeProcessorLoadWeapons(QueryExecutor queryExecutor)
		{
			var query = new Query().Join<UserTables>().Components<Equipped>((UserTables ts) => ts.equipped).Join<UserTables>((UserTables ts) => ts.equipped, (Equipped c) => c.loadout).Components<Loadout>((UserTables ts) => ts.loadout).JoinTo1<UserTables>((UserTables ts) => ts.equipped, (Equipped c) => c.possession).Components<Possession>((UserTables ts) => ts.possession).Join<ItemTables>((UserTables ts) => ts.possession, (Possession c) => c.item).Components<Item>((ItemTables ts) => ts.item).Prepare(queryExecutor);
			return delegate
			{
				if (SceneManager.loadingWeapons != null)
				{
					foreach (GameObject loadingWeapon in SceneManager.loadingWeapons)
					{
						UnityEngine.Object.DestroyImmediate(loadingWeapon);
					}
					SceneManager.loadingWeapons = null;
				}
				SceneManager.instance.loadWeaponResourcesStartTime = DateTime.Now;
				UserTables users = LobbyNet.instance.Users;
				List<GameObject> gameObjects = new List<GameObject>();
				query.Exec(users, users, users, LobbyNet.instance.Items, delegate(ulong equippedId, ref Equipped equipped, ulong loadoutId, ref Loadout loadout, ulong possessionId, ref Possession possession, ulong itemId, ref Item item)
				{
					// Rows from other accounts' loadouts are skipped; only loadouts whose account
					// equals the current profile's UserId are used.
					if (loadout.account != LobbyNet.instance.CurrentProfile.UserId)
					{
						return;
					}
					if (equipped.slot == EquipmentSlot.PrimaryWeapon || equipped.slot == EquipmentSlot.SecondaryWeapon)
					{
						GameObject weaponObject = new GameObject("Loading weapon " + item.name);
						// Placed at x = 10000 and marked DontDestroyOnLoad, so the holder and its
						// loaded models survive scene changes until CheckWeaponLoad or the next
						// run of this action destroys them.
						weaponObject.transform.position = new Vector3(10000f, 0f, 0f);
						UnityEngine.Object.DontDestroyOnLoad(weaponObject);
						ThirdPersonWeaponLoaderFree thirdPersonLoader = weaponObject.AddComponent<ThirdPersonWeaponLoaderFree>();
						// Each created weapon is parented under its holder with worldPositionStays
						// false, so it sits at the holder's position and is destroyed along with
						// it.
						thirdPersonLoader.OnWeaponCreated += (WeaponLoader loader) => loader.Weapon.transform.SetParent(weaponObject.transform, false);
						thirdPersonLoader.ItemName = item.name;
						FirstPersonWeaponLoaderFree firstPersonLoader = weaponObject.AddComponent<FirstPersonWeaponLoaderFree>();
						firstPersonLoader.OnWeaponCreated += (WeaponLoader loader) => loader.Weapon.transform.SetParent(weaponObject.transform, false);
						firstPersonLoader.ItemName = item.name;
						// Called after the first-person loader is added and its ItemName set,
						// because the mods action reads FirstPersonWeaponLoader.ItemName from this
						// object to look up default mods.
						SceneManager.loadWeaponModsAction(weaponObject, possessionId);
						weaponObject.AddComponent<WeaponEffectsLoader>();
						gameObjects.Add(weaponObject);
						UnityEngine.Object.DontDestroyOnLoad(weaponObject);
					}
				});
				// This holder gets no mod loaders, unlike the weapons taken from the loadout.
				GameObject weaponObjectDefault = new GameObject("Loading weapon mp5");
				weaponObjectDefault.transform.position = new Vector3(10000f, 0f, 0f);
				UnityEngine.Object.DontDestroyOnLoad(weaponObjectDefault);
				FirstPersonWeaponLoaderFree firstPersonDefault = weaponObjectDefault.AddComponent<FirstPersonWeaponLoaderFree>();
				firstPersonDefault.OnWeaponCreated += (WeaponLoader loader) => loader.Weapon.transform.SetParent(weaponObjectDefault.transform, false);
				firstPersonDefault.ItemName = "mp5";
				ThirdPersonWeaponLoaderFree thirdPersonDefault = weaponObjectDefault.AddComponent<ThirdPersonWeaponLoaderFree>();
				thirdPersonDefault.OnWeaponCreated += (WeaponLoader loader) => loader.Weapon.transform.SetParent(weaponObjectDefault.transform, false);
				thirdPersonDefault.ItemName = "mp5";
				weaponObjectDefault.AddComponent<WeaponEffectsLoader>();
				gameObjects.Add(weaponObjectDefault);
				UnityEngine.Object.DontDestroyOnLoad(weaponObjectDefault);
				SceneManager.loadingWeapons = gameObjects.ToArray();
			};
		}

		/// <summary>
		/// Creates a holder with one third-person clothes loader for the given name; callers set
		/// its position and mark it DontDestroyOnLoad.
		/// </summary>
		private static GameObject LoadClothes(string clothesName)
		{
			GameObject obj = new GameObject("Loading clothes " + clothesName);
			ThirdPersonClothesLoaderFree loader = obj.AddComponent<ThirdPersonClothesLoaderFree>();
			loader.ItemName = clothesName;
			return obj;
		}

		/// <summary>
		/// Same query and lifecycle as the weapons action, but picks the BodyGear, Helmet and Pants
		/// slots and then adds one holder per name in Config.DefaultClothes. Clothes holders get no
		/// other loaders.
		/// </summary>
		private static Action MakeProcessorLoadClothes(QueryExecutor queryExecutor)
		{
			var query = new Query().Join<UserTables>().Components<Equipped>((UserTables ts) => ts.equipped).Join<UserTables>((UserTables ts) => ts.equipped, (Equipped c) => c.loadout).Components<Loadout>((UserTables ts) => ts.loadout).JoinTo1<UserTables>((UserTables ts) => ts.equipped, (Equipped c) => c.possession).Components<Possession>((UserTables ts) => ts.possession).Join<ItemTables>((UserTables ts) => ts.possession, (Possession c) => c.item).Components<Item>((ItemTables ts) => ts.item).Prepare(queryExecutor);
			return delegate
			{
				if (SceneManager.loadingClothes != null)
				{
					foreach (GameObject loadingClothesObject in SceneManager.loadingClothes)
					{
						UnityEngine.Object.DestroyImmediate(loadingClothesObject);
					}
					SceneManager.loadingClothes = null;
				}
				SceneManager.instance.loadClothesResourcesStartTime = DateTime.Now;
				UserTables users = LobbyNet.instance.Users;
				List<GameObject> gameObjects = new List<GameObject>();
				query.Exec(users, users, users, LobbyNet.instance.Items, delegate(ulong equippedId, ref Equipped equipped, ulong loadoutId, ref Loadout loadout, ulong possessionId, ref Possession possession, ulong itemId, ref Item item)
				{
					if (loadout.account != LobbyNet.instance.CurrentProfile.UserId)
					{
						return;
					}
					if (equipped.slot == EquipmentSlot.BodyGear || equipped.slot == EquipmentSlot.Helmet || equipped.slot == EquipmentSlot.Pants)
					{
						GameObject clothesObject = SceneManager.LoadClothes(item.name);
						clothesObject.transform.position = new Vector3(10000f, 0f, 0f);
						UnityEngine.Object.DontDestroyOnLoad(clothesObject);
						gameObjects.Add(clothesObject);
					}
				});
				foreach (string clothesName in GameClient.Storage.Config.DefaultClothes)
				{
					GameObject clothesObject = SceneManager.LoadClothes(clothesName);
					clothesObject.transform.position = new Vector3(10000f, 0f, 0f);
					UnityEngine.Object.DontDestroyOnLoad(clothesObject);
					gameObjects.Add(clothesObject);
				}
				SceneManager.loadingClothes = gameObjects.ToArray();
			};
		}

		/// <summary>
		/// Returns an action that adds mod loaders to one weapon holder. If the first-person
		/// loader's ItemName has an entry in DefaultMods.defaultMods, only those fixed mods are
		/// used: one loader for the weapon itself, one per listed mod with its slot recorded, then
		/// an applier. Otherwise the query keeps fitted modifiers whose weaponPossession equals the
		/// given possession id, creating the base loader and slot list on the first match; a weapon
		/// with no match gets no mod components.
		/// </summary>
		private static Action<GameObject, ulong> MakeProcessorLoadMods(QueryExecutor queryExecutor)
		{
			var query = new Query().Join<UserTables>().Components<FittedWeaponModifier>((UserTables ts) => ts.fittedWeaponModifier).Join<UserTables>((UserTables ts) => ts.fittedWeaponModifier, (FittedWeaponModifier c) => c.modifierPossession).Components<Possession>((UserTables ts) => ts.possession).Join<ItemTables>((UserTables ts) => ts.possession, (Possession c) => c.item).Components<Item, WeaponModifier>((ItemTables ts) => ts.item, (ItemTables ts) => ts.weaponModifier).Prepare(queryExecutor);
			return delegate(GameObject weaponObject, ulong weaponPossessionId)
			{
				UserTables users = LobbyNet.instance.Users;
				WeaponModSlotList slotList = null;
				FirstPersonWeaponLoader weaponLoader = weaponObject.GetComponent<FirstPersonWeaponLoader>();
				DefaultMods.Mod[] mods;
				if (DefaultMods.defaultMods.TryGetValue(weaponLoader.ItemName, out mods))
				{
					slotList = weaponObject.AddComponent<WeaponModSlotList>();
					WeaponModLoader modLoader = weaponObject.AddComponent<WeaponModLoader>();
					modLoader.LoadByCurrentWeapon(weaponLoader);
					foreach (DefaultMods.Mod mod in mods)
					{
						modLoader = weaponObject.AddComponent<WeaponModLoader>();
						modLoader.Load(mod.name);
						slotList.Add(mod.slot);
					}
					// Returns early so the query below does not add the user's fitted mods on top
					// of the defaults.
					weaponObject.AddComponent<WeaponModApplier>().SetWeaponLoader(weaponLoader);
					return;
				}
				query.Exec(users, users, LobbyNet.instance.Items, delegate(ulong fittedWeaponModId, ref FittedWeaponModifier fittedWeaponMod, ulong possessionId, ref Possession possession, ulong itemId, ref Item item, ref WeaponModifier weaponMod)
				{
					if (weaponPossessionId != fittedWeaponMod.weaponPossession)
					{
						return;
					}
					if (slotList == null)
					{
						FirstPersonWeaponLoader currentWeaponLoader = weaponObject.GetComponent<FirstPersonWeaponLoader>();
						WeaponModLoader currentWeaponModLoader = weaponObject.AddComponent<WeaponModLoader>();
						currentWeaponModLoader.LoadByCurrentWeapon(currentWeaponLoader);
						slotList = weaponObject.AddComponent<WeaponModSlotList>();
					}
					// Each matching mod adds one slot entry and one WeaponModLoader; the loader
					// made by LoadByCurrentWeapon has no slot entry.
					slotList.Add(weaponMod.slot);
					WeaponModLoader itemModLoader = weaponObject.AddComponent<WeaponModLoader>();
					itemModLoader.Load(item.name);
				});
				if (slotList != null)
				{
					WeaponLoader loader = weaponObject.GetComponent<WeaponLoader>();
					weaponObject.AddComponent<WeaponModApplier>().SetWeaponLoader(loader);
				}
			};
		}

		/// <summary>
		/// Starts one download per PreloadedResources entry, as assets or raw bytes by its
		/// assetBundle flag, storing each Subscription at the same index for CheckResources, then
		/// runs the weapons and clothes actions. Needs InitQueries done, and LobbyNet must hold the
		/// user tables, items and a current profile because those actions read them.
		/// </summary>
		private void Preload()
		{
			ClientAnalytics.instance.SendEvent(new GameEvent("sceneBaseResourcesLoadStart").AddParam("scene", SceneManager.CurrentSceneName));
			loadGeneralResourcesStartTime = DateTime.Now;
			// Replaces any earlier array; CheckResources reads the static field on each pass, so a
			// running check continues on the new subscriptions.
			SceneManager.preloadSubscriptions = new Subscription[SceneManager.PreloadedResources.Length];
			for (int i = 0; i < SceneManager.PreloadedResources.Length; i++)
			{
				string absolutePathForResource = ResourceUtility.GetAbsolutePathForResource(ConfigStorage.resourceUrl, SceneManager.PreloadedResources[i].Name, SceneManager.PreloadedResources[i].Type, SceneManager.PreloadedResources[i].Format);
				if (SceneManager.PreloadedResources[i].assetBundle)
				{
					SceneManager.preloadSubscriptions[i] = ResourceManager.LoadAssets(absolutePathForResource, ResourceLoader.Flags.DontDropOnSceneChange | ResourceLoader.Flags.LoadWithoutSubscriptions, null, 0);
				}
				else
				{
					SceneManager.preloadSubscriptions[i] = ResourceManager.LoadBytes(absolutePathForResource, ResourceLoader.Flags.DontDropOnSceneChange | ResourceLoader.Flags.LoadWithoutSubscriptions, null, 0);
				}
			}
			SceneManager.loadWeaponsAction();
			SceneManager.loadClothesAction();
		}

		/// <summary>
		/// Polls once per frame until each subscription is null or no longer Loading, then clears
		/// preloadSubscriptions and reports the base-resource duration. A null array ends the loop
		/// at once and sends no finish event.
		/// </summary>
		private IEnumerator CheckResources()
		{
			while (SceneManager.preloadSubscriptions != null)
			{
				if (Array.TrueForAll<Subscription>(SceneManager.preloadSubscriptions, (Subscription s) => s == null || !s.Loading))
				{
					SceneManager.preloadSubscriptions = null;
					UnityEngine.Debug.Log("resources loaded");
					ClientAnalytics.instance.SendEvent(new GameEvent("sceneBaseResourcesLoadFinish").AddParam("scene", SceneManager.CurrentSceneName).AddParam("loadTime", (int)(DateTime.Now - loadGeneralResourcesStartTime).TotalSeconds));
					break;
				}
				yield return new WaitForEndOfFrame();
			}
			yield break;
		}

		/// <summary>
		/// Runs the three checks one after another, since Unity finishes a yielded nested
		/// IEnumerator before resuming, then calls OnSceneLoaded with the stored scene name.
		/// </summary>
		private IEnumerator WaitResources()
		{
			yield return this.CheckWeaponLoad();
			yield return this.CheckClothesLoad();
			yield return this.CheckResources();
			SceneManager.OnSceneLoaded(null, this.sceneName);
			yield break;
		}

		/// <summary>
		/// Raw bytes of the last battle scene's .bepu file, set by the Game and NextGame paths
		/// before WaitResources starts; menu loads leave it unchanged.
		/// </summary>
		public static byte[] ScenePhysics { get; set; }

		/// <summary>
		/// Scene name queued after the main menu loads and passed to NextGame by PlayNextMatch.
		/// </summary>
		private const string preloadingScene = "mobile_factory_v1";

		/// <summary>
		/// True until the first login completes in LoadScene; selects the first-start loading
		/// screen and the login chain.
		/// </summary>
		private static bool isFirstStart = true;

		/// <summary>
		/// Number of OnSceneLoaded calls in this session, sent with each transition report.
		/// </summary>
		private static int transitionCount = 0;

		private static SceneManager instance;

		/// <summary>
		/// Handle of the login coroutine, read only by ResetLogin.
		/// </summary>
		private Coroutine loginCoroutine;

		private SceneManager.SceneType sceneType;

		private string sceneName;

		/// <summary>
		/// Start time of the latest LoadScene request; a newer request overwrites it, so durations
		/// count from the latest one.
		/// </summary>
		private static DateTime loadStartTime;

		/// <summary>
		/// Fixed resources requested by each Preload, index-aligned with preloadSubscriptions.
		/// </summary>
		private static readonly SceneManager.ResInfo[] PreloadedResources = new SceneManager.ResInfo[]
		{
			new SceneManager.ResInfo
			{
				Name = "default",
				Type = ResourceType.Hands,
				Format = ResourceFormat.Model,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "default",
				Type = ResourceType.Skin,
				Format = ResourceFormat.Model,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "default",
				Type = ResourceType.Skin,
				Format = ResourceFormat.Animation,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "item_knife_default",
				Type = ResourceType.HandsItem,
				Format = ResourceFormat.Model,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "item_knife_default",
				Type = ResourceType.HandsItem,
				Format = ResourceFormat.AnimationClip,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "item_knife_default",
				Type = ResourceType.Hands,
				Format = ResourceFormat.Skeleton,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "zombie",
				Type = ResourceType.Skin,
				Format = ResourceFormat.Animation,
				assetBundle = true
			},
			new SceneManager.ResInfo
			{
				Name = "zombie_gia",
				Type = ResourceType.Skin,
				Format = ResourceFormat.Model,
				assetBundle = true
			}
		};

		/// <summary>
		/// One Subscription per PreloadedResources entry while a preload is pending; set to null
		/// once CheckResources sees them all finished.
		/// </summary>
		public static Subscription[] preloadSubscriptions;

		/// <summary>
		/// Temporary holder objects whose loaders may still be working; null means none are
		/// pending, which the progress methods report as 1.
		/// </summary>
		public static GameObject[] loadingWeapons;

		public static GameObject[] loadingClothes;

		private static Action loadWeaponsAction;

		private static Action loadClothesAction;

		private static Action<GameObject, ulong> loadWeaponModsAction;

		/// <summary>
		/// Public and writable; LoadScene reads it to refuse overlapping loads.
		/// </summary>
		public static SceneManager.LoadingState State;

		/// <summary>
		/// Set by the weapons action and read by CheckWeaponLoad for the weapon resource duration.
		/// </summary>
		private DateTime loadWeaponResourcesStartTime;

		private DateTime loadClothesResourcesStartTime;

		/// <summary>
		/// Set by Preload and read by CheckResources for the base resource duration.
		/// </summary>
		private DateTime loadGeneralResourcesStartTime;

		/// <summary>
		/// One preloaded resource: Name, Type and Format are passed to
		/// ResourceUtility.GetAbsolutePathForResource to build the URL, and assetBundle chooses
		/// LoadAssets over LoadBytes.
		/// </summary>
		private struct ResInfo
		{
			public string Name;

			public ResourceType Type;

			public ResourceFormat Format;

			public bool assetBundle;
		}
	}
}
