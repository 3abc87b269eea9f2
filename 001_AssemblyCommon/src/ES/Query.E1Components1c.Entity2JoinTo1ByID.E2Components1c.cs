/// <summary>
/// auto-generated code for various collector and query functions.
/// </summary>

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
			public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
				public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
					public partial class E2Components1t<E2C1> where E2C1 : IComponent, new() {
						public partial class Prepared {
							/// <summary>
							/// Runs joined queries over component tables. Each Prepared.Exec picks
							/// one table per entity from the caller's state objects through stored
							/// selector delegates, and gathers each entity's IDs and row positions
							/// with QueryExecutor.GatherEntity. It then matches entities with
							/// QueryExecutor.Join and calls a Processor delegate with each match's
							/// IDs and refs to their component rows. The builder classes keep only
							/// a parent link and table selectors, and Exec walks those parent links
							/// to reach the earlier entities' selectors. Scratch buffers are rented
							/// from the QueryExecutor on each call and returned in finally blocks.
							/// An exception not yet wrapped is passed to HandleException once and
							/// rethrown as HandledException.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);
							/// <summary>
							/// Joins entity 1 rows to entity 2 rows by ID and calls f once per
							/// match, passing time to the entity 2 iterator's Reset. Each call
							/// overwrites this instance's table-ID slots and resets its iterators
							/// before gathering.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, int time, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1t<E2C1>.Prepared.Processor f)
							{
								// Entity 1's table selector is held on the entity 1 builder, which
								// is reached through e2c.parent.
								var e1cs = e2c.parent.e1c;
								var t1e1c1 = e1cs.table1(ts1);
								// GatherEntity reads IDs through tables1id, so slot 0 must point
								// at the current table before it runs.
								tables1id[0] = t1e1c1.ids;
								e1c1iter.Reset(t1e1c1);
								// An empty iterator means there are no entity 1 rows, so the
								// method returns before renting any buffer and f is never called.
								if(!e1c1iter.MoveNext()) {
									return;
								}
								var t2e2c1 = e2c.table1(ts2);
								tables2id[0] = t2e2c1.ids;
								// Only the entity 2 iterator receives time; the entity 1 iterator
								// is reset without it.
								e2c1iter.Reset(t2e2c1, time);
								if(!e2c1iter.MoveNext()) {
									return;
								}
								// These four buffers are rented for this call only; the outer
								// finally returns them.
								var combination1bufferList = queryExecutor.GetIdxBufferList(1);
								var combination2bufferList = queryExecutor.GetIdxBufferList(1);
								var entity1IDs = queryExecutor.GetIDBuffer();
								var entity2IDs = queryExecutor.GetIDBuffer();
								try {
									// Each GatherEntity call fills one entity's ID buffer and row
									// list and returns how many entities it gathered. As the f
									// call below uses it, combination1bufferList[0][k] is the
									// table row of gathered entity k.
									var count1 = QueryExecutor.GatherEntity(entity1IDs, combination1bufferList, tables1id, e1iter);
									var count2 = QueryExecutor.GatherEntity(entity2IDs, combination2bufferList, tables2id, e2iter);
									// When both counts are zero, no join buffers are rented, f is
									// not called, and the outer finally still returns the four
									// buffers.
									if(count1 + count2 > 0) {
										var tableIDs = queryExecutor.GetIDBuffer();
										var indices1 = queryExecutor.GetIdxBuffer();
										var indices2 = queryExecutor.GetIdxBuffer();
										var tableIndices = queryExecutor.GetJoinIdxBuffer();
										var tableIndexReferences = queryExecutor.GetJoinIdxBuffer();
										try {
											// Row i of tableIndices starts out pointing at
											// gathered entity 1 number i, which is the single
											// column FillIDReferences reads.
											for(var i = 0; i < count1; ++i) {
												tableIndices[i,0] = i;
											}
											// Column 0, entity 1's id array and row list, and
											// width 1 build tableIDs for the Join below; matches
											// map back to gathered positions through
											// tableIndexReferences.
											queryExecutor.FillIDReferences(tableIDs, count1, tableIndices, tableIndexReferences, 0, t1e1c1.ids, combination1bufferList[0], 1);
											// The loop below reads each match i as a pair:
											// indices1[i] is a row of tableIDs and
											// tableIndexReferences, and indices2[i] is a position
											// in entity2IDs.
											var joinResultCount = QueryExecutor.Join(tableIDs, count1, entity2IDs, count2, indices1, indices2);
											for(var i = 0; i < joinResultCount; ++i) {
												var t1 = indices1[i];
												var e1 = tableIndexReferences[t1,0];
												var e2 = indices2[i];
												// Example: with indices1[0]=1 and indices2[0]=0, f
												// gets the entity 1 position stored at
												// tableIndexReferences[1,0] and entity2IDs[0]. It
												// receives refs into both tables' data arrays, so f
												// edits the components in place.
												f(entity1IDs[e1], ref t1e1c1.data[combination1bufferList[0][e1]], entity2IDs[e2], ref t2e2c1.data[combination2bufferList[0][e2]]);
											}
										}
										catch(QueryExecutor.HandledException) {
											// An exception that was already reported is rethrown
											// unchanged, so the outer catch does not report it a
											// second time.
											throw;
										}
										catch(System.Exception e) {
											// Any other exception, including one thrown by f, is
											// reported once and wrapped; the outer catch then sees
											// a HandledException and only rethrows it.
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										}
										finally {
											// Buffers go back in reverse order of renting, whether
											// the join finished or threw.
											queryExecutor.ReleaseJoinIdxBuffer(tableIndexReferences);
											queryExecutor.ReleaseJoinIdxBuffer(tableIndices);
											queryExecutor.ReleaseIdxBuffer(indices2);
											queryExecutor.ReleaseIdxBuffer(indices1);
											queryExecutor.ReleaseIDBuffer(tableIDs);
										}
									}
								}
								catch(QueryExecutor.HandledException) {
									throw;
								}
								catch(System.Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								}
								finally {
									queryExecutor.ReleaseIDBuffer(entity2IDs);
									queryExecutor.ReleaseIDBuffer(entity1IDs);
									queryExecutor.ReleaseIdxBufferList(combination2bufferList, 1);
									queryExecutor.ReleaseIdxBufferList(combination1bufferList, 1);
								}
							}
						}
					}
					public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
						/// <summary>
						/// Link to the entity 2 builder; Prepared follows it to reach entity 1's
						/// table selector.
						/// </summary>
						public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2> parent;
						/// <summary>
						/// Picks entity 2's component table from the caller's TS2 state on every
						/// Exec.
						/// </summary>
						public System.Func<TS2, Table<E2C1>> table1;
						public E2Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2> parent, System.Func<TS2, Table<E2C1>> table1) {
							this.parent = parent;
							this.table1 = table1;
						}
						/// <summary>
						/// Iterators are allocated once here, so repeated Exec calls on the
						/// returned object reuse them.
						/// </summary>
						public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor) {
							return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Prepared(queryExecutor, this);
						}
						/// <summary>
						/// The returned builder leads to Prepared classes whose Exec matches entity
						/// 3 IDs against entity 2's IDs.
						/// </summary>
						public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> Join<TS3>() where TS3 : new() {
							return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>(this);
						}
						/// <summary>
						/// Hands this builder, the E2C1 table selector and the key selector to the
						/// new object unchanged.
						/// </summary>
						public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> Join<TS3>(System.Func<TS2, Table<E2C1>> joinTable, System.Func<E2C1, ulong> key) where TS3 : new() {
							return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>(this, joinTable, key);
						}
						/// <summary>
						/// The key selector here reads entity 1's component type E1C1, and
						/// joinTable takes TS1, not TS2.
						/// </summary>
						public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> JoinTo1<TS3>(System.Func<TS1, Table<E1C1>> joinTable, System.Func<E1C1, ulong> key) where TS3 : new() {
							return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>(this, joinTable, key);
						}
						public class Prepared {
							public QueryExecutor queryExecutor;
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c;
							/// <summary>
							/// Slot 0 is the same object as e1c1iter, so resetting the typed field
							/// also resets the enumerator that GatherEntity walks.
							/// </summary>
							System.Collections.Generic.IEnumerator<int>[] e1iter;
							/// <summary>
							/// Exec sets slot 0 to the current table's id array at the start of
							/// every call.
							/// </summary>
							ulong[][] tables1id;
							IndexEnumerator<E1C1> e1c1iter;
							System.Collections.Generic.IEnumerator<int>[] e2iter;
							ulong[][] tables2id;
							IndexEnumerator<E2C1> e2c1iter;
							/// <summary>
							/// f receives each matched pair's IDs and refs to their component rows.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);
							public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;
								var e1cs = e2c.parent.e1c;
								e1iter = new System.Collections.Generic.IEnumerator<int>[1];
								this.tables1id = new ulong[1][];
								e1c1iter = new IndexEnumerator<E1C1>();
								// Keeping the iterator in both places lets Exec call the concrete
								// Reset while GatherEntity enumerates it as IEnumerator<int>.
								e1iter[0] = e1c1iter;
								this.e2iter = new System.Collections.Generic.IEnumerator<int>[1];
								this.tables2id = new ulong[1][];
								e2c1iter = new IndexEnumerator<E2C1>();
								this.e2iter[0] = e2c1iter;
							}
							/// <summary>
							/// Same join as the timed Exec: it returns early without renting
							/// buffers when either iterator is empty, and otherwise calls f once
							/// per match in the order Join wrote them.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Prepared.Processor f)
							{
								var e1cs = e2c.parent.e1c;
								var t1e1c1 = e1cs.table1(ts1);
								tables1id[0] = t1e1c1.ids;
								e1c1iter.Reset(t1e1c1);
								if(!e1c1iter.MoveNext()) {
									return;
								}
								var t2e2c1 = e2c.table1(ts2);
								tables2id[0] = t2e2c1.ids;
								// Unlike the timed Exec, the entity 2 iterator is reset without a
								// time value.
								e2c1iter.Reset(t2e2c1);
								if(!e2c1iter.MoveNext()) {
									return;
								}
								var combination1bufferList = queryExecutor.GetIdxBufferList(1);
								var combination2bufferList = queryExecutor.GetIdxBufferList(1);
								var entity1IDs = queryExecutor.GetIDBuffer();
								var entity2IDs = queryExecutor.GetIDBuffer();
								try {
									var count1 = QueryExecutor.GatherEntity(entity1IDs, combination1bufferList, tables1id, e1iter);
									var count2 = QueryExecutor.GatherEntity(entity2IDs, combination2bufferList, tables2id, e2iter);
									if(count1 + count2 > 0) {
										var tableIDs = queryExecutor.GetIDBuffer();
										var indices1 = queryExecutor.GetIdxBuffer();
										var indices2 = queryExecutor.GetIdxBuffer();
										var tableIndices = queryExecutor.GetJoinIdxBuffer();
										var tableIndexReferences = queryExecutor.GetJoinIdxBuffer();
										try {
											for(var i = 0; i < count1; ++i) {
												tableIndices[i,0] = i;
											}
											queryExecutor.FillIDReferences(tableIDs, count1, tableIndices, tableIndexReferences, 0, t1e1c1.ids, combination1bufferList[0], 1);
											var joinResultCount = QueryExecutor.Join(tableIDs, count1, entity2IDs, count2, indices1, indices2);
											for(var i = 0; i < joinResultCount; ++i) {
												var t1 = indices1[i];
												var e1 = tableIndexReferences[t1,0];
												var e2 = indices2[i];
												f(entity1IDs[e1], ref t1e1c1.data[combination1bufferList[0][e1]], entity2IDs[e2], ref t2e2c1.data[combination2bufferList[0][e2]]);
											}
										}
										catch(QueryExecutor.HandledException) {
											throw;
										}
										catch(System.Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										}
										finally {
											queryExecutor.ReleaseJoinIdxBuffer(tableIndexReferences);
											queryExecutor.ReleaseJoinIdxBuffer(tableIndices);
											queryExecutor.ReleaseIdxBuffer(indices2);
											queryExecutor.ReleaseIdxBuffer(indices1);
											queryExecutor.ReleaseIDBuffer(tableIDs);
										}
									}
								}
								catch(QueryExecutor.HandledException) {
									throw;
								}
								catch(System.Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								}
								finally {
									queryExecutor.ReleaseIDBuffer(entity2IDs);
									queryExecutor.ReleaseIDBuffer(entity1IDs);
									queryExecutor.ReleaseIdxBufferList(combination2bufferList, 1);
									queryExecutor.ReleaseIdxBufferList(combination1bufferList, 1);
								}
							}
						}
						public partial class Entity3JoinTo2ByID<TS3> where TS3 : new() {
							/// <summary>
							/// Entity 2 builder; the entity 3 Prepared classes follow it to reach
							/// the entity 1 and entity 2 selectors.
							/// </summary>
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c;
							public Entity3JoinTo2ByID(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c) {
								this.e2c = e2c;
							}
							/// <summary>
							/// Each Components overload fixes how many component tables entity 3
							/// reads, and returns a builder that holds this link and the given
							/// selectors.
							/// </summary>
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1> Components<E3C1>(System.Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
								return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1>(this, table1);
							}
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3> Components<E3C1, E3C2, E3C3>(System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2, System.Func<TS3, Table<E3C3>> table3) where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new() {
								return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>(this, table1, table2, table3);
							}
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4> Components<E3C1, E3C2, E3C3, E3C4>(System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2, System.Func<TS3, Table<E3C3>> table3, System.Func<TS3, Table<E3C4>> table4) where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new() where E3C4 : IComponent, new() {
								return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4>(this, table1, table2, table3, table4);
							}
							public class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent;
								public System.Func<TS3, Table<E3C1>> table1;
								public E3Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent, System.Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}
								public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1>.Prepared Prepare(QueryExecutor queryExecutor) {
									return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1>.Prepared(queryExecutor, this);
								}
								/// <summary>
								/// Holds one iterator per entity table; they are created once and
								/// reset by every Exec.
								/// </summary>
								public class Prepared {
									public QueryExecutor queryExecutor;
									public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1> e3c;
									System.Collections.Generic.IEnumerator<int>[] e1iter;
									ulong[][] tables1id;
									IndexEnumerator<E1C1> e1c1iter;
									System.Collections.Generic.IEnumerator<int>[] e2iter;
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									System.Collections.Generic.IEnumerator<int>[] e3iter;
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
									public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;
										var e2cs = e3c.parent.e2c;
										var e1cs = e2cs.parent.e1c;
										e1iter = new System.Collections.Generic.IEnumerator<int>[1];
										this.tables1id = new ulong[1][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;
										this.e2iter = new System.Collections.Generic.IEnumerator<int>[1];
										this.tables2id = new ulong[1][];
										e2c1iter = new IndexEnumerator<E2C1>();
										this.e2iter[0] = e2c1iter;
										this.e3iter = new System.Collections.Generic.IEnumerator<int>[1];
										this.tables3id = new ulong[1][];
										e3c1iter = new IndexEnumerator<E3C1>();
										this.e3iter[0] = e3c1iter;
									}
									/// <summary>
									/// Runs two joins, entity 1 with entity 2 by ID and then the
									/// matched pairs with entity 3, and calls f for each resulting
									/// triple. It returns early without renting buffers when any of
									/// the three iterators is empty.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1>.Prepared.Processor f)
									{
										var e2cs = e3c.parent.e2c;
										var e1cs = e2cs.parent.e1c;
										var t1e1c1 = e1cs.table1(ts1);
										tables1id[0] = t1e1c1.ids;
										e1c1iter.Reset(t1e1c1);
										if(!e1c1iter.MoveNext()) {
											return;
										}
										var t2e2c1 = e2cs.table1(ts2);
										tables2id[0] = t2e2c1.ids;
										e2c1iter.Reset(t2e2c1);
										if(!e2c1iter.MoveNext()) {
											return;
										}
										var t3e3c1 = e3c.table1(ts3);
										tables3id[0] = t3e3c1.ids;
										e3c1iter.Reset(t3e3c1);
										if(!e3c1iter.MoveNext()) {
											return;
										}
										// One buffer list and one ID buffer per entity are rented
										// together and returned by the outer finally.
										var combination1bufferList = queryExecutor.GetIdxBufferList(1);
										var combination2bufferList = queryExecutor.GetIdxBufferList(1);
										var combination3bufferList = queryExecutor.GetIdxBufferList(1);
										var entity1IDs = queryExecutor.GetIDBuffer();
										var entity2IDs = queryExecutor.GetIDBuffer();
										var entity3IDs = queryExecutor.GetIDBuffer();
										try {
											var count1 = QueryExecutor.GatherEntity(entity1IDs, combination1bufferList, tables1id, e1iter);
											var count2 = QueryExecutor.GatherEntity(entity2IDs, combination2bufferList, tables2id, e2iter);
											var count3 = QueryExecutor.GatherEntity(entity3IDs, combination3bufferList, tables3id, e3iter);
											if(count1 + count2 + count3 > 0) {
												var tableIDs = queryExecutor.GetIDBuffer();
												var indices1 = queryExecutor.GetIdxBuffer();
												var indices2 = queryExecutor.GetIdxBuffer();
												var tableIndices = queryExecutor.GetJoinIdxBuffer();
												var tableIndexReferences = queryExecutor.GetJoinIdxBuffer();
												try {
													for(var i = 0; i < count1; ++i) {
														tableIndices[i,0] = i;
													}
													// First pass, as in the two-entity Exec: one column
													// per row, keyed from entity 1's IDs.
													queryExecutor.FillIDReferences(tableIDs, count1, tableIndices, tableIndexReferences, 0, t1e1c1.ids, combination1bufferList[0], 1);
													var joinResultCount = QueryExecutor.Join(tableIDs, count1, entity2IDs, count2, indices1, indices2);
													// Each first-join match becomes a row with two
													// columns: column 0 is the gathered entity 1
													// position and column 1 the gathered entity 2
													// position. Example: indices1[3]=5 and indices2[3]=7
													// give tableIndices[3,0]=tableIndexReferences[5,0]
													// and tableIndices[3,1]=7.
													for(var i = 0; i < joinResultCount; ++i) {
														// tableIndexReferences is read here before
														// FillIDReferences rewrites it below, so this copy
														// has to come first.
														tableIndices[i,0] = tableIndexReferences[indices1[i],0];
														tableIndices[i,1] = indices2[i];
													}
													// Column 1, entity 2's id array and width 2 rebuild
													// tableIDs from the entity 2 side, so entity 3 is
													// matched against entity 2's IDs while each
													// reference row keeps both earlier positions.
													queryExecutor.FillIDReferences(tableIDs, joinResultCount, tableIndices, tableIndexReferences, 1, t2e2c1.ids, combination2bufferList[0], 2);
													// indices1 and indices2 are reused; the loop above
													// has already consumed their first-join contents.
													var joinResultCount2 = QueryExecutor.Join(tableIDs, joinResultCount, entity3IDs, count3, indices1, indices2);
													for(var i = 0; i < joinResultCount2; ++i) {
														var t1 = indices1[i];
														// Both earlier positions come from the same
														// reference row t1, while indices2[i] indexes entity
														// 3's gathered lists.
														var e1 = tableIndexReferences[t1,0];
														var e2 = tableIndexReferences[t1,1];
														var t2 = indices2[i];
														f(entity1IDs[e1], ref t1e1c1.data[combination1bufferList[0][e1]], entity2IDs[e2], ref t2e2c1.data[combination2bufferList[0][e2]], entity3IDs[t2], ref t3e3c1.data[combination3bufferList[0][t2]]);
													}
												}
												catch(QueryExecutor.HandledException) {
													throw;
												}
												catch(System.Exception e) {
													queryExecutor.HandleException(e);
													throw new QueryExecutor.HandledException(e);
												}
												finally {
													queryExecutor.ReleaseJoinIdxBuffer(tableIndexReferences);
													queryExecutor.ReleaseJoinIdxBuffer(tableIndices);
													queryExecutor.ReleaseIdxBuffer(indices2);
													queryExecutor.ReleaseIdxBuffer(indices1);
													queryExecutor.ReleaseIDBuffer(tableIDs);
												}
											}
										}
										catch(QueryExecutor.HandledException) {
											throw;
										}
										catch(System.Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										}
										finally {
											// Entity buffers are returned in reverse order of
											// renting, even when the join threw.
											queryExecutor.ReleaseIDBuffer(entity3IDs);
											queryExecutor.ReleaseIDBuffer(entity2IDs);
											queryExecutor.ReleaseIDBuffer(entity1IDs);
											queryExecutor.ReleaseIdxBufferList(combination3bufferList, 1);
											queryExecutor.ReleaseIdxBufferList(combination2bufferList, 1);
											queryExecutor.ReleaseIdxBufferList(combination1bufferList, 1);
										}
									}
								}
							}
							public partial class E3Components3ccc<E3C1, E3C2, E3C3> where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new() {
								public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent;
								/// <summary>
								/// Each selector picks one entity 3 component table from the same
								/// TS3 state.
								/// </summary>
								public System.Func<TS3, Table<E3C1>> table1;
								public System.Func<TS3, Table<E3C2>> table2;
								public System.Func<TS3, Table<E3C3>> table3;
								public E3Components3ccc(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent, System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2, System.Func<TS3, Table<E3C3>> table3) {
									this.parent = parent;
									this.table1 = table1;
									this.table2 = table2;
									this.table3 = table3;
								}
								public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>.Prepared Prepare(QueryExecutor queryExecutor) {
									return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>.Prepared(queryExecutor, this);
								}
								/// <summary>
								/// The key selector reads E3C3, the third component type, and
								/// joinTable picks that table from TS3.
								/// </summary>
								public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>.Entity4JoinTo3By3<TS4> Join<TS4>(System.Func<TS3, Table<E3C3>> joinTable, System.Func<E3C3, ulong> key) where TS4 : new() {
									return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>.Entity4JoinTo3By3<TS4>(this, joinTable, key);
								}
								public partial class Prepared {
									public QueryExecutor queryExecutor;
									public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3> e3c;
									System.Collections.Generic.IEnumerator<int>[] e1iter;
									ulong[][] tables1id;
									IndexEnumerator<E1C1> e1c1iter;
									System.Collections.Generic.IEnumerator<int>[] e2iter;
									ulong[][] tables2id;
									IndexEnumerator<E2C1> e2c1iter;
									/// <summary>
									/// Unlike the single-table Prepared, entity 3 gets three
									/// enumerators and three table-ID slots, one per component
									/// table.
									/// </summary>
									System.Collections.Generic.IEnumerator<int>[] e3iter;
									ulong[][] tables3id;
									IndexEnumerator<E3C1> e3c1iter;
									IndexEnumerator<E3C2> e3c2iter;
									IndexEnumerator<E3C3> e3c3iter;
									public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;
										var e2cs = e3c.parent.e2c;
										var e1cs = e2cs.parent.e1c;
										e1iter = new System.Collections.Generic.IEnumerator<int>[1];
										this.tables1id = new ulong[1][];
										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;
										this.e2iter = new System.Collections.Generic.IEnumerator<int>[1];
										this.tables2id = new ulong[1][];
										e2c1iter = new IndexEnumerator<E2C1>();
										this.e2iter[0] = e2c1iter;
										// The length 3 matches the number of entity 3 tables; slot
										// k holds the iterator for component k+1, the same objects
										// as the typed fields.
										this.e3iter = new System.Collections.Generic.IEnumerator<int>[3];
										this.tables3id = new ulong[3][];
										e3c1iter = new IndexEnumerator<E3C1>();
										e3iter[0] = e3c1iter;
										e3c2iter = new IndexEnumerator<E3C2>();
										e3iter[1] = e3c2iter;
										e3c3iter = new IndexEnumerator<E3C3>();
										e3iter[2] = e3c3iter;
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
