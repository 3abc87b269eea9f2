/*
 * Supplies the NavAgentTables table set with reset, clear, copy, merge, full pack and unpack, and
 * diff and apply entry points. Every body is empty except those of DoDiff and DoApply, which only
 * read tableP.columnPatcher and its size into locals. No method here writes to either table set or
 * to a packer.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoResetTableSet(
		Common.Game.NavAgentTables a
	) {
	}

	public static void DoClearTableSet(
		Common.Game.NavAgentTables a
	) {
	}

	public static void DoCopyTableSet(
		Common.Game.NavAgentTables a,
		Common.Game.NavAgentTables b
	) {
	}

	public static void DoMergeTableSet(
		Common.Game.NavAgentTables a,
		Common.Game.NavAgentTables b
	) {
	}

	public static void DoPackFull(
		TableSet<Common.Game.NavAgentTables> a,
		BitPacker p
	) {
	}

	public static void DoUnpackFull(
		TableSet<Common.Game.NavAgentTables> a,
		BitPacker p
	) {
	}

	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.NavAgentTables> a,
		TableSet<Common.Game.NavAgentTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
	}

	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.NavAgentTables> a,
		TableSet<Common.Game.NavAgentTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
	}
}
