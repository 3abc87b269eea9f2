/*
 * Runs multi-level entity joins for a nested, generic query builder and passes each matched
 * combination of entity IDs and components to a callback. The builder classes store only a parent
 * link, table selectors and a key delegate. Prepare binds a QueryExecutor and creates the index
 * enumerators once, for reuse. Each Exec follows parent links back to entity 1, resolves every
 * component table from its source object, and gathers IDs and row positions per entity. It then
 * alternates FillReferences or FillIDReferences with Join, growing a row of per-entity positions,
 * and releases every pooled buffer in finally blocks. A non-handled exception is reported to the
 * executor once and rethrown wrapped in HandledException.
 */
using System;
using System.Collections.Generic;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components1c<E1C1>
				where E1C1 : IComponent, new() {
				public partial class Entity2JoinTo1By1<TS2> where TS2 : new() {
					public partial class E2Components2cc<E2C1, E2C2>
						where E2C1 : IComponent, new()
						where E2C2 : IComponent, new() {
						public partial class Entity3JoinTo2ByID<TS3> where TS3 : new() {
							public partial class E3Components1c<E3C1>
								where E3C1 : IComponent, new() {
								public partial class Prepared {
									/// <summary>
									/// Three-entity execution: entity 2 joins to entity 1 through a
									/// key derived from E1C1 data, and entity 3 joins to entity 2
									/// by entity 2's ID. Every table is resolved from the ts
									/// objects on each call, so one Prepared instance can run
									/// against different sources.
									/// </summary>
									public void Exec(
											TS1 ts1,
											TS2 ts2,
											TS3 ts3,
											Processor f) {
										// Walks the parent chain once so that each level's table
										// selectors and key delegates can be reached.
										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;
										Table<E1C1> table1 = e1c.table1(ts1);
										tables1id[0] = table1.ids;
										e1c1iter.Reset(table1);
										// If any table yields no first index, Exec returns before
										// borrowing buffers, so there is nothing to release.
										// Otherwise each enumerator reaches GatherEntity already
										// on its first element.
										if (!e1c1iter.MoveNext()) return;
										Table<E2C1> table2 = e2c.table1(ts2);
										tables2id[0] = table2.ids;
										e2c1iter.Reset(table2);
										if (!e2c1iter.MoveNext()) return;
										Table<E2C2> table3 = e2c.table2(ts2);
										tables2id[1] = table3.ids;
										e2c2iter.Reset(table3);
										if (!e2c2iter.MoveNext()) return;
										Table<E3C1> tableq = e3c.table1(ts3);
										tables3id[0] = tableq.ids;
										e3c1iter.Reset(tableq);
										if (!e3c1iter.MoveNext()) return;

										// The argument to GetIdxBufferList is the number of
										// component tables for that entity: one row-index array
										// per table. Entity 2 has two.
										int[][] indices1buffer = queryExecutor.GetIdxBufferList (1);
										int[][] indices2buffer = queryExecutor.GetIdxBufferList (2);
										int[][] indices3buffer = queryExecutor.GetIdxBufferList (1);

										ulong[] ids1buffer = queryExecutor.GetIDBuffer ();
										ulong[] ids2buffer = queryExecutor.GetIDBuffer ();
										ulong[] ids3buffer = queryExecutor.GetIDBuffer ();

										try {
											// Each GatherEntity call fills an entity's ID buffer
											// and per-table row indices and returns how many
											// entities it collected. Those positions are what the
											// join-index rows refer to later.
											int gather1count = QueryExecutor.GatherEntity (ids1buffer,
												indices1buffer, tables1id, e1iter
											);

											int gather2count = QueryExecutor.GatherEntity (ids2buffer,
												indices2buffer, tables2id, e2iter
											);

											int gather3count = QueryExecutor.GatherEntity (ids3buffer,
												indices3buffer, tables3id, e3iter
											);

											// The join buffers are borrowed only when at least one
											// gather produced rows.
											if (gather1count + gather2count + gather3count > 0) {
												ulong[] idsijoin1buffer = queryExecutor.GetIDBuffer ();
												int[] indijoin1buffer = queryExecutor.GetIdxBuffer ();
												int[] indijoin2buffer = queryExecutor.GetIdxBuffer ();
												int[,] joinindices1buffer = queryExecutor.GetJoinIdxBuffer ();
												int[,] joinindices2buffer = queryExecutor.GetJoinIdxBuffer ();

												try {
													// Column 0 of each join-index row holds a position
													// in ids1buffer. Before the first join, row i simply
													// points at gathered entity i.
													for (int i = 0; i < gather1count; ++i) {
														joinindices1buffer[i, 0] = i;
													}
													// Passes the entity-1 component data, its row
													// indices and entity 2's key delegate. After this
													// call, joinindices2buffer row n corresponds to key
													// n in idsijoin1buffer, as the loop below reads it.
													// The trailing 1 is the number of columns filled so
													// far.
													queryExecutor.FillReferences (idsijoin1buffer, gather1count,
														joinindices1buffer, joinindices2buffer,
														0, table1.data, indices1buffer[0],
														e2c.parent.key, 1);

													// Join returns the number of matches. For match i,
													// indijoin1buffer[i] indexes idsijoin1buffer (and
													// the matching joinindices2buffer row), and
													// indijoin2buffer[i] indexes ids2buffer.
													int join1count = QueryExecutor.Join (idsijoin1buffer, gather1count,
														ids2buffer, gather2count, indijoin1buffer, indijoin2buffer);

													// Rebuilds the join rows for the next stage as
													// (entity-1 position, entity-2 position). For
													// example, matches [0,2] against [4,1] give rows
													// (joinindices2buffer[0,0], 4) and
													// (joinindices2buffer[2,0], 1).
													for (int i = 0; i < join1count; ++i) {
														int ind1 = indijoin1buffer[i];
														joinindices1buffer[i, 0] = joinindices2buffer[ind1, 0];
														joinindices1buffer[i, 1] = indijoin2buffer[i];
													}

													// Entity 3 joins on entity 2's own IDs, so this
													// variant is given table2.ids instead of component
													// data and a key. Column 1 supplies the position,
													// and there are now 2 columns.
													queryExecutor.FillIDReferences (idsijoin1buffer, join1count,
														joinindices1buffer, joinindices2buffer,
														1, table2.ids, indices2buffer[0], 2);

													// Reuses indijoin1buffer and indijoin2buffer. The
													// first join's results in them are no longer needed,
													// because they were copied into joinindices1buffer
													// above.
													int join2count = QueryExecutor.Join(idsijoin1buffer, join1count,
														ids3buffer, gather3count, indijoin1buffer, indijoin2buffer);
													// Each match maps back through joinindices2buffer to
													// the entity-1 and entity-2 positions and through
													// indijoin2buffer to the entity-3 position.
													for (int i = 0; i < join2count; ++i) {
														int ind1 = indijoin1buffer[i];
														int ind2 = joinindices2buffer[ind1, 0];
														int ind3 = joinindices2buffer[ind1, 1];
														int ind4 = indijoin2buffer[i];
														// Components are passed by ref into the table data
														// arrays, so changes made by the callback write
														// straight into the tables. Both entity-2 components
														// use the same position ind3, through their own
														// index arrays.
														f(
															ids1buffer[ind2],
															ref table1.data[indices1buffer[0][ind2]],
															ids2buffer[ind3],
															ref table2.data[indices2buffer[0][ind3]],
															ref table3.data[indices2buffer[1][ind3]],
															ids3buffer[ind4],
															ref tableq.data[indices3buffer[0][ind4]]
														);
													}
												} catch(QueryExecutor.HandledException) {
													// An already-reported exception passes through
													// unchanged, so the outer catch does not report it
													// again.
													throw;
												} catch(Exception e) {
													// Any other exception is reported once and wrapped,
													// which marks it as handled for the enclosing catch
													// blocks.
													queryExecutor.HandleException (e);
													throw new QueryExecutor.HandledException (e);
												} finally {
													// Releases happen in reverse order of borrowing,
													// whether the join stage finishes or throws.
													queryExecutor.ReleaseJoinIdxBuffer(joinindices2buffer);
													queryExecutor.ReleaseJoinIdxBuffer(joinindices1buffer);
													queryExecutor.ReleaseIdxBuffer(indijoin2buffer);
													queryExecutor.ReleaseIdxBuffer(indijoin1buffer);
													queryExecutor.ReleaseIDBuffer(idsijoin1buffer);
												}
											}
										} catch(QueryExecutor.HandledException) {
											throw;
										} catch(Exception e) {
											queryExecutor.HandleException (e);
											throw new QueryExecutor.HandledException (e);
										} finally {
											queryExecutor.ReleaseIDBuffer(ids3buffer);
											queryExecutor.ReleaseIDBuffer(ids2buffer);
											queryExecutor.ReleaseIDBuffer(ids1buffer);
											// The list counts given here must match those used in
											// GetIdxBufferList.
											queryExecutor.ReleaseIdxBufferList(indices3buffer,1);
											queryExecutor.ReleaseIdxBufferList(indices2buffer,2);
											queryExecutor.ReleaseIdxBufferList(indices1buffer,1);
										}
									}
									/// <summary>
									/// Argument order follows the entity levels: ID then components
									/// for entities 1, 2 and 3. Entity 2's second component has no
									/// separate ID because it shares ind3.
									/// </summary>
									public delegate void Processor(
										ulong e1id, ref E1C1 e1c1,
										ulong e2id, ref E2C1 e2c1,
										ref E2C2 e2c2,
										ulong e3id, ref E3C1 e3c1
									);
								}
								public class Entity4JoinTo3By1<TS4> where TS4 : new() {
									/// <summary>
									/// The entity-3 builder that this fourth level joins to.
									/// </summary>
									public Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1> e3c;
									public Func<TS3, Table<E3C1>> joinTable;
									/// <summary>
									/// Maps an E3C1 component to the ulong key that entity 4 is
									/// matched on.
									/// </summary>
									public Func<E3C1, ulong> key;
									public Entity4JoinTo3By1(
										Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1> e3c,
										Func<TS3, Table<E3C1>> joinTable,
										Func<E3C1, ulong> key) {
										this.e3c = e3c;
										this.joinTable = joinTable;
										this.key = key;
									}
									/// <summary>
									/// Starts the fourth level by choosing the source of entity 4's
									/// single component table.
									/// </summary>
									public Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> Components<E4C1>(
										Func<TS4, Table<E4C1>> table1)
										where E4C1 : IComponent, new() {
										return new Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> (this, table1);
									}
									/// <summary>
									/// Holds the entity-4 table selector and a link back to its
									/// join definition. Prepare turns it into something that can
									/// run.
									/// </summary>
									public class E4Components1c<E4C1> where E4C1 : IComponent, new() {
										public Entity4JoinTo3By1<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;
										public E4Components1c(
												Entity4JoinTo3By1<TS4> parent,
												Func<TS4, Table<E4C1>> table1) {
											this.parent = parent;
											this.table1 = table1;
										}
										/// <summary>
										/// Each call creates a new Prepared with its own
										/// enumerators.
										/// </summary>
										public E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor) {
											return new E4Components1c<E4C1>.Prepared (queryExecutor, this);
										}
										/// <summary>
										/// Per-entity arrays of enumerators and table-ID arrays are
										/// created once. Each Exec overwrites them, so overlapping
										/// Exec calls on one instance would share this state.
										/// </summary>
										public class Prepared {
											public QueryExecutor queryExecutor;
											public Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c;
											IEnumerator<int>[] e1iter;
											ulong[][] tables1id;
											IndexEnumerator<E1C1> e1c1iter;
											IEnumerator<int>[] e2iter;
											ulong[][] tables2id;
											IndexEnumerator<E2C1> e2c1iter;
											IndexEnumerator<E2C2> e2c2iter;
											IEnumerator<int>[] e3iter;
											ulong[][] tables3id;
											IndexEnumerator<E3C1> e3c1iter;
											IEnumerator<int>[] e4iter;
											ulong[][] tables4id;
											IndexEnumerator<E4C1> e4c1iter;
											/// <summary>
											/// Builds one IndexEnumerator per component table and
											/// puts it in that entity's enumerator array at the
											/// same slot as its table-ID array.
											/// </summary>
											public Prepared(QueryExecutor queryExecutor,
													Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c) {
												this.queryExecutor = queryExecutor;
												this.e4c = e4c;
												var e3c = e4c.parent.e3c;
												var e2c = e3c.parent.e2c;
												var e1c = e2c.parent.e1c;
												e1iter = new IEnumerator<int>[1];
												tables1id = new ulong[1][];
												e1c1iter = new IndexEnumerator<E1C1>();
												e1iter[0] = e1c1iter;

												e2iter = new IEnumerator<int>[2];
												tables2id = new ulong[2][];
												e2c1iter = new IndexEnumerator<E2C1>();
												e2iter[0] = e2c1iter;
												e2c2iter = new IndexEnumerator<E2C2>();
												e2iter[1] = e2c2iter;

												e3iter = new IEnumerator<int>[1];
												tables3id = new ulong[1][];
												e3c1iter = new IndexEnumerator<E3C1>();
												e3iter[0] = e3c1iter;

												e4iter = new IEnumerator<int>[1];
												tables4id = new ulong[1][];
												e4c1iter = new IndexEnumerator<E4C1>();
												e4iter[0] = e4c1iter;
											}
											/// <summary>
											/// Four-entity execution: the first two stages match
											/// the three-entity Exec, and a third stage joins
											/// entity 4 on a key taken from entity 3's E3C1
											/// component.
											/// </summary>
											public void Exec(
													TS1 ts1,
													TS2 ts2,
													TS3 ts3,
													TS4 ts4,
													Processor f) {
												var e3c = e4c.parent.e3c;
												var e2c = e3c.parent.e2c;
												var e1c = e2c.parent.e1c;
												Table<E1C1> table1 = e1c.table1(ts1);
												tables1id[0] = table1.ids;
												e1c1iter.Reset(table1);
												if (!e1c1iter.MoveNext()) return;
												Table<E2C1> table2 = e2c.table1(ts2);
												tables2id[0] = table2.ids;
												e2c1iter.Reset(table2);
												if (!e2c1iter.MoveNext()) return;
												Table<E2C2> table3 = e2c.table2(ts2);
												tables2id[1] = table3.ids;
												e2c2iter.Reset(table3);
												if (!e2c2iter.MoveNext()) return;
												Table<E3C1> tableq = e3c.table1(ts3);
												tables3id[0] = tableq.ids;
												e3c1iter.Reset(tableq);
												if (!e3c1iter.MoveNext()) return;
												// The entity-4 table is checked like the others, and
												// an empty table ends the call before any buffer is
												// borrowed.
												Table<E4C1> table4 = e4c.table1(ts4);
												tables4id[0] = table4.ids;
												e4c1iter.Reset(table4);
												if (!e4c1iter.MoveNext()) return;

												int[][] indices1buffer = queryExecutor.GetIdxBufferList (1);
												int[][] indices2buffer = queryExecutor.GetIdxBufferList (2);
												int[][] indices3buffer = queryExecutor.GetIdxBufferList (1);
												int[][] indices4buffer = queryExecutor.GetIdxBufferList (1);

												ulong[] ids1buffer = queryExecutor.GetIDBuffer ();
												ulong[] ids2buffer = queryExecutor.GetIDBuffer ();
												ulong[] ids3buffer = queryExecutor.GetIDBuffer ();
												ulong[] ids4buffer = queryExecutor.GetIDBuffer ();

												try{
													int gather1count = QueryExecutor.GatherEntity (ids1buffer,
														indices1buffer, tables1id, e1iter
													);

													int gather2count = QueryExecutor.GatherEntity (ids2buffer,
														indices2buffer, tables2id, e2iter
													);

													int gather3count = QueryExecutor.GatherEntity (ids3buffer,
														indices3buffer, tables3id, e3iter
													);

													int gather4count = QueryExecutor.GatherEntity (ids4buffer,
														indices4buffer, tables4id, e4iter
													);

													// The join buffers are borrowed only when the four
													// gathers together produced at least one row.
													if (gather1count + gather2count + gather3count + gather4count > 0) {
														ulong[] idsijoin1buffer = queryExecutor.GetIDBuffer ();
														int[] indijoin1buffer = queryExecutor.GetIdxBuffer ();
														int[] indijoin2buffer = queryExecutor.GetIdxBuffer ();
														int[,] joinindices1buffer = queryExecutor.GetJoinIdxBuffer ();
														int[,] joinindices2buffer = queryExecutor.GetJoinIdxBuffer ();
														try{
														for (int i = 0; i < gather1count; ++i) {
															joinindices1buffer[i, 0] = i;
														}
														queryExecutor.FillReferences (idsijoin1buffer, gather1count,
															joinindices1buffer, joinindices2buffer,
															0, table1.data, indices1buffer[0],
															e2c.parent.key, 1);

														int join1count = QueryExecutor.Join (idsijoin1buffer, gather1count,
															ids2buffer, gather2count, indijoin1buffer, indijoin2buffer);

														// After the first join, rows hold (entity-1
														// position, entity-2 position).
														for (int i = 0; i < join1count; ++i) {
															int ind1 = indijoin1buffer[i];
															joinindices1buffer[i, 0] = joinindices2buffer[ind1, 0];
															joinindices1buffer[i, 1] = indijoin2buffer[i];
														}

														queryExecutor.FillIDReferences (idsijoin1buffer, join1count,
															joinindices1buffer, joinindices2buffer,
															1, table2.ids, indices2buffer[0], 2);

														// The second join matches entity 3 against entity
														// 2's IDs as produced by FillIDReferences above.
														int join2count = QueryExecutor.Join (idsijoin1buffer, join1count,
															ids3buffer, gather3count, indijoin1buffer, indijoin2buffer);
														// Extends each matched row to three columns: it
														// copies the two earlier positions from the carried
														// row and adds the entity-3 position from
														// indijoin2buffer.
														for (int i = 0; i < join2count; ++i) {
															int ind1 = indijoin1buffer[i];
															joinindices1buffer[i, 0] = joinindices2buffer[ind1, 0];
															joinindices1buffer[i, 1] = joinindices2buffer[ind1, 1];
															joinindices1buffer[i, 2] = indijoin2buffer[i];
														}
														// Column 2 holds entity-3 positions. It is used with
														// tableq data and entity 4's key delegate to produce
														// the keys for the last join, now carrying 3
														// columns.
														queryExecutor.FillReferences (idsijoin1buffer, join2count,
															joinindices1buffer, joinindices2buffer,
															2, tableq.data, indices3buffer[0],
															e4c.parent.key, 3);

														int join3count = QueryExecutor.Join(idsijoin1buffer, join2count,
															ids4buffer, gather4count, indijoin1buffer, indijoin2buffer);
														// For each final match, joinindices2buffer supplies
														// the positions of entities 1–3 and indijoin2buffer
														// supplies entity 4's position.
														for (int i = 0; i < join3count; ++i) {
															int ind1 = indijoin1buffer[i];
															int ind2 = joinindices2buffer[ind1, 0];
															int ind3 = joinindices2buffer[ind1, 1];
															int ind4 = joinindices2buffer[ind1, 2];
															int ind5 = indijoin2buffer[i];
															// All nine arguments refer to table storage. The ref
															// components alias table1, table2, table3, tableq
															// and table4 data directly.
															f(
																ids1buffer[ind2],
																ref table1.data[indices1buffer[0][ind2]],
																ids2buffer[ind3],
																ref table2.data[indices2buffer[0][ind3]],
																ref table3.data[indices2buffer[1][ind3]],
																ids3buffer[ind4],
																ref tableq.data[indices3buffer[0][ind4]],
																ids4buffer[ind5],
																ref table4.data[indices4buffer[0][ind5]]
															);
														}
														} catch(QueryExecutor.HandledException) {
															// Same scheme as the three-entity version:
															// exceptions are reported once and wrapped. The
															// finally blocks release the join buffers first,
															// then the gather buffers.
															throw;
														} catch(Exception e) {
															queryExecutor.HandleException (e);
															throw new QueryExecutor.HandledException (e);
														} finally {
															queryExecutor.ReleaseJoinIdxBuffer(joinindices2buffer);
															queryExecutor.ReleaseJoinIdxBuffer(joinindices1buffer);
															queryExecutor.ReleaseIdxBuffer(indijoin2buffer);
															queryExecutor.ReleaseIdxBuffer(indijoin1buffer);
															queryExecutor.ReleaseIDBuffer(idsijoin1buffer);
														}
													}
												} catch(QueryExecutor.HandledException) {
													throw;
												} catch(Exception e) {
													queryExecutor.HandleException (e);
													throw new QueryExecutor.HandledException (e);
												} finally {
													// Releases in reverse of the borrowing order, with
													// list counts 1, 1, 2, 1 matching the four
													// GetIdxBufferList calls.
													queryExecutor.ReleaseIDBuffer(ids4buffer);
													queryExecutor.ReleaseIDBuffer(ids3buffer);
													queryExecutor.ReleaseIDBuffer(ids2buffer);
													queryExecutor.ReleaseIDBuffer(ids1buffer);
													queryExecutor.ReleaseIdxBufferList(indices4buffer,1);
													queryExecutor.ReleaseIdxBufferList(indices3buffer,1);
													queryExecutor.ReleaseIdxBufferList(indices2buffer,2);
													queryExecutor.ReleaseIdxBufferList(indices1buffer,1);
												}
											}
											/// <summary>
											/// The three-entity Processor signature extended with
											/// entity 4's ID and component.
											/// </summary>
											public delegate void Processor(
												ulong e1id, ref E1C1 e1c1,
												ulong e2id, ref E2C1 e2c1,
												ref E2C2 e2c2,
												ulong e3id, ref E3C1 e3c1,
												ulong e4id, ref E4C1 e4c1
											);
										}
									}
								}
							}
						}
					}
					public partial class E2Components3ccc<E2C1, E2C2, E2C3>
						where E2C1 : IComponent, new()
						where E2C2 : IComponent, new()
						where E2C3 : IComponent, new() {
						public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent;
						public Func<TS2, Table<E2C1>> table1;
						public Func<TS2, Table<E2C2>> table2;
						public Func<TS2, Table<E2C3>> table3;
						public E2Components3ccc(
								Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent,
								Func<TS2, Table<E2C1>> table1,
								Func<TS2, Table<E2C2>> table2,
								Func<TS2, Table<E2C3>> table3) {
							// Stores the parent entity-2 join definition and one selector for each
							// of the three entity-2 component tables.
							this.parent = parent;
							this.table1 = table1;
							this.table2 = table2;
							this.table3 = table3;
						}
						public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Prepared Prepare(QueryExecutor queryExecutor) {
							// Binds this definition to an executor. The returned Prepared sets up
							// its enumerators once.
							return new E2Components3ccc<E2C1, E2C2, E2C3>.Prepared (queryExecutor, this);
						}
						public Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3> Join<TS3> (
								Func<TS2, Table<E2C3>> joinTable,
								Func<E2C3, ulong> key
						) where TS3 : new () {
							// Adds a third entity joined on a key read from entity 2's E2C3
							// component.
							return new Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3> (this, joinTable, key);
						}
						public Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3> JoinTo1<TS3> (
								Func<TS1, Table<E1C1>> joinTable,
								Func<E1C1, ulong> key
						) where TS3 : new () {
							// Adds a third entity whose key comes from entity 1's E1C1 component
							// rather than from entity 2.
							return new Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3> (this, joinTable, key);
						}
						public class Prepared {
							public QueryExecutor queryExecutor;
							public Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3> e2c;
							IEnumerator<int>[] e1iter;
							ulong[][] tables1id;
							IndexEnumerator<E1C1> e1c1iter;
							IEnumerator<int>[] e2iter;
							ulong[][] tables2id;
							IndexEnumerator<E2C1> e2c1iter;
							IndexEnumerator<E2C2> e2c2iter;
							IndexEnumerator<E2C3> e2c3iter;
							/// <summary>
							/// Entity 2's enumerator and table-ID arrays have three slots, one for
							/// each component table, in the order table1, table2, table3.
							/// </summary>
							public Prepared(QueryExecutor queryExecutor, Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1,E2C2,E2C3> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;
								Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
								e1iter = new IEnumerator<int>[1];
								tables1id = new ulong[1][];
								e1c1iter = new IndexEnumerator<E1C1>();
								e1iter[0] = e1c1iter;

								e2iter = new IEnumerator<int>[3];
								tables2id = new ulong[3][];
								e2c1iter = new IndexEnumerator<E2C1>();
								e2iter[0] = e2c1iter;
								e2c2iter = new IndexEnumerator<E2C2>();
								e2iter[1] = e2c2iter;
								e2c3iter = new IndexEnumerator<E2C3>();
								e2iter[2] = e2c3iter;
							}
							/// <summary>
							/// Runs the single join between entity 1 and entity 2 and calls f once
							/// for each matched pair.
							/// </summary>
							public void Exec(
									TS1 ts1,
									TS2 ts2,
									Processor f) {
								Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c1 = e2c.parent.e1c;
								Table<E1C1> table1 = e1c1.table1 (ts1);
								tables1id[0] = table1.ids;
								e1c1iter.Reset(table1);
								if (!e1c1iter.MoveNext()) return;
								Table<E2C1> table2 = e2c.table1(ts2);
								tables2id[0] = table2.ids;
								e2c1iter.Reset(table2);
								if (!e2c1iter.MoveNext()) return;
								Table<E2C2> table3 = e2c.table2(ts2);
								tables2id[1] = table3.ids;
								e2c2iter.Reset(table3);
								if (!e2c2iter.MoveNext()) return;
								Table<E2C3> table4 = e2c.table3(ts2);
								tables2id[2] = table4.ids;
								e2c3iter.Reset(table4);
								if (!e2c3iter.MoveNext()) return;

								// Three index arrays for entity 2, one for each component table.
								// The same count 3 must be used when the list is released.
								int[][] indices1buffer = queryExecutor.GetIdxBufferList (1);
								int[][] indices2buffer = queryExecutor.GetIdxBufferList (3);

								ulong[] ids1buffer = queryExecutor.GetIDBuffer ();
								ulong[] ids2buffer = queryExecutor.GetIDBuffer ();

								try {
									int gather1count = QueryExecutor.GatherEntity (ids1buffer,
										indices1buffer, tables1id, e1iter
									);

									int gather2count = QueryExecutor.GatherEntity (ids2buffer,
										indices2buffer, tables2id, e2iter
									);

									// The join stage runs only when the gathers returned any rows.
									if (gather1count + gather2count > 0) {
										ulong[] idsijoin1buffer = queryExecutor.GetIDBuffer ();
										int[] indijoin1buffer = queryExecutor.GetIdxBuffer ();
										int[] indijoin2buffer = queryExecutor.GetIdxBuffer ();
										int[,] joinindices1buffer = queryExecutor.GetJoinIdxBuffer ();
										int[,] joinindices2buffer = queryExecutor.GetJoinIdxBuffer ();
										try {
											for (int i = 0; i < gather1count; ++i) {
												joinindices1buffer[i, 0] = i;
											}
											// Only one join happens here, so the carried rows keep
											// only column 0, the entity-1 position.
											queryExecutor.FillReferences (idsijoin1buffer, gather1count,
												joinindices1buffer, joinindices2buffer,
												0, table1.data, indices1buffer[0],
												e2c.parent.key, 1);

											int join1count = QueryExecutor.Join (idsijoin1buffer, gather1count,
												ids2buffer, gather2count, indijoin1buffer, indijoin2buffer);

											// With no later join, each match is given to f
											// directly: entity 1 through joinindices2buffer column
											// 0, and entity 2 through indijoin2buffer.
											for (int i = 0; i < join1count; ++i) {
												int ind1 = indijoin1buffer[i];
												int ind2 = indijoin2buffer[i];
												// All three entity-2 components use the same
												// position ind2, through their own index arrays.
												f(
													ids1buffer[joinindices2buffer[ind1, 0]],
													ref table1.data[indices1buffer[0][joinindices2buffer[ind1, 0]]],
													ids2buffer[ind2],
													ref table2.data[indices2buffer[0][ind2]],
													ref table3.data[indices2buffer[1][ind2]],
													ref table4.data[indices2buffer[2][ind2]]
												);
											}
										} catch(QueryExecutor.HandledException) {
											throw;
										} catch(Exception e) {
											queryExecutor.HandleException (e);
											throw new QueryExecutor.HandledException (e);
										} finally {
											// The join buffers are released before the outer
											// finally releases the ID and index buffers.
											queryExecutor.ReleaseJoinIdxBuffer(joinindices2buffer);
											queryExecutor.ReleaseJoinIdxBuffer(joinindices1buffer);
											queryExecutor.ReleaseIdxBuffer (indijoin2buffer);
											queryExecutor.ReleaseIdxBuffer (indijoin1buffer);
											queryExecutor.ReleaseIDBuffer (idsijoin1buffer);
										}
									}
								} catch(QueryExecutor.HandledException) {
									throw;
								} catch(Exception e) {
									queryExecutor.HandleException (e);
									throw new QueryExecutor.HandledException (e);
								} finally {
									// Releases in reverse of the borrowing order. The count 3
									// matches the GetIdxBufferList(3) call above.
									queryExecutor.ReleaseIDBuffer(ids2buffer);
									queryExecutor.ReleaseIDBuffer (ids1buffer);
									queryExecutor.ReleaseIdxBufferList (indices2buffer,3);
									queryExecutor.ReleaseIdxBufferList (indices1buffer,1);
								}
							}
							/// <summary>
							/// Passes entity 1's ID and component, then entity 2's ID and its three
							/// components, all by ref into table storage.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1,
								ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3);
						}
						public partial class Entity3JoinTo2By3<TS3> where TS3 : new() {
							/// <summary>
							/// The entity-2 builder whose E2C3 component supplies the join key.
							/// </summary>
							public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
							public Func<TS2, Table<E2C3>> joinTable;
							/// <summary>
							/// Maps an E2C3 component to the ulong key that entity 3 must match.
							/// </summary>
							public Func<E2C3, ulong> key;
							public Entity3JoinTo2By3(
									E2Components3ccc<E2C1, E2C2, E2C3> e2c,
									Func<TS2, Table<E2C3>> joinTable,
									Func<E2C3, ulong> key) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}
							/// <summary>
							/// Starts the third level by choosing the source of entity 3's single
							/// component table.
							/// </summary>
							public Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3>.E3Components1c<E3C1> Components<E3C1>(
								Func<TS3, Table<E3C1>> table1)
								where E3C1 : IComponent, new() {
								return new Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3>.E3Components1c<E3C1> (this, table1);
							}
							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								/// <summary>
								/// Link back to the join definition, used to reach the earlier
								/// levels.
								/// </summary>
								public Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public E3Components1c(
										Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3> parent,
										Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}
								/// <summary>
								/// Creates a new Prepared for this three-level query, bound to the
								/// given executor.
								/// </summary>
								public Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3>.E3Components1c<E3C1>.Prepared Prepare(QueryExecutor queryExecutor) {
									return new Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3>.E3Components1c<E3C1>.Prepared (queryExecutor, this);
								}
							}
						}
					}
				}
			}
		}
	}
}
