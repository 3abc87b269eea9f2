/*
 * Exercises the query builder over an item table set: a join through a referring field, a join by
 * shared row id, and filters with and without a time argument. Each chain is Join, Components, any
 * further joins, then Prepare with the shared executor and Exec with one table set per join and a
 * callback that gets each joined row by ref.
 */
using Common;
using ES;
using System.Collections.Generic;
using Xunit;

namespace Tests.Common
{
	public class QueryTests
	{
		readonly ItemTables items;
		/// <summary>
		/// The executor's callback ignores whatever it is handed.
		/// </summary>
		readonly QueryExecutor executor = new QueryExecutor(e => { });

		public QueryTests()
		{
			EsSetup.Init();
			items = new ItemTables();
			items.item.Add(1, new Item { name = "gold", possessionLimit = 1 });
			items.item.Add(2, new Item { name = "rifle", possessionLimit = 3 });
			items.item.Add(3, new Item { name = "helmet", possessionLimit = 2 });
			items.weapon.Add(2, new Weapon { slotMask = WeaponModifierSlot.Scope });
			items.priceContent.Add(10, new PriceContent { currency = 1, amount = 100 });
			items.priceContent.Add(11, new PriceContent { currency = 2, amount = 5 });
			// Price 12 refers to currency 9, which has no item row, so it drops out of the key
			// join below.
			items.priceContent.Add(12, new PriceContent { currency = 9, amount = 7 });
		}

		[Fact]
		public void JoinByKeyFindsTheReferredRows()
		{
			var found = new List<string>();
			new Query().Join<ItemTables>()
					.Components<PriceContent>(ts => ts.priceContent)
				.Join<ItemTables>(ts => ts.priceContent, c => c.currency)
					.Components<Item>(ts => ts.item)
				.Prepare(executor)
				.Exec(items, items, (ulong id, ref PriceContent pc, ulong itemId, ref Item item) => found.Add(id + ":" + item.name + ":" + pc.amount));
			// Price rows come in id order; 10 and 11 find items 1 and 2 through currency, and 12
			// finds nothing.
			Assert.Equal(new[] { "10:gold:100", "11:rifle:5" }, found);
		}

		[Fact]
		public void JoinByIdAndFilters()
		{
			var byId = new List<ulong>();
			new Query().Join<ItemTables>().Components<Item>(ts => ts.item)
				.Join<ItemTables>().Components<Weapon>(ts => ts.weapon)
				.Prepare(executor)
				.Exec(items, items, (ulong id, ref Item item, ulong wid, ref Weapon w) => byId.Add(wid));
			// Only item 2 has a weapon row, so the id join yields just that id.
			Assert.Equal(new ulong[] { 2 }, byId);

			var filtered = new List<ulong>();
			new Query().Join<ItemTables>().Components<Item>(ts => ts.item, i => i.possessionLimit > 1)
				.Prepare(executor)
				.Exec(items, (ulong id, ref Item item) => { filtered.Add(id); item.possessionLimit = 0; });
			Assert.Equal(new ulong[] { 2, 3 }, filtered);
			Assert.Equal(0, items.item.GetCopy(3).possessionLimit);

			var timed = new List<ulong>();
			// The filter's second argument is the value passed to Exec, 10 here: amounts 5 and 7
			// pass, while 100 does not.
			new Query().Join<ItemTables>().Components<PriceContent>(ts => ts.priceContent, (c, time) => c.amount < time)
				.Prepare(executor)
				.Exec(items, 10, (ulong id, ref PriceContent pc) => timed.Add(id));
			Assert.Equal(new ulong[] { 11, 12 }, timed);
		}
	}
}
