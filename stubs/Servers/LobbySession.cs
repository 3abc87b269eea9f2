// Stand-in for a client session of the game's lobby server: cuts the client's C2L messages out of the TCP stream
// (LobbyMessageParser), answers each one from the lobby's state and packs the L2C replies with AssemblyCommon's packers.
// The start-up requests are served; the others (purchase, equip, to battle, ...) get the protocol's failure result.
using System;
using System.IO;
using System.Net.Sockets;
using Common;
using Common.Lobby;
using Common.Lobby.Protocol;
using Config = Common.Lobby.Config;

namespace Servers
{
	public class LobbySession
	{
		readonly LobbyServer lobby;
		readonly NetworkStream stream;
		readonly LobbyMessageParser parser;
		readonly byte[] sendBuffer = new byte[Config.MaxL2CMessageSize];
		ulong userId;

		public LobbySession(LobbyServer lobby, NetworkStream stream)
		{
			this.lobby = lobby;
			this.stream = stream;
			parser = new LobbyMessageParser((kind, packer) => C2L.unpackers[kind](packer), incomingMessage => Receive(incomingMessage.message), 0);
		}

		public void Run()
		{
			var buffer = new byte[Config.MaxC2LMessageSize];
			int available = 0;
			try
			{
				int read;
				while ((read = stream.Read(buffer, available, buffer.Length - available)) > 0)
				{
					available += read;
					int before = available;
					parser.Parse(buffer, 0, buffer.Length, ref available, null);
					Array.Copy(buffer, before - available, buffer, 0, available);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception e)
			{
				Console.WriteLine("Lobby session of user " + userId + " failed: " + e);
			}
		}

		void Receive(Message message)
		{
			Console.WriteLine("Lobby: user " + userId + " sent " + message.GetType().Name);
			lock (lobby.accounts)
			{
				UserTables user = lobby.accounts.Get(userId);
				switch (message)
				{
					case C2L.Authorization authorization:
						ulong id;
						if (authorization.authorizationType != C2L.Authorization.AuthorizationType.Internal || !ulong.TryParse(authorization.id, out id) || id == 0)
						{
							Reply(message, new L2C.AuthorizationResult { result = L2C.TransactionResult.Result.Failure });
							break;
						}
						bool isNewUser;
						var account = lobby.accounts.Login(id, out isNewUser).account.GetCopy(id);
						userId = id;
						Reply(message, new L2C.AuthorizationResult { userId = id, isNewUser = isNewUser, singupDate = account.singupDate, sessionNum = account.sessionNum, restoreSessionKey = lobby.accounts.RestoreSessionKey(id) });
						break;
					case C2L.RestoreSession restoreSession:
						bool restored = restoreSession.restoreSessionKey != 0 && restoreSession.restoreSessionKey == lobby.accounts.RestoreSessionKey(restoreSession.userId);
						if (restored)
							userId = restoreSession.userId;
						Reply(message, new L2C.RestoreSessionResult { result = restored ? L2C.TransactionResult.Result.Success : L2C.TransactionResult.Result.Failure });
						break;
					case C2L.GetServerTime:
						Reply(message, new L2C.GetServerTimeResult { dateTime = DateTime.Now });
						break;
					case C2L.GetProfile:
						Reply(message, new L2C.GetProfileResult { result = user != null ? L2C.TransactionResult.Result.Success : L2C.TransactionResult.Result.Failure, userTables = user ?? new UserTables() });
						break;
					case C2L.GetItems:
						Reply(message, new L2C.GetItemsResult { itemTables = lobby.catalogue.items });
						break;
					case C2L.GetCards:
						Reply(message, new L2C.GetCardsResult { cardTables = lobby.catalogue.cards });
						break;
					case C2L.ToMainMenu:
						user = user ?? new UserTables();
						Reply(message, new L2C.ToMainMenuResult { possesionHealth = user.possessionHealth, possesion = user.possession });
						break;
					case C2L.GetGameServers:
						// no game server runs here yet
						Reply(message, new L2C.GetGameServersResult { ips = new ulong[0] });
						break;
					case C2L.Purchase:
						Reply(message, new L2C.BuyBundleResult { result = L2C.BuyBundleResult.Result.Failure });
						break;
					case C2L.PurchaseGoogle:
						Reply(message, new L2C.PurchaseGoogleResult { result = L2C.PurchaseGoogleResult.Result.Failure });
						break;
					case C2L.Equip:
						Reply(message, new L2C.EquipResult { result = L2C.TransactionResult.Result.Failure });
						break;
					case C2L.Unequip:
						Reply(message, new L2C.UnequipResult { result = L2C.TransactionResult.Result.Failure });
						break;
					case C2L.TakeExtractedContent:
						Reply(message, new L2C.TakeExtractedContentResult { result = L2C.TakeExtractedContentResult.Result.Failure });
						break;
					case C2L.ToBattle:
						Reply(message, new L2C.ToBattleResult { result = L2C.ToBattleResult.Result.CouldNotFindFreeGameServer, map = "", serverAdress = "" });
						break;
					case C2L.RepairPossession:
						Reply(message, new L2C.RepairPossessionResult { success = false });
						break;
				}
			}
		}

		void Reply<T>(Message request, T reply) where T : Message
		{
			reply.messageId = request.messageId;
			var packer = new BitPacker(sendBuffer, MessageParser.MessageHeaderSize, sendBuffer.Length - MessageParser.MessageHeaderSize);
			Common.Lobby.Protocol.Utility.Pack(reply, packer);
			Common.Lobby.Protocol.Utility.PackHeader(reply.Kind, (uint)packer.Length, sendBuffer, 0);
			stream.Write(sendBuffer, 0, packer.Length + MessageParser.MessageHeaderSize);
		}
	}
}
