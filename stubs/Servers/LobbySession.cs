// Stand-in for a client session of the game's lobby server: cuts the client's C2L messages out of the TCP stream
// (LobbyMessageParser), answers each one from the lobby's state and packs the L2C replies with AssemblyCommon's packers.
// Purchases, repairs and extractions go through the lobby's Shop, equipping through Common.Lobby.Functions as the
// client does it; Google purchases are refused (no store receipt can be checked here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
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
						lobby.SetSession(id, this);
						Reply(message, new L2C.AuthorizationResult { userId = id, isNewUser = isNewUser, singupDate = account.singupDate, sessionNum = account.sessionNum, restoreSessionKey = lobby.accounts.RestoreSessionKey(id) });
						break;
					case C2L.RestoreSession restoreSession:
						bool restored = restoreSession.restoreSessionKey != 0 && restoreSession.restoreSessionKey == lobby.accounts.RestoreSessionKey(restoreSession.userId);
						if (restored)
						{
							userId = restoreSession.userId;
							lobby.SetSession(userId, this);
						}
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
						Reply(message, new L2C.GetGameServersResult { ips = lobby.GameServers });
						break;
					case C2L.Purchase purchase:
						var bought = new List<L2C.ItemAmount>();
						bool paid = user != null && lobby.shop.Purchase(userId, user, purchase.price, purchase.amount, bought);
						Reply(message, new L2C.BuyBundleResult { result = paid ? L2C.BuyBundleResult.Result.Success : L2C.BuyBundleResult.Result.Failure, ItemAmount = bought.ToArray() });
						break;
					case C2L.PurchaseGoogle:
						Reply(message, new L2C.PurchaseGoogleResult { result = L2C.PurchaseGoogleResult.Result.Failure });
						break;
					case C2L.Equip equip:
						ulong equippedId = user != null ? Equip(user, equip) : 0;
						Reply(message, new L2C.EquipResult { result = equippedId != 0 ? L2C.TransactionResult.Result.Success : L2C.TransactionResult.Result.Failure, equippedId = equippedId });
						break;
					case C2L.Unequip unequip:
						bool unequipped = user != null && user.equipped.Any(e => e.loadout == unequip.loadout && e.slot == unequip.slot);
						if (unequipped)
							Functions.UnequipPossession(user, unequip.loadout, unequip.slot);
						Reply(message, new L2C.UnequipResult { result = unequipped ? L2C.TransactionResult.Result.Success : L2C.TransactionResult.Result.Failure });
						break;
					case C2L.TakeExtractedContent take:
						var extracted = new List<L2C.ItemAmount>();
						bool taken = user != null && lobby.shop.TakeExtractedContent(userId, user, take.extractor, take.forcibly, extracted);
						Reply(message, new L2C.TakeExtractedContentResult { result = taken ? L2C.TakeExtractedContentResult.Result.Success : L2C.TakeExtractedContentResult.Result.Failure, ItemAmount = extracted.ToArray() });
						break;
					case C2L.ToBattle toBattle:
						Reply(message, ToBattle(user, toBattle));
						break;
					case C2L.RepairPossession repair:
						Reply(message, new L2C.RepairPossessionResult { success = user != null && lobby.shop.Repair(userId, user, repair.possession) });
						break;
				}
			}
		}

		// a possession of the user into a slot of its loadout that the item fits and whose equip requirements the user meets;
		// the slot's record keeps its id, a record of the possession in another slot goes. The record's id, 0 when refused
		ulong Equip(UserTables user, C2L.Equip equip)
		{
			Possession possession = new Possession();
			Item item = new Item();
			if (!user.loadout.Exists(equip.loadout) || !user.possession.TryGetCopy(equip.possession, ref possession) || !lobby.catalogue.items.item.TryGetCopy(possession.item, ref item) ||
				equip.slot == EquipmentSlot.None || (item.slotMask & equip.slot) != equip.slot)
				return 0;
			var requirements = lobby.catalogue.items.equipRequirement;
			for (int i = 0; i < requirements.count; i++)
				if (requirements.data[i].item == possession.item && Shop.Amount(user, requirements.data[i].requirement) < requirements.data[i].amount)
					return 0;
			user.equipped.RemoveAll(e => e.loadout == equip.loadout && e.possession == equip.possession && e.slot != equip.slot);
			var id = user.equipped.First(e => e.loadout == equip.loadout && e.slot == equip.slot);
			if (id == 0)
				id = lobby.accounts.NewId();
			Functions.EquipPossession(user, id, equip.loadout, equip.possession, equip.slot);
			return id;
		}

		// the user's first loadout must hold a weapon, none of its leases run out; then the game server of the lobby's settings
		L2C.ToBattleResult ToBattle(UserTables user, C2L.ToBattle toBattle)
		{
			var result = new L2C.ToBattleResult { result = L2C.ToBattleResult.Result.WeaponNotEquipped, map = "", serverAdress = "" };
			if (user == null)
				return result;
			var loadout = user.loadout.First();
			bool armed = false;
			for (int i = 0; i < user.equipped.count; i++)
			{
				Possession possession = new Possession();
				if (user.equipped.data[i].loadout != loadout || !user.possession.TryGetCopy(user.equipped.data[i].possession, ref possession))
					continue;
				if (possession.lease == LeaseKind.Lease && possession.expireTime <= DateTime.Now)
				{
					result.result = L2C.ToBattleResult.Result.WeaponLeaseExpired;
					return result;
				}
				armed |= lobby.catalogue.items.weapon.Exists(possession.item);
			}
			if (!armed)
				return result;
			if (lobby.gameServerPort == 0)
				result.result = L2C.ToBattleResult.Result.CouldNotFindFreeGameServer;
			else
			{
				var battle = lobby.ToBattle(userId, toBattle.matchId, toBattle.map);
				if (battle == null)
					result.result = L2C.ToBattleResult.Result.MatchWithIdNotFound;
				else
				{
					result.result = L2C.ToBattleResult.Result.Success;
					result.map = battle.map;
					result.serverAdress = IPAddress.Loopback.ToString();
					result.serverPort = lobby.gameServerPort;
					result.matchId = battle.matchId;
					result.sessionKey = battle.sessionKey;
				}
			}
			return result;
		}

		// a message of the lobby's own, not a reply (L2C.MatchAward)
		public void Push<T>(T message) where T : Message
		{
			try
			{
				Send(message);
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		void Reply<T>(Message request, T reply) where T : Message
		{
			reply.messageId = request.messageId;
			Send(reply);
		}

		void Send<T>(T message) where T : Message
		{
			lock (sendBuffer)
			{
				var packer = new BitPacker(sendBuffer, MessageParser.MessageHeaderSize, sendBuffer.Length - MessageParser.MessageHeaderSize);
				Common.Lobby.Protocol.Utility.Pack(message, packer);
				Common.Lobby.Protocol.Utility.PackHeader(message.Kind, (uint)packer.Length, sendBuffer, 0);
				stream.Write(sendBuffer, 0, packer.Length + MessageParser.MessageHeaderSize);
			}
		}
	}
}
