// Stand-in for the profile changes of the game's lobby server: purchases of the catalogue's prices, grants of bundles
// (purchases, extracted chests, match awards), repairs and extractions, done on a user's tables as the catalogue's
// tables say. The caller holds the accounts' lock.
using System;
using System.Collections.Generic;
using Common;
using Common.Lobby;
using Common.Lobby.Protocol;

namespace Servers
{
	public class Shop
	{
		// the points of a bundle unit (the client's ItemsManager shows a unit's content with the same 100)
		const int UnitPoints = 100;
		// the wear of a weapon in a match when its item has no RepairItem (the default of RepairItem.fragility)
		const int DefaultFragility = 2;
		static readonly DateTime Forever = new DateTime(9999, 1, 1);

		readonly Catalogue catalogue;
		readonly Accounts accounts;
		readonly ItemTables items;
		readonly Random random = new Random();

		public Shop(Catalogue catalogue, Accounts accounts)
		{
			this.catalogue = catalogue;
			this.accounts = accounts;
			items = catalogue.items;
		}

		// a price bought amount times: its bundle's requirements met, its content fitting, its currencies spent, its bundle granted
		public bool Purchase(ulong userId, UserTables user, ulong priceId, int amount, List<L2C.ItemAmount> received)
		{
			Price price = new Price();
			if (amount < 1 || amount > 1000 || !items.price.TryGetCopy(priceId, ref price) || !MeetsRequirements(user, price.bundle) || !Fits(user, price.bundle, amount))
				return false;
			for (int i = 0; i < items.priceContent.count; i++)
			{
				var cost = items.priceContent.data[i];
				if (cost.price == priceId && Amount(user, cost.currency) < (long)cost.amount * amount)
					return false;
			}
			for (int i = 0; i < items.priceContent.count; i++)
			{
				var cost = items.priceContent.data[i];
				if (cost.price == priceId)
					Add(userId, user, cost.currency, -cost.amount * amount, 0);
			}
			for (int i = 0; i < amount; i++)
				Grant(userId, user, price.bundle, 1, false, received);
			return true;
		}

		// a weapon's health restored, for the repair cost of its item (credits) a point of health
		public bool Repair(ulong userId, UserTables user, ulong possessionId)
		{
			Possession possession = new Possession();
			PossessionHealth health = new PossessionHealth();
			if (!user.possession.TryGetCopy(possessionId, ref possession) || !user.possessionHealth.TryGetCopy(possessionId, ref health) || health.health >= PossessionHealthInfo.MAX_HEALTH)
				return false;
			var repair = new RepairItem { repairCost = PossessionHealthInfo.DEFAULT_REPAIR_COST };
			items.repairItem.TryGetCopy(possession.item, ref repair);
			int cost = repair.repairCost * (PossessionHealthInfo.MAX_HEALTH - health.health);
			if (Amount(user, catalogue.softCurrency) < cost)
				return false;
			Add(userId, user, catalogue.softCurrency, -cost, 0);
			user.possessionHealth.AddReplace(possessionId, new PossessionHealth { health = PossessionHealthInfo.MAX_HEALTH });
			return true;
		}

		// a match played: the weapons of the user's first loadout wear by their fragility
		public void Wear(UserTables user)
		{
			var loadout = user.loadout.First();
			for (int i = 0; i < user.equipped.count; i++)
			{
				var possession = user.equipped.data[i].possession;
				PossessionHealth health = new PossessionHealth();
				if (user.equipped.data[i].loadout != loadout || !user.possessionHealth.TryGetCopy(possession, ref health))
					continue;
				var repair = new RepairItem { fragility = DefaultFragility };
				items.repairItem.TryGetCopy(user.possession.GetCopy(possession).item, ref repair);
				user.possessionHealth.AddReplace(possession, new PossessionHealth { health = Math.Max(0, health.health - repair.fragility) });
			}
		}

		// the chest of an extractor opened: free once its time, less the level's free time, has come, else forcibly for
		// a gold piece an hour left
		public bool TakeExtractedContent(ulong userId, UserTables user, ulong activeExtractorId, bool forcibly, List<L2C.ItemAmount> received)
		{
			ActiveExtractor active = new ActiveExtractor();
			Extract extract = new Extract();
			if (!user.activeExtractor.TryGetCopy(activeExtractorId, ref active) || !items.extract.TryGetCopy(active.extract, ref extract))
				return false;
			var left = active.endTime - DateTime.Now - Functions.GetExtractFreeTime(user, userId, catalogue.level);
			if (left > TimeSpan.Zero)
			{
				int cost = (int)Math.Ceiling(left.TotalHours);
				if (!forcibly || Amount(user, catalogue.hardCurrency) < cost)
					return false;
				Add(userId, user, catalogue.hardCurrency, -cost, 0);
			}
			user.activeExtractor.Delete(activeExtractorId);
			Grant(userId, user, extract.bundle, 1, false, received);
			return true;
		}

		// a bundle given amount times: its content into possessions (chests with an extract into free extractors, leases
		// for their time), its upgrade, rating and subscription, its units and its item pool drawn; an award counts the
		// subscription's multipliers
		public void Grant(ulong userId, UserTables user, ulong bundle, float amount, bool award, List<L2C.ItemAmount> received)
		{
			for (int i = 0; i < items.bundleContent.count; i++)
			{
				var content = items.bundleContent.data[i];
				if (content.bundle != bundle)
					continue;
				int count = (int)Math.Round(content.amount * amount * (award ? Multiplier(userId, user, content.item) : 1));
				if (count == 0)
					continue;
				if (items.extract.Exists(content.item))
				{
					int placed = 0;
					while (placed < count && PlaceExtract(userId, user, content.item) != 0)
						placed++;
					Received(received, content.item, placed);
				}
				else
				{
					int added = Add(userId, user, content.item, count, content.leaseDuration);
					Received(received, content.item, content.leaseDuration != 0 ? count : added);
				}
			}

			for (int i = 0; i < items.bundleUpgrade.count; i++)
			{
				var upgrade = items.bundleUpgrade.data[i];
				var possession = upgrade.bundle == bundle ? user.possession.First(p => p.item == upgrade.item) : 0;
				if (possession != 0)
					user.possessionUpgrade.AddReplace(possession, new PossessionUpgrade { level = upgrade.level });
			}

			BundleRatingContent ratingContent = new BundleRatingContent();
			if (items.bundleRatingContent.TryCopyFirst(c => c.bundle == bundle, ref ratingContent))
				AddRating(userId, user, (int)Math.Round(ratingContent.rating * amount));

			BundleSubscriptionStatusContent subscription = new BundleSubscriptionStatusContent();
			if (items.bundleSubscriptionStatusContent.TryGetCopy(bundle, ref subscription))
			{
				CurrentSubscriptionStatus current = new CurrentSubscriptionStatus();
				var from = user.currentSubscriptionStatus.TryGetCopy(userId, ref current) && current.status == subscription.status && current.expireTime > DateTime.Now ? current.expireTime : DateTime.Now;
				user.currentSubscriptionStatus.AddReplace(userId, new CurrentSubscriptionStatus { status = subscription.status, expireTime = from.AddSeconds(subscription.duration * amount) });
			}

			for (int n = 0; n < (int)Math.Round(amount); n++)
				for (int i = 0; i < items.bundleUnit.count; i++)
					if (items.bundleUnit.data[i].bundle == bundle)
						DrawUnit(userId, user, items.bundleUnit.ids[i], items.bundleUnit.data[i].minimumCount, received);

			BundleItemPoolAmount pool = new BundleItemPoolAmount();
			if (items.bundleItemPoolAmount.TryGetCopy(bundle, ref pool))
				for (int n = 0; n < (int)Math.Round(pool.amount * amount); n++)
					DrawFromPool(userId, user, bundle, n, received);
		}

		// a chest with an extract put into a free extractor slot of the user; 0 when none is free
		public ulong PlaceExtract(ulong userId, UserTables user, ulong extractItem)
		{
			Extract extract = new Extract();
			if (!items.extract.TryGetCopy(extractItem, ref extract))
				return 0;
			foreach (var slot in FreeExtractorSlots(user))
			{
				var id = accounts.NewId();
				user.activeExtractor.Add(id, new ActiveExtractor { account = userId, extract = extractItem, slot = slot, endTime = DateTime.Now.AddSeconds(extract.duration) });
				return id;
			}
			return 0;
		}

		// every bundle of the unit minimumCount times, then bundles drawn while their value fits in the points left
		void DrawUnit(ulong userId, UserTables user, ulong unit, int minimumCount, List<L2C.ItemAmount> received)
		{
			var contents = new List<BundleUnitContent>();
			for (int i = 0; i < items.bundleUnitContent.count; i++)
				if (items.bundleUnitContent.data[i].bundleUnit == unit)
					contents.Add(items.bundleUnitContent.data[i]);
			foreach (var content in contents)
				Grant(userId, user, content.bundle, minimumCount, false, received);
			int points = UnitPoints - minimumCount;
			while (true)
			{
				var fitting = contents.FindAll(c => c.value <= points);
				if (fitting.Count == 0)
					break;
				var drawn = fitting[random.Next(fitting.Count)];
				Grant(userId, user, drawn.bundle, 1, false, received);
				points -= drawn.value;
			}
		}

		// the n-th item of the bundle's pool: drawn by the pool's weights among the items the user may have more of, new
		// equipment at the bundle's guaranteed level (for its first draws) or at a level drawn by the level pool's weights
		void DrawFromPool(ulong userId, UserTables user, ulong bundle, int n, List<L2C.ItemAmount> received)
		{
			var pool = new List<KeyValuePair<ulong, int>>();
			for (int i = 0; i < items.bundleItemPool.count; i++)
			{
				var entry = items.bundleItemPool.data[i];
				var item = entry.bundle == bundle ? PoolItem(user, entry) : 0;
				if (item != 0)
					pool.Add(new KeyValuePair<ulong, int>(item, entry.amount));
			}
			if (pool.Count == 0)
				return;
			var drawn = Draw(pool);

			int level = 0;
			for (int i = 0; i < items.bundleGuaranteedItemLevel.count && level == 0; i++)
			{
				var guaranteed = items.bundleGuaranteedItemLevel.data[i];
				if (guaranteed.bundle == bundle && (n -= guaranteed.amount) < 0)
					level = guaranteed.level;
			}
			var levels = new List<KeyValuePair<ulong, int>>();
			for (int i = 0; i < items.bundleItemLevelPool.count; i++)
				if (items.bundleItemLevelPool.data[i].bundle == bundle)
					levels.Add(new KeyValuePair<ulong, int>((ulong)items.bundleItemLevelPool.data[i].level, items.bundleItemLevelPool.data[i].amount));
			if (level == 0 && levels.Count != 0)
				level = (int)Draw(levels);

			bool isNew = user.possession.First(p => p.item == drawn) == 0;
			Received(received, drawn, Add(userId, user, drawn, 1, 0));
			var possession = user.possession.First(p => p.item == drawn);
			if (isNew && level > 1 && user.possessionUpgrade.Exists(possession))
				user.possessionUpgrade.AddReplace(possession, new PossessionUpgrade { level = level });
		}

		// the item a pool's entry names, 0 when the user may not have more of it
		ulong PoolItem(UserTables user, BundleItemPool entry)
		{
			var item = items.item.First(it => it.name == entry.itemName);
			return item != 0 && Amount(user, item) < items.item.GetCopy(item).possessionLimit ? item : 0;
		}

		// a key drawn by its weight
		ulong Draw(List<KeyValuePair<ulong, int>> weighted)
		{
			int total = 0;
			foreach (var entry in weighted)
				total += entry.Value;
			int drawn = random.Next(total);
			foreach (var entry in weighted)
				if ((drawn -= entry.Value) < 0)
					return entry.Key;
			return weighted[weighted.Count - 1].Key;
		}

		// the bundle's requirements: amounts of the user's items, and upgrade levels of its possessions
		bool MeetsRequirements(UserTables user, ulong bundle)
		{
			for (int i = 0; i < items.bundleRequirement.count; i++)
			{
				var requirement = items.bundleRequirement.data[i];
				if (requirement.bundle != bundle)
					continue;
				if (!Compare(Amount(user, requirement.item), requirement.amount, requirement.comparisonOperator))
					return false;
				BundleRequirementUpgrade upgrade = new BundleRequirementUpgrade();
				PossessionUpgrade level = new PossessionUpgrade();
				if (items.bundleRequirementUpgrade.TryGetCopy(items.bundleRequirement.ids[i], ref upgrade))
				{
					user.possessionUpgrade.TryGetCopy(user.possession.First(p => p.item == requirement.item), ref level);
					if (!Compare(level.level, upgrade.level, upgrade.comparisonOperator))
						return false;
				}
			}
			return true;
		}

		static bool Compare(long have, int amount, BundleRequirementComparisonOperator comparison)
		{
			switch (comparison)
			{
				case BundleRequirementComparisonOperator.Equal:
					return have == amount;
				case BundleRequirementComparisonOperator.LessOrEqual:
					return have <= amount;
				default:
					return have >= amount;
			}
		}

		// the bundle's content fits: within the items' possession limits (a lease only onto a lease), chests within free
		// extractors, a pool with an item the user may have more of
		bool Fits(UserTables user, ulong bundle, int amount)
		{
			int chests = 0;
			for (int i = 0; i < items.bundleContent.count; i++)
			{
				var content = items.bundleContent.data[i];
				if (content.bundle != bundle)
					continue;
				Item item = new Item();
				Possession possession = new Possession();
				items.item.TryGetCopy(content.item, ref item);
				bool possessed = user.possession.TryCopyFirst(p => p.item == content.item, ref possession);
				if (items.extract.Exists(content.item))
					chests += content.amount * amount;
				else if (content.leaseDuration != 0)
				{
					if (possessed && possession.lease != LeaseKind.Lease)
						return false;
				}
				else if (possession.amount + (long)content.amount * amount > item.possessionLimit)
					return false;
			}
			if (items.bundleItemPoolAmount.Exists(bundle) && !items.bundleItemPool.Any(e => e.bundle == bundle && PoolItem(user, e) != 0))
				return false;
			return chests <= FreeExtractorSlots(user).Count;
		}

		List<int> FreeExtractorSlots(UserTables user)
		{
			var slots = new List<int>();
			for (int i = 0; i < user.possession.count; i++)
			{
				Extractor extractor = new Extractor();
				if (user.possession.data[i].amount > 0 && items.extractor.TryGetCopy(user.possession.data[i].item, ref extractor) && !user.activeExtractor.Any(a => a.slot == extractor.slot))
					slots.Add(extractor.slot);
			}
			slots.Sort();
			return slots;
		}

		public static int Amount(UserTables user, ulong item)
		{
			Possession possession = new Possession();
			user.possession.TryCopyFirst(p => p.item == item, ref possession);
			return possession.amount;
		}

		// an amount of an item added to (or taken from) the user's possession, within the item's limit; a new weapon comes
		// whole, new equipment at its first level; a lease (new, or onto a lease) runs for its seconds more; a possession
		// taken to nothing goes. The amount added
		public int Add(ulong userId, UserTables user, ulong itemId, int amount, int leaseSeconds)
		{
			Item item = new Item();
			items.item.TryGetCopy(itemId, ref item);
			var id = user.possession.First(p => p.item == itemId);
			Possession possession = new Possession { account = userId, item = itemId, expireTime = Forever, lease = leaseSeconds != 0 ? LeaseKind.Lease : LeaseKind.Permanent };
			if (id == 0)
			{
				id = accounts.NewId();
				if (items.weapon.Exists(itemId))
					user.possessionHealth.Add(id, new PossessionHealth { health = PossessionHealthInfo.MAX_HEALTH });
				if (item.slotMask != EquipmentSlot.None)
					user.possessionUpgrade.Add(id, new PossessionUpgrade { level = 1 });
			}
			else
				possession = user.possession.GetCopy(id);

			if (leaseSeconds != 0 && possession.lease == LeaseKind.Lease)
				possession.expireTime = (possession.expireTime > DateTime.Now && possession.expireTime != Forever ? possession.expireTime : DateTime.Now).AddSeconds(leaseSeconds);
			int before = possession.amount;
			possession.amount = (int)Math.Min(item.possessionLimit, (long)possession.amount + amount);
			if (possession.amount > 0)
				user.possession.AddReplace(id, possession);
			else
			{
				user.possession.Delete(id);
				user.possessionHealth.Delete(id);
				user.possessionUpgrade.Delete(id);
				user.equipped.RemoveAll(e => e.possession == id);
			}
			return possession.amount - before;
		}

		// the rating's score, and the league it falls into
		void AddRating(ulong userId, UserTables user, int points)
		{
			var rating = user.rating.GetCopy(userId);
			rating.score = Math.Max(0, rating.score + points);
			League league = new League();
			if (items.league.TryGetCopy(rating.league, ref league))
			{
				if (rating.score >= league.increaseRating && items.league.Exists(rating.league + 1))
					rating.league++;
				else if (rating.score < league.decreaseRating && items.league.Exists(rating.league - 1))
					rating.league--;
			}
			user.rating.AddReplace(userId, rating);
		}

		float Multiplier(ulong userId, UserTables user, ulong item)
		{
			CurrentSubscriptionStatus current = new CurrentSubscriptionStatus();
			SubscriptionStatusAwardMultiplier multiplier = new SubscriptionStatusAwardMultiplier();
			if (user.currentSubscriptionStatus.TryGetCopy(userId, ref current) && current.expireTime > DateTime.Now &&
				items.subscriptionStatusAwardMultiplier.TryCopyFirst(m => m.status == current.status && m.item == item, ref multiplier))
				return multiplier.multiplier;
			return 1;
		}

		static void Received(List<L2C.ItemAmount> received, ulong item, int amount)
		{
			if (received == null || amount == 0)
				return;
			int i = received.FindIndex(r => r.item == item);
			if (i < 0)
				received.Add(new L2C.ItemAmount { item = item, amount = amount });
			else
				received[i] = new L2C.ItemAmount { item = item, amount = received[i].amount + amount };
		}
	}
}
