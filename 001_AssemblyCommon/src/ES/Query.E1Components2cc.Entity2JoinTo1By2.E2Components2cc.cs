/*
 * Runs joined queries over component tables, two or three entity levels deep. Each level gathers
 * rows that have an entry in each of its tables. Each deeper level is matched against IDs that a
 * key function reads from a component of an earlier level. The builder classes only store table
 * selectors and key functions, and Prepare wraps a finished query in a Prepared object that
 * allocates its enumerators and ID-array slots once. Exec fetches the tables for the given state
 * objects, gathers each level into buffers rented from the QueryExecutor, joins level by level,
 * and calls the Processor once per joined row with refs into the table data.
 */
using System;
using System.Collections.Generic;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components2cc<E1C1, E1C2> where E1C1 : IComponent, new() where E1C2 : IComponent, new() {

				// ---------------------- 2nd level Joins -------------------------------
				public partial class Entity2JoinTo1By2<TS2> where TS2 : new() {
					public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
						// third level joins
						public partial class Entity3JoinTo2By1<TS3> where TS3 : new() {
							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								/// <summary>
								/// Creates the runnable form of this three-level query. The
								/// Prepared instance can be kept and its Exec called repeatedly
								/// with different state objects.
								/// </summary>
								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								/// <summary>
								/// Keeps per-query iteration state, allocated once in the
								/// constructor, so that Exec only refills slots and resets
								/// enumerators instead of allocating on every call.
								/// </summary>
								public class Prepared {
									public QueryExecutor queryExecutor;

									public E3Components1c<E3C1> e3c;
									/// <summary>
									/// Holds level 1's enumerators in the same order as tables1id,
									/// so slot k of both arrays always describes the same component
									/// table; GatherEntity receives both arrays together.
									/// </summary>
									private IEnumerator<int>[] e1iter;
									/// <summary>
									/// Holds the ids arrays of level 1's tables; the slots stay
									/// null until Exec fills them from the tables fetched for that
									/// call.
									/// </summary>
									private ulong[][] tables1id;
									private IndexEnumerator<E1C1> e1c1iter;
									private IndexEnumerator<E1C2> e1c2iter;
									private IEnumerator<int>[] e2iter;
									private ulong[][] tables2id;
									private IndexEnumerator<E2C1> e2c1iter;
									private IEnumerator<int>[] e3iter;
									private ulong[][] tables3id;
									private IndexEnumerator<E3C1> e3c1iter;

									/// <summary>
									/// Walks up through the parent links to reach the level 2 and
									/// level 1 builders, though only the array sizes (2, 1, 1)
									/// depend on them. Each size equals the number of components
									/// declared at that level.
									/// </summary>
									public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;

										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>();
										e1iter[1] = e1c2iter;
										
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
									/// Level 1 and level 2 are joined by the key read from each
									/// level 1 row's E1C2 component. The resulting pairs are then
									/// joined to level 3 by the key read from the paired level 2
									/// row's E2C1 component, and f runs once per surviving triple.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;

										// Each table is looked up through the selector stored in
										// the builder, using the state object for its level; ts1
										// serves both level 1 tables.
										var table1 = e1c.table1(ts1);
										tables1id[0] = table1.ids;
										e1c1iter.Reset(table1);
										// If any table yields no first element, Exec returns
										// before renting any buffer, so f is never called and
										// nothing needs releasing. The enumerators are handed to
										// GatherEntity already advanced once.
										if (!e1c1iter.MoveNext()) {
											return;
										}

										var table2 = e1c.table2(ts1);
										tables1id[1] = table2.ids;
										e1c2iter.Reset(table2);
										if (!e1c2iter.MoveNext()) {
											return;
										}

										var table1_1 = e2c.table1(ts2);
										tables2id[0] = table1_1.ids;
										e2c1iter.Reset(table1_1);
										if (!e2c1iter.MoveNext()) {
											return;
										}

										var table1_2 = e3c.table1(ts3);
										tables3id[0] = table1_2.ids;
										e3c1iter.Reset(table1_2);
										if (!e3c1iter.MoveNext()) {
											return;
										}

										// The sizes 2, 1 and 1 are the per-level component counts;
										// the finally block below gives each list back with the
										// same count.
										var tableIdx1 = queryExecutor.GetIdxBufferList(2);
										var tableIdx2 = queryExecutor.GetIdxBufferList(1);
										var tableIdx3 = queryExecutor.GetIdxBufferList(1);
										var idBuffer1 = queryExecutor.GetIDBuffer();
										var idBuffer2 = queryExecutor.GetIDBuffer();
										var idBuffer3 = queryExecutor.GetIDBuffer();
										// An exception from GatherEntity, the joins or f that is
										// not yet a HandledException is passed to HandleException
										// and wrapped. One that is already a HandledException,
										// such as one from the inner block, is rethrown untouched,
										// so HandleException runs only once per failure.
										try {
											// Each call returns how many gathered rows it wrote.
											// Row r of a level has its entity ID at idBuffer[r]
											// and its position in table k at tableIdx[k][r], which
											// is how f is given refs below.
											int rowCount1 = QueryExecutor.GatherEntity(idBuffer1, tableIdx1, tables1id, e1iter);
											int rowCount2 = QueryExecutor.GatherEntity(idBuffer2, tableIdx2, tables2id, e2iter);
											int rowCount3 = QueryExecutor.GatherEntity(idBuffer3, tableIdx3, tables3id, e3iter);

											// When every level gathered zero rows, the join
											// buffers are never rented.
											if (rowCount1 + rowCount2 + rowCount3 > 0) {
												var idBuffer4 = queryExecutor.GetIDBuffer();
												var tableIdOfIdx = queryExecutor.GetIdxBuffer();
												var rowIdxBuffer = queryExecutor.GetIdxBuffer();
												var joinIdxBuffer = queryExecutor.GetJoinIdxBuffer();
												var joinIdxBuffer2 = queryExecutor.GetJoinIdxBuffer();
												try {
													int i, n;

													// Column 0 of joinIdxBuffer starts as the identity,
													// with level 1 row r mapped to r, so the first
													// FillReferences sees plain level 1 row numbers.
													for (i = 0; i < rowCount1; ++i) {
														joinIdxBuffer[i, 0] = i;
													}
													// This call builds the key list in idBuffer4 from
													// each level 1 row's E1C2 value (table2.data at
													// tableIdx1[1]) through the level 2 key function.
													// After Join, positions in idBuffer4 index the rows
													// of joinIdxBuffer2, so idBuffer4 and joinIdxBuffer2
													// are read as parallel rows. The last argument
													// matches how many columns of joinIdxBuffer are
													// filled: 1 here and 2 in the next call.
													queryExecutor.FillReferences<E1C2>(idBuffer4, rowCount1, joinIdxBuffer, joinIdxBuffer2, 0, table2.data, tableIdx1[1], e2c.parent.key, 1);
													// Returns the match count n. For match i,
													// tableIdOfIdx[i] is a position in idBuffer4 and
													// rowIdxBuffer[i] is a row in idBuffer2.
													n = QueryExecutor.Join(idBuffer4, rowCount1, idBuffer2, rowCount2, tableIdOfIdx, rowIdxBuffer);

													// copy the merged row indices back and make space
													// for the next join
													for (i = 0; i < n; ++i) {
														// For example, if match 0 pairs idBuffer4 position 2
														// with level 2 row 5, row 0 becomes
														// (joinIdxBuffer2[2,0], 5): the original level 1 row
														// followed by its level 2 row.
														int idx = tableIdOfIdx[i];
														joinIdxBuffer[i, 0] = joinIdxBuffer2[idx, 0];
														joinIdxBuffer[i, 1] = rowIdxBuffer[i];
													}
													// use the joined ID buffer for the next merge
													queryExecutor.FillReferences<E2C1>(idBuffer4, n, joinIdxBuffer, joinIdxBuffer2, 1, table1_1.data, tableIdx2[0], e3c.parent.key, 2);
													// The key list has been rebuilt from the n pairs, so
													// the positions in tableIdOfIdx now index the
													// two-column rows of joinIdxBuffer2, and
													// rowIdxBuffer gives the matching level 3 rows.
													n = QueryExecutor.Join(idBuffer4, n, idBuffer3, rowCount3, tableIdOfIdx, rowIdxBuffer);

													// Each of the n final matches yields a triple of
													// gathered-row numbers, one per level. Each is
													// translated to an entity ID and, through tableIdx,
													// to the component's slot in its table's data array.
													for (i = 0; i < n; ++i) {
														var pickedIdx = tableIdOfIdx[i];
														var pickedRowIdx1 = joinIdxBuffer2[pickedIdx, 0];
														var pickedRowIdx2 = joinIdxBuffer2[pickedIdx, 1];
														var pickedRowIdx3 = rowIdxBuffer[i];
														
														// Components are passed by ref into the table data
														// arrays, so writes that f makes change the stored
														// components directly.
														f(
															idBuffer1[pickedRowIdx1], ref table1.data[tableIdx1[0][pickedRowIdx1]], ref table2.data[tableIdx1[1][pickedRowIdx1]], 
															idBuffer2[pickedRowIdx2], ref table1_1.data[tableIdx2[0][pickedRowIdx2]], 
															idBuffer3[pickedRowIdx3], ref table1_2.data[tableIdx3[0][pickedRowIdx3]]
														);
													}
												} catch (QueryExecutor.HandledException) {
													throw;
												} catch (Exception e) {
													queryExecutor.HandleException(e);
													throw new QueryExecutor.HandledException(e);
												} finally {
													// The buffers go back in the reverse order of
													// renting, and this happens even when f or a join
													// throws.
													queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuffer2);
													queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuffer);
													queryExecutor.ReleaseIdxBuffer(rowIdxBuffer);
													queryExecutor.ReleaseIdxBuffer(tableIdOfIdx);
													queryExecutor.ReleaseIDBuffer(idBuffer4);
												}
											}
										} catch (QueryExecutor.HandledException) {
											throw;
										} catch (Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											// This runs on every path that rented the gather
											// buffers, including the case where the join block was
											// skipped because there were no rows.
											queryExecutor.ReleaseIDBuffer(idBuffer3);
											queryExecutor.ReleaseIDBuffer(idBuffer2);
											queryExecutor.ReleaseIDBuffer(idBuffer1);

											queryExecutor.ReleaseIdxBufferList(tableIdx3, 1);
											queryExecutor.ReleaseIdxBufferList(tableIdx2, 1);
											queryExecutor.ReleaseIdxBufferList(tableIdx1, 2);
										}
									}

									/// <summary>
									/// Level 1 supplies an ID and both components, levels 2 and 3
									/// supply an ID and one component each, all in declaration
									/// order.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
								}
							}
						}

						/// <summary>
						/// Builds a third level keyed from level 1's E1C2 component rather than
						/// from level 2, so both level 2 and level 3 hang off the same level 1
						/// component.
						/// </summary>
						public class Entity3JoinTo1By2<TS3> where TS3 : new() {
							public Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c;
							/// <summary>
							/// The selector for the level 1 table whose components supply the level
							/// 3 keys.
							/// </summary>
							public Func<TS1, Table<E1C2>> joinTable;
							/// <summary>
							/// Maps a level 1 E1C2 value to the entity ID that level 3 rows must
							/// have.
							/// </summary>
							public Func<E1C2, ulong> key;

							public Entity3JoinTo1By2(Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c, Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}

							/// <summary>
							/// Fixes the single level 3 component; the returned object is what
							/// Prepare is called on.
							/// </summary>
							public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
								return new E3Components1c<E3C1>(this, table1);
							}

							public class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								public Entity3JoinTo1By2<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;

								public E3Components1c(Entity3JoinTo1By2<TS3> parent, Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}

								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								/// <summary>
								/// Has the same layout as the Prepared of the level-2-keyed
								/// variant; only the second FillReferences call below differs.
								/// </summary>
								public class Prepared {
									public QueryExecutor queryExecutor;

									public E3Components1c<E3C1> e3c;
									private IEnumerator<int>[] e1iter;
									private ulong[][] tables1id;
									private IndexEnumerator<E1C1> e1c1iter;
									private IndexEnumerator<E1C2> e1c2iter;
									private IEnumerator<int>[] e2iter;
									private ulong[][] tables2id;
									private IndexEnumerator<E2C1> e2c1iter;
									private IEnumerator<int>[] e3iter;
									private ulong[][] tables3id;
									private IndexEnumerator<E3C1> e3c1iter;

									public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By2<TS3>.E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;

										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>();
										e1iter[1] = e1c2iter;
										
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
									/// Both joins take their keys from level 1's E1C2 components,
									/// the first through level 2's key and the second through level
									/// 3's key, so each emitted triple pairs a level 1 row with one
									/// level 2 row and one level 3 row.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;

										var table1 = e1c.table1(ts1);
										tables1id[0] = table1.ids;
										e1c1iter.Reset(table1);
										if (!e1c1iter.MoveNext()) {
											return;
										}

										var table2 = e1c.table2(ts1);
										tables1id[1] = table2.ids;
										e1c2iter.Reset(table2);
										if (!e1c2iter.MoveNext()) {
											return;
										}

										var table1_1 = e2c.table1(ts2);
										tables2id[0] = table1_1.ids;
										e2c1iter.Reset(table1_1);
										if (!e2c1iter.MoveNext()) {
											return;
										}

										var table1_2 = e3c.table1(ts3);
										tables3id[0] = table1_2.ids;
										e3c1iter.Reset(table1_2);
										if (!e3c1iter.MoveNext()) {
											return;
										}

										var tableIdx1 = queryExecutor.GetIdxBufferList(2);
										var tableIdx2 = queryExecutor.GetIdxBufferList(1);
										var tableIdx3 = queryExecutor.GetIdxBufferList(1);
										var idBuffer1 = queryExecutor.GetIDBuffer();
										var idBuffer2 = queryExecutor.GetIDBuffer();
										var idBuffer3 = queryExecutor.GetIDBuffer();
										try {
											// GatherEntity fills per-level ID and index buffers
											// exactly as in the level-2-keyed variant.
											int rowCount1 = QueryExecutor.GatherEntity(idBuffer1, tableIdx1, tables1id, e1iter);
											int rowCount2 = QueryExecutor.GatherEntity(idBuffer2, tableIdx2, tables2id, e2iter);
											int rowCount3 = QueryExecutor.GatherEntity(idBuffer3, tableIdx3, tables3id, e3iter);

											if (rowCount1 + rowCount2 + rowCount3 > 0) {
												var idBuffer4 = queryExecutor.GetIDBuffer();
												var tableIdOfIdx = queryExecutor.GetIdxBuffer();
												var rowIdxBuffer = queryExecutor.GetIdxBuffer();
												var joinIdxBuffer = queryExecutor.GetJoinIdxBuffer();
												var joinIdxBuffer2 = queryExecutor.GetJoinIdxBuffer();
												try {
													int i, n;

													for (i = 0; i < rowCount1; ++i) {
														joinIdxBuffer[i, 0] = i;
													}
													// The key list is built from E1C2 through
													// e2c.parent.key, with only column 0 of
													// joinIdxBuffer filled.
													queryExecutor.FillReferences<E1C2>(idBuffer4, rowCount1, joinIdxBuffer, joinIdxBuffer2, 0, table2.data, tableIdx1[1], e2c.parent.key, 1);
													n = QueryExecutor.Join(idBuffer4, rowCount1, idBuffer2, rowCount2, tableIdOfIdx, rowIdxBuffer);

													// copy the merged row indices back and make space
													// for the next join
													for (i = 0; i < n; ++i) {
														int idx = tableIdOfIdx[i];
														joinIdxBuffer[i, 0] = joinIdxBuffer2[idx, 0];
														joinIdxBuffer[i, 1] = rowIdxBuffer[i];
													}
													// Unlike the level-2-keyed variant, this second key
													// list again reads level 1's E1C2 (column 0,
													// table2.data), now through e3c.parent.key. Column 0
													// still holds the level 1 row of each surviving
													// pair.
													queryExecutor.FillReferences<E1C2>(idBuffer4, n, joinIdxBuffer, joinIdxBuffer2, 0, table2.data, tableIdx1[1], e3c.parent.key, 2);
													n = QueryExecutor.Join(idBuffer4, n, idBuffer3, rowCount3, tableIdOfIdx, rowIdxBuffer);

													// After the second join, column 1 of joinIdxBuffer2
													// carries the level 2 row, which comes from the
													// first join, and rowIdxBuffer carries the level 3
													// row.
													for (i = 0; i < n; ++i) {
														var pickedIdx = tableIdOfIdx[i];
														var pickedRowIdx1 = joinIdxBuffer2[pickedIdx, 0];
														var pickedRowIdx2 = joinIdxBuffer2[pickedIdx, 1];
														var pickedRowIdx3 = rowIdxBuffer[i];
														
														f(
															idBuffer1[pickedRowIdx1], ref table1.data[tableIdx1[0][pickedRowIdx1]], ref table2.data[tableIdx1[1][pickedRowIdx1]], 
															idBuffer2[pickedRowIdx2], ref table1_1.data[tableIdx2[0][pickedRowIdx2]], 
															idBuffer3[pickedRowIdx3], ref table1_2.data[tableIdx3[0][pickedRowIdx3]]
														);
													}
												} catch (QueryExecutor.HandledException) {
													throw;
												} catch (Exception e) {
													queryExecutor.HandleException(e);
													throw new QueryExecutor.HandledException(e);
												} finally {
													queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuffer2);
													queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuffer);
													queryExecutor.ReleaseIdxBuffer(rowIdxBuffer);
													queryExecutor.ReleaseIdxBuffer(tableIdOfIdx);
													queryExecutor.ReleaseIDBuffer(idBuffer4);
												}
											}
										} catch (QueryExecutor.HandledException) {
											throw;
										} catch (Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											queryExecutor.ReleaseIDBuffer(idBuffer3);
											queryExecutor.ReleaseIDBuffer(idBuffer2);
											queryExecutor.ReleaseIDBuffer(idBuffer1);

											queryExecutor.ReleaseIdxBufferList(tableIdx3, 1);
											queryExecutor.ReleaseIdxBufferList(tableIdx2, 1);
											queryExecutor.ReleaseIdxBufferList(tableIdx1, 2);
										}
									}

									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
								}
							}
						}
					}

					public partial class E2Components2cc<E2C1, E2C2> where E2C1 : IComponent, new() where E2C2 : IComponent, new() {
						/// <summary>
						/// Links back to the level 2 builder, whose key function and parent link
						/// lead to level 1 during Exec.
						/// </summary>
						public Entity2JoinTo1By2<TS2> parent;
						public Func<TS2, Table<E2C1>> table1;
						public Func<TS2, Table<E2C2>> table2;

						public E2Components2cc(Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2) {
							this.parent = parent;
							this.table1 = table1;
							this.table2 = table2;
						}

						public Prepared Prepare(QueryExecutor queryExecutor) {
							return new Prepared(queryExecutor, this);
						}

						/// <summary>
						/// Starts a third level keyed from this level's second component, E2C2. The
						/// joinTable selector and key are stored as given.
						/// </summary>
						public Entity3JoinTo2By2<TS3> Join<TS3>(Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key) where TS3 : new() {
							return new Entity3JoinTo2By2<TS3>(this, joinTable, key);
						}

						/// <summary>
						/// A two-level query whose level 2 has two components. Exec runs a single
						/// join instead of two.
						/// </summary>
						public class Prepared {
							public QueryExecutor queryExecutor;

							public E2Components2cc<E2C1, E2C2> e2c;
							private IEnumerator<int>[] e1iter;
							private ulong[][] tables1id;
							private IndexEnumerator<E1C1> e1c1iter;
							private IndexEnumerator<E1C2> e1c2iter;
							private IEnumerator<int>[] e2iter;
							private ulong[][] tables2id;
							private IndexEnumerator<E2C1> e2c1iter;
							private IndexEnumerator<E2C2> e2c2iter;
							
							/// <summary>
							/// Both levels get two enumerator and ids slots, matching their two
							/// declared components each.
							/// </summary>
							public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;

								var e1c = e2c.parent.e1c;

								e1iter = new IEnumerator<int>[2];
								tables1id = new ulong[2][];
								e1c1iter = new IndexEnumerator<E1C1>();
								e1iter[0] = e1c1iter;
								e1c2iter = new IndexEnumerator<E1C2>();
								e1iter[1] = e1c2iter;

								e2iter = new IEnumerator<int>[2];
								tables2id = new ulong[2][];
								e2c1iter = new IndexEnumerator<E2C1>();
								e2iter[0] = e2c1iter;
								e2c2iter = new IndexEnumerator<E2C2>();
								e2iter[1] = e2c2iter;
							
							}

							/// <summary>
							/// Level 1 rows are joined to level 2 rows whose ID equals the key read
							/// from the level 1 E1C2 component, and f runs once per matched pair.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Processor f) {
								var e1c = e2c.parent.e1c;

								var table1 = e1c.table1(ts1);
								tables1id[0] = table1.ids;
								e1c1iter.Reset(table1);
								if (!e1c1iter.MoveNext()) {
									return;
								}

								var table2 = e1c.table2(ts1);
								tables1id[1] = table2.ids;
								e1c2iter.Reset(table2);
								if (!e1c2iter.MoveNext()) {
									return;
								}

								var table1_1 = e2c.table1(ts2);
								tables2id[0] = table1_1.ids;
								e2c1iter.Reset(table1_1);
								if (!e2c1iter.MoveNext()) {
									return;
								}

								// A level 2 entity is considered only through rows gathered from
								// both table1_1 and table2_1; if either table is empty, Exec
								// returns early.
								var table2_1 = e2c.table2(ts2);
								tables2id[1] = table2_1.ids;
								e2c2iter.Reset(table2_1);
								if (!e2c2iter.MoveNext()) {
									return;
								}

								// The gather buffers here are an index list of size 2 for each
								// level plus two ID buffers, and all four are given back in the
								// outer finally block.
								var tableIdx1 = queryExecutor.GetIdxBufferList(2);
								var tableIdx2 = queryExecutor.GetIdxBufferList(2);
								var idBuffer1 = queryExecutor.GetIDBuffer();
								var idBuffer2 = queryExecutor.GetIDBuffer();
								try {
									int rowCount1 = QueryExecutor.GatherEntity(idBuffer1, tableIdx1, tables1id, e1iter);
									int rowCount2 = QueryExecutor.GatherEntity(idBuffer2, tableIdx2, tables2id, e2iter);

									// When both levels gathered zero rows, the join buffers are
									// never rented.
									if (rowCount1 + rowCount2 > 0) {
										var idBuffer3 = queryExecutor.GetIDBuffer();
										var tableIdOfIdx = queryExecutor.GetIdxBuffer();
										var rowIdxBuffer = queryExecutor.GetIdxBuffer();
										var joinIdxBuffer = queryExecutor.GetJoinIdxBuffer();
										var joinIdxBuffer2 = queryExecutor.GetJoinIdxBuffer();
										try {
											int i, n;

											// With one join there is no copy-back loop: the
											// identity column 0 is enough for FillReferences, and
											// the results are read directly from joinIdxBuffer2.
											for (i = 0; i < rowCount1; ++i) {
												joinIdxBuffer[i, 0] = i;
											}
											queryExecutor.FillReferences<E1C2>(idBuffer3, rowCount1, joinIdxBuffer, joinIdxBuffer2, 0, table2.data, tableIdx1[1], e2c.parent.key, 1);
											// For each of the n matches, tableIdOfIdx gives the
											// position in idBuffer3 (and so the row of
											// joinIdxBuffer2) and rowIdxBuffer gives the level 2
											// row.
											n = QueryExecutor.Join(idBuffer3, rowCount1, idBuffer2, rowCount2, tableIdOfIdx, rowIdxBuffer);

											for (i = 0; i < n; ++i) {
												var pickedIdx = tableIdOfIdx[i];
												var pickedRowIdx1 = joinIdxBuffer2[pickedIdx, 0];
												var pickedRowIdx2 = rowIdxBuffer[i];

												// Both level 2 components come from the same
												// gathered row, pickedRowIdx2, through their own
												// tableIdx2 columns.
												f(
													idBuffer1[pickedRowIdx1], ref table1.data[tableIdx1[0][pickedRowIdx1]], ref table2.data[tableIdx1[1][pickedRowIdx1]], 
													idBuffer2[pickedRowIdx2], ref table1_1.data[tableIdx2[0][pickedRowIdx2]], ref table2_1.data[tableIdx2[1][pickedRowIdx2]]
												);
											}
										} catch (QueryExecutor.HandledException) {
											throw;
										} catch (Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuffer2);
											queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuffer);
											queryExecutor.ReleaseIdxBuffer(rowIdxBuffer);
											queryExecutor.ReleaseIdxBuffer(tableIdOfIdx);
											queryExecutor.ReleaseIDBuffer(idBuffer3);
										}
									}
								} catch (QueryExecutor.HandledException) {
									throw;
								} catch (Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								} finally {
									queryExecutor.ReleaseIDBuffer(idBuffer2);
									queryExecutor.ReleaseIDBuffer(idBuffer1);

									queryExecutor.ReleaseIdxBufferList(tableIdx2, 2);
									queryExecutor.ReleaseIdxBufferList(tableIdx1, 2);
								}
							}

							/// <summary>
							/// Component refs point into table data, so f can update them in place.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
						}

						// third level joins
						public partial class Entity3JoinTo2By2<TS3> where TS3 : new() {
							/// <summary>
							/// The level 2 builder whose E2C2 component supplies the keys for level
							/// 3.
							/// </summary>
							public Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> e2c;
							public Func<TS2, Table<E2C2>> joinTable;
							public Func<E2C2, ulong> key;

							public Entity3JoinTo2By2(Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> e2c, Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}

							/// <summary>
							/// These three overloads differ only in how many level 3 component
							/// tables they take (one, two or three), and each returns a builder
							/// bound to this join.
							/// </summary>
							public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
								return new E3Components1c<E3C1>(this, table1);
							}

							public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
								return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
							}

							public E3Components3ccc<E3C1, E3C2, E3C3> Components<E3C1, E3C2, E3C3>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3) where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new() {
								return new E3Components3ccc<E3C1, E3C2, E3C3>(this, table1, table2, table3);
							}

							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								/// <summary>
								/// Lets the level 3 builder reach the join's key function and,
								/// through e2c, the outer levels.
								/// </summary>
								public Entity3JoinTo2By2<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;

								public E3Components1c(Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1) {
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
