/*
 * Builds and runs prepared queries over component tables. Nested builder classes hold, for each
 * entity, selectors that pick its tables from caller-supplied state, optional row filters and join
 * keys. Prepare wraps a builder in a Prepared object that owns reusable enumerators. Exec resolves
 * the tables, gathers each entity's ids along with the row of every requested component, and, for
 * joined queries, reads a key from entity 1's first component and matches the resulting reference
 * ids against the gathered ids of the next entity. Matching rows reach the Processor callback by
 * ref, and scratch arrays are rented from the QueryExecutor and returned in finally blocks.
 */
using System;
using System.Collections.Generic;

namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components2fc<E1C1, E1C2> where E1C1 : IComponent, new() where E1C2 : IComponent, new() {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new() {
                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
                        public partial class Prepared {
                            /// <summary>
                            /// Callback invoked once per joined pair: the entity-1 id with its two
                            /// components, then the matched entity-2 id with its component.
                            /// Components arrive by ref as elements of the tables' data arrays, so
                            /// writes made by the callback persist in the tables.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1);

                            /// <summary>
                            /// Builds one enumerator per requested component, in the same order
                            /// Exec resolves the tables, so slot k of e1iter, tables1id and the
                            /// gathered index lists all refer to component k. Only entity 1's first
                            /// component gets a FilteredIndexEnumerator, built on e1c.filter1; the
                            /// other components use a plain IndexEnumerator.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E1Components2fc<E1C1, E1C2>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                // The entity-1 builder is reached through the entity-2 builder's
                                // parent, which is also where Exec takes the join key from.
                                var e1c = e2c.parent.e1c;
                                // Two slots for entity 1, one per component; the id arrays stay
                                // empty until Exec fills them on each call.
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                // Entity 2 contributes a single component, so its arrays hold one
                                // slot.
                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// Runs the query against the tables chosen from ts1 and ts2 and calls
                            /// f for each entity-1/entity-2 pair whose key matches. The enumerators
                            /// and tablesNid slots are instance fields that this method overwrites
                            /// on every call.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f) {
                                var e1c = e2c.parent.e1c;
                                // Each table is resolved, its id array recorded for GatherEntity
                                // and its enumerator reset. If an enumerator yields nothing on its
                                // first MoveNext, no entity can carry all the components, so Exec
                                // returns. These returns happen before any buffer is rented, which
                                // is why they need no cleanup.
                                var table1_1 = e1c.table1(ts1);
                                tables1id[0] = table1_1.ids;
                                e1c1iter.Reset(table1_1);
                                if (!e1c1iter.MoveNext()) return;
                                var table1_2 = e1c.table2(ts1);
                                tables1id[1] = table1_2.ids;
                                e1c2iter.Reset(table1_2);
                                if (!e1c2iter.MoveNext()) return;
                                var table2_1 = e2c.table1(ts2);
                                tables2id[0] = table2_1.ids;
                                e2c1iter.Reset(table2_1);
                                if (!e2c1iter.MoveNext()) return;

                                // Rented scratch: one index list per component of each entity plus
                                // one id buffer per entity. The list counts passed here must match
                                // the counts given to ReleaseIdxBufferList in the finally block.
                                int[][] e1c1c1idx = queryExecutor.GetIdxBufferList(2);
                                int[][] e2c1idx = queryExecutor.GetIdxBufferList(1);
                                ulong[] e1ids = queryExecutor.GetIDBuffer();
                                ulong[] e2ids = queryExecutor.GetIDBuffer();
                                try {
                                    // GatherEntity writes entity ids into the id buffer and, for
                                    // each gathered entity i, the row of component k into
                                    // idx[k][i]. The returned count bounds every later loop, and
                                    // the callback reads table data through these rows.
                                    var count1 = QueryExecutor.GatherEntity(e1ids, e1c1c1idx, tables1id, e1iter);
                                    var count2 = QueryExecutor.GatherEntity(e2ids, e2c1idx, tables2id, e2iter);
                                    // The join buffers are rented only when at least one side
                                    // gathered something; with both counts zero nothing is
                                    // matched.
                                    if (count1 + count2 > 0) {
                                        // do the join
                                        ulong[] e2idsref_e1 = queryExecutor.GetIDBuffer();
                                        int[] e2idxs_e1 = queryExecutor.GetIdxBuffer();
                                        int[] t2idxs_e1 = queryExecutor.GetIdxBuffer();
                                        int[,] e1join = queryExecutor.GetJoinIdxBuffer();
                                        int[,] skip = queryExecutor.GetJoinIdxBuffer();

                                        try {
                                            // Each row of e1join starts as a gathered entity-1
                                            // position; with count1 = 3 the rows are 0, 1 and 2.
                                            // Column 0 is the only column used in this two-entity
                                            // join.
                                            for (int i = 0; i < count1; ++i) e1join[i, 0] = i;
                                            // FillReferences reads E1C1 through the gathered rows
                                            // (table1_1.data at e1c1c1idx[0]) and applies the
                                            // entity-2 builder's key to produce reference ids in
                                            // e2idsref_e1. It also records e1join rows in skip, so
                                            // reference slot r leads back to entity 1 through
                                            // skip[r, 0]. The trailing 1 matches the single filled
                                            // e1join column.
                                            queryExecutor.FillReferences<E1C1>(e2idsref_e1, count1, e1join, skip, 0, table1_1.data, e1c1c1idx[0], e2c.parent.key, 1);
                                            // Join pairs reference ids with gathered entity-2 ids
                                            // and returns the number of matches. For match i,
                                            // e2idxs_e1[i] is the reference slot and t2idxs_e1[i]
                                            // is the position in e2ids.
                                            var count = QueryExecutor.Join(e2idsref_e1, count1, e2ids, count2, e2idxs_e1, t2idxs_e1);
                                            for (int i = 0; i < count; ++i) {
                                                var e2idx_e1 = e2idxs_e1[i];
                                                // Example: match i has e2idxs_e1[i] = 1 and
                                                // t2idxs_e1[i] = 4, and skip[1, 0] = 2. Then the
                                                // callback gets e1ids[2] paired with e2ids[4].
                                                var e1idx = skip[e2idx_e1, 0];
                                                var t2idx = t2idxs_e1[i];
                                                // Component refs go through the gathered row lists,
                                                // not the gathered position, because the same entity
                                                // can sit at a different row in each table; the
                                                // first E1C1 is table1_1.data[e1c1c1idx[0][e1idx]].
                                                f(e1ids[e1idx], ref table1_1.data[e1c1c1idx[0][e1idx]], ref table1_2.data[e1c1c1idx[1][e1idx]], e2ids[t2idx], ref table2_1.data[e2c1idx[0][t2idx]]);
                                            }
                                        }
                                        catch(QueryExecutor.HandledException) {
                                            // An exception already handled by a nested block
                                            // passes through unchanged, so HandleException runs
                                            // once per failure instead of again at each enclosing
                                            // level.
                                            throw;
                                        }
                                        catch(Exception e) {
                                            // Any other exception, including one thrown by f, is
                                            // reported to the executor and then wrapped, which
                                            // lets the outer catch recognise it as handled.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally {
                                            // Join buffers are returned in the reverse of the
                                            // order they were rented, on success and on failure
                                            // alike.
                                            queryExecutor.ReleaseJoinIdxBuffer(skip);
                                            queryExecutor.ReleaseJoinIdxBuffer(e1join);
                                            queryExecutor.ReleaseIdxBuffer(t2idxs_e1);
                                            queryExecutor.ReleaseIdxBuffer(e2idxs_e1);
                                            queryExecutor.ReleaseIDBuffer(e2idsref_e1);
                                        }
                                    }
                                }
                                catch(QueryExecutor.HandledException) {
                                    // Receives the HandledException produced by the inner block
                                    // and rethrows it without reporting it again.
                                    throw;
                                }
                                catch(Exception e) {
                                    // Reached by failures outside the inner try, such as in
                                    // GatherEntity or while renting the join buffers.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally {
                                    // Runs after the inner finally has returned the join buffers,
                                    // again in the reverse of renting. The list counts 1 and 2
                                    // mirror the GetIdxBufferList calls.
                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                    queryExecutor.ReleaseIdxBufferList(e2c1idx, 1);
                                    queryExecutor.ReleaseIdxBufferList(e1c1c1idx, 2);
                                }
                            }
                        }

                        /// <summary>
                        /// Builder for a third entity joined to entity 1: its key maps entity 1's
                        /// first component to an id, and Exec matches that id against the gathered
                        /// entity-3 ids.
                        /// </summary>
                        public class Entity3JoinTo1By1<TS3> where TS3 : new() {
                            /// <summary>
                            /// Link back to the entity-2 builder; Prepared walks from e2c to
                            /// e2c.parent.e1c to reach the entity-1 tables and filter.
                            /// </summary>
                            public E1Components2fc<E1C1, E1C2>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c;
                            public Func<TS1, Table<E1C1>> joinTable;
                            /// <summary>
                            /// Produces the entity-3 reference id from an entity-1 first component;
                            /// Exec hands it to the second FillReferences as e3c.parent.key.
                            /// </summary>
                            public Func<E1C1, ulong> key;

                            public Entity3JoinTo1By1(E1Components2fc<E1C1, E1C2>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Adds two unfiltered entity-3 components, each picked by a selector
                            /// over TS3 state, and returns the builder that can be prepared.
                            /// </summary>
                            public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                return new E3Components2cc<E3C1, E3C2>(this, table1: table1, table2: table2);
                            }

                            public class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                public class Prepared {
                                    /// <summary>
                                    /// Callback per joined triple: entity 1 with its two
                                    /// components, entity 2 with its component, and entity 3 with
                                    /// its two components, all components by ref.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);

                                    public QueryExecutor queryExecutor;

                                    public E3Components2cc<E3C1, E3C2> e3c;

                                    /// <summary>
                                    /// Per-entity enumerator array and id-array slots; index k
                                    /// matches component k, and Exec refills the slots and resets
                                    /// the enumerators on every call.
                                    /// </summary>
                                    private IEnumerator<int>[] e1iter;
                                    private ulong[][] tables1id;

                                    private FilteredIndexEnumerator<E1C1> e1c1iter;
                                    private IndexEnumerator<E1C2> e1c2iter;

                                    private IEnumerator<int>[] e2iter;
                                    private ulong[][] tables2id;

                                    private IndexEnumerator<E2C1> e2c1iter;

                                    private IEnumerator<int>[] e3iter;
                                    private ulong[][] tables3id;

                                    private IndexEnumerator<E3C1> e3c1iter;
                                    private IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Walks e3c.parent.e2c and its parent to reach entity 1's
                                    /// filter, then builds enumerators for all three entities. As
                                    /// in the two-entity case, only entity 1's first component is
                                    /// filtered.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c) {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;

                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;

                                        e3iter = new IEnumerator<int>[2];
                                        tables3id = new ulong[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Applies the same per-table setup as the two-entity query and
                                    /// extends it to the entity-3 tables from ts3. Any table whose
                                    /// enumerator has no first element ends the call before buffers
                                    /// are rented.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3,Processor f) {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        var table1_1 = e1c.table1(ts1);
                                        tables1id[0] = table1_1.ids;
                                        e1c1iter.Reset(table1_1);
                                        if (!e1c1iter.MoveNext()) return;
                                        var table1_2 = e1c.table2(ts1);
                                        tables1id[1] = table1_2.ids;
                                        e1c2iter.Reset(table1_2);
                                        if (!e1c2iter.MoveNext()) return;
                                        var table2_1 = e2c.table1(ts2);
                                        tables2id[0] = table2_1.ids;
                                        e2c1iter.Reset(table2_1);
                                        if (!e2c1iter.MoveNext()) return;
                                        var table3_1 = e3c.table1(ts3);
                                        tables3id[0] = table3_1.ids;
                                        e3c1iter.Reset(table3_1);
                                        if (!e3c1iter.MoveNext()) return;
                                        var table3_2 = e3c.table2(ts3);
                                        tables3id[1] = table3_2.ids;
                                        e3c2iter.Reset(table3_2);
                                        if (!e3c2iter.MoveNext()) return;

                                        // Six rented buffers: index lists sized 2, 1 and 2 for the
                                        // component counts of entities 1, 2 and 3, plus one id
                                        // buffer per entity.
                                        int[][] e1c1c1idx = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2c1idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] e3c1c1idx = queryExecutor.GetIdxBufferList(2);
                                        ulong[] e1ids = queryExecutor.GetIDBuffer();
                                        ulong[] e2ids = queryExecutor.GetIDBuffer();
                                        ulong[] e3ids = queryExecutor.GetIDBuffer();
                                        try {
                                            var count1 = QueryExecutor.GatherEntity(e1ids, e1c1c1idx, tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(e2ids, e2c1idx, tables2id, e2iter);
                                            var count3 = QueryExecutor.GatherEntity(e3ids, e3c1c1idx, tables3id, e3iter);
                                            // The join runs when any of the three gathers found
                                            // entities.
                                            if (count1 + count2 + count3 > 0) {
                                                // do the join
                                                ulong[] e2idsref_e1 = queryExecutor.GetIDBuffer();
                                                int[] e2idxs_e1 = queryExecutor.GetIdxBuffer();
                                                int[] t2idxs_e1 = queryExecutor.GetIdxBuffer();
                                                int[,] e1join = queryExecutor.GetJoinIdxBuffer();
                                                int[,] skip = queryExecutor.GetJoinIdxBuffer();

                                                try {
                                                    // First pass: entity 1 against entity 2, exactly as
                                                    // in the two-entity Exec.
                                                    for (int i = 0; i < count1; ++i) e1join[i, 0] = i;
                                                    queryExecutor.FillReferences<E1C1>(e2idsref_e1, count1, e1join, skip, 0, table1_1.data, e1c1c1idx[0], e2c.parent.key, 1);
                                                    var count = QueryExecutor.Join(e2idsref_e1, count1, e2ids, count2, e2idxs_e1, t2idxs_e1);

                                                    // Rewrites e1join so that row i holds the pair found
                                                    // by match i: column 0 is the entity-1 position via
                                                    // skip and column 1 is the entity-2 position.
                                                    // Example: match 0 with reference slot 3, skip[3, 0]
                                                    // = 5 and t2idxs_e1[0] = 2 gives e1join row 0 = (5,
                                                    // 2). The loop must finish before the next
                                                    // FillReferences, which refills skip and
                                                    // e2idsref_e1.
                                                    for (int i = 0; i < count; ++i) {
                                                        var e2idx_e1 = e2idxs_e1[i];
                                                        e1join[i, 0] = skip[e2idx_e1, 0];
                                                        e1join[i, 1] = t2idxs_e1[i];
                                                    }

                                                    // Second pass: the key from e3c.parent is applied to
                                                    // entity 1's first component again. The width 2
                                                    // carries both e1join columns into skip, so each
                                                    // reference slot keeps its (entity-1, entity-2)
                                                    // pair.
                                                    queryExecutor.FillReferences<E1C1>(e2idsref_e1, count, e1join, skip, 0, table1_1.data, e1c1c1idx[0], e3c.parent.key, 2);
                                                    // Matches against the entity-3 ids, reusing the
                                                    // first pass's output buffers; their contents were
                                                    // already copied into e1join.
                                                    var count2nd = QueryExecutor.Join(e2idsref_e1, count, e3ids, count3, e2idxs_e1, t2idxs_e1);
                                                    for (int i = 0; i < count2nd; ++i) {
                                                        // Match i resolves to all three entities: skip gives
                                                        // the entity-1 and entity-2 positions stored for the
                                                        // reference slot, and t2idxs_e1 gives the entity-3
                                                        // position.
                                                        var e1idxIndex = e2idxs_e1[i];
                                                        var e1idx = skip[e1idxIndex, 0];
                                                        var e2idx = skip[e1idxIndex, 1];
                                                        var e3idx = t2idxs_e1[i];

                                                        // Each component ref goes through its own entity's
                                                        // gathered row list; entity 3's two components use
                                                        // e3c1c1idx[0] and e3c1c1idx[1] at the same position
                                                        // e3idx.
                                                        f(e1ids[e1idx], ref table1_1.data[e1c1c1idx[0][e1idx]], ref table1_2.data[e1c1c1idx[1][e1idx]], e2ids[e2idx], ref table2_1.data[e2c1idx[0][e2idx]], e3ids[e3idx], ref table3_1.data[e3c1c1idx[0][e3idx]], ref table3_2.data[e3c1c1idx[1][e3idx]]);
                                                    }
                                                }
                                                catch(QueryExecutor.HandledException) {
                                                    // Already reported by a nested block, so it passes
                                                    // through as is.
                                                    throw;
                                                }
                                                catch(Exception e) {
                                                    // Reports the failure once and wraps it so the outer
                                                    // catch does not report it again.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally {
                                                    // Both join passes share these five buffers, so each
                                                    // is returned once here, in the reverse of renting.
                                                    queryExecutor.ReleaseJoinIdxBuffer(skip);
                                                    queryExecutor.ReleaseJoinIdxBuffer(e1join);
                                                    queryExecutor.ReleaseIdxBuffer(t2idxs_e1);
                                                    queryExecutor.ReleaseIdxBuffer(e2idxs_e1);
                                                    queryExecutor.ReleaseIDBuffer(e2idsref_e1);
                                                }
                                            }
                                        }
                                        catch(QueryExecutor.HandledException) {
                                            // Rethrows the wrapped exception from the inner block
                                            // without reporting it again.
                                            throw;
                                        }
                                        catch(Exception e) {
                                            // Covers failures in the gather steps and in renting
                                            // the join buffers.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally {
                                            // Id buffers are returned first, then the index lists,
                                            // the reverse of renting. The counts 2, 1 and 2 repeat
                                            // the ones passed when the lists were rented.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);
                                            queryExecutor.ReleaseIdxBufferList(e3c1c1idx, 2);
                                            queryExecutor.ReleaseIdxBufferList(e2c1idx, 1);
                                            queryExecutor.ReleaseIdxBufferList(e1c1c1idx, 2);
                                        }
                                    }
                                }

                                /// <summary>
                                /// Owning entity-3 builder; Prepared reads both e2c and the
                                /// entity-3 join key through it.
                                /// </summary>
                                public Entity3JoinTo1By1<TS3> parent;
                                /// <summary>
                                /// Selectors that pick the entity-3 tables from the TS3 state
                                /// passed to Exec.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;

                                public E3Components2cc(
                                    E1Components2fc<E1C1, E1C2>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> parent,
                                    Func<TS3, Table<E3C1>> table1,
                                    Func<TS3, Table<E3C2>> table2) {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Each call creates a separate Prepared with its own enumerators
                                /// and slot arrays, bound to the given executor.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Entity-2 builder with three unfiltered components, joined to entity 1
                    /// through the parent's key.
                    /// </summary>
                    public class E2Components3ccc<E2C1, E2C2, E2C3> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() {
                        public class Prepared {
                            /// <summary>
                            /// Callback per matched pair: entity 1 with its two components, then
                            /// entity 2 with its three components, all by ref.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3);

                            public QueryExecutor queryExecutor;

                            public E2Components3ccc<E2C1, E2C2, E2C3> e2c;

                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;

                            private FilteredIndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;

                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;

                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;

                            /// <summary>
                            /// Entity 1 keeps its filtered first component. Entity 2 gets three
                            /// plain index enumerators in slots 0 to 2, matching table1 to table3.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components3ccc<E2C1, E2C2, E2C3> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                e2iter = new IEnumerator<int>[3];
                                tables2id = new ulong[3][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                e2iter[2] = e2c3iter;
                            }

                            /// <summary>
                            /// Follows the same flow as the one-component variant, except that all
                            /// three entity-2 tables must yield a first element and the gathered
                            /// entity 2 carries three row lists.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f) {
                                var e1c = e2c.parent.e1c;
                                var table1_1 = e1c.table1(ts1);
                                tables1id[0] = table1_1.ids;
                                e1c1iter.Reset(table1_1);
                                if (!e1c1iter.MoveNext()) return;
                                var table1_2 = e1c.table2(ts1);
                                tables1id[1] = table1_2.ids;
                                e1c2iter.Reset(table1_2);
                                if (!e1c2iter.MoveNext()) return;
                                var table2_1 = e2c.table1(ts2);
                                tables2id[0] = table2_1.ids;
                                e2c1iter.Reset(table2_1);
                                if (!e2c1iter.MoveNext()) return;
                                var table2_2 = e2c.table2(ts2);
                                tables2id[1] = table2_2.ids;
                                e2c2iter.Reset(table2_2);
                                if (!e2c2iter.MoveNext()) return;
                                var table2_3 = e2c.table3(ts2);
                                tables2id[2] = table2_3.ids;
                                e2c3iter.Reset(table2_3);
                                if (!e2c3iter.MoveNext()) return;

                                int[][] e1c1c1idx = queryExecutor.GetIdxBufferList(2);
                                // Three index lists for entity 2's three components;
                                // ReleaseIdxBufferList must be given the same count of 3.
                                int[][] e2c1idx = queryExecutor.GetIdxBufferList(3);
                                ulong[] e1ids = queryExecutor.GetIDBuffer();
                                ulong[] e2ids = queryExecutor.GetIDBuffer();
                                try {
                                    var count1 = QueryExecutor.GatherEntity(e1ids, e1c1c1idx, tables1id, e1iter);
                                    var count2 = QueryExecutor.GatherEntity(e2ids, e2c1idx, tables2id, e2iter);
                                    if (count1 + count2 > 0) {
                                        // do the join
                                        ulong[] e2idsref_e1 = queryExecutor.GetIDBuffer();
                                        int[] e2idxs_e1 = queryExecutor.GetIdxBuffer();
                                        int[] t2idxs_e1 = queryExecutor.GetIdxBuffer();
                                        int[,] e1join = queryExecutor.GetJoinIdxBuffer();
                                        int[,] skip = queryExecutor.GetJoinIdxBuffer();

                                        try {
                                            for (int i = 0; i < count1; ++i) e1join[i, 0] = i;
                                            // Applies the key from e2c.parent to entity 1's first
                                            // component; reference slot r maps back to entity 1
                                            // through skip[r, 0].
                                            queryExecutor.FillReferences<E1C1>(e2idsref_e1, count1, e1join, skip, 0, table1_1.data, e1c1c1idx[0], e2c.parent.key, 1);
                                            var count = QueryExecutor.Join(e2idsref_e1, count1, e2ids, count2, e2idxs_e1, t2idxs_e1);
                                            for (int i = 0; i < count; ++i) {
                                                var e2idx_e1 = e2idxs_e1[i];
                                                var e1idx = skip[e2idx_e1, 0];
                                                var t2idx = t2idxs_e1[i];
                                                // Entity 2's three components are addressed through
                                                // e2c1idx[0], e2c1idx[1] and e2c1idx[2] at the same
                                                // gathered position t2idx.
                                                f(e1ids[e1idx], ref table1_1.data[e1c1c1idx[0][e1idx]], ref table1_2.data[e1c1c1idx[1][e1idx]], e2ids[t2idx], ref table2_1.data[e2c1idx[0][t2idx]], ref table2_2.data[e2c1idx[1][t2idx]], ref table2_3.data[e2c1idx[2][t2idx]]);
                                            }
                                        }
                                        catch(QueryExecutor.HandledException) {
                                            // A failure already handled by a nested block passes
                                            // through unreported.
                                            throw;
                                        }
                                        catch(Exception e) {
                                            // Reports the failure to the executor once and wraps
                                            // it for the outer handler.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally {
                                            // Join buffers are returned in the reverse of renting,
                                            // whether or not the join failed.
                                            queryExecutor.ReleaseJoinIdxBuffer(skip);
                                            queryExecutor.ReleaseJoinIdxBuffer(e1join);
                                            queryExecutor.ReleaseIdxBuffer(t2idxs_e1);
                                            queryExecutor.ReleaseIdxBuffer(e2idxs_e1);
                                            queryExecutor.ReleaseIDBuffer(e2idsref_e1);
                                        }
                                    }
                                }
                                catch(QueryExecutor.HandledException) {
                                    // Rethrows the wrapped inner failure as is.
                                    throw;
                                }
                                catch(Exception e) {
                                    // Covers failures in gathering and in renting the join
                                    // buffers.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally {
                                    // Id buffers first, then index lists sized 3 and 2, matching
                                    // how they were rented.
                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                    queryExecutor.ReleaseIdxBufferList(e2c1idx, 3);
                                    queryExecutor.ReleaseIdxBufferList(e1c1c1idx, 2);
                                }
                            }
                        }

                        /// <summary>
                        /// Entity-2 builder that this class extends; it supplies entity 1's builder
                        /// and the join key that Exec uses.
                        /// </summary>
                        public E1Components2fc<E1C1, E1C2>.Entity2JoinTo1By1<TS2> parent;
                        /// <summary>
                        /// Selectors that pick entity 2's three tables from the TS2 state passed to
                        /// Exec.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;

                        public E2Components3ccc(
                            E1Components2fc<E1C1, E1C2>.Entity2JoinTo1By1<TS2> parent,
                            Func<TS2, Table<E2C1>> table1,
                            Func<TS2, Table<E2C2>> table2,
                            Func<TS2, Table<E2C3>> table3) {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                        }

                        /// <summary>
                        /// Returns a new Prepared that owns its own enumerators for this builder.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor) {
                            return new Prepared(queryExecutor, this);
                        }
                    }
                }
            }

            /// <summary>
            /// Single-entity query with two components, both filtered, and no join.
            /// </summary>
            public class E1Components2ff<E1C1, E1C2> where E1C1 : IComponent, new() where E1C2 : IComponent, new() {
                public class Prepared {
                    /// <summary>
                    /// Callback per gathered entity: its id and its two components by ref.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2);

                    public QueryExecutor queryExecutor;

                    public E1Components2ff<E1C1, E1C2> e1c;

                    private IEnumerator<int>[] e1iter;
                    private ulong[][] tables1id;

                    private FilteredIndexEnumerator<E1C1> e1c1iter;
                    private FilteredIndexEnumerator<E1C2> e1c2iter;

                    /// <summary>
                    /// Both components get a FilteredIndexEnumerator, built on filter1 and filter2
                    /// respectively.
                    /// </summary>
                    public Prepared(QueryExecutor queryExecutor, E1Components2ff<E1C1, E1C2> e1c) {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;

                        e1iter = new IEnumerator<int>[2];
                        tables1id = new ulong[2][];
                        e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
                        e1iter[0] = e1c1iter;
                        e1c2iter = new FilteredIndexEnumerator<E1C2>(e1c.filter2);
                        e1iter[1] = e1c2iter;
                    }

                    /// <summary>
                    /// Resolves both tables from ts1 and returns before renting buffers if either
                    /// enumerator is empty. Otherwise it gathers the entities and calls f once per
                    /// gathered entity.
                    /// </summary>
                    public void Exec(TS1 ts1, Processor f) {
                        var table1_1 = e1c.table1(ts1);
                        tables1id[0] = table1_1.ids;
                        e1c1iter.Reset(table1_1);
                        if (!e1c1iter.MoveNext()) return;
                        var table1_2 = e1c.table2(ts1);
                        tables1id[1] = table1_2.ids;
                        e1c2iter.Reset(table1_2);
                        if (!e1c2iter.MoveNext()) return;

                        int[][] e1c1idx = queryExecutor.GetIdxBufferList(2);
                        ulong[] e1ids = queryExecutor.GetIDBuffer();

                        try {
                            // Without a join, gathered position i is used directly: e1ids[i] with
                            // rows e1c1idx[0][i] and e1c1idx[1][i].
                            var count = QueryExecutor.GatherEntity(e1ids, e1c1idx, tables1id, e1iter);
                            for (int i = 0; i < count; ++i) {
                                f(e1ids[i], ref table1_1.data[e1c1idx[0][i]], ref table1_2.data[e1c1idx[1][i]]);
                            }
                        }
                        catch(QueryExecutor.HandledException) {
                            // A failure already handled by a nested block passes through
                            // unreported.
                            throw;
                        }
                        catch(Exception e) {
                            // Reports any other failure, including one from f, once, then wraps
                            // it.
                            queryExecutor.HandleException(e);
                            throw new QueryExecutor.HandledException(e);
                        }
                        finally {
                            // Returns the id buffer and the two-entry index list on every exit
                            // after renting.
                            queryExecutor.ReleaseIDBuffer(e1ids);
                            queryExecutor.ReleaseIdxBufferList(e1c1idx, 2);
                        }
                    }
                }

                public Entity1JoinTo0By0<TS1> parent;
                public Func<TS1, Table<E1C1>> table1;
                /// <summary>
                /// Row predicate handed to the FilteredIndexEnumerator for the first table; filter2
                /// plays the same role for the second table.
                /// </summary>
                public Func<E1C1, bool> filter1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<E1C2, bool> filter2;

                public E1Components2ff(
                    Entity1JoinTo0By0<TS1> parent,
                    Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1,
                    Func<TS1, Table<E1C2>> table2, Func<E1C2, bool> filter2) {
                    this.parent = parent;
                    this.table1 = table1;
                    this.filter1 = filter1;
                    this.table2 = table2;
                    this.filter2 = filter2;
                }

                /// <summary>
                /// Returns a new Prepared bound to the given executor, with its own enumerators.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor) {
                    return new Prepared(queryExecutor, this);
                }
            }

            public partial class E1Components3fcc<E1C1, E1C2, E1C3> where E1C1 : IComponent, new() where E1C2 : IComponent, new() where E1C3 : IComponent, new() {
                public partial class Prepared {
                    public QueryExecutor queryExecutor;
                    public E1Components3fcc<E1C1, E1C2, E1C3> e1c;
                    /// <summary>
                    /// Three-slot enumerator and id-array layout, one slot per component.
                    /// </summary>
                    private IEnumerator<int>[] e1iter;
                    private ulong[][] tables1id;

                    private FilteredIndexEnumerator<E1C1> e1c1iter;
                    private IndexEnumerator<E1C2> e1c2iter;
                    private IndexEnumerator<E1C3> e1c3iter;

                    /// <summary>
                    /// Builds a filtered enumerator from filter1 for the first component and plain
                    /// enumerators for the second and third, in table order.
                    /// </summary>
                    public Prepared(QueryExecutor queryExecutor, E1Components3fcc<E1C1, E1C2, E1C3> e1c) {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        e1iter = new IEnumerator<int>[3];
                        tables1id = new ulong[3][];
                        e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
                        e1iter[0] = e1c1iter;
                        e1c2iter = new IndexEnumerator<E1C2>();
                        e1iter[1] = e1c2iter;
                        e1c3iter = new IndexEnumerator<E1C3>();
                        e1iter[2] = e1c3iter;
                    }
                }

                /// <summary>
                /// Stores the parent, the three table selectors and the single filter applied to
                /// the first component.
                /// </summary>
                public E1Components3fcc(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3) {
                    this.parent = parent;
                    this.table1 = table1;
                    this.filter1 = filter1;
                    this.table2 = table2;
                    this.table3 = table3;
                }

                public Entity1JoinTo0By0<TS1> parent;
                public Func<TS1, Table<E1C1>> table1;
                public Func<E1C1, bool> filter1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<TS1, Table<E1C3>> table3;

                /// <summary>
                /// Returns a new Prepared bound to the given executor, with its own enumerators.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor) {
                    return new Prepared(queryExecutor, this);
                }
            }
        }
    }
}
