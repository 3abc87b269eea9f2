/*
 * Checks the bit packing of user table sets three ways: a full pack and unpack, a diff from an old
 * copy to a new one applied on the receiving side, and the packing of a single Item field by
 * field. The constructor builds the shared fixtures. These are an item table that both packers'
 * column patchers are given, and a before set at Version 3 with one account, two possessions and
 * one equipped row. Diff and Apply both read before, so the receiver holds the same old copy the
 * sender diffed against.
 */
using Common;
using ES;
using System;
using Xunit;

namespace Tests.Common
{
	public class PackingTests
	{
		readonly ItemTables items;
		readonly UserTables before;

		public PackingTests()
		{
			EsSetup.Init();
			items = new ItemTables();
			items.item.Add(5, new Item { name = "rifle" });
			items.item.Add(6, new Item { name = "helmet" });
			before = new UserTables();
			before.Version = 3;
			before.account.Add(1, new Account { login = "neo", avatarUrl = "", sessionNum = 2 });
			before.possession.Add(10, new Possession { account = 1, item = 5, amount = 2, lease = LeaseKind.Lease });
			before.possession.Add(11, new Possession { account = 1, item = 6, amount = 1 });
			before.equipped.Add(20, new Equipped { loadout = 1, possession = 10, slot = EquipmentSlot.PrimaryWeapon });
		}

		[Fact]
		public void FullPackRoundTrips()
		{
			var buffer = new byte[4096];
			TableSetPacker.PackFull(before, new BitPacker(buffer));
			var after = new UserTables();
			// Account 99 is added before unpacking so the ids check shows UnpackFull replaces
			// existing rows rather than merging into them.
			after.account.Add(99);
			TableSetPacker.UnpackFull(after, new BitPacker(buffer));

			Assert.Equal(3, after.Version);
			// ids is sliced to Count because only that many leading entries are rows.
			Assert.Equal(new ulong[] { 1 }, after.account.ids[..after.account.Count]);
			Assert.Equal("neo", after.account.GetCopy(1).login);
			Assert.Equal(2, after.account.GetCopy(1).sessionNum);
			var p = after.possession.GetCopy(10);
			Assert.Equal((1ul, 5ul, 2, LeaseKind.Lease), (p.account, p.item, p.amount, p.lease));
			Assert.Equal(EquipmentSlot.PrimaryWeapon, after.equipped.GetCopy(20).slot);
		}

		[Fact]
		public void DiffAgainstOldCopyApplies()
		{
			var now = new UserTables();
			now.Copy(before);
			now.possession.AddReplace(10, new Possession { account = 1, item = 6, amount = 7 });
			now.possession.Delete(11);
			now.possession.Add(12, new Possession { account = 1, item = 5, amount = 1, lease = LeaseKind.Lease });
			now.account.AddReplace(1, new Account { login = "trinity", avatarUrl = "", sessionNum = 3 });

			var buffer = new byte[4096];
			var packer = new TablePacker();
			packer.columnPatcher.items = items;
			TableSetPacker.Diff(packer, before, now, new BitPacker(buffer));

			var receiver = new TablePacker();
			receiver.columnPatcher.items = items;
			var after = new UserTables();
			// Apply builds the new state into an empty after from before plus the patch.
			TableSetPacker.Apply(receiver, before, after, new BitPacker(buffer));

			Assert.Equal(new ulong[] { 10, 12 }, after.possession.ids[..after.possession.Count]);
			var p = after.possession.GetCopy(10);
			// Row 10 was replaced without a lease, so it comes back as Permanent, the enum's 0
			// value.
			Assert.Equal((1ul, 6ul, 7, LeaseKind.Permanent), (p.account, p.item, p.amount, p.lease));
			p = after.possession.GetCopy(12);
			Assert.Equal((5ul, 1, LeaseKind.Lease), (p.item, p.amount, p.lease));
			Assert.Equal("trinity", after.account.GetCopy(1).login);
			Assert.Equal(3, after.account.GetCopy(1).sessionNum);
			// Equipped row 20 was never touched in now, yet after holds it, so rows unchanged
			// since before are carried over by Apply.
			Assert.Equal(10ul, after.equipped.GetCopy(20).possession);
		}

		[Fact]
		public void ComponentPackerKeepsFieldSizes()
		{
			var item = new Item { name = "knife", possessionLimit = -4, slotMask = EquipmentSlot.Pants | EquipmentSlot.Helmet };
			var buffer = new byte[256];
			var packer = new BitPacker(buffer);
			ComponentPacker<Item>.PackComponentData(ref item, packer);
			// name: 256 bits of string, possessionLimit: 32 bits, slotMask: 9 bits (the largest flag is 256)
			var unpacker = new BitPacker(buffer);
			// Reading back with these widths and in this order, name then possessionLimit then
			// slotMask, shows the fields are written one after another with no header between
			// them.
			Assert.Equal("knife", unpacker.UnpackString(256));
			Assert.Equal(-4, unpacker.UnpackSInt32(32));
			Assert.Equal(20u, unpacker.UnpackUInt32(9));

			var copy = new Item();
			ComponentPacker<Item>.UnpackComponentData(ref copy, new BitPacker(buffer));
			// The typed unpack must give back all three fields, including the negative
			// possessionLimit.
			Assert.Equal((item.name, item.possessionLimit, item.slotMask), (copy.name, copy.possessionLimit, copy.slotMask));
		}
	}
}
