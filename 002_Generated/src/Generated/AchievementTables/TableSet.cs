/*
 * Whole-set operations over the twenty-one tables of AchievementTables: allocate, clear, copy,
 * merge, full pack and unpack, and diff and apply. Every method walks the fields in the same fixed
 * order, and DoDiff and DoApply number the tables 0 to 20 in that order. DoPackFull and
 * DoUnpackFull form a pair, as do DoDiff and DoApply, and each pair's call sequences must stay
 * identical because one side reads what the other wrote. Only awardedClient and kill get a second,
 * per-column pass through ProcessPatch, using delegates from TableColumnsPatcher.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Replaces every table field with a new Table instance instead of emptying the existing ones.
	/// DoClearTableSet is the in-place counterpart.
	/// </summary>
	public static void DoResetTableSet(
		Common.Game.AchievementTables a
	) {
		a.assistKill = new Table<Common.Game.AssistKill>();
		a.awardedClient = new Table<Common.Game.AwardedClient>();
		a.backStab = new Table<Common.Game.BackStab>();
		a.comeBack = new Table<Common.Game.ComeBack>();
		a.doubleHeadShot = new Table<Common.Game.DoubleHeadShot>();
		a.doubleKill = new Table<Common.Game.DoubleKill>();
		a.farKill = new Table<Common.Game.FarKill>();
		a.firstKill = new Table<Common.Game.FirstKill>();
		a.headShot = new Table<Common.Game.HeadShot>();
		// The field is named jumpkill with a lower-case k, and every method here uses that
		// spelling.
		a.jumpkill = new Table<Common.Game.JumpKill>();
		a.kill = new Table<Common.Game.Kill>();
		a.kingSlayer = new Table<Common.Game.KingSlayer>();
		a.multiKill = new Table<Common.Game.MultiKill>();
		a.quadrupleKill = new Table<Common.Game.QuadrupleKill>();
		a.rescueKill = new Table<Common.Game.RescueKill>();
		a.rescuer = new Table<Common.Game.Rescuer>();
		a.revenge = new Table<Common.Game.Revenge>();
		// The suicide field holds SelfKill rows. The field name differs from the type name, and
		// all methods below refer to it as suicide.
		a.suicide = new Table<Common.Game.SelfKill>();
		a.teamKill = new Table<Common.Game.TeamKill>();
		a.tripleKill = new Table<Common.Game.TripleKill>();
		a.zombieKill = new Table<Common.Game.ZombieKill>();
	}

	/// <summary>
	/// Calls Clear on the table already held by each field, so every field must hold a table first,
	/// as DoResetTableSet leaves them. A null field would throw NullReferenceException.
	/// </summary>
	public static void DoClearTableSet(
		Common.Game.AchievementTables a
	) {
		a.assistKill.Clear();
		a.awardedClient.Clear();
		a.backStab.Clear();
		a.comeBack.Clear();
		a.doubleHeadShot.Clear();
		a.doubleKill.Clear();
		a.farKill.Clear();
		a.firstKill.Clear();
		a.headShot.Clear();
		a.jumpkill.Clear();
		a.kill.Clear();
		a.kingSlayer.Clear();
		a.multiKill.Clear();
		a.quadrupleKill.Clear();
		a.rescueKill.Clear();
		a.rescuer.Clear();
		a.revenge.Clear();
		a.suicide.Clear();
		a.teamKill.Clear();
		a.tripleKill.Clear();
		a.zombieKill.Clear();
	}

	/// <summary>
	/// For each of the twenty-one fields, calls Copy on a's table with b's matching table as the
	/// argument. Both sets need every table allocated.
	/// </summary>
	public static void DoCopyTableSet(
		Common.Game.AchievementTables a,
		Common.Game.AchievementTables b
	) {
		a.assistKill.Copy(b.assistKill);
		a.awardedClient.Copy(b.awardedClient);
		a.backStab.Copy(b.backStab);
		a.comeBack.Copy(b.comeBack);
		a.doubleHeadShot.Copy(b.doubleHeadShot);
		a.doubleKill.Copy(b.doubleKill);
		a.farKill.Copy(b.farKill);
		a.firstKill.Copy(b.firstKill);
		a.headShot.Copy(b.headShot);
		a.jumpkill.Copy(b.jumpkill);
		a.kill.Copy(b.kill);
		a.kingSlayer.Copy(b.kingSlayer);
		a.multiKill.Copy(b.multiKill);
		a.quadrupleKill.Copy(b.quadrupleKill);
		a.rescueKill.Copy(b.rescueKill);
		a.rescuer.Copy(b.rescuer);
		a.revenge.Copy(b.revenge);
		a.suicide.Copy(b.suicide);
		a.teamKill.Copy(b.teamKill);
		a.tripleKill.Copy(b.tripleKill);
		a.zombieKill.Copy(b.zombieKill);
	}

	/// <summary>
	/// The same walk as DoCopyTableSet, with Merge in place of Copy, pairing each table of a with
	/// b's table of the same type.
	/// </summary>
	public static void DoMergeTableSet(
		Common.Game.AchievementTables a,
		Common.Game.AchievementTables b
	) {
		a.assistKill.Merge(b.assistKill);
		a.awardedClient.Merge(b.awardedClient);
		a.backStab.Merge(b.backStab);
		a.comeBack.Merge(b.comeBack);
		a.doubleHeadShot.Merge(b.doubleHeadShot);
		a.doubleKill.Merge(b.doubleKill);
		a.farKill.Merge(b.farKill);
		a.firstKill.Merge(b.firstKill);
		a.headShot.Merge(b.headShot);
		a.jumpkill.Merge(b.jumpkill);
		a.kill.Merge(b.kill);
		a.kingSlayer.Merge(b.kingSlayer);
		a.multiKill.Merge(b.multiKill);
		a.quadrupleKill.Merge(b.quadrupleKill);
		a.rescueKill.Merge(b.rescueKill);
		a.rescuer.Merge(b.rescuer);
		a.revenge.Merge(b.revenge);
		a.suicide.Merge(b.suicide);
		a.teamKill.Merge(b.teamKill);
		a.tripleKill.Merge(b.tripleKill);
		a.zombieKill.Merge(b.zombieKill);
	}

	/// <summary>
	/// Casts the TableSet to AchievementTables for each field, which throws InvalidCastException if
	/// a is some other TableSet. It then packs every table in full into p, one after another in
	/// field order.
	/// </summary>
	public static void DoPackFull(
		TableSet<Common.Game.AchievementTables> a,
		BitPacker p
	) {
		// This sequence is the stream layout. DoUnpackFull reads the tables back in the same
		// order, so moving, adding or removing a line here needs the same change there.
		TablePacker.PackFull<Common.Game.AssistKill>(((Common.Game.AchievementTables)a).assistKill, p);
		TablePacker.PackFull<Common.Game.AwardedClient>(((Common.Game.AchievementTables)a).awardedClient, p);
		TablePacker.PackFull<Common.Game.BackStab>(((Common.Game.AchievementTables)a).backStab, p);
		TablePacker.PackFull<Common.Game.ComeBack>(((Common.Game.AchievementTables)a).comeBack, p);
		TablePacker.PackFull<Common.Game.DoubleHeadShot>(((Common.Game.AchievementTables)a).doubleHeadShot, p);
		TablePacker.PackFull<Common.Game.DoubleKill>(((Common.Game.AchievementTables)a).doubleKill, p);
		TablePacker.PackFull<Common.Game.FarKill>(((Common.Game.AchievementTables)a).farKill, p);
		TablePacker.PackFull<Common.Game.FirstKill>(((Common.Game.AchievementTables)a).firstKill, p);
		TablePacker.PackFull<Common.Game.HeadShot>(((Common.Game.AchievementTables)a).headShot, p);
		TablePacker.PackFull<Common.Game.JumpKill>(((Common.Game.AchievementTables)a).jumpkill, p);
		TablePacker.PackFull<Common.Game.Kill>(((Common.Game.AchievementTables)a).kill, p);
		TablePacker.PackFull<Common.Game.KingSlayer>(((Common.Game.AchievementTables)a).kingSlayer, p);
		TablePacker.PackFull<Common.Game.MultiKill>(((Common.Game.AchievementTables)a).multiKill, p);
		TablePacker.PackFull<Common.Game.QuadrupleKill>(((Common.Game.AchievementTables)a).quadrupleKill, p);
		TablePacker.PackFull<Common.Game.RescueKill>(((Common.Game.AchievementTables)a).rescueKill, p);
		TablePacker.PackFull<Common.Game.Rescuer>(((Common.Game.AchievementTables)a).rescuer, p);
		TablePacker.PackFull<Common.Game.Revenge>(((Common.Game.AchievementTables)a).revenge, p);
		TablePacker.PackFull<Common.Game.SelfKill>(((Common.Game.AchievementTables)a).suicide, p);
		TablePacker.PackFull<Common.Game.TeamKill>(((Common.Game.AchievementTables)a).teamKill, p);
		TablePacker.PackFull<Common.Game.TripleKill>(((Common.Game.AchievementTables)a).tripleKill, p);
		TablePacker.PackFull<Common.Game.ZombieKill>(((Common.Game.AchievementTables)a).zombieKill, p);
	}

	/// <summary>
	/// Refills each table of a from p in exactly the order DoPackFull wrote them. A mismatch in
	/// order would load one table's data into another.
	/// </summary>
	public static void DoUnpackFull(
		TableSet<Common.Game.AchievementTables> a,
		BitPacker p
	) {
		TablePacker.UnpackFull<Common.Game.AssistKill>(((Common.Game.AchievementTables)a).assistKill, p);
		TablePacker.UnpackFull<Common.Game.AwardedClient>(((Common.Game.AchievementTables)a).awardedClient, p);
		TablePacker.UnpackFull<Common.Game.BackStab>(((Common.Game.AchievementTables)a).backStab, p);
		TablePacker.UnpackFull<Common.Game.ComeBack>(((Common.Game.AchievementTables)a).comeBack, p);
		TablePacker.UnpackFull<Common.Game.DoubleHeadShot>(((Common.Game.AchievementTables)a).doubleHeadShot, p);
		TablePacker.UnpackFull<Common.Game.DoubleKill>(((Common.Game.AchievementTables)a).doubleKill, p);
		TablePacker.UnpackFull<Common.Game.FarKill>(((Common.Game.AchievementTables)a).farKill, p);
		TablePacker.UnpackFull<Common.Game.FirstKill>(((Common.Game.AchievementTables)a).firstKill, p);
		TablePacker.UnpackFull<Common.Game.HeadShot>(((Common.Game.AchievementTables)a).headShot, p);
		TablePacker.UnpackFull<Common.Game.JumpKill>(((Common.Game.AchievementTables)a).jumpkill, p);
		TablePacker.UnpackFull<Common.Game.Kill>(((Common.Game.AchievementTables)a).kill, p);
		TablePacker.UnpackFull<Common.Game.KingSlayer>(((Common.Game.AchievementTables)a).kingSlayer, p);
		TablePacker.UnpackFull<Common.Game.MultiKill>(((Common.Game.AchievementTables)a).multiKill, p);
		TablePacker.UnpackFull<Common.Game.QuadrupleKill>(((Common.Game.AchievementTables)a).quadrupleKill, p);
		TablePacker.UnpackFull<Common.Game.RescueKill>(((Common.Game.AchievementTables)a).rescueKill, p);
		TablePacker.UnpackFull<Common.Game.Rescuer>(((Common.Game.AchievementTables)a).rescuer, p);
		TablePacker.UnpackFull<Common.Game.Revenge>(((Common.Game.AchievementTables)a).revenge, p);
		// The SelfKill data is read into suicide, at the same position where DoPackFull wrote it.
		TablePacker.UnpackFull<Common.Game.SelfKill>(((Common.Game.AchievementTables)a).suicide, p);
		TablePacker.UnpackFull<Common.Game.TeamKill>(((Common.Game.AchievementTables)a).teamKill, p);
		TablePacker.UnpackFull<Common.Game.TripleKill>(((Common.Game.AchievementTables)a).tripleKill, p);
		TablePacker.UnpackFull<Common.Game.ZombieKill>(((Common.Game.AchievementTables)a).zombieKill, p);
	}

	/// <summary>
	/// Packs the changes between a and b. First comes a table-level Diff for every table under its
	/// id, then column passes for the two tables that have columns. DoApply must replay the
	/// identical sequence.
	/// </summary>
	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.AchievementTables> a,
		TableSet<Common.Game.AchievementTables> b
	) {
		// size is taken from the column patcher once, and its bits field is set before each column
		// pass below.
		var colP = tableP.columnPatcher;
		var size = colP.size;
		// The first argument is the table id, 0 to 20 in field order. DoApply passes the same ids,
		// so a table must keep its number on both sides.
		tableP.Diff<Common.Game.AssistKill>(0, ((Common.Game.AchievementTables)a).assistKill, ((Common.Game.AchievementTables)b).assistKill);
		tableP.Diff<Common.Game.AwardedClient>(1, ((Common.Game.AchievementTables)a).awardedClient, ((Common.Game.AchievementTables)b).awardedClient);
		tableP.Diff<Common.Game.BackStab>(2, ((Common.Game.AchievementTables)a).backStab, ((Common.Game.AchievementTables)b).backStab);
		tableP.Diff<Common.Game.ComeBack>(3, ((Common.Game.AchievementTables)a).comeBack, ((Common.Game.AchievementTables)b).comeBack);
		tableP.Diff<Common.Game.DoubleHeadShot>(4, ((Common.Game.AchievementTables)a).doubleHeadShot, ((Common.Game.AchievementTables)b).doubleHeadShot);
		tableP.Diff<Common.Game.DoubleKill>(5, ((Common.Game.AchievementTables)a).doubleKill, ((Common.Game.AchievementTables)b).doubleKill);
		tableP.Diff<Common.Game.FarKill>(6, ((Common.Game.AchievementTables)a).farKill, ((Common.Game.AchievementTables)b).farKill);
		tableP.Diff<Common.Game.FirstKill>(7, ((Common.Game.AchievementTables)a).firstKill, ((Common.Game.AchievementTables)b).firstKill);
		tableP.Diff<Common.Game.HeadShot>(8, ((Common.Game.AchievementTables)a).headShot, ((Common.Game.AchievementTables)b).headShot);
		tableP.Diff<Common.Game.JumpKill>(9, ((Common.Game.AchievementTables)a).jumpkill, ((Common.Game.AchievementTables)b).jumpkill);
		tableP.Diff<Common.Game.Kill>(10, ((Common.Game.AchievementTables)a).kill, ((Common.Game.AchievementTables)b).kill);
		tableP.Diff<Common.Game.KingSlayer>(11, ((Common.Game.AchievementTables)a).kingSlayer, ((Common.Game.AchievementTables)b).kingSlayer);
		tableP.Diff<Common.Game.MultiKill>(12, ((Common.Game.AchievementTables)a).multiKill, ((Common.Game.AchievementTables)b).multiKill);
		tableP.Diff<Common.Game.QuadrupleKill>(13, ((Common.Game.AchievementTables)a).quadrupleKill, ((Common.Game.AchievementTables)b).quadrupleKill);
		tableP.Diff<Common.Game.RescueKill>(14, ((Common.Game.AchievementTables)a).rescueKill, ((Common.Game.AchievementTables)b).rescueKill);
		tableP.Diff<Common.Game.Rescuer>(15, ((Common.Game.AchievementTables)a).rescuer, ((Common.Game.AchievementTables)b).rescuer);
		tableP.Diff<Common.Game.Revenge>(16, ((Common.Game.AchievementTables)a).revenge, ((Common.Game.AchievementTables)b).revenge);
		tableP.Diff<Common.Game.SelfKill>(17, ((Common.Game.AchievementTables)a).suicide, ((Common.Game.AchievementTables)b).suicide);
		tableP.Diff<Common.Game.TeamKill>(18, ((Common.Game.AchievementTables)a).teamKill, ((Common.Game.AchievementTables)b).teamKill);
		tableP.Diff<Common.Game.TripleKill>(19, ((Common.Game.AchievementTables)a).tripleKill, ((Common.Game.AchievementTables)b).tripleKill);
		// Tables with no patched columns, such as zombieKill under id 20, go through only this
		// table-level Diff.
		tableP.Diff<Common.Game.ZombieKill>(20, ((Common.Game.AchievementTables)a).zombieKill, ((Common.Game.AchievementTables)b).zombieKill);
		// Each ProcessPatch below is preceded by a width that fits its column's type: 64 for the
		// UInt64 columns and 32 for the Int32 index.
		size.bits = 64;
		// Id 1 is the same id given to awardedClient in the Diff pass above, and diff[0] is that
		// table's only column delegate.
		tableP.ProcessPatch(1, ((Common.Game.AchievementTables)a).awardedClient, ((Common.Game.AchievementTables)b).awardedClient, TableColumnsPatcher<Common.Game.AwardedClient>.diff[0]);
		size.bits = 32;
		// kill, id 10, has two column passes: diff[0] with a width of 32 and diff[1] with 64,
		// matching its SInt32 index and UInt64 victimPrimaryWeapon. The width is reset before the
		// second pass because the 32 set here would otherwise carry over.
		tableP.ProcessPatch(10, ((Common.Game.AchievementTables)a).kill, ((Common.Game.AchievementTables)b).kill, TableColumnsPatcher<Common.Game.Kill>.diff[0]);
		size.bits = 64;
		tableP.ProcessPatch(10, ((Common.Game.AchievementTables)a).kill, ((Common.Game.AchievementTables)b).kill, TableColumnsPatcher<Common.Game.Kill>.diff[1]);
	}

	/// <summary>
	/// Reads back what DoDiff wrote, using Apply and the apply delegates in place of Diff and diff.
	/// It uses the same order, table ids and widths. Any reordering here without the same change in
	/// DoDiff puts the reader out of step with the writer.
	/// </summary>
	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.AchievementTables> a,
		TableSet<Common.Game.AchievementTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		// The table ids and the a, b argument positions match the Diff calls in DoDiff line for
		// line.
		tableP.Apply<Common.Game.AssistKill>(0, ((Common.Game.AchievementTables)a).assistKill, ((Common.Game.AchievementTables)b).assistKill);
		tableP.Apply<Common.Game.AwardedClient>(1, ((Common.Game.AchievementTables)a).awardedClient, ((Common.Game.AchievementTables)b).awardedClient);
		tableP.Apply<Common.Game.BackStab>(2, ((Common.Game.AchievementTables)a).backStab, ((Common.Game.AchievementTables)b).backStab);
		tableP.Apply<Common.Game.ComeBack>(3, ((Common.Game.AchievementTables)a).comeBack, ((Common.Game.AchievementTables)b).comeBack);
		tableP.Apply<Common.Game.DoubleHeadShot>(4, ((Common.Game.AchievementTables)a).doubleHeadShot, ((Common.Game.AchievementTables)b).doubleHeadShot);
		tableP.Apply<Common.Game.DoubleKill>(5, ((Common.Game.AchievementTables)a).doubleKill, ((Common.Game.AchievementTables)b).doubleKill);
		tableP.Apply<Common.Game.FarKill>(6, ((Common.Game.AchievementTables)a).farKill, ((Common.Game.AchievementTables)b).farKill);
		tableP.Apply<Common.Game.FirstKill>(7, ((Common.Game.AchievementTables)a).firstKill, ((Common.Game.AchievementTables)b).firstKill);
		tableP.Apply<Common.Game.HeadShot>(8, ((Common.Game.AchievementTables)a).headShot, ((Common.Game.AchievementTables)b).headShot);
		tableP.Apply<Common.Game.JumpKill>(9, ((Common.Game.AchievementTables)a).jumpkill, ((Common.Game.AchievementTables)b).jumpkill);
		tableP.Apply<Common.Game.Kill>(10, ((Common.Game.AchievementTables)a).kill, ((Common.Game.AchievementTables)b).kill);
		tableP.Apply<Common.Game.KingSlayer>(11, ((Common.Game.AchievementTables)a).kingSlayer, ((Common.Game.AchievementTables)b).kingSlayer);
		tableP.Apply<Common.Game.MultiKill>(12, ((Common.Game.AchievementTables)a).multiKill, ((Common.Game.AchievementTables)b).multiKill);
		tableP.Apply<Common.Game.QuadrupleKill>(13, ((Common.Game.AchievementTables)a).quadrupleKill, ((Common.Game.AchievementTables)b).quadrupleKill);
		tableP.Apply<Common.Game.RescueKill>(14, ((Common.Game.AchievementTables)a).rescueKill, ((Common.Game.AchievementTables)b).rescueKill);
		tableP.Apply<Common.Game.Rescuer>(15, ((Common.Game.AchievementTables)a).rescuer, ((Common.Game.AchievementTables)b).rescuer);
		tableP.Apply<Common.Game.Revenge>(16, ((Common.Game.AchievementTables)a).revenge, ((Common.Game.AchievementTables)b).revenge);
		tableP.Apply<Common.Game.SelfKill>(17, ((Common.Game.AchievementTables)a).suicide, ((Common.Game.AchievementTables)b).suicide);
		tableP.Apply<Common.Game.TeamKill>(18, ((Common.Game.AchievementTables)a).teamKill, ((Common.Game.AchievementTables)b).teamKill);
		tableP.Apply<Common.Game.TripleKill>(19, ((Common.Game.AchievementTables)a).tripleKill, ((Common.Game.AchievementTables)b).tripleKill);
		tableP.Apply<Common.Game.ZombieKill>(20, ((Common.Game.AchievementTables)a).zombieKill, ((Common.Game.AchievementTables)b).zombieKill);
		// The same widths as in DoDiff, 64, 32 and 64, in the same order and before the same
		// delegates.
		size.bits = 64;
		tableP.ProcessPatch(1, ((Common.Game.AchievementTables)a).awardedClient, ((Common.Game.AchievementTables)b).awardedClient, TableColumnsPatcher<Common.Game.AwardedClient>.apply[0]);
		size.bits = 32;
		tableP.ProcessPatch(10, ((Common.Game.AchievementTables)a).kill, ((Common.Game.AchievementTables)b).kill, TableColumnsPatcher<Common.Game.Kill>.apply[0]);
		size.bits = 64;
		tableP.ProcessPatch(10, ((Common.Game.AchievementTables)a).kill, ((Common.Game.AchievementTables)b).kill, TableColumnsPatcher<Common.Game.Kill>.apply[1]);
	}
}
