/*
 * Resets, clears, copies and merges the one table a SchemaRecorder table set holds, its violation
 * records. Reset swaps in a new Table object, while clear, copy and merge act on a's existing
 * table, with b's table as the argument.
 */
using ES;
using ES.Constraints;

public static partial class ILGenerated
{
	public static void DoResetTableSet(
		SchemaRecorder.Tableset a
	) {
		a.violationRecord = new Table<ViloationRecord>();
	}

	public static void DoClearTableSet(
		SchemaRecorder.Tableset a
	) {
		a.violationRecord.Clear();
	}

	public static void DoCopyTableSet(
		SchemaRecorder.Tableset a,
		SchemaRecorder.Tableset b
	) {
		a.violationRecord.Copy(b.violationRecord);
	}

	public static void DoMergeTableSet(
		SchemaRecorder.Tableset a,
		SchemaRecorder.Tableset b
	) {
		a.violationRecord.Merge(b.violationRecord);
	}
}
