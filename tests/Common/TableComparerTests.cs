/*
 * Compares the ids of two tables and checks the added, deleted and kept lists; the two tables hold
 * different component types, so only their ids take part.
 */
using Common;
using ES;
using Xunit;

namespace Tests.Common
{
	public class TableComparerTests
	{
		[Fact]
		public void FindsAddedDeletedAndKeptRows()
		{
			EsSetup.Init();
			var before = new Table<Possession>();
			var now = new Table<Equipped>();
			foreach (ulong id in new ulong[] { 1, 2, 4 })
				before.Add(id);
			foreach (ulong id in new ulong[] { 2, 3, 4, 5 })
				now.Add(id);

			var comparer = new TableComparer();
			// With before 1, 2, 4 and now 2, 3, 4, 5: added is 3 and 5, deleted is 1, kept is 2
			// and 4.
			comparer.Compare(before, now, true);
			Assert.Equal(new ulong[] { 3, 5 }, comparer.tables.added.ids[..comparer.tables.added.Count]);
			Assert.Equal(new ulong[] { 1 }, comparer.tables.deleted.ids[..comparer.tables.deleted.Count]);
			Assert.Equal(new ulong[] { 2, 4 }, comparer.tables.kept.ids[..comparer.tables.kept.Count]);

			// Reversed, 1 is added; with the third argument false the kept list stays empty
			// although 2 and 4 are in both.
			comparer.Compare(now, before, false);
			Assert.Equal(new ulong[] { 1 }, comparer.tables.added.ids[..comparer.tables.added.Count]);
			Assert.Equal(0, comparer.tables.kept.Count);
		}
	}
}
