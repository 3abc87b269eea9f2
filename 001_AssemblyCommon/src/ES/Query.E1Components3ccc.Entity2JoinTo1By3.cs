/*
 * Runs a two-entity join query in which each entity matched by a three-component query is paired
 * with entities matched by one to five components of a second storage. Entity2JoinTo1By3 holds the
 * entity-1 query and a key function over its third component, and each Components overload wraps
 * it with table selectors over TS2. Prepare builds enumerators once, and Exec then gathers
 * matching rows from both sides, pairs them through QueryExecutor.FillReferences and
 * QueryExecutor.Join, and calls a processor for each pair. Every scratch buffer is rented from the
 * QueryExecutor and returned in finally blocks, and failures are reported once and rethrown as
 * HandledException.
 */
namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1>
		where TS1 : new() {
			public partial class E1Components3ccc<E1C1, E1C2, E1C3> {
				public partial class Entity2JoinTo1By3<TS2>
				where TS2 : new() {
					public E1Components3ccc<E1C1, E1C2, E1C3> e1c;
					public System.Func<TS1, Table<E1C3>> joinTable;
					public System.Func<E1C3, ulong> key;
					public Entity2JoinTo1By3(E1Components3ccc<E1C1, E1C2, E1C3> e1c, System.Func<TS1, Table<E1C3>> joinTable, System.Func<E1C3, ulong> key) {
						// Kept so Exec can reach the entity-1 tables through e1c and can pass key
						// to FillReferences. Key is applied to entity-1's third component.
						this.e1c = e1c;
						this.joinTable = joinTable;
						this.key = key;
					}
					public E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2)
					where E2C1 : IComponent, new()
					where E2C2 : IComponent, new() {
						return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
					}
					public E2Components3ccc<E2C1, E2C2, E2C3> Components<E2C1, E2C2, E2C3>(System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3)
					where E2C1 : IComponent, new()
					where E2C2 : IComponent, new()
					where E2C3 : IComponent, new() {
						return new E2Components3ccc<E2C1, E2C2, E2C3>(this, table1, table2, table3);
					}
					public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> Components<E2C1, E2C2, E2C3, E2C4>(System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3, System.Func<TS2, Table<E2C4>> table4)
					where E2C1 : IComponent, new()
					where E2C2 : IComponent, new()
					where E2C3 : IComponent, new()
					where E2C4 : IComponent, new() {
						return new E2Components4cccc<E2C1, E2C2, E2C3, E2C4>(this, table1, table2, table3, table4);
					}
					public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> Components<E2C1, E2C2, E2C3, E2C4, E2C5>(System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3, System.Func<TS2, Table<E2C4>> table4, System.Func<TS2, Table<E2C5>> table5)
					where E2C1 : IComponent, new()
					where E2C2 : IComponent, new()
					where E2C3 : IComponent, new()
					where E2C4 : IComponent, new()
					where E2C5 : IComponent, new() {
						return new E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>(this, table1, table2, table3, table4, table5);
					}
					public E2Components1c<E2C1> Components<E2C1>(System.Func<TS2, Table<E2C1>> table1)
					where E2C1 : IComponent, new() {
						return new E2Components1c<E2C1>(this, table1);
					}
					public E2Components1f<E2C1> Components<E2C1>(System.Func<TS2, Table<E2C1>> table1, System.Func<E2C1, bool> filter1)
					where E2C1 : IComponent, new() {
						return new E2Components1f<E2C1>(this, table1, filter1);
					}
					public partial class E2Components2cc<E2C1, E2C2>
					where E2C1 : IComponent, new()
					where E2C2 : IComponent, new() {
						public Entity2JoinTo1By3<TS2> parent;
						public System.Func<TS2, Table<E2C1>> table1;
						public System.Func<TS2, Table<E2C2>> table2;
						public E2Components2cc(Entity2JoinTo1By3<TS2> parent, System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2) {
							// The selectors run against the TS2 storage given to Exec, not at
							// construction, so one query object can serve different storages.
							this.parent = parent;
							this.table1 = table1;
							this.table2 = table2;
						}
						public Prepared Prepare(QueryExecutor queryExecutor) {
							// Builds the enumerators and index arrays once, so the returned object
							// can be executed repeatedly with no further setup.
							return new Prepared(queryExecutor, this);
						}
						public partial class Prepared {
							/// <summary>
							/// Components are passed by ref into the tables' data arrays, so writes
							/// made in the processor change the stored components in place.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
							public QueryExecutor queryExecutor;
							public E2Components2cc<E2C1, E2C2> e2c;
							/// <summary>
							/// Slot k holds the same object as the typed e1c{k+1}iter field, and it
							/// lines up with tables1id[k] and e1idxBuffers[k]. Resetting the typed
							/// field therefore also resets what GatherEntity enumerates.
							/// </summary>
							System.Collections.Generic.IEnumerator<int>[] e1iter;
							ulong[][] tables1id;
							IndexEnumerator<E1C1> /*!*/ e1c1iter;
							IndexEnumerator<E1C2> /*!*/ e1c2iter;
							IndexEnumerator<E1C3> /*!*/ e1c3iter;

							/// <summary>
							/// Entity-2 counterpart of the arrays above, with two slots in the same
							/// order as table1 and table2 of e2c.
							/// </summary>
							System.Collections.Generic.IEnumerator<int>[] e2iter;
							ulong[][] tables2id;
							IndexEnumerator<E2C1> /*!*/ e2c1iter;
							IndexEnumerator<E2C2> /*!*/ e2c2iter;

							public Prepared(QueryExecutor queryExecutor, E2Components2cc<E2C1, E2C2> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;
								E1Components3ccc<E1C1, E1C2, E1C3> e1c = e2c.parent.e1c;
								// The array length of 3 must equal the count passed to
								// GetIdxBufferList and ReleaseIdxBufferList for entity 1 in Exec.
								e1iter = new System.Collections.Generic.IEnumerator<int>[3];
								tables1id = new ulong[3][];
								this.e1c1iter = new IndexEnumerator<E1C1>();
								this.e1iter[0] = e1c1iter;
								this.e1c2iter = new IndexEnumerator<E1C2>();
								this.e1iter[1] = e1c2iter;
								this.e1c3iter = new IndexEnumerator<E1C3>();
								this.e1iter[2] = e1c3iter;

								// Two slots here, which matches GetIdxBufferList(2) and
								// ReleaseIdxBufferList(e2idxBuffers, 2) in Exec.
								e2iter = new System.Collections.Generic.IEnumerator<int>[2];
								tables2id = new ulong[2][];
								this.e2c1iter = new IndexEnumerator<E2C1>();
								this.e2iter[0] = e2c1iter;
								this.e2c2iter = new IndexEnumerator<E2C2>();
								this.e2iter[1] = e2c2iter;
							}
							/// <summary>
							/// Exec overwrites tables1id, tables2id and the enumerator state on
							/// each call, so those fields only ever describe the most recent call.
							/// </summary>
							public void Exec(TS1 /*!*/ ts1, TS2 /*!*/ ts2, Processor /*!*/ f) {
								Query.Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3> e1c = e2c.parent.e1c;

								// Each table's ids are recorded and its enumerator is reset. If
								// the table yields nothing, Exec returns before any buffer is
								// rented, so there is nothing to release.
								Table<E1C1> table1 = e1c.table1(ts1);
								tables1id[0] = table1.ids;
								e1c1iter.Reset(table1);
								if (!e1c1iter.MoveNext()) return;
								Table<E1C2> table2 = e1c.table2(ts1);
								tables1id[1] = table2.ids;
								e1c2iter.Reset(table2);
								if (!e1c2iter.MoveNext()) return;
								Table<E1C3> table3 = e1c.table3(ts1);
								tables1id[2] = table3.ids;
								e1c3iter.Reset(table3);
								if (!e1c3iter.MoveNext()) return;
								// Entity-2 tables come from ts2 through the selectors of e2c,
								// while the entity-1 tables above come from ts1.
								Table<E2C1> tTable1 = e2c.table1(ts2);
								tables2id[0] = tTable1.ids;
								e2c1iter.Reset(tTable1);
								if (!e2c1iter.MoveNext()) return;
								Table<E2C2> tTable2 = e2c.table2(ts2);
								tables2id[1] = tTable2.ids;
								e2c2iter.Reset(tTable2);
								if (!e2c2iter.MoveNext()) return;
								// Rented here, after every table is known to be non-empty, and
								// returned in the outer finally with the same list counts of 3 and
								// 2.
								var e1idxBuffers = queryExecutor.GetIdxBufferList(3);
								var e2idxBuffers = queryExecutor.GetIdxBufferList(2);
								var e1idBuffer = queryExecutor.GetIDBuffer();
								var e2idBuffer = queryExecutor.GetIDBuffer();
								try {
									// Each count is the number of gathered rows. Row i uses
									// e1idBuffer[i] as the entity id and e1idxBuffers[k][i] as the
									// index into table k's data.
									int e1count = QueryExecutor.GatherEntity(e1idBuffer, e1idxBuffers, tables1id, e1iter);
									int e2count = QueryExecutor.GatherEntity(e2idBuffer, e2idxBuffers, tables2id, e2iter);
									// The join stage is skipped only when both counts are zero.
									if (e1count + e2count > 0) {
										var fillBuffer = queryExecutor.GetIDBuffer();
										var joinBufferL = queryExecutor.GetIdxBuffer();
										var joinBufferR = queryExecutor.GetIdxBuffer();
										var e1id1idxBuffers = queryExecutor.GetJoinIdxBuffer();
										var e1id2idxBuffers = queryExecutor.GetJoinIdxBuffer();
										try {
											// Column 0 is seeded with the identity mapping. For
											// e1count = 3, rows 0, 1 and 2 hold 0, 1 and 2.
											for (int i = 0; i < e1count; i++) {
												e1id1idxBuffers[i, 0] = i;
											}
											// Reads entity-1's third components through
											// table3.data at the gathered indexes e1idxBuffers[2]
											// and applies the parent's key to them. The results go
											// into fillBuffer, which the next call matches against
											// e2idBuffer.
											queryExecutor.FillReferences(fillBuffer, e1count, e1id1idxBuffers, e1id2idxBuffers, 0, table3.data, e1idxBuffers[2], e2c.parent.key, 1);
											// Returns the number of pairs. Pair i is formed from
											// joinBufferL[i], a row of e1id2idxBuffers, and
											// joinBufferR[i], a gathered entity-2 row.
											int joinCount = QueryExecutor.Join(fillBuffer, e1count, e2idBuffer, e2count, joinBufferL, joinBufferR);
											for (int i = 0; i < joinCount; i++) {
												// With joinBufferL[0] = 1 and joinBufferR[0] = 4,
												// id1 is e1id2idxBuffers[1, 0], and the processor
												// gets e1idBuffer[id1] together with e2idBuffer[4]
												// and tTable1.data[e2idxBuffers[0][4]].
												int l = joinBufferL[i];
												int id1 = e1id2idxBuffers[l, 0];
												int id2 = joinBufferR[i];
												// One call per joined pair. An entity-1 row is
												// passed once for each entity-2 row it is paired
												// with.
												f(e1idBuffer[id1], ref table1.data[e1idxBuffers[0][id1]], ref table2.data[e1idxBuffers[1][id1]], ref table3.data[e1idxBuffers[2][id1]],
																	e2idBuffer[id2], ref tTable1.data[e2idxBuffers[0][id2]], ref tTable2.data[e2idxBuffers[1][id2]]);
											}
										} catch (QueryExecutor.HandledException) {
											// An exception that has already been reported is
											// passed on unchanged, so it is not reported twice.
											throw;
										} catch (System.Exception e) {
											// Any other exception, including one thrown by the
											// processor, is reported to the executor once and then
											// wrapped.
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											// The join buffers are returned in the reverse of
											// their rental order.
											queryExecutor.ReleaseJoinIdxBuffer(e1id2idxBuffers);
											queryExecutor.ReleaseJoinIdxBuffer(e1id1idxBuffers);
											queryExecutor.ReleaseIdxBuffer(joinBufferR);
											queryExecutor.ReleaseIdxBuffer(joinBufferL);
											queryExecutor.ReleaseIDBuffer(fillBuffer);
										}
									}
								} catch (QueryExecutor.HandledException) {
									// The inner block has already reported and wrapped the
									// exception, so the outer block only rethrows it.
									throw;
								} catch (System.Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								} finally {
									// These list counts must equal the counts used to rent the
									// lists.
									queryExecutor.ReleaseIDBuffer(e2idBuffer);
									queryExecutor.ReleaseIDBuffer(e1idBuffer);
									queryExecutor.ReleaseIdxBufferList(e2idxBuffers, 2);
									queryExecutor.ReleaseIdxBufferList(e1idxBuffers, 3);
								}
							}
						}
					}
					public partial class E2Components3ccc<E2C1, E2C2, E2C3>
					where E2C1 : IComponent, new()
					where E2C2 : IComponent, new()
					where E2C3 : IComponent, new() {
						public Entity2JoinTo1By3<TS2> parent;
						public System.Func<TS2, Table<E2C1>> table1;
						public System.Func<TS2, Table<E2C2>> table2;
						public System.Func<TS2, Table<E2C3>> table3;
						public E2Components3ccc(Entity2JoinTo1By3<TS2> parent, System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3) {
							// Stores the three TS2 selectors, which are evaluated against the
							// storage passed at execution time.
							this.parent = parent;
							this.table1 = table1;
							this.table2 = table2;
							this.table3 = table3;
						}
						public Prepared Prepare(QueryExecutor queryExecutor) {
							// Builds the enumerator arrays once for reuse.
							return new Prepared(queryExecutor, this);
						}
						public partial class Prepared {
							/// <summary>
							/// Same shape as the two-component processor, with a third entity-2
							/// component added by ref.
							/// </summary>
							public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3);
							public QueryExecutor queryExecutor;
							public E2Components3ccc<E2C1, E2C2, E2C3> /*!*/ e2c;
							System.Collections.Generic.IEnumerator<int>[] e1iter;
							ulong[][] tables1id;
							IndexEnumerator<E1C1> /*!*/ e1c1iter;
							IndexEnumerator<E1C2> /*!*/ e1c2iter;
							IndexEnumerator<E1C3> /*!*/ e1c3iter;

							System.Collections.Generic.IEnumerator<int>[] e2iter;
							ulong[][] tables2id;
							IndexEnumerator<E2C1> /*!*/ e2c1iter;
							IndexEnumerator<E2C2> /*!*/ e2c2iter;
							IndexEnumerator<E2C3> /*!*/ e2c3iter;

							public Prepared(QueryExecutor queryExecutor, E2Components3ccc<E2C1, E2C2, E2C3> /*!*/ e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;
								E1Components3ccc<E1C1, E1C2, E1C3> e1c = e2c.parent.e1c;
								e1iter = new System.Collections.Generic.IEnumerator<int>[3];
								tables1id = new ulong[3][];
								this.e1c1iter = new IndexEnumerator<E1C1>();
								this.e1iter[0] = e1c1iter;
								this.e1c2iter = new IndexEnumerator<E1C2>();
								this.e1iter[1] = e1c2iter;
								this.e1c3iter = new IndexEnumerator<E1C3>();
								this.e1iter[2] = e1c3iter;

								// Three entity-2 slots, one per selector. Slot order must match
								// table1, table2 and table3.
								e2iter = new System.Collections.Generic.IEnumerator<int>[3];
								tables2id = new ulong[3][];
								this.e2c1iter = new IndexEnumerator<E2C1>();
								this.e2iter[0] = e2c1iter;
								this.e2c2iter = new IndexEnumerator<E2C2>();
								this.e2iter[1] = e2c2iter;
								this.e2c3iter = new IndexEnumerator<E2C3>();
								this.e2iter[2] = e2c3iter;
							}
						}
					}
				}
			}
		}
	}
}
