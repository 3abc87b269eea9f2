/*
 * Joins entity tables level by level on key values and calls a callback once for each matching
 * combination of entity ids and component references. A chain of nested builder classes records,
 * for each level, a function that picks that level's table from a caller's argument and, for
 * joined levels, a key function applied to an earlier level's component. Components moves the
 * chain on by one level, and Prepare binds the chain to a QueryExecutor. Each Prepared.Exec walks
 * the parent links back to level one, gathers ids into pooled buffers, joins, calls the Processor,
 * and returns every buffer in finally blocks.
 */
using System;
using System.Collections.Generic;
using BEPUutilities;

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
										public partial class Entity5JoinTo2By1<TS5> where TS5 : new()
										{
											public partial class E5Components1c<E5C1> where E5C1 : IComponent, new()
											{
												public partial class Prepared
												{
													/// <summary>
													/// Receives one joined combination: for each of the
													/// five levels, the entity id and a ref into that
													/// table's data array, so an assignment through the
													/// ref changes the stored component.
													/// </summary>
													public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1, ulong e5id, ref E5C1 e5c1);

													/// <summary>
													/// Each tsN goes to level N's table selector. The
													/// method returns without calling f if the first
													/// MoveNext on any level's table enumerator fails, or
													/// if every gathered count is zero.
													/// </summary>
													public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f) 
													{
														// Follows the parent links from the fifth level back
														// to the first, so that every level's table selector
														// and join key can be reached from this Prepared.
														var e4c = e5c.parent.e4c;
														var e3c = e4c.parent.e3c;
														var e2c = e3c.parent.e2c;
														var e1c = e2c.parent.e1c;
														// For each level this picks the table, puts its ids
														// into the one-slot array that GatherEntity reads,
														// and rewinds the reused enumerator on that table.
														// These are instance fields, so each call overwrites
														// what the previous call left in them.
														var table1 = e1c.table1(ts1);
														tables1id[0] = table1.ids;
														e1c1iter.Reset(table1); 
														// These early returns come before any pooled buffer
														// is taken, so they need no cleanup.
														if (!e1c1iter.MoveNext())
														{
															return;
														}
														var table2 = e2c.table1(ts2);
														tables2id[0] = table2.ids;
														e2c1iter.Reset(table2); 
														if (!e2c1iter.MoveNext())
														{
															return;
														}
														var table3 = e3c.table1(ts3);
														tables3id[0] = table3.ids;
														e3c1iter.Reset(table3); 
														if (!e3c1iter.MoveNext())
														{
															return;
														}
														var table4 = e4c.table1(ts4);
														tables4id[0] = table4.ids;
														e4c1iter.Reset(table4); 
														if (!e4c1iter.MoveNext())
														{
															return;
														}
														var table5 = e5c.table1(ts5);
														tables5id[0] = table5.ids;
														e5c1iter.Reset(table5); 
														if (!e5c1iter.MoveNext())
														{
															return;
														}
														
														// Index lists from the executor pool, one per level.
														// The 1 matches the single table per level and is
														// passed again when the list is released in the
														// outer finally.
														var idx1Buffer = queryExecutor.GetIdxBufferList(1);
														var idx2Buffer = queryExecutor.GetIdxBufferList(1);
														var idx3Buffer = queryExecutor.GetIdxBufferList(1);
														var idx4Buffer = queryExecutor.GetIdxBufferList(1);
														var idx5Buffer = queryExecutor.GetIdxBufferList(1);
														
														// Id buffers, one per level. Position k of a level's
														// id buffer matches position k of that level's
														// idxNBuffer[0], which holds the data slot of the
														// same entity's component (see the callback call
														// below).
														var e1idbuff = queryExecutor.GetIDBuffer();
														var e2idbuff = queryExecutor.GetIDBuffer();
														var e3idbuff = queryExecutor.GetIDBuffer();
														var e4idbuff = queryExecutor.GetIDBuffer();
														var e5idbuff = queryExecutor.GetIDBuffer();
														try 
														{
															// GatherEntity fills each level's id buffer and slot
															// list from its table ids and enumerator. It returns
															// how many entries it wrote, and that count bounds
															// every later loop and Join over those buffers.
															var tables1count = QueryExecutor.GatherEntity(e1idbuff, idx1Buffer, tables1id, e1iter);
															int tables2count = QueryExecutor.GatherEntity(e2idbuff, idx2Buffer, tables2id, e2iter);
															int tables3count = QueryExecutor.GatherEntity(e3idbuff, idx3Buffer, tables3id, e3iter);
															int tables4count = QueryExecutor.GatherEntity(e4idbuff, idx4Buffer, tables4id, e4iter);
															int tables5count = QueryExecutor.GatherEntity(e5idbuff, idx5Buffer, tables5id, e5iter);
															
															// The test uses the sum, so the join stage runs when
															// at least one level gathered an entity and is
															// skipped only when all five counts are zero.
															if (tables1count + tables2count + tables3count + tables4count + tables5count > 0)
															{
																// Join scratch. FillReferences fills the first
																// buffer, and Join matches it against the next
																// level's ids. The two index buffers receive Join's
																// match pairs. The two 2-D buffers hold rows of
																// per-level positions: one is the input to
																// FillReferences and the other its output.
																var joinedJoinTo01By0EntitiesCount=queryExecutor.GetIDBuffer();
																var joinBufferForSel01join=queryExecutor.GetIdxBuffer();
																var selBufferForSel01join=queryExecutor.GetIdxBuffer();
																var idxsForSel01=queryExecutor.GetJoinIdxBuffer();
																var joinedJoinTo0_012By1_01Idxs=queryExecutor.GetJoinIdxBuffer();
																try
																{
																	// Seeds the rows: row i holds only column 0, the
																	// position of the i-th gathered first-level entity.
																	for (int i=0;i<tables1count;++i)
																	{
																		idxsForSel01[i,0]=i;
																	}
																	// FillReferences reads rows from idxsForSel01 and
																	// writes rows into joinedJoinTo0_012By1_01Idxs.
																	// Column 0 (the 0 argument) finds the first-level
																	// component through idx1Buffer[0] and table1.data,
																	// and the second level's key is applied to it. The
																	// final 1 equals the number of filled columns in
																	// each row.
																	queryExecutor.FillReferences(
																		joinedJoinTo01By0EntitiesCount, tables1count, 
																		idxsForSel01,joinedJoinTo0_012By1_01Idxs,0,
																		table1.data, idx1Buffer[0],
																		e2c.parent.key,1);
																	// Join returns the number of matches. For match i,
																	// joinBufferForSel01join[i] is a row of
																	// joinedJoinTo0_012By1_01Idxs and
																	// selBufferForSel01join[i] is a position in
																	// e2idbuff.
																	int secondLevelJoin_2_92 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, tables1count, e2idbuff, tables2count,
																		joinBufferForSel01join,selBufferForSel01join);
																	// Rebuilds the rows: each copies the earlier columns
																	// of its matched row and appends the new level's
																	// position. Reading from the other 2-D buffer means
																	// no row is overwritten while a later match still
																	// needs it. Example: join [0,2] and sel [1,0] give
																	// row 0 = (old row 0 col 0, 1) and row 1 = (old row
																	// 2 col 0, 0).
																	for (int i=0;i<secondLevelJoin_2_92;++i)
																	{
																		var j=joinBufferForSel01join[i];
																		idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																		idxsForSel01[i,1]=selBufferForSel01join[i];
																	}
																	// The third level joins to the first, so its key is
																	// again read from column 0 through table1. Rows now
																	// have two columns, hence the 2.
																	queryExecutor.FillReferences(
																		joinedJoinTo01By0EntitiesCount, secondLevelJoin_2_92, 
																		idxsForSel01,joinedJoinTo0_012By1_01Idxs,0,
																		table1.data, idx1Buffer[0],
																		e3c.parent.key,2);
																	int thirdLevelJoin_2_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, secondLevelJoin_2_92, e3idbuff, tables3count,
																		joinBufferForSel01join,selBufferForSel01join);
																	for (int i=0;i<thirdLevelJoin_2_012;++i)
																	{
																		var j=joinBufferForSel01join[i];
																		idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																		idxsForSel01[i,1]=joinedJoinTo0_012By1_01Idxs[j,1];
																		idxsForSel01[i,2]=selBufferForSel01join[i];
																	}
																	// The fourth level joins to the third. Column 2 of
																	// each row gives the third-level position, which is
																	// looked up through idx3Buffer[0] in table3.data.
																	queryExecutor.FillReferences(
																		joinedJoinTo01By0EntitiesCount, thirdLevelJoin_2_012, 
																		idxsForSel01,joinedJoinTo0_012By1_01Idxs,2,
																		table3.data, idx3Buffer[0],
																		e4c.parent.key,3);
																	int fourthLevelJoin_3_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, thirdLevelJoin_2_012, e4idbuff, tables4count,
																		joinBufferForSel01join,selBufferForSel01join);
																	for (int i=0;i<fourthLevelJoin_3_012;++i)
																	{
																		var j=joinBufferForSel01join[i];
																		idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																		idxsForSel01[i,1]=joinedJoinTo0_012By1_01Idxs[j,1];
																		idxsForSel01[i,2]=joinedJoinTo0_012By1_01Idxs[j,2];
																		idxsForSel01[i,3]=selBufferForSel01join[i];
																	}
																	// The fifth level joins to the second. Column 1 and
																	// table2 supply the component its key reads, and
																	// rows now carry four columns.
																	queryExecutor.FillReferences(
																		joinedJoinTo01By0EntitiesCount, fourthLevelJoin_3_012, 
																		idxsForSel01,joinedJoinTo0_012By1_01Idxs,1,
																		table2.data, idx2Buffer[0],
																		e5c.parent.key,4);
																	// This is the last match set, so no rows are rebuilt
																	// after it. The loop below takes the first four
																	// positions straight from the matched row and the
																	// fifth from the selection buffer.
																	int fifthLevelJoin_4_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, fourthLevelJoin_3_012, e5idbuff, tables5count,
																		joinBufferForSel01join,selBufferForSel01join);

																	for (int i=0;i<fifthLevelJoin_4_012;++i)
																	{
																		var j=joinBufferForSel01join[i];
																		var k1=joinedJoinTo0_012By1_01Idxs[j,0];
																		var k2=joinedJoinTo0_012By1_01Idxs[j,1];
																		var k3=joinedJoinTo0_012By1_01Idxs[j,2];
																		var k4=joinedJoinTo0_012By1_01Idxs[j,3];
																		var k5=selBufferForSel01join[i];
																		// Each position k gives the id eNidbuff[k] and the
																		// component at data slot idxNBuffer[0][k] of that
																		// level's table. Passing by ref lets f change the
																		// component in place.
																		f(
																		e1idbuff[k1],ref table1.data[idx1Buffer[0][k1]],
																		e2idbuff[k2],ref table2.data[idx2Buffer[0][k2]],
																		e3idbuff[k3],ref table3.data[idx3Buffer[0][k3]],
																		e4idbuff[k4],ref table4.data[idx4Buffer[0][k4]],
																		e5idbuff[k5],ref table5.data[idx5Buffer[0][k5]]
																		);
																	}
																}
																catch (QueryExecutor.HandledException)
																{
																	// This exception was already reported to the
																	// executor, so it is rethrown as it is and not
																	// reported a second time.
																	throw;
																}
																catch (System.Exception ex)
																{
																	// Any other failure, including one thrown by f, is
																	// reported to the executor once. It is then wrapped
																	// so that the outer catch passes it on unchanged.
																	queryExecutor.HandleException(ex);
																	throw new QueryExecutor.HandledException(ex);
																}
																finally
																{
																	// Returns the join scratch to the pool on every exit
																	// from the join stage, whether it ended normally or
																	// by an exception.
																	queryExecutor.ReleaseJoinIdxBuffer(joinedJoinTo0_012By1_01Idxs);
																	queryExecutor.ReleaseJoinIdxBuffer(idxsForSel01);
																	queryExecutor.ReleaseIdxBuffer(selBufferForSel01join);
																	queryExecutor.ReleaseIdxBuffer(joinBufferForSel01join);
																	queryExecutor.ReleaseIDBuffer(joinedJoinTo01By0EntitiesCount);
																}
															}
														}
														catch (QueryExecutor.HandledException)
														{
															// A HandledException from the join stage arrives
															// here and passes through untouched.
															throw;
														}
														catch (System.Exception ex)
														{
															// Failures during gathering, before the join stage,
															// are reported here.
															queryExecutor.HandleException(ex);
															throw new QueryExecutor.HandledException(ex);
														}
														finally 
														{
															// Releases the per-level buffers in reverse order of
															// taking them, whether or not the join stage ran.
															queryExecutor.ReleaseIDBuffer(e5idbuff);
															queryExecutor.ReleaseIDBuffer(e4idbuff);
															queryExecutor.ReleaseIDBuffer(e3idbuff);
															queryExecutor.ReleaseIDBuffer(e2idbuff);
															queryExecutor.ReleaseIDBuffer(e1idbuff);
															queryExecutor.ReleaseIdxBufferList(idx5Buffer,1);
															queryExecutor.ReleaseIdxBufferList(idx4Buffer,1);
															queryExecutor.ReleaseIdxBufferList(idx3Buffer,1);
															queryExecutor.ReleaseIdxBufferList(idx2Buffer,1);
															queryExecutor.ReleaseIdxBufferList(idx1Buffer,1);
														}
													}
												}
												/// <summary>
												/// Builder stage that adds a sixth level, whose key
												/// function reads fifth-level components. It keeps
												/// the fifth-level stage as its link back along the
												/// chain.
												/// </summary>
												public class Entity6JoinTo5By1<TS6> where TS6 : new()
												{
													public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1> e5c;
													public System.Func<TS5, Table<E5C1>> joinTable;
													/// <summary>
													/// The prepared six-level Exec reaches this key as
													/// e6c.parent.key and applies it, through
													/// FillReferences, to fifth-level components from
													/// table5.data.
													/// </summary>
													public System.Func<E5C1, ulong> key;
													public Entity6JoinTo5By1(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1> e5c, System.Func<TS5, Table<E5C1>> joinTable, System.Func<E5C1, ulong> key)
													{
														this.e5c = e5c;
														this.joinTable = joinTable;
														this.key = key;
													}
													
													/// <summary>
													/// Moves the chain on by adding the sixth level's
													/// table selector. No table is read until Prepare and
													/// Exec run.
													/// </summary>
													public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1> Components<E6C1>(System.Func<TS6, Table<E6C1>> table1) where E6C1 : IComponent, new()
													{
														return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1>(this, table1);
													}
													
													public class E6Components1c<E6C1> where E6C1 : IComponent, new()
													{
														public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6> parent;
														/// <summary>
														/// Picks the sixth level's table from the TS6
														/// argument passed to Exec.
														/// </summary>
														public System.Func<TS6, Table<E6C1>> table1;
														public E6Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6> parent, System.Func<TS6, Table<E6C1>> table1)
														{
															this.parent = parent;
															this.table1 = table1;
														}
														
														/// <summary>
														/// Binds this chain to an executor; Exec uses that
														/// executor's pooled buffers and error reporting.
														/// </summary>
														public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1>.Prepared Prepare(QueryExecutor queryExecutor)
														{
															return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1>.Prepared(queryExecutor, this);
														}
														
														/// <summary>
														/// Holds per-level enumerators and one-slot arrays
														/// that the constructor allocates once and each Exec
														/// overwrites, so calls on the same instance share
														/// them.
														/// </summary>
														public class Prepared
														{
															public QueryExecutor queryExecutor;
															
															public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1> e6c;
															
															/// <summary>
															/// One-element arrays in the shape GatherEntity
															/// takes, a list of id arrays with their enumerators.
															/// Here each holds a single table.
															/// </summary>
															private System.Collections.Generic.IEnumerator<int>[] e1iter;
															private ulong[][] tables1id;
															/// <summary>
															/// The same object as e1iter[0], kept with its own
															/// type so that Exec can Reset it on a table.
															/// </summary>
															private IndexEnumerator<E1C1> e1c1iter;
															
															private System.Collections.Generic.IEnumerator<int>[] e2iter;
															private ulong[][] tables2id;
															private IndexEnumerator<E2C1> e2c1iter;
															
															private System.Collections.Generic.IEnumerator<int>[] e3iter;
															private ulong[][] tables3id;
															private IndexEnumerator<E3C1> e3c1iter;
															
															private System.Collections.Generic.IEnumerator<int>[] e4iter;
															private ulong[][] tables4id;
															private IndexEnumerator<E4C1> e4c1iter;
															
															private System.Collections.Generic.IEnumerator<int>[] e5iter;
															private ulong[][] tables5id;
															private IndexEnumerator<E5C1> e5c1iter;
															
															private System.Collections.Generic.IEnumerator<int>[] e6iter;
															private ulong[][] tables6id;
															private IndexEnumerator<E6C1> e6c1iter;
															
															public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1> e6c)
															{
																this.queryExecutor = queryExecutor;
																this.e6c = e6c;
																var e5c = e6c.parent.e5c;
																var e4c = e5c.parent.e4c;
																var e3c = e4c.parent.e3c;
																var e2c = e3c.parent.e2c;
																var e1c = e2c.parent.e1c;
																
																// For each level, the typed enumerator goes into
																// slot 0 of the enumerator array, so Reset and
																// GatherEntity act on the same object.
																e1iter = new System.Collections.Generic.IEnumerator<int>[1]; tables1id = new ulong[1][]; e1c1iter = new IndexEnumerator<E1C1>(); e1iter[0]=e1c1iter;
																e2iter = new System.Collections.Generic.IEnumerator<int>[1]; tables2id = new ulong[1][]; e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0]=e2c1iter;
																e3iter = new System.Collections.Generic.IEnumerator<int>[1]; tables3id = new ulong[1][]; e3c1iter = new IndexEnumerator<E3C1>(); e3iter[0]=e3c1iter;
																e4iter = new System.Collections.Generic.IEnumerator<int>[1]; tables4id = new ulong[1][]; e4c1iter = new IndexEnumerator<E4C1>(); e4iter[0]=e4c1iter;
																e5iter = new System.Collections.Generic.IEnumerator<int>[1]; tables5id = new ulong[1][]; e5c1iter = new IndexEnumerator<E5C1>(); e5iter[0]=e5c1iter;
																e6iter = new System.Collections.Generic.IEnumerator<int>[1]; tables6id = new ulong[1][]; e6c1iter = new IndexEnumerator<E6C1>(); e6iter[0]=e6c1iter;
															}
															
															/// <summary>
															/// Six-level form of the callback: one id and one ref
															/// component per level, in level order.
															/// </summary>
															public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1, ulong e5id, ref E5C1 e5c1, ulong e6id, ref E6C1 e6c1);
															
															/// <summary>
															/// Same steps as the five-level Exec, with one more
															/// table, gather and join step, and f gets six id and
															/// component pairs.
															/// </summary>
															public void Exec(
															TS1 ts1, 
															TS2 ts2, 
															TS3 ts3, 
															TS4 ts4, 
															TS5 ts5, 
															TS6 ts6, 
															Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo2By1<TS5>.E5Components1c<E5C1>.Entity6JoinTo5By1<TS6>.E6Components1c<E6C1>.Prepared.Processor f)
															{
																var e5c = e6c.parent.e5c;
																var e4c = e5c.parent.e4c;
																var e3c = e4c.parent.e3c;
																var e2c = e3c.parent.e2c;
																var e1c = e2c.parent.e1c;
																var table1 = e1c.table1(ts1);
																tables1id[0] = table1.ids;
																e1c1iter.Reset(table1); 
																if (!e1c1iter.MoveNext())
																{
																	return;
																}
																var table2 = e2c.table1(ts2);
																tables2id[0] = table2.ids;
																e2c1iter.Reset(table2); 
																if (!e2c1iter.MoveNext())
																{
																	return;
																}
																var table3 = e3c.table1(ts3);
																tables3id[0] = table3.ids;
																e3c1iter.Reset(table3); 
																if (!e3c1iter.MoveNext())
																{
																	return;
																}
																var table4 = e4c.table1(ts4);
																tables4id[0] = table4.ids;
																e4c1iter.Reset(table4); 
																if (!e4c1iter.MoveNext())
																{
																	return;
																}
																var table5 = e5c.table1(ts5);
																tables5id[0] = table5.ids;
																e5c1iter.Reset(table5); 
																if (!e5c1iter.MoveNext())
																{
																	return;
																}
																// The sixth level's early return. Past this point
																// every level's enumerator has produced a first
																// element.
																var table6 = e6c.table1(ts6);
																tables6id[0] = table6.ids;
																e6c1iter.Reset(table6); 
																if (!e6c1iter.MoveNext())
																{
																	return;
																}
																
																// Six buffers of each kind are taken from the
																// executor pool, and all are returned in the outer
																// finally.
																var idx1Buffer = queryExecutor.GetIdxBufferList(1);
																	var idx2Buffer = queryExecutor.GetIdxBufferList(1);
																	var idx3Buffer = queryExecutor.GetIdxBufferList(1);
																	var idx4Buffer = queryExecutor.GetIdxBufferList(1);
																	var idx5Buffer = queryExecutor.GetIdxBufferList(1);
																	var idx6Buffer = queryExecutor.GetIdxBufferList(1);
																
																	var e1idbuff = queryExecutor.GetIDBuffer();
																	var e2idbuff = queryExecutor.GetIDBuffer();
																	var e3idbuff = queryExecutor.GetIDBuffer();
																	var e4idbuff = queryExecutor.GetIDBuffer();
																	var e5idbuff = queryExecutor.GetIDBuffer();
																	var e6idbuff = queryExecutor.GetIDBuffer();
																try 
																{
																	// The counts from these calls bound the Join and
																	// loop that use each level's buffers.
																	var tables1count = QueryExecutor.GatherEntity(e1idbuff, idx1Buffer, tables1id, e1iter);
																	int tables2count = QueryExecutor.GatherEntity(e2idbuff, idx2Buffer, tables2id, e2iter);
																	int tables3count = QueryExecutor.GatherEntity(e3idbuff, idx3Buffer, tables3id, e3iter);
																	int tables4count = QueryExecutor.GatherEntity(e4idbuff, idx4Buffer, tables4id, e4iter);
																	int tables5count = QueryExecutor.GatherEntity(e5idbuff, idx5Buffer, tables5id, e5iter);
																	int tables6count = QueryExecutor.GatherEntity(e6idbuff, idx6Buffer, tables6id, e6iter);
																	
																	// The sum of all six counts decides whether the join
																	// stage runs.
																	if (tables1count + tables2count + tables3count + tables4count + tables5count + tables6count > 0)
																	{
																		var joinedJoinTo01By0EntitiesCount=queryExecutor.GetIDBuffer();
																		var joinBufferForSel01join=queryExecutor.GetIdxBuffer();
																		var selBufferForSel01join=queryExecutor.GetIdxBuffer();
																		var idxsForSel01=queryExecutor.GetJoinIdxBuffer();
																		var joinedJoinTo0_012By1_01Idxs=queryExecutor.GetJoinIdxBuffer();
																		try
																		{
																			// Seeds one single-column row per gathered
																			// first-level entity.
																			for (int i=0;i<tables1count;++i)
																			{
																				idxsForSel01[i,0]=i;
																			}
																			queryExecutor.FillReferences(
																				joinedJoinTo01By0EntitiesCount, tables1count, 
																				idxsForSel01,joinedJoinTo0_012By1_01Idxs,0,
																				table1.data, idx1Buffer[0],
																				e2c.parent.key,1);
																			int secondLevelJoin_2_92 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, tables1count, e2idbuff, tables2count,
																				joinBufferForSel01join,selBufferForSel01join);
																			// Combines each matched row's first-level position
																			// with the matched second-level position.
																			for (int i=0;i<secondLevelJoin_2_92;++i)
																			{
																				var j=joinBufferForSel01join[i];
																				idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																				idxsForSel01[i,1]=selBufferForSel01join[i];
																			}
																			queryExecutor.FillReferences(
																				joinedJoinTo01By0EntitiesCount, secondLevelJoin_2_92, 
																				idxsForSel01,joinedJoinTo0_012By1_01Idxs,0,
																				table1.data, idx1Buffer[0],
																				e3c.parent.key,2);
																			int thirdLevelJoin_2_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, secondLevelJoin_2_92, e3idbuff, tables3count,
																				joinBufferForSel01join,selBufferForSel01join);
																			for (int i=0;i<thirdLevelJoin_2_012;++i)
																			{
																				var j=joinBufferForSel01join[i];
																				idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																				idxsForSel01[i,1]=joinedJoinTo0_012By1_01Idxs[j,1];
																				idxsForSel01[i,2]=selBufferForSel01join[i];
																			}
																			// Rows now have three columns, for levels one to
																			// three. Column 2 picks the third-level component
																			// that the fourth level's key reads.
																			queryExecutor.FillReferences(
																				joinedJoinTo01By0EntitiesCount, thirdLevelJoin_2_012, 
																				idxsForSel01,joinedJoinTo0_012By1_01Idxs,2,
																				table3.data, idx3Buffer[0],
																				e4c.parent.key,3);
																			int fourthLevelJoin_3_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, thirdLevelJoin_2_012, e4idbuff, tables4count,
																				joinBufferForSel01join,selBufferForSel01join);
																			for (int i=0;i<fourthLevelJoin_3_012;++i)
																			{
																				var j=joinBufferForSel01join[i];
																				idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																				idxsForSel01[i,1]=joinedJoinTo0_012By1_01Idxs[j,1];
																				idxsForSel01[i,2]=joinedJoinTo0_012By1_01Idxs[j,2];
																				idxsForSel01[i,3]=selBufferForSel01join[i];
																			}
																			queryExecutor.FillReferences(
																				joinedJoinTo01By0EntitiesCount, fourthLevelJoin_3_012, 
																				idxsForSel01,joinedJoinTo0_012By1_01Idxs,1,
																				table2.data, idx2Buffer[0],
																				e5c.parent.key,4);
																			int fifthLevelJoin_4_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, fourthLevelJoin_3_012, e5idbuff, tables5count,
																				joinBufferForSel01join,selBufferForSel01join);
																			// Extends each matched row to five columns, the
																			// fifth being the matched fifth-level position.
																			for (int i=0;i<fifthLevelJoin_4_012;++i)
																			{
																				var j=joinBufferForSel01join[i];
																				idxsForSel01[i,0]=joinedJoinTo0_012By1_01Idxs[j,0];
																				idxsForSel01[i,1]=joinedJoinTo0_012By1_01Idxs[j,1];
																				idxsForSel01[i,2]=joinedJoinTo0_012By1_01Idxs[j,2];
																				idxsForSel01[i,3]=joinedJoinTo0_012By1_01Idxs[j,3];
																				idxsForSel01[i,4]=selBufferForSel01join[i];
																			}
																			// The sixth level joins to the fifth. Column 4 and
																			// table5 supply the component that the
																			// Entity6JoinTo5By1 key reads, and rows carry five
																			// columns.
																			queryExecutor.FillReferences(
																				joinedJoinTo01By0EntitiesCount, fifthLevelJoin_4_012, 
																				idxsForSel01,joinedJoinTo0_012By1_01Idxs,4,
																				table5.data, idx5Buffer[0],
																				e6c.parent.key,5);
																			int sixthLevelJoin_5_012 = QueryExecutor.Join(joinedJoinTo01By0EntitiesCount, fifthLevelJoin_4_012, e6idbuff, tables6count,
																				joinBufferForSel01join,selBufferForSel01join);

																			// Each match left after the sixth join gives one
																			// call to f, with all six ids and component refs.
																			for (int i=0;i<sixthLevelJoin_5_012;++i)
																			{
																				var j=joinBufferForSel01join[i];
																				var k1=joinedJoinTo0_012By1_01Idxs[j,0];
																				var k2=joinedJoinTo0_012By1_01Idxs[j,1];
																				var k3=joinedJoinTo0_012By1_01Idxs[j,2];
																				var k4=joinedJoinTo0_012By1_01Idxs[j,3];
																				var k5=joinedJoinTo0_012By1_01Idxs[j,4];
																				var k6=selBufferForSel01join[i];
																				f(
																				e1idbuff[k1],ref table1.data[idx1Buffer[0][k1]],
																				e2idbuff[k2],ref table2.data[idx2Buffer[0][k2]],
																				e3idbuff[k3],ref table3.data[idx3Buffer[0][k3]],
																				e4idbuff[k4],ref table4.data[idx4Buffer[0][k4]],
																				e5idbuff[k5],ref table5.data[idx5Buffer[0][k5]],
																				e6idbuff[k6],ref table6.data[idx6Buffer[0][k6]]
																				);
																			}
																		}
																		catch (QueryExecutor.HandledException)
																		{
																			// Already reported by the executor, so it passes
																			// through unwrapped.
																			throw;
																		}
																		catch (System.Exception ex)
																		{
																			// Reports the failure once and wraps it, so the
																			// outer catch passes it on without reporting it
																			// again.
																			queryExecutor.HandleException(ex);
																			throw new QueryExecutor.HandledException(ex);
																		}
																		finally
																		{
																			// Returns the five join scratch buffers to the pool
																			// on every exit from the join stage.
																			queryExecutor.ReleaseJoinIdxBuffer(joinedJoinTo0_012By1_01Idxs);
																			queryExecutor.ReleaseJoinIdxBuffer(idxsForSel01);
																			queryExecutor.ReleaseIdxBuffer(selBufferForSel01join);
																			queryExecutor.ReleaseIdxBuffer(joinBufferForSel01join);
																			queryExecutor.ReleaseIDBuffer(joinedJoinTo01By0EntitiesCount);
																		}
																	}
																}
																catch (QueryExecutor.HandledException)
																{
																	// HandledExceptions from the join stage pass through
																	// here unchanged.
																	throw;
																}
																catch (System.Exception ex)
																{
																	// Failures during gathering are reported here and
																	// wrapped.
																	queryExecutor.HandleException(ex);
																	throw new QueryExecutor.HandledException(ex);
																}
																finally 
																{
																	// Returns the per-level id buffers and index lists,
																	// with the same count of 1 used when the lists were
																	// taken.
																	queryExecutor.ReleaseIDBuffer(e6idbuff);
																	queryExecutor.ReleaseIDBuffer(e5idbuff);
																	queryExecutor.ReleaseIDBuffer(e4idbuff);
																	queryExecutor.ReleaseIDBuffer(e3idbuff);
																	queryExecutor.ReleaseIDBuffer(e2idbuff);
																	queryExecutor.ReleaseIDBuffer(e1idbuff);
																		queryExecutor.ReleaseIdxBufferList(idx6Buffer,1); 
																		queryExecutor.ReleaseIdxBufferList(idx5Buffer,1); 
																		queryExecutor.ReleaseIdxBufferList(idx4Buffer,1); 
																		queryExecutor.ReleaseIdxBufferList(idx3Buffer,1); 
																		queryExecutor.ReleaseIdxBufferList(idx2Buffer,1); 
																		queryExecutor.ReleaseIdxBufferList(idx1Buffer,1); 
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
						public partial class Entity3JoinTo2By1<TS3> where TS3 : new()
						{
							/// <summary>
							/// Builder stage for a third level whose key function takes
							/// second-level components. It keeps the second-level stage as its link
							/// back along the chain.
							/// </summary>
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c;
							public System.Func<TS2, Table<E2C1>> joinTable;
							/// <summary>
							/// Key function over second-level components, stored for use by the
							/// stages built from this one.
							/// </summary>
							public System.Func<E2C1, ulong> key;
							public Entity3JoinTo2By1(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c, System.Func<TS2, Table<E2C1>> joinTable, System.Func<E2C1, ulong> key)
							{
								this.e2c = e2c;
								this.joinTable = joinTable;
								this.key = key;
							}
							
							/// <summary>
							/// Starts the third level's component stage with its table selector,
							/// linked back to this stage.
							/// </summary>
							public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> Components<E3C1>(System.Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new()
							{
								return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>(this, table1);
							}
						}
					}
				}
			}
		}
	}
}
