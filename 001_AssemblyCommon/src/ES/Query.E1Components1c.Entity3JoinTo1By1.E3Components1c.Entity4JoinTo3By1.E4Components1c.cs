/*
 * Runs a four-level entity join over nested query-builder classes, whose type parameters carry
 * each level's state type and component type, and also builds a fifth level with an optional
 * component filter. Prepare returns a Prepared object that holds enumerators allocated once. Its
 * Exec resolves each level's table from the caller's state and gathers ids and data positions into
 * buffers rented from the QueryExecutor. It then joins level by level through FillReferences and
 * QueryExecutor.Join. Each surviving combination goes to a Processor callback as ids plus ref
 * component slots, and finally blocks return every rented buffer.
 */
using System;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
		{
			public partial class E1Components1c<E1C1> where E1C1 : IComponent, new()
			{
				public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
				{
					public partial class E2Components1c<E2C1> where E2C1 : IComponent, new()
					{
						public partial class Entity3JoinTo1By1<TS3> where TS3 : new()
						{
							public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
							{
								public partial class Entity4JoinTo3By1<TS4> where TS4 : new()
								{
									public partial class E4Components1c<E4C1> where E4C1 : IComponent, new()
									{
										/// <summary>
										/// Binds this builder chain to an executor. The result can
										/// be executed many times, reusing the enumerators its
										/// constructor allocates.
										/// </summary>
										public Prepared Prepare(QueryExecutor queryExecutor)
										{
											return new Prepared(queryExecutor, this);
										}
										
										/// <summary>
										/// Adds a fifth level matched against keys that the key
										/// function reads from fourth-level components. The new
										/// builder keeps this chain as its parent, so later code
										/// can walk back to every earlier level.
										/// </summary>
										public Entity5JoinTo4By1<TS5> Join<TS5>(Func<TS4, Table<E4C1>> joinTable, Func<E4C1, UInt64> key) where TS5 : new()
										{
											return new Entity5JoinTo4By1<TS5>(this, joinTable, key);
										}
										
										/// <summary>
										/// Same shape as Join, but the new level is linked through
										/// the second level's state and component types instead of
										/// the fourth's.
										/// </summary>
										public Entity5JoinTo2By1<TS5> JoinTo2<TS5>(Func<TS2, Table<E2C1>> joinTable, Func<E2C1, UInt64> key) where TS5 : new()
										{
											return new Entity5JoinTo2By1<TS5>(this, joinTable, key);
										}
										
										/// <summary>
										/// Runs the four-level join. Exec overwrites the enumerator
										/// and id-array fields at its start, so one Prepared should
										/// serve one Exec at a time, including calls made from
										/// inside its own callback.
										/// </summary>
										public class Prepared
										{
											public QueryExecutor queryExecutor;
											public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c;
											/// <summary>
											/// Each level gets a one-element enumerator array and a
											/// one-element id-table array, because GatherEntity
											/// takes arrays. Slot 0 holds that level's only
											/// component table.
											/// </summary>
											private IEnumerator<int>[] e1iter;
											private UInt64[][] tables1id;
											private IndexEnumerator<E1C1> e1c1iter;
											private IEnumerator<int>[] e2iter;
											private UInt64[][] tables2id;
											private IndexEnumerator<E2C1> e2c1iter;
											private IEnumerator<int>[] e3iter;
											private UInt64[][] tables3id;
											private IndexEnumerator<E3C1> e3c1iter;
											private IEnumerator<int>[] e4iter;
											private UInt64[][] tables4id;
											private IndexEnumerator<E4C1> e4c1iter;
											
											/// <summary>
											/// All enumerators are created here once. Exec only
											/// resets them against the tables it resolves on each
											/// call.
											/// </summary>
											public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c)
											{
												this.queryExecutor = queryExecutor;
												this.e4c = e4c;
												
												var e3c = e4c.parent.e3c;
												var e2c = e3c.parent.e2c;
												var e1c = e2c.parent.e1c;
												
												// Each enumerator is kept twice: typed, for Reset
												// and MoveNext in Exec, and in the untyped array
												// that GatherEntity reads.
												e1iter = new IEnumerator<int>[1];
												tables1id = new UInt64[1][];
												e1c1iter = new IndexEnumerator<E1C1>();
												e1iter[0] = e1c1iter;
												e2iter = new IEnumerator<int>[1];
												tables2id = new UInt64[1][];
												e2c1iter = new IndexEnumerator<E2C1>();
												e2iter[0] = e2c1iter;
												e3iter = new IEnumerator<int>[1];
												tables3id = new UInt64[1][];
												e3c1iter = new IndexEnumerator<E3C1>();
												e3iter[0] = e3c1iter;
												e4iter = new IEnumerator<int>[1];
												tables4id = new UInt64[1][];
												e4c1iter = new IndexEnumerator<E4C1>();
												e4iter[0] = e4c1iter;
											}
											
											/// <summary>
											/// Components are passed by ref into the tables' data
											/// arrays, so a callback can update them in place.
											/// </summary>
											public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, UInt64 e3id, ref E3C1 e3c1, UInt64 e4id, ref E4C1 e4c1);
											
											/// <summary>
											/// Tables are resolved per call from ts1..ts4, so the
											/// same Prepared can run against different state
											/// objects.
											/// </summary>
											public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f)
											{
												var e3c = e4c.parent.e3c;
												var e2c = e3c.parent.e2c;
												var e1c = e2c.parent.e1c;
												
												// The table comes from the selector given to that
												// level's Components call. Its ids array is
												// published in slot 0 before the enumerator is reset
												// on the same table.
												var table1 = e1c.table1(ts1);
												tables1id[0] = table1.ids;
												e1c1iter.Reset(table1);
												// If any level has no first entry, nothing can join,
												// so Exec returns before renting any buffer. The
												// MoveNext also leaves each enumerator already
												// advanced once when GatherEntity receives it.
												if (!e1c1iter.MoveNext()) return;
												var table2 = e2c.table1(ts2);
												tables2id[0] = table2.ids;
												e2c1iter.Reset(table2);
												if (!e2c1iter.MoveNext()) return;
												var table3 = e3c.table1(ts3);
												tables3id[0] = table3.ids;
												e3c1iter.Reset(table3);
												if (!e3c1iter.MoveNext()) return;
												var table4 = e4c.table1(ts4);
												tables4id[0] = table4.ids;
												e4c1iter.Reset(table4);
												if (!e4c1iter.MoveNext()) return;
												
												// The argument 1 matches the single table per level
												// and must equal the count passed to
												// ReleaseIdxBufferList in the outer finally.
												var e1idx = queryExecutor.GetIdxBufferList(1);
												var e2idx = queryExecutor.GetIdxBufferList(1);
												var e3idx = queryExecutor.GetIdxBufferList(1);
												var e4idx = queryExecutor.GetIdxBufferList(1);
												var e1buffer = queryExecutor.GetIDBuffer();
												var e2buffer = queryExecutor.GetIDBuffer();
												var e3buffer = queryExecutor.GetIDBuffer();
												var e4buffer = queryExecutor.GetIDBuffer();
												
												// An exception already wrapped as
												// QueryExecutor.HandledException passes through
												// unchanged. Any other exception first goes to the
												// executor's HandleException and is then rethrown
												// wrapped, so an inner failure is not reported a
												// second time by the outer handler.
												try
												{
													// Each call fills one level's id buffer and index
													// list and returns how many entries it gathered.
													// Entry k of eNidx[0] is the data position of the
													// entity whose id is eNbuffer[k].
													var e1len = QueryExecutor.GatherEntity(e1buffer, e1idx, tables1id, e1iter);
													var e2len = QueryExecutor.GatherEntity(e2buffer, e2idx, tables2id, e2iter);
													var e3len = QueryExecutor.GatherEntity(e3buffer, e3idx, tables3id, e3iter);
													var e4len = QueryExecutor.GatherEntity(e4buffer, e4idx, tables4id, e4iter);
													// Join buffers are rented only when at least one
													// level gathered entries.
													var len = e1len + e2len + e3len + e4len;
													if (len > 0)
													{
														var joinbuffer = queryExecutor.GetIDBuffer();
														var joinidx = queryExecutor.GetIdxBuffer();
														var lastjoinidx = queryExecutor.GetIdxBuffer();
														var jointable = queryExecutor.GetJoinIdxBuffer();
														var lastjointable = queryExecutor.GetJoinIdxBuffer();
														
														try
														{
															// Seeds the join table: row i, column 0 holds
															// position i in e1buffer, so every first-level
															// entity starts as its own candidate row.
															for (var i = 0; i < e1len; i++) jointable[i, 0] = i;
															// For each candidate row, takes the first-level
															// component at the data position reached through
															// column 0. The second level's key function turns it
															// into a key written to joinbuffer, and the last
															// argument is the column the next level will fill.
															queryExecutor.FillReferences<E1C1>(joinbuffer, e1len, jointable, lastjointable, 0, table1.data, e1idx[0], e2c.parent.key, 1); // fill references based on current table
															// Matches candidate keys against e2buffer. hits is
															// the match count, joinidx[i] is the candidate row
															// that matched, and lastjoinidx[i] is the matched
															// position in e2buffer.
															var hits = QueryExecutor.Join(joinbuffer, e1len, e2buffer, e2len, joinidx, lastjoinidx); // all e1's point to e2's
															// Rebuilds rows from the matches, reading earlier
															// columns from lastjointable at joinidx[i] while
															// overwriting jointable. Example: e1len 3, hits 2,
															// joinidx [0,2], lastjoinidx [1,0] give rows
															// [lastjointable[0,0],1] and [lastjointable[2,0],0].
															for (var i = 0; i < hits; i++) // transform reference
															{
																var oidx = joinidx[i];
																jointable[i, 0] = lastjointable[oidx, 0];
																jointable[i, 1] = lastjoinidx[i];
															}
															// The third level joins to the first. Its keys
															// therefore come from first-level components again,
															// through column 0 and table1.data.
															queryExecutor.FillReferences<E1C1>(joinbuffer, hits, jointable, lastjointable, 0, table1.data, e1idx[0], e3c.parent.key, 2); // fill references based on current table
															hits = QueryExecutor.Join(joinbuffer, hits, e3buffer, e3len, joinidx, lastjoinidx);
															// Rows grow to three columns: the first- and
															// second-level positions are copied forward, and the
															// third-level position comes from the match.
															for (var i = 0; i < hits; i++) // transform reference
															{
																var oidx = joinidx[i];
																jointable[i, 0] = lastjointable[oidx, 0];
																jointable[i, 1] = lastjointable[oidx, 1];
																jointable[i, 2] = lastjoinidx[i];
															}
															// The fourth level joins to the third. Keys are read
															// from third-level components, found through column
															// 2 and e3idx[0], using the fourth builder's parent
															// key.
															queryExecutor.FillReferences<E3C1>(joinbuffer, hits, jointable, lastjointable, 2, table3.data, e3idx[0], e4c.parent.key, 3); // fill references based on current table
															// After this join, hits counts the complete
															// four-level combinations. Zero means the callback
															// below is never invoked.
															hits = QueryExecutor.Join(joinbuffer, hits, e4buffer, e4len, joinidx, lastjoinidx);
															
															// For the last join no rows are rebuilt. Columns 0–2
															// are read straight from lastjointable, and the
															// fourth-level position comes from lastjoinidx.
															for (var i = 0; i < hits; i++)
															{
																var oidx = joinidx[i];
																var eidx = lastjointable[oidx, 0];
																var cidx = lastjointable[oidx, 1];
																var midx = lastjointable[oidx, 2];
																var aidx = lastjoinidx[i];
																// Each buffer position maps through its level's
																// index list to the data slot passed by ref. A
																// buffer position is never used directly as a data
																// index.
																f(
																	e1buffer[eidx], ref table1.data[e1idx[0][eidx]],
																	e2buffer[cidx], ref table2.data[e2idx[0][cidx]],
																	e3buffer[midx], ref table3.data[e3idx[0][midx]],
																	e4buffer[aidx], ref table4.data[e4idx[0][aidx]]
																);
															}
														}
														catch (QueryExecutor.HandledException) { throw; }
														catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
														finally
														{
															// Runs whether the callback returns or throws,
															// releasing the join buffers in reverse order of
															// renting.
															queryExecutor.ReleaseJoinIdxBuffer(lastjointable);
															queryExecutor.ReleaseJoinIdxBuffer(jointable);
															queryExecutor.ReleaseIdxBuffer(lastjoinidx);
															queryExecutor.ReleaseIdxBuffer(joinidx);
															queryExecutor.ReleaseIDBuffer(joinbuffer);
														}
													}
												}
												catch (QueryExecutor.HandledException) { throw; }
												catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
												finally
												{
													// Releases every gathering buffer, including when
													// len was 0 or an exception was rethrown.
													queryExecutor.ReleaseIDBuffer(e4buffer);
													queryExecutor.ReleaseIDBuffer(e3buffer);
													queryExecutor.ReleaseIDBuffer(e2buffer);
													queryExecutor.ReleaseIDBuffer(e1buffer);
													queryExecutor.ReleaseIdxBufferList(e4idx, 1);
													queryExecutor.ReleaseIdxBufferList(e3idx, 1);
													queryExecutor.ReleaseIdxBufferList(e2idx, 1);
													queryExecutor.ReleaseIdxBufferList(e1idx, 1);
												}
											}
										}
										
										public partial class Entity5JoinTo4By1<TS5> where TS5 : new()
										{
											/// <summary>
											/// The complete four-level builder this level extends.
											/// The fifth-level Prepared reaches every earlier level
											/// through it.
											/// </summary>
											public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c;
											/// <summary>
											/// Stored exactly as given to Join.
											/// </summary>
											public Func<TS4, Table<E4C1>> joinTable;
											/// <summary>
											/// Reads a link value from a fourth-level component.
											/// The fifth-level Exec reaches it as e5c.parent.key
											/// when it fills the final join keys.
											/// </summary>
											public Func<E4C1, UInt64> key;
											
											public Entity5JoinTo4By1(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c, Func<TS4, Table<E4C1>> joinTable, Func<E4C1, UInt64> key)
											{
												this.e4c = e4c;
												this.joinTable = joinTable;
												this.key = key;
											}
										
											/// <summary>
											/// Filtered variant: the fifth level is enumerated
											/// through a FilteredIndexEnumerator built from
											/// filter1.
											/// </summary>
											public E5Components1f<E5C1> Components<E5C1>(Func<TS5, Table<E5C1>> table1, Func<E5C1, Boolean> filter1) where E5C1 : IComponent, new()
											{
												return new E5Components1f<E5C1>(this, table1, filter1);
											}
											
											/// <summary>
											/// Unfiltered variant, keeping only the parent and the
											/// table selector.
											/// </summary>
											public E5Components1c<E5C1> Components<E5C1>(Func<TS5, Table<E5C1>> table1) where E5C1 : IComponent, new()
											{
												return new E5Components1c<E5C1>(this, table1);
											}
											
											public class E5Components1f<E5C1> where E5C1 : IComponent, new()
											{
												public Entity5JoinTo4By1<TS5> parent;
												public Func<TS5, Table<E5C1>> table1;
												public Func<E5C1, Boolean> filter1;
												
												public E5Components1f(Entity5JoinTo4By1<TS5> parent, Func<TS5, Table<E5C1>> table1, Func<E5C1, Boolean> filter1)
												{
													this.parent = parent;
													this.table1 = table1;
													this.filter1 = filter1;
												}
												
												public Prepared Prepare(QueryExecutor queryExecutor)
												{
													return new Prepared(queryExecutor, this);
												}

												/// <summary>
												/// Runs the five-level join. It matches the
												/// four-level Prepared up to the fourth join and then
												/// adds one more level. It has the same
												/// one-Exec-at-a-time rule, since Exec also
												/// overwrites its fields.
												/// </summary>
												public class Prepared
												{
													public QueryExecutor queryExecutor;
													public E5Components1f<E5C1> e5c;
													private IEnumerator<int>[] e1iter;
													private UInt64[][] tables1id;
													private IndexEnumerator<E1C1> e1c1iter;
													private IEnumerator<int>[] e2iter;
													private UInt64[][] tables2id;
													private IndexEnumerator<E2C1> e2c1iter;
													private IEnumerator<int>[] e3iter;
													private UInt64[][] tables3id;
													private IndexEnumerator<E3C1> e3c1iter;
													private IEnumerator<int>[] e4iter;
													private UInt64[][] tables4id;
													private IndexEnumerator<E4C1> e4c1iter;
													private IEnumerator<int>[] e5iter;
													private UInt64[][] tables5id;
													private FilteredIndexEnumerator<E5C1> e5c1iter;
		
													public Prepared(QueryExecutor queryExecutor, E5Components1f<E5C1> e5c)
													{
														this.queryExecutor = queryExecutor;
														this.e5c = e5c;

														var e4c = e5c.parent.e4c;
														var e3c = e4c.parent.e3c;
														var e2c = e3c.parent.e2c;
														var e1c = e2c.parent.e1c;
														
														e1iter = new IEnumerator<int>[1];
														tables1id = new UInt64[1][];
														e1c1iter = new IndexEnumerator<E1C1>();
														e1iter[0] = e1c1iter;
														e2iter = new IEnumerator<int>[1];
														tables2id = new UInt64[1][];
														e2c1iter = new IndexEnumerator<E2C1>();
														e2iter[0] = e2c1iter;
														e3iter = new IEnumerator<int>[1];
														tables3id = new UInt64[1][];
														e3c1iter = new IndexEnumerator<E3C1>();
														e3iter[0] = e3c1iter;
														e4iter = new IEnumerator<int>[1];
														tables4id = new UInt64[1][];
														e4c1iter = new IndexEnumerator<E4C1>();
														e4iter[0] = e4c1iter;
														e5iter = new IEnumerator<int>[1];
														tables5id = new UInt64[1][];
														// The filter is bound once here, so every Exec uses
														// the filter1 passed to Components.
														e5c1iter = new FilteredIndexEnumerator<E5C1>(e5c.filter1);
														e5iter[0] = e5c1iter;
													}
													
													public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, UInt64 e3id, ref E3C1 e3c1, UInt64 e4id, ref E4C1 e4c1, UInt64 e5id, ref E5C1 e5c1);
													
													/// <summary>
													/// The parent walk starts one level higher than in
													/// the four-level Exec, from the fifth builder's
													/// parent.
													/// </summary>
													public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f)
													{
														var e4c = e5c.parent.e4c;
														var e3c = e4c.parent.e3c;
														var e2c = e3c.parent.e2c;
														var e1c = e2c.parent.e1c;
														
														var table1 = e1c.table1(ts1);
														tables1id[0] = table1.ids;
														e1c1iter.Reset(table1);
														if (!e1c1iter.MoveNext()) return;
														var table2 = e2c.table1(ts2);
														tables2id[0] = table2.ids;
														e2c1iter.Reset(table2);
														if (!e2c1iter.MoveNext()) return;
														var table3 = e3c.table1(ts3);
														tables3id[0] = table3.ids;
														e3c1iter.Reset(table3);
														if (!e3c1iter.MoveNext()) return;
														var table4 = e4c.table1(ts4);
														tables4id[0] = table4.ids;
														e4c1iter.Reset(table4);
														if (!e4c1iter.MoveNext()) return;
														var table5 = e5c.table1(ts5);
														tables5id[0] = table5.ids;
														e5c1iter.Reset(table5);
														// The fifth level is tested through its filtered
														// enumerator. If it has no first entry, Exec returns
														// before renting buffers, as for the other levels.
														if (!e5c1iter.MoveNext()) return;
														
														var e1idx = queryExecutor.GetIdxBufferList(1);
														var e2idx = queryExecutor.GetIdxBufferList(1);
														var e3idx = queryExecutor.GetIdxBufferList(1);
														var e4idx = queryExecutor.GetIdxBufferList(1);
														var e5idx = queryExecutor.GetIdxBufferList(1);
														var e1buffer = queryExecutor.GetIDBuffer();
														var e2buffer = queryExecutor.GetIDBuffer();
														var e3buffer = queryExecutor.GetIDBuffer();
														var e4buffer = queryExecutor.GetIDBuffer();
														var e5buffer = queryExecutor.GetIDBuffer();
														
														try
														{
															var e1len = QueryExecutor.GatherEntity(e1buffer, e1idx, tables1id, e1iter);
															var e2len = QueryExecutor.GatherEntity(e2buffer, e2idx, tables2id, e2iter);
															var e3len = QueryExecutor.GatherEntity(e3buffer, e3idx, tables3id, e3iter);
															var e4len = QueryExecutor.GatherEntity(e4buffer, e4idx, tables4id, e4iter);
															// The fifth level is gathered through the same
															// filtered enumerator, so e5len counts what that
															// enumerator produced.
															var e5len = QueryExecutor.GatherEntity(e5buffer, e5idx, tables5id, e5iter);
															var len = e1len + e2len + e3len + e4len + e5len;
															if (len > 0)
															{
																var joinbuffer = queryExecutor.GetIDBuffer();
																var joinidx = queryExecutor.GetIdxBuffer();
																var lastjoinidx = queryExecutor.GetIdxBuffer();
																var jointable = queryExecutor.GetJoinIdxBuffer();
																var lastjointable = queryExecutor.GetJoinIdxBuffer();
																
																try
																{
																	for (var i = 0; i < e1len; i++) jointable[i, 0] = i;
																	queryExecutor.FillReferences<E1C1>(joinbuffer, e1len, jointable, lastjointable, 0, table1.data, e1idx[0], e2c.parent.key, 1); // fill references based on current table
																	var hits = QueryExecutor.Join(joinbuffer, e1len, e2buffer, e2len, joinidx, lastjoinidx); // all e1's point to e2's
																	for (var i = 0; i < hits; i++) // transform reference
																	{
																		var oidx = joinidx[i];
																		jointable[i, 0] = lastjointable[oidx, 0];
																		jointable[i, 1] = lastjoinidx[i];
																	}
																	queryExecutor.FillReferences<E1C1>(joinbuffer, hits, jointable, lastjointable, 0, table1.data, e1idx[0], e3c.parent.key, 2); // fill references based on current table
																	hits = QueryExecutor.Join(joinbuffer, hits, e3buffer, e3len, joinidx, lastjoinidx);
																	for (var i = 0; i < hits; i++) // transform reference
																	{
																		var oidx = joinidx[i];
																		jointable[i, 0] = lastjointable[oidx, 0];
																		jointable[i, 1] = lastjointable[oidx, 1];
																		jointable[i, 2] = lastjoinidx[i];
																	}
																	// As in the four-level join, the fourth level's keys
																	// come from third-level components through column 2.
																	queryExecutor.FillReferences<E3C1>(joinbuffer, hits, jointable, lastjointable, 2, table3.data, e3idx[0], e4c.parent.key, 3); // fill references based on current table
																	hits = QueryExecutor.Join(joinbuffer, hits, e4buffer, e4len, joinidx, lastjoinidx);
																	// Unlike the four-level version, the fourth join is
																	// followed by a rebuild, because a fourth column
																	// must hold the fourth-level position before the
																	// fifth join.
																	for (var i = 0; i < hits; i++) // transform reference
																	{
																		var oidx = joinidx[i];
																		jointable[i, 0] = lastjointable[oidx, 0];
																		jointable[i, 1] = lastjointable[oidx, 1];
																		jointable[i, 2] = lastjointable[oidx, 2];
																		jointable[i, 3] = lastjoinidx[i];
																	}
																	// Fifth-level keys come from fourth-level
																	// components, found through column 3 and e4idx[0],
																	// with the key given to Join.
																	queryExecutor.FillReferences<E4C1>(joinbuffer, hits, jointable, lastjointable, 3, table4.data, e4idx[0], e5c.parent.key, 4); // fill references based on current table
																	// hits now counts complete five-level combinations.
																	// Each must also have matched a fifth-level entry
																	// that was gathered through the filter.
																	hits = QueryExecutor.Join(joinbuffer, hits, e5buffer, e5len, joinidx, lastjoinidx);
																	
																	// Columns 0–3 come from lastjointable and the
																	// fifth-level position from lastjoinidx, with no
																	// rebuild after the last join.
																	for (var i = 0; i < hits; i++)
																	{
																		var oidx = joinidx[i];
																		var eidx = lastjointable[oidx, 0];
																		var cidx = lastjointable[oidx, 1];
																		var midx = lastjointable[oidx, 2];
																		var aidx = lastjointable[oidx, 3];
																		var fidx = lastjoinidx[i];
																		// Five id and ref-component pairs, each data slot
																		// reached through its level's index list.
																		f(
																			e1buffer[eidx], ref table1.data[e1idx[0][eidx]],
																			e2buffer[cidx], ref table2.data[e2idx[0][cidx]],
																			e3buffer[midx], ref table3.data[e3idx[0][midx]],
																			e4buffer[aidx], ref table4.data[e4idx[0][aidx]],
																			e5buffer[fidx], ref table5.data[e5idx[0][fidx]]
																		);
																	}
																}
																catch (QueryExecutor.HandledException) { throw; }
																catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
																finally
																{
																	// Join buffers go back to the executor whether the
																	// callback completes or throws.
																	queryExecutor.ReleaseJoinIdxBuffer(lastjointable);
																	queryExecutor.ReleaseJoinIdxBuffer(jointable);
																	queryExecutor.ReleaseIdxBuffer(lastjoinidx);
																	queryExecutor.ReleaseIdxBuffer(joinidx);
																	queryExecutor.ReleaseIDBuffer(joinbuffer);
																}
															}
														}
														catch (QueryExecutor.HandledException) { throw; }
														catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
														finally
														{
															// Same reverse-order release as the four-level Exec,
															// with the fifth level's buffers returned first.
															queryExecutor.ReleaseIDBuffer(e5buffer);
															queryExecutor.ReleaseIDBuffer(e4buffer);
															queryExecutor.ReleaseIDBuffer(e3buffer);
															queryExecutor.ReleaseIDBuffer(e2buffer);
															queryExecutor.ReleaseIDBuffer(e1buffer);
															queryExecutor.ReleaseIdxBufferList(e5idx, 1);
															queryExecutor.ReleaseIdxBufferList(e4idx, 1);
															queryExecutor.ReleaseIdxBufferList(e3idx, 1);
															queryExecutor.ReleaseIdxBufferList(e2idx, 1);
															queryExecutor.ReleaseIdxBufferList(e1idx, 1);
														}
													}
												}
											}
											
											public partial class E5Components1c<E5C1> where E5C1 : IComponent, new()
											{
												/// <summary>
												/// The parent link is what lets code for this level
												/// reach the fourth-level builder and its key
												/// function.
												/// </summary>
												public Entity5JoinTo4By1<TS5> parent;
												/// <summary>
												/// Selects the fifth level's component table from the
												/// caller's TS5 state.
												/// </summary>
												public Func<TS5, Table<E5C1>> table1;
												
												public E5Components1c(Entity5JoinTo4By1<TS5> parent, Func<TS5, Table<E5C1>> table1)
												{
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
			}
		}
    }
}
