/*
 * Runs prepared join queries over component tables that are resolved from caller-supplied state
 * objects (TS1, TS2, TS3). Builder classes (Components, Join, Prepare) only store table selectors,
 * a key selector and a parent link, and Prepare creates the per-table iterators once so every Exec
 * can reset and reuse them. Exec gathers the entities of each entity kind into pooled ID and
 * row-index buffers, joins entity 2 to entity 1 by ID, and in the three-entity form joins entity 3
 * on a ulong key taken from one of entity 2's components. For each match it calls a Processor with
 * the IDs and ref access to every component row. Pooled buffers come from the QueryExecutor and go
 * back to it in finally blocks, and other exceptions are reported through HandleException once and
 * rethrown wrapped in HandledException.
 */
using System;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
				public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
					public partial class E2Components4cccc<E2C1, E2C2, E2C3, E2C4> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() {
						public partial class Prepared {

							/// <summary>
							/// Resolves the entity-1 table and the four entity-2 tables, returns
							/// without calling f if any iterator yields no first index, then
							/// gathers both sides, joins by ID and calls f once per joined pair.
							/// Those returns happen before any buffer is rented, so nothing needs
							/// releasing on those paths.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Processor f) {
								// The entity-1 selector is reached through the parent chain on
								// every call rather than being held by Prepared.
								var e1c = e2c.parent.e1c;
								Table<E1C1> table1e0 = e1c.table1.Invoke(ts1);
								// The ids array goes into the slot matching its iterator, so
								// GatherEntity sees a table's ids and its iterator at the same
								// index.
								tables1id[0] = table1e0.ids;
								// Reset points the reused iterator at the freshly resolved table;
								// a false MoveNext means the table has nothing to visit and no
								// pair can match.
								e1c1iter.Reset(table1e0);
								if (!e1c1iter.MoveNext())
									return;

								Table<E2C1> table1e1 = e2c.table1.Invoke(ts2);
								tables2id[0] = table1e1.ids;
								e2c1iter.Reset(table1e1);
								if (!e2c1iter.MoveNext())
									return;

								Table<E2C2> table2e1 = e2c.table2.Invoke(ts2);
								tables2id[1] = table2e1.ids;
								e2c2iter.Reset(table2e1);
								if (!e2c2iter.MoveNext())
									return;

								Table<E2C3> table3e1 = e2c.table3.Invoke(ts2);
								tables2id[2] = table3e1.ids;
								e2c3iter.Reset(table3e1);
								if (!e2c3iter.MoveNext())
									return;

								Table<E2C4> table4e1 = e2c.table4.Invoke(ts2);
								tables2id[3] = table4e1.ids;
								e2c4iter.Reset(table4e1);
								if (!e2c4iter.MoveNext())
									return;


								// One int array per component table (1 for entity 1, 4 for entity
								// 2); the calls to f read the row of gathered entity n in table k
								// from list[k][n].
								int[][] e1c1idxBufferList = queryExecutor.GetIdxBufferList(1);
								int[][] e2c1idxBufferList = queryExecutor.GetIdxBufferList(4);


								// Receive the IDs of the gathered entities, slot n here matching
								// slot n of the same side's row-index lists.
								ulong[] e1c1IDBuffer = queryExecutor.GetIDBuffer();
								ulong[] e2c1IDBuffer = queryExecutor.GetIDBuffer();

								// The outer finally returns the four rented buffers on every path;
								// the inner try reports any other exception before it leaves.
								try {
									try {
										// The returned counts bound every later loop and are
										// passed to the join as the sizes of the filled buffer
										// parts.
										int e1c1GatherCount = QueryExecutor.GatherEntity(e1c1IDBuffer, e1c1idxBufferList, tables1id, e1iter);
										int e2c1GatherCount = QueryExecutor.GatherEntity(e2c1IDBuffer, e2c1idxBufferList, tables2id, e2iter);

										// Join buffers are rented only when at least one side
										// gathered something; with both counts zero control goes
										// straight to the finally.
										if (e1c1GatherCount + e2c1GatherCount > 0) {
											ulong[] JointBuffer = queryExecutor.GetIDBuffer();

											int[] joinTableFromBufferIndices = queryExecutor.GetIdxBuffer();
											int[] joinTableToBufferIndices = queryExecutor.GetIdxBuffer();

											int[,] joinTableFromBufferToBufferIndices = queryExecutor.GetJoinIdxBuffer();
											int[,] joinTableToBufferFromBufferIndices = queryExecutor.GetJoinIdxBuffer();

											try {
												try {
													// Column 0 of the from-to map starts as the
													// identity, so with 3 gathered entities joint rows
													// 0, 1, 2 refer to entity-1 slots 0, 1, 2.
													for (int i = 0; i < e1c1GatherCount; ++i) {
														joinTableFromBufferToBufferIndices[i, 0] = i;
													}

													// Fills JointBuffer with entity-1 keys taken from
													// table1e0.ids through its row indices, and fills
													// the to-from map that the loop below reads to find
													// each joint row's entity-1 slot. The trailing
													// argument is 1 here and 2 in the three-entity join,
													// matching how many map columns are filled at that
													// point.
													queryExecutor.FillIDReferences(JointBuffer, e1c1GatherCount, joinTableFromBufferToBufferIndices, joinTableToBufferFromBufferIndices, 0, table1e0.ids, e1c1idxBufferList[0], 1);

													// Judging by how its outputs are read below, each
													// match i is written as a joint row in
													// joinTableFromBufferIndices[i] and an entity-2
													// buffer slot in joinTableToBufferIndices[i]; the
													// return value is the number of matches.
													int joinCount = QueryExecutor.Join(JointBuffer, e1c1GatherCount, e2c1IDBuffer, e2c1GatherCount, joinTableFromBufferIndices, joinTableToBufferIndices);
													for (int i = 0; i < joinCount; ++i) {
														int joinTableFromIndex = joinTableFromBufferIndices[i];
														// Maps the joint row back to an entity-1 slot; for
														// example, if match i is joint row 2 and entity-2
														// slot 5, f gets entity 1 from slot toFrom[2,0] and
														// entity 2 from slot 5.
														int fromBufferIndex = joinTableToBufferFromBufferIndices[joinTableFromIndex, 0];
														int toBufferIndex = joinTableToBufferIndices[i];
														// Components are passed by ref into the tables' data
														// arrays, so values that f writes are stored in the
														// tables; each row index comes from the list for
														// that component.
														f(e1c1IDBuffer[fromBufferIndex], ref table1e0.data[e1c1idxBufferList[0][fromBufferIndex]], e2c1IDBuffer[toBufferIndex],
															  ref table1e1.data[e2c1idxBufferList[0][toBufferIndex]],
															  ref table2e1.data[e2c1idxBufferList[1][toBufferIndex]],
															  ref table3e1.data[e2c1idxBufferList[2][toBufferIndex]],
															  ref table4e1.data[e2c1idxBufferList[3][toBufferIndex]]);
													}
												} catch (QueryExecutor.HandledException) {
													// Already reported by an inner layer, so it is
													// rethrown unchanged to keep HandleException from
													// running twice.
													throw;
												} catch (System.Exception e) {
													// Reports the raw exception first, then wraps it so
													// every enclosing catch passes it straight on.
													queryExecutor.HandleException(e);
													throw new QueryExecutor.HandledException(e);
												}
											} finally {
												// Releases run in the reverse order of the five Get
												// calls above.
												queryExecutor.ReleaseJoinIdxBuffer(joinTableToBufferFromBufferIndices);
												queryExecutor.ReleaseJoinIdxBuffer(joinTableFromBufferToBufferIndices);
												queryExecutor.ReleaseIdxBuffer(joinTableToBufferIndices);
												queryExecutor.ReleaseIdxBuffer(joinTableFromBufferIndices);
												queryExecutor.ReleaseIDBuffer(JointBuffer);
											}
										}
									} catch (QueryExecutor.HandledException) {
										// An exception from the inner join block arrives here
										// already wrapped and keeps going out unchanged.
										throw;
									} catch (System.Exception e) {
										queryExecutor.HandleException(e);
										throw new QueryExecutor.HandledException(e);
									}
								} finally {
									// The counts given to ReleaseIdxBufferList (4 and 1) match
									// those passed to GetIdxBufferList.
									queryExecutor.ReleaseIDBuffer(e2c1IDBuffer);
									queryExecutor.ReleaseIDBuffer(e1c1IDBuffer);
									queryExecutor.ReleaseIdxBufferList(e2c1idxBufferList, 4);
									queryExecutor.ReleaseIdxBufferList(e1c1idxBufferList, 1);
								}
							}

							/// <summary>
							/// Invoked once per joined entity-1/entity-2 pair; the ref parameters
							/// alias elements of the tables' data arrays.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4);
						}

						/// <summary>
						/// Join stage linking a third entity to entity 2 by a ulong key computed
						/// from entity 2's fourth component; Components carries it on to the
						/// entity-3 builder.
						/// </summary>
						public class Entity3JoinTo2By4<TS3> where TS3 : new() {
							public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;
							public Func<TS2, Table<E2C4>> joinTable;
							/// <summary>
							/// Turns an E2C4 value into the ulong that is matched against entity-3
							/// IDs.
							/// </summary>
							public Func<E2C4, ulong> key;

							public Entity3JoinTo2By4(E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c, Func<TS2, Table<E2C4>> joinTable, Func<E2C4, ulong> key) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}

							/// <summary>
							/// The returned builder keeps this stage as its parent so Prepared can
							/// walk back to entity 2, entity 1 and the key selector.
							/// </summary>
							public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
								return new E3Components1c<E3C1>(this, table1);
							}

							public class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								public Entity3JoinTo2By4<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;

								public E3Components1c(Entity3JoinTo2By4<TS3> parent, Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}

								/// <summary>
								/// Each call creates a new Prepared with its own iterators, which
								/// Exec can then reuse across runs.
								/// </summary>
								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								/// <summary>
								/// Holds the per-table iterators and ids slots for the three-entity
								/// query; Exec overwrites these fields, so overlapping Exec calls
								/// on one instance would share them.
								/// </summary>
								public class Prepared {
									public QueryExecutor queryExecutor;
									public E3Components1c<E3C1> e3c;
									/// <summary>
									/// Passed to GatherEntity together with tables1id; slot k of
									/// each refers to the same table.
									/// </summary>
									private System.Collections.Generic.IEnumerator<int>[] e1iter;
									private ulong[][] tables1id;
									private IndexEnumerator<E1C1> e1c1iter;
									private System.Collections.Generic.IEnumerator<int>[] e2iter;
									private ulong[][] tables2id;
									private IndexEnumerator<E2C1> e2c1iter;
									private IndexEnumerator<E2C2> e2c2iter;
									private IndexEnumerator<E2C3> e2c3iter;
									private IndexEnumerator<E2C4> e2c4iter;
									private System.Collections.Generic.IEnumerator<int>[] e3iter;
									private ulong[][] tables3id;
									private IndexEnumerator<E3C1> e3c1iter;

									public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										// Reading e2c.parent.e1c makes a null parent throw a
										// NullReferenceException while preparing rather than
										// during Exec; the value is discarded.
										var e2c = e3c.parent.e2c;
										_ = e2c.parent.e1c;

										e1iter = new System.Collections.Generic.IEnumerator<int>[1];
										tables1id = new ulong[1][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;

										// Four slots in component order, so index k in e2iter,
										// tables2id and the entity-2 row-index list all refer to
										// component k+1.
										e2iter = new System.Collections.Generic.IEnumerator<int>[4];
										tables2id = new ulong[4][];
										e2c1iter = new IndexEnumerator<E2C1>();
										e2iter[0] = e2c1iter;
										e2c2iter = new IndexEnumerator<E2C2>();
										e2iter[1] = e2c2iter;
										e2c3iter = new IndexEnumerator<E2C3>();
										e2iter[2] = e2c3iter;
										e2c4iter = new IndexEnumerator<E2C4>();
										e2iter[3] = e2c4iter;

										// Entity 3 has a single component table, hence one
										// iterator slot and one ids slot.
										e3iter = new System.Collections.Generic.IEnumerator<int>[1];
										tables3id = new ulong[1][];
										e3c1iter = new IndexEnumerator<E3C1>();
										e3iter[0] = e3c1iter;
									}

									/// <summary>
									/// Uses the same early returns and gather steps as the
									/// two-entity Exec, plus the entity-3 table, then joins twice:
									/// entity 2 to entity 1 by ID, and entity 3 to the resulting
									/// pairs by the key from E2C4.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;
										Table<E1C1> table1e0 = e1c.table1.Invoke(ts1);
										tables1id[0] = table1e0.ids;
										e1c1iter.Reset(table1e0);
										if (!e1c1iter.MoveNext())
											return;

										Table<E2C1> table1e1 = e2c.table1.Invoke(ts2);
										tables2id[0] = table1e1.ids;
										e2c1iter.Reset(table1e1);
										if (!e2c1iter.MoveNext())
											return;

										Table<E2C2> table2e1 = e2c.table2.Invoke(ts2);
										tables2id[1] = table2e1.ids;
										e2c2iter.Reset(table2e1);
										if (!e2c2iter.MoveNext())
											return;

										Table<E2C3> table3e1 = e2c.table3.Invoke(ts2);
										tables2id[2] = table3e1.ids;
										e2c3iter.Reset(table3e1);
										if (!e2c3iter.MoveNext())
											return;

										Table<E2C4> table4e1 = e2c.table4.Invoke(ts2);
										tables2id[3] = table4e1.ids;
										e2c4iter.Reset(table4e1);
										if (!e2c4iter.MoveNext())
											return;

										// The entity-3 table is resolved from ts3 and checked
										// last; if it is empty the call also ends before any
										// buffer is rented.
										Table<E3C1> table1e2 = e3c.table1.Invoke(ts3);
										tables3id[0] = table1e2.ids;
										e3c1iter.Reset(table1e2);
										if (!e3c1iter.MoveNext())
											return;

										// Six buffers (three index lists, three ID buffers) are
										// rented before the try, and the finally below returns all
										// six.
										int[][] e1c1idxBufferList = queryExecutor.GetIdxBufferList(1);
										int[][] e2c1idxBufferList = queryExecutor.GetIdxBufferList(4);
										int[][] e3c1idxBufferList = queryExecutor.GetIdxBufferList(1);
										ulong[] e1c1IDBuffer = queryExecutor.GetIDBuffer();
										ulong[] e2c1IDBuffer = queryExecutor.GetIDBuffer();
										ulong[] e3c1IDBuffer = queryExecutor.GetIDBuffer();

										try {
											try {
												int e1c1GatherCount = QueryExecutor.GatherEntity(e1c1IDBuffer, e1c1idxBufferList, tables1id, e1iter);
												int e2c1GatherCount = QueryExecutor.GatherEntity(e2c1IDBuffer, e2c1idxBufferList, tables2id, e2iter);
												int e3c1GatherCount = QueryExecutor.GatherEntity(e3c1IDBuffer, e3c1idxBufferList, tables3id, e3iter);

												// Join buffers are skipped only when all three
												// gathers returned zero.
												if (e1c1GatherCount + e2c1GatherCount + e3c1GatherCount > 0) {
													ulong[] JointBuffer = queryExecutor.GetIDBuffer();

													int[] joinTableFromBufferIndices = queryExecutor.GetIdxBuffer();
													int[] joinTableToBufferIndices = queryExecutor.GetIdxBuffer();

													int[,] joinTableFromBufferToBufferIndices = queryExecutor.GetJoinIdxBuffer();
													int[,] joinTableToBufferFromBufferIndices = queryExecutor.GetJoinIdxBuffer();

													try {
														try {
															for (int i = 0; i < e1c1GatherCount; ++i) {
																joinTableFromBufferToBufferIndices[i, 0] = i;
															}

															queryExecutor.FillIDReferences(JointBuffer, e1c1GatherCount, joinTableFromBufferToBufferIndices, joinTableToBufferFromBufferIndices, 0, table1e0.ids, e1c1idxBufferList[0], 1);

															// The first join matches entity-1 keys in
															// JointBuffer against entity-2 IDs and yields
															// join2Count pairs.
															int join2Count = QueryExecutor.Join(JointBuffer, e1c1GatherCount, e2c1IDBuffer, e2c1GatherCount, joinTableFromBufferIndices, joinTableToBufferIndices);
															// Rebuilds the from-to map so that row i holds the
															// entity-1 slot in column 0 and the entity-2 slot in
															// column 1 for match i. For example, if match 0 is
															// joint row 3 with entity-2 slot 7, row 0 becomes
															// (toFrom[3,0], 7). The to-from map is read here
															// before it is passed to FillReferences.
															for (int i = 0; i < join2Count; ++i) {
																int joinTableFromIndex = joinTableFromBufferIndices[i];
																joinTableFromBufferToBufferIndices[i, 0] = joinTableToBufferFromBufferIndices[joinTableFromIndex, 0];
																joinTableFromBufferToBufferIndices[i, 1] = joinTableToBufferIndices[i];
															}

															// Refills JointBuffer with one key per pair, using
															// the E2C4 data, its row indices from
															// e2c1idxBufferList[3] and the parent's key
															// selector; the arguments 1 and 2 correspond to the
															// entity-2 column and the two map columns filled
															// above.
															queryExecutor.FillReferences<E2C4>(JointBuffer, join2Count, joinTableFromBufferToBufferIndices, joinTableToBufferFromBufferIndices, 1, table4e1.data, e2c1idxBufferList[3], e3c.parent.key, 2);

															// The second join reuses the same pair arrays, since
															// the first join's pairs were already copied into
															// the from-to map.
															int join3Count = QueryExecutor.Join(JointBuffer, join2Count, e3c1IDBuffer, e3c1GatherCount, joinTableFromBufferIndices, joinTableToBufferIndices);
															for (int i = 0; i < join3Count; ++i) {
																int joinTableFromIndex = joinTableFromBufferIndices[i];
																// Both earlier slots come from the to-from row of
																// the joint row, while entity 3's slot comes
																// directly from the join pair.
																int e1BufferIndex = joinTableToBufferFromBufferIndices[joinTableFromIndex, 0];
																int e2BufferIndex = joinTableToBufferFromBufferIndices[joinTableFromIndex, 1];
																int e3BufferIndex = joinTableToBufferIndices[i];
																f(e1c1IDBuffer[e1BufferIndex],
																  ref table1e0.data[e1c1idxBufferList[0][e1BufferIndex]],
																  e2c1IDBuffer[e2BufferIndex],
																  ref table1e1.data[e2c1idxBufferList[0][e2BufferIndex]],
																  ref table2e1.data[e2c1idxBufferList[1][e2BufferIndex]],
																  ref table3e1.data[e2c1idxBufferList[2][e2BufferIndex]],
																  ref table4e1.data[e2c1idxBufferList[3][e2BufferIndex]],
																  e3c1IDBuffer[e3BufferIndex],
																  ref table1e2.data[e3c1idxBufferList[0][e3BufferIndex]]);
															}
														} catch (QueryExecutor.HandledException) {
															throw;
														} catch (System.Exception e) {
															queryExecutor.HandleException(e);
															throw new QueryExecutor.HandledException(e);
														}
													} finally {
														queryExecutor.ReleaseJoinIdxBuffer(joinTableToBufferFromBufferIndices);
														queryExecutor.ReleaseJoinIdxBuffer(joinTableFromBufferToBufferIndices);
														queryExecutor.ReleaseIdxBuffer(joinTableToBufferIndices);
														queryExecutor.ReleaseIdxBuffer(joinTableFromBufferIndices);
														queryExecutor.ReleaseIDBuffer(JointBuffer);
													}
												}
											} catch (QueryExecutor.HandledException) {
												throw;
											} catch (System.Exception e) {
												queryExecutor.HandleException(e);
												throw new QueryExecutor.HandledException(e);
											}
										} finally {
											// Releases happen in the reverse of the Get order,
											// with list counts 1, 4 and 1 matching the rented
											// sizes.
											queryExecutor.ReleaseIDBuffer(e3c1IDBuffer);
											queryExecutor.ReleaseIDBuffer(e2c1IDBuffer);
											queryExecutor.ReleaseIDBuffer(e1c1IDBuffer);
											queryExecutor.ReleaseIdxBufferList(e3c1idxBufferList, 1);
											queryExecutor.ReleaseIdxBufferList(e2c1idxBufferList, 4);
											queryExecutor.ReleaseIdxBufferList(e1c1idxBufferList, 1);
										}
									}

									/// <summary>
									/// Invoked once per matched entity-1/entity-2/entity-3 triple,
									/// with ref access to all six component rows.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ulong e3id, ref E3C1 e3c1);
								}
							}
						}
					}

					public partial class E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() where E2C5 : IComponent, new() where E2C6 : IComponent, new() {
						/// <summary>
						/// Entity-2 builder with six component tables; parent links back to the ID
						/// join stage and through it to entity 1's selector.
						/// </summary>
						public Entity2JoinTo1ByID<TS2> parent;
						/// <summary>
						/// Each selector resolves its table from the TS2 state when Exec runs.
						/// </summary>
						public Func<TS2, Table<E2C1>> table1;
						public Func<TS2, Table<E2C2>> table2;
						public Func<TS2, Table<E2C3>> table3;
						public Func<TS2, Table<E2C4>> table4;
						public Func<TS2, Table<E2C5>> table5;
						public Func<TS2, Table<E2C6>> table6;

						public E2Components6cccccc(Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4, Func<TS2, Table<E2C5>> table5, Func<TS2, Table<E2C6>> table6) {
							this.parent = parent;
							this.table1 = table1;
							this.table2 = table2;
							this.table3 = table3;
							this.table4 = table4;
							this.table5 = table5;
							this.table6 = table6;
						}

						public Prepared Prepare(QueryExecutor queryExecutor) {
							return new Prepared(queryExecutor, this);
						}

						/// <summary>
						/// Starts a third-entity join keyed by a ulong derived from each entity-2
						/// row's E2C6 component.
						/// </summary>
						public Entity3JoinTo2By6<TS3> Join<TS3>(Func<TS2, Table<E2C6>> joinTable, Func<E2C6, ulong> key) where TS3 : new() {
							return new Entity3JoinTo2By6<TS3>(this, joinTable, key);
						}

						/// <summary>
						/// Laid out like the four-component Prepared, but with six entity-2
						/// iterators and matching slot arrays.
						/// </summary>
						public class Prepared {
							public QueryExecutor queryExecutor;
							public E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> e2c;
							private System.Collections.Generic.IEnumerator<int>[] e1iter;
							private ulong[][] tables1id;
							private IndexEnumerator<E1C1> e1c1iter;
							private System.Collections.Generic.IEnumerator<int>[] e2iter;
							private ulong[][] tables2id;
							private IndexEnumerator<E2C1> e2c1iter;
							private IndexEnumerator<E2C2> e2c2iter;
							private IndexEnumerator<E2C3> e2c3iter;
							private IndexEnumerator<E2C4> e2c4iter;
							private IndexEnumerator<E2C5> e2c5iter;
							private IndexEnumerator<E2C6> e2c6iter;

							public Prepared(QueryExecutor queryExecutor, E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;
								// Dereferences the parent chain so a null parent fails while
								// preparing; the value is discarded.
								_ = e2c.parent.e1c;

								e1iter = new System.Collections.Generic.IEnumerator<int>[1];
								tables1id = new ulong[1][];
								e1c1iter = new IndexEnumerator<E1C1>();
								e1iter[0] = e1c1iter;

								// Six slots, with index k standing for component k+1, in line with
								// tables2id and the six-entry row-index list.
								e2iter = new System.Collections.Generic.IEnumerator<int>[6];
								tables2id = new ulong[6][];
								e2c1iter = new IndexEnumerator<E2C1>();
								e2iter[0] = e2c1iter;
								e2c2iter = new IndexEnumerator<E2C2>();
								e2iter[1] = e2c2iter;
								e2c3iter = new IndexEnumerator<E2C3>();
								e2iter[2] = e2c3iter;
								e2c4iter = new IndexEnumerator<E2C4>();
								e2iter[3] = e2c4iter;
								e2c5iter = new IndexEnumerator<E2C5>();
								e2iter[4] = e2c5iter;
								e2c6iter = new IndexEnumerator<E2C6>();
								e2iter[5] = e2c6iter;
							}

							/// <summary>
							/// Resolves seven tables, stops early when any of them is empty, then
							/// runs one ID join and calls f per pair with all six entity-2
							/// components.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Processor f) {
								var e1c = e2c.parent.e1c;
								Table<E1C1> table1e0 = e1c.table1.Invoke(ts1);
								tables1id[0] = table1e0.ids;
								e1c1iter.Reset(table1e0);
								if (!e1c1iter.MoveNext())
									return;

								Table<E2C1> table1e1 = e2c.table1.Invoke(ts2);
								tables2id[0] = table1e1.ids;
								e2c1iter.Reset(table1e1);
								if (!e2c1iter.MoveNext())
									return;


								Table<E2C2> table2e1 = e2c.table2.Invoke(ts2);
								tables2id[1] = table2e1.ids;
								e2c2iter.Reset(table2e1);
								if (!e2c2iter.MoveNext())
									return;


								Table<E2C3> table3e1 = e2c.table3.Invoke(ts2);
								tables2id[2] = table3e1.ids;
								e2c3iter.Reset(table3e1);
								if (!e2c3iter.MoveNext())
									return;


								Table<E2C4> table4e1 = e2c.table4.Invoke(ts2);
								tables2id[3] = table4e1.ids;
								e2c4iter.Reset(table4e1);
								if (!e2c4iter.MoveNext())
									return;


								Table<E2C5> table5e1 = e2c.table5.Invoke(ts2);
								tables2id[4] = table5e1.ids;
								e2c5iter.Reset(table5e1);
								if (!e2c5iter.MoveNext())
									return;


								Table<E2C6> table6e1 = e2c.table6.Invoke(ts2);
								tables2id[5] = table6e1.ids;
								e2c6iter.Reset(table6e1);
								if (!e2c6iter.MoveNext())
									return;


								int[][] e1c1idxBufferList = queryExecutor.GetIdxBufferList(1);
								// Six index lists for entity 2, one per component table, released
								// with the same count in the finally.
								int[][] e2c1idxBufferList = queryExecutor.GetIdxBufferList(6);


								ulong[] e1c1IDBuffer = queryExecutor.GetIDBuffer();
								ulong[] e2c1IDBuffer = queryExecutor.GetIDBuffer();

								try {
									try {
										int e1c1GatherCount = QueryExecutor.GatherEntity(e1c1IDBuffer, e1c1idxBufferList, tables1id, e1iter);
										int e2c1GatherCount = QueryExecutor.GatherEntity(e2c1IDBuffer, e2c1idxBufferList, tables2id, e2iter);

										if (e1c1GatherCount + e2c1GatherCount > 0) {
											ulong[] JointBuffer = queryExecutor.GetIDBuffer();

											int[] joinTableFromBufferIndices = queryExecutor.GetIdxBuffer();
											int[] joinTableToBufferIndices = queryExecutor.GetIdxBuffer();

											int[,] joinTableFromBufferToBufferIndices = queryExecutor.GetJoinIdxBuffer();
											int[,] joinTableToBufferFromBufferIndices = queryExecutor.GetJoinIdxBuffer();

											try {
												try {
													for (int i = 0; i < e1c1GatherCount; ++i) {
														joinTableFromBufferToBufferIndices[i, 0] = i;
													}

													queryExecutor.FillIDReferences(JointBuffer, e1c1GatherCount, joinTableFromBufferToBufferIndices, joinTableToBufferFromBufferIndices, 0, table1e0.ids, e1c1idxBufferList[0], 1);

													// joinCount pairs come back in the two pair arrays;
													// the entity-1 slot for each is found through the
													// to-from map.
													int joinCount = QueryExecutor.Join(JointBuffer, e1c1GatherCount, e2c1IDBuffer, e2c1GatherCount, joinTableFromBufferIndices, joinTableToBufferIndices);
													for (int i = 0; i < joinCount; ++i) {
														int joinTableFromIndex = joinTableFromBufferIndices[i];
														int fromBufferIndex = joinTableToBufferFromBufferIndices[joinTableFromIndex, 0];
														int toBufferIndex = joinTableToBufferIndices[i];
														// The entity-2 slot indexes all six row-index lists,
														// so every component row passed belongs to the same
														// gathered entity.
														f(e1c1IDBuffer[fromBufferIndex],
												   ref table1e0.data[e1c1idxBufferList[0][fromBufferIndex]],
												   e2c1IDBuffer[toBufferIndex],
												  ref table1e1.data[e2c1idxBufferList[0][toBufferIndex]],
												  ref table2e1.data[e2c1idxBufferList[1][toBufferIndex]],
												  ref table3e1.data[e2c1idxBufferList[2][toBufferIndex]],
												  ref table4e1.data[e2c1idxBufferList[3][toBufferIndex]],
												  ref table5e1.data[e2c1idxBufferList[4][toBufferIndex]],
												  ref table6e1.data[e2c1idxBufferList[5][toBufferIndex]]);
													}
												} catch (QueryExecutor.HandledException) {
													throw;
												} catch (System.Exception e) {
													queryExecutor.HandleException(e);
													throw new QueryExecutor.HandledException(e);
												}
											} finally {
												queryExecutor.ReleaseJoinIdxBuffer(joinTableToBufferFromBufferIndices);
												queryExecutor.ReleaseJoinIdxBuffer(joinTableFromBufferToBufferIndices);
												queryExecutor.ReleaseIdxBuffer(joinTableToBufferIndices);
												queryExecutor.ReleaseIdxBuffer(joinTableFromBufferIndices);
												queryExecutor.ReleaseIDBuffer(JointBuffer);
											}
										}
									} catch (QueryExecutor.HandledException) {
										throw;
									} catch (System.Exception e) {
										queryExecutor.HandleException(e);
										throw new QueryExecutor.HandledException(e);
									}
								} finally {
									queryExecutor.ReleaseIDBuffer(e2c1IDBuffer);
									queryExecutor.ReleaseIDBuffer(e1c1IDBuffer);
									// The release count of 6 matches the GetIdxBufferList(6) call
									// above.
									queryExecutor.ReleaseIdxBufferList(e2c1idxBufferList, 6);
									queryExecutor.ReleaseIdxBufferList(e1c1idxBufferList, 1);
								}
							}

							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5, ref E2C6 e2c6);
						}

						public partial class Entity3JoinTo2By6<TS3> where TS3 : new() {
							/// <summary>
							/// Join stage keyed by entity 2's sixth component; key maps an E2C6
							/// value to the ulong matched against entity 3.
							/// </summary>
							public E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> e2c;
							public Func<TS2, Table<E2C6>> joinTable;
							public Func<E2C6, ulong> key;

							public Entity3JoinTo2By6(E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> e2c, Func<TS2, Table<E2C6>> joinTable, Func<E2C6, ulong> key) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}

							/// <summary>
							/// Wraps the entity-3 table selector with this stage as parent so later
							/// steps can reach entity 2 and the key.
							/// </summary>
							public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
								return new E3Components1c<E3C1>(this, table1);
							}

							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								public Entity3JoinTo2By6<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;

								public E3Components1c(Entity3JoinTo2By6<TS3> parent, Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}

								/// <summary>
								/// Each call creates a new Prepared bound to the executor passed
								/// in.
								/// </summary>
								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								public partial class Prepared {
									public QueryExecutor queryExecutor;
									public E3Components1c<E3C1> e3c;
									/// <summary>
									/// Iterator arrays and ids arrays pair by slot index in the
									/// same way as in the four-component three-entity query, with
									/// six entity-2 slots.
									/// </summary>
									private System.Collections.Generic.IEnumerator<int>[] e1iter;
									private ulong[][] tables1id;
									private IndexEnumerator<E1C1> e1c1iter;
									private System.Collections.Generic.IEnumerator<int>[] e2iter;
									private ulong[][] tables2id;
									private IndexEnumerator<E2C1> e2c1iter;
									private IndexEnumerator<E2C2> e2c2iter;
									private IndexEnumerator<E2C3> e2c3iter;
									private IndexEnumerator<E2C4> e2c4iter;
									private IndexEnumerator<E2C5> e2c5iter;
									private IndexEnumerator<E2C6> e2c6iter;
									private System.Collections.Generic.IEnumerator<int>[] e3iter;
									private ulong[][] tables3id;
									private IndexEnumerator<E3C1> e3c1iter;
								}
							}
						}
					}
				}
			}
		}
	}
}
