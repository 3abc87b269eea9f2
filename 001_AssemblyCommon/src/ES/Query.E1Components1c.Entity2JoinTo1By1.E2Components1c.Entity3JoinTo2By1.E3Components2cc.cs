/*
 * Runs multi-way joins between entity sets. Each entity's components live in tables obtained from
 * a per-call state value (TS1..TS5). The nested generic classes form a builder chain: each stage
 * keeps a parent link, the functions that pick its tables, and the key that joins it to an earlier
 * entity. Prepare then returns a Prepared object that owns reusable enumerators. Exec rents
 * scratch buffers from a QueryExecutor, gathers the matching entities of each stage, joins them
 * one stage at a time through key lookups, calls the Processor once per joined tuple, and returns
 * every buffer in finally blocks.
 */
using System;
using System.Collections.Generic;

namespace ES
{
	public partial class Query
	{
		public partial class Entity1JoinTo0By0<TS1>
			where TS1 : new()
		{
			public partial class E1Components1c<E1C1>
				where E1C1 : IComponent, new()
			{
				public partial class Entity2JoinTo1By1<TS2>
					where TS2 : new()
				{
					public partial class E2Components1c<E2C1>
						where E2C1 : IComponent, new()
					{
						public partial class Entity3JoinTo2By1<TS3>
							where TS3 : new()
						{
							public partial class E3Components1c<E3C1>
								where E3C1 : IComponent, new()
							{
								public partial class Entity4JoinTo1By1<TS4>
									where TS4 : new()
								{
									public partial class E4Components1c<E4C1>
										where E4C1 : IComponent, new()
									{
										public partial class Entity5JoinTo4By1<TS5>
											where TS5 : new()
										{
											public partial class E5Components1c<E5C1>
												where E5C1 : IComponent, new()
											{
												public partial class Prepared
												{
													/// <summary>
													/// Five-entity join in which entity 2 is keyed from
													/// entity 1, entity 3 from entity 2, entity 4 from
													/// entity 1 and entity 5 from entity 4. Each stage
													/// narrows a row set whose columns hold one
													/// gathered-entity index per joined entity. f runs
													/// once per surviving row.
													/// </summary>
													public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f)
													{
														// Walks the parent links back from the last stage so
														// that each stage's table selectors and join keys
														// can be reached.
														var e4c = this.e5c.parent.e4c;
														var e3c = e4c.parent.e3c;
														var e2c = e3c.parent.e2c;
														var e1c = e2c.parent.e1c;
														
														// For each entity, the table's ids array goes into
														// tablesNid and the enumerator is reset on the
														// table. This is the input that GatherEntity later
														// reads through eNiter.
														var table1_1_0 = e1c.table1(ts1);
														this.tables1id[0] = table1_1_0.ids;
														this.e1c1iter.Reset(table1_1_0);
														// If any entity's first table yields nothing, Exec
														// returns before renting any buffer, so no release
														// is needed and f is never called.
														if(!this.e1c1iter.MoveNext())
															return;
														var table2_1_0 = e2c.table1(ts2);
														this.tables2id[0] = table2_1_0.ids;
														this.e2c1iter.Reset(table2_1_0);
														if(!this.e2c1iter.MoveNext())
															return;
														var table3_1_0 = e3c.table1(ts3);
														this.tables3id[0] = table3_1_0.ids;
														this.e3c1iter.Reset(table3_1_0);
														if(!this.e3c1iter.MoveNext())
															return;
														var table4_1_0 = e4c.table1(ts4);
														this.tables4id[0] = table4_1_0.ids;
														this.e4c1iter.Reset(table4_1_0);
														if(!this.e4c1iter.MoveNext())
															return;
														var table5_1_0 = this.e5c.table1(ts5);
														this.tables5id[0] = table5_1_0.ids;
														this.e5c1iter.Reset(table5_1_0);
														if(!this.e5c1iter.MoveNext())
															return;
														
														var queryExecutor = this.queryExecutor;
														// The argument 1 is the number of component tables
														// for the entity. It must match the count passed to
														// ReleaseIdxBufferList in the outer finally.
														var e1c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
														var e2c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
														var e3c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
														var e4c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
														var e5c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
														var e1_id_buff = queryExecutor.GetIDBuffer();
														var e2_id_buff = queryExecutor.GetIDBuffer();
														var e3_id_buff = queryExecutor.GetIDBuffer();
														var e4_id_buff = queryExecutor.GetIDBuffer();
														var e5_id_buff = queryExecutor.GetIDBuffer();
														// Inner failures are wrapped once as
														// HandledException after HandleException runs. Each
														// catch lets an existing HandledException pass
														// unchanged, so the outer catch does not handle the
														// same error a second time.
														try
														{
															// GatherEntity fills eN_id_buff with entity ids and
															// eNc1IdxBuffList[0] with each entity's row in its
															// component table, and returns how many it gathered.
															// The callback loop reads both buffers with the same
															// gathered index.
															var e1_count = QueryExecutor.GatherEntity(e1_id_buff, e1c1IdxBuffList, tables1id, e1iter);
															var e2_count = QueryExecutor.GatherEntity(e2_id_buff, e2c1IdxBuffList, tables2id, e2iter);
															var e3_count = QueryExecutor.GatherEntity(e3_id_buff, e3c1IdxBuffList, tables3id, e3iter);
															var e4_count = QueryExecutor.GatherEntity(e4_id_buff, e4c1IdxBuffList, tables4id, e4iter);
															var e5_count = QueryExecutor.GatherEntity(e5_id_buff, e5c1IdxBuffList, tables5id, e5iter);
															var total_count = e1_count + e2_count + e3_count + e4_count + e5_count;
															// The join buffers are rented only when at least one
															// entity was gathered. Otherwise only the outer
															// finally runs.
															if(total_count > 0)
															{
																var prev_ids_buff = queryExecutor.GetIDBuffer();
																
																int[] in_join_list = queryExecutor.GetIdxBuffer();
																int[] cur_join_list = queryExecutor.GetIdxBuffer();
																
																// prev_idx_list and in_idx_list are two-dimensional:
																// one row per partial join result, one column per
																// entity joined so far.
																var prev_idx_list = queryExecutor.GetJoinIdxBuffer();
																var in_idx_list = queryExecutor.GetJoinIdxBuffer();
																try
																{
																	// Seeds one row per gathered entity 1, with column 0
																	// holding its gathered index. For example, e1_count
																	// = 3 gives the rows (0), (1), (2).
																	for(var i = 0; i < e1_count; i++){ prev_idx_list[i, 0] = i;}
																	// FillReferences receives the current rows, the
																	// column to read (0), entity 1's component data and
																	// its row index buffer, the key selector of the next
																	// stage, and the width of the rows (1). After the
																	// call, Join matches prev_ids_buff, and the loops
																	// below read in_idx_list by the row positions that
																	// Join reports.
																	queryExecutor.FillReferences<E1C1>(prev_ids_buff, e1_count, prev_idx_list, in_idx_list, 0, table1_1_0.data, e1c1IdxBuffList[0], e2c.parent.key, 1);
																	
																	
																	
																	// Join returns the number of matched pairs. For pair
																	// i, in_join_list[i] is the previous row and
																	// cur_join_list[i] is the gathered index in entity
																	// 2.
																	var count__ = QueryExecutor.Join(prev_ids_buff, e1_count, e2_id_buff, e2_count, in_join_list, cur_join_list);
																	// Rebuilds each row by copying the earlier columns
																	// from in_idx_list and appending the new match. With
																	// in_join_list = {0, 2} and cur_join_list = {1, 0},
																	// row 0 becomes (in_idx_list[0,0], 1) and row 1
																	// becomes (in_idx_list[2,0], 0).
																	for(int i = 0; i < count__; i++)
																	{
																		var prev_idx = in_join_list[i];
																		prev_idx_list[i, 0] = in_idx_list[prev_idx, 0];
																		prev_idx_list[i, 1] = cur_join_list[i];
																	}
																	
																	// The key for entity 3 is read from entity 2's
																	// component, so column 1 is used. The rows now have
																	// width 2.
																	queryExecutor.FillReferences<E2C1>(prev_ids_buff, count__, prev_idx_list, in_idx_list, 1, table2_1_0.data, e2c1IdxBuffList[0], e3c.parent.key, 2);
																	
																	//e3c1-e2c1 ----
																	var count__1 = QueryExecutor.Join(prev_ids_buff, count__, e3_id_buff, e3_count, in_join_list, cur_join_list);
																	for(int i = 0; i < count__1; i++)
																	{
																		var prev_idx = in_join_list[i];
																		prev_idx_list[i, 0] = in_idx_list[prev_idx, 0];
																		prev_idx_list[i, 1] = in_idx_list[prev_idx, 1];
																		prev_idx_list[i, 2] = cur_join_list[i];
																	}
																	
																	// Entity 4 joins back to entity 1, so the key comes
																	// from E1C1 data through column 0, while the rows
																	// already hold three columns.
																	queryExecutor.FillReferences<E1C1>(prev_ids_buff, count__1, prev_idx_list, in_idx_list, 0, table1_1_0.data, e1c1IdxBuffList[0], e4c.parent.key, 3);
																	
																	var count__2 = QueryExecutor.Join(prev_ids_buff, count__1, e4_id_buff, e4_count, in_join_list, cur_join_list);
																	for(int i = 0; i < count__2; i++)
																	{
																		var prev_idx = in_join_list[i];
																		prev_idx_list[i, 0] = in_idx_list[prev_idx, 0];
																		prev_idx_list[i, 1] = in_idx_list[prev_idx, 1];
																		prev_idx_list[i, 2] = in_idx_list[prev_idx, 2];
																		prev_idx_list[i, 3] = cur_join_list[i];
																	}
																	
																	// Entity 5 is keyed from entity 4's component in
																	// column 3. Changing the join target of a stage
																	// means changing both the type argument and this
																	// column together.
																	queryExecutor.FillReferences<E4C1>(prev_ids_buff, count__2, prev_idx_list, in_idx_list, 3, table4_1_0.data, e4c1IdxBuffList[0], e5c.parent.key, 4);
																	
																	// Final join. Its matches are not copied back into
																	// prev_idx_list; they are read straight from
																	// in_idx_list and cur_join_list below.
																	var count = QueryExecutor.Join(prev_ids_buff, count__2, e5_id_buff, e5_count, in_join_list, cur_join_list);
																	// Each column index selects the entity id from
																	// eN_id_buff and, through eNc1IdxBuffList[0], that
																	// entity's element in its component data array.
																	for(int i1 = 0; i1 < count; i1++)
																	{
																		var prev_idx = in_join_list[i1];
																		var in_join_j0 = in_idx_list[prev_idx, 0];
																		var in_join_j1 = in_idx_list[prev_idx, 1];
																		var in_join_j2 = in_idx_list[prev_idx, 2];
																		var in_join_j3 = in_idx_list[prev_idx, 3];
																		var in_join_j4 = cur_join_list[i1];
																		// Components are passed by ref to the array
																		// elements, so any change f makes is written
																		// straight into the table data.
																		f(
																			e1_id_buff[in_join_j0],
																			ref table1_1_0.data[e1c1IdxBuffList[0][in_join_j0]],
																			e2_id_buff[in_join_j1],
																			ref table2_1_0.data[e2c1IdxBuffList[0][in_join_j1]],
																			e3_id_buff[in_join_j2],
																			ref table3_1_0.data[e3c1IdxBuffList[0][in_join_j2]],
																			e4_id_buff[in_join_j3],
																			ref table4_1_0.data[e4c1IdxBuffList[0][in_join_j3]],
																			e5_id_buff[in_join_j4],
																			ref table5_1_0.data[e5c1IdxBuffList[0][in_join_j4]]
																		);
																	}
																}
																catch(QueryExecutor.HandledException) {throw;}
																catch(Exception e){queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e);}
																finally
																{
																	// Returns the join buffers in the reverse order of
																	// renting. This runs on success and on exceptions
																	// alike.
																	queryExecutor.ReleaseJoinIdxBuffer(in_idx_list);
																	queryExecutor.ReleaseJoinIdxBuffer(prev_idx_list);
																	queryExecutor.ReleaseIdxBuffer(cur_join_list);
																	queryExecutor.ReleaseIdxBuffer(in_join_list);
																	queryExecutor.ReleaseIDBuffer(prev_ids_buff);
																}
															}
														}
														catch(QueryExecutor.HandledException) {throw;}
														catch(Exception e){queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e);}
														finally
														{
															// Releases the id buffers and index lists rented
															// before the outer try. The list counts must equal
															// those given to GetIdxBufferList.
															queryExecutor.ReleaseIDBuffer(e5_id_buff);
															queryExecutor.ReleaseIDBuffer(e4_id_buff);
															queryExecutor.ReleaseIDBuffer(e3_id_buff);
															queryExecutor.ReleaseIDBuffer(e2_id_buff);
															queryExecutor.ReleaseIDBuffer(e1_id_buff);
															queryExecutor.ReleaseIdxBufferList(e5c1IdxBuffList, 1);
															queryExecutor.ReleaseIdxBufferList(e4c1IdxBuffList, 1);
															queryExecutor.ReleaseIdxBufferList(e3c1IdxBuffList, 1);
															queryExecutor.ReleaseIdxBufferList(e2c1IdxBuffList, 1);
															queryExecutor.ReleaseIdxBufferList(e1c1IdxBuffList, 1);
														}
													}
													/// <summary>
													/// Callback for the five-entity join: each entity's
													/// id, followed by a ref to its component.
													/// </summary>
													public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1, ulong e5id, ref E5C1 e5c1);
												}
											}
										}
									}
								}
							}
							public partial class E3Components2cc<E3C1, E3C2>
								where E3C1 : IComponent, new()
								where E3C2 : IComponent, new()
							{
								public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public Func<TS3, Table<E3C2>> table2;
								public E3Components2cc(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2)
								{
									// Stage for entity 3 with two component tables. Both selectors
									// take the same TS3 state.
									this.parent = parent;
									this.table1 = table1;
									this.table2 = table2;
								}
								public E3Components2cc<E3C1, E3C2>.Prepared Prepare(QueryExecutor queryExecutor)
								{
									// Each call builds a new Prepared with its own enumerators and
									// lookup arrays.
									return new E3Components2cc<E3C1, E3C2>.Prepared(queryExecutor, this);
								}
								public E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4> JoinTo1<TS4>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
									where TS4 : new()
								{
									return new E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>(this, joinTable, key);
								}
								public class Prepared
								{
									/// <summary>
									/// The executor that rents and receives all scratch buffers for
									/// Exec.
									/// </summary>
									public QueryExecutor queryExecutor;
									public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> e3c;
									
									/// <summary>
									/// Per entity, eNiter holds one enumerator per component table
									/// and tablesNid holds that table's ids at the same position.
									/// GatherEntity receives them as aligned pairs.
									/// </summary>
									private IEnumerator<int>[] e1iter;
									private ulong[][] tables1id;
									private IndexEnumerator<E1C1> e1c1iter;
									private IEnumerator<int>[] e2iter;
									private ulong[][] tables2id;
									private IndexEnumerator<E2C1> e2c1iter;
									private IEnumerator<int>[] e3iter;
									private ulong[][] tables3id;
									private IndexEnumerator<E3C1> e3c1iter;
									/// <summary>
									/// Entity 3 has two enumerators, so that GatherEntity works
									/// over both component tables of entity 3.
									/// </summary>
									private IndexEnumerator<E3C2> e3c2iter;
									
									public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> e3c)
									{
										// The enumerators are created once and placed in the
										// eNiter arrays. Exec only resets them, so the slots must
										// stay in the same order as tablesNid.
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;
										var e2 = e3c.parent.e2c;
										var e1 = e2.parent.e1c;
										
										this.e1iter = new IEnumerator<int>[1];
										this.tables1id = new ulong[1][];
										this.e1c1iter = new IndexEnumerator<E1C1>();
										this.e1iter[0] = this.e1c1iter;
										this.e2iter = new IEnumerator<int>[1];
										this.tables2id = new ulong[1][];
										this.e2c1iter = new IndexEnumerator<E2C1>();
										this.e2iter[0] = this.e2c1iter;
										// Slot 0 is E3C1 and slot 1 is E3C2. Exec fills tables3id
										// in the same order.
										this.e3iter = new IEnumerator<int>[2];
										this.tables3id = new ulong[2][];
										this.e3c1iter = new IndexEnumerator<E3C1>();
										this.e3iter[0] = this.e3c1iter;
										this.e3c2iter = new IndexEnumerator<E3C2>();
										this.e3iter[1] = this.e3c2iter;
									}
									
									/// <summary>
									/// Three-entity join: entity 2 is keyed from entity 1 and
									/// entity 3 from entity 2. Entity 3 must have entries in both
									/// of its component tables.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
									{
										var e2 = e3c.parent.e2c;
										var e1 = e2.parent.e1c;
										
										var table1_1_0 = e1.table1(ts1);
										this.tables1id[0] = table1_1_0.ids;
										this.e1c1iter.Reset(table1_1_0);
										if(!this.e1c1iter.MoveNext())
											return;
										var table2_1_0 = e2.table1(ts2);
										this.tables2id[0] = table2_1_0.ids;
										this.e2c1iter.Reset(table2_1_0);
										if(!this.e2c1iter.MoveNext())
											return;
										var table3_1_0 = e3c.table1(ts3);
										this.tables3id[0] = table3_1_0.ids;
										this.e3c1iter.Reset(table3_1_0);
										if(!this.e3c1iter.MoveNext())
											return;
										// The second component table of entity 3 is also checked.
										// If it is empty, Exec returns before any renting.
										var table3_2_0 = e3c.table2(ts3);
										this.tables3id[1] = table3_2_0.ids;
										this.e3c2iter.Reset(table3_2_0);
										if(!this.e3c2iter.MoveNext())
											return;
										
										var queryExecutor = this.queryExecutor;
										var e1c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
										var e2c1IdxBuffList = queryExecutor.GetIdxBufferList(1);
										// Two index buffers, one per component table of entity 3.
										// Buffer 0 addresses table3_1_0 and buffer 1 addresses
										// table3_2_0.
										var e3c12IdxBuffList = queryExecutor.GetIdxBufferList(2);
										var e1_id_buff = queryExecutor.GetIDBuffer();
										var e2_id_buff = queryExecutor.GetIDBuffer();
										var e3_id_buff = queryExecutor.GetIDBuffer();
										try
										{
											var e1_count = QueryExecutor.GatherEntity(e1_id_buff, e1c1IdxBuffList, tables1id, e1iter);
											var e2_count = QueryExecutor.GatherEntity(e2_id_buff, e2c1IdxBuffList, tables2id, e2iter);
											// Entity 3 is gathered with both enumerators, so
											// e3_count counts entities indexed in both tables.
											var e3_count = QueryExecutor.GatherEntity(e3_id_buff, e3c12IdxBuffList, tables3id, e3iter);
											var total_count = e1_count + e2_count + e3_count;
											if(total_count > 0)
											{
												var prev_ids_buff = queryExecutor.GetIDBuffer();
												
												int[] in_join_list = queryExecutor.GetIdxBuffer();
												int[] cur_join_list = queryExecutor.GetIdxBuffer();
												
												var prev_idx_list = queryExecutor.GetJoinIdxBuffer();
												var in_idx_list = queryExecutor.GetJoinIdxBuffer();
												try
												{
													for(var i = 0; i < e1_count; i++){ prev_idx_list[i, 0] = i;}
													queryExecutor.FillReferences<E1C1>(prev_ids_buff, e1_count, prev_idx_list, in_idx_list, 0, table1_1_0.data, e1c1IdxBuffList[0], e2.parent.key, 1);
													
													
													
													// Matches entity-2 keys from entity 1's components
													// against entity 1's gathered rows. The rows are
													// then extended to two columns.
													var count__ = QueryExecutor.Join(prev_ids_buff, e1_count, e2_id_buff, e2_count, in_join_list, cur_join_list);
													for(int i = 0; i < count__; i++)
													{
														var prev_idx = in_join_list[i];
														prev_idx_list[i, 0] = in_idx_list[prev_idx, 0];
														prev_idx_list[i, 1] = cur_join_list[i];
													}
													
													queryExecutor.FillReferences<E2C1>(prev_ids_buff, count__, prev_idx_list, in_idx_list, 1, table2_1_0.data, e2c1IdxBuffList[0], e3c.parent.key, 2);
													
													//e3c1-e2c1 ----
													var count = QueryExecutor.Join(prev_ids_buff, count__, e3_id_buff, e3_count, in_join_list, cur_join_list);
													// The rows hold two columns after the second
													// FillReferences. The third index comes directly
													// from cur_join_list.
													for(int i1 = 0; i1 < count; i1++)
													{
														var prev_idx = in_join_list[i1];
														var in_join_j0 = in_idx_list[prev_idx, 0];
														var in_join_j1 = in_idx_list[prev_idx, 1];
														var in_join_j2 = cur_join_list[i1];
														// The same gathered index for entity 3 picks its
														// element in each of its two tables through the
														// matching index buffer.
														f(
															e1_id_buff[in_join_j0],
															ref table1_1_0.data[e1c1IdxBuffList[0][in_join_j0]],
															e2_id_buff[in_join_j1],
															ref table2_1_0.data[e2c1IdxBuffList[0][in_join_j1]],
															e3_id_buff[in_join_j2],
															ref table3_1_0.data[e3c12IdxBuffList[0][in_join_j2]],
															ref table3_2_0.data[e3c12IdxBuffList[1][in_join_j2]]
														);
													}
												}
												catch(QueryExecutor.HandledException) {throw;}
												catch(Exception e){queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e);}
												finally
												{
													queryExecutor.ReleaseJoinIdxBuffer(in_idx_list);
													queryExecutor.ReleaseJoinIdxBuffer(prev_idx_list);
													queryExecutor.ReleaseIdxBuffer(cur_join_list);
													queryExecutor.ReleaseIdxBuffer(in_join_list);
													queryExecutor.ReleaseIDBuffer(prev_ids_buff);
												}
											}
										}
										catch(QueryExecutor.HandledException) {throw;}
										catch(Exception e){queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e);}
										finally
										{
											queryExecutor.ReleaseIDBuffer(e3_id_buff);
											queryExecutor.ReleaseIDBuffer(e2_id_buff);
											queryExecutor.ReleaseIDBuffer(e1_id_buff);
											// Releases with count 2 to match the
											// GetIdxBufferList(2) call for entity 3.
											queryExecutor.ReleaseIdxBufferList(e3c12IdxBuffList, 2);
											queryExecutor.ReleaseIdxBufferList(e2c1IdxBuffList, 1);
											queryExecutor.ReleaseIdxBufferList(e1c1IdxBuffList, 1);
										}
									}
									/// <summary>
									/// Callback for the three-entity join. Entity 3 gets a ref to
									/// each of its two components.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
								}
								public partial class Entity4JoinTo1By1<TS4>
									where TS4 : new()
								{
									public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> e3c;
									public Func<TS1, Table<E1C1>> joinTable;
									public Func<E1C1, ulong> key;
									public Entity4JoinTo1By1(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> e3c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
									{
										// Stage for entity 4 after the two-component entity 3. It
										// keeps the joinTable and key given to JoinTo1.
										this.e3c = e3c;
										this.joinTable = joinTable;
										this.key = key;
									}
									public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1)
										where E4C1 : IComponent, new()
									{
										return new Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>(this, table1);
									}
									public partial class E4Components1c<E4C1>
										where E4C1 : IComponent, new()
									{
										public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;
										public E4Components1c(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4> parent, Func<TS4, Table<E4C1>> table1)
										{
											// Holds the single component table selector for entity
											// 4. Its Join adds a fifth entity keyed from E4C1.
											this.parent = parent;
											this.table1 = table1;
										}
										public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor)
										{
											// Builds a Prepared bound to this stage and the given
											// executor.
											return new Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Prepared(queryExecutor, this);
										}
										public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5> Join<TS5>(Func<TS4, Table<E4C1>> joinTable, Func<E4C1, ulong> key)
											where TS5 : new()
										{
											return new Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>(this, joinTable, key);
										}
										public partial class Prepared
										{
											/// <summary>
											/// Prepared state for the four-entity chain. The
											/// enumerator layout matches the three-entity Prepared,
											/// plus one slot for entity 4.
											/// </summary>
											public QueryExecutor queryExecutor;
											public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> e4c;
											
											/// <summary>
											/// Lookup arrays are created in the constructor below
											/// and reused on every run.
											/// </summary>
											private IEnumerator<int>[] e1iter;
											private ulong[][] tables1id;
											private IndexEnumerator<E1C1> e1c1iter;
											private IEnumerator<int>[] e2iter;
											private ulong[][] tables2id;
											private IndexEnumerator<E2C1> e2c1iter;
											private IEnumerator<int>[] e3iter;
											private ulong[][] tables3id;
											private IndexEnumerator<E3C1> e3c1iter;
											private IndexEnumerator<E3C2> e3c2iter;
											private IEnumerator<int>[] e4iter;
											private ulong[][] tables4id;
											private IndexEnumerator<E4C1> e4c1iter;
											
											public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> e4c)
											{
												this.queryExecutor = queryExecutor;
												this.e4c = e4c;
												var e3 = e4c.parent.e3c;
												var e2 = e3.parent.e2c;
												var e1 = e2.parent.e1c;
												
												this.e1iter = new IEnumerator<int>[1];
												this.tables1id = new ulong[1][];
												this.e1c1iter = new IndexEnumerator<E1C1>();
												this.e1iter[0] = this.e1c1iter;
												this.e2iter = new IEnumerator<int>[1];
												this.tables2id = new ulong[1][];
												this.e2c1iter = new IndexEnumerator<E2C1>();
												this.e2iter[0] = this.e2c1iter;
												// Entity 3 again gets two slots, in the order E3C1,
												// then E3C2.
												this.e3iter = new IEnumerator<int>[2];
												this.tables3id = new ulong[2][];
												this.e3c1iter = new IndexEnumerator<E3C1>();
												this.e3iter[0] = this.e3c1iter;
												this.e3c2iter = new IndexEnumerator<E3C2>();
												this.e3iter[1] = this.e3c2iter;
												// Entity 4 has a single component, so it needs one
												// enumerator and one ids slot.
												this.e4iter = new IEnumerator<int>[1];
												this.tables4id = new ulong[1][];
												this.e4c1iter = new IndexEnumerator<E4C1>();
												this.e4iter[0] = this.e4c1iter;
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
