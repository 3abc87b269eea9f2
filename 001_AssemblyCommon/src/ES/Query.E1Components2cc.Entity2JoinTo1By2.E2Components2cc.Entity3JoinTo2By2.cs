/*
 * Runs a three-entity join over component tables for an entity 3 that has one, two or three
 * components. Entity 1 rows are matched to entity 2 rows, and those pairs to entity 3 rows.
 * Prepare creates a Prepared object once; it holds per-component IndexEnumerators and id-array
 * slots that every Exec call overwrites. Exec fetches each table from the state arguments and
 * gathers, per entity, ids with their row indices. It then chains two FillReferences/Join passes
 * and calls the Processor once per matched triple. Every pooled buffer goes back to the
 * QueryExecutor in finally blocks, and foreign exceptions are reported once and rethrown as
 * HandledException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Linq;
using BEPUutilities;
using System.Xml.Serialization;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components2cc<E1C1, E1C2> 
			where E1C1 : IComponent, new() 
			where E1C2 : IComponent, new() {
				public partial class Entity2JoinTo1By2<TS2> where TS2 : new() {
					public partial class E2Components2cc<E2C1, E2C2> 
					where E2C1 : IComponent, new() 
					where E2C2 : IComponent, new() {
						public partial class Entity3JoinTo2By2<TS3> where TS3 : new() {
							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								/// <summary>
								/// Binds this component selection to an executor. The returned
								/// object can be kept and run many times, because Exec resets its
								/// enumerators on every call.
								/// </summary>
								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}
								
								/// <summary>
								/// Holds the enumerator state of one prepared query. The arrays and
								/// enumerators below are allocated once in the constructor, so one
								/// instance has a single set of them, and every Exec call on it
								/// reuses that set.
								/// </summary>
								public class Prepared {
									/// <summary>
									/// Called once per joined triple with the three entity ids and,
									/// by ref, the matching element of each table's data array, so
									/// writes through a ref change that array element directly.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ulong e3id, ref E3C1 e3c1);
									
									public QueryExecutor queryExecutor;
									/// <summary>
									/// Exec walks up from this selection through parent links to
									/// reach the entity 2 and entity 1 selections and their tables.
									/// </summary>
									public E3Components1c<E3C1> e3c;
									
									// Variables for enumerators
									IEnumerator<int>[] e1iter;
									/// <summary>
									/// Slot k receives the ids array of entity 1's k-th table at
									/// the start of each Exec, pairing it with the enumerator at
									/// e1iter[k] for GatherEntity.
									/// </summary>
									ulong[][] tables1id;
									/// <summary>
									/// Exec resets this onto the concrete E1C1 table and advances
									/// it once before gathering.
									/// </summary>
									IndexEnumerator<E1C1> e1c1iter;
									IndexEnumerator<E1C2> e1c2iter;
									
									IEnumerator<int>[] e2iter;
									/// <summary>
									/// Same layout as entity 1, for entity 2's two tables.
									/// </summary>
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									IndexEnumerator<E2C2> e2c2iter;
									
									IEnumerator<int>[] e3iter;
									/// <summary>
									/// Entity 3 has one component in this query, so one id slot and
									/// one enumerator.
									/// </summary>
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;
									
									public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;
										
										var e2c = e3c.parent.e2c; var e1c = e2c.parent.e1c;
										
										// Array sizes equal each entity's component count (2, 2,
										// 1). Exec asks GetIdxBufferList for the same counts and
										// returns them with ReleaseIdxBufferList.
										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>(); e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>(); e1iter[1] = e1c2iter;
										
										
										e2iter = new IEnumerator<int>[2];
										tables2id = new ulong[2][];
										e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0] = e2c1iter;
										e2c2iter = new IndexEnumerator<E2C2>(); e2iter[1] = e2c2iter;
										
										
										e3iter = new IEnumerator<int>[1];
										tables3id = new ulong[1][];
										e3c1iter = new IndexEnumerator<E3C1>(); e3iter[0] = e3c1iter;
										
									}
									
									/// <summary>
									/// Runs the query once for the given state values. The callback
									/// is not invoked if any enumerator's first MoveNext fails or
									/// no triple joins.
									/// </summary>
									public void Exec(
											TS1 ts1, TS2 ts2, TS3 ts3,
											Processor f
									) {
										var e2c = e3c.parent.e2c; var e1c = e2c.parent.e1c;
										// Each line fetches a table from its state argument,
										// records its ids for gathering, resets the enumerator
										// onto it and advances it. A false MoveNext returns before
										// any pooled buffer is taken, so that path needs no
										// release.
										var table1 = e1c.table1(ts1); tables1id[0] = table1.ids; e1c1iter.Reset(table1); if (!e1c1iter.MoveNext()) return;
										var table2 = e1c.table2(ts1); tables1id[1] = table2.ids; e1c2iter.Reset(table2); if (!e1c2iter.MoveNext()) return;
										var table4 = e2c.table1(ts2); tables2id[0] = table4.ids; e2c1iter.Reset(table4); if (!e2c1iter.MoveNext()) return;
										var table5 = e2c.table2(ts2); tables2id[1] = table5.ids; e2c2iter.Reset(table5); if (!e2c2iter.MoveNext()) return;
										var table10 = e3c.table1(ts3); tables3id[0] = table10.ids; e3c1iter.Reset(table10); if (!e3c1iter.MoveNext()) return;
										
										// Lists are sized by component count. The Processor call
										// below reads idxBuf1[k][h] as the row in table k of
										// entity-1 handle h.
										int[][] idxBuf1 = queryExecutor.GetIdxBufferList(2);
										int[][] idxBuf2 = queryExecutor.GetIdxBufferList(2);
										int[][] idxBuf3 = queryExecutor.GetIdxBufferList(1);
										ulong[] idBuf1 = queryExecutor.GetIDBuffer();
										ulong[] idBuf2 = queryExecutor.GetIDBuffer();
										ulong[] idBuf3 = queryExecutor.GetIDBuffer();
										try {
											// Each call returns a count and fills, for handles h
											// below it, idBufN[h] with the entity id and
											// idxBufN[k][h] with its row in table k.
											int e1n = QueryExecutor.GatherEntity(idBuf1, idxBuf1, tables1id, e1iter);
											int e2n = QueryExecutor.GatherEntity(idBuf2, idxBuf2, tables2id, e2iter);
											int e3n = QueryExecutor.GatherEntity(idBuf3, idxBuf3, tables3id, e3iter);
											// The join buffers are taken only when at least one of
											// the three gathers found something.
											if(e1n + e2n + e3n > 0) {
												ulong[] idBuf5 = queryExecutor.GetIDBuffer();
												int[] joinIdxBuf1 = queryExecutor.GetIdxBuffer();
												int[] joinIdxBuf2 = queryExecutor.GetIdxBuffer();
												int[,] joinIndexBuf1 = queryExecutor.GetJoinIdxBuffer();
												int[,] joinIndexBuf2 = queryExecutor.GetJoinIdxBuffer();
												// A HandledException passes through untouched. Any
												// other exception goes to HandleException once and
												// is rethrown wrapped, so the outer catch sees the
												// wrapper and does not report it again.
												try {
													// Seeds column 0 of each join row with an entity-1
													// handle: row i starts as handle i.
													for(int i = 0; i < e1n; ++i) joinIndexBuf1[i, 0] = i;
													// Builds the left side of the first join in idBuf5
													// from entity 1's second component rows (table2.data
													// at idxBuf1[1]) and e2c.parent.key. The loop below
													// reads joinIndexBuf2[j, 0] as the entity-1 handle
													// behind idBuf5 slot j.
													queryExecutor.FillReferences(idBuf5, e1n,
														joinIndexBuf1, joinIndexBuf2, 0,
														table2.data, idxBuf1[1], e2c.parent.key, 1
													);
													// Matches the first e1n slots of idBuf5 against
													// entity 2's ids and returns the pair count. For
													// pair i, joinIdxBuf1[i] is the idBuf5 slot and
													// joinIdxBuf2[i] is the entity-2 handle.
													int n1 = QueryExecutor.Join(idBuf5, e1n,   idBuf2, e2n,    joinIdxBuf1, joinIdxBuf2);
													// Rewrites joinIndexBuf1 with one row per matched
													// pair: entity-1 handle in column 0 and entity-2
													// handle in column 1. For example, if pair 0 matched
													// slot 3, whose entity-1 handle is 5, to entity-2
													// handle 2, row 0 becomes [5, 2]. Reading from
													// joinIndexBuf2 lets joinIndexBuf1 be overwritten in
													// place.
													for(int i = 0; i < n1; ++i) {
														int j = joinIdxBuf1[i];
														joinIndexBuf1[i, 0] = joinIndexBuf2[j, 0];
														joinIndexBuf1[i, 1] = joinIdxBuf2[i];
													}
													// Second pass with the same shape. Entity 2's second
													// component rows (table5.data at idxBuf2[1]) and
													// e3c.parent.key refill idBuf5. The final loop reads
													// joinIndexBuf2[j, 0] and [j, 1] as the entity-1 and
													// entity-2 handles of slot j.
													queryExecutor.FillReferences(idBuf5, n1,
														joinIndexBuf1, joinIndexBuf2, 1,
														table5.data, idxBuf2[1], e3c.parent.key, 2
													);
													// n2 is the number of triples. Per triple,
													// joinIdxBuf1 holds the idBuf5 slot and joinIdxBuf2
													// holds the entity-3 handle.
													int n2 = QueryExecutor.Join(idBuf5, n1,  idBuf3, e3n,   joinIdxBuf1, joinIdxBuf2);
													// Each handle becomes an id plus, per table, a row
													// index, so the callback gets refs to exactly the
													// rows gathered above.
													for(int i = 0; i < n2; ++i) {
														var j = joinIdxBuf1[i];
														var e1h = joinIndexBuf2[j, 0];
														var e2h = joinIndexBuf2[j, 1];
														var e3h = joinIdxBuf2[i];
														f(
															idBuf1[e1h]
															,ref table1.data[idxBuf1[0][e1h]]
															,ref table2.data[idxBuf1[1][e1h]]
															,idBuf2[e2h]
															,ref table4.data[idxBuf2[0][e2h]]
															,ref table5.data[idxBuf2[1][e2h]]
															,idBuf3[e3h]
															,ref table10.data[idxBuf3[0][e3h]]
															
														);
													}
												}
												catch (QueryExecutor.HandledException) 	   { throw; }
												catch (Exception err)                      { queryExecutor.HandleException(err); throw new QueryExecutor.HandledException(err); }
												finally {
													// Released in reverse order of acquisition, on
													// success and failure alike.
													queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuf2);
													queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuf1);
													queryExecutor.ReleaseIdxBuffer(joinIdxBuf2);
													queryExecutor.ReleaseIdxBuffer(joinIdxBuf1);
													queryExecutor.ReleaseIDBuffer(idBuf5);
												}
											}
										}
										catch (QueryExecutor.HandledException) { throw; }
										catch (Exception err) { queryExecutor.HandleException(err);  throw new QueryExecutor.HandledException(err); }
										finally {
											// The counts passed to ReleaseIdxBufferList match
											// those given to GetIdxBufferList above (1 for entity
											// 3 here).
											queryExecutor.ReleaseIDBuffer(idBuf3);
											queryExecutor.ReleaseIDBuffer(idBuf2);
											queryExecutor.ReleaseIDBuffer(idBuf1);
											queryExecutor.ReleaseIdxBufferList(idxBuf3, 1);
											queryExecutor.ReleaseIdxBufferList(idxBuf2, 2);
											queryExecutor.ReleaseIdxBufferList(idxBuf1, 2);
										}
									}
								}
							}
							/// <summary>
							/// The same query for an entity 3 with two components. It differs from
							/// the one-component version only by a second entity-3 table, which
							/// adds one enumerator, one id slot, one index list and one Processor
							/// argument.
							/// </summary>
							public class E3Components2cc<E3C1, E3C2> 
							where E3C1 : IComponent, new() 
							where E3C2 : IComponent, new() {
								public Entity3JoinTo2By2<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public Func<TS3, Table<E3C2>> table2;
								public E3Components2cc(Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) {
									// Keeps the table accessors that Exec calls with the TS3 state
									// value.
									this.parent = parent;
									this.table1 = table1;
									this.table2 = table2;
								}
								
								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}
								
								public class Prepared {
									/// <summary>
									/// Adds ref E3C2 after e3c1; Exec takes it from table11.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
									
									public QueryExecutor queryExecutor;
									public E3Components2cc<E3C1, E3C2> e3c;
									
									// Variables for enumerators
									IEnumerator<int>[] e1iter;
									ulong[][] tables1id;
									IndexEnumerator<E1C1> e1c1iter;
									IndexEnumerator<E1C2> e1c2iter;
									
									IEnumerator<int>[] e2iter;
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									IndexEnumerator<E2C2> e2c2iter;
									
									IEnumerator<int>[] e3iter;
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;
									/// <summary>
									/// Enumerator for the second entity-3 table; it pairs with slot
									/// 1 of tables3id.
									/// </summary>
									IndexEnumerator<E3C2> e3c2iter;
									
									public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;
										
										var e2c = e3c.parent.e2c; var e1c = e2c.parent.e1c;
										
										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>(); e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>(); e1iter[1] = e1c2iter;
										
										
										e2iter = new IEnumerator<int>[2];
										tables2id = new ulong[2][];
										e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0] = e2c1iter;
										e2c2iter = new IndexEnumerator<E2C2>(); e2iter[1] = e2c2iter;
										
										
										// Entity 3 now has two tables, so both arrays have length
										// 2, and Exec gets and releases idxBuf3 with count 2.
										e3iter = new IEnumerator<int>[2];
										tables3id = new ulong[2][];
										e3c1iter = new IndexEnumerator<E3C1>(); e3iter[0] = e3c1iter;
										e3c2iter = new IndexEnumerator<E3C2>(); e3iter[1] = e3c2iter;
										
									}
									
									public void Exec(
											TS1 ts1, TS2 ts2, TS3 ts3,
											Processor f
									) {
										var e2c = e3c.parent.e2c; var e1c = e2c.parent.e1c;
										var table1 = e1c.table1(ts1); tables1id[0] = table1.ids; e1c1iter.Reset(table1); if (!e1c1iter.MoveNext()) return;
										var table2 = e1c.table2(ts1); tables1id[1] = table2.ids; e1c2iter.Reset(table2); if (!e1c2iter.MoveNext()) return;
										var table4 = e2c.table1(ts2); tables2id[0] = table4.ids; e2c1iter.Reset(table4); if (!e2c1iter.MoveNext()) return;
										var table5 = e2c.table2(ts2); tables2id[1] = table5.ids; e2c2iter.Reset(table5); if (!e2c2iter.MoveNext()) return;
										var table10 = e3c.table1(ts3); tables3id[0] = table10.ids; e3c1iter.Reset(table10); if (!e3c1iter.MoveNext()) return;
										// The extra entity-3 table is checked like the others, so
										// an empty first MoveNext on it ends Exec before any
										// buffer is taken.
										var table11 = e3c.table2(ts3); tables3id[1] = table11.ids; e3c2iter.Reset(table11); if (!e3c2iter.MoveNext()) return;
										
										int[][] idxBuf1 = queryExecutor.GetIdxBufferList(2);
										int[][] idxBuf2 = queryExecutor.GetIdxBufferList(2);
										// Two index lists for entity 3, read below as idxBuf3[0]
										// for table10 and idxBuf3[1] for table11.
										int[][] idxBuf3 = queryExecutor.GetIdxBufferList(2);
										ulong[] idBuf1 = queryExecutor.GetIDBuffer();
										ulong[] idBuf2 = queryExecutor.GetIDBuffer();
										ulong[] idBuf3 = queryExecutor.GetIDBuffer();
										try {
											int e1n = QueryExecutor.GatherEntity(idBuf1, idxBuf1, tables1id, e1iter);
											int e2n = QueryExecutor.GatherEntity(idBuf2, idxBuf2, tables2id, e2iter);
											// Entity 3 is gathered across both of its tables, and
											// e3n is the count of entity-3 handles the second join
											// can match.
											int e3n = QueryExecutor.GatherEntity(idBuf3, idxBuf3, tables3id, e3iter);
											if(e1n + e2n + e3n > 0) {
												ulong[] idBuf5 = queryExecutor.GetIDBuffer();
												int[] joinIdxBuf1 = queryExecutor.GetIdxBuffer();
												int[] joinIdxBuf2 = queryExecutor.GetIdxBuffer();
												int[,] joinIndexBuf1 = queryExecutor.GetJoinIdxBuffer();
												int[,] joinIndexBuf2 = queryExecutor.GetJoinIdxBuffer();
												try {
													for(int i = 0; i < e1n; ++i) joinIndexBuf1[i, 0] = i;
													queryExecutor.FillReferences(idBuf5, e1n,
														joinIndexBuf1, joinIndexBuf2, 0,
														table2.data, idxBuf1[1], e2c.parent.key, 1
													);
													// Both joins are identical to the one-component
													// query, since entity 3's extra table takes no part
													// in the matching.
													int n1 = QueryExecutor.Join(idBuf5, e1n,   idBuf2, e2n,    joinIdxBuf1, joinIdxBuf2);
													for(int i = 0; i < n1; ++i) {
														int j = joinIdxBuf1[i];
														joinIndexBuf1[i, 0] = joinIndexBuf2[j, 0];
														joinIndexBuf1[i, 1] = joinIdxBuf2[i];
													}
													// Links entity 2 to entity 3 through entity 2's
													// second component and e3c.parent.key, as before.
													queryExecutor.FillReferences(idBuf5, n1,
														joinIndexBuf1, joinIndexBuf2, 1,
														table5.data, idxBuf2[1], e3c.parent.key, 2
													);
													int n2 = QueryExecutor.Join(idBuf5, n1,  idBuf3, e3n,   joinIdxBuf1, joinIdxBuf2);
													for(int i = 0; i < n2; ++i) {
														var j = joinIdxBuf1[i];
														var e1h = joinIndexBuf2[j, 0];
														var e2h = joinIndexBuf2[j, 1];
														var e3h = joinIdxBuf2[i];
														// The table11 row comes from the second index list
														// that GatherEntity filled for entity 3.
														f(
															idBuf1[e1h]
															,ref table1.data[idxBuf1[0][e1h]]
															,ref table2.data[idxBuf1[1][e1h]]
															,idBuf2[e2h]
															,ref table4.data[idxBuf2[0][e2h]]
															,ref table5.data[idxBuf2[1][e2h]]
															,idBuf3[e3h]
															,ref table10.data[idxBuf3[0][e3h]]
															,ref table11.data[idxBuf3[1][e3h]]
														);
													}
												}
												catch (QueryExecutor.HandledException) 	   { throw; }
												catch (Exception err)                      { queryExecutor.HandleException(err); throw new QueryExecutor.HandledException(err); }
												finally {
													// Join buffers go back before the outer finally
													// returns the gather buffers.
													queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuf2);
													queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuf1);
													queryExecutor.ReleaseIdxBuffer(joinIdxBuf2);
													queryExecutor.ReleaseIdxBuffer(joinIdxBuf1);
													queryExecutor.ReleaseIDBuffer(idBuf5);
												}
											}
										}
										catch (QueryExecutor.HandledException) { throw; }
										catch (Exception err) { queryExecutor.HandleException(err);  throw new QueryExecutor.HandledException(err); }
										finally {
											queryExecutor.ReleaseIDBuffer(idBuf3);
											queryExecutor.ReleaseIDBuffer(idBuf2);
											queryExecutor.ReleaseIDBuffer(idBuf1);
											// Count 2 matches GetIdxBufferList(2) for entity 3 in
											// this version.
											queryExecutor.ReleaseIdxBufferList(idxBuf3, 2);
											queryExecutor.ReleaseIdxBufferList(idxBuf2, 2);
											queryExecutor.ReleaseIdxBufferList(idxBuf1, 2);
										}
									}
								}
							}
							/// <summary>
							/// The three-component version for entity 3. Everything matches the
							/// two-component query except the added third table, table12.
							/// </summary>
							public class E3Components3ccc<E3C1, E3C2, E3C3> 
							where E3C1 : IComponent, new() 
							where E3C2 : IComponent, new() 
							where E3C3 : IComponent, new() {
								public Entity3JoinTo2By2<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public Func<TS3, Table<E3C2>> table2;
								public Func<TS3, Table<E3C3>> table3;
								public E3Components3ccc(Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3) {
									// Stores the parent used to reach the entity 2 selection and
									// its key, plus the three table accessors Exec calls with TS3.
									this.parent = parent;
									this.table1 = table1;
									this.table2 = table2;
									this.table3 = table3;
								}
								
								public Prepared Prepare(QueryExecutor queryExecutor) {
									return new Prepared(queryExecutor, this);
								}
								
								public class Prepared {
									/// <summary>
									/// Adds ref E3C3 after e3c2; Exec takes it from table12.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3);
									
									public QueryExecutor queryExecutor;
									public E3Components3ccc<E3C1, E3C2, E3C3> e3c;
									
									// Variables for enumerators
									IEnumerator<int>[] e1iter;
									ulong[][] tables1id;
									IndexEnumerator<E1C1> e1c1iter;
									IndexEnumerator<E1C2> e1c2iter;
									
									IEnumerator<int>[] e2iter;
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									IndexEnumerator<E2C2> e2c2iter;
									
									IEnumerator<int>[] e3iter;
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;
									IndexEnumerator<E3C2> e3c2iter;
									/// <summary>
									/// Enumerator for the third entity-3 table; it pairs with slot
									/// 2 of tables3id.
									/// </summary>
									IndexEnumerator<E3C3> e3c3iter;
									
									public Prepared(QueryExecutor queryExecutor, E3Components3ccc<E3C1, E3C2, E3C3> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;
										
										var e2c = e3c.parent.e2c; var e1c = e2c.parent.e1c;
										
										e1iter = new IEnumerator<int>[2];
										tables1id = new ulong[2][];
										e1c1iter = new IndexEnumerator<E1C1>(); e1iter[0] = e1c1iter;
										e1c2iter = new IndexEnumerator<E1C2>(); e1iter[1] = e1c2iter;
										
										
										e2iter = new IEnumerator<int>[2];
										tables2id = new ulong[2][];
										e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0] = e2c1iter;
										e2c2iter = new IndexEnumerator<E2C2>(); e2iter[1] = e2c2iter;
										
										
										// Three entity-3 components give arrays of length 3,
										// matching GetIdxBufferList(3) and
										// ReleaseIdxBufferList(idxBuf3, 3) in Exec.
										e3iter = new IEnumerator<int>[3];
										tables3id = new ulong[3][];
										e3c1iter = new IndexEnumerator<E3C1>(); e3iter[0] = e3c1iter;
										e3c2iter = new IndexEnumerator<E3C2>(); e3iter[1] = e3c2iter;
										e3c3iter = new IndexEnumerator<E3C3>(); e3iter[2] = e3c3iter;
										
									}
									
									public void Exec(
											TS1 ts1, TS2 ts2, TS3 ts3,
											Processor f
									) {
										var e2c = e3c.parent.e2c; var e1c = e2c.parent.e1c;
										var table1 = e1c.table1(ts1); tables1id[0] = table1.ids; e1c1iter.Reset(table1); if (!e1c1iter.MoveNext()) return;
										var table2 = e1c.table2(ts1); tables1id[1] = table2.ids; e1c2iter.Reset(table2); if (!e1c2iter.MoveNext()) return;
										var table4 = e2c.table1(ts2); tables2id[0] = table4.ids; e2c1iter.Reset(table4); if (!e2c1iter.MoveNext()) return;
										var table5 = e2c.table2(ts2); tables2id[1] = table5.ids; e2c2iter.Reset(table5); if (!e2c2iter.MoveNext()) return;
										var table10 = e3c.table1(ts3); tables3id[0] = table10.ids; e3c1iter.Reset(table10); if (!e3c1iter.MoveNext()) return;
										var table11 = e3c.table2(ts3); tables3id[1] = table11.ids; e3c2iter.Reset(table11); if (!e3c2iter.MoveNext()) return;
										// The third entity-3 table gets the same empty check, so
										// any of the seven tables can end Exec early.
										var table12 = e3c.table3(ts3); tables3id[2] = table12.ids; e3c3iter.Reset(table12); if (!e3c3iter.MoveNext()) return;
										
										int[][] idxBuf1 = queryExecutor.GetIdxBufferList(2);
										int[][] idxBuf2 = queryExecutor.GetIdxBufferList(2);
										// Three index lists for entity 3, one per table, read
										// below as idxBuf3[0] to idxBuf3[2].
										int[][] idxBuf3 = queryExecutor.GetIdxBufferList(3);
										ulong[] idBuf1 = queryExecutor.GetIDBuffer();
										ulong[] idBuf2 = queryExecutor.GetIDBuffer();
										ulong[] idBuf3 = queryExecutor.GetIDBuffer();
										try {
											int e1n = QueryExecutor.GatherEntity(idBuf1, idxBuf1, tables1id, e1iter);
											int e2n = QueryExecutor.GatherEntity(idBuf2, idxBuf2, tables2id, e2iter);
											// Entity 3 is gathered across all three of its tables
											// before any join runs.
											int e3n = QueryExecutor.GatherEntity(idBuf3, idxBuf3, tables3id, e3iter);
											if(e1n + e2n + e3n > 0) {
												ulong[] idBuf5 = queryExecutor.GetIDBuffer();
												int[] joinIdxBuf1 = queryExecutor.GetIdxBuffer();
												int[] joinIdxBuf2 = queryExecutor.GetIdxBuffer();
												int[,] joinIndexBuf1 = queryExecutor.GetJoinIdxBuffer();
												int[,] joinIndexBuf2 = queryExecutor.GetJoinIdxBuffer();
												try {
													// Seeds column 0 with entity-1 handles, as in the
													// other versions.
													for(int i = 0; i < e1n; ++i) joinIndexBuf1[i, 0] = i;
													queryExecutor.FillReferences(idBuf5, e1n,
														joinIndexBuf1, joinIndexBuf2, 0,
														table2.data, idxBuf1[1], e2c.parent.key, 1
													);
													// Entity 1 to entity 2 join; the pair rows are
													// rebuilt just below.
													int n1 = QueryExecutor.Join(idBuf5, e1n,   idBuf2, e2n,    joinIdxBuf1, joinIdxBuf2);
													for(int i = 0; i < n1; ++i) {
														int j = joinIdxBuf1[i];
														joinIndexBuf1[i, 0] = joinIndexBuf2[j, 0];
														joinIndexBuf1[i, 1] = joinIdxBuf2[i];
													}
													queryExecutor.FillReferences(idBuf5, n1,
														joinIndexBuf1, joinIndexBuf2, 1,
														table5.data, idxBuf2[1], e3c.parent.key, 2
													);
													// The final triple count; each triple yields one
													// callback.
													int n2 = QueryExecutor.Join(idBuf5, n1,  idBuf3, e3n,   joinIdxBuf1, joinIdxBuf2);
													for(int i = 0; i < n2; ++i) {
														var j = joinIdxBuf1[i];
														var e1h = joinIndexBuf2[j, 0];
														var e2h = joinIndexBuf2[j, 1];
														var e3h = joinIdxBuf2[i];
														// table12's row index comes from idxBuf3[2], the
														// third list filled by the entity-3 gather.
														f(
															idBuf1[e1h]
															,ref table1.data[idxBuf1[0][e1h]]
															,ref table2.data[idxBuf1[1][e1h]]
															,idBuf2[e2h]
															,ref table4.data[idxBuf2[0][e2h]]
															,ref table5.data[idxBuf2[1][e2h]]
															,idBuf3[e3h]
															,ref table10.data[idxBuf3[0][e3h]]
															,ref table11.data[idxBuf3[1][e3h]]
															,ref table12.data[idxBuf3[2][e3h]]
														);
													}
												}
												catch (QueryExecutor.HandledException) 	   { throw; }
												catch (Exception err)                      { queryExecutor.HandleException(err); throw new QueryExecutor.HandledException(err); }
												finally {
													// Same reverse release order as the other versions.
													queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuf2);
													queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuf1);
													queryExecutor.ReleaseIdxBuffer(joinIdxBuf2);
													queryExecutor.ReleaseIdxBuffer(joinIdxBuf1);
													queryExecutor.ReleaseIDBuffer(idBuf5);
												}
											}
										}
										catch (QueryExecutor.HandledException) { throw; }
										catch (Exception err) { queryExecutor.HandleException(err);  throw new QueryExecutor.HandledException(err); }
										finally {
											queryExecutor.ReleaseIDBuffer(idBuf3);
											queryExecutor.ReleaseIDBuffer(idBuf2);
											queryExecutor.ReleaseIDBuffer(idBuf1);
											// idxBuf3 goes back with count 3, matching its
											// GetIdxBufferList(3) call.
											queryExecutor.ReleaseIdxBufferList(idxBuf3, 3);
											queryExecutor.ReleaseIdxBufferList(idxBuf2, 2);
											queryExecutor.ReleaseIdxBufferList(idxBuf1, 2);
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
						public Entity2JoinTo1By2<TS2> parent;
						public Func<TS2, Table<E2C1>> table1;
						public Func<TS2, Table<E2C2>> table2;
						public Func<TS2, Table<E2C3>> table3;
					}
				}
			}
		}
	}
}
