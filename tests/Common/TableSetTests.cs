/*
 * Covers the row operations of one table inside a table set and the whole-set operations Commit,
 * Merge, Copy and Clear.
 */
using Common;
using ES;
using Xunit;

namespace Tests.Common
{
	public class TableSetTests
	{
		public TableSetTests()
		{
			EsSetup.Init();
		}

		[Fact]
		public void RowsAreAddedReplacedReadAndDeleted()
		{
			var users = new UserTables();
			users.possession.Add(7, new Possession { item = 70, amount = 1 });
			users.possession.Add(3, new Possession { item = 30, amount = 1 });
			// Adding an id that already exists, or id 0, throws ArgumentException instead of
			// replacing.
			Assert.Throws<System.ArgumentException>(() => users.possession.Add(3));
			Assert.Throws<System.ArgumentException>(() => users.possession.Add(0));

			users.possession.AddReplace(3, new Possession { item = 30, amount = 5 });
			// Ids stay sorted, so 3 precedes 7 though added later, and AddReplace on 3 leaves one
			// row for it.
			Assert.Equal(new ulong[] { 3, 7 }, users.possession.ids[..users.possession.Count]);
			Assert.Equal(5, users.possession.GetCopy(3).amount);

			var p = new Possession();
			Assert.False(users.possession.TryGetCopy(4, ref p));
			users.possession.Delete(3);
			Assert.False(users.possession.Exists(3));
			Assert.Equal(70ul, users.possession.GetCopy(7).item);
		}

		[Fact]
		public void DeferredDeletesWaitForCommit()
		{
			var users = new UserTables();
			users.possession.Add(1);
			users.possession.Add(2);
			// Deletes queued through the deferred deleter while iterating leave both rows in place
			// until Commit removes them.
			users.possession.EachRow((ulong id, ref Possession p) => users.GetDeferredDeleter(users.possession).Delete(id));
			Assert.Equal(2, users.possession.Count);
			users.Commit();
			Assert.Equal(0, users.possession.Count);
		}

		[Fact]
		public void CopyMergeClearAndVersion()
		{
			var a = new UserTables();
			a.account.Add(1, new Account { login = "a" });
			a.Version = 5;
			var b = new UserTables();
			b.account.Add(2, new Account { login = "b" });
			b.account.Add(1, new Account { login = "old" });

			// Merge overwrites row 1 with a's value and keeps b's own row 2; Copy then makes b
			// match a, Version included.
			b.Merge(a);
			Assert.Equal("a", b.account.GetCopy(1).login);
			Assert.Equal(2, b.account.Count);

			b.Copy(a);
			Assert.Equal(1, b.account.Count);
			Assert.Equal(5, b.Version);

			b.Clear();
			Assert.Equal(0, b.account.Count);
			// Clearing b leaves a's row, so b's rows after Copy are not a's own storage.
			Assert.Equal(1, a.account.Count);
		}
	}
}
