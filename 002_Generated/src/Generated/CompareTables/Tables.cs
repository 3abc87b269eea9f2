/*
 * Handles a set of three CompareComponent tables named added, deleted and kept. It covers
 * allocation, in-place clearing, copying, merging, full serialization and per-table diff and
 * apply. Every method visits the tables in the order added, deleted, kept. For full packing the
 * unpack side reads them back in that written order, and Diff and Apply give them the ids 0, 1 and
 * 2 in that order.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoResetTableSet(
		CompareTables a
	) {
		// Allocates new tables instead of clearing, so references held elsewhere to the old tables
		// keep their old contents.
		a.added = new Table<CompareComponent>();
		a.deleted = new Table<CompareComponent>();
		a.kept = new Table<CompareComponent>();
	}

	public static void DoClearTableSet(
		CompareTables a
	) {
		// Clears in place; each field must already hold a table, for example from DoResetTableSet,
		// or the call throws NullReferenceException.
		a.added.Clear();
		a.deleted.Clear();
		a.kept.Clear();
	}

	public static void DoCopyTableSet(
		CompareTables a,
		CompareTables b
	) {
		// a is the destination and b the source for all three tables.
		a.added.Copy(b.added);
		a.deleted.Copy(b.deleted);
		a.kept.Copy(b.kept);
	}

	public static void DoMergeTableSet(
		CompareTables a,
		CompareTables b
	) {
		// b's tables are passed to Merge on a's tables of the same name.
		a.added.Merge(b.added);
		a.deleted.Merge(b.deleted);
		a.kept.Merge(b.kept);
	}

	public static void DoPackFull(
		TableSet<CompareTables> a,
		BitPacker p
	) {
		// Writes each table in full, with no baseline, one after another into p; DoUnpackFull
		// reads them back in this same order.
		TablePacker.PackFull<CompareComponent>(((CompareTables)a).added, p);
		TablePacker.PackFull<CompareComponent>(((CompareTables)a).deleted, p);
		TablePacker.PackFull<CompareComponent>(((CompareTables)a).kept, p);
	}

	public static void DoUnpackFull(
		TableSet<CompareTables> a,
		BitPacker p
	) {
		// UnpackFull receives the table reference by value and cannot replace a's field, so the
		// rows land in the table objects a already holds.
		TablePacker.UnpackFull<CompareComponent>(((CompareTables)a).added, p);
		TablePacker.UnpackFull<CompareComponent>(((CompareTables)a).deleted, p);
		TablePacker.UnpackFull<CompareComponent>(((CompareTables)a).kept, p);
	}

	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<CompareTables> a,
		TableSet<CompareTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		// The first argument is the table id; DoApply uses 0, 1 and 2 for the same tables, so
		// added's diff pairs with added's apply.
		tableP.Diff<CompareComponent>(0, ((CompareTables)a).added, ((CompareTables)b).added);
		tableP.Diff<CompareComponent>(1, ((CompareTables)a).deleted, ((CompareTables)b).deleted);
		tableP.Diff<CompareComponent>(2, ((CompareTables)a).kept, ((CompareTables)b).kept);
	}

	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<CompareTables> a,
		TableSet<CompareTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		tableP.Apply<CompareComponent>(0, ((CompareTables)a).added, ((CompareTables)b).added);
		tableP.Apply<CompareComponent>(1, ((CompareTables)a).deleted, ((CompareTables)b).deleted);
		tableP.Apply<CompareComponent>(2, ((CompareTables)a).kept, ((CompareTables)b).kept);
	}

	public static void DoInterpolate(
		TableSet<CompareTables> a,
		TableSet<CompareTables> b,
		float t
	) {
	}
}
