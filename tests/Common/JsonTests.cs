/*
 * Checks the editor's JSON path: a user table set is saved to a temporary file and loaded into
 * another set, and the description text of the tables is searched for its type, reference, enum
 * and constraint entries. The constructor runs the one-time setup that initialises the component
 * packers and comparers before any test touches a table.
 */
using Common;
using Common.Debug;
using ES;
using System;
using System.IO;
using Xunit;

namespace Tests.Common
{
	public class JsonTests
	{
		public JsonTests()
		{
			EsSetup.Init();
		}

		[Fact]
		public void TableSetSavedAsJsonLoadsBack()
		{
			var users = new UserTables();
			// The login holds a comma, a space and a colon, so the round trip also checks that
			// separators inside a string value survive saving and loading.
			users.account.Add(1, new Account { login = "neo, the one: x", avatarUrl = "http://a/b.png", sessionNum = 2, singupDate = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc) });
			users.possession.Add(10, new Possession { account = 1, item = 5, amount = 3, lease = LeaseKind.Lease });
			users.equipped.Add(20, new Equipped { loadout = 1, possession = 10, slot = EquipmentSlot.Helmet | EquipmentSlot.Pants });
			var file = Path.GetTempFileName();
			try
			{
				Editor.Save(users, file);
				var loaded = new UserTables();
				// Row 99 is added before loading so the assertion below shows that Load replaces
				// the table's rows instead of adding to them.
				loaded.possession.Add(99);
				Editor.Load(loaded, file);

				Assert.False(loaded.possession.Exists(99));
				var account = loaded.account.GetCopy(1);
				Assert.Equal(("neo, the one: x", "http://a/b.png", 2), (account.login, account.avatarUrl, account.sessionNum));
				Assert.Equal(users.account.GetCopy(1).singupDate, account.singupDate);
				var p = loaded.possession.GetCopy(10);
				Assert.Equal((1ul, 5ul, 3, LeaseKind.Lease), (p.account, p.item, p.amount, p.lease));
				Assert.Equal(EquipmentSlot.Helmet | EquipmentSlot.Pants, loaded.equipped.GetCopy(20).slot);
			}
			finally
			{
				// The temporary file is removed even when an assertion fails.
				File.Delete(file);
			}
		}

		[Fact]
		public void DescriptionNamesTypesEnumsAndConstraints()
		{
			// Each expected fragment must appear verbatim, so any change of quoting, key order or
			// trailing comma in PackDescJSON breaks these checks.
			var desc = new UserTables().PackDescJSON();
			Assert.Contains("type:'Possession'", desc);
			Assert.Contains("{type:'Refer',field:'item',tableset:'items',table:'item'}", desc);
			Assert.Contains("values:{0:'Permanent',1:'Lease',}", desc);
			Assert.Contains("dont_pack:true", desc);
		}
	}
}
