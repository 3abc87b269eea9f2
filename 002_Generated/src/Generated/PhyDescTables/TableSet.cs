/*
 * Supplies the PhyDescTables table set with the same reset, clear, copy, merge, full pack and
 * unpack, and diff and apply entry points as the other table sets. Every body is empty except
 * those of DoDiff and DoApply, which only read tableP.columnPatcher and its size into locals, and
 * none writes to a table set or packer.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoResetTableSet(
		Common.Game.PhyDescTables a
	) {
	}

	public static void DoClearTableSet(
		Common.Game.PhyDescTables a
	) {
	}

	public static void DoCopyTableSet(
		Common.Game.PhyDescTables a,
		Common.Game.PhyDescTables b
	) {
	}

	public static void DoMergeTableSet(
		Common.Game.PhyDescTables a,
		Common.Game.PhyDescTables b
	) {
	}

	public static void DoPackFull(
		TableSet<Common.Game.PhyDescTables> a,
		BitPacker p
	) {
	}

	public static void DoUnpackFull(
		TableSet<Common.Game.PhyDescTables> a,
		BitPacker p
	) {
	}

	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.PhyDescTables> a,
		TableSet<Common.Game.PhyDescTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
	}

	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<Common.Game.PhyDescTables> a,
		TableSet<Common.Game.PhyDescTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
	}
}
