/*
 * Sends item, card and map table sets through one round trip of Copy, Merge, full pack, unpack and
 * Reset. It checks that the data survives, that each original is emptied, and that the generated
 * packer is installed for Item.
 */
using Common;
using ES;
using Xunit;

namespace Tests.Generated
{
	public class ItemCardMapTablesTests
	{
		/// <summary>
		/// The data passes through four sets. It is copied, the copy is merged into an empty set,
		/// that set is fully packed and unpacked into another, and then the original is reset. A
		/// loss in any step shows up in the returned set.
		/// </summary>
		static T RoundTrip<T>(T tables) where T : TableSet<T>, new()
		{
			var copy = new T();
			copy.Copy(tables);
			var merged = new T();
			merged.Merge(copy);
			var buffer = new byte[1 << 16];
			TableSetPacker.PackFull(merged, new BitPacker(buffer));
			var unpacked = new T();
			TableSetPacker.UnpackFull(unpacked, new BitPacker(buffer));
			// Resetting the input lets the caller check afterwards that Reset emptied its tables.
			tables.Reset();
			return unpacked;
		}

		[Fact]
		public void ItemCardAndMapTablesResetCopyMergePackAndUnpackThroughGeneratedCode()
		{
			var items = new ItemTables();
			items.item.Add(3, new Item { name = "ak", possessionLimit = 1, slotMask = EquipmentSlot.PrimaryWeapon });
			items.weapon.Add(3, new Weapon { slotMask = WeaponModifierSlot.Scope });
			var cards = new CardTables();
			cards.card.Add(4, new Card { name = "sniper" });
			var maps = new MapTables();
			maps.map.Add(5, new Map { name = "dust" });

			var itemsBack = RoundTrip(items);
			var cardsBack = RoundTrip(cards);
			var mapsBack = RoundTrip(maps);

			Assert.Equal(EquipmentSlot.PrimaryWeapon, itemsBack.item.GetCopy(3).slotMask);
			Assert.Equal(WeaponModifierSlot.Scope, itemsBack.weapon.GetCopy(3).slotMask);
			Assert.Equal("sniper", cardsBack.card.GetCopy(4).name);
			Assert.Equal("dust", mapsBack.map.GetCopy(5).name);
			// All three originals are empty after RoundTrip's Reset.
			Assert.True(items.item.Empty() && cards.card.Empty() && maps.map.Empty());
			Assert.Equal(typeof(ILGenerated), ComponentPacker<Item>.packActionRef.Method.DeclaringType);
		}
	}
}
