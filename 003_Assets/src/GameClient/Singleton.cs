/*
 * Keeps one client object alive across scene loads and sets up shared services: preferences,
 * protocol tables, ads, a client monitor that collects Unity log messages, the network, an
 * AutoServer and analytics. Awake runs setup only for the first instance; Start starts the
 * network, and Update then advances the network, monitor time, both analytics instances and the
 * proxy each frame. OnDestroy shuts the network and proxy down only for the kept instance, and
 * SceneWasLoaded creates a game match object when a game scene loads.
 */
using Common;
using Common.Debug;
using Common.Game;
using Common.Lobby.Protocol;
using GameClient.Analytics;
using GameClient.Audio;
using GameClient.Managers;
using GameClient.Network;
using GameClient.Storage;
using UnityEngine;

namespace GameClient
{
	/// <summary>
	/// Class to persists between scenes, stores information about network.
	/// </summary>
	public class Singleton : MonoBehaviour
	{
		public static Singleton instance;
		public GameObject gameMatch;
		public Net net;

		public AutoServerProxy proxy;
		public AutoServer.Server www;

		public ClientMonitor monitor;

		private void Awake()
		{
			// Setting singleton instance.
			if (instance != null)
			{
				// A later copy destroys its own game object before any setup, and its OnDestroy
				// returns early because instance is not that copy.
				Destroy(this.gameObject);
				return;
			}

			instance = this;
			DontDestroyOnLoad(this.gameObject);

			// Init settings system.
			PlayerPreferences.Prepare();

			GameState.usePregeneratedCardActions = true;

			// Initialize common classes.
			DataPackerGame.Init(false);
			Protocol.Init(false);
			L2C.Init(false);
			C2L.Init(false);

			// Load our define from file.
			Protocol.LoadProtocolVersion();

            // Unity ads
            UnityEngine.Advertisements.Advertisement.Initialize(GameConfig.ConfigStorage.unityAdsGameId, false);

			UnityEngine.Profiler.maxNumberOfSamplesPerFrame = 4096000;

			// Create client monitor.
			monitor = new ClientMonitor();

			// Registering debug error handler.
			Application.logMessageReceived += (string condition, string trace, LogType type) =>
			{
				// Unity log types map to monitor levels: Assert counts as a warning and Exception
				// as an error.
				switch (type)
				{
					case LogType.Log:
						monitor.Log.Add(LogLevel.Info, LogTag.Unity, condition, trace);
						break;

					case LogType.Assert:
					case LogType.Warning:
						monitor.Log.Add(LogLevel.Warning, LogTag.Unity, condition, trace);
						break;

					case LogType.Error:
					case LogType.Exception:
						monitor.Log.Add(LogLevel.Error, LogTag.Unity, condition, trace);
						break;
				}
			};

			monitor.UpdateTime();

            // Start network.
            net = new Net();

			net.log = monitor.Log;
			Net.instance = net;

            proxy = new AutoServerProxy();
            www = proxy.InitServer("client", 7000, 7071);
            
			// Without a server only a warning is logged and no table editors are registered; the
			// proxy is still updated every frame.
			if (www == null)
			{
				Debug.LogWarning("Failed to start AutoServer (or disabled in Common.dll)");
			}
			else
			{
				www.log = Debug.Log;
				Debug.Log(www.Port > 0 ? "AutoServer listening on port " + www.Port : "AutoServer was started.");

				monitor.InitWWW(www);
				monitor.RegisterWWW(delegate(AutoServer.Server w, Common.Debug.Editor editor)
				{
					editor.AddTableSetEdit("users", () => Network.LobbyNet.instance.Users);
					editor.AddTableSetEdit("items", () => Network.LobbyNet.instance.Items);
					editor.AddTableSetEdit("cards", () => Network.LobbyNet.instance.Cards);
				});
			}

			// Initialize Analytics system.
			DruidAnalytics.instance = new DruidAnalytics(ClientMonitor.logger);
			ClientAnalytics.instance = new ClientAnalytics(ClientMonitor.logger);

			string[] textParts = GameConfig.clientVersionText.Split('\n');
			// Only the first line of the version text is kept, with carriage returns removed and
			// outer whitespace trimmed.
			if (textParts.Length >= 1)
				DruidAnalytics.instance.version = textParts[0].Replace("\r", "").Trim();
			else
				DruidAnalytics.instance.version = GameConfig.clientVersionText;
		}

		private void Start()
		{
			net.Start();
		}

		private void Update()
		{
			net.Update();
			monitor.UpdateTime();
			DruidAnalytics.instance.Update();
			ClientAnalytics.instance.Update();
			proxy.Update();
		}

		private void OnDestroy()
		{
			if (instance != this)
				return;

			instance = null;
			net.Kill();
			net = null;
			monitor = null;
			proxy.Close();
			proxy = null;
		}

		private void SceneWasLoaded(SceneManager.SceneType sceneType)
		{
			if (sceneType == SceneManager.SceneType.Game)
			{
				// Each game scene load creates a new match object, and the field keeps only the
				// latest one.
				gameMatch = new GameObject("__GAME_MATCH__");
				gameMatch.AddComponent<GameMatchWrapper>();
			}
		}
		
		public void OnApplicationFocus(bool focus)
		{
		}
	}
}
