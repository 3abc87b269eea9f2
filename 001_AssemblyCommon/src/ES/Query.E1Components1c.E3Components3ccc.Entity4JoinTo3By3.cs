/*
 * Runs multi-way joins over component tables for chains of three and four entity kinds, and calls
 * a processor for each combination the joins produce. The builder levels hold table selectors for
 * each entity kind and link to the level above through parent, and Prepare wraps a level in a
 * Prepared object that owns reusable index enumerators. Exec binds tables for the given sources
 * and stops early if any table's enumerator yields nothing. Otherwise it gathers ids per kind into
 * pooled buffers, joins kind by kind while carrying row positions in two join index buffers, and
 * hands references into the table data to the processor. Buffers go back to the executor in
 * finally blocks, and a failure is reported once and rethrown wrapped in HandledException.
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
				public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
				{
					public partial class E2Components1c<E2C1> where E2C1 : IComponent, new()
					{
						public partial class Entity3JoinTo2ByID<TS3> where TS3 : new()
						{
							public partial class E3Components3ccc<E3C1, E3C2, E3C3> where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new()
							{
								public partial class Prepared
								{
									/// <summary>
									/// Joins entity 1 to entity 2, then joins that result to entity
									/// 3, and calls f once per row the last Join reports. Each ts
									/// argument chooses the source its level's tables are read
									/// from.
									/// </summary>
									public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
									{
										// Walks up the builder chain from this level to reach the
										// entity 1 and entity 2 component selectors.
										var e1c = e3c.parent.e2c.parent.e1c;
										var e2c = e3c.parent.e2c;

										// Every table is bound before any pooled buffer is taken,
										// so the early returns below have nothing to release. Each
										// ids array goes into the tables1id slot that GatherEntity
										// reads alongside e1iter.
										var table1 = e1c.table1(ts1);
										this.tables1id[0] = table1.ids;
										this.e1c1iter.Reset(table1);
										// An empty table means no combination can exist. When the
										// iterator is not empty, it reaches GatherEntity already
										// advanced by this MoveNext call.
										if (!this.e1c1iter.MoveNext())
											return;

										var table2 = e2c.table1(ts2);
										this.tables2id[0] = table2.ids;
										this.e2c1iter.Reset(table2);
										if (!this.e2c1iter.MoveNext())
											return;

										var table3 = e3c.table1(ts3);
										this.tables3id[0] = table3.ids;
										this.e3c1iter.Reset(table3);
										if (!this.e3c1iter.MoveNext())
											return;

										// Entity 3's second and third tables come from the same
										// ts3 source and fill slots 1 and 2 of tables3id, so all
										// three entity 3 tables must be non-empty.
										var table4 = e3c.table2(ts3);
										this.tables3id[1] = table4.ids;
										this.e3c2iter.Reset(table4);
										if (!this.e3c2iter.MoveNext())
											return;

										var table5 = e3c.table3(ts3);
										this.tables3id[2] = table5.ids;
										this.e3c3iter.Reset(table5);
										if (!this.e3c3iter.MoveNext())
											return;

										// The row-index lists are sized by the component count per
										// entity (1, 1, 3), and the same counts are passed back
										// when they are released.
										var tables1ids = queryExecutor.GetIdxBufferList(1);
										var tables2ids = queryExecutor.GetIdxBufferList(1);
										var tables3ids = queryExecutor.GetIdxBufferList(3);

										var e1ids = queryExecutor.GetIDBuffer();
										var e2ids = queryExecutor.GetIDBuffer();
										var e3ids = queryExecutor.GetIDBuffer();

										try
										{
											// GatherEntity fills the id buffer and the
											// per-component row lists and returns how many
											// entities it gathered. These counts bound every later
											// loop.
											var count1 = QueryExecutor.GatherEntity(e1ids, tables1ids, tables1id, e1iter);
											var count2 = QueryExecutor.GatherEntity(e2ids, tables2ids, tables2id, e2iter);
											var count3 = QueryExecutor.GatherEntity(e3ids, tables3ids, tables3id, e3iter);

											// The join buffers are taken only when a count is
											// non-zero. Their inner finally returns them before
											// the outer finally returns the gather buffers.
											if (count1 + count2 + count3 > 0)
											{
												var joined12ids = queryExecutor.GetIDBuffer();
												var index12Buffer = queryExecutor.GetIdxBuffer();
												var index3Buffer = queryExecutor.GetIdxBuffer();
												var join12IdxBuffer = queryExecutor.GetJoinIdxBuffer();
												var join123IdxBuffer = queryExecutor.GetJoinIdxBuffer();

												try
												{
													// Seeds column 0 with the identity mapping, so row i
													// refers to entity 1 at gather position i. For
													// count1 = 3, the rows hold 0, 1 and 2.
													for (int i = 0; i < count1; i++)
														join12IdxBuffer[i, 0] = i;
													// Uses column 0, table1.ids and the entity 1 row
													// list with a column count of 1 to produce the
													// joined12ids that the next Join compares with
													// entity 2 ids.
													queryExecutor.FillIDReferences(
														joined12ids, count1,
														join12IdxBuffer, join123IdxBuffer,
														0, table1.ids, tables1ids[0], 1);

													// Join returns a pair count. As the loop below reads
													// them, index12Buffer holds each pair's left row and
													// index3Buffer holds the matching entity 2 gather
													// position.
													var joined12Count = QueryExecutor.Join(joined12ids, count1, e2ids, count2, index12Buffer, index3Buffer);

													for (int i = 0; i < joined12Count; i++)
													{
														// Rebuilds each joined row: column 0 keeps the
														// entity 1 position of the left row, and column 1
														// takes the entity 2 position. If index12Buffer[0] =
														// 2 and index3Buffer[0] = 1, row 0 becomes
														// {join123IdxBuffer[2,0], 1}.
														var index = index12Buffer[i];
														join12IdxBuffer[i, 0] = join123IdxBuffer[index, 0];
														join12IdxBuffer[i, 1] = index3Buffer[i];
													}
													// Same step for column 1, using table2.ids and a
													// column count of 2, so joined12ids now holds the
													// values that the entity 3 join compares.
													queryExecutor.FillIDReferences(
														joined12ids, joined12Count,
														join12IdxBuffer, join123IdxBuffer,
														1, table2.ids, tables2ids[0], 2);

													// index12Buffer and index3Buffer are reused here,
													// because the previous pairs have already been
													// copied into join12IdxBuffer.
													var joinedCount = QueryExecutor.Join(joined12ids, joined12Count, e3ids, count3, index12Buffer, index3Buffer);

													for (int i = 0; i < joinedCount; i++)
													{
														var index = index12Buffer[i];
														int index1 = join123IdxBuffer[index, 0];
														int index2 = join123IdxBuffer[index, 1];
														int index3 = index3Buffer[i];
														// Each position is turned into an id through e1ids,
														// e2ids or e3ids, and into a data row through the
														// row lists. f therefore gets refs into the table
														// arrays, and its writes land in the tables. Entity
														// 3's three components share the single position
														// index3.
														f(e1ids[index1], ref table1.data[tables1ids[0][index1]], e2ids[index2], ref table2.data[tables2ids[0][index2]], e3ids[index3], ref table3.data[tables3ids[0][index3]], ref table4.data[tables3ids[1][index3]], ref table5.data[tables3ids[2][index3]]);
													}
												}
												catch (QueryExecutor.HandledException)
												{
													// This exception was already reported by an inner
													// handler, so it is rethrown unchanged and
													// HandleException does not run twice for the same
													// failure.
													throw;
												}
												catch (Exception ex)
												{
													// Reports the failure once, then wraps it so that
													// the outer handlers pass it through.
													queryExecutor.HandleException(ex);
													throw new QueryExecutor.HandledException(ex);
												}
												finally
												{
													// Releases the buffers in reverse order of
													// acquisition. This runs on success and on failure
													// alike.
													queryExecutor.ReleaseJoinIdxBuffer(join123IdxBuffer);
													queryExecutor.ReleaseJoinIdxBuffer(join12IdxBuffer);
													queryExecutor.ReleaseIdxBuffer(index3Buffer);
													queryExecutor.ReleaseIdxBuffer(index12Buffer);
													queryExecutor.ReleaseIDBuffer(joined12ids);
												}
											}
										}
										catch (QueryExecutor.HandledException)
										{
											// Passes the already-handled exception through without
											// reporting it again.
											throw;
										}
										catch (Exception ex)
										{
											queryExecutor.HandleException(ex);
											throw new QueryExecutor.HandledException(ex);
										}
										finally
										{
											// Returns the gather buffers after the inner finally
											// has returned the join buffers. The list counts match
											// the sizes requested earlier.
											queryExecutor.ReleaseIDBuffer(e3ids);
											queryExecutor.ReleaseIDBuffer(e2ids);
											queryExecutor.ReleaseIDBuffer(e1ids);
											queryExecutor.ReleaseIdxBufferList(tables3ids, 3);
											queryExecutor.ReleaseIdxBufferList(tables2ids, 1);
											queryExecutor.ReleaseIdxBufferList(tables1ids, 1);
										}
									}

									/// <summary>
									/// Callback for one joined triple. The component parameters are
									/// refs into table data, so changes are written in place.
									/// </summary>
									public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3);
								}

								/// <summary>
								/// Adds a fourth entity level. Exec derives the values entity 4 is
								/// joined on from entity 3's E3C3 data through key.
								/// </summary>
								public class Entity4JoinTo3By3<TS4> where TS4 : new()
								{
									public E3Components3ccc<E3C1, E3C2, E3C3> e3c;
									public Func<TS3, Table<E3C3>> joinTable;
									/// <summary>
									/// Maps an E3C3 component to the ulong value that the final
									/// Join matches against entity 4 ids.
									/// </summary>
									public Func<E3C3, ulong> key;

									public Entity4JoinTo3By3(E3Components3ccc<E3C1, E3C2, E3C3> e3c, Func<TS3, Table<E3C3>> joinTable, Func<E3C3, ulong> key)
									{
										this.e3c = e3c;
										this.joinTable = joinTable;
										this.key = key;
									}

									/// <summary>
									/// Chooses entity 4's single component table from a TS4 source.
									/// The returned level links back here through parent.
									/// </summary>
									public E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1) where E4C1 : IComponent, new()
									{
										return new E4Components1c<E4C1>(this, table1);
									}

									public class E4Components1c<E4C1> where E4C1 : IComponent, new()
									{
										public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>.Entity4JoinTo3By3<TS4> parent;
										public Func<TS4, Table<E4C1>> table1;

										public E4Components1c(Entity4JoinTo3By3<TS4> parent, Func<TS4, Table<E4C1>> table1)
										{
											this.parent = parent;
											this.table1 = table1;
										}

										public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3>.Entity4JoinTo3By3<TS4>.E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor)
										{
											// The iterators are built once in this constructor and
											// reset at the start of every Exec.
											return new Prepared(queryExecutor, this);
										}

										public class Prepared
										{
											public QueryExecutor queryExecutor;
											public Entity4JoinTo3By3<TS4>.E4Components1c<E4C1> e4c;

											/// <summary>
											/// Each entity level keeps its iterators twice: typed,
											/// so Exec can Reset them on a table, and in an
											/// IEnumerator&lt;int&gt; array for GatherEntity. The
											/// tablesNid array holds the ids for the same slot.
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

											private IndexEnumerator<E3C3> e3c3iter;

											private IEnumerator<int>[] e4iter;
											private ulong[][] tables4id;
											private IndexEnumerator<E4C1> e4c1iter;

											/// <summary>
											/// Slot k of each iterator array must line up with slot
											/// k of the ids array that Exec fills. Entity 3 uses
											/// three slots, one per component.
											/// </summary>
											public Prepared(QueryExecutor queryExecutor, Entity4JoinTo3By3<TS4>.E4Components1c<E4C1> e4c)
											{
												this.queryExecutor = queryExecutor;
												this.e4c = e4c;

												Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components3ccc<E3C1, E3C2, E3C3> e3cParent = e4c.parent.e3c;
												Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2cParent = e3cParent.parent.e2c;
												Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1cParent = e2cParent.parent.e1c;

												this.e1iter = new IEnumerator<int>[1];
												this.tables1id = new ulong[1][];
												this.e1c1iter = new IndexEnumerator<E1C1>();
												this.e1iter[0] = this.e1c1iter;

												this.e2iter = new IEnumerator<int>[1];
												this.tables2id = new ulong[1][];
												this.e2c1iter = new IndexEnumerator<E2C1>();
												this.e2iter[0] = this.e2c1iter;

												this.e3iter = new IEnumerator<int>[3];
												this.tables3id = new ulong[3][];
												this.e3c1iter = new IndexEnumerator<E3C1>();
												this.e3iter[0] = this.e3c1iter;
												this.e3c2iter = new IndexEnumerator<E3C2>();
												this.e3iter[1] = this.e3c2iter;
												this.e3c3iter = new IndexEnumerator<E3C3>();
												this.e3iter[2] = this.e3c3iter;

												this.e4iter = new IEnumerator<int>[1];
												this.tables4id = new ulong[1][];
												this.e4c1iter = new IndexEnumerator<E4C1>();
												this.e4iter[0] = this.e4c1iter;
											}

											/// <summary>
											/// Extends the three-level join with a step that turns
											/// entity 3's E3C3 values into join keys, then joins
											/// against entity 4 ids. f runs once per row that
											/// survives all three joins.
											/// </summary>
											public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f)
											{
												var e3c = e4c.parent.e3c;
												var e2c = e3c.parent.e2c;
												var e1c = e2c.parent.e1c;

												var table1 = e1c.table1(ts1);
												this.tables1id[0] = table1.ids;
												this.e1c1iter.Reset(table1);
												if (!this.e1c1iter.MoveNext())
													return;

												var table2 = e2c.table1(ts2);
												this.tables2id[0] = table2.ids;
												this.e2c1iter.Reset(table2);
												if (!this.e2c1iter.MoveNext())
													return;

												var table3 = e3c.table1(ts3);
												this.tables3id[0] = table3.ids;
												this.e3c1iter.Reset(table3);
												if (!this.e3c1iter.MoveNext())
													return;

												var table4 = e3c.table2(ts3);
												this.tables3id[1] = table4.ids;
												this.e3c2iter.Reset(table4);
												if (!this.e3c2iter.MoveNext())
													return;

												var table5 = e3c.table3(ts3);
												this.tables3id[2] = table5.ids;
												this.e3c3iter.Reset(table5);
												if (!this.e3c3iter.MoveNext())
													return;

												// Entity 4's table is bound last. If it is empty,
												// the query ends before any buffer is taken.
												var table6 = e4c.table1(ts4);
												this.tables4id[0] = table6.ids;
												this.e4c1iter.Reset(table6);
												if (!this.e4c1iter.MoveNext())
													return;

												var tables1ids = queryExecutor.GetIdxBufferList(1);
												var tables2ids = queryExecutor.GetIdxBufferList(1);
												var tables3ids = queryExecutor.GetIdxBufferList(3);
												// The list sizes per entity are 1, 1, 3 and 1, and
												// they must match the counts passed on release.
												var tables4ids = queryExecutor.GetIdxBufferList(1);

												var e1ids = queryExecutor.GetIDBuffer();
												var e2ids = queryExecutor.GetIDBuffer();
												var e3ids = queryExecutor.GetIDBuffer();
												var e4ids = queryExecutor.GetIDBuffer();

												try
												{
													var count1 = QueryExecutor.GatherEntity(e1ids, tables1ids, tables1id, e1iter);
													var count2 = QueryExecutor.GatherEntity(e2ids, tables2ids, tables2id, e2iter);
													var count3 = QueryExecutor.GatherEntity(e3ids, tables3ids, tables3id, e3iter);
													var count4 = QueryExecutor.GatherEntity(e4ids, tables4ids, tables4id, e4iter);

													if (count1 + count2 + count3 + count4 > 0)
													{
														var joined12ids = queryExecutor.GetIDBuffer();
														var index12Buffer = queryExecutor.GetIdxBuffer();
														var index3Buffer = queryExecutor.GetIdxBuffer();
														var join12IdxBuffer = queryExecutor.GetJoinIdxBuffer();
														var join123IdxBuffer = queryExecutor.GetJoinIdxBuffer();

														try
														{
															for (int i = 0; i < count1; i++)
																join12IdxBuffer[i, 0] = i;
															queryExecutor.FillIDReferences(
																joined12ids, count1,
																join12IdxBuffer, join123IdxBuffer,
																0, table1.ids, tables1ids[0], 1);

															var joined12Count = QueryExecutor.Join(joined12ids, count1, e2ids, count2, index12Buffer, index3Buffer);

															for (int i = 0; i < joined12Count; i++)
															{
																var index = index12Buffer[i];
																join12IdxBuffer[i, 0] = join123IdxBuffer[index, 0];
																join12IdxBuffer[i, 1] = index3Buffer[i];
															}
															queryExecutor.FillIDReferences(
																joined12ids, joined12Count,
																join12IdxBuffer, join123IdxBuffer,
																1, table2.ids, tables2ids[0], 2);

															// The pair buffers are reused for the entity 3 join,
															// because the earlier pairs now live in
															// join12IdxBuffer.
															var joinedCount = QueryExecutor.Join(joined12ids, joined12Count, e3ids, count3, index12Buffer, index3Buffer);

															for (int i = 0; i < joinedCount; i++)
															{
																var index = index12Buffer[i];
																// Rows now carry three columns: the entity 1 and
																// entity 2 positions copied from the left row, and
																// the entity 3 position taken from the pair.
																join12IdxBuffer[i, 0] = join123IdxBuffer[index, 0];
																join12IdxBuffer[i, 1] = join123IdxBuffer[index, 1];
																join12IdxBuffer[i, 2] = index3Buffer[i];
															}
															// Unlike the earlier steps, column 2 becomes join
															// values by reading table5 rows through the E3C3 row
															// list and applying key. Entity 4 is therefore
															// matched on component data rather than on entity 3
															// ids.
															queryExecutor.FillReferences<E3C3>(
																joined12ids, joinedCount,
																join12IdxBuffer, join123IdxBuffer,
																2, table5.data, tables3ids[2],
																e4c.parent.key,
																3);

															// Final join: index12Buffer gives the three-column
															// row, and index3Buffer gives the entity 4 gather
															// position.
															var joined4Count = QueryExecutor.Join(joined12ids, joinedCount, e4ids, count4, index12Buffer, index3Buffer);

															for (int i = 0; i < joined4Count; i++)
															{
																var index = index12Buffer[i];
																int index1 = join123IdxBuffer[index, 0];
																int index2 = join123IdxBuffer[index, 1];
																int index3 = join123IdxBuffer[index, 2];
																int index4 = index3Buffer[i];

																// Entity 3's three components share index3, and
																// table6 supplies entity 4's single component
																// through the entity 4 row list.
																f(e1ids[index1], ref table1.data[tables1ids[0][index1]], e2ids[index2], ref table2.data[tables2ids[0][index2]], e3ids[index3], ref table3.data[tables3ids[0][index3]], ref table4.data[tables3ids[1][index3]], ref table5.data[tables3ids[2][index3]], e4ids[index4], ref table6.data[tables4ids[0][index4]]);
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
															queryExecutor.ReleaseJoinIdxBuffer(join123IdxBuffer);
															queryExecutor.ReleaseJoinIdxBuffer(join12IdxBuffer);
															queryExecutor.ReleaseIdxBuffer(index3Buffer);
															queryExecutor.ReleaseIdxBuffer(index12Buffer);
															queryExecutor.ReleaseIDBuffer(joined12ids);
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
													// Releases in reverse order of acquisition. The list
													// counts (1, 3, 1, 1) match the sizes requested.
													queryExecutor.ReleaseIDBuffer(e4ids);
													queryExecutor.ReleaseIDBuffer(e3ids);
													queryExecutor.ReleaseIDBuffer(e2ids);
													queryExecutor.ReleaseIDBuffer(e1ids);
													queryExecutor.ReleaseIdxBufferList(tables4ids, 1);
													queryExecutor.ReleaseIdxBufferList(tables3ids, 3);
													queryExecutor.ReleaseIdxBufferList(tables2ids, 1);
													queryExecutor.ReleaseIdxBufferList(tables1ids, 1);
												}
											}

											/// <summary>
											/// Callback for one joined row of four entities. All
											/// component parameters are refs into table data.
											/// </summary>
											public delegate void Processor(
												ulong e1id, ref E1C1 e1c1,
												ulong e2id, ref E2C1 e2c1,
												ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3, 
												ulong e4id, ref E4C1 e4c1);
										}
									}
								}
							}

							public partial class E3Components4cccc<E3C1, E3C2, E3C3, E3C4>
								where E3C1 : IComponent, new()
								where E3C2 : IComponent, new()
								where E3C3 : IComponent, new()
								where E3C4 : IComponent, new()
							{
								public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent;
								public Func<TS3, Table<E3C1>> table1;
								public Func<TS3, Table<E3C2>> table2;
								public Func<TS3, Table<E3C3>> table3;
								public Func<TS3, Table<E3C4>> table4;

								public E3Components4cccc(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3, Func<TS3, Table<E3C4>> table4)
								{
									// All four table selectors read from the same TS3 source.
									// table4's component type is the one a later Join can key on.
									this.parent = parent;
									this.table1 = table1;
									this.table2 = table2;
									this.table3 = table3;
									this.table4 = table4;
								}

								public Prepared Prepare(QueryExecutor queryExecutor)
								{
									// The returned Prepared builds its iterators once, with one
									// slot for each of the four entity 3 tables.
									return new Prepared(queryExecutor, this);
								}

								public Entity4JoinTo3By4<TS4> Join<TS4>(Func<TS3, Table<E3C4>> joinTable, Func<E3C4, ulong> key) where TS4 : new()
								{
									// Starts a fourth level joined on a value extracted from E3C4
									// through key.
									return new Entity4JoinTo3By4<TS4>(this, joinTable, key);
								}

								public partial class Prepared
								{
									public QueryExecutor queryExecutor;
									public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c;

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

									private IndexEnumerator<E3C3> e3c3iter;

									private IndexEnumerator<E3C4> e3c4iter;

									/// <summary>
									/// Entity 3 gets four iterator and ids slots, one per component
									/// table, in order table1 to table4.
									/// </summary>
									public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c)
									{
										this.queryExecutor = queryExecutor;
										this.e3c = e3c;

										var e2cParent = e3c.parent.e2c;
										var e1cParent = e2cParent.parent.e1c;

										this.e1iter = new IEnumerator<int>[1];
										this.tables1id = new ulong[1][];
										this.e1c1iter = new IndexEnumerator<E1C1>();
										this.e1iter[0] = this.e1c1iter;

										this.e2iter = new IEnumerator<int>[1];
										this.tables2id = new ulong[1][];
										this.e2c1iter = new IndexEnumerator<E2C1>();
										this.e2iter[0] = this.e2c1iter;

										this.e3iter = new IEnumerator<int>[4];
										this.tables3id = new ulong[4][];
										this.e3c1iter = new IndexEnumerator<E3C1>();
										this.e3iter[0] = this.e3c1iter;
										this.e3c2iter = new IndexEnumerator<E3C2>();
										this.e3iter[1] = this.e3c2iter;
										this.e3c3iter = new IndexEnumerator<E3C3>();
										this.e3iter[2] = this.e3c3iter;
										this.e3c4iter = new IndexEnumerator<E3C4>();
										this.e3iter[3] = this.e3c4iter;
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
