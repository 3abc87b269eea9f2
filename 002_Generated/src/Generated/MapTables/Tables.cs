/*
 * Runs the map and mapRequiredPlayerLevel tables through allocation, clearing, copying, merging
 * and full packing, and through a two-stage diff and apply. In DoDiff and DoApply each table first
 * goes through the table-level Diff or Apply with its id, 0 for map and 1 for
 * mapRequiredPlayerLevel. Each then goes through ProcessPatch with the same id and column 0 of
 * that row type's diff or apply delegates. size.bits is set before each ProcessPatch call, so each
 * column is processed under its own setting.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoResetTableSet(
		MapTables a
	) {
		// New table objects replace the old ones; DoClearTableSet empties in place instead.
		a.map = new Table<Map>();
		a.mapRequiredPlayerLevel = new Table<MapRequiredPlayerLevel>();
	}

	public static void DoClearTableSet(
		MapTables a
	) {
		a.map.Clear();
		a.mapRequiredPlayerLevel.Clear();
	}

	public static void DoCopyTableSet(
		MapTables a,
		MapTables b
	) {
		a.map.Copy(b.map);
		a.mapRequiredPlayerLevel.Copy(b.mapRequiredPlayerLevel);
	}

	public static void DoMergeTableSet(
		MapTables a,
		MapTables b
	) {
		a.map.Merge(b.map);
		a.mapRequiredPlayerLevel.Merge(b.mapRequiredPlayerLevel);
	}

	public static void DoPackFull(
		TableSet<MapTables> a,
		BitPacker p
	) {
		// map is written before mapRequiredPlayerLevel, and DoUnpackFull reads them back in that
		// order.
		TablePacker.PackFull<Map>(((MapTables)a).map, p);
		TablePacker.PackFull<MapRequiredPlayerLevel>(((MapTables)a).mapRequiredPlayerLevel, p);
	}

	public static void DoUnpackFull(
		TableSet<MapTables> a,
		BitPacker p
	) {
		TablePacker.UnpackFull<Map>(((MapTables)a).map, p);
		TablePacker.UnpackFull<MapRequiredPlayerLevel>(((MapTables)a).mapRequiredPlayerLevel, p);
	}

	public static void DoDiff(
		TablePacker tableP,
		int timestamp,
		TableSet<MapTables> a,
		TableSet<MapTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		// The table-level pass runs for both tables before any column pass; DoApply runs the same
		// calls in the same order with apply delegates in place of diff ones.
		tableP.Diff<Map>(0, ((MapTables)a).map, ((MapTables)b).map);
		tableP.Diff<MapRequiredPlayerLevel>(1, ((MapTables)a).mapRequiredPlayerLevel, ((MapTables)b).mapRequiredPlayerLevel);
		// This is set just before the map column is processed and overwritten before the next
		// table, so moving a ProcessPatch call away from its assignment pairs it with the other
		// table's value.
		size.bits = 256;
		// Id 0 here matches the id map got in the table-level Diff above.
		tableP.ProcessPatch(0, ((MapTables)a).map, ((MapTables)b).map, TableColumnsPatcher<Map>.diff[0]);
		size.bits = 32;
		tableP.ProcessPatch(1, ((MapTables)a).mapRequiredPlayerLevel, ((MapTables)b).mapRequiredPlayerLevel, TableColumnsPatcher<MapRequiredPlayerLevel>.diff[0]);
	}

	public static void DoApply(
		TablePacker tableP,
		int timestamp,
		TableSet<MapTables> a,
		TableSet<MapTables> b
	) {
		var colP = tableP.columnPatcher;
		var size = colP.size;
		tableP.Apply<Map>(0, ((MapTables)a).map, ((MapTables)b).map);
		tableP.Apply<MapRequiredPlayerLevel>(1, ((MapTables)a).mapRequiredPlayerLevel, ((MapTables)b).mapRequiredPlayerLevel);
		// This matches the value DoDiff uses for the map column; changing one side without the
		// other gives the two passes different settings.
		size.bits = 256;
		tableP.ProcessPatch(0, ((MapTables)a).map, ((MapTables)b).map, TableColumnsPatcher<Map>.apply[0]);
		size.bits = 32;
		// Id 1 and column 0 of the apply delegates mirror the diff side's call for
		// mapRequiredPlayerLevel.
		tableP.ProcessPatch(1, ((MapTables)a).mapRequiredPlayerLevel, ((MapTables)b).mapRequiredPlayerLevel, TableColumnsPatcher<MapRequiredPlayerLevel>.apply[0]);
	}

	public static void DoInterpolate(
		TableSet<MapTables> a,
		TableSet<MapTables> b,
		float t
	) {
	}
}
