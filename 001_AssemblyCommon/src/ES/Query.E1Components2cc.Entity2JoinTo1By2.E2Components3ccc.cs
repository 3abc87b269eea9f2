/*
 * Builds and runs a typed query that pairs entities holding two component types with entities
 * holding three, matched by a key computed from the first entity's second component. The result
 * can be extended to a third entity kind, matched by a key computed from the second entity's third
 * component. Each builder level keeps a link to the level before it, so a Prepared object walks
 * those links to reach every table accessor and key function. Prepared objects create their index
 * enumerators once and reuse them on every Exec. Exec fetches tables from its state arguments,
 * gathers the entities that hold all requested components, joins them by key and passes each
 * matched tuple by reference to a callback, renting scratch buffers from the QueryExecutor and
 * returning them in finally blocks.
 */
using System;
using System.Collections.Generic;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components2cc<E1C1, E1C2>
				where E1C1 : IComponent, new()
				where E1C2 : IComponent, new()
			{
				public partial class Entity2JoinTo1By2<TS2> where TS2 : new() {
					public partial class E2Components3ccc<E2C1, E2C2, E2C3>
						where E2C1 : IComponent, new()
						where E2C2 : IComponent, new()
						where E2C3 : IComponent, new()
					{
						public E2Components3ccc(
							E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent,
							Func<TS2, Table<E2C1>> table1,
							Func<TS2, Table<E2C2>> table2,
							Func<TS2, Table<E2C3>> table3
						) {
							// The parent link is how Prepared later reaches the first entity's
							// table accessors (parent.e1c) and the join key (parent.key).
							this.parent = parent;
							this.table1 = table1;
							this.table2 = table2;
							this.table3 = table3;
						}

						public Prepared Prepare(QueryExecutor queryExecutor) {
							// The returned object holds enumerators and id-array slots that Exec
							// overwrites, so concurrent Exec calls on one instance would share
							// that state.
							return new Prepared(queryExecutor, this);
						}

						public class Prepared {
							public QueryExecutor queryExecutor;
							public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
							
							/// <summary>
							/// This holds the same enumerators as e1c1iter and e1c2iter, typed as
							/// IEnumerator&lt;int&gt; so GatherEntity can walk them uniformly; slot
							/// i here and slot i of tables1id describe the same table.
							/// </summary>
							IEnumerator<int>[] e1iter;
							ulong[][] tables1id;
							IndexEnumerator<E1C1> e1c1iter;
							IndexEnumerator<E1C2> e1c2iter;
							
							IEnumerator<int>[] e2iter;
							ulong[][] tables2id;
							IndexEnumerator<E2C1> e2c1iter;
							IndexEnumerator<E2C2> e2c2iter;
							IndexEnumerator<E2C3> e2c3iter;

							/// <summary>
							/// The callback receives each entity id plus references into the
							/// tables' data arrays, so assigning through a ref parameter changes
							/// the stored component.
							/// </summary>
							public delegate void Processor(
								ulong e1id, 
								ref E1C1 e1c1, 
								ref E1C2 e1c2, 
								ulong e2id, 
								ref E2C1 e2c1, 
								ref E2C2 e2c2, 
								ref E2C3 e2c3
							);

							public Prepared(QueryExecutor queryExecutor, E2Components3ccc<E2C1, E2C2, E2C3> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;

								var e1 = e2c.parent.e1c;
								// Array lengths equal the component counts of each entity (2 and
								// 3), and must match the counts passed to GetIdxBufferList in
								// Exec.
								e1iter = new IEnumerator<int>[2];
								tables1id = new ulong[2][];
								e1c1iter = new IndexEnumerator<E1C1>();
								e1iter[0] = e1c1iter;
								e1c2iter = new IndexEnumerator<E1C2>(); 
								e1iter[1] = e1c2iter;
								
								e2iter = new IEnumerator<int>[3];
								tables2id = new ulong[3][];
								e2c1iter = new IndexEnumerator<E2C1>();
								e2iter[0] = e2c1iter;
								e2c2iter = new IndexEnumerator<E2C2>(); 
								e2iter[1] = e2c2iter;
								e2c3iter = new IndexEnumerator<E2C3>(); 
								e2iter[2] = e2c3iter;
							}

							public void Exec(TS1 ts1, TS2 ts2, Processor f) {
								var e1 = e2c.parent.e1c;
								// Tables are resolved from ts1 on every call rather than cached,
								// so each Exec may run against different storage.
								var t1 = e1.table1.Invoke(ts1);
								tables1id[0] = t1.ids;
								e1c1iter.Reset(t1);
								// If any table has no first element, Exec returns before renting
								// buffers, so nothing needs releasing and f is never called.
								if (!e1c1iter.MoveNext()) return;
								var t2 = e1.table2.Invoke(ts1);
								tables1id[1] = t2.ids;
								e1c2iter.Reset(t2);
								if (!e1c2iter.MoveNext()) return;
								var t3 = e2c.table1.Invoke(ts2);
								tables2id[0] = t3.ids;
								e2c1iter.Reset(t3);
								if (!e2c1iter.MoveNext()) return;
								var t4 = e2c.table2.Invoke(ts2);
								tables2id[1] = t4.ids;
								e2c2iter.Reset(t4);
								if (!e2c2iter.MoveNext()) return;
								var t5 = e2c.table3.Invoke(ts2);
								tables2id[2] = t5.ids;
								e2c3iter.Reset(t5);
								if (!e2c3iter.MoveNext()) return;
								
								// One index buffer is rented per component; after gathering,
								// c1list[k][i] is the position in table k's data of the component
								// belonging to gathered entity i.
								var c1list = queryExecutor.GetIdxBufferList(2);
								var c2list = queryExecutor.GetIdxBufferList(3);
								var e1ids = queryExecutor.GetIDBuffer();
								var e2ids = queryExecutor.GetIDBuffer();
								try {
									// GatherEntity returns how many entities hold every listed
									// component and writes their ids into e1ids in gathered order.
									var e1n = QueryExecutor.GatherEntity(e1ids, c1list, tables1id, e1iter);
									var e2n = QueryExecutor.GatherEntity(e2ids, c2list, tables2id, e2iter);
									// The join runs when either gathered count is nonzero.
									if (e1n + e2n > 0) {
										var j1ids = queryExecutor.GetIDBuffer();
										var j1idxa = queryExecutor.GetIdxBuffer();
										var j1idxb = queryExecutor.GetIdxBuffer();
										var j1map = queryExecutor.GetJoinIdxBuffer();
										var j2map = queryExecutor.GetJoinIdxBuffer();
										try {
											// Row a of column 0 starts as the identity mapping to
											// gathered entity a; this is the first hop, so no
											// earlier join has reordered rows.
											for (int a = 0; a < e1n; a++) {
												j1map[a, 0] = a;
											}
											// Uses the key function on each gathered entity's
											// second component (found through c1list[1] in
											// t2.data) to fill j1ids. j1map is the input map and
											// j2map the output map, with column 0 as the source
											// column and 1 as the width.
											queryExecutor.FillReferences(
												j1ids,
												e1n,
												j1map,
												j2map,
												0,
												t2.data,
												c1list[1],
												e2c.parent.key,
												1
											);
											// Join returns the number of matched pairs; for pair
											// s, j1idxa[s] is a row of j1ids and j1idxb[s] is an
											// index into e2ids.
											var j1n = QueryExecutor.Join(j1ids, e1n, e2ids, e2n, j1idxa, j1idxb);
											for (int s = 0; s < j1n; s++) {
												var f1 = j1idxa[s];
												// The row from j1idxa is translated back to a
												// gathered entity-1 index through column 0 of j2map.
												// For example, if pair 0 matches row 1 with
												// e2ids[4], the callback gets e1ids[j2map[1,0]] and
												// e2ids[4].
												var e1idx = j2map[f1, 0];
												var f2  = j1idxb[s];
												f(
													e1ids[e1idx],
													ref t1.data[c1list[0][e1idx]],
													ref t2.data[c1list[1][e1idx]],
													e2ids[f2],
													ref t3.data[c2list[0][f2]],
													ref t4.data[c2list[1][f2]],
													ref t5.data[c2list[2][f2]]
												);
											}
										}
										catch (QueryExecutor.HandledException) {
											// An exception that has already been reported is
											// rethrown untouched, so the outer catch below does
											// not report it a second time.
											throw;
										}
										catch (Exception ex) {
											// Any other exception, including one thrown by the
											// callback, is passed once to HandleException and then
											// wrapped, which marks it as reported for outer
											// handlers.
											queryExecutor.HandleException(ex);
											throw new QueryExecutor.HandledException(ex);
										}
										finally {
											// Join buffers are returned in reverse order of
											// renting, and in the finally block, so they go back
											// even when the callback throws.
											queryExecutor.ReleaseJoinIdxBuffer(j2map);
											queryExecutor.ReleaseJoinIdxBuffer(j1map);
											queryExecutor.ReleaseIdxBuffer(j1idxb);
											queryExecutor.ReleaseIdxBuffer(j1idxa);
											queryExecutor.ReleaseIDBuffer(j1ids);
										}
									}
								}
								catch (QueryExecutor.HandledException) {
									throw;
								}
								catch (Exception ex) {
									queryExecutor.HandleException(ex);
									throw new QueryExecutor.HandledException(ex);
								}
								finally {
									// Counts passed to ReleaseIdxBufferList match those used when
									// renting (3 and 2).
									queryExecutor.ReleaseIDBuffer(e2ids);
									queryExecutor.ReleaseIDBuffer(e1ids);
									queryExecutor.ReleaseIdxBufferList(c2list, 3);
									queryExecutor.ReleaseIdxBufferList(c1list, 2);
								}
							}
						}
						
						public Entity3JoinTo2By3<TS3> Join<TS3>(Func<TS2, Table<E2C3>> joinTable, Func<E2C3, ulong> key) where TS3 : new() {
							// Extends this query with a third entity kind; the returned builder
							// stores this level as e2c and the key function used for the second
							// hop.
							return new Entity3JoinTo2By3<TS3>(this, joinTable, key);
						}
						
						public partial class Entity3JoinTo2By3<TS3> where TS3 : new() {
							/// <summary>
							/// The link back to the second-entity level, through which Prepared
							/// reaches every earlier table accessor and the first hop's key.
							/// </summary>
							public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
							public Func<TS2, Table<E2C3>> joinTable;
							public Func<E2C3, ulong> key;
							public Entity3JoinTo2By3(
								E2Components3ccc<E2C1, E2C2, E2C3> e2c,
								Func<TS2, Table<E2C3>> joinTable,
								Func<E2C3, ulong> key
							) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}
							
							/// <summary>
							/// Each Components overload fixes the third entity's component types
							/// and table accessors and links back to this join level.
							/// </summary>
							public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
								return new E3Components1c<E3C1>(this, table1);
							}
							
							public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(
								Func<TS3, Table<E3C1>> table1,
								Func<TS3, Table<E3C2>> table2
							) 
								where E3C1 : IComponent, new()
								where E3C2 : IComponent, new()
							{
								return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
							}
							
							public E3Components4cccc<E3C1, E3C2, E3C3, E3C4> Components<E3C1, E3C2, E3C3, E3C4>(
								Func<TS3, Table<E3C1>> table1,
								Func<TS3, Table<E3C2>> table2,
								Func<TS3, Table<E3C3>> table3,
								Func<TS3, Table<E3C4>> table4
							)
								where E3C1 : IComponent, new()
								where E3C2 : IComponent, new()
								where E3C3 : IComponent, new()
								where E3C4 : IComponent, new()
							{
								return new E3Components4cccc<E3C1, E3C2, E3C3, E3C4>(this, table1, table2, table3, table4);
							}
							
							/// <summary>
							/// A third entity with one component; its Prepared gathers all three
							/// entity kinds and runs two joins in sequence.
							/// </summary>
							public class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								public Entity3JoinTo2By3<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								
								public E3Components1c(
									Entity3JoinTo2By3<TS3> parent,
									Func<TS3, Table<E3C1>> table1
								) {
									this.parent = parent;
									this.table1 = table1;
								}

								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								public class Prepared {
									public QueryExecutor queryExecutor;
									public E3Components1c<E3C1> e3c;
									
									IEnumerator<int>[] e1iter;
									ulong[][] tables1id;
									IndexEnumerator<E1C1> e1c1iter;
									IndexEnumerator<E1C2> e1c2iter;
									
									IEnumerator<int>[] e2iter;
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									IndexEnumerator<E2C2> e2c2iter;
									IndexEnumerator<E2C3> e2c3iter;
									
									IEnumerator<int>[] e3iter;
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;

									public delegate void Processor(
										ulong e1id, 
										ref E1C1 e1c1, 
										ref E1C2 e1c2, 
										ulong e2id, 
										ref E2C1 e2c1, 
										ref E2C2 e2c2, 
										ref E2C3 e2c3,
										ulong e3id,
										ref E3C1 e3c1
									);

									/// <summary>
									/// Walks e3c.parent.e2c and then e2.parent.e1c so that every
									/// table accessor in the chain is reachable from this one
									/// object.
									/// </summary>
									public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										var e2 = e3c.parent.e2c;
										var e1 = e2.parent.e1c;
										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>(); 
										e1iter[1] = e1c2iter;
										
										e2iter = new IEnumerator<int>[3];
										tables2id = new ulong[3][];
										e2c1iter = new IndexEnumerator<E2C1>();
										e2iter[0] = e2c1iter;
										e2c2iter = new IndexEnumerator<E2C2>(); 
										e2iter[1] = e2c2iter;
										e2c3iter = new IndexEnumerator<E2C3>(); 
										e2iter[2] = e2c3iter;
										
										// The third entity has a single component, so its arrays
										// have length 1, matching GetIdxBufferList(1) in Exec.
										e3iter = new IEnumerator<int>[1];
										tables3id = new ulong[1][];
										e3c1iter = new IndexEnumerator<E3C1>(); 
										e3iter[0] = e3c1iter;
									}

									/// <summary>
									/// The three state arguments select the tables for each entity
									/// kind in turn, and a table is fetched only if every earlier
									/// table has an element.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
										var e2 = e3c.parent.e2c;
										var e1 = e2.parent.e1c;
										var t1 = e1.table1.Invoke(ts1);
										tables1id[0] = t1.ids;
										e1c1iter.Reset(t1);
										if (!e1c1iter.MoveNext()) return;
										var t2 = e1.table2.Invoke(ts1);
										tables1id[1] = t2.ids;
										e1c2iter.Reset(t2);
										if (!e1c2iter.MoveNext()) return;
										var t3 = e2.table1.Invoke(ts2);
										tables2id[0] = t3.ids;
										e2c1iter.Reset(t3);
										if (!e2c1iter.MoveNext()) return;
										var t4 = e2.table2.Invoke(ts2);
										tables2id[1] = t4.ids;
										e2c2iter.Reset(t4);
										if (!e2c2iter.MoveNext()) return;
										var t5 = e2.table3.Invoke(ts2);
										tables2id[2] = t5.ids;
										e2c3iter.Reset(t5);
										if (!e2c3iter.MoveNext()) return;
										var t6 = e3c.table1.Invoke(ts3);
										tables3id[0] = t6.ids;
										e3c1iter.Reset(t6);
										if (!e3c1iter.MoveNext()) return;
										
										// Index lists are sized 2, 3 and 1, matching the component
										// counts of the three entity kinds.
										var c1list = queryExecutor.GetIdxBufferList(2);
										var c2list = queryExecutor.GetIdxBufferList(3);
										var c3list = queryExecutor.GetIdxBufferList(1);
										var e1ids = queryExecutor.GetIDBuffer();
										var e2ids = queryExecutor.GetIDBuffer();
										var e3ids = queryExecutor.GetIDBuffer();
										try {
											var e1n = QueryExecutor.GatherEntity(e1ids, c1list, tables1id, e1iter);
											var e2n = QueryExecutor.GatherEntity(e2ids, c2list, tables2id, e2iter);
											var e3n = QueryExecutor.GatherEntity(e3ids, c3list, tables3id, e3iter);
											// The join stage runs when the sum of the three
											// gathered counts is nonzero.
											if (e1n + e2n + e3n > 0) {
												var j1ids = queryExecutor.GetIDBuffer();
												var j1idxa = queryExecutor.GetIdxBuffer();
												var j1idxb = queryExecutor.GetIdxBuffer();
												var j1map = queryExecutor.GetJoinIdxBuffer();
												var j2map = queryExecutor.GetJoinIdxBuffer();
												try {
													for (int a = 0; a < e1n; a++) {
														j1map[a, 0] = a;
													}
													queryExecutor.FillReferences(
														j1ids,
														e1n,
														j1map,
														j2map,
														0,
														t2.data,
														c1list[1],
														e2.parent.key,
														1
													);
													// The first hop pairs entity-1 rows with entity-2
													// entities, exactly as in the two-entity Exec.
													var j1n = QueryExecutor.Join(j1ids, e1n, e2ids, e2n, j1idxa, j1idxb);
													// Each matched pair becomes row s of j1map, with
													// column 0 as the entity-1 index (read from j2map)
													// and column 1 as the entity-2 index. Reading from
													// j2map while writing j1map avoids overwriting rows
													// that are still needed, since s never exceeds the
													// pair count.
													for (int s = 0; s < j1n; s++) {
														var f1 = j1idxa[s];
														j1map[s, 0] = j2map[f1, 0];
														j1map[s, 1] = j1idxb[s];
													}
													// For the second hop, the key is computed from the
													// third component of the entity-2 index in column 1
													// (its position is found via c2list[2] in t5.data);
													// the width is now 2, so both columns travel with
													// each row into j2map.
													queryExecutor.FillReferences(
														j1ids,
														j1n,
														j1map,
														j2map,
														1,
														t5.data,
														c2list[2],
														e3c.parent.key,
														2
													);
													// j1idxa and j1idxb are reused and overwritten here;
													// their first-hop contents were already copied into
													// j1map.
													var j2n = QueryExecutor.Join(j1ids, j1n, e3ids, e3n, j1idxa, j1idxb);
													for (int s = 0; s < j2n; s++) {
														var f1 = j1idxa[s];
														// Row f1 of j2map carries both earlier indices, so
														// one lookup recovers the entity-1 and entity-2
														// positions for the matched entity-3 index f3.
														var e1idx = j2map[f1, 0];
														var f2  = j2map[f1, 1];
														var f3 = j1idxb[s];
														f(
															e1ids[e1idx],
															ref t1.data[c1list[0][e1idx]],
															ref t2.data[c1list[1][e1idx]],
															e2ids[f2],
															ref t3.data[c2list[0][f2]],
															ref t4.data[c2list[1][f2]],
															ref t5.data[c2list[2][f2]],
															e3ids[f3],
															ref t6.data[c3list[0][f3]]
														);
													}
												}
												catch (QueryExecutor.HandledException) {
													// Already-reported exceptions are rethrown
													// unchanged, as in the two-entity Exec.
													throw;
												}
												catch (Exception ex) {
													queryExecutor.HandleException(ex);
													throw new QueryExecutor.HandledException(ex);
												}
												finally {
													// Released in reverse of renting order, in the
													// finally block, so buffers return even if the
													// callback throws.
													queryExecutor.ReleaseJoinIdxBuffer(j2map);
													queryExecutor.ReleaseJoinIdxBuffer(j1map);
													queryExecutor.ReleaseIdxBuffer(j1idxb);
													queryExecutor.ReleaseIdxBuffer(j1idxa);
													queryExecutor.ReleaseIDBuffer(j1ids);
												}
											}
										}
										catch (QueryExecutor.HandledException) {
											throw;
										}
										catch (Exception ex) {
											queryExecutor.HandleException(ex);
											throw new QueryExecutor.HandledException(ex);
										}
										finally {
											// Every ID buffer and index list rented at the start
											// of Exec is returned here, each list with the same
											// count it was rented with.
											queryExecutor.ReleaseIDBuffer(e3ids);
											queryExecutor.ReleaseIDBuffer(e2ids);
											queryExecutor.ReleaseIDBuffer(e1ids);
											queryExecutor.ReleaseIdxBufferList(c3list, 1);
											queryExecutor.ReleaseIdxBufferList(c2list, 3);
											queryExecutor.ReleaseIdxBufferList(c1list, 2);
										}
									}
								}
							}
							
							public partial class E3Components2cc<E3C1, E3C2>
								where E3C1 : IComponent, new()
								where E3C2 : IComponent, new()
							{
								public Entity3JoinTo2By3<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public Func<TS3, Table<E3C2>> table2;
								
								public E3Components2cc(
									Entity3JoinTo2By3<TS3> parent,
									Func<TS3, Table<E3C1>> table1,
									Func<TS3, Table<E3C2>> table2
								) {
									// Same linking pattern as the one-component variant, with a
									// second table accessor for the third entity.
									this.parent = parent;
									this.table1 = table1;
									this.table2 = table2;
								}

								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}

								public partial class Prepared {
									public QueryExecutor queryExecutor;
									public E3Components2cc<E3C1, E3C2> e3c;
									
									IEnumerator<int>[] e1iter;
									ulong[][] tables1id;
									IndexEnumerator<E1C1> e1c1iter;
									IndexEnumerator<E1C2> e1c2iter;
									
									IEnumerator<int>[] e2iter;
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									IndexEnumerator<E2C2> e2c2iter;
									IndexEnumerator<E2C3> e2c3iter;
									
									IEnumerator<int>[] e3iter;
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;
									IndexEnumerator<E3C2> e3c2iter;

									/// <summary>
									/// Builds the same enumerator layout as the other Prepared
									/// constructors, with two slots for the third entity's
									/// components.
									/// </summary>
									public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										var e2 = e3c.parent.e2c;
										var e1 = e2.parent.e1c;
										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>(); 
										e1iter[1] = e1c2iter;
										
										e2iter = new IEnumerator<int>[3];
										tables2id = new ulong[3][];
										e2c1iter = new IndexEnumerator<E2C1>();
										e2iter[0] = e2c1iter;
										e2c2iter = new IndexEnumerator<E2C2>(); 
										e2iter[1] = e2c2iter;
										e2c3iter = new IndexEnumerator<E2C3>(); 
										e2iter[2] = e2c3iter;
										
										// Length 2 matches the two component types of the third
										// entity.
										e3iter = new IEnumerator<int>[2];
										tables3id = new ulong[2][];
										e3c1iter = new IndexEnumerator<E3C1>(); 
										e3iter[0] = e3c1iter;
										e3c2iter = new IndexEnumerator<E3C2>(); 
										e3iter[1] = e3c2iter;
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
