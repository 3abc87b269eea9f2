/*
 * Builds typed join queries over component tables in stages: each nested generic class adds one
 * step and keeps a reference to the step before it, so a finished chain can walk back to every
 * entity's table selector and join key. The three-entity stage can end in a Prepared runner, or
 * extend to a fourth entity that is matched on the third entity's ids or carries a join table and
 * key. Prepared objects allocate their iterator holders once. Each Exec resolves the tables from
 * the caller's table-set objects, gathers every entity's ids and row positions into buffers rented
 * from the QueryExecutor, joins them stage by stage on ulong values, and calls the Processor with
 * ids and ref components for every combined match. Rented buffers are returned in finally blocks,
 * and exceptions not yet handled are reported to the executor and rethrown as HandledException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ES
{
	/// <summary>
	/// The 1 in Entity1Join... ist the entity of main table
	/// the 2... of Entity2Join... is the entity of the 2nd joined table meaning Tables.Entity(TS).Entity(ES)
	/// So Entity1Join0By0 means we have no join, but a filter, as we join T1 to T0 by 0 components, thats a filter
	/// 
	/// To distinguish all the created structs we flag each stage with an ASCII char block and suffix all type
	/// names with it:
	/// - T is Tables
	/// - E1C, E2D, E23E are entities component Type, the 1 in component 1C means number of components
	/// </summary>
	public partial class Query
	{
		/// <summary>
		/// stage 1 of the Query. 
		/// </summary>
		public partial class Entity1JoinTo0By0<TS1>
			where TS1 : new()
		{
			
			/// <summary>
			/// stage 2 of the Query. This stage defines the components for E1
			/// </summary>
			public partial class E1Components1c<E1C1>
				where E1C1 : IComponent , new()
			{

				
				public partial class Entity2JoinTo1By1<TS2>
					where TS2 : new()
				{

					public partial class E2Components1c<E2C1>
						where E2C1 : IComponent, new()
					{

						
						public partial class Entity3JoinTo2By1<TS3> where TS3 : new()
						{
							/// <summary>
							/// Ends the third-entity stage with two component tables instead of
							/// one; both selectors are passed on unchanged to the two-component
							/// stage, with this stage as its parent.
							/// </summary>
							public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(
								Func<TS3, Table<E3C1>> table1,
								Func<TS3, Table<E3C2>> table2
								)
								where E3C1 : IComponent , new()
								where E3C2 : IComponent , new()
							{
								return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>(this, table1, table2);
							}
							
							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
							{
								/// <summary>
								/// Back link to the third-entity join stage; runners follow
								/// parent.e2c and then parent.e1c from it to reach the earlier
								/// stages' selectors and keys.
								/// </summary>
								public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> parent;
								/// <summary>
								/// Picks the E3C1 table out of a TS3 table set; it is invoked on
								/// every Exec, so each call can pass a different TS3 value.
								/// </summary>
								public Func<TS3, Table<E3C1>> table1;


								public E3Components1c(E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1)
								{
									this.parent = parent;
									this.table1 = table1;
								}
								
								/// <summary>
								/// Binds this query chain to an executor; the returned runner holds
								/// reusable iterator state and can be executed repeatedly.
								/// </summary>
								public Prepared Prepare(QueryExecutor queryExecutor)
								{
									return new Prepared(queryExecutor, this);
								}

								/// <summary>
								/// Starts a fourth-entity stage with no key selector; its runner
								/// joins E4 ids against the E3 entity ids themselves.
								/// </summary>
								public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4> Join<TS4>()
									where TS4 : new()
								{
									return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>(this);
								}

								/// <summary>
								/// Starts a fourth-entity stage that joins to the third entity
								/// through a ulong key read from E3C1 components of the selected
								/// table.
								/// </summary>
								public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4> Join<TS4>(Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key)
									where TS4 : new()
								{
									return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>
										(this, joinTable, key);
								}

								/// <summary>
								/// Starts a fourth-entity stage whose join key is read from E1C1
								/// components of the main table instead of from the third entity.
								/// </summary>
								public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4> JoinTo1<TS4>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
									where TS4 : new()
								{
									return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>
										(this, joinTable, key);
								}

								
								/// <summary>
								/// Iterator holders are allocated once in the constructor; Exec
								/// rewrites slot 0 of each table-id array and resets each iterator
								/// on every call, so nothing is reallocated per run.
								/// </summary>
								public class Prepared
								{
									public QueryExecutor queryExecutor;
									public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c;
	

									/// <summary>
									/// Arrays of length 1 because each entity reads one component
									/// table here; the iterator array and the matching id array are
									/// passed together to GatherEntity.
									/// </summary>
									private IEnumerator<int>[] e1iter; 
									private ulong[][] tables1id;
									/// <summary>
									/// Typed field kept next to the interface slot so Exec can call
									/// Reset with the typed table while GatherEntity drives the
									/// same object through IEnumerator&lt;int&gt;.
									/// </summary>
									private IndexEnumerator<E1C1> e1c1iter;
									private IEnumerator<int>[] e2iter; 
									private ulong[][] tables2id;
									private IndexEnumerator<E2C1> e2c1iter;
									private IEnumerator<int>[] e3iter; 
									private ulong[][] tables3id;
									private IndexEnumerator<E3C1> e3c1iter;

									/// <summary>
									/// Places each typed IndexEnumerator into slot 0 of its
									/// IEnumerator&lt;int&gt; array; the typed field and the array
									/// slot then refer to the same iterator object.
									/// </summary>
									public Prepared(QueryExecutor queryExecutor, E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c)
									{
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
									/// Resolves the three tables, gathers each entity, joins E1 to
									/// E2 through the E2 stage's key, then E2 to E3 through the E3
									/// stage's key, and calls f once per match of all three.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
									{
										var e2c = e3c.parent.e2c;
										var e1c = e2c.parent.e1c;

										// The id array is stored before Reset so that the id slot
										// and the iterator describe the same table for
										// GatherEntity.
										var t1c1 = e1c.table1(ts1);
										tables1id[0] = t1c1.ids;
										e1c1iter.Reset(t1c1);
										// When a table yields no first element the call returns
										// before any buffer is rented, so nothing needs releasing;
										// tables of later entities are not even resolved.
										if (!e1c1iter.MoveNext()) return;

										var e2c1 = e2c.table1(ts2);
										tables2id[0] = e2c1.ids;
										e2c1iter.Reset(e2c1);
										if (!e2c1iter.MoveNext()) return;

										var t3c1 = e3c.table1(ts3);
										tables3id[0] = t3c1.ids;
										e3c1iter.Reset(t3c1);
										if (!e3c1iter.MoveNext()) return;

										// Rented with size 1 to match the single table per entity;
										// entry [0] maps a gathered position to a row of that
										// table's data array.
										var e1iterIdxList = queryExecutor.GetIdxBufferList(1);
										var e2iterIdxList = queryExecutor.GetIdxBufferList(1);
										var e3iterIdxList = queryExecutor.GetIdxBufferList(1);

										// Receive the gathered entity ids; only the first len
										// entries returned by GatherEntity are valid.
										var e1idBuffer = queryExecutor.GetIDBuffer();
										var e2idBuffer = queryExecutor.GetIDBuffer();
										var e3idBuffer = queryExecutor.GetIDBuffer();

										try
										{
											var e1len = QueryExecutor.GatherEntity(e1idBuffer, e1iterIdxList, tables1id, e1iter);
											var e2len = QueryExecutor.GatherEntity(e2idBuffer, e2iterIdxList, tables2id, e2iter);
											var e3len = QueryExecutor.GatherEntity(e3idBuffer, e3iterIdxList, tables3id, e3iter);


											// The join buffers are rented only when some entity
											// gathered rows; otherwise control goes straight to
											// the outer finally.
											if (e1len + e2len + e3len > 0)
											{
												var idArray = queryExecutor.GetIDBuffer();

												// Join output: after each Join, e1eo[i] is the
												// idArray row and e2eo[i] the gathered position on
												// the other side for the i-th match.
												var e1eo = queryExecutor.GetIdxBuffer();
												var e2eo = queryExecutor.GetIdxBuffer();

												// Two matrices because each update loop writes
												// joinIdxs while reading joinIdxs2; using one matrix
												// would let a written row be read later as a source.
												var joinIdxs = queryExecutor.GetJoinIdxBuffer();
												var joinIdxs2 = queryExecutor.GetJoinIdxBuffer();


												try
												{
													// Column 0 starts as the identity, so row i of the
													// first stage is gathered E1 position i.
													for (var i = 0; i < e1len; i++)
														joinIdxs[i, 0] = i;


													// Passes column 0, the E1C1 data, the E1 index list
													// and the E2 stage's key so idArray can be joined
													// against the E2 ids; the row mapping is then read
													// from joinIdxs2, and the last argument matches the
													// number of index columns in use (1 here, 2 and 3
													// later).
													queryExecutor.FillReferences(idArray, e1len, joinIdxs, joinIdxs2, 0, t1c1.data, e1iterIdxList[0], e2c.parent.key, 1);

													// e12len is the number of E1-E2 matches; e1eo and
													// e2eo now hold the matching rows and E2 positions.
													var e12len = QueryExecutor.Join(idArray, e1len, e2idBuffer, e2len, e1eo, e2eo);

													// Example: matches (e1eo, e2eo) = (2, 5) and (0, 1)
													// make row 0 = (joinIdxs2[2,0], 5) and row 1 =
													// (joinIdxs2[0,0], 1); the copy must happen now
													// because the next Join overwrites e1eo and e2eo.
													for (var i = 0; i < e12len; i++)
													{
														var e1i = e1eo[i];
														//update idxs
														joinIdxs[i, 0] = joinIdxs2[e1i, 0];
														joinIdxs[i, 1] = e2eo[i];
													}

													// Second round over two-column rows: idArray is
													// rebuilt from the E2C1 data through the E3 stage's
													// key, with column 1 holding the E2 position.
													queryExecutor.FillReferences(idArray, e12len, joinIdxs, joinIdxs2, 1, e2c1.data, e2iterIdxList[0], e3c.parent.key, 2);

													// Reuses e1eo and e2eo; afterwards e2eo[i] is a
													// gathered E3 position and e1eo[i] a row of the
													// two-column table.
													var e123len = QueryExecutor.Join(idArray, e12len, e3idBuffer, e3len, e1eo, e2eo);


													for (var i = 0; i < e123len; i++)
													{
														var e1i = e1eo[i];
														// Each gathered position becomes an entity id
														// through its id buffer and a data row through its
														// index list; components go by ref, so the callback
														// changes the stored values in place.
														f(e1idBuffer[joinIdxs2[e1i, 0]], ref t1c1.data[e1iterIdxList[0][joinIdxs2[e1i, 0]]],
															e2idBuffer[joinIdxs2[e1i, 1]], ref e2c1.data[e2iterIdxList[0][joinIdxs2[e1i, 1]]],
															e3idBuffer[e2eo[i]], ref t3c1.data[e3iterIdxList[0][e2eo[i]]]);
													}
												}
												catch (QueryExecutor.HandledException)
												{
													// Already reported by the executor, so it passes
													// through here and through the outer catch without
													// being reported again.
													throw;
												}
												catch (Exception ex)
												{
													// Any other exception is reported once and then
													// wrapped, so the outer catch only rethrows it.
													queryExecutor.HandleException(ex);
													throw new QueryExecutor.HandledException(ex);
												}
												finally
												{
													// Returned in reverse order of renting, before the
													// outer finally returns the gather buffers.
													queryExecutor.ReleaseJoinIdxBuffer(joinIdxs2);
													queryExecutor.ReleaseJoinIdxBuffer(joinIdxs);
													queryExecutor.ReleaseIdxBuffer(e2eo);
													queryExecutor.ReleaseIdxBuffer(e1eo);
													queryExecutor.ReleaseIDBuffer(idArray);

												}
											}


										}
										catch (QueryExecutor.HandledException)
										{
											// Covers GatherEntity and the inner block; a wrapped
											// exception from the inner catch arrives here and is
											// rethrown unchanged.
											throw;
										}
										catch (Exception ex)
										{
											queryExecutor.HandleException(ex);
											throw new QueryExecutor.HandledException(ex);
										}
										finally
										{
											// Runs whether or not rows were gathered, since these
											// buffers were rented before the try; the index lists
											// go back with the same size 1 used to rent them.
											queryExecutor.ReleaseIDBuffer(e3idBuffer);
											queryExecutor.ReleaseIDBuffer(e2idBuffer);
											queryExecutor.ReleaseIDBuffer(e1idBuffer);

											queryExecutor.ReleaseIdxBufferList(e3iterIdxList,  1);
											queryExecutor.ReleaseIdxBufferList(e2iterIdxList,  1);
											queryExecutor.ReleaseIdxBufferList(e1iterIdxList,  1);
										}


									
									}

									/// <summary>
									/// called for each entity that matches query
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
								}
							


								
								/// <summary>
								/// Fourth-entity stage without a key selector; it only stores the
								/// third-entity stage so the Components step and its runner can
								/// walk back along the chain.
								/// </summary>
								public class Entity4JoinTo3ByID<TS4>
									where TS4 : new()
								{
									public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c;

									public Entity4JoinTo3ByID(E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c)
									{
										this.e3c = e3c;
									}

									public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>.E4Components1c<E4C1> Components<E4C1>(
										Func<TS4, Table<E4C1>> table1
									)
										where E4C1 : IComponent, new()
									{
										return
											new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>.E4Components1c<E4C1>(this, table1);
									}


									public class E4Components1c<E4C1> where E4C1 : IComponent, new()
									{
										/// <summary>
										/// Back link to the id-joined stage; the runner reaches E3
										/// through parent.e3c and the earlier stages from there.
										/// </summary>
										public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;

										public E4Components1c(E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4> parent, Func<TS4, Table<E4C1>> table1)
										{
											this.parent = parent;
											this.table1 = table1;
										}

										/// <summary>
										/// Creates the four-entity runner for this chain and
										/// executor.
										/// </summary>
										public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>.E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor)
										{
											return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>.E4Components1c<E4C1>.Prepared(queryExecutor, this);
										}

										/// <summary>
										/// Same layout as the three-entity runner with a fourth
										/// iterator, id-array slot and index list for E4.
										/// </summary>
										public class Prepared
										{
											public QueryExecutor queryExecutor;
											public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>.E4Components1c<E4C1> e4c;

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
											private IndexEnumerator<E4C1> e4c1iter;

											/// <summary>
											/// Allocates the one-slot holders for all four entities
											/// once, wiring each typed iterator into its interface
											/// slot.
											/// </summary>
											public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3ByID<TS4>.E4Components1c<E4C1> e4c)
											{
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
												e4c1iter = new IndexEnumerator<E4C1>();
												e4iter[0] = e4c1iter;
											}



											/// <summary>
											/// Runs three joins: E1 to E2 and E2 to E3 through the
											/// stages' key selectors, then E3 to E4 on the E3 ids,
											/// and calls f once per four-way match.
											/// </summary>
											public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f)
											{
												var e3c = e4c.parent.e3c;
												var e2c = e3c.parent.e2c;
												var e1c = e2c.parent.e1c;

												// Tables are resolved in entity order; a table
												// without rows stops resolution of later tables.
												var e1c1 = e1c.table1(ts1);

												tables1id[0] = e1c1.ids;
												e1c1iter.Reset(e1c1);
												if (!e1c1iter.MoveNext()) return;

												var e2c1 = e2c.table1(ts2);

												tables2id[0] = e2c1.ids;
												e2c1iter.Reset(e2c1);
												if (!e2c1iter.MoveNext()) return;

												var e3c1 = e3c.table1(ts3);

												tables3id[0] = e3c1.ids;
												e3c1iter.Reset(e3c1);
												if (!e3c1iter.MoveNext()) return;


												var e4c1 = e4c.table1(ts4);

												tables4id[0] = e4c1.ids;
												e4c1iter.Reset(e4c1);
												// Last early exit; only past this point are buffers
												// rented and the try/finally guarantees their
												// return.
												if (!e4c1iter.MoveNext()) return;
												
												
												var e1iterIdxList = queryExecutor.GetIdxBufferList(1);
												var e2iterIdxList = queryExecutor.GetIdxBufferList(1);
												var e3iterIdxList = queryExecutor.GetIdxBufferList(1);
												var e4iterIdxList = queryExecutor.GetIdxBufferList(1);

												var e1idBuffer = queryExecutor.GetIDBuffer();
												var e2idBuffer = queryExecutor.GetIDBuffer();
												var e3idBuffer = queryExecutor.GetIDBuffer();
												var e4idBuffer = queryExecutor.GetIDBuffer();

												try
												{
													var e1len = QueryExecutor.GatherEntity(e1idBuffer, e1iterIdxList, tables1id, e1iter);
													var e2len = QueryExecutor.GatherEntity(e2idBuffer, e2iterIdxList, tables2id, e2iter);
													var e3len = QueryExecutor.GatherEntity(e3idBuffer, e3iterIdxList, tables3id, e3iter);
													var e4len = QueryExecutor.GatherEntity(e4idBuffer, e4iterIdxList, tables4id, e4iter);

												// Same guard as the three-entity runner: the join
												// buffers are rented only if some entity gathered
												// rows.
												if (e1len + e2len + e3len + e4len > 0)
												{
													var idArray = queryExecutor.GetIDBuffer();

													var e1eo = queryExecutor.GetIdxBuffer();
													var e2eo = queryExecutor.GetIdxBuffer();
													
													var joinIdxs = queryExecutor.GetJoinIdxBuffer();
													var joinIdxs2 = queryExecutor.GetJoinIdxBuffer();

													try
													{

													for (var i = 0; i < e1len; i++)
														joinIdxs[i, 0] = i;




													// First round, as in the three-entity runner: E1C1
													// data mapped through the E2 stage's key, one index
													// column.
													queryExecutor.FillReferences(idArray, e1len, joinIdxs, joinIdxs2, 0, e1c1.data, e1iterIdxList[0], e2c.parent.key, 1);

													var e12len = QueryExecutor.Join(idArray, e1len, e2idBuffer, e2len, e1eo, e2eo);

													for (var i = 0; i < e12len; i++)
													{
														var e1i = e1eo[i];
														//update idxs
														joinIdxs[i, 0] = joinIdxs2[e1i, 0];
														joinIdxs[i, 1] = e2eo[i];
													}

													queryExecutor.FillReferences(idArray, e12len, joinIdxs, joinIdxs2, 1, e2c1.data, e2iterIdxList[0], e3c.parent.key, 2);

													var e123len = QueryExecutor.Join(idArray, e12len, e3idBuffer, e3len, e1eo, e2eo);


													// Unlike the three-entity runner, the E1-E2-E3
													// matches are written back into three columns so a
													// fourth join can follow; columns 0 and 1 come from
													// joinIdxs2 and column 2 is the E3 position.
													for (var i = 0; i < e123len; i++)
													{
														var e1i = e1eo[i];
														//update idxs
														joinIdxs[i, 0] = joinIdxs2[e1i, 0];
														joinIdxs[i, 1] = joinIdxs2[e1i, 1];
														joinIdxs[i, 2] = e2eo[i];
													}

													// No key selector here: idArray is filled from the
													// E3 table's own ids through the E3 index list, so
													// the fourth join compares E4 ids against E3 entity
													// ids.
													queryExecutor.FillIDReferences(idArray, e123len, joinIdxs, joinIdxs2, 2, e3c1.ids, e3iterIdxList[0], 3);

													// Afterwards e2eo[i] is a gathered E4 position, and
													// joinIdxs2 row e1eo[i] holds the E1, E2 and E3
													// positions read by the callback.
													var e1234len = QueryExecutor.Join(idArray, e123len, e4idBuffer, e4len, e1eo, e2eo);

													for (var i = 0; i < e1234len; i++)
													{
														var e1i = e1eo[i];
														f(e1idBuffer[joinIdxs2[e1i, 0]], ref e1c1.data[e1iterIdxList[0][joinIdxs2[e1i, 0]]],
															e2idBuffer[joinIdxs2[e1i, 1]], ref e2c1.data[e2iterIdxList[0][joinIdxs2[e1i, 1]]],
															e3idBuffer[joinIdxs2[e1i, 2]], ref e3c1.data[e3iterIdxList[0][joinIdxs2[e1i, 2]]],
															e4idBuffer[e2eo[i]], ref e4c1.data[e4iterIdxList[0][e2eo[i]]]);
													}
												}
													catch (QueryExecutor.HandledException)
													{
														throw;
													}
													catch (Exception ex)
													{
														queryExecutor.HandleException(ex);
														throw new QueryExecutor.HandledException(ex);
													}
													finally
													{
														// Returned in reverse order of renting, before the
														// outer finally returns the per-entity buffers.
														queryExecutor.ReleaseJoinIdxBuffer(joinIdxs2);
														queryExecutor.ReleaseJoinIdxBuffer(joinIdxs);
														queryExecutor.ReleaseIdxBuffer(e2eo);
														queryExecutor.ReleaseIdxBuffer(e1eo);
														queryExecutor.ReleaseIDBuffer(idArray);

													}
												}


												}
												catch (QueryExecutor.HandledException)
												{
													throw;
												}
												catch (Exception ex)
												{
													queryExecutor.HandleException(ex);
													throw new QueryExecutor.HandledException(ex);
												}
												finally
												{
													// Returns all four id buffers and index lists
													// whether or not the join ran; the lists are
													// returned with the size 1 used to rent them.
													queryExecutor.ReleaseIDBuffer(e4idBuffer);
													queryExecutor.ReleaseIDBuffer(e3idBuffer);
													queryExecutor.ReleaseIDBuffer(e2idBuffer);
													queryExecutor.ReleaseIDBuffer(e1idBuffer);

													queryExecutor.ReleaseIdxBufferList(e4iterIdxList, 1);
													queryExecutor.ReleaseIdxBufferList(e3iterIdxList , 1);
													queryExecutor.ReleaseIdxBufferList(e2iterIdxList , 1);
													queryExecutor.ReleaseIdxBufferList(e1iterIdxList , 1);
												}


													
											}

											/// <summary>
											/// called for each entity that matches query
											/// </summary>
											public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1);
										}
										
										
									
									}

								}



								

								
								public partial class Entity4JoinTo3By1<TS4> where TS4 : new()
								{
									/// <summary>
									/// Third-entity stage this fourth stage hangs off; its
									/// E4Components1c reaches it through parent.e3c.
									/// </summary>
									public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c;
									/// <summary>
									/// Selects the E3C1 table whose components supply the join key;
									/// kept with key for the fourth stage's runner.
									/// </summary>
									public Func<TS3, Table<E3C1>> joinTable;
									/// <summary>
									/// Reads the ulong join key from an E3C1 component.
									/// </summary>
									public Func<E3C1, ulong> key;

									public Entity4JoinTo3By1(E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c, Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key)
									{
										this.e3c = e3c;
										this.joinTable = joinTable;
										this.key = key;
									}

									/// <summary>
									/// Adds the single E4 component table and links the new stage
									/// back to this one.
									/// </summary>
									public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> Components<E4C1>(
										Func<TS4, Table<E4C1>> table1
									)
										where E4C1 : IComponent, new()
									{
										return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>(this, table1);
									}


									public partial class E4Components1c<E4C1> where E4C1 : IComponent, new()
									{
										/// <summary>
										/// Back link through which the runner reaches joinTable,
										/// key and the earlier stages.
										/// </summary>
										public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;

										public E4Components1c(E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4> parent, Func<TS4, Table<E4C1>> table1)
										{
											this.parent = parent;
											this.table1 = table1;
										}

										public E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor)
										{
											return new E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Prepared(queryExecutor, this);
										}

										public partial class Prepared
										{
											public QueryExecutor queryExecutor;
											public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c;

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
											private IndexEnumerator<E4C1> e4c1iter;

											/// <summary>
											/// Allocates the one-slot iterator and id-array holders
											/// for all four entities once, in the same layout as
											/// the id-joined runner.
											/// </summary>
											public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c)
											{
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
												e4c1iter = new IndexEnumerator<E4C1>();
												e4iter[0] = e4c1iter;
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
}
