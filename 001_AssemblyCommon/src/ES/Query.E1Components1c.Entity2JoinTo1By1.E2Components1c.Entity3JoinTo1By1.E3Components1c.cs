/*
 * Runs prepared join queries over three or four entity sets, where each set's component tables
 * come from a state object passed to Exec. Exec resets one index iterator per table and returns
 * early if any is empty. It then gathers entity IDs and data positions for each set and chains
 * joins: a ulong key computed from each first-set E1C1 component is matched against the next set's
 * IDs. The positions of matched rows are carried forward in a two-dimensional reference buffer.
 * Pooled buffers come from the QueryExecutor and are handed back in finally blocks, and any
 * failure is reported to the executor once and rethrown wrapped.
 */
using System;
using System.Collections.Generic;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
				public partial class Entity2JoinTo1By1<TS2> where TS2 : new() {
					public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
						public partial class Entity3JoinTo1By1<TS3> where TS3 : new() {
							public partial class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
								public partial class Prepared {
									/// <summary>
									/// Calls f once per matched (entity 1, entity 2, entity 3)
									/// triple. Entity 2 is found through one key taken from entity
									/// 1's E1C1, and entity 3 through a second key taken from the
									/// same E1C1. Entity 3 contributes both its E3C1 and E3C2
									/// components. The state objects must be the ones the table
									/// selector delegates expect.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
										var e3c = this.e3c;
										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;
										var table1_1 = e1c.table1(ts1);
										// tables1id is the array handed to GatherEntity, so its
										// slot must point at this call's table before gathering.
										var tables1 = tables1id[0] = table1_1.ids;
										var iter1 = e1c1iter;
										// Reset and then MoveNext leave the iterator already
										// stepped onto its first element when GatherEntity later
										// receives it.
										iter1.Reset(table1_1);
										if (!iter1.MoveNext()) return; // if first empty, no results
										var table2_1 = e2c.table1(ts2);
										var tables2 = tables2id[0] = table2_1.ids;
										var iter2 = e2c1iter;
										iter2.Reset(table2_1);
										if (!iter2.MoveNext()) return; // if first empty, no results
										var table3_1 = e3c.table1(ts3);
										var tables3 = tables3id[0] = table3_1.ids;
										var iter3 = e3c1iter;
										iter3.Reset(table3_1);
										if (!iter3.MoveNext()) return; // if first empty, no results
										// The E3C2 table gets its own iterator and slot 1 of
										// tables3id, matching the two-slot layout that gidx3 is
										// fetched with below.
										var table3_2 = e3c.table2(ts3);
										var tables3_2 = tables3id[1] = table3_2.ids;
										var iter3_2 = e3c2iter;
										iter3_2.Reset(table3_2);
										if (!iter3_2.MoveNext()) return; // if first empty, no results

										// The list counts match the number of tables per set (1,
										// 1, 2), and the same counts are passed back on release.
										var gidx1 = queryExecutor.GetIdxBufferList(1);
										var gidx2 = queryExecutor.GetIdxBufferList(1);
										var gidx3 = queryExecutor.GetIdxBufferList(2);

										var geID1 = queryExecutor.GetIDBuffer();
										var geID2 = queryExecutor.GetIDBuffer();
										var geID3 = queryExecutor.GetIDBuffer();
										try {
											// Each GatherEntity call returns how many entities it
											// gathered and fills geIDn with their IDs and gidxn[t]
											// with their positions in table t's data. Position p
											// in geIDn and gidxn describes the same entity, as the
											// callback arguments below rely on.
											var count1 = QueryExecutor.GatherEntity(geID1, gidx1, tables1id, e1iter);
											var count2 = QueryExecutor.GatherEntity(geID2, gidx2, tables2id, e2iter);
											var count3 = QueryExecutor.GatherEntity(geID3, gidx3, tables3id, e3iter);
											// The join buffers are only taken when at least one
											// set gathered something.
											if (count1 + count2 + count3 > 0) {
												var resIDs = queryExecutor.GetIDBuffer();
												var LHSjoinIdx = queryExecutor.GetIdxBuffer();
												var RHSjoinIdx = queryExecutor.GetIdxBuffer();
												var LHSiterIdx = queryExecutor.GetJoinIdxBuffer();
												var RHSiterIdx = queryExecutor.GetJoinIdxBuffer();
												try {
													// Column 0 of each reference row starts as that
													// entity's own position in the first set; for
													// example, row 2 holds 2.
													for (int k1=0;k1<count1;k1++) LHSiterIdx[k1,0] = k1;
													// FillReferences receives the first set's E1C1 data
													// and positions, the entity-2 join step's key
													// delegate, the literal 0 and the count of filled
													// columns, 1. As read below, row r of RHSiterIdx
													// then carries the positions belonging to resIDs[r].
													queryExecutor.FillReferences(resIDs, count1, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e2c.parent.key, 1);
													// For match k, LHSjoinIdx[k] is a row of resIDs and
													// RHSiterIdx, and RHSjoinIdx[k] is a position in
													// geID2. The return value is the number of matches.
													var count1_2 = QueryExecutor.Join(resIDs, count1, geID2, count2, LHSjoinIdx, RHSjoinIdx);
													// Keeps only the matched rows, now two columns wide.
													// If match 0 pairs row 2 with entity-2 position 5,
													// row 0 becomes (RHSiterIdx[2,0], 5). Overwriting
													// LHSiterIdx in place is harmless because the loop
													// reads only RHSiterIdx.
													for (int k2=0;k2<count1_2;k2++) {
														var idx = LHSjoinIdx[k2];
														LHSiterIdx[k2, 0] = RHSiterIdx[idx, 0];
														LHSiterIdx[k2, 1] = RHSjoinIdx[k2];
													}
													// The second key is also computed from entity 1's
													// E1C1 components, now with the entity-3 step's key
													// and two filled columns per row.
													queryExecutor.FillReferences(resIDs, count1_2, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e3c.parent.key, 2);
													var count1_2_3 = QueryExecutor.Join(resIDs, count1_2, geID3, count3, LHSjoinIdx, RHSjoinIdx);
													// Columns 0 and 1 of the referenced row give the
													// entity-1 and entity-2 positions. RHSjoinIdx gives
													// the entity-3 position, which indexes both entity-3
													// position lists.
													for (int k3=0;k3<count1_2_3;k3++) {
														var idx = LHSjoinIdx[k3];
														var pos0 = RHSiterIdx[idx, 0];
														var pos1 = RHSiterIdx[idx, 1];
														var pos2 = RHSjoinIdx[k3];
														f(
															geID1[pos0],
															ref table1_1.data[gidx1[0][pos0]],
															geID2[pos1],
															ref table2_1.data[gidx2[0][pos1]],
															geID3[pos2],
															ref table3_1.data[gidx3[0][pos2]],
															ref table3_2.data[gidx3[1][pos2]]
														);
													}
												} catch (QueryExecutor.HandledException) {
													// An exception the executor has already reported
													// passes through unchanged, so the outer catch does
													// not report it a second time.
													throw;
												} catch (Exception e) {
													// Any other failure, including one thrown by f, is
													// reported once and wrapped; the outer catch then
													// sees only the wrapper and rethrows it.
													queryExecutor.HandleException(e);
													throw new QueryExecutor.HandledException(e);
												} finally {
													// Buffers are released in reverse order of
													// acquisition. Because this is a finally block, the
													// pool gets them back on both normal exit and
													// exception.
													queryExecutor.ReleaseJoinIdxBuffer(RHSiterIdx);
													queryExecutor.ReleaseJoinIdxBuffer(LHSiterIdx);
													queryExecutor.ReleaseIdxBuffer(RHSjoinIdx);
													queryExecutor.ReleaseIdxBuffer(LHSjoinIdx);
													queryExecutor.ReleaseIDBuffer(resIDs);
												}
											}
										} catch (QueryExecutor.HandledException) {
											throw;
										} catch (Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											queryExecutor.ReleaseIDBuffer(geID3);
											queryExecutor.ReleaseIDBuffer(geID2);
											queryExecutor.ReleaseIDBuffer(geID1);
											// Each list is released with the count it was fetched
											// with, so gidx3 goes back with 2.
											queryExecutor.ReleaseIdxBufferList(gidx3, 2);
											queryExecutor.ReleaseIdxBufferList(gidx2, 1);
											queryExecutor.ReleaseIdxBufferList(gidx1, 1);
										}
									}

									/// <summary>
									/// Each entity ID is followed by refs into table storage, so
									/// assigning to a ref parameter changes the stored component.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
								}
							}

							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								/// <summary>
								/// Link to the entity-3 join step; Exec walks parent fields from
								/// here to reach the entity-2 and entity-1 steps and their keys.
								/// </summary>
								public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> parent;
								/// <summary>
								/// Selects the E3C1 table from the TS3 state passed to Exec.
								/// </summary>
								public Func<TS3, Table<E3C1>> table1;

								public E3Components1c(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}

								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								/// <summary>
								/// Adds a fourth entity whose link key is computed from entity 1's
								/// E1C1 components.
								/// </summary>
								public Entity4JoinTo1By1<TS4> JoinTo1<TS4>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) where TS4 : new() {
									return new Entity4JoinTo1By1<TS4>(this, joinTable, key);
								}

								/// <summary>
								/// Adds a fourth entity whose link key is computed from entity 3's
								/// E3C1 components.
								/// </summary>
								public Entity4JoinTo3By1<TS4> Join<TS4>(Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key) where TS4 : new() {
									return new Entity4JoinTo3By1<TS4>(this, joinTable, key);
								}

// auto generated code
public class Prepared {
	public QueryExecutor queryExecutor;
	public E3Components1c<E3C1> e3c;
	/// <summary>
	/// GatherEntity takes these per-set arrays. The enumerator array holds the set's iterator
	/// objects, which are created once and reset in each Exec, and the ids array is refilled with
	/// the current table's ids.
	/// </summary>
	private IEnumerator<int>[] e1iter;
	private ulong[][] tables1id;
	private IndexEnumerator<E1C1> e1c1iter;
	private IEnumerator<int>[] e2iter;
	private ulong[][] tables2id;
	private IndexEnumerator<E2C1> e2c1iter;
	private IEnumerator<int>[] e3iter;
	private ulong[][] tables3id;
	private IndexEnumerator<E3C1> e3c1iter;

	/// <summary>
	/// Exec resets and reuses these objects, so one Prepared instance holds the state of only one
	/// Exec at a time.
	/// </summary>
	public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
		this.queryExecutor = queryExecutor;
		this.e3c = e3c;
		var e2c = e3c.parent.e2c;
		var e1c = e2c.parent.e1c;
		e1iter = new IEnumerator<int>[1];
		tables1id = new ulong[1][];
		e1c1iter = new IndexEnumerator<E1C1>();
		e1iter[0] = e1c1iter;
		e2iter = new IEnumerator<int>[1];
		tables2id = new ulong[1][];
		e2c1iter = new IndexEnumerator<E2C1>();
		e2iter[0] = e2c1iter;
		e3iter = new IEnumerator<int>[1];
		tables3id = new ulong[1][];
		e3c1iter = new IndexEnumerator<E3C1>();
		e3iter[0] = e3c1iter;
	}

	/// <summary>
	/// Same flow as the two-component variant, except that entity 3 has only E3C1, so every set
	/// uses a single table and a single position list.
	/// </summary>
	public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
		var e3c = this.e3c;
		var e2c = e3c.parent.e2c;
		var e1c = e2c.parent.e1c;
		var table1_1 = e1c.table1(ts1);
		var tables1 = tables1id[0] = table1_1.ids;
		var iter1 = e1c1iter;
		iter1.Reset(table1_1);
		if (!iter1.MoveNext()) return; // if first empty, no results
		var table2_1 = e2c.table1(ts2);
		var tables2 = tables2id[0] = table2_1.ids;
		var iter2 = e2c1iter;
		iter2.Reset(table2_1);
		if (!iter2.MoveNext()) return; // if first empty, no results
		var table3_1 = e3c.table1(ts3);
		var tables3 = tables3id[0] = table3_1.ids;
		var iter3 = e3c1iter;
		iter3.Reset(table3_1);
		if (!iter3.MoveNext()) return; // if first empty, no results

		var gidx1 = queryExecutor.GetIdxBufferList(1);
		var gidx2 = queryExecutor.GetIdxBufferList(1);
		var gidx3 = queryExecutor.GetIdxBufferList(1);

		var geID1 = queryExecutor.GetIDBuffer();
		var geID2 = queryExecutor.GetIDBuffer();
		var geID3 = queryExecutor.GetIDBuffer();
		try {
			var count1 = QueryExecutor.GatherEntity(geID1, gidx1, tables1id, e1iter);
			var count2 = QueryExecutor.GatherEntity(geID2, gidx2, tables2id, e2iter);
			var count3 = QueryExecutor.GatherEntity(geID3, gidx3, tables3id, e3iter);
			if (count1 + count2 + count3 > 0) {
				var resIDs = queryExecutor.GetIDBuffer();
				var LHSjoinIdx = queryExecutor.GetIdxBuffer();
				var RHSjoinIdx = queryExecutor.GetIdxBuffer();
				var LHSiterIdx = queryExecutor.GetJoinIdxBuffer();
				var RHSiterIdx = queryExecutor.GetJoinIdxBuffer();
				try {
					for (int k1=0;k1<count1;k1++) LHSiterIdx[k1,0] = k1;
					queryExecutor.FillReferences(resIDs, count1, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e2c.parent.key, 1);
					var count1_2 = QueryExecutor.Join(resIDs, count1, geID2, count2, LHSjoinIdx, RHSjoinIdx);
					for (int k2=0;k2<count1_2;k2++) {
						var idx = LHSjoinIdx[k2];
						LHSiterIdx[k2, 0] = RHSiterIdx[idx, 0];
						LHSiterIdx[k2, 1] = RHSjoinIdx[k2];
					}
					// The entity-3 key is again computed from entity 1's E1C1, over rows that by
					// now carry two positions each.
					queryExecutor.FillReferences(resIDs, count1_2, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e3c.parent.key, 2);
					var count1_2_3 = QueryExecutor.Join(resIDs, count1_2, geID3, count3, LHSjoinIdx, RHSjoinIdx);
					for (int k3=0;k3<count1_2_3;k3++) {
						var idx = LHSjoinIdx[k3];
						// pos0 and pos1 come from the surviving reference row, and pos2 comes from
						// the entity-3 match.
						var pos0 = RHSiterIdx[idx, 0];
						var pos1 = RHSiterIdx[idx, 1];
						var pos2 = RHSjoinIdx[k3];
						f(
							geID1[pos0],
							ref table1_1.data[gidx1[0][pos0]],
							geID2[pos1],
							ref table2_1.data[gidx2[0][pos1]],
							geID3[pos2],
							ref table3_1.data[gidx3[0][pos2]]

						);
					}
				} catch (QueryExecutor.HandledException) {
					throw;
				} catch (Exception e) {
					queryExecutor.HandleException(e);
					throw new QueryExecutor.HandledException(e);
				} finally {
					queryExecutor.ReleaseJoinIdxBuffer(RHSiterIdx);
					queryExecutor.ReleaseJoinIdxBuffer(LHSiterIdx);
					queryExecutor.ReleaseIdxBuffer(RHSjoinIdx);
					queryExecutor.ReleaseIdxBuffer(LHSjoinIdx);
					queryExecutor.ReleaseIDBuffer(resIDs);
				}
			}
		} catch (QueryExecutor.HandledException) {
			throw;
		} catch (Exception e) {
			queryExecutor.HandleException(e);
			throw new QueryExecutor.HandledException(e);
		} finally {
			queryExecutor.ReleaseIDBuffer(geID3);
			queryExecutor.ReleaseIDBuffer(geID2);
			queryExecutor.ReleaseIDBuffer(geID1);
			queryExecutor.ReleaseIdxBufferList(gidx3, 1);
			queryExecutor.ReleaseIdxBufferList(gidx2, 1);
			queryExecutor.ReleaseIdxBufferList(gidx1, 1);
		}
	}

	public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
}

								/// <summary>
								/// Fourth-entity step that keys on entity 1. It holds the entity-3
								/// component step and the key delegate applied to E1C1.
								/// </summary>
								public class Entity4JoinTo1By1<TS4> where TS4 : new() {
									public E3Components1c<E3C1> e3c;
									public Func<TS1, Table<E1C1>> joinTable;
									public Func<E1C1, ulong> key;

									public Entity4JoinTo1By1(E3Components1c<E3C1> e3c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) {
										this.e3c = e3c;
										this.joinTable = joinTable;
										this.key = key;
									}

									/// <summary>
									/// Pairs entity 4's E4C1 table with a predicate, which Prepared
									/// passes to the filtered iterator.
									/// </summary>
									public E4Components1f<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1, Func<E4C1, bool> filter1)
									where E4C1 : IComponent, new() {
										return new E4Components1f<E4C1>(this, table1, filter1);
									}

									public class E4Components1f<E4C1> where E4C1 : IComponent, new() {
										public Entity4JoinTo1By1<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;
										public Func<E4C1, bool> filter1;

										public E4Components1f(Entity4JoinTo1By1<TS4> parent,
										Func<TS4, Table<E4C1>> table1,
										Func<E4C1, bool> filter1) {
											this.parent = parent;
											this.table1 = table1;
											this.filter1 = filter1;
										}

										public Prepared Prepare(QueryExecutor queryExecutor) {
											return new Prepared(queryExecutor, this);
										}

// auto generated code
public class Prepared {
	public QueryExecutor queryExecutor;
	public E4Components1f<E4C1> e4c;
	private IEnumerator<int>[] e1iter;
	private ulong[][] tables1id;
	private IndexEnumerator<E1C1> e1c1iter;
	private IEnumerator<int>[] e2iter;
	private ulong[][] tables2id;
	private IndexEnumerator<E2C1> e2c1iter;
	private IEnumerator<int>[] e3iter;
	private ulong[][] tables3id;
	private IndexEnumerator<E3C1> e3c1iter;
	private IEnumerator<int>[] e4iter;
	private ulong[][] tables4id;
	private FilteredIndexEnumerator<E4C1> e4c1iter;

	public Prepared(QueryExecutor queryExecutor, E4Components1f<E4C1> e4c) {
		this.queryExecutor = queryExecutor;
		this.e4c = e4c;
		var e3c = e4c.parent.e3c;
		var e2c = e3c.parent.e2c;
		var e1c = e2c.parent.e1c;
		e1iter = new IEnumerator<int>[1];
		tables1id = new ulong[1][];
		e1c1iter = new IndexEnumerator<E1C1>();
		e1iter[0] = e1c1iter;
		e2iter = new IEnumerator<int>[1];
		tables2id = new ulong[1][];
		e2c1iter = new IndexEnumerator<E2C1>();
		e2iter[0] = e2c1iter;
		e3iter = new IEnumerator<int>[1];
		tables3id = new ulong[1][];
		e3c1iter = new IndexEnumerator<E3C1>();
		e3iter[0] = e3c1iter;
		e4iter = new IEnumerator<int>[1];
		tables4id = new ulong[1][];
		// Only entity 4's iterator takes the predicate; the other sets use a plain
		// IndexEnumerator.
		e4c1iter = new FilteredIndexEnumerator<E4C1>(e4c.filter1);
		e4iter[0] = e4c1iter;
	}

	/// <summary>
	/// Four-way chain: keys from entity 1's E1C1 link it to entity 2, then entity 3, then entity 4.
	/// Entity 4 is gathered through the filtered iterator.
	/// </summary>
	public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f) {
		var e4c = this.e4c;
		var e3c = e4c.parent.e3c;
		var e2c = e3c.parent.e2c;
		var e1c = e2c.parent.e1c;
		var table1_1 = e1c.table1(ts1);
		var tables1 = tables1id[0] = table1_1.ids;
		var iter1 = e1c1iter;
		iter1.Reset(table1_1);
		if (!iter1.MoveNext()) return; // if first empty, no results
		var table2_1 = e2c.table1(ts2);
		var tables2 = tables2id[0] = table2_1.ids;
		var iter2 = e2c1iter;
		iter2.Reset(table2_1);
		if (!iter2.MoveNext()) return; // if first empty, no results
		var table3_1 = e3c.table1(ts3);
		var tables3 = tables3id[0] = table3_1.ids;
		var iter3 = e3c1iter;
		iter3.Reset(table3_1);
		if (!iter3.MoveNext()) return; // if first empty, no results
		var table4_1 = e4c.table1(ts4);
		var tables4 = tables4id[0] = table4_1.ids;
		var iter4 = e4c1iter;
		iter4.Reset(table4_1);
		if (!iter4.MoveNext()) return; // if first empty, no results

		var gidx1 = queryExecutor.GetIdxBufferList(1);
		var gidx2 = queryExecutor.GetIdxBufferList(1);
		var gidx3 = queryExecutor.GetIdxBufferList(1);
		var gidx4 = queryExecutor.GetIdxBufferList(1);

		var geID1 = queryExecutor.GetIDBuffer();
		var geID2 = queryExecutor.GetIDBuffer();
		var geID3 = queryExecutor.GetIDBuffer();
		var geID4 = queryExecutor.GetIDBuffer();
		try {
			var count1 = QueryExecutor.GatherEntity(geID1, gidx1, tables1id, e1iter);
			var count2 = QueryExecutor.GatherEntity(geID2, gidx2, tables2id, e2iter);
			var count3 = QueryExecutor.GatherEntity(geID3, gidx3, tables3id, e3iter);
			var count4 = QueryExecutor.GatherEntity(geID4, gidx4, tables4id, e4iter);
			if (count1 + count2 + count3 + count4 > 0) {
				var resIDs = queryExecutor.GetIDBuffer();
				var LHSjoinIdx = queryExecutor.GetIdxBuffer();
				var RHSjoinIdx = queryExecutor.GetIdxBuffer();
				var LHSiterIdx = queryExecutor.GetJoinIdxBuffer();
				var RHSiterIdx = queryExecutor.GetJoinIdxBuffer();
				try {
					for (int k1=0;k1<count1;k1++) LHSiterIdx[k1,0] = k1;
					queryExecutor.FillReferences(resIDs, count1, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e2c.parent.key, 1);
					var count1_2 = QueryExecutor.Join(resIDs, count1, geID2, count2, LHSjoinIdx, RHSjoinIdx);
					for (int k2=0;k2<count1_2;k2++) {
						var idx = LHSjoinIdx[k2];
						LHSiterIdx[k2, 0] = RHSiterIdx[idx, 0];
						LHSiterIdx[k2, 1] = RHSjoinIdx[k2];
					}
					queryExecutor.FillReferences(resIDs, count1_2, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e3c.parent.key, 2);
					var count1_2_3 = QueryExecutor.Join(resIDs, count1_2, geID3, count3, LHSjoinIdx, RHSjoinIdx);
					// Widens each surviving row to three columns. For example, match 1 with
					// LHSjoinIdx[1] = 4 and RHSjoinIdx[1] = 7 yields (RHSiterIdx[4,0],
					// RHSiterIdx[4,1], 7).
					for (int k3=0;k3<count1_2_3;k3++) {
						var idx = LHSjoinIdx[k3];
						LHSiterIdx[k3, 0] = RHSiterIdx[idx, 0];
						LHSiterIdx[k3, 1] = RHSiterIdx[idx, 1];
						LHSiterIdx[k3, 2] = RHSjoinIdx[k3];
					}
					// The third key comes from the same E1C1 components via the entity-4 step's
					// key, with three filled columns per row.
					queryExecutor.FillReferences(resIDs, count1_2_3, LHSiterIdx, RHSiterIdx, 0, table1_1.data, gidx1[0], e4c.parent.key, 3);
					var count1_2_3_4 = QueryExecutor.Join(resIDs, count1_2_3, geID4, count4, LHSjoinIdx, RHSjoinIdx);
					for (int k4=0;k4<count1_2_3_4;k4++) {
						var idx = LHSjoinIdx[k4];
						// The three leading positions come from the reference row, and pos3 comes
						// from the entity-4 match.
						var pos0 = RHSiterIdx[idx, 0];
						var pos1 = RHSiterIdx[idx, 1];
						var pos2 = RHSiterIdx[idx, 2];
						var pos3 = RHSjoinIdx[k4];
						f(
							geID1[pos0],
							ref table1_1.data[gidx1[0][pos0]],
							geID2[pos1],
							ref table2_1.data[gidx2[0][pos1]],
							geID3[pos2],
							ref table3_1.data[gidx3[0][pos2]],
							geID4[pos3],
							ref table4_1.data[gidx4[0][pos3]]

						);
					}
				} catch (QueryExecutor.HandledException) {
					throw;
				} catch (Exception e) {
					queryExecutor.HandleException(e);
					throw new QueryExecutor.HandledException(e);
				} finally {
					queryExecutor.ReleaseJoinIdxBuffer(RHSiterIdx);
					queryExecutor.ReleaseJoinIdxBuffer(LHSiterIdx);
					queryExecutor.ReleaseIdxBuffer(RHSjoinIdx);
					queryExecutor.ReleaseIdxBuffer(LHSjoinIdx);
					queryExecutor.ReleaseIDBuffer(resIDs);
				}
			}
		} catch (QueryExecutor.HandledException) {
			throw;
		} catch (Exception e) {
			queryExecutor.HandleException(e);
			throw new QueryExecutor.HandledException(e);
		} finally {
			queryExecutor.ReleaseIDBuffer(geID4);
			queryExecutor.ReleaseIDBuffer(geID3);
			queryExecutor.ReleaseIDBuffer(geID2);
			queryExecutor.ReleaseIDBuffer(geID1);
			queryExecutor.ReleaseIdxBufferList(gidx4, 1);
			queryExecutor.ReleaseIdxBufferList(gidx3, 1);
			queryExecutor.ReleaseIdxBufferList(gidx2, 1);
			queryExecutor.ReleaseIdxBufferList(gidx1, 1);
		}
	}

	public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1);
}
									}
								}

								public partial class Entity4JoinTo3By1<TS4> where TS4 : new() {
									/// <summary>
									/// Fourth-entity step that keys on entity 3: the key delegate
									/// reads E3C1 components, and joinTable selects their table
									/// from TS3.
									/// </summary>
									public E3Components1c<E3C1> e3c;
									public Func<TS3, Table<E3C1>> joinTable;
									public Func<E3C1, ulong> key;

									public Entity4JoinTo3By1(E3Components1c<E3C1> e3c, Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key) {
										this.e3c = e3c;
										this.joinTable = joinTable;
										this.key = key;
									}

									/// <summary>
									/// Adds entity 4's single table with no predicate.
									/// </summary>
									public E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1)
									where E4C1 : IComponent, new() {
										return new E4Components1c<E4C1>(this, table1);
									}

									public partial class E4Components1c<E4C1> where E4C1 : IComponent, new() {
										public Entity4JoinTo3By1<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;

										public E4Components1c(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4> parent,
										Func<TS4, Table<E4C1>> table1) {
											this.parent = parent;
											this.table1 = table1;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
