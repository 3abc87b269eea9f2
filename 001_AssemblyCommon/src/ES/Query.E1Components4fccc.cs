/*
 * Runs single-entity queries over three or four component tables of a TS1 storage, one variant
 * taking a predicate for its first table. Each query object stores table selectors, and Prepare
 * builds a Prepared holding one enumerator per table. Exec then resets the enumerators against the
 * current storage and stops early if any table is empty. Otherwise it rents buffers, lets
 * GatherEntity collect the matching rows, and invokes the processor with refs into each table's
 * data. E1Components3ccc also starts joins, either by a key over its third component or by id.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ES {
	public partial class Query {
		public partial class Entity1JoinTo0By0<TS1>
		where TS1 : new() {
			public partial class E1Components3fcc<E1C1, E1C2, E1C3>
			where E1C1 : IComponent, new()
			where E1C2 : IComponent, new()
			where E1C3 : IComponent, new() {
				public partial class Prepared {
					/// <summary>
					/// Processor for the three-component variant whose first table takes a
					/// predicate. Components arrive by ref, so writes land in the tables.
					/// </summary>
					public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3);

					/// <summary>
					/// Follows the same flow as E1Components3ccc.Prepared.Exec, using fields
					/// declared in another part of this class.
					/// </summary>
					public void Exec(TS1 ts1, Processor f) {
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
						var e1idxBuffers = queryExecutor.GetIdxBufferList(3);
						var e1idBuffer = queryExecutor.GetIDBuffer();
						try {
							// Row i of the gathered result is entity e1idBuffer[i], and
							// e1idxBuffers[k][i] indexes table k's data.
							int e1count = QueryExecutor.GatherEntity(e1idBuffer, e1idxBuffers, tables1id, e1iter);
							for (int i = 0; i < e1count; i++) {
								f.Invoke(e1idBuffer[i], ref table1.data[e1idxBuffers[0][i]], ref table2.data[e1idxBuffers[1][i]], ref table3.data[e1idxBuffers[2][i]]);
							}
						} catch (QueryExecutor.HandledException) {
							// An exception that has already been reported passes through without
							// being reported again.
							throw;
						} catch (System.Exception e) {
							queryExecutor.HandleException(e);
							throw new QueryExecutor.HandledException(e);
						} finally {
							// Buffers go back in the finally block whether Exec ends normally or
							// by throwing.
							queryExecutor.ReleaseIDBuffer(e1idBuffer);
							queryExecutor.ReleaseIdxBufferList(e1idxBuffers, 3);
						}
					}
				}
			}
			public partial class E1Components3ccc<E1C1, E1C2, E1C3>
			where E1C1 : IComponent, new()
			where E1C2 : IComponent, new()
			where E1C3 : IComponent, new() {
				public partial class Prepared {
					public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3);
					public QueryExecutor queryExecutor;
					public E1Components3ccc<E1C1, E1C2, E1C3> e1c;
					/// <summary>
					/// Slot k holds the same enumerator as field e1c{k+1}iter and pairs with
					/// tables1id[k], in the form GatherEntity takes.
					/// </summary>
					IEnumerator<int>[] e1iter;
					ulong[][] tables1id;
					IndexEnumerator<E1C1> /*!*/ e1c1iter;
					IndexEnumerator<E1C2> /*!*/ e1c2iter;
					IndexEnumerator<E1C3> /*!*/ e1c3iter;

					public Prepared(QueryExecutor queryExecutor, E1Components3ccc<E1C1, E1C2, E1C3> e1c) {
						this.queryExecutor = queryExecutor;
						this.e1c = e1c;
						// The length of 3 must equal the count given to GetIdxBufferList and
						// ReleaseIdxBufferList in Exec.
						e1iter = new IEnumerator<int>[3];
						tables1id = new ulong[3][];
						this.e1c1iter = new IndexEnumerator<E1C1>();
						this.e1iter[0] = e1c1iter;
						this.e1c2iter = new IndexEnumerator<E1C2>();
						this.e1iter[1] = e1c2iter;
						this.e1c3iter = new IndexEnumerator<E1C3>();
						this.e1iter[2] = e1c3iter;
					}

					/// <summary>
					/// May be called repeatedly. Each call overwrites tables1id and the enumerator
					/// state with data from ts1.
					/// </summary>
					public void Exec(TS1 ts1, Processor f) {
						Table<E1C1> table1 = e1c.table1(ts1);
						tables1id[0] = table1.ids;
						e1c1iter.Reset(table1);
						// Returning here happens before any buffer is rented, so nothing needs
						// releasing.
						if (!e1c1iter.MoveNext()) return;
						Table<E1C2> table2 = e1c.table2(ts1);
						tables1id[1] = table2.ids;
						e1c2iter.Reset(table2);
						if (!e1c2iter.MoveNext()) return;
						Table<E1C3> table3 = e1c.table3(ts1);
						tables1id[2] = table3.ids;
						e1c3iter.Reset(table3);
						if (!e1c3iter.MoveNext()) return;
						// Rented only after all three tables are known to have entries.
						var e1idxBuffers = queryExecutor.GetIdxBufferList(3);
						var e1idBuffer = queryExecutor.GetIDBuffer();
						try {
							int e1count = QueryExecutor.GatherEntity(e1idBuffer, e1idxBuffers, tables1id, e1iter);
							for (int i = 0; i < e1count; i++) {
								// The processor's writes go directly into table1.data, table2.data
								// and table3.data.
								f.Invoke(e1idBuffer[i], ref table1.data[e1idxBuffers[0][i]], ref table2.data[e1idxBuffers[1][i]], ref table3.data[e1idxBuffers[2][i]]);
							}
						} catch (QueryExecutor.HandledException) {
							throw;
						} catch (System.Exception e) {
							// Other exceptions, including ones thrown by the processor, are
							// reported once and wrapped so outer callers can recognize them.
							queryExecutor.HandleException(e);
							throw new QueryExecutor.HandledException(e);
						} finally {
							queryExecutor.ReleaseIDBuffer(e1idBuffer);
							// The count 3 matches the count used when the list was rented.
							queryExecutor.ReleaseIdxBufferList(e1idxBuffers, 3);
						}
					}
				}
			}
			public partial class E1Components4fccc<E1C1, E1C2, E1C3, E1C4>
			where E1C1 : IComponent, new()
			where E1C2 : IComponent, new()
			where E1C3 : IComponent, new()
			where E1C4 : IComponent, new() {
				public partial class Prepared {
					public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4);
					public QueryExecutor queryExecutor;
					public E1Components4fccc<E1C1, E1C2, E1C3, E1C4> e1c;
					IEnumerator<int>[] e1iter;
					ulong[][] tables1id;
					/// <summary>
					/// Slot 0 is the only filtered enumerator. The other three are plain
					/// IndexEnumerators.
					/// </summary>
					FilteredIndexEnumerator<E1C1> /*!*/ e1c1iter;
					IndexEnumerator<E1C2> /*!*/ e1c2iter;
					IndexEnumerator<E1C3> /*!*/ e1c3iter;
					IndexEnumerator<E1C4> /*!*/ e1c4iter;

					public Prepared(QueryExecutor queryExecutor, E1Components4fccc<E1C1, E1C2, E1C3, E1C4> e1c) {
						this.queryExecutor = queryExecutor;
						this.e1c = e1c;
						e1iter = new IEnumerator<int>[4];
						tables1id = new ulong[4][];
						// The predicate is captured here, so changing e1c.filter1 later does not
						// affect an existing Prepared.
						this.e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
						this.e1iter[0] = e1c1iter;
						this.e1c2iter = new IndexEnumerator<E1C2>();
						this.e1iter[1] = e1c2iter;
						this.e1c3iter = new IndexEnumerator<E1C3>();
						this.e1iter[2] = e1c3iter;
						this.e1c4iter = new IndexEnumerator<E1C4>();
						this.e1iter[3] = e1c4iter;
					}

					public void Exec(TS1 ts1, Processor f) {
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
						Table<E1C4> table4 = e1c.table4(ts1);
						tables1id[3] = table4.ids;
						e1c4iter.Reset(table4);
						if (!e1c4iter.MoveNext()) return;
						// Four lists, one per table, matching the four enumerator slots.
						var e1idxBuffers = queryExecutor.GetIdxBufferList(4);
						var e1idBuffer = queryExecutor.GetIDBuffer();
						try {
							int e1count = QueryExecutor.GatherEntity(e1idBuffer, e1idxBuffers, tables1id, e1iter);
							for (int i = 0; i < e1count; i++) {
								f.Invoke(e1idBuffer[i], ref table1.data[e1idxBuffers[0][i]], ref table2.data[e1idxBuffers[1][i]], ref table3.data[e1idxBuffers[2][i]], ref table4.data[e1idxBuffers[3][i]]);
							}
						} catch (QueryExecutor.HandledException) {
							throw;
						} catch (System.Exception e) {
							queryExecutor.HandleException(e);
							throw new QueryExecutor.HandledException(e);
						} finally {
							queryExecutor.ReleaseIDBuffer(e1idBuffer);
							queryExecutor.ReleaseIdxBufferList(e1idxBuffers, 4);
						}
					}
				}
				public Entity1JoinTo0By0<TS1> parent;
				public Func<TS1, Table<E1C1>> table1;
				public Func<E1C1, bool> filter1;
				public Func<TS1, Table<E1C2>> table2;
				public Func<TS1, Table<E1C3>> table3;
				public Func<TS1, Table<E1C4>> table4;
				public E1Components4fccc(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3, Func<TS1, Table<E1C4>> table4) {
					// The selectors and filter1 are stored and only used when Prepare and Exec
					// run.
					this.parent = parent;
					this.table1 = table1;
					this.filter1 = filter1;
					this.table2 = table2;
					this.table3 = table3;
					this.table4 = table4;
				}
				public Prepared Prepare(QueryExecutor queryExecutor) {
					return new Prepared(queryExecutor, this);
				}
			}
			public partial class E1Components3ccc<E1C1, E1C2, E1C3> {
				public Entity1JoinTo0By0<TS1> parent;
				public Func<TS1, Table<E1C1>> table1;
				public Func<TS1, Table<E1C2>> table2;
				public Func<TS1, Table<E1C3>> table3;
				public E1Components3ccc(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3) {
					this.parent = parent;
					this.table1 = table1;
					this.table2 = table2;
					this.table3 = table3;
				}
				/// <summary>
				/// Each call creates a new Prepared with its own enumerators and index arrays.
				/// </summary>
				public Prepared Prepare(QueryExecutor queryExecutor) {
					return new Prepared(queryExecutor, this);
				}
				/// <summary>
				/// Both arguments are stored on the returned object. The key is later applied to
				/// this query's third component to pair its entities with entities of TS2.
				/// </summary>
				public Entity2JoinTo1By3<TS2> Join<TS2>(Func<TS1, Table<E1C3>> joinTable, Func<E1C3, ulong> key)
				where TS2 : new() {
					return new Entity2JoinTo1By3<TS2>(this, joinTable, key);
				}
				/// <summary>
				/// This overload takes no key and passes only this query to the returned object.
				/// </summary>
				public Entity2JoinTo1ByID<TS2> Join<TS2>()
				where TS2 : new() {
					return new Entity2JoinTo1ByID<TS2>(this);
				}
			}
		}
	}
}
