/*
 * Manages the client's connection to the lobby server: it creates the socket client,
 * authenticates, restores a dropped session on a second client, and wraps each lobby request in a
 * method that sends a message and runs a callback on the reply. Responses arrive only when
 * ProcessIncomingMessagesAndCallbacks is called, so it must be called regularly. Login and
 * RestoreSession are coroutines that poll each frame until their client connects. Replies update
 * the shared Items, Cards and Users tables, and the profile and match id, which the UI and other
 * managers read through the static instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Common;
using Lobby = Common.Lobby;
using LogTag = Common.Debug.LogTag;
using GameClient.Managers;
using GameClient.UI.MainMenu;
using GameClient.UI.HUD;
using GameClient.Analytics;

namespace GameClient.Network
{
	public class LobbyNet
	{
		/// <summary>
		/// Set by the constructor, so the most recently constructed LobbyNet is the one other code
		/// reaches.
		/// </summary>
		public static LobbyNet	instance;

		public ItemTables		Items;
		public CardTables		Cards;
		public UserTables		Users;
		public ES.QueryExecutor queryExecutor;

	    public Profile CurrentProfile;

		private Lobby.LobbyClient	lobbyClient;
		/// <summary>
		/// A second client that exists only while a session restore is running;
		/// ConnectionRestoreInProgress reports whether it is non-null.
		/// </summary>
		private Lobby.LobbyClient	restoreLobbyClient;

		public string	serverAddress;
		/// <summary>
		/// Volatile because error callbacks may set it from a different context than the code that
		/// reads it; setting it is the only action ShowErrorWindow takes.
		/// </summary>
		public volatile bool	showErrorWindow = false;

		public ulong	CurrentMatchId;

		public Pinger	pinger;

		public bool		ConnectionRestoreInProgress					{ get { return restoreLobbyClient != null; } }
		public int		ConnectionRestoreTryCount					{ get; private set; }
		public bool		RestoreConnectionAuthFailed					{ get; private set; }

        /// <summary>
        /// Key from the last successful authorization; RestoreSession sends it back with the user
        /// id to resume the session.
        /// </summary>
        private long            restoreSessionKey;
        /// <summary>
        /// Local clock minus server clock: if the local clock reads 10 s ahead of the server, this
        /// holds +10 s.
        /// </summary>
        public TimeSpan         ClientServerTimeDiff;

		/// <summary>
		/// Only the first successful login builds the profile and starts analytics; later logins,
		/// such as a repeat login, just run the callback.
		/// </summary>
		bool			firstLogin									= true;
        /// <summary>
        /// Kept so a caller can repeat the last login's completion action.
        /// </summary>
        public Action lastLoginAction;

		public LobbyNet()
		{
			instance = this;
			Items        = new ItemTables();
			Cards        = new CardTables();
			Users        = new UserTables();
			queryExecutor = new ES.QueryExecutor(null);
			// The query executor must exist before it is handed to the scene queries, so this line
			// stays after its construction.
			SceneManager.InitQueries(queryExecutor);
		}

		public void Stop()
		{
			if (lobbyClient != null) {
				lobbyClient.Close();
			}
		}

		/// <summary>
		/// Pumps both clients so their handlers and reply callbacks run. Each client has its own
		/// try block, so an exception from the main client still lets the restore client be
		/// processed.
		/// </summary>
		public void ProcessIncomingMessagesAndCallbacks()
		{
			try {
					if (lobbyClient != null) {
						lobbyClient.ProcessIncomingMessages();
					}
			}
			catch (Exception ex) {
				ClientMonitor.logger.Error(LogTag.Lobby, "Could not process incoming message: " + ex);
			}
			try {
					if (restoreLobbyClient != null) {
						restoreLobbyClient.ProcessIncomingMessages();
					}
			}
			catch (Exception ex) {
				ClientMonitor.logger.Error(LogTag.Lobby, "Could not process incoming message (restore client): " + ex);
			}
		}



	    public bool Connected()
	    {
	        if (lobbyClient == null)
	            return false;

	        return lobbyClient.Connected;
	    }

		private void ShowErrorWindow()
		{
            showErrorWindow = true;
		}

		private Lobby.LobbyClient InitLobbyClient()
		{
			var	lobbyAddress	= GameConfig.ConfigStorage.lobbyAddress;
			ClientMonitor.logger.Log(LogTag.Lobby, string.Format("Connect to lobby. Address: {0}",lobbyAddress));
			// Resolves the configured host and takes the first IPv4 address; LINQ's First throws
			// if none is returned.
			var ip	= Dns.GetHostAddresses(GameConfig.ConfigStorage.lobbyAddress).First(a => a.AddressFamily == AddressFamily.InterNetwork);
			// Builds a client that decodes each incoming message by looking up its kind in the L2C
			// unpacker table, sized by the number of L2C message kinds.
			var result = new Common.Lobby.LobbyClient(
				Common.Lobby.Config.MaxC2LMessageSize,
				(kind, unpacker) => Lobby.Protocol.L2C.unpackers[kind](unpacker),
				new IPEndPoint(ip, GameConfig.ConfigStorage.lobbyPort),
#pragma warning disable 612
				Enum.GetNames(typeof(Common.Lobby.Protocol.L2C.MessageKind)).Length, -1
#pragma warning restore 612
			);
			SetErrorCallback(result);
			// Match awards are pushed by the server rather than answered, so they get a standing
			// handler on every client created here, including restore clients.
			result.SetHandler<Lobby.Protocol.L2C.MatchAward>((byte) Common.Lobby.Protocol.L2C.MessageKind.MatchAward, MatchAwardReceived);
			result.SetHandler<Lobby.Protocol.L2C.GetGameServersResult>((byte)Common.Lobby.Protocol.L2C.MessageKind.GetGameServersResult, r => { if (pinger != null) pinger.ReceiveGameServers(r); });

			return result;
		}

		private void SetErrorCallback(Lobby.LobbyClient c)
		{
			// Any lobby error is logged and raises the error-window flag; RestoreSession replaces
			// this callback until its client connects.
			c.errorCallback = error => {
				ClientMonitor.logger.Error(LogTag.Lobby, "Lobby client: " + error);
				ShowErrorWindow();
			};
		}

		/// <summary>
		/// Replaces any existing client, waits frame by frame until it connects, then sends one
		/// authorization request. onLogin runs from the reply callback, not when the coroutine
		/// ends.
		/// </summary>
		public IEnumerator Login(LoginManager loginManager, Action onLogin)
		{
			RestoreConnectionAuthFailed = false;
			lastLoginAction		= onLogin;
			if (lobbyClient != null) {
				lobbyClient.Close();
			}
			lobbyClient = InitLobbyClient();
			lobbyClient.Connect();
			while (lobbyClient.Connected == false) {
				yield return new WaitForEndOfFrame();
			}
			
			var authorization = new Common.Lobby.Protocol.C2L.Authorization();
			// A non-zero debug user id selects internal authorization with that id and an empty
			// password hash; otherwise the login manager's external account id and auth key are
			// sent.
			if (loginManager.DbgUserId != 0) {
				authorization.authorizationType = Common.Lobby.Protocol.C2L.Authorization.AuthorizationType.Internal;
				authorization.id = loginManager.DbgUserId.ToString();
				authorization.passwordHash = string.Empty;
				ClientMonitor.logger.Log(LogTag.Network, "Login ", loginManager.DbgUserId);
			}
			else {
				authorization.authorizationType = Common.Lobby.Protocol.C2L.Authorization.AuthorizationType.Vk;
				authorization.id = loginManager.VKUserID;
				authorization.passwordHash = loginManager.VKAuthKey;
			}

			
			lobbyClient.Send<Lobby.Protocol.C2L.Authorization, Lobby.Protocol.L2C.AuthorizationResult>(authorization, loginResponse => {
				if (loginResponse.result == Lobby.Protocol.L2C.TransactionResult.Result.Success) {
                    ClientAnalytics.instance.SetSignupDate(loginResponse.singupDate);
                    // Stored on every success, including repeat logins, so a later restore uses
                    // the newest key.
                    restoreSessionKey       = loginResponse.restoreSessionKey;

                    if (!firstLogin)
                    {
				        if (onLogin != null)
                            onLogin();
				    } 
                    else 
                    {
                        firstLogin                  = false;
                        CurrentProfile              = new Profile {
                                                          UserId = loginResponse.userId
                                                      };

                        ClientAnalytics.instance.Reset();
                        MixpanelAnalytics mixpanelClient = new MixpanelAnalytics(ClientMonitor.logger);
                        mixpanelClient.Init(loginResponse.userId.ToString());
                        ClientAnalytics.instance.AddClientAnalytics(mixpanelClient);

                        if (GameConfig.ConfigStorage.tranquility != "")
                            ClientAnalytics.instance.Start();

                        ClientMonitor.logger.Log(LogTag.Network, "Login successful", loginResponse.userId);

                        // A new user also gets the new-player event and first-session flag; both
                        // branches then call onLogin.
                        if (loginResponse.isNewUser)
                        {
                            ClientMonitor.logger.Log(LogTag.Network, "The user is new user", CurrentProfile.UserId);
                            ClientAnalytics.instance.SendEvent(new GameEvent("newPlayer"));
                            ClientAnalytics.instance.SetFirstSession();
                            if (onLogin != null)
                                onLogin();
                        } else {
                            if (onLogin != null)
                                onLogin();
                        }
                        ClientAnalytics.instance.SendEvent(new GameEvent("login"));
						ClientAnalytics.instance.SendEvent(new GameEvent("gameStarted"));
                    } 
				} else {
					// On failure onLogin is never called.
					ClientMonitor.logger.Fatal(LogTag.Network, "Authorization failed!");
				}

	            // Runs after any authorization reply, successful or not, to refresh
	            // ClientServerTimeDiff.
	            GetServerTime(serverTime => {
	                ClientServerTimeDiff = (DateTime.Now).Subtract(serverTime);
	            });
			});
		}

		/// <summary>
		/// Opens a separate client and waits for it to connect without touching the current
		/// lobbyClient. Before connecting, an error closes it, clears the field and increments
		/// ConnectionRestoreTryCount, which also ends the wait loop.
		/// </summary>
		public IEnumerator RestoreSession()
		{
			if (restoreLobbyClient != null) {
				restoreLobbyClient.Close();
			}

			restoreLobbyClient = InitLobbyClient();
			restoreLobbyClient.errorCallback = error => {
				ClientMonitor.logger.Error(LogTag.Lobby, "Lobby client (restore session): " + error);
				restoreLobbyClient.Close();
				restoreLobbyClient = null;
				++ConnectionRestoreTryCount;
			};
			restoreLobbyClient.Connect();

			// Null checks matter because the error callback can clear the field between frames.
			while (restoreLobbyClient != null && restoreLobbyClient.IsClosed == false) {
				if (restoreLobbyClient != null && restoreLobbyClient.Connected == true) {
					// Once connected, errors on this client go to the normal error window instead
					// of counting as failed restore attempts.
					SetErrorCallback(restoreLobbyClient);
                    
                    restoreLobbyClient.SetHandler<Lobby.Protocol.L2C.RestoreSessionResult>((byte) Common.Lobby.Protocol.L2C.MessageKind.RestoreSessionResult, result => {
						// A refused restore discards the restore client and sets
						// RestoreConnectionAuthFailed, so callers can tell an authentication
						// rejection from a connection failure.
						if (result.result == Lobby.Protocol.L2C.TransactionResult.Result.Failure) {
							restoreLobbyClient.Close();
							restoreLobbyClient = null;
							RestoreConnectionAuthFailed = true;
							ClientMonitor.logger.Add(Common.Debug.LogLevel.Error, LogTag.Lobby, "Restore session error...");
						}
						else {
							// On success the restore client becomes lobbyClient and the old
							// client's pending callbacks are moved onto it before the old one is
							// closed, so replies still awaited are handled by the new client.
							var oldClient       = lobbyClient;
							lobbyClient			= restoreLobbyClient;
							restoreLobbyClient	= null;
							oldClient.RestoreCallbacks(lobbyClient);
							oldClient.Close();
							ConnectionRestoreTryCount = 0;
							ClientMonitor.logger.Add(Common.Debug.LogLevel.Info, LogTag.Lobby, "Restore session complete!");
						}
					});

					ClientMonitor.logger.Add(Common.Debug.LogLevel.Info, LogTag.Lobby, "Send restore session message...");
					restoreLobbyClient.Send(new Lobby.Protocol.C2L.RestoreSession{ userId = CurrentProfile.UserId, restoreSessionKey = restoreSessionKey});
					// The coroutine ends once the restore message is sent; the outcome is handled
					// in the handler above.
					yield break;
				}
				else {
					yield return new WaitForEndOfFrame();
				}
			}
		}

		public void GetServerTime(Action<DateTime> callback)
		{
			// Only the server's time is passed on; the reply's result status is not checked.
			lobbyClient.Send<Lobby.Protocol.C2L.GetServerTime, Lobby.Protocol.L2C.GetServerTimeResult>(new Lobby.Protocol.C2L.GetServerTime(), result => {
				callback(result.dateTime);
			});
		}

		public void GetGameServers()
		{
			// Sent without a reply callback; the result arrives through the GetGameServersResult
			// handler installed in InitLobbyClient, which forwards it to the pinger if one is set.
			lobbyClient.Send<Lobby.Protocol.C2L.GetGameServers>(new Lobby.Protocol.C2L.GetGameServers());
		}

		public void TakeExtractedContent(UInt64 extractor, Action<Lobby.Protocol.L2C.TakeExtractedContentResult> onSuccess, Action onFailed, bool forcibly = false)
		{
			// Exactly one of onSuccess or onFailed runs for each reply; any non-success result
			// counts as failure.
			lobbyClient.Send<Lobby.Protocol.C2L.TakeExtractedContent, Lobby.Protocol.L2C.TakeExtractedContentResult>(new Lobby.Protocol.C2L.TakeExtractedContent { extractor = extractor, forcibly = forcibly }, result => {
				Debug.Log(result.result);
				if (result.result == Lobby.Protocol.L2C.TakeExtractedContentResult.Result.Success)
					onSuccess(result);
				else
					onFailed();
			});
		}

		/// <summary>
		/// Cards are requested only after the item tables have been copied, so onComplete runs once
		/// both tables are filled. If either reply never arrives, onComplete is not called.
		/// </summary>
		public void RequestItemsAndCards(Action onComplete)
		{
			ClientMonitor.logger.Log(LogTag.Marketplace, "Requesting Items and Cards...", CurrentProfile.UserId);
			lobbyClient.Send<Lobby.Protocol.C2L.GetItems, Lobby.Protocol.L2C.GetItemsResult>(new Lobby.Protocol.C2L.GetItems(), itemsResult => {
				Items.Copy(itemsResult.itemTables);
				ClientMonitor.logger.Log(LogTag.Marketplace, "...finished fetching items version=" + itemsResult.itemTables.Version, CurrentProfile.UserId);
				lobbyClient.Send<Lobby.Protocol.C2L.GetCards, Lobby.Protocol.L2C.GetCardsResult>(new Lobby.Protocol.C2L.GetCards(), cardsResult => {
					Cards.Copy(cardsResult.cardTables);
					ClientMonitor.logger.Log(LogTag.Marketplace, "...finished fetching cards version=" + cardsResult.cardTables.Version, CurrentProfile.UserId);
					onComplete();
				});
			});
		}

		public void RequestProfile(Action onProfileLoaded)
		{
			ClientMonitor.logger.Log(LogTag.Marketplace, "Requesting profile...", CurrentProfile.UserId);
			lobbyClient.Send<Lobby.Protocol.C2L.GetProfile, Lobby.Protocol.L2C.GetProfileResult>(new Lobby.Protocol.C2L.GetProfile(), getProfileResult => {
				OnRequestProfile(getProfileResult);
				if (onProfileLoaded != null)
					onProfileLoaded();
			});
		}

		/// <summary>
		/// On success copies the user tables and registers them with the monitor under "Users"; any
		/// other result throws.
		/// </summary>
		public void OnRequestProfile(Lobby.Protocol.L2C.GetProfileResult getProfileResult)
		{
			if (getProfileResult.result == Lobby.Protocol.L2C.TransactionResult.Result.Success) {
				ClientMonitor.logger.Log(LogTag.Marketplace, "...finished fetching profile", CurrentProfile.UserId);
				Users.Copy(getProfileResult.userTables);
				ClientMonitor.instance.AddTableset("Users", Users);
			} else {
				throw new System.Exception("Get profile failed! Status: " + getProfileResult.result);
			}
		}

		/// <summary>
		/// After a successful purchase the profile is fetched again, so Users reflects the new
		/// items before onPurchaseSuccess runs. A failed purchase skips the profile fetch and calls
		/// onPurchaseFailed.
		/// </summary>
		public void RequestPurchase(ulong price, Action<Lobby.Protocol.L2C.BuyBundleResult> onPurchaseSuccess, Action onPurchaseFailed, int amount = 1)
		{
			ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("Requesting purchase bundle by price={0}...", price), CurrentProfile.UserId);
			lobbyClient.Send<Lobby.Protocol.C2L.Purchase, 
							Lobby.Protocol.L2C.BuyBundleResult>(
				new Lobby.Protocol.C2L.Purchase {price = price, amount = amount},
				buyBundleResult => {
					ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("...purchase response status={0}", buyBundleResult.result.ToString()), CurrentProfile.UserId);
					if (buyBundleResult.result == Lobby.Protocol.L2C.BuyBundleResult.Result.Success) {
						ClientMonitor.logger.Log(LogTag.Marketplace, "Received items: ", CurrentProfile.UserId);
						for (int i = 0; i < buyBundleResult.ItemAmount.Length; i++)
							ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("itemId={0} amount={1}", buyBundleResult.ItemAmount[i].item, buyBundleResult.ItemAmount[i].amount), CurrentProfile.UserId);
						ClientMonitor.logger.Log(LogTag.Marketplace, "Requesting profile ...", CurrentProfile.UserId);
						lobbyClient.Send<Lobby.Protocol.C2L.GetProfile, Lobby.Protocol.L2C.GetProfileResult>(new Lobby.Protocol.C2L.GetProfile(), getProfileResult => {
							OnRequestProfile(getProfileResult);
							if (onPurchaseSuccess != null)
								onPurchaseSuccess(buyBundleResult); 
						});
					} else {
						Debug.LogWarning("Purchase failed! Status:" + buyBundleResult.result.ToString());
						if (onPurchaseFailed != null)
							onPurchaseFailed();
					}
			});
		}

		public void RequestEquip(ulong possesion, ulong loadout, Common.EquipmentSlot slot, Action onComplete)
		{
			ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("Requesting equip possession={2}, loadout={0}, slot={1}...", loadout, slot, possesion), CurrentProfile.UserId);
			lobbyClient.Send<Lobby.Protocol.C2L.Equip, Lobby.Protocol.L2C.EquipResult>(new Lobby.Protocol.C2L.Equip {possession = possesion, loadout = loadout, slot = slot}, equipResult => {
				// onComplete runs only on success; on any other result the local tables are left
				// unchanged and no callback runs.
				if (equipResult.result != Lobby.Protocol.L2C.TransactionResult.Result.Success)
					return;

				// Applies the equip to the local Users tables with the id returned by the server,
				// so no profile refetch is needed.
				Lobby.Functions.EquipPossession(Users, equipResult.equippedId, loadout, possesion, slot);
				ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("...equip response errorCode={0}", equipResult.result.ToString()), CurrentProfile.UserId);
				onComplete();
			});
		}

		public void RequestUnequip(ulong loadout, Common.EquipmentSlot slot, Action onComplete)
		{
			ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("Requesting unequip, loadout={0}, slot={1}...", loadout, slot), CurrentProfile.UserId);
			lobbyClient.Send<Lobby.Protocol.C2L.Unequip, Lobby.Protocol.L2C.UnequipResult>(new Lobby.Protocol.C2L.Unequip {loadout = loadout, slot = slot}, unequipResult => {
				// As with equip, a non-success reply returns without updating Users or calling
				// onComplete.
				if (unequipResult.result != Lobby.Protocol.L2C.TransactionResult.Result.Success)
					return;

				Lobby.Functions.UnequipPossession(Users, loadout, slot);
				ClientMonitor.logger.Log(LogTag.Marketplace, string.Format("...unequip response errorCode={0}", unequipResult.result.ToString()), CurrentProfile.UserId);
				onComplete();
			});
		}

		public void Play(string levelName, Action<string> onSuccess, Action onError)
		{
			// Reset first so a failed or pending request leaves the match id at 0.
			CurrentMatchId = 0;
			var toBattleRequest = new Common.Lobby.Protocol.C2L.ToBattle { map = levelName };
			// Ping results are attached only when a pinger exists; otherwise the request goes
			// without them.
			if (pinger != null)
				pinger.AddPings(toBattleRequest);
            
			lobbyClient.Send<Lobby.Protocol.C2L.ToBattle, Lobby.Protocol.L2C.ToBattleResult>(toBattleRequest, 
                toBattleResult => {
					if (toBattleResult.result == Lobby.Protocol.L2C.ToBattleResult.Result.Success) {
						AwardManager.Instance.LastMatchId = toBattleResult.matchId;
						CurrentMatchId = toBattleResult.matchId;
						// Hands the game client a "host:port" string built from the reply, with
						// the session key, user id and match id.
						Common.Game.Net.instance.SetServer(toBattleResult.serverAdress + ":" + toBattleResult.serverPort, toBattleResult.sessionKey, CurrentProfile.UserId, CurrentMatchId);

						// onSuccess receives the map chosen by the server, which may differ from
						// the requested levelName.
						onSuccess(toBattleResult.map);
					}
					else {
						ClientMonitor.logger.Error(LogTag.Lobby, "Lobby returned " + toBattleResult.result + " for play request");
						Debug.Log("Lobby returned " + toBattleResult.result + " for play request");
						onError();
					}
				}
			);


		}

		/// <summary>
		/// Tells the lobby the player is returning to the menu. The reply's possession and
		/// possession health are merged into Users, and the arsenal views are refreshed only when
		/// the main menu application exists.
		/// </summary>
		public void Disconnect()
		{
			lobbyClient.Send<Lobby.Protocol.C2L.ToMainMenu, Lobby.Protocol.L2C.ToMainMenuResult>(new Lobby.Protocol.C2L.ToMainMenu(), result => {
				Users.possessionHealth.Merge(result.possesionHealth);
				Users.possession.Merge(result.possesion);

                if (MainMenuApplication.Instance != null) {
					MainMenuApplication.Instance.Controller.ArsenalController.WeaponsWindowController.RefreshUserInfo();
					MainMenuApplication.Instance.Controller.ArsenalController.ConsumableItemsController.RefreshUserInfo();
					MainMenuApplication.Instance.View.EquipmentPreviewView.RefreshUserInfo();
				}
			});
		}

		public void BuyProductGoogle(string receipt, Action callback)
		{
			var googlePurchase = new Lobby.Protocol.C2L.PurchaseGoogle {receipt = receipt};
			// The callback runs only on success; any other result is just logged.
			lobbyClient.Send<Lobby.Protocol.C2L.PurchaseGoogle, Lobby.Protocol.L2C.PurchaseGoogleResult>(googlePurchase, response => {
				Debug.Log("Response: " + response.result);
				if (response.result == Lobby.Protocol.L2C.PurchaseGoogleResult.Result.Success)
					callback();
			});
		}

		public void RequestRepairPossession(ulong possession, Action<bool> callback)
		{
			var request = new Common.Lobby.Protocol.C2L.RepairPossession {possession = possession};
			lobbyClient.Send<Lobby.Protocol.C2L.RepairPossession, Lobby.Protocol.L2C.RepairPossessionResult>(request, response => {
				// Passes the server's success flag through unchanged, so the callback runs for
				// both outcomes.
				callback(response.success);
			});
		}
		/// <summary>
		/// Called for every MatchAward pushed by the server. One profile request refreshes Users
		/// and updates the match result window with the award. RequestProfile then records the
		/// award for its match id, resets the level-up queue to a single empty entry for that
		/// match, and checks for a level-up.
		/// </summary>
		private void MatchAwardReceived(Lobby.Protocol.L2C.MatchAward matchAward)
		{
			lobbyClient.Send<Lobby.Protocol.C2L.GetProfile, Lobby.Protocol.L2C.GetProfileResult>(new Lobby.Protocol.C2L.GetProfile(), (getProfileResult) => {
				Users.Copy(getProfileResult.userTables);
				MatchResultWindow.UpdateAward(matchAward);
			});

			RequestProfile(() => {
				AwardManager.Instance.AddMatchAward(matchAward.matchId, matchAward.receivedAwards);
				AwardManager.Instance.ReceivedLevelsAfterMatch.Clear();
				AwardManager.Instance.ReceivedLevelsAfterMatch[matchAward.matchId] = new Queue<int>();
				AwardManager.Instance.CheckLevelUp();
			});
		}
	}
}
