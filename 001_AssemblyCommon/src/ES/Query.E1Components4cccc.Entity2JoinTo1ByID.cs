/*
 * Runs prepared join queries over component tables. Each Exec call does four things in order. It
 * selects the tables for the first entity's four components and for the second entity's components
 * from caller-supplied state objects. It gathers their rows into pooled buffers and turns the
 * first entity's rows into join values. Then it hands each matched pair of rows, by reference, to
 * a caller callback. The builder path runs from Entity2JoinTo1ByID.Components to E2Components1c,
 * whose Prepare builds a Prepared holding reusable index enumerators and whose JoinTo1 starts a
 * third-entity step. A Prepared keeps its enumerators and id slots in fields that every Exec
 * overwrites, so one instance carries the state of one Exec at a time. Pooled buffers come from
 * the QueryExecutor, go back in finally blocks, and any failure is reported to the executor once
 * and rethrown as HandledException.
 */
using System;
using System.Collections.Generic;
using BEPUutilities;

namespace ES
{
	partial class Query
	{
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
		{
			public partial class E1Components4cccc<E1C1, E1C2, E1C3, E1C4> where E1C1 : IComponent, new() where E1C2 : IComponent, new() where E1C3 : IComponent, new() where E1C4 : IComponent, new() {

				public partial class Entity2JoinTo1By4<TS2> where TS2 : new() {

					//test 4 components per entity
					public partial class E2Components4cccc<E2C1, E2C2, E2C3, E2C4> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() {
						public partial class Prepared {
							/// <summary>
							/// Exec checks every component table in turn and returns with no
							/// callback as soon as one enumerator has no row to move to. These
							/// checks come before any buffer is rented, so the early returns leave
							/// nothing to give back to the executor.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Processor f) 
							{
								// The e1 table selectors are reached through the parent join step,
								// so this Prepared keeps no copy of them.
								var e1cc = e2c.parent;
								var e1c = e1cc.e1c;

								var e1t1 = e1c.table1(ts1);
								// The id array of each selected table is stored per component
								// slot, and GatherEntity later reads these slots together with the
								// iterator array.
								tables1id[0] = e1t1.ids;
								// Reset points the enumerator at this call's table; the MoveNext
								// that follows tells whether the table has any row at all.
								e1c1iter.Reset(e1t1);
								if(!e1c1iter.MoveNext())
									return;


								var e1t2 = e1c.table2(ts1);
								tables1id[1] = e1t2.ids;
								e1c2iter.Reset(e1t2);
								if(!e1c2iter.MoveNext())
									return;


								var e1t3 = e1c.table3(ts1);
								tables1id[2] = e1t3.ids;
								e1c3iter.Reset(e1t3);
								if(!e1c3iter.MoveNext())
									return;


								var e1t4 = e1c.table4(ts1);
								tables1id[3] = e1t4.ids;
								e1c4iter.Reset(e1t4);
								if(!e1c4iter.MoveNext())
									return;

								// The e2 tables are selected from ts2 rather than ts1, so the two
								// entities can come from different state objects.
								var e2t1 = e2c.table1(ts2);
								tables2id[0] = e2t1.ids;
								e2c1iter.Reset(e2t1);
								if(!e2c1iter.MoveNext())
									return;


								var e2t2 = e2c.table2(ts2);
								tables2id[1] = e2t2.ids;
								e2c2iter.Reset(e2t2);
								if(!e2c2iter.MoveNext())
									return;


								var e2t3 = e2c.table3(ts2);
								tables2id[2] = e2t3.ids;
								e2c3iter.Reset(e2t3);
								if(!e2c3iter.MoveNext())
									return;


								var e2t4 = e2c.table4(ts2);
								tables2id[3] = e2t4.ids;
								e2c4iter.Reset(e2t4);
								if(!e2c4iter.MoveNext())
									return;

								// One index list is rented per component, 4 for e1 and 4 for e2;
								// the release calls in the outer finally pass the same counts.
								var e1idxbuff = queryExecutor.GetIdxBufferList(4);
								var e2idxbuff = queryExecutor.GetIdxBufferList(4);
								var tables1idbuff = queryExecutor.GetIDBuffer();
								var tables2idbuff = queryExecutor.GetIDBuffer();
								try
								{

									// GatherEntity fills tables1idbuff with e1 entity ids and
									// e1idxbuff[k] with the matching row of component table k, and
									// returns how many it wrote. Gathered row n is therefore id
									// tables1idbuff[n] with component k data at e1idxbuff[k][n].
									int e1count = QueryExecutor.GatherEntity(tables1idbuff, e1idxbuff, tables1id, e1iter);
									int e2count = QueryExecutor.GatherEntity(tables2idbuff, e2idxbuff, tables2id, e2iter);
									
									//if any available data, join and process it
									if(e1count + e2count > 0) {
										// The join buffers are rented only when the summed count
										// is above zero, and they get their own try so they go
										// back before the id buffers do.
										var entityIDs = queryExecutor.GetIDBuffer();
										var joinidxe1flat = queryExecutor.GetIdxBuffer();
										var joinidxe2flat = queryExecutor.GetIdxBuffer();
										var e1multijoin = queryExecutor.GetJoinIdxBuffer();
										var e2multijoin = queryExecutor.GetJoinIdxBuffer();
										
										try
										{
											//initialize 
											for(int i=0; i<e1count; i++) {
												// Column 0 of e1multijoin starts as the identity
												// map, gathered row i to i, before FillReferences
												// reads it.
												e1multijoin[i,0] = i;
											}
											// FillReferences receives the fourth e1 component's
											// data, its gathered row indices and the parent's key
											// selector, and fills entityIDs with the values that
											// Join compares against the e2 ids. The loop below
											// reads e2multijoin[n,0] as the gathered e1 row behind
											// entityIDs slot n.
											queryExecutor.FillReferences(entityIDs, e1count, e1multijoin, e2multijoin, 0, e1t4.data, e1idxbuff[3], e2c.parent.key, 1);

											//join
											int joinCount = QueryExecutor.Join(entityIDs, e1count, tables2idbuff, e2count, joinidxe1flat, joinidxe2flat);
											// Join writes matched pairs into joinidxe1flat
											// (positions in entityIDs) and joinidxe2flat
											// (positions in tables2idbuff) and returns the pair
											// count. Example: if pair 0 is (2, 7) and
											// e2multijoin[2,0] is 5, f gets id tables1idbuff[5]
											// with e1t1.data[e1idxbuff[0][5]] and the other e1
											// components, plus id tables2idbuff[7] with
											// e2t1.data[e2idxbuff[0][7]].
											for(int i=0; i<joinCount; i++) {
												int e1idx = joinidxe1flat[i];
												int e1idxX = e2multijoin[e1idx, 0];
												int e2idx = joinidxe2flat[i];
												// Each argument is a ref to a table array element,
												// so any write f makes lands directly in component
												// storage; f runs once for every pair Join returned.
												f(tables1idbuff[e1idxX], ref e1t1.data[e1idxbuff[0][e1idxX]], ref e1t2.data[e1idxbuff[1][e1idxX]], ref e1t3.data[e1idxbuff[2][e1idxX]], ref e1t4.data[e1idxbuff[3][e1idxX]], tables2idbuff[e2idx], ref e2t1.data[e2idxbuff[0][e2idx]], ref e2t2.data[e2idxbuff[1][e2idx]], ref e2t3.data[e2idxbuff[2][e2idx]], ref e2t4.data[e2idxbuff[3][e2idx]]);
											}
										
										} catch(QueryExecutor.HandledException) {
											// An exception already reported is passed on
											// unchanged, so the handler runs only once for a
											// single failure.
											throw;
										} catch(Exception e) {
											queryExecutor.HandleException(e);
											// Other exceptions, including ones thrown by f, go to
											// the executor's handler first and then leave wrapped
											// in HandledException.
											throw new QueryExecutor.HandledException(e);
										} finally {
											// Join buffers are returned in reverse order of
											// renting, whether the loop finished or threw.
											queryExecutor.ReleaseJoinIdxBuffer(e2multijoin);
											queryExecutor.ReleaseJoinIdxBuffer(e1multijoin);
											queryExecutor.ReleaseIdxBuffer(joinidxe2flat);
											queryExecutor.ReleaseIdxBuffer(joinidxe1flat);
											queryExecutor.ReleaseIDBuffer(entityIDs);
										}
									}
								} catch(QueryExecutor.HandledException) {
									// Errors from gathering or from renting join buffers are
									// caught here; a HandledException coming from the inner block
									// passes through without a second report.
									throw;
								} catch(Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								} finally {
									//release id buffers
									queryExecutor.ReleaseIDBuffer(tables2idbuff);
									queryExecutor.ReleaseIDBuffer(tables1idbuff);
									// Each list release repeats the count used when renting it, 4
									// for both entities here.
									queryExecutor.ReleaseIdxBufferList(e2idxbuff, 4);
									queryExecutor.ReleaseIdxBufferList(e1idxbuff, 4);
								}
							}
							
							/// <summary>
							/// Callback for one joined pair: the e1 id with its four components,
							/// then the e2 id with its four components, all as refs into the
							/// tables.
							/// </summary>
							public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4);

						}
					}

					//test 1 components per entity
					public class E2Components1c<E2C1> where E2C1 : IComponent, new() {
						/// <summary>
						/// Join step this e2 component hangs off; Prepared reaches the e1 selectors
						/// through it.
						/// </summary>
						public Entity2JoinTo1By4<TS2> parent;
						/// <summary>
						/// Selects the e2 component table from the second state object on each
						/// Exec.
						/// </summary>
						public Func<TS2, Table<E2C1>> table1;
						public E2Components1c(Entity2JoinTo1By4<TS2> parent, Func<TS2, Table<E2C1>> table1) {
							this.parent = parent;
							this.table1 = table1;
						}
						/// <summary>
						/// Prepare allocates the enumerators once so that repeated Exec calls reuse
						/// them; the executor given here supplies every pooled buffer and the error
						/// handling.
						/// </summary>
						public E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor) 
						{ 
							return new E2Components1c<E2C1>.Prepared(queryExecutor, this);
						}

						public class Prepared {
							public QueryExecutor queryExecutor;
							public E2Components1c<E2C1> e2c;
							//Active iterators for both e1 and e2
							private System.Collections.Generic.IEnumerator<Int32>[] e1iter;
							/// <summary>
							/// One id array per e1 component, refilled by every Exec from the
							/// selected tables and handed to GatherEntity with e1iter.
							/// </summary>
							private UInt64[][] tables1id;

							//e1 components begin
							private IndexEnumerator<E1C1> e1c1iter;
							private IndexEnumerator<E1C2> e1c2iter;
							private IndexEnumerator<E1C3> e1c3iter;
							private IndexEnumerator<E1C4> e1c4iter;
							//e1 components end

							private System.Collections.Generic.IEnumerator<Int32>[] e2iter;
							private UInt64[][] tables2id;
							//e2 components begin
							private IndexEnumerator<E2C1> e2c1iter;
							//e2 components end
							public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;

								var e1c = e2c.parent.e1c;
								// Slot k of e1iter holds the enumerator for component k, the same
								// order Exec fills tables1id in, so the two arrays passed to
								// GatherEntity line up.
								e1iter = new System.Collections.Generic.IEnumerator<Int32>[4];
								tables1id = new UInt64[4][];

								e1c1iter = new IndexEnumerator<E1C1>();
								e1iter[0] = e1c1iter;


								e1c2iter = new IndexEnumerator<E1C2>();
								e1iter[1] = e1c2iter;


								e1c3iter = new IndexEnumerator<E1C3>();
								e1iter[2] = e1c3iter;


								e1c4iter = new IndexEnumerator<E1C4>();
								e1iter[3] = e1c4iter;

								// The e2 side has one component, so both its arrays have length 1.
								e2iter = new System.Collections.Generic.IEnumerator<Int32>[1];
								tables2id = new UInt64[1][];

								e2c1iter = new IndexEnumerator<E2C1>();
								e2iter[0] = e2c1iter;
							}

							/// <summary>
							/// Same flow as the four-component Exec with a single e2 table; all
							/// four e1 tables are still fetched and checked before the e2 table.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Processor f) 
							{
								var e1c = e2c.parent.e1c;

								var e1t1 = e1c.table1(ts1);
								tables1id[0] = e1t1.ids;
								e1c1iter.Reset(e1t1);
								if(!e1c1iter.MoveNext())
									return;


								var e1t2 = e1c.table2(ts1);
								tables1id[1] = e1t2.ids;
								e1c2iter.Reset(e1t2);
								if(!e1c2iter.MoveNext())
									return;


								var e1t3 = e1c.table3(ts1);
								tables1id[2] = e1t3.ids;
								e1c3iter.Reset(e1t3);
								if(!e1c3iter.MoveNext())
									return;


								var e1t4 = e1c.table4(ts1);
								tables1id[3] = e1t4.ids;
								e1c4iter.Reset(e1t4);
								if(!e1c4iter.MoveNext())
									return;

								var e2t1 = e2c.table1(ts2);
								tables2id[0] = e2t1.ids;
								e2c1iter.Reset(e2t1);
								if(!e2c1iter.MoveNext())
									return;

								var e1idxbuff = queryExecutor.GetIdxBufferList(4);
								// The count of 1 matches the single e2 component and has to equal
								// the count given to ReleaseIdxBufferList in the finally block.
								var e2idxbuff = queryExecutor.GetIdxBufferList(1);
								var tables1idbuff = queryExecutor.GetIDBuffer();
								var tables2idbuff = queryExecutor.GetIDBuffer();
								try
								{
									int e1count = QueryExecutor.GatherEntity(tables1idbuff, e1idxbuff, tables1id, e1iter);
									int e2count = QueryExecutor.GatherEntity(tables2idbuff, e2idxbuff, tables2id, e2iter);

									//if any available data, join and process it
									if(e1count + e2count > 0) {
										var entityIDs = queryExecutor.GetIDBuffer();
										var joinidxe1flat = queryExecutor.GetIdxBuffer();
										var joinidxe2flat = queryExecutor.GetIdxBuffer();
										var e1multijoin = queryExecutor.GetJoinIdxBuffer();
										var e2multijoin = queryExecutor.GetJoinIdxBuffer();

										try
										{
											//initialize 
											for(int i=0; i<e1count; i++) {
												e1multijoin[i,0] = i;
											}
											// Join values are still built from the fourth e1
											// component and the parent's key selector, as in the
											// four-component Exec.
											queryExecutor.FillReferences(entityIDs, e1count, e1multijoin, e2multijoin, 0, e1t4.data, e1idxbuff[3], e2c.parent.key, 1);

											//join
											int joinCount = QueryExecutor.Join(entityIDs, e1count, tables2idbuff, e2count, joinidxe1flat, joinidxe2flat);
											for(int i=0; i<joinCount; i++) {
												int e1idx = joinidxe1flat[i];
												int e1idxX = e2multijoin[e1idx, 0];
												int e2idx = joinidxe2flat[i];
												// f receives only one e2 component here, matching
												// this class's seven-parameter Processor.
												f(tables1idbuff[e1idxX], ref e1t1.data[e1idxbuff[0][e1idxX]], ref e1t2.data[e1idxbuff[1][e1idxX]], ref e1t3.data[e1idxbuff[2][e1idxX]], ref e1t4.data[e1idxbuff[3][e1idxX]], tables2idbuff[e2idx], ref e2t1.data[e2idxbuff[0][e2idx]]);
											}

										} catch(QueryExecutor.HandledException) {
											throw;
										} catch(Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											queryExecutor.ReleaseJoinIdxBuffer(e2multijoin);
											queryExecutor.ReleaseJoinIdxBuffer(e1multijoin);
											queryExecutor.ReleaseIdxBuffer(joinidxe2flat);
											queryExecutor.ReleaseIdxBuffer(joinidxe1flat);
											queryExecutor.ReleaseIDBuffer(entityIDs);
										}
									}
								} catch(QueryExecutor.HandledException) {
									throw;
								} catch(Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								} finally {
									//release id buffers
									queryExecutor.ReleaseIDBuffer(tables2idbuff);
									queryExecutor.ReleaseIDBuffer(tables1idbuff);
									queryExecutor.ReleaseIdxBufferList(e2idxbuff, 1);
									queryExecutor.ReleaseIdxBufferList(e1idxbuff, 4);
								}
							}

							/// <summary>
							/// Callback for one joined pair: the e1 id with four components, then
							/// the e2 id with its single component, each as a ref.
							/// </summary>
							public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, UInt64 e2id, ref E2C1 e2c1);
						}
					}
				}
				
				//test 2 entities per query
				public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
					/// <summary>
					/// The e1 query step whose four table selectors this join and every later step
					/// read.
					/// </summary>
					public E1Components4cccc<E1C1, E1C2, E1C3, E1C4> e1c;
					public Entity2JoinTo1ByID(E1Components4cccc<E1C1, E1C2, E1C3, E1C4> e1c) {
						this.e1c = e1c;
					}

					/// <summary>
					/// Starts the e2 side of this join with a single component table selected from
					/// TS2.
					/// </summary>
					public E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1) where E2C1 : IComponent, new()
					{
						return new E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>(this, table1);
					}
					
					//test 1 components per entity, _: prefix is a tag for entity this component belongs to (e1, e2, e3, e4, ...)
					public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
						public E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2> parent;
						public Func<TS2, Table<E2C1>> table1;
						public E2Components1c(E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1) {
							this.parent = parent;
							this.table1 = table1;
						}
						public E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor) 
						{ 
							return new E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Prepared(queryExecutor, this);
						}

						/// <summary>
						/// Begins a third-entity step that stores a TS1 table selector for E1C1 and
						/// a function from E1C1 to UInt64 next to this e2 step.
						/// </summary>
						public E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> JoinTo1<TS3>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, UInt64> key) where TS3 : new() 
						{
							return new Entity3JoinTo1By1<TS3>(this, joinTable, key);
						} 						

						public class Prepared {
							public QueryExecutor queryExecutor;
							public E2Components1c<E2C1> e2c;
							//Active iterators for both e1 and e2
							private System.Collections.Generic.IEnumerator<Int32>[] e1iter;
							private UInt64[][] tables1id;

							//e1 components begin
							private IndexEnumerator<E1C1> e1c1iter;
							private IndexEnumerator<E1C2> e1c2iter;
							private IndexEnumerator<E1C3> e1c3iter;
							private IndexEnumerator<E1C4> e1c4iter;
							//e1 components end

							private System.Collections.Generic.IEnumerator<Int32>[] e2iter;
							private UInt64[][] tables2id;
							//e2 components begin
							private IndexEnumerator<E2C1> e2c1iter;
							//e2 components end
							public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c) {
								this.queryExecutor = queryExecutor;
								this.e2c = e2c;

								var e1c = e2c.parent.e1c;
								e1iter = new System.Collections.Generic.IEnumerator<Int32>[4];
								tables1id = new UInt64[4][];

								e1c1iter = new IndexEnumerator<E1C1>();
								e1iter[0] = e1c1iter;


								e1c2iter = new IndexEnumerator<E1C2>();
								e1iter[1] = e1c2iter;


								e1c3iter = new IndexEnumerator<E1C3>();
								e1iter[2] = e1c3iter;


								e1c4iter = new IndexEnumerator<E1C4>();
								e1iter[3] = e1c4iter;

								e2iter = new System.Collections.Generic.IEnumerator<Int32>[1];
								tables2id = new UInt64[1][];

								e2c1iter = new IndexEnumerator<E2C1>();
								e2iter[0] = e2c1iter;
							}

							/// <summary>
							/// Exec differs from the By4 variant only in how the join values are
							/// built.
							/// </summary>
							public void Exec(TS1 ts1, TS2 ts2, Processor f) 
							{
								var e1c = e2c.parent.e1c;

								var e1t1 = e1c.table1(ts1);
								tables1id[0] = e1t1.ids;
								e1c1iter.Reset(e1t1);
								if(!e1c1iter.MoveNext())
									return;


								var e1t2 = e1c.table2(ts1);
								tables1id[1] = e1t2.ids;
								e1c2iter.Reset(e1t2);
								if(!e1c2iter.MoveNext())
									return;


								var e1t3 = e1c.table3(ts1);
								tables1id[2] = e1t3.ids;
								e1c3iter.Reset(e1t3);
								if(!e1c3iter.MoveNext())
									return;


								var e1t4 = e1c.table4(ts1);
								tables1id[3] = e1t4.ids;
								e1c4iter.Reset(e1t4);
								if(!e1c4iter.MoveNext())
									return;

								var e2t1 = e2c.table1(ts2);
								tables2id[0] = e2t1.ids;
								e2c1iter.Reset(e2t1);
								if(!e2c1iter.MoveNext())
									return;

								var e1idxbuff = queryExecutor.GetIdxBufferList(4);
								var e2idxbuff = queryExecutor.GetIdxBufferList(1);
								var tables1idbuff = queryExecutor.GetIDBuffer();
								var tables2idbuff = queryExecutor.GetIDBuffer();
								try
								{
									int e1count = QueryExecutor.GatherEntity(tables1idbuff, e1idxbuff, tables1id, e1iter);
									int e2count = QueryExecutor.GatherEntity(tables2idbuff, e2idxbuff, tables2id, e2iter);

									//if any available data, join and process it
									if(e1count + e2count > 0) {
										var entityIDs = queryExecutor.GetIDBuffer();
										var joinidxe1flat = queryExecutor.GetIdxBuffer();
										var joinidxe2flat = queryExecutor.GetIdxBuffer();
										var e1multijoin = queryExecutor.GetJoinIdxBuffer();
										var e2multijoin = queryExecutor.GetJoinIdxBuffer();

										try
										{
											//initialize 
											for(int i=0; i<e1count; i++) {
												e1multijoin[i,0] = i;
											}
											// FillIDReferences reads e1t1.ids through the first
											// component's gathered row indices, so e2 ids are
											// compared against e1's own entity ids rather than a
											// value taken from a component.
											queryExecutor.FillIDReferences(entityIDs, e1count, e1multijoin, e2multijoin, 0, e1t1.ids, e1idxbuff[0], 1);

											//join
											int joinCount = QueryExecutor.Join(entityIDs, e1count, tables2idbuff, e2count, joinidxe1flat, joinidxe2flat);
											for(int i=0; i<joinCount; i++) {
												int e1idx = joinidxe1flat[i];
												int e1idxX = e2multijoin[e1idx, 0];
												int e2idx = joinidxe2flat[i];
												f(tables1idbuff[e1idxX], ref e1t1.data[e1idxbuff[0][e1idxX]], ref e1t2.data[e1idxbuff[1][e1idxX]], ref e1t3.data[e1idxbuff[2][e1idxX]], ref e1t4.data[e1idxbuff[3][e1idxX]], tables2idbuff[e2idx], ref e2t1.data[e2idxbuff[0][e2idx]]);
											}

										} catch(QueryExecutor.HandledException) {
											throw;
										} catch(Exception e) {
											queryExecutor.HandleException(e);
											throw new QueryExecutor.HandledException(e);
										} finally {
											queryExecutor.ReleaseJoinIdxBuffer(e2multijoin);
											queryExecutor.ReleaseJoinIdxBuffer(e1multijoin);
											queryExecutor.ReleaseIdxBuffer(joinidxe2flat);
											queryExecutor.ReleaseIdxBuffer(joinidxe1flat);
											queryExecutor.ReleaseIDBuffer(entityIDs);
										}
									}
								} catch(QueryExecutor.HandledException) {
									throw;
								} catch(Exception e) {
									queryExecutor.HandleException(e);
									throw new QueryExecutor.HandledException(e);
								} finally {
									//release id buffers
									queryExecutor.ReleaseIDBuffer(tables2idbuff);
									queryExecutor.ReleaseIDBuffer(tables1idbuff);
									queryExecutor.ReleaseIdxBufferList(e2idxbuff, 1);
									queryExecutor.ReleaseIdxBufferList(e1idxbuff, 4);
								}
							}

							public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, UInt64 e2id, ref E2C1 e2c1);
						}
						
						public partial class Entity3JoinTo1By1<TS3> where TS3 : new() {
							/// <summary>
							/// The e2 step this third entity is attached to; the e3 Prepared walks
							/// from it back to the e1 step.
							/// </summary>
							public E2Components1c<E2C1> e2c;
							public Func<TS1, Table<E1C1>> joinTable;
							/// <summary>
							/// Maps an E1C1 component to a UInt64; stored with joinTable for this
							/// third-entity step.
							/// </summary>
							public Func<E1C1, UInt64> key;
							public Entity3JoinTo1By1(E2Components1c<E2C1> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, UInt64> key) {
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}

							/// <summary>
							/// Adds the single e3 component, selected from TS3.
							/// </summary>
							public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new()
							{
								return new E3Components1c<E3C1>(this, table1);
							}

							//test 1 components per entity, _: prefix is a tag for entity this component belongs to (e1, etc...)
							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
								public Entity3JoinTo1By1<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public E3Components1c(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
									this.parent = parent;
									this.table1 = table1;
								}
								public E3Components1c<E3C1>.Prepared Prepare(QueryExecutor queryExecutor) 
								{ 
									return new E3Components1c<E3C1>.Prepared(queryExecutor, this);
								}
								
								public partial class Prepared {
									public QueryExecutor queryExecutor;
									public E3Components1c<E3C1> e3c;
									//Active iterators for both e1 and e2
									private System.Collections.Generic.IEnumerator<Int32>[] e1iter;
									private UInt64[][] tables1id;

									//e1 components begin
									private IndexEnumerator<E1C1> e1c1iter;
									private IndexEnumerator<E1C2> e1c2iter;
									private IndexEnumerator<E1C3> e1c3iter;
									private IndexEnumerator<E1C4> e1c4iter;
									//e1 components end

									private System.Collections.Generic.IEnumerator<Int32>[] e2iter;
									private UInt64[][] tables2id;
									//e2 components begin
									private IndexEnumerator<E2C1> e2c1iter;
									//e2 components end

									private System.Collections.Generic.IEnumerator<Int32>[] e3iter;
									/// <summary>
									/// The third entity gets its own iterator and id-slot arrays,
									/// length 1 for its one component.
									/// </summary>
									private UInt64[][] tables3id;
									//e3 components begin
									private IndexEnumerator<E3C1> e3c1iter;
									//e3 components end
									public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;
										// All three sides get fresh enumerators here, in the same
										// component order Exec uses for the two-entity Prepared.
										e1iter = new System.Collections.Generic.IEnumerator<Int32>[4];
										tables1id = new UInt64[4][];


										e1c1iter = new IndexEnumerator<E1C1>();
										e1iter[0] = e1c1iter;


										e1c2iter = new IndexEnumerator<E1C2>();
										e1iter[1] = e1c2iter;


										e1c3iter = new IndexEnumerator<E1C3>();
										e1iter[2] = e1c3iter;


										e1c4iter = new IndexEnumerator<E1C4>();
										e1iter[3] = e1c4iter;

										e2iter = new System.Collections.Generic.IEnumerator<Int32>[1];
										tables2id = new UInt64[1][];


										e2c1iter = new IndexEnumerator<E2C1>();
										e2iter[0] = e2c1iter;

										e3iter = new System.Collections.Generic.IEnumerator<Int32>[1];
										tables3id = new UInt64[1][];


										e3c1iter = new IndexEnumerator<E3C1>();
										e3iter[0] = e3c1iter;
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
