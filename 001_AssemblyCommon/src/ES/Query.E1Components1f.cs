/*
 * Builds and runs join queries over up to three kinds of entity, with each entity's component
 * tables chosen per call from a state value (TS1, TS2, TS3). The builder objects only capture
 * table selectors, optional filters and key functions, and link back through parent fields from
 * the last stage to E1Components1f. Prepare turns a stage into a Prepared that owns reusable index
 * enumerators. Exec fetches the tables and gathers each entity's ids and row indexes with
 * QueryExecutor.GatherEntity. It then joins the entities step by step on ids or key values and
 * calls the Processor once per joined tuple. Scratch buffers are rented from the QueryExecutor and
 * returned in finally blocks, and other exceptions are reported to HandleException once before
 * being wrapped in HandledException.
 */
using System;
using System.Collections.Generic;

namespace ES {
public partial class Query {
	public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
		public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
			public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
				public partial class E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() where E2C5 : IComponent, new() where E2C6 : IComponent, new() {
					public partial class Entity3JoinTo2By6<TS3> where TS3 : new() {
						public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
							public partial class Prepared {
								/// <summary>
								/// Receives one joined tuple: each entity's id plus refs into the
								/// tables' data arrays, so assignments through a ref change the
								/// array element itself rather than a copy.
								/// </summary>
								public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5, ref E2C6 e2c6, ulong e3id, ref E3C1 e3c1);

								/// <summary>
								/// Creates one enumerator per component table: one for entity 1,
								/// six for entity 2 and one for entity 3. Each enumerator is kept
								/// in a typed field, which Exec uses for Reset with a typed table,
								/// and in the matching slot of the e?iter array. GatherEntity walks
								/// that array alongside the parallel tables?id array, so slot k of
								/// e2iter must correspond to slot k of tables2id.
								/// </summary>
								public Prepared(QueryExecutor queryExecutor, Entity3JoinTo2By6<TS3>.E3Components1c<E3C1> e3c) {
									this.queryExecutor = queryExecutor;
									this.e3c = e3c;
									var e2c = e3c.parent.e2c;
									var e1c = e2c.parent.e1c;
									e1iter = new System.Collections.Generic.IEnumerator<int>[1];
									tables1id = new ulong[1][];
									e1c1iter = new IndexEnumerator<E1C1>();
									e1iter[0] = e1c1iter;
									e2iter = new System.Collections.Generic.IEnumerator<int>[6];
									tables2id = new ulong[6][];
									e2c1iter = new IndexEnumerator<E2C1>();
									e2iter[0] = e2c1iter;
									e2c2iter = new IndexEnumerator<E2C2>();
									e2iter[1] = e2c2iter;
									e2c3iter = new IndexEnumerator<E2C3>();
									e2iter[2] = e2c3iter;
									e2c4iter = new IndexEnumerator<E2C4>();
									e2iter[3] = e2c4iter;
									e2c5iter = new IndexEnumerator<E2C5>();
									e2iter[4] = e2c5iter;
									e2c6iter = new IndexEnumerator<E2C6>();
									e2iter[5] = e2c6iter;
									e3iter = new System.Collections.Generic.IEnumerator<int>[1];
									tables3id = new ulong[1][];
									e3c1iter = new IndexEnumerator<E3C1>();
									e3iter[0] = e3c1iter;
								}
								public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
									var e2c = e3c.parent.e2c;
									var e1c = e2c.parent.e1c;
									// Table selectors are called on every Exec, so one Prepared
									// can run against different state objects. Each table's ids
									// array goes into the slot that matches its enumerator.
									var table1 = e1c.table1(ts1);
									tables1id[0] = table1.ids;
									e1c1iter.Reset(table1);
									// Each enumerator is advanced once right after Reset. If any
									// table has no first element, the method returns before any
									// buffer is rented, because an inner join with an empty side
									// yields nothing. The enumerators reach GatherEntity already
									// advanced by this one step.
									if(!e1c1iter.MoveNext()) return;
									var table1j = e2c.table1(ts2);
									tables2id[0] = table1j.ids;
									e2c1iter.Reset(table1j);
									if(!e2c1iter.MoveNext()) return;
									var table2j = e2c.table2(ts2);
									tables2id[1] = table2j.ids;
									e2c2iter.Reset(table2j);
									if(!e2c2iter.MoveNext()) return;
									var table3j = e2c.table3(ts2);
									tables2id[2] = table3j.ids;
									e2c3iter.Reset(table3j);
									if(!e2c3iter.MoveNext()) return;
									var table4j = e2c.table4(ts2);
									tables2id[3] = table4j.ids;
									e2c4iter.Reset(table4j);
									if(!e2c4iter.MoveNext()) return;
									var table5j = e2c.table5(ts2);
									tables2id[4] = table5j.ids;
									e2c5iter.Reset(table5j);
									if(!e2c5iter.MoveNext()) return;
									var table6j = e2c.table6(ts2);
									tables2id[5] = table6j.ids;
									e2c6iter.Reset(table6j);
									if(!e2c6iter.MoveNext()) return;
									var table1k = e3c.table1(ts3);
									tables3id[0] = table1k.ids;
									e3c1iter.Reset(table1k);
									if(!e3c1iter.MoveNext()) return;
									// Buffers are rented only after every early return, so those
									// returns need no cleanup. The list sizes (1, 6, 1) match each
									// entity's component count, and the same counts are passed
									// back on release.
									var e1idxlists = queryExecutor.GetIdxBufferList(1);
									var e2idxlists = queryExecutor.GetIdxBufferList(6);
									var e3idxlists = queryExecutor.GetIdxBufferList(1);

									var e1joinids = queryExecutor.GetIDBuffer();
									var e2joinids = queryExecutor.GetIDBuffer();
									var e3joinids = queryExecutor.GetIDBuffer();

									try {
										// For each entity, GatherEntity fills its id buffer and
										// one row-index list per component, and returns the count.
										// As used below, e2idxlists[k][j] is the row in entity 2's
										// table k+1 for the id at e2joinids[j].
										int e1count = QueryExecutor.GatherEntity(e1joinids, e1idxlists, tables1id, e1iter);
										int e2count = QueryExecutor.GatherEntity(e2joinids, e2idxlists, tables2id, e2iter);
										int e3count = QueryExecutor.GatherEntity(e3joinids, e3idxlists, tables3id, e3iter);
										// Returns here only when all three counts are zero. If
										// just one entity is empty, the join steps below still
										// run.
										if(e1count + e2count + e3count == 0) return;
										// mjoinids holds the left-hand values of each join, and
										// mjoinpairs/mjoinupairs receive matched positions from
										// Join. ijoinpairs and ijoinupairs are two-dimensional row
										// tables whose columns hold entity positions.
										var mjoinids = queryExecutor.GetIDBuffer();
										var mjoinpairs = queryExecutor.GetIdxBuffer();
										var mjoinupairs = queryExecutor.GetIdxBuffer();
										var ijoinpairs = queryExecutor.GetJoinIdxBuffer();
										var ijoinupairs = queryExecutor.GetJoinIdxBuffer();
										try {
											// Seeds one row per entity-1 position, so row i starts
											// as [i] in column 0.
											for(int i = 0; i < e1count; i++) {
												ijoinpairs[i, 0] = i;
											}

											// Entity 2 joins entity 1 by id. FillIDReferences gets
											// table1.ids and entity 1's row indexes instead of a
											// key function, fills mjoinids for the e1count rows
											// and writes one-column rows to ijoinupairs. Below,
											// ijoinupairs is indexed with the same left positions
											// that Join reports for mjoinids.
											queryExecutor.FillIDReferences(mjoinids, e1count, ijoinpairs, ijoinupairs, 0, table1.ids, e1idxlists[0], 1);
											// Join matches mjoinids against e2joinids and returns
											// the match count. For match i, mjoinpairs[i] is a
											// left-hand position and mjoinupairs[i] a position in
											// e2joinids.
											int mj1count = QueryExecutor.Join(mjoinids, e1count, e2joinids, e2count, mjoinpairs, mjoinupairs);

											// Builds two-column rows for the next step. With
											// mjoinpairs = {0, 2} and mjoinupairs = {4, 1}, row 0
											// becomes [ijoinupairs[0,0], 4] and row 1 becomes
											// [ijoinupairs[2,0], 1]. Writing into ijoinpairs in
											// place works because the old rows are read from
											// ijoinupairs.
											for(int i = 0; i < mj1count; i++) {
												int m = mjoinpairs[i];
												ijoinpairs[i, 0] = ijoinupairs[m, 0];
												ijoinpairs[i, 1] = mjoinupairs[i];
											}
											// Entity 3 joins on a key from entity 2's sixth
											// component. e3c.parent.key is applied to table6j.data
											// through e2idxlists[5], with column argument 1 (where
											// the rows now hold entity-2 positions) and two
											// columns per row.
											queryExecutor.FillReferences<E2C6>(mjoinids, mj1count, ijoinpairs, ijoinupairs, 1, table6j.data, e2idxlists[5], e3c.parent.key, 2);
											// Left positions of this second join index the
											// two-column rows in ijoinupairs, and right positions
											// index e3joinids.
											int mj2count = QueryExecutor.Join(mjoinids, mj1count, e3joinids, e3count, mjoinpairs, mjoinupairs);

											for(int i = 0; i < mj2count; i++) {
												int m = mjoinpairs[i];
												int m0 = ijoinupairs[m, 0];
												int m1 = ijoinupairs[m, 1];
												int m2 = mjoinupairs[i];
												// Each position is translated twice. m0 indexes
												// e1joinids and e1idxlists[0], whose entry is the
												// row in table1.data. m1 does the same for all six
												// entity-2 lists, and m2 for entity 3.
												f(e1joinids[m0], ref table1.data[e1idxlists[0][m0]], e2joinids[m1], ref table1j.data[e2idxlists[0][m1]], ref table2j.data[e2idxlists[1][m1]], ref table3j.data[e2idxlists[2][m1]], ref table4j.data[e2idxlists[3][m1]], ref table5j.data[e2idxlists[4][m1]], ref table6j.data[e2idxlists[5][m1]], e3joinids[m2], ref table1k.data[e3idxlists[0][m2]]);
											}
										} catch(QueryExecutor.HandledException) {
											// A HandledException has already been reported at an
											// inner level, so it passes unchanged. Without this
											// clause the general catch would report it again and
											// wrap it a second time.
											throw;
										} catch (Exception ex) {
											// Any other exception, including one from the
											// Processor, is reported once and wrapped so that
											// enclosing catches of this shape let it through.
											queryExecutor.HandleException(ex);
											throw new QueryExecutor.HandledException(ex);
										} finally {
											// Inner buffers go back in reverse order of renting,
											// on every exit path.
											queryExecutor.ReleaseJoinIdxBuffer(ijoinupairs);
											queryExecutor.ReleaseJoinIdxBuffer(ijoinpairs);
											queryExecutor.ReleaseIdxBuffer(mjoinupairs);
											queryExecutor.ReleaseIdxBuffer(mjoinpairs);
											queryExecutor.ReleaseIDBuffer(mjoinids);
										}
									} catch(QueryExecutor.HandledException) {
										throw;
									} catch (Exception ex) {
										queryExecutor.HandleException(ex);
										throw new QueryExecutor.HandledException(ex);
									} finally {
										// Outer buffers are released even when the inner block
										// returns or throws. Each index list is released with the
										// count used to rent it.
										queryExecutor.ReleaseIDBuffer(e3joinids);
										queryExecutor.ReleaseIDBuffer(e2joinids);
										queryExecutor.ReleaseIDBuffer(e1joinids);
										queryExecutor.ReleaseIdxBufferList(e3idxlists, 1);
										queryExecutor.ReleaseIdxBufferList(e2idxlists, 6);
										queryExecutor.ReleaseIdxBufferList(e1idxlists, 1);
									}
								}
							}
						}
					}
				}
			}
		}

		public partial class E1Components1f<E1C1> where E1C1 : IComponent, new() {
			/// <summary>
			/// Root stage for entity 1: table1 picks the table from the TS1 value on each Exec.
			/// filter1 is handed to the FilteredIndexEnumerator of every Prepared built from this
			/// chain.
			/// </summary>
			public Entity1JoinTo0By0<TS1> parent;
			public Func<TS1, Table<E1C1>> table1;
			public Func<E1C1, bool> filter1;
			public E1Components1f(Entity1JoinTo0By0<TS1> parent, Func<TS1,Table<E1C1>> table1, Func<E1C1,bool> filter1) {
				this.parent = parent;
				this.table1 = table1;
				this.filter1 = filter1;
			}

			/// <summary>
			/// Starts the entity-2 stage. In the Exec methods below, key maps an entity-1 component
			/// to the value that is matched against entity-2 ids.
			/// </summary>
			public Entity2JoinTo1By1<TS2> Join<TS2>(Func<TS1,Table<E1C1>> joinTable, Func<E1C1,ulong> key) where TS2 : new() {
				return new Entity2JoinTo1By1<TS2>(this, joinTable, key);
			}

			public class Prepared {
				/// <summary>
				/// A single-entity query runs no join: the callback gets each gathered id and a ref
				/// to its component row.
				/// </summary>
				public delegate void Processor(ulong e1id, ref E1C1 e1c1);

				public QueryExecutor   queryExecutor;
				public E1Components1f<E1C1> e1c;
				/// <summary>
				/// These fields are shared by all Exec calls. Exec overwrites tables1id and resets
				/// e1c1iter, so one Prepared serves one Exec at a time.
				/// </summary>
				System.Collections.Generic.IEnumerator<int>[] e1iter;
				ulong[][] tables1id;
				FilteredIndexEnumerator<E1C1> e1c1iter;
				public Prepared(QueryExecutor queryExecutor, E1Components1f<E1C1> e1c) {
					this.queryExecutor = queryExecutor;
					this.e1c = e1c;
					e1iter = new System.Collections.Generic.IEnumerator<int>[1];
					tables1id = new ulong[1][];
					e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
					e1iter[0] = e1c1iter;
				}
				public void Exec(TS1 ts1, Processor f) {
					var table1 = e1c.table1(ts1);
					tables1id[0] = table1.ids;
					e1c1iter.Reset(table1);
					// Returns before renting buffers when the filtered enumerator has no first
					// element.
					if(!e1c1iter.MoveNext()) return;
					var e1idxlists = queryExecutor.GetIdxBufferList(1);

					var e1joinids = queryExecutor.GetIDBuffer();

					try {
						int e1count = QueryExecutor.GatherEntity(e1joinids, e1idxlists, tables1id, e1iter);
						for(int i = 0; i < e1count; i++) {
							// e1idxlists[0][i] turns the i-th gathered position into a row of
							// table1.data.
							f(e1joinids[i], ref table1.data[e1idxlists[0][i]]);
						}
					} catch(QueryExecutor.HandledException) {
						throw;
					} catch (Exception ex) {
						queryExecutor.HandleException(ex);
						throw new QueryExecutor.HandledException(ex);
					} finally {
						queryExecutor.ReleaseIDBuffer(e1joinids);
						queryExecutor.ReleaseIdxBufferList(e1idxlists, 1);
					}
				}
			}

			public partial class Entity2JoinTo1By1<TS2> where TS2 : new() {
				/// <summary>
				/// Set by E1Components1f.Join. key is the function Exec applies to E1C1 rows to get
				/// the values matched against entity-2 ids.
				/// </summary>
				public E1Components1f<E1C1> e1c;
				public Func<TS1,Table<E1C1>> joinTable;
				public Func<E1C1,ulong> key;
				public Entity2JoinTo1By1(E1Components1f<E1C1> e1c, Func<TS1,Table<E1C1>> joinTable, Func<E1C1,ulong> key) {
					this.e1c = e1c;
					this.joinTable = joinTable;
					this.key = key;
				}

				/// <summary>
				/// Entity-2 stage with one unfiltered table. It can be prepared as a two-entity
				/// query or extended by Join to a third entity.
				/// </summary>
				public class E2Components1c<E2C1> where E2C1 : IComponent, new() {
					public Entity2JoinTo1By1<TS2> parent;
					public Func<TS2, Table<E2C1>> table1;
					public E2Components1c(Entity2JoinTo1By1<TS2> parent, Func<TS2,Table<E2C1>> table1) {
						this.parent = parent;
						this.table1 = table1;
					}
					public Prepared Prepare(QueryExecutor queryExecutor) {
						return new Prepared(queryExecutor, this);
					}
					/// <summary>
					/// Here key maps the entity-2 component to the value matched against entity-3
					/// ids.
					/// </summary>
					public Entity3JoinTo2By1<TS3> Join<TS3>(Func<TS2,Table<E2C1>> joinTable, Func<E2C1,ulong> key) where TS3 : new() {
						return new Entity3JoinTo2By1<TS3>(this, joinTable, key);
					}

					public class Prepared {
						public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);

						public QueryExecutor   queryExecutor;
						public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c;
						System.Collections.Generic.IEnumerator<int>[] e1iter;
						ulong[][] tables1id;
						FilteredIndexEnumerator<E1C1> e1c1iter;
						System.Collections.Generic.IEnumerator<int>[] e2iter;
						ulong[][] tables2id;
						IndexEnumerator<E2C1> e2c1iter;
						/// <summary>
						/// Entity 1 keeps its filter through FilteredIndexEnumerator, while entity
						/// 2 uses a plain IndexEnumerator. The filter is read from e2c.parent.e1c
						/// once, when this object is built.
						/// </summary>
						public Prepared(QueryExecutor queryExecutor, Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c) {
							this.queryExecutor = queryExecutor;
							this.e2c = e2c;
							var e1c = e2c.parent.e1c;
							e1iter = new System.Collections.Generic.IEnumerator<int>[1];
							tables1id = new ulong[1][];
							e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
							e1iter[0] = e1c1iter;
							e2iter = new System.Collections.Generic.IEnumerator<int>[1];
							tables2id = new ulong[1][];
							e2c1iter = new IndexEnumerator<E2C1>();
							e2iter[0] = e2c1iter;
						}
						public void Exec(TS1 ts1, TS2 ts2, Processor f) {
							var e1c = e2c.parent.e1c;
							var table1 = e1c.table1(ts1);
							tables1id[0] = table1.ids;
							e1c1iter.Reset(table1);
							if(!e1c1iter.MoveNext()) return;
							var table1j = e2c.table1(ts2);
							tables2id[0] = table1j.ids;
							e2c1iter.Reset(table1j);
							if(!e2c1iter.MoveNext()) return;
							var e1idxlists = queryExecutor.GetIdxBufferList(1);
							var e2idxlists = queryExecutor.GetIdxBufferList(1);

							var e1joinids = queryExecutor.GetIDBuffer();
							var e2joinids = queryExecutor.GetIDBuffer();

							try {
								int e1count = QueryExecutor.GatherEntity(e1joinids, e1idxlists, tables1id, e1iter);
								int e2count = QueryExecutor.GatherEntity(e2joinids, e2idxlists, tables2id, e2iter);
								// Skips the join only when both sides are empty.
								if(e1count + e2count == 0) return;
								var mjoinids = queryExecutor.GetIDBuffer();
								var mjoinpairs = queryExecutor.GetIdxBuffer();
								var mjoinupairs = queryExecutor.GetIdxBuffer();
								var ijoinpairs = queryExecutor.GetJoinIdxBuffer();
								var ijoinupairs = queryExecutor.GetJoinIdxBuffer();
								try {
									for(int i = 0; i < e1count; i++) {
										ijoinpairs[i, 0] = i;
									}

									// Fills mjoinids with e2c.parent.key applied to each entity-1
									// row, reached through column 0 and e1idxlists[0]. This
									// produces one-column rows in ijoinupairs.
									queryExecutor.FillReferences<E1C1>(mjoinids, e1count, ijoinpairs, ijoinupairs, 0, table1.data, e1idxlists[0], e2c.parent.key, 1);
									int mjcount = QueryExecutor.Join(mjoinids, e1count, e2joinids, e2count, mjoinpairs, mjoinupairs);

									// With two entities the match result is used directly:
									// ijoinupairs[m, 0] gives the entity-1 position and
									// mjoinupairs[i] the entity-2 position.
									for(int i = 0; i < mjcount; i++) {
										int m = mjoinpairs[i];
										int m0 = ijoinupairs[m, 0];
										int m1 = mjoinupairs[i];
										f(e1joinids[m0], ref table1.data[e1idxlists[0][m0]], e2joinids[m1], ref table1j.data[e2idxlists[0][m1]]);
									}
								} catch(QueryExecutor.HandledException) {
									throw;
								} catch (Exception ex) {
									queryExecutor.HandleException(ex);
									throw new QueryExecutor.HandledException(ex);
								} finally {
									queryExecutor.ReleaseJoinIdxBuffer(ijoinupairs);
									queryExecutor.ReleaseJoinIdxBuffer(ijoinpairs);
									queryExecutor.ReleaseIdxBuffer(mjoinupairs);
									queryExecutor.ReleaseIdxBuffer(mjoinpairs);
									queryExecutor.ReleaseIDBuffer(mjoinids);
								}
							} catch(QueryExecutor.HandledException) {
								throw;
							} catch (Exception ex) {
								queryExecutor.HandleException(ex);
								throw new QueryExecutor.HandledException(ex);
							} finally {
								queryExecutor.ReleaseIDBuffer(e2joinids);
								queryExecutor.ReleaseIDBuffer(e1joinids);
								queryExecutor.ReleaseIdxBufferList(e2idxlists, 1);
								queryExecutor.ReleaseIdxBufferList(e1idxlists, 1);
							}
						}
					}

					/// <summary>
					/// Third-entity stage. e2c links back to the chain, and key maps E2C1 to the
					/// values matched against entity-3 ids.
					/// </summary>
					public class Entity3JoinTo2By1<TS3> where TS3 : new() {
						public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c;
						public Func<TS2,Table<E2C1>> joinTable;
						public Func<E2C1,ulong> key;
						public Entity3JoinTo2By1(Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c, Func<TS2,Table<E2C1>> joinTable, Func<E2C1,ulong> key) {
							this.e2c = e2c;
							this.joinTable = joinTable;
							this.key = key;
						}

						public Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> Components<E3C1>(Func<TS3,Table<E3C1>> table1) where E3C1 : IComponent, new() {
							return new Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>(this, table1);
						}

						/// <summary>
						/// Last stage of this chain. Prepare yields the three-entity Prepared
						/// below.
						/// </summary>
						public class E3Components1c<E3C1> where E3C1 : IComponent, new() {
							public Entity3JoinTo2By1<TS3> parent;
							public Func<TS3, Table<E3C1>> table1;
							public E3Components1c(Entity3JoinTo2By1<TS3> parent, Func<TS3,Table<E3C1>> table1) {
								this.parent = parent;
								this.table1 = table1;
							}
							public Prepared Prepare(QueryExecutor queryExecutor) {
								return new Prepared(queryExecutor, this);
							}

							public class Prepared {
								public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);

								public QueryExecutor   queryExecutor;
								public Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c;
								System.Collections.Generic.IEnumerator<int>[] e1iter;
								ulong[][] tables1id;
								FilteredIndexEnumerator<E1C1> e1c1iter;
								System.Collections.Generic.IEnumerator<int>[] e2iter;
								ulong[][] tables2id;
								IndexEnumerator<E2C1> e2c1iter;
								System.Collections.Generic.IEnumerator<int>[] e3iter;
								ulong[][] tables3id;
								IndexEnumerator<E3C1> e3c1iter;
								/// <summary>
								/// Same layout as the entity-2 Prepared plus a third enumerator.
								/// All slot arrays have one entry, since each entity here has a
								/// single component table.
								/// </summary>
								public Prepared(QueryExecutor queryExecutor, Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c) {
									this.queryExecutor = queryExecutor;
									this.e3c = e3c;
									var e2c = e3c.parent.e2c;
									var e1c = e2c.parent.e1c;
									e1iter = new System.Collections.Generic.IEnumerator<int>[1];
									tables1id = new ulong[1][];
									e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
									e1iter[0] = e1c1iter;
									e2iter = new System.Collections.Generic.IEnumerator<int>[1];
									tables2id = new ulong[1][];
									e2c1iter = new IndexEnumerator<E2C1>();
									e2iter[0] = e2c1iter;
									e3iter = new System.Collections.Generic.IEnumerator<int>[1];
									tables3id = new ulong[1][];
									e3c1iter = new IndexEnumerator<E3C1>();
									e3iter[0] = e3c1iter;
								}
								public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
									var e2c = e3c.parent.e2c;
									var e1c = e2c.parent.e1c;
									var table1 = e1c.table1(ts1);
									tables1id[0] = table1.ids;
									e1c1iter.Reset(table1);
									if(!e1c1iter.MoveNext()) return;
									var table1j = e2c.table1(ts2);
									tables2id[0] = table1j.ids;
									e2c1iter.Reset(table1j);
									if(!e2c1iter.MoveNext()) return;
									var table1k = e3c.table1(ts3);
									tables3id[0] = table1k.ids;
									e3c1iter.Reset(table1k);
									if(!e3c1iter.MoveNext()) return;
									var e1idxlists = queryExecutor.GetIdxBufferList(1);
									var e2idxlists = queryExecutor.GetIdxBufferList(1);
									var e3idxlists = queryExecutor.GetIdxBufferList(1);

									var e1joinids = queryExecutor.GetIDBuffer();
									var e2joinids = queryExecutor.GetIDBuffer();
									var e3joinids = queryExecutor.GetIDBuffer();

									try {
										int e1count = QueryExecutor.GatherEntity(e1joinids, e1idxlists, tables1id, e1iter);
										int e2count = QueryExecutor.GatherEntity(e2joinids, e2idxlists, tables2id, e2iter);
										int e3count = QueryExecutor.GatherEntity(e3joinids, e3idxlists, tables3id, e3iter);
										if(e1count + e2count + e3count == 0) return;
										var mjoinids = queryExecutor.GetIDBuffer();
										var mjoinpairs = queryExecutor.GetIdxBuffer();
										var mjoinupairs = queryExecutor.GetIdxBuffer();
										var ijoinpairs = queryExecutor.GetJoinIdxBuffer();
										var ijoinupairs = queryExecutor.GetJoinIdxBuffer();
										try {
											for(int i = 0; i < e1count; i++) {
												ijoinpairs[i, 0] = i;
											}

											// Unlike the id-based first step of the six-component
											// query, this step matches e2c.parent.key of each
											// entity-1 component against entity-2 ids.
											queryExecutor.FillReferences<E1C1>(mjoinids, e1count, ijoinpairs, ijoinupairs, 0, table1.data, e1idxlists[0], e2c.parent.key, 1);
											int mj1count = QueryExecutor.Join(mjoinids, e1count, e2joinids, e2count, mjoinpairs, mjoinupairs);

											for(int i = 0; i < mj1count; i++) {
												int m = mjoinpairs[i];
												ijoinpairs[i, 0] = ijoinupairs[m, 0];
												ijoinpairs[i, 1] = mjoinupairs[i];
											}
											// The second key comes from the single entity-2
											// component, read through e2idxlists[0] at the
											// entity-2 position held in column 1.
											queryExecutor.FillReferences<E2C1>(mjoinids, mj1count, ijoinpairs, ijoinupairs, 1, table1j.data, e2idxlists[0], e3c.parent.key, 2);
											int mj2count = QueryExecutor.Join(mjoinids, mj1count, e3joinids, e3count, mjoinpairs, mjoinupairs);

											for(int i = 0; i < mj2count; i++) {
												int m = mjoinpairs[i];
												int m0 = ijoinupairs[m, 0];
												int m1 = ijoinupairs[m, 1];
												int m2 = mjoinupairs[i];
												// Same double translation as in the six-component
												// query, with one index list per entity.
												f(e1joinids[m0], ref table1.data[e1idxlists[0][m0]], e2joinids[m1], ref table1j.data[e2idxlists[0][m1]], e3joinids[m2], ref table1k.data[e3idxlists[0][m2]]);
											}
										} catch(QueryExecutor.HandledException) {
											throw;
										} catch (Exception ex) {
											queryExecutor.HandleException(ex);
											throw new QueryExecutor.HandledException(ex);
										} finally {
											queryExecutor.ReleaseJoinIdxBuffer(ijoinupairs);
											queryExecutor.ReleaseJoinIdxBuffer(ijoinpairs);
											queryExecutor.ReleaseIdxBuffer(mjoinupairs);
											queryExecutor.ReleaseIdxBuffer(mjoinpairs);
											queryExecutor.ReleaseIDBuffer(mjoinids);
										}
									} catch(QueryExecutor.HandledException) {
										throw;
									} catch (Exception ex) {
										queryExecutor.HandleException(ex);
										throw new QueryExecutor.HandledException(ex);
									} finally {
										queryExecutor.ReleaseIDBuffer(e3joinids);
										queryExecutor.ReleaseIDBuffer(e2joinids);
										queryExecutor.ReleaseIDBuffer(e1joinids);
										queryExecutor.ReleaseIdxBufferList(e3idxlists, 1);
										queryExecutor.ReleaseIdxBufferList(e2idxlists, 1);
										queryExecutor.ReleaseIdxBufferList(e1idxlists, 1);
									}
								}
							}
						}
					}
				}

				public partial class E2Components1f<E2C1> where E2C1 : IComponent, new() {
					/// <summary>
					/// Counterpart of E2Components1c that also stores a predicate for the entity-2
					/// table.
					/// </summary>
					public Entity2JoinTo1By1<TS2> parent;
					public Func<TS2, Table<E2C1>> table1;
					public Func<E2C1, bool> filter1;
					public E2Components1f(Entity2JoinTo1By1<TS2> parent, Func<TS2,Table<E2C1>> table1, Func<E2C1,bool> filter1) {
						this.parent = parent;
						this.table1 = table1;
						this.filter1 = filter1;
					}
					public Prepared Prepare(QueryExecutor queryExecutor) {
						return new Prepared(queryExecutor, this);
					}
				}
				/// <summary>
				/// Without a filter the stage is E2Components1c. The overload below adds filter1
				/// and yields E2Components1f.
				/// </summary>
				public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2,Table<E2C1>> table1) where E2C1 : IComponent, new() {
					return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>(this, table1);
				}


				public Entity2JoinTo1By1<TS2>.E2Components1f<E2C1> Components<E2C1>(Func<TS2,Table<E2C1>> table1, Func<E2C1,bool> filter1) where E2C1 : IComponent, new() {
					return new Entity2JoinTo1By1<TS2>.E2Components1f<E2C1>(this, table1, filter1);
				}
			}

			/// <summary>
			/// Build this once and call Exec repeatedly: construction allocates the enumerators and
			/// slot arrays that every Exec reuses.
			/// </summary>
			public Prepared Prepare(QueryExecutor queryExecutor) {
				return new Prepared(queryExecutor, this);
			}
		}
	}
}
}
