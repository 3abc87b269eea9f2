/*
 * Resets, clears, copies, merges, serializes and diffs the eleven tables held by a
 * Common.UserTables, always walking them in one fixed order from account to rating.
 * DoResetTableSet and DoClearTableSet act on a single set, DoCopyTableSet and DoMergeTableSet feed
 * each table of b into the matching table of a, and DoPackFull and DoUnpackFull move every table
 * through a BitPacker. DoDiff and DoApply first handle each table as a whole under an index 0 to
 * 10, then handle each column through ProcessPatch. Before each column they set the shared column
 * patcher's bit width, plus a referred id list when the column points into another table. Pack and
 * unpack, and likewise diff and apply, repeat the same order and widths, so an edit to one needs
 * the same edit in its twin.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Assigns a new empty Table to every field, so code still holding one of the old tables keeps
	/// its rows; DoClearTableSet is the one that empties the existing table objects in place.
	/// </summary>
	public static void DoResetTableSet(
		Common.UserTables a
	) {
		a.account = new Table<Common.Account>();
		a.activeExtractor = new Table<Common.ActiveExtractor>();
		a.currentSubscriptionStatus = new Table<Common.CurrentSubscriptionStatus>();
		a.equipped = new Table<Common.Equipped>();
		a.fittedWeaponModifier = new Table<Common.FittedWeaponModifier>();
		a.grantedAchievement = new Table<Common.GrantedAchievement>();
		a.loadout = new Table<Common.Loadout>();
		a.possession = new Table<Common.Possession>();
		a.possessionHealth = new Table<Common.PossessionHealth>();
		a.possessionUpgrade = new Table<Common.PossessionUpgrade>();
		a.rating = new Table<Common.Rating>();
	}

	/// <summary>
	/// Empties the existing table objects rather than replacing them, so every reference to them
	/// sees the empty state; each field must already hold a table, since calling Clear through a
	/// null field throws.
	/// </summary>
	public static void DoClearTableSet(
		Common.UserTables a
	) {
		a.account.Clear();
		a.activeExtractor.Clear();
		a.currentSubscriptionStatus.Clear();
		a.equipped.Clear();
		a.fittedWeaponModifier.Clear();
		a.grantedAchievement.Clear();
		a.loadout.Clear();
		a.possession.Clear();
		a.possessionHealth.Clear();
		a.possessionUpgrade.Clear();
		a.rating.Clear();
	}

	/// <summary>
	/// a is the destination and b the source: Copy is called on each table of a with b's table of
	/// the same type, one table at a time in the fixed order.
	/// </summary>
	public static void DoCopyTableSet(
		Common.UserTables a,
		Common.UserTables b
	) {
		a.account.Copy(b.account);
		a.activeExtractor.Copy(b.activeExtractor);
		a.currentSubscriptionStatus.Copy(b.currentSubscriptionStatus);
		a.equipped.Copy(b.equipped);
		a.fittedWeaponModifier.Copy(b.fittedWeaponModifier);
		a.grantedAchievement.Copy(b.grantedAchievement);
		a.loadout.Copy(b.loadout);
		a.possession.Copy(b.possession);
		a.possessionHealth.Copy(b.possessionHealth);
		a.possessionUpgrade.Copy(b.possessionUpgrade);
		a.rating.Copy(b.rating);
	}

	/// <summary>
	/// Same pairing and order as DoCopyTableSet, with Merge called on each of a's tables instead of
	/// Copy.
	/// </summary>
	public static void DoMergeTableSet(
		Common.UserTables a,
		Common.UserTables b
	) {
		a.account.Merge(b.account);
		a.activeExtractor.Merge(b.activeExtractor);
		a.currentSubscriptionStatus.Merge(b.currentSubscriptionStatus);
		a.equipped.Merge(b.equipped);
		a.fittedWeaponModifier.Merge(b.fittedWeaponModifier);
		a.grantedAchievement.Merge(b.grantedAchievement);
		a.loadout.Merge(b.loadout);
		a.possession.Merge(b.possession);
		a.possessionHealth.Merge(b.possessionHealth);
		a.possessionUpgrade.Merge(b.possessionUpgrade);
		a.rating.Merge(b.rating);
	}

	/// <summary>
	/// Writes all eleven tables into p in the fixed order; the cast to Common.UserTables throws
	/// InvalidCastException if a is some other TableSet type. DoUnpackFull must read the tables in
	/// exactly this order, or each table would be filled from bits written for another.
	/// </summary>
	public static void DoPackFull(
		TableSet<Common.UserTables> a,
		BitPacker p
	) {
		TablePacker.PackFull<Common.Account>(((Common.UserTables)a).account, p);
		TablePacker.PackFull<Common.ActiveExtractor>(((Common.UserTables)a).activeExtractor, p);
		TablePacker.PackFull<Common.CurrentSubscriptionStatus>(((Common.UserTables)a).currentSubscriptionStatus, p);
		TablePacker.PackFull<Common.Equipped>(((Common.UserTables)a).equipped, p);
		TablePacker.PackFull<Common.FittedWeaponModifier>(((Common.UserTables)a).fittedWeaponModifier, p);
		TablePacker.PackFull<Common.GrantedAchievement>(((Common.UserTables)a).grantedAchievement, p);
		TablePacker.PackFull<Common.Loadout>(((Common.UserTables)a).loadout, p);
		TablePacker.PackFull<Common.Possession>(((Common.UserTables)a).possession, p);
		TablePacker.PackFull<Common.PossessionHealth>(((Common.UserTables)a).possessionHealth, p);
		TablePacker.PackFull<Common.PossessionUpgrade>(((Common.UserTables)a).possessionUpgrade, p);
		TablePacker.PackFull<Common.Rating>(((Common.UserTables)a).rating, p);
	}

	/// <summary>
	/// Reads the tables back from p in the same order DoPackFull wrote them, passing in the table
	/// objects a already holds.
	/// </summary>
	public static void DoUnpackFull(
		TableSet<Common.UserTables> a,
		BitPacker p
	) {
		TablePacker.UnpackFull<Common.Account>(((Common.UserTables)a).account, p);
		TablePacker.UnpackFull<Common.ActiveExtractor>(((Common.UserTables)a).activeExtractor, p);
		TablePacker.UnpackFull<Common.CurrentSubscriptionStatus>(((Common.UserTables)a).currentSubscriptionStatus, p);
		TablePacker.UnpackFull<Common.Equipped>(((Common.UserTables)a).equipped, p);
		TablePacker.UnpackFull<Common.FittedWeaponModifier>(((Common.UserTables)a).fittedWeaponModifier, p);
		TablePacker.UnpackFull<Common.GrantedAchievement>(((Common.UserTables)a).grantedAchievement, p);
		TablePacker.UnpackFull<Common.Loadout>(((Common.UserTables)a).loadout, p);
		TablePacker.UnpackFull<Common.Possession>(((Common.UserTables)a).possession, p);
		TablePacker.UnpackFull<Common.PossessionHealth>(((Common.UserTables)a).possessionHealth, p);
		TablePacker.UnpackFull<Common.PossessionUpgrade>(((Common.UserTables)a).possessionUpgrade, p);
		TablePacker.UnpackFull<Common.Rating>(((Common.UserTables)a).rating, p);
	}

	/// <summary>
	/// Builds a patch from a to b in two passes: first tableP.Diff on each table as a whole, with
	/// the table's index 0 to 10, then one ProcessPatch per column using the
	/// TableColumnsPatcher&lt;T&gt;.diff entry for that column. Each ProcessPatch call passes the
	/// same index that the first pass used for that table.
	/// </summary>
	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.UserTables> a,
		TableSet<Common.UserTables> b
	) {
		// colP and size are shared setup for every column call below; each ProcessPatch here is
		// preceded by its own size.bits assignment, and reference columns also get a new
		// referredIDs and referredIDCount, so moving or inserting a column means moving its setup
		// lines with it.
		var colP = tableP.columnPatcher;
		var size = colP.size;
		tableP.Diff<Common.Account>(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account);
		tableP.Diff<Common.ActiveExtractor>(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor);
		tableP.Diff<Common.CurrentSubscriptionStatus>(2, ((Common.UserTables)a).currentSubscriptionStatus, ((Common.UserTables)b).currentSubscriptionStatus);
		tableP.Diff<Common.Equipped>(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped);
		tableP.Diff<Common.FittedWeaponModifier>(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier);
		tableP.Diff<Common.GrantedAchievement>(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement);
		tableP.Diff<Common.Loadout>(6, ((Common.UserTables)a).loadout, ((Common.UserTables)b).loadout);
		tableP.Diff<Common.Possession>(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession);
		tableP.Diff<Common.PossessionHealth>(8, ((Common.UserTables)a).possessionHealth, ((Common.UserTables)b).possessionHealth);
		tableP.Diff<Common.PossessionUpgrade>(9, ((Common.UserTables)a).possessionUpgrade, ((Common.UserTables)b).possessionUpgrade);
		tableP.Diff<Common.Rating>(10, ((Common.UserTables)a).rating, ((Common.UserTables)b).rating);
		// Account columns 0 to 2 take fixed widths of 2048, 512 and 32 bits, with one assignment
		// before each ProcessPatch.
		size.bits = 2048;
		tableP.ProcessPatch(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account, TableColumnsPatcher<Common.Account>.diff[0]);
		size.bits = 512;
		tableP.ProcessPatch(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account, TableColumnsPatcher<Common.Account>.diff[1]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account, TableColumnsPatcher<Common.Account>.diff[2]);
		// ActiveExtractor column 0 points into account rows: the referred list is b's account ids,
		// and the width comes from CalcUsedBits of their count, so it depends on how many accounts
		// b holds rather than being fixed.
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.diff[0]);
		size.bits = 64;
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.diff[1]);
		// Column 2 refers to rows outside this table set, so its ids come from colP.items.extract;
		// subscriptionStatus, achievement, item and league below follow the same pattern.
		colP.referredIDs = colP.items.extract.ids;
		colP.referredIDCount = colP.items.extract.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.diff[2]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.diff[3]);
		size.bits = 64;
		// CurrentSubscriptionStatus column 0 is 64 bits; column 1 refers to
		// colP.items.subscriptionStatus ids.
		tableP.ProcessPatch(2, ((Common.UserTables)a).currentSubscriptionStatus, ((Common.UserTables)b).currentSubscriptionStatus, TableColumnsPatcher<Common.CurrentSubscriptionStatus>.diff[0]);
		colP.referredIDs = colP.items.subscriptionStatus.ids;
		colP.referredIDCount = colP.items.subscriptionStatus.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(2, ((Common.UserTables)a).currentSubscriptionStatus, ((Common.UserTables)b).currentSubscriptionStatus, TableColumnsPatcher<Common.CurrentSubscriptionStatus>.diff[1]);
		// Equipped column 0 refers to b's loadout ids and column 1 to b's possession ids; column 2
		// is a plain 9-bit value.
		colP.referredIDs = ((Common.UserTables)b).loadout.ids;
		colP.referredIDCount = ((Common.UserTables)b).loadout.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped, TableColumnsPatcher<Common.Equipped>.diff[0]);
		colP.referredIDs = ((Common.UserTables)b).possession.ids;
		colP.referredIDCount = ((Common.UserTables)b).possession.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped, TableColumnsPatcher<Common.Equipped>.diff[1]);
		size.bits = 9;
		tableP.ProcessPatch(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped, TableColumnsPatcher<Common.Equipped>.diff[2]);
		colP.referredIDs = ((Common.UserTables)b).loadout.ids;
		colP.referredIDCount = ((Common.UserTables)b).loadout.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		// FittedWeaponModifier column 0 refers to b's loadout ids, and columns 1 and 2 refer to
		// b's possession ids.
		tableP.ProcessPatch(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier, TableColumnsPatcher<Common.FittedWeaponModifier>.diff[0]);
		colP.referredIDs = ((Common.UserTables)b).possession.ids;
		colP.referredIDCount = ((Common.UserTables)b).possession.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier, TableColumnsPatcher<Common.FittedWeaponModifier>.diff[1]);
		// Column 2 points to possession rows just like column 1, yet its referred list and width
		// are set again, which keeps each column's setup complete on its own lines.
		colP.referredIDs = ((Common.UserTables)b).possession.ids;
		colP.referredIDCount = ((Common.UserTables)b).possession.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier, TableColumnsPatcher<Common.FittedWeaponModifier>.diff[2]);
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		// GrantedAchievement column 0 refers to b's account ids and column 1 to
		// colP.items.achievement ids.
		tableP.ProcessPatch(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement, TableColumnsPatcher<Common.GrantedAchievement>.diff[0]);
		colP.referredIDs = colP.items.achievement.ids;
		colP.referredIDCount = colP.items.achievement.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement, TableColumnsPatcher<Common.GrantedAchievement>.diff[1]);
		// Only this column sets sign and exponent alongside bits, and no later line in this method
		// resets them; the columns that follow set bits alone.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement, TableColumnsPatcher<Common.GrantedAchievement>.diff[2]);
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		// Loadout column 0 refers to b's account rows; column 1 is a fixed 256-bit value.
		tableP.ProcessPatch(6, ((Common.UserTables)a).loadout, ((Common.UserTables)b).loadout, TableColumnsPatcher<Common.Loadout>.diff[0]);
		size.bits = 256;
		tableP.ProcessPatch(6, ((Common.UserTables)a).loadout, ((Common.UserTables)b).loadout, TableColumnsPatcher<Common.Loadout>.diff[1]);
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		// Possession has five columns: 0 refers to b's account rows, 1 and 2 are fixed at 32 and
		// 64 bits, 3 refers to colP.items.item ids, and 4 is a single bit.
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.diff[0]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.diff[1]);
		size.bits = 64;
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.diff[2]);
		colP.referredIDs = colP.items.item.ids;
		colP.referredIDCount = colP.items.item.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.diff[3]);
		size.bits = 1;
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.diff[4]);
		size.bits = 8;
		// PossessionHealth and PossessionUpgrade each have one column, of 8 and 32 bits
		// respectively.
		tableP.ProcessPatch(8, ((Common.UserTables)a).possessionHealth, ((Common.UserTables)b).possessionHealth, TableColumnsPatcher<Common.PossessionHealth>.diff[0]);
		size.bits = 32;
		tableP.ProcessPatch(9, ((Common.UserTables)a).possessionUpgrade, ((Common.UserTables)b).possessionUpgrade, TableColumnsPatcher<Common.PossessionUpgrade>.diff[0]);
		// Rating column 0 refers to colP.items.league ids and column 1 is 32 bits; this is the
		// last table, index 10.
		colP.referredIDs = colP.items.league.ids;
		colP.referredIDCount = colP.items.league.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(10, ((Common.UserTables)a).rating, ((Common.UserTables)b).rating, TableColumnsPatcher<Common.Rating>.diff[0]);
		size.bits = 32;
		tableP.ProcessPatch(10, ((Common.UserTables)a).rating, ((Common.UserTables)b).rating, TableColumnsPatcher<Common.Rating>.diff[1]);
	}

	/// <summary>
	/// Applies a patch in the same two passes as DoDiff, with Apply per table and then the
	/// TableColumnsPatcher&lt;T&gt;.apply entry for each column. Every index, width and referred id
	/// list below matches the corresponding step in DoDiff, so a change to one method's sequence
	/// needs the same change in the other.
	/// </summary>
	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.UserTables> a,
		TableSet<Common.UserTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		// Table indices 0 to 10 match the ones DoDiff gives the same tables.
		tableP.Apply<Common.Account>(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account);
		tableP.Apply<Common.ActiveExtractor>(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor);
		tableP.Apply<Common.CurrentSubscriptionStatus>(2, ((Common.UserTables)a).currentSubscriptionStatus, ((Common.UserTables)b).currentSubscriptionStatus);
		tableP.Apply<Common.Equipped>(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped);
		tableP.Apply<Common.FittedWeaponModifier>(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier);
		tableP.Apply<Common.GrantedAchievement>(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement);
		tableP.Apply<Common.Loadout>(6, ((Common.UserTables)a).loadout, ((Common.UserTables)b).loadout);
		tableP.Apply<Common.Possession>(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession);
		tableP.Apply<Common.PossessionHealth>(8, ((Common.UserTables)a).possessionHealth, ((Common.UserTables)b).possessionHealth);
		tableP.Apply<Common.PossessionUpgrade>(9, ((Common.UserTables)a).possessionUpgrade, ((Common.UserTables)b).possessionUpgrade);
		tableP.Apply<Common.Rating>(10, ((Common.UserTables)a).rating, ((Common.UserTables)b).rating);
		// Account's fixed widths repeat DoDiff's 2048, 512 and 32 bits.
		size.bits = 2048;
		tableP.ProcessPatch(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account, TableColumnsPatcher<Common.Account>.apply[0]);
		size.bits = 512;
		tableP.ProcessPatch(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account, TableColumnsPatcher<Common.Account>.apply[1]);
		size.bits = 32;
		tableP.ProcessPatch(0, ((Common.UserTables)a).account, ((Common.UserTables)b).account, TableColumnsPatcher<Common.Account>.apply[2]);
		// As in DoDiff, referred ids come from b's tables here and for every other column that
		// points into this table set.
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.apply[0]);
		size.bits = 64;
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.apply[1]);
		colP.referredIDs = colP.items.extract.ids;
		colP.referredIDCount = colP.items.extract.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.apply[2]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((Common.UserTables)a).activeExtractor, ((Common.UserTables)b).activeExtractor, TableColumnsPatcher<Common.ActiveExtractor>.apply[3]);
		size.bits = 64;
		tableP.ProcessPatch(2, ((Common.UserTables)a).currentSubscriptionStatus, ((Common.UserTables)b).currentSubscriptionStatus, TableColumnsPatcher<Common.CurrentSubscriptionStatus>.apply[0]);
		colP.referredIDs = colP.items.subscriptionStatus.ids;
		colP.referredIDCount = colP.items.subscriptionStatus.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(2, ((Common.UserTables)a).currentSubscriptionStatus, ((Common.UserTables)b).currentSubscriptionStatus, TableColumnsPatcher<Common.CurrentSubscriptionStatus>.apply[1]);
		colP.referredIDs = ((Common.UserTables)b).loadout.ids;
		colP.referredIDCount = ((Common.UserTables)b).loadout.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped, TableColumnsPatcher<Common.Equipped>.apply[0]);
		colP.referredIDs = ((Common.UserTables)b).possession.ids;
		colP.referredIDCount = ((Common.UserTables)b).possession.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped, TableColumnsPatcher<Common.Equipped>.apply[1]);
		size.bits = 9;
		tableP.ProcessPatch(3, ((Common.UserTables)a).equipped, ((Common.UserTables)b).equipped, TableColumnsPatcher<Common.Equipped>.apply[2]);
		colP.referredIDs = ((Common.UserTables)b).loadout.ids;
		colP.referredIDCount = ((Common.UserTables)b).loadout.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier, TableColumnsPatcher<Common.FittedWeaponModifier>.apply[0]);
		colP.referredIDs = ((Common.UserTables)b).possession.ids;
		colP.referredIDCount = ((Common.UserTables)b).possession.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier, TableColumnsPatcher<Common.FittedWeaponModifier>.apply[1]);
		colP.referredIDs = ((Common.UserTables)b).possession.ids;
		colP.referredIDCount = ((Common.UserTables)b).possession.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(4, ((Common.UserTables)a).fittedWeaponModifier, ((Common.UserTables)b).fittedWeaponModifier, TableColumnsPatcher<Common.FittedWeaponModifier>.apply[2]);
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement, TableColumnsPatcher<Common.GrantedAchievement>.apply[0]);
		colP.referredIDs = colP.items.achievement.ids;
		colP.referredIDCount = colP.items.achievement.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement, TableColumnsPatcher<Common.GrantedAchievement>.apply[1]);
		// Sign and exponent are set for this column only, exactly as in DoDiff.
		size.sign = 1;
		size.exponent = 8;
		size.bits = 23;
		tableP.ProcessPatch(5, ((Common.UserTables)a).grantedAchievement, ((Common.UserTables)b).grantedAchievement, TableColumnsPatcher<Common.GrantedAchievement>.apply[2]);
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(6, ((Common.UserTables)a).loadout, ((Common.UserTables)b).loadout, TableColumnsPatcher<Common.Loadout>.apply[0]);
		size.bits = 256;
		tableP.ProcessPatch(6, ((Common.UserTables)a).loadout, ((Common.UserTables)b).loadout, TableColumnsPatcher<Common.Loadout>.apply[1]);
		colP.referredIDs = ((Common.UserTables)b).account.ids;
		colP.referredIDCount = ((Common.UserTables)b).account.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.apply[0]);
		size.bits = 32;
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.apply[1]);
		size.bits = 64;
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.apply[2]);
		colP.referredIDs = colP.items.item.ids;
		colP.referredIDCount = colP.items.item.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.apply[3]);
		size.bits = 1;
		tableP.ProcessPatch(7, ((Common.UserTables)a).possession, ((Common.UserTables)b).possession, TableColumnsPatcher<Common.Possession>.apply[4]);
		size.bits = 8;
		tableP.ProcessPatch(8, ((Common.UserTables)a).possessionHealth, ((Common.UserTables)b).possessionHealth, TableColumnsPatcher<Common.PossessionHealth>.apply[0]);
		size.bits = 32;
		tableP.ProcessPatch(9, ((Common.UserTables)a).possessionUpgrade, ((Common.UserTables)b).possessionUpgrade, TableColumnsPatcher<Common.PossessionUpgrade>.apply[0]);
		colP.referredIDs = colP.items.league.ids;
		colP.referredIDCount = colP.items.league.count;
		size.bits = Utility.CalcUsedBits(colP.referredIDCount);
		tableP.ProcessPatch(10, ((Common.UserTables)a).rating, ((Common.UserTables)b).rating, TableColumnsPatcher<Common.Rating>.apply[0]);
		size.bits = 32;
		tableP.ProcessPatch(10, ((Common.UserTables)a).rating, ((Common.UserTables)b).rating, TableColumnsPatcher<Common.Rating>.apply[1]);
	}
}
