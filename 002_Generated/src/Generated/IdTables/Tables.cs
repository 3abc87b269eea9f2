/*
 * Gives a set holding a single table, ids, of EmptyIdComponent rows the same lifecycle as the
 * larger sets. That lifecycle is allocate, clear, copy, merge, pack and unpack in full, and diff
 * or apply as table id 0. With one table there is no order to keep between tables, but DoDiff and
 * DoApply must keep the same id.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoResetTableSet(
		IdTables a
	) {
		// Replaces the table object; DoClearTableSet empties the existing one instead.
		a.ids = new Table<EmptyIdComponent>();
	}

	public static void DoClearTableSet(
		IdTables a
	) {
		a.ids.Clear();
	}

	public static void DoCopyTableSet(
		IdTables a,
		IdTables b
	) {
		// a receives b's ids table; swapping the arguments would overwrite b.
		a.ids.Copy(b.ids);
	}

	public static void DoMergeTableSet(
		IdTables a,
		IdTables b
	) {
		a.ids.Merge(b.ids);
	}

	public static void DoPackFull(
		TableSet<IdTables> a,
		BitPacker p
	) {
		TablePacker.PackFull<EmptyIdComponent>(((IdTables)a).ids, p);
	}

	public static void DoUnpackFull(
		TableSet<IdTables> a,
		BitPacker p
	) {
		TablePacker.UnpackFull<EmptyIdComponent>(((IdTables)a).ids, p);
	}

	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<IdTables> a,
		TableSet<IdTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		// Id 0 here must match the id DoApply passes for the same table.
		tableP.Diff<EmptyIdComponent>(0, ((IdTables)a).ids, ((IdTables)b).ids);
	}

	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<IdTables> a,
		TableSet<IdTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		tableP.Apply<EmptyIdComponent>(0, ((IdTables)a).ids, ((IdTables)b).ids);
	}

	public static void DoInterpolate(
		TableSet<IdTables> a,
		TableSet<IdTables> b,
		float t
	) {
	}
}
