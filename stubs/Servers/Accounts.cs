// Stand-in for the account store of the game's lobby server: users and their possessions (one UserTables per user),
// kept in memory for the life of the process. A user is created on the first login, with the catalogue's default item set.
using System;
using System.Collections.Generic;
using Common;

namespace Servers
{
	public class Accounts
	{
		readonly Catalogue catalogue;
		readonly Dictionary<ulong, UserTables> users = new Dictionary<ulong, UserTables>();
		readonly Dictionary<ulong, long> restoreSessionKeys = new Dictionary<ulong, long>();
		readonly Random random = new Random();
		ulong lastId;

		public Accounts(Catalogue catalogue)
		{
			this.catalogue = catalogue;
		}

		public UserTables Get(ulong userId)
		{
			UserTables user;
			users.TryGetValue(userId, out user);
			return user;
		}

		public UserTables Login(ulong userId, out bool isNewUser)
		{
			var user = Get(userId);
			isNewUser = user == null;
			if (isNewUser)
			{
				user = Create(userId);
				users.Add(userId, user);
			}
			var account = user.account.GetCopy(userId);
			account.sessionNum++;
			account.lastLoginDate = DateTime.Now;
			user.account.AddReplace(userId, account);
			restoreSessionKeys[userId] = random.NextInt64(1, long.MaxValue);
			return user;
		}

		// a new row id of the users' tables
		public ulong NewId()
		{
			return ++lastId;
		}

		public long RestoreSessionKey(ulong userId)
		{
			long key;
			restoreSessionKeys.TryGetValue(userId, out key);
			return key;
		}

		UserTables Create(ulong userId)
		{
			var user = new UserTables();
			user.account.Add(userId, new Account { login = userId.ToString(), avatarUrl = "", singupDate = DateTime.Now });
			user.rating.Add(userId, new Rating { league = catalogue.League });
			var loadout = ++lastId;
			user.loadout.Add(loadout, new Loadout { account = userId, name = "default" });

			var defaults = catalogue.items.defaultItemSet;
			for (int i = 0; i < defaults.count; i++)
			{
				var item = catalogue.items.item.GetCopy(defaults.data[i].item);
				var possession = ++lastId;
				user.possession.Add(possession, new Possession { account = userId, item = defaults.data[i].item, amount = defaults.data[i].amount, expireTime = new DateTime(9999, 1, 1) });
				if (catalogue.items.weapon.Exists(defaults.data[i].item))
					user.possessionHealth.Add(possession, new PossessionHealth { health = PossessionHealthInfo.MAX_HEALTH });
				if (item.slotMask != EquipmentSlot.None)
					user.possessionUpgrade.Add(possession, new PossessionUpgrade { level = 1 });
				if (defaults.data[i].equip)
					user.equipped.Add(++lastId, new Equipped { loadout = loadout, possession = possession, slot = item.slotMask });
			}
			return user;
		}
	}
}
