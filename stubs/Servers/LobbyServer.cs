// Stand-in for the game's lobby server: accepts the clients' TCP connections on loopback and serves each one with a
// LobbySession. The message packers of AssemblyCommon are generated at run time here (C2L.Init(true), L2C.Init(true)).
// It sends players to battle on the game server of its settings (loopback, gameServerPort; none when 0) and, when the
// game server reports the end of a match (MatchEnded), awards the player and pushes L2C.MatchAward to the player's session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common;
using Common.Lobby.Protocol;

namespace Servers
{
	public class LobbyServer
	{
		public const int DefaultGameServerPort = 4001;
		public const string DefaultMap = "mobile_factory_v1";

		// a player sent to battle: the match and the key the player shows the game server
		public class Battle
		{
			public ulong matchId;
			public ulong sessionKey;
			public string map;
		}

		readonly TcpListener listener;
		readonly List<TcpClient> clients = new List<TcpClient>();
		readonly Dictionary<ulong, LobbySession> sessions = new Dictionary<ulong, LobbySession>();
		readonly Dictionary<ulong, Battle> battles = new Dictionary<ulong, Battle>();
		readonly Random random = new Random();
		ulong lastMatchId;
		public readonly Accounts accounts;
		public readonly Catalogue catalogue;
		public readonly Shop shop;
		public readonly int gameServerPort;

		static LobbyServer()
		{
			Init<ItemTables>();
			Init<CardTables>();
			Init<UserTables>();
			C2L.Init(true);
			L2C.Init(true);
		}

		// the actions of a table set and the packers of its components, as ILUtilities.Initer.Init makes them
		static void Init<T>() where T : ES.TableSet<T>, new()
		{
			ES.TableSet<T>.InitResetAction();
			ES.TableSet<T>.InitClearAction();
			ES.TableSet<T>.InitCopyAction();
			ES.TableSet<T>.InitMergeAction();
			ES.TableSetPackerFunctions<T>.InitPackerFunctions();
			foreach (var field in ES.TableSetPackerFunctions<T>.GetTableFields())
				typeof(ComponentPacker<>).MakeGenericType(field.FieldType.GetGenericArguments()[0]).GetMethod("Init").Invoke(null, null);
		}

		public LobbyServer(int port, int gameServerPort = 0)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			catalogue = new Catalogue();
			accounts = new Accounts(catalogue);
			shop = new Shop(catalogue, accounts);
			this.gameServerPort = gameServerPort;
		}

		// the game servers as GetGameServersResult lists them: the IPv4 address (as IPAddress.Address) << 16 | port
		public ulong[] GameServers
		{
			get
			{
				if (gameServerPort == 0)
					return new ulong[0];
				return new[] { (ulong)BitConverter.ToUInt32(IPAddress.Loopback.GetAddressBytes(), 0) << 16 | (uint)gameServerPort };
			}
		}

		// a player to battle: into the match asked for (matchId 0: a new one) on the game server; replaces the player's last battle
		public Battle ToBattle(ulong userId, ulong matchId, string map)
		{
			lock (battles)
			{
				if (matchId != 0)
				{
					var match = battles.Values.FirstOrDefault(b => b.matchId == matchId);
					if (match == null)
						return null;
					map = match.map;
				}
				else
					matchId = ++lastMatchId;
				var battle = new Battle { matchId = matchId, sessionKey = (ulong)random.NextInt64(1, long.MaxValue), map = string.IsNullOrEmpty(map) ? DefaultMap : map };
				battles[userId] = battle;
				return battle;
			}
		}

		// for the game server: the player was sent to this match with this key
		public bool InBattle(ulong userId, ulong matchId, ulong sessionKey)
		{
			lock (battles)
			{
				Battle battle;
				return battles.TryGetValue(userId, out battle) && battle.matchId == matchId && battle.sessionKey == sessionKey;
			}
		}

		// for the game server, at the end of a match: the player's award for the result and the kills (weapon item ->
		// kills) as the catalogue says: the victory or defeat award bundle, the kill award bundle for the kills counted
		// within each weapon's kill reward limit and by its multiplier, and on a victory the league's award chest put into a
		// free extractor; the weapons of the loadout wear (Shop.Wear). The award is pushed to the player's session as
		// L2C.MatchAward. False when the player was not in that match.
		public bool MatchEnded(ulong userId, ulong matchId, bool victory, IDictionary<ulong, int> kills)
		{
			lock (battles)
			{
				Battle battle;
				if (!battles.TryGetValue(userId, out battle) || battle.matchId != matchId)
					return false;
				battles.Remove(userId);
			}
			lock (accounts)
			{
				var user = accounts.Get(userId);
				var awards = new List<L2C.MatchAward.AwardInfo>();
				awards.Add(new L2C.MatchAward.AwardInfo { bundle = victory ? catalogue.victoryAward : catalogue.defeatAward, amount = 1 });
				float killAmount = 0;
				foreach (var weaponKills in kills ?? new Dictionary<ulong, int>())
				{
					var reward = new KillReward { rewardLimit = 10, rewardMultiplier = 1 };
					catalogue.items.killReward.TryGetCopy(weaponKills.Key, ref reward);
					killAmount += Math.Min(weaponKills.Value, reward.rewardLimit) * reward.rewardMultiplier;
				}
				if (killAmount > 0)
					awards.Add(new L2C.MatchAward.AwardInfo { bundle = catalogue.killAward, amount = killAmount });

				ulong leagueAwardActiveExtractor = 0;
				LeagueAward leagueAward = new LeagueAward();
				if (victory && catalogue.items.leagueAward.TryGetCopy(user.rating.GetCopy(userId).league, ref leagueAward))
					leagueAwardActiveExtractor = shop.PlaceExtract(userId, user, leagueAward.extract);
				foreach (var award in awards)
					shop.Grant(userId, user, award.bundle, award.amount, true, null);
				shop.Wear(user);

				LobbySession session;
				lock (sessions)
				{
					sessions.TryGetValue(userId, out session);
				}
				if (session != null)
					session.Push(new L2C.MatchAward { matchId = matchId, receivedAwards = awards.ToArray(), leagueAwardActiveExtractor = leagueAwardActiveExtractor });
				return true;
			}
		}

		// the session that speaks for a user: the last one that logged in or restored the session
		public void SetSession(ulong userId, LobbySession session)
		{
			lock (sessions)
			{
				sessions[userId] = session;
			}
		}

		void EndSession(LobbySession session)
		{
			lock (sessions)
			{
				foreach (var userId in sessions.Where(s => s.Value == session).Select(s => s.Key).ToList())
					sessions.Remove(userId);
			}
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "lobby" }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			CloseSessions();
		}

		// drops every client connection; the listener and the accounts stay
		public void CloseSessions()
		{
			lock (clients)
			{
				foreach (var client in clients)
					client.Close();
				clients.Clear();
			}
		}

		void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				catch (InvalidOperationException) // stopped: disposed, or "Not listening" when Stop came between two accepts
				{
					return;
				}
				lock (clients)
				{
					clients.Add(client);
				}
				var session = new LobbySession(this, client.GetStream());
				new Thread(() =>
				{
					session.Run();
					EndSession(session);
					lock (clients)
					{
						clients.Remove(client);
					}
					client.Close();
				}) { IsBackground = true, Name = "lobby session" }.Start();
			}
		}
	}
}
