/*
 * Routes every table-set operation for the input-action set to its single inputAction table, so
 * reset, clear, copy, merge, full serialization and patching all act on that one table. Diff and
 * Apply run the same three steps in the same order with the same bit settings, and the two must
 * stay mirrored.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	/// <summary>
	/// Assigns a new Table rather than clearing, so code still holding the old table object keeps
	/// its rows.
	/// </summary>
	public static void DoResetTableSet(
		Common.Game.InputActionTables a
	) {
		a.inputAction = new Table<Common.Game.InputAction>();
	}

	/// <summary>
	/// Empties the existing table object in place, unlike the reset above, which replaces it.
	/// </summary>
	public static void DoClearTableSet(
		Common.Game.InputActionTables a
	) {
		a.inputAction.Clear();
	}

	public static void DoCopyTableSet(
		Common.Game.InputActionTables a,
		Common.Game.InputActionTables b
	) {
		a.inputAction.Copy(b.inputAction);
	}

	public static void DoMergeTableSet(
		Common.Game.InputActionTables a,
		Common.Game.InputActionTables b
	) {
		a.inputAction.Merge(b.inputAction);
	}

	/// <summary>
	/// The cast to InputActionTables throws if a is some other TableSet subtype, so callers must
	/// pass this concrete set.
	/// </summary>
	public static void DoPackFull(
		TableSet<Common.Game.InputActionTables> a,
		BitPacker p
	) {
		TablePacker.PackFull<Common.Game.InputAction>(((Common.Game.InputActionTables)a).inputAction, p);
	}

	public static void DoUnpackFull(
		TableSet<Common.Game.InputActionTables> a,
		BitPacker p
	) {
		TablePacker.UnpackFull<Common.Game.InputAction>(((Common.Game.InputActionTables)a).inputAction, p);
	}

	/// <summary>
	/// Runs the row-level Diff first, then two ProcessPatch passes with column handlers diff[0] and
	/// diff[1], setting size.bits to 64 before the first pass and 24 before the second.
	/// </summary>
	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.InputActionTables> a,
		TableSet<Common.Game.InputActionTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		tableP.Diff<Common.Game.InputAction>(0, ((Common.Game.InputActionTables)a).inputAction, ((Common.Game.InputActionTables)b).inputAction);
		size.bits = 64;
		tableP.ProcessPatch(0, ((Common.Game.InputActionTables)a).inputAction, ((Common.Game.InputActionTables)b).inputAction, TableColumnsPatcher<Common.Game.InputAction>.diff[0]);
		size.bits = 24;
		tableP.ProcessPatch(0, ((Common.Game.InputActionTables)a).inputAction, ((Common.Game.InputActionTables)b).inputAction, TableColumnsPatcher<Common.Game.InputAction>.diff[1]);
	}

	/// <summary>
	/// Mirrors DoDiff step for step, with apply[0] and apply[1] in place of diff[0] and diff[1] and
	/// the same bits settings, so a change to either method needs the same change in the other.
	/// </summary>
	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.InputActionTables> a,
		TableSet<Common.Game.InputActionTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		tableP.Apply<Common.Game.InputAction>(0, ((Common.Game.InputActionTables)a).inputAction, ((Common.Game.InputActionTables)b).inputAction);
		size.bits = 64;
		tableP.ProcessPatch(0, ((Common.Game.InputActionTables)a).inputAction, ((Common.Game.InputActionTables)b).inputAction, TableColumnsPatcher<Common.Game.InputAction>.apply[0]);
		size.bits = 24;
		tableP.ProcessPatch(0, ((Common.Game.InputActionTables)a).inputAction, ((Common.Game.InputActionTables)b).inputAction, TableColumnsPatcher<Common.Game.InputAction>.apply[1]);
	}
}
