// Stand-in for the item and card catalogue that the game's lobby server loads from its database: a small plain
// catalogue built in memory (currencies, experience and level, a few weapons and clothes with their shop bundles and
// prices, the default item set of new players, one level-up bundle, one league, the weapon state cards).
using Common;

namespace Servers
{
	public class Catalogue
	{
		public readonly ItemTables items = new ItemTables();
		public readonly CardTables cards = new CardTables();
		ulong lastId;

		public Catalogue()
		{
			var gold = AddItem("gold", int.MaxValue, EquipmentSlot.None);
			var credits = AddItem("credits", int.MaxValue, EquipmentSlot.None);
			var experience = AddItem("experience", int.MaxValue, EquipmentSlot.None);
			var level = AddItem("level", int.MaxValue, EquipmentSlot.None);
			var mp5 = AddWeapon("mp5", EquipmentSlot.PrimaryWeapon, 28, 700, 30);
			var ak74 = AddWeapon("ak74", EquipmentSlot.PrimaryWeapon, 35, 600, 30);
			var glock = AddWeapon("glock", EquipmentSlot.SecondaryWeapon, 20, 400, 17);
			var helmet = AddClothes("helmet_light", EquipmentSlot.Helmet, 10);
			var vest = AddClothes("vest_light", EquipmentSlot.BodyGear, 20);
			var pants = AddClothes("pants_light", EquipmentSlot.Pants, 5);

			AddCategory("hard_currency", gold);
			AddCategory("soft_currency", credits);
			AddCategory("experience", experience);
			AddCategory("level", level);

			AddBundle("mp5", mp5, credits, 1000);
			AddBundle("ak74", ak74, gold, 50);
			AddBundle("glock", glock, credits, 500);
			AddBundle("helmet_light", helmet, credits, 300);
			AddBundle("vest_light", vest, credits, 400);
			AddBundle("pants_light", pants, credits, 200);

			// the second level: free at level 1 with 100 experience
			var levelUp = AddBundle("level_2", level, 0, 0);
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = levelUp, item = level, amount = 1 });
			items.bundleRequirement.Add(++lastId, new BundleRequirement { bundle = levelUp, item = experience, amount = 100 });

			AddDefault(gold, 100, false);
			AddDefault(credits, 1000, false);
			AddDefault(experience, 0, false);
			AddDefault(level, 1, false);
			AddDefault(mp5, 1, true);
			AddDefault(glock, 1, true);
			AddDefault(vest, 1, true);

			items.league.Add(++lastId, new League { decreaseRating = 1, increaseRating = 100 });

			cards.card.Add(++lastId, new Card { name = PossessionHealthInfo.WEAPON_BRANDNEW_CARD_NAME });
			cards.card.Add(++lastId, new Card { name = PossessionHealthInfo.WEAPON_WORN_CARD_NAME });
			cards.card.Add(++lastId, new Card { name = PossessionHealthInfo.WEAPON_BROKEN_CARD_NAME });
		}

		public ulong League
		{
			get { return items.league.First(); }
		}

		ulong AddItem(string name, int possessionLimit, EquipmentSlot slotMask)
		{
			items.item.Add(++lastId, new Item { name = name, possessionLimit = possessionLimit, slotMask = slotMask });
			return lastId;
		}

		ulong AddWeapon(string name, EquipmentSlot slot, float damage, float rate, float magazine)
		{
			var id = AddItem(name, 1, slot);
			items.weapon.Add(id, new Weapon());
			items.weaponDisplayStats.Add(++lastId, new WeaponDisplayStats { weapon = id, level = 1, characteristic1 = damage, characteristic2 = rate, characteristic3 = magazine });
			return id;
		}

		ulong AddClothes(string name, EquipmentSlot slot, float armor)
		{
			var id = AddItem(name, 1, slot);
			items.clothes.Add(id, new Clothes());
			items.clothesDisplayStats.Add(id, new ClothesDisplayStats { characteristic1 = armor });
			return id;
		}

		void AddCategory(string name, ulong item)
		{
			items.category.Add(++lastId, new Category { name = name });
			items.categoryMembership.Add(++lastId, new CategoryMembership { item = item, category = lastId - 1 });
		}

		// a bundle of one item and its price; currency 0: free
		ulong AddBundle(string name, ulong item, ulong currency, int amount)
		{
			var bundle = ++lastId;
			items.bundle.Add(bundle, new Bundle { name = name });
			items.bundleContent.Add(++lastId, new BundleContent { bundle = bundle, item = item, amount = 1 });
			var price = ++lastId;
			items.price.Add(price, new Price { bundle = bundle });
			if (currency != 0)
				items.priceContent.Add(++lastId, new PriceContent { price = price, currency = currency, amount = amount });
			return bundle;
		}

		void AddDefault(ulong item, int amount, bool equip)
		{
			items.defaultItemSet.Add(++lastId, new DefaultItemSet { item = item, amount = amount, equip = equip });
		}
	}
}
