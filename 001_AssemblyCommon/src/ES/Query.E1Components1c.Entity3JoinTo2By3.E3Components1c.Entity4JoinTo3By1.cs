/*
 * Extends the fluent query builder with a fourth entity level that reads one component table. It
 * compiles the four-level chain into an executor and starts a fifth join level. The executor
 * resolves every table from the four state objects passed to Exec and turns each level's component
 * tables into an id list plus per-table row positions. It then chains three joins: entity-1 ids
 * against entity-2 ids, keys from entity 2's third component against entity-3 ids, and keys from
 * entity 3's component against entity-4 ids. Each surviving combination reaches a callback with
 * refs into the table data, and every scratch buffer is borrowed from the executor and returned in
 * finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
                    public partial class E2Components3ccc<E2C1, E2C2, E2C3> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() {
                        public partial class Entity3JoinTo2By3<TS3> where TS3 : new() {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                public partial class Entity4JoinTo3By1<TS4> where TS4 : new() {
                                    /// <summary>
                                    /// Starts the fourth level's component list. The selector is
                                    /// only stored here and is called once per Exec with the TS4
                                    /// state, so each run can pick a different table.
                                    /// </summary>
                                    public E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1) where E4C1 : IComponent, new() {
                                        return new E4Components1c<E4C1>(this, table1);
                                    }
                                    public partial class E4Components1c<E4C1> where E4C1 : IComponent, new() {
                                        /// <summary>
                                        /// Link to the join level, which holds both the entity-3
                                        /// builder (e3c) and the key function Exec uses when
                                        /// joining entity 3 to entity 4.
                                        /// </summary>
                                        public Entity4JoinTo3By1<TS4> parent;
                                        /// <summary>
                                        /// Maps the fourth state object to the table of E4C1
                                        /// components; Prepared.Exec calls it once per run, after
                                        /// the tables of the earlier levels have been opened.
                                        /// </summary>
                                        public Func<TS4, Table<E4C1>> table1;
                                        public E4Components1c(Entity4JoinTo3By1<TS4> parent, Func<TS4, Table<E4C1>> table1) {
                                            this.parent = parent;
                                            this.table1 = table1;
                                        }
                                        /// <summary>
                                        /// Each call builds a fresh Prepared with its own
                                        /// enumerators and slot arrays; the builder itself keeps no
                                        /// execution state.
                                        /// </summary>
                                        public Prepared Prepare(QueryExecutor queryExecutor) {
                                            return new Prepared(queryExecutor, this);
                                        }
                                        /// <summary>
                                        /// Compiled form of the four-level query. It keeps its
                                        /// enumerators and id-slot arrays between runs and borrows
                                        /// all row buffers from queryExecutor only while Exec is
                                        /// running.
                                        /// </summary>
                                        public class Prepared {
                                            /// <summary>
                                            /// Lends the id, index and join buffers, and receives
                                            /// any exception for reporting before it is wrapped.
                                            /// </summary>
                                            public QueryExecutor queryExecutor;
                                            /// <summary>
                                            /// Head of the builder chain; both the constructor and
                                            /// Exec climb upward from it to reach every level's
                                            /// selectors and keys.
                                            /// </summary>
                                            public E4Components1c<E4C1> e4c;

                                            /// <summary>
                                            /// Within each entity level, the eNiter array and the
                                            /// typed enumerator fields refer to the same objects.
                                            /// The typed field is reset with a concrete table, and
                                            /// the array is what GatherEntity walks. tablesNid has
                                            /// one slot per component and is refilled on each Exec
                                            /// with that table's id array.
                                            /// </summary>
                                            private IEnumerator<int>[] e1iter;
                                            private ulong[][] tables1id;
                                            private IndexEnumerator<E1C1> e1c1iter;

                                            /// <summary>
                                            /// Entity 2 has three component tables, so these arrays
                                            /// have three slots in the order E2C1, E2C2, E2C3. That
                                            /// order must agree with table1..table3 in Exec and
                                            /// with the count 3 passed when borrowing and releasing
                                            /// rt2.
                                            /// </summary>
                                            private IEnumerator<int>[] e2iter;
                                            private ulong[][] tables2id;
                                            private IndexEnumerator<E2C1> e2c1iter;
                                            private IndexEnumerator<E2C2> e2c2iter;
                                            private IndexEnumerator<E2C3> e2c3iter;

                                            private IEnumerator<int>[] e3iter;
                                            private ulong[][] tables3id;
                                            private IndexEnumerator<E3C1> e3c1iter;

                                            private IEnumerator<int>[] e4iter;
                                            private ulong[][] tables4id;
                                            private IndexEnumerator<E4C1> e4c1iter;
                                            /// <summary>
                                            /// Allocates the enumerators and slot arrays once; Exec
                                            /// only resets and refills them, so consecutive Exec
                                            /// calls on one Prepared share and overwrite this
                                            /// state.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor, E4Components1c<E4C1> e4c) {
                                                this.queryExecutor = queryExecutor;
                                                this.e4c = e4c;
                                                var e3c = e4c.parent.e3c;
                                                var e2c = e3c.parent.e2c;
                                                var e1c = e2c.parent.e1c;
                                                // Storing the typed enumerator in the array means
                                                // that resetting e1c1iter in Exec also resets what
                                                // GatherEntity later sees through e1iter[0].
                                                e1iter = new IEnumerator<int>[1];
                                                tables1id = new ulong[1][];
                                                e1c1iter = new IndexEnumerator<E1C1>();
                                                e1iter[0] = e1c1iter;
                                                // Three slots for entity 2, one per component table,
                                                // filled in the same order as the Exec steps that
                                                // open table1, table2 and table3.
                                                e2iter = new IEnumerator<int>[3];
                                                tables2id = new ulong[3][];
                                                e2c1iter = new IndexEnumerator<E2C1>();
                                                e2iter[0] = e2c1iter;
                                                e2c2iter = new IndexEnumerator<E2C2>();
                                                e2iter[1] = e2c2iter;
                                                e2c3iter = new IndexEnumerator<E2C3>();
                                                e2iter[2] = e2c3iter;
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
                                            /// Runs the query once against the tables chosen by the
                                            /// four state objects and calls f for every joined row.
                                            /// If any table has nothing to yield, the call ends
                                            /// before a single buffer is borrowed, so those early
                                            /// returns need no release.
                                            /// </summary>
                                            public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f) {
                                                // Climbs the builder chain so that every level's
                                                // table selectors and key functions are at hand.
                                                var e3c = e4c.parent.e3c;
                                                var e2c = e3c.parent.e2c;
                                                var e1c = e2c.parent.e1c;
                                                // Each table is opened in turn: its ids go into the
                                                // slot array and its enumerator is reset. The single
                                                // MoveNext both detects an empty table and leaves
                                                // the enumerator on its first element before
                                                // GatherEntity reads it.
                                                var t1c1 = e1c.table1(ts1);
                                                tables1id[0] = t1c1.ids;
                                                e1c1iter.Reset(t1c1);
                                                // An empty entity-1 table means no row can match, so
                                                // the call returns without touching any buffer.
                                                if(!e1c1iter.MoveNext()) {
                                                    return;
                                                }
                                                // The same open-and-probe step is repeated for each
                                                // of entity 2's three component tables.
                                                var t2c1 = e2c.table1(ts2);
                                                tables2id[0] = t2c1.ids;
                                                e2c1iter.Reset(t2c1);
                                                if(!e2c1iter.MoveNext()) {
                                                    return;
                                                }
                                                var t2c2 = e2c.table2(ts2);
                                                tables2id[1] = t2c2.ids;
                                                e2c2iter.Reset(t2c2);
                                                if(!e2c2iter.MoveNext()) {
                                                    return;
                                                }
                                                var t2c3 = e2c.table3(ts2);
                                                tables2id[2] = t2c3.ids;
                                                e2c3iter.Reset(t2c3);
                                                if(!e2c3iter.MoveNext()) {
                                                    return;
                                                }
                                                var t3c1 = e3c.table1(ts3);
                                                tables3id[0] = t3c1.ids;
                                                e3c1iter.Reset(t3c1);
                                                if(!e3c1iter.MoveNext()) {
                                                    return;
                                                }
                                                // The entity-4 table is the last probe; buffer
                                                // borrowing starts only after all six tables have
                                                // yielded at least one element.
                                                var t4c1 = e4c.table1(ts4);
                                                tables4id[0] = t4c1.ids;
                                                e4c1iter.Reset(t4c1);
                                                if(!e4c1iter.MoveNext()) {
                                                    return;
                                                }
                                                // Row-index lists sized by each entity's component
                                                // count: rtN[k][p] is the row, in component table k,
                                                // of the p-th gathered entity of level N. The
                                                // callback later uses these lists to locate each
                                                // component value.
                                                var rt1 = queryExecutor.GetIdxBufferList(1);
                                                var rt2 = queryExecutor.GetIdxBufferList(3);
                                                var rt3 = queryExecutor.GetIdxBufferList(1);
                                                var rt4 = queryExecutor.GetIdxBufferList(1);
                                                // idN receives the ids of the level-N entities
                                                // gathered from that level's tables, and
                                                // GatherEntity returns how many it wrote.
                                                var id1 = queryExecutor.GetIDBuffer();
                                                var id2 = queryExecutor.GetIDBuffer();
                                                var id3 = queryExecutor.GetIDBuffer();
                                                var id4 = queryExecutor.GetIDBuffer();
                                                // Everything borrowed above is returned in the outer
                                                // finally, in exact reverse order of borrowing. This
                                                // happens even when the join stage below is skipped.
                                                try {
                                                    // Each call walks the enumerators in eNiter over the
                                                    // id arrays in tablesNid and returns a count cN.
                                                    // These counts bound every later loop over idN and
                                                    // rtN.
                                                    var c1 = QueryExecutor.GatherEntity(id1, rt1, tables1id, e1iter);
                                                    var c2 = QueryExecutor.GatherEntity(id2, rt2, tables2id, e2iter);
                                                    var c3 = QueryExecutor.GatherEntity(id3, rt3, tables3id, e3iter);
                                                    var c4 = QueryExecutor.GatherEntity(id4, rt4, tables4id, e4iter);
                                                    // The join stage runs only when the sum of the four
                                                    // gathered counts is above zero.
                                                    if(c1 + c2 + c3 + c4 > 0) {
                                                        // ids holds the key column of the current
                                                        // intermediate result, and matches and match2 hold
                                                        // the left and right positions of each join hit. In
                                                        // jrt1 and jrt2, column 0 holds a position in id1,
                                                        // column 1 a position in id2 and column 2 a position
                                                        // in id3.
                                                        var ids = queryExecutor.GetIDBuffer();
                                                        var matches = queryExecutor.GetIdxBuffer();
                                                        var match2 = queryExecutor.GetIdxBuffer();
                                                        var jrt1 = queryExecutor.GetJoinIdxBuffer();
                                                        var jrt2 = queryExecutor.GetJoinIdxBuffer();
                                                        try {
                                                            // Seeds the intermediate result: row i refers to the
                                                            // i-th gathered entity 1, so column 0 is simply i.
                                                            // For example, with c1 = 3, rows 0, 1 and 2 hold 0,
                                                            // 1 and 2.
                                                            for(int i = 0; i < c1; ++i) {
                                                                jrt1[i, 0] = i;
                                                            }
                                                            // Uses column 0 with the row map rt1[0] to write
                                                            // into ids one key per row, taken from t1c1.ids; the
                                                            // final 1 is the number of jrt columns in use. The
                                                            // loop after the join reads those columns back from
                                                            // jrt2, not jrt1.
                                                            queryExecutor.FillIDReferences(ids, c1, jrt1, jrt2, 0, t1c1.ids, rt1[0], 1);
                                                            // Joins the entity-1 keys with the gathered entity-2
                                                            // ids. For hit i, matches[i] is a row of the
                                                            // intermediate result (an index into ids and jrt2)
                                                            // and match2[i] is a position in id2; jlen1 is the
                                                            // number of hits.
                                                            var jlen1 = QueryExecutor.Join(ids, c1, id2, c2, matches, match2);
                                                            // Rebuilds jrt1 one column wider. For example, if
                                                            // matches[0] = 2 and match2[0] = 5, row 0 becomes
                                                            // [jrt2[2,0], 5]: the entity-1 position carried by
                                                            // intermediate row 2, plus entity-2 position 5.
                                                            for(int i = 0; i < jlen1; ++i) {
                                                                var j = matches[i];
                                                                jrt1[i, 0] = jrt2[j, 0];
                                                                jrt1[i, 1] = match2[i];
                                                            }
                                                            // Sets up the next join. For each of the jlen1 rows,
                                                            // the key is the entity-3 join's key function
                                                            // applied to that row's E2C3 value, found through
                                                            // column 1 and rt2[2]; 2 is the number of columns
                                                            // now in use.
                                                            queryExecutor.FillReferences<E2C3>(ids, jlen1, jrt1, jrt2, 1, t2c3.data, rt2[2], e3c.parent.key, 2);
                                                            // Matches those keys against the gathered entity-3
                                                            // ids, reusing matches and match2, which the
                                                            // previous loop has finished reading.
                                                            var jlen2 = QueryExecutor.Join(ids, jlen1, id3, c3, matches, match2);
                                                            // Widens jrt1 the same way as before, keeping two
                                                            // carried columns and appending the entity-3
                                                            // position as column 2.
                                                            for(int i = 0; i < jlen2; ++i) {
                                                                var j = matches[i];
                                                                jrt1[i, 0] = jrt2[j, 0];
                                                                jrt1[i, 1] = jrt2[j, 1];
                                                                jrt1[i, 2] = match2[i];
                                                            }
                                                            // Keys for the last join come from each row's E3C1
                                                            // value, found through column 2 and rt3[0], passed
                                                            // through the entity-4 join's key function; three
                                                            // columns are in use.
                                                            queryExecutor.FillReferences<E3C1>(ids, jlen2, jrt1, jrt2, 2, t3c1.data, rt3[0], e4c.parent.key, 3);
                                                            // Matches against the entity-4 ids. No jrt1 rebuild
                                                            // follows, because the final loop reads the carried
                                                            // positions straight from jrt2 and match2.
                                                            var jlen3 = QueryExecutor.Join(ids, jlen2, id4, c4,matches, match2);
                                                            // For each final hit, j1, j2 and j3 are positions in
                                                            // id1, id2 and id3, and m is a position in id4. Each
                                                            // component is passed by ref to the table data slot
                                                            // picked through the matching rtN list, so writes
                                                            // made in f land in the tables themselves.
                                                            for(int i = 0; i < jlen3; ++i) {
                                                                var j = matches[i];
                                                                var j1 = jrt2[j, 0];
                                                                var j2 = jrt2[j, 1];
                                                                var j3 = jrt2[j, 2];
                                                                var m = match2[i];
                                                                f(id1[j1], ref t1c1.data[rt1[0][j1]], id2[j2], ref t2c1.data[rt2[0][j2]], ref t2c2.data[rt2[1][j2]], ref t2c3.data[rt2[2][j2]], id3[j3], ref t3c1.data[rt3[0][j3]], id4[m], ref t4c1.data[rt4[0][m]]);
                                                            }
                                                        } catch(QueryExecutor.HandledException) {
                                                            // Already reported by a deeper stage, so it is
                                                            // rethrown unchanged to avoid a second report.
                                                            throw;
                                                        } catch(Exception ex) {
                                                            // Any other failure, including one thrown by f, is
                                                            // reported once and then wrapped. The outer catch
                                                            // therefore sees a HandledException and simply
                                                            // rethrows it.
                                                            queryExecutor.HandleException(ex);
                                                            throw new QueryExecutor.HandledException(ex);
                                                        } finally {
                                                            // Returns the join buffers in reverse order of
                                                            // borrowing, on both success and failure.
                                                            queryExecutor.ReleaseJoinIdxBuffer(jrt2);
                                                            queryExecutor.ReleaseJoinIdxBuffer(jrt1);
                                                            queryExecutor.ReleaseIdxBuffer(match2);
                                                            queryExecutor.ReleaseIdxBuffer(matches);
                                                            queryExecutor.ReleaseIDBuffer(ids);
                                                        }
                                                    }
                                                } catch(QueryExecutor.HandledException) {
                                                    // Lets an exception already wrapped by the join
                                                    // stage pass through the outer handler untouched.
                                                    throw;
                                                } catch(Exception ex) {
                                                    // Covers failures from the GatherEntity calls, which
                                                    // run outside the inner try, and reports them the
                                                    // same way.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                } finally {
                                                    // List releases pass the same counts (1, 3, 1, 1)
                                                    // used when borrowing, which match each entity's
                                                    // number of component tables.
                                                    queryExecutor.ReleaseIDBuffer(id4);
                                                    queryExecutor.ReleaseIDBuffer(id3);
                                                    queryExecutor.ReleaseIDBuffer(id2);
                                                    queryExecutor.ReleaseIDBuffer(id1);
                                                    queryExecutor.ReleaseIdxBufferList(rt4, 1);
                                                    queryExecutor.ReleaseIdxBufferList(rt3, 1);
                                                    queryExecutor.ReleaseIdxBufferList(rt2, 3);
                                                    queryExecutor.ReleaseIdxBufferList(rt1, 1);
                                                }
                                            }
                                            /// <summary>
                                            /// Callback for one joined row: each entity's id
                                            /// followed by refs to its components, from entity 1
                                            /// through entity 4 in join order.
                                            /// </summary>
                                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1);
                                        }

                                        /// <summary>
                                        /// Starts a fifth level chained onto this fourth level.
                                        /// joinTable picks an entity-4 table from the TS4 state,
                                        /// and key maps an E4C1 value to a ulong; both are only
                                        /// stored at this point.
                                        /// </summary>
                                        public Entity5JoinTo4By1<TS5> Join<TS5>(Func<TS4, Table<E4C1>> joinTable, Func<E4C1, ulong> key) where TS5 : new() {
                                            return new Entity5JoinTo4By1<TS5>(this, joinTable, key);
                                        }

                                        public partial class Entity5JoinTo4By1<TS5> where TS5 : new() {
                                            /// <summary>
                                            /// Back link to the fourth level, through which the
                                            /// fifth level's Prepared reaches entities 4 down to 1.
                                            /// </summary>
                                            public E4Components1c<E4C1> e4c;
                                            /// <summary>
                                            /// Kept together with key for the join between the
                                            /// fourth and fifth levels; this type only stores them.
                                            /// </summary>
                                            public Func<TS4, Table<E4C1>> joinTable;
                                            public Func<E4C1, ulong> key;
                                            public Entity5JoinTo4By1(E4Components1c<E4C1> e4c, Func<TS4, Table<E4C1>> joinTable, Func<E4C1, ulong> key) {
                                                this.e4c = e4c;
                                                this.joinTable = joinTable;
                                                this.key = key;
                                            }
                                            /// <summary>
                                            /// Adds the fifth level's single component-table
                                            /// selector, which is stored for later use, like table1
                                            /// at the fourth level.
                                            /// </summary>
                                            public E5Components1c<E5C1> Components<E5C1>(Func<TS5, Table<E5C1>> table1) where E5C1 : IComponent, new() {
                                                return new E5Components1c<E5C1>(this, table1);
                                            }
                                            public partial class E5Components1c<E5C1> where E5C1 : IComponent, new() {
                                                /// <summary>
                                                /// Link to the join level; parent.e4c is where the
                                                /// fifth level's Prepared begins walking back up the
                                                /// chain.
                                                /// </summary>
                                                public Entity5JoinTo4By1<TS5> parent;
                                                public Func<TS5, Table<E5C1>> table1;
                                                public E5Components1c(Entity5JoinTo4By1<TS5> parent, Func<TS5, Table<E5C1>> table1) {
                                                    this.parent = parent;
                                                    this.table1 = table1;
                                                }
                                                /// <summary>
                                                /// Builds an executor that holds enumerators for all
                                                /// five levels, created once per call.
                                                /// </summary>
                                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                                    return new Prepared(queryExecutor, this);
                                                }
                                                public partial class Prepared {
                                                    /// <summary>
                                                    /// Lends buffers in the same way as in the four-level
                                                    /// executor; e5c is the head of the chain that the
                                                    /// constructor walks.
                                                    /// </summary>
                                                    public QueryExecutor queryExecutor;
                                                    public E5Components1c<E5C1> e5c;

                                                    /// <summary>
                                                    /// Same per-level layout as the four-level Prepared:
                                                    /// one typed enumerator per component, an array view
                                                    /// of those enumerators and an id slot per component.
                                                    /// Entity 2 again uses three slots.
                                                    /// </summary>
                                                    private IEnumerator<int>[] e1iter;
                                                    private ulong[][] tables1id;
                                                    private IndexEnumerator<E1C1> e1c1iter;

                                                    private IEnumerator<int>[] e2iter;
                                                    private ulong[][] tables2id;
                                                    private IndexEnumerator<E2C1> e2c1iter;
                                                    private IndexEnumerator<E2C2> e2c2iter;
                                                    private IndexEnumerator<E2C3> e2c3iter;

                                                    private IEnumerator<int>[] e3iter;
                                                    private ulong[][] tables3id;
                                                    private IndexEnumerator<E3C1> e3c1iter;

                                                    private IEnumerator<int>[] e4iter;
                                                    private ulong[][] tables4id;
                                                    private IndexEnumerator<E4C1> e4c1iter;
                                                    
                                                    /// <summary>
                                                    /// The fifth level adds one more single-component
                                                    /// group, for E5C1.
                                                    /// </summary>
                                                    private IEnumerator<int>[] e5iter;
                                                    private ulong[][] tables5id;
                                                    private IndexEnumerator<E5C1> e5c1iter;
                                                    /// <summary>
                                                    /// Builds every per-level structure up front: one
                                                    /// slot for each level except entity 2, which gets
                                                    /// three.
                                                    /// </summary>
                                                    public Prepared(QueryExecutor queryExecutor, E5Components1c<E5C1> e5c) {
                                                        this.queryExecutor = queryExecutor;
                                                        this.e5c = e5c;
                                                        // Climbs from the fifth level to the first through
                                                        // each level's link field, so every builder link has
                                                        // to be set before Prepare is called.
                                                        var e4c = e5c.parent.e4c;
                                                        var e3c = e4c.parent.e3c;
                                                        var e2c = e3c.parent.e2c;
                                                        var e1c = e2c.parent.e1c;
                                                        e1iter = new IEnumerator<int>[1];
                                                        tables1id = new ulong[1][];
                                                        e1c1iter = new IndexEnumerator<E1C1>();
                                                        e1iter[0] = e1c1iter;
                                                        e2iter = new IEnumerator<int>[3];
                                                        tables2id = new ulong[3][];
                                                        e2c1iter = new IndexEnumerator<E2C1>();
                                                        e2iter[0] = e2c1iter;
                                                        e2c2iter = new IndexEnumerator<E2C2>();
                                                        e2iter[1] = e2c2iter;
                                                        e2c3iter = new IndexEnumerator<E2C3>();
                                                        e2iter[2] = e2c3iter;
                                                        e3iter = new IEnumerator<int>[1];
                                                        tables3id = new ulong[1][];
                                                        e3c1iter = new IndexEnumerator<E3C1>();
                                                        e3iter[0] = e3c1iter;
                                                        e4iter = new IEnumerator<int>[1];
                                                        tables4id = new ulong[1][];
                                                        e4c1iter = new IndexEnumerator<E4C1>();
                                                        e4iter[0] = e4c1iter;
                                                        // The fifth level is wired the same way: the array
                                                        // entry and the typed field are one enumerator
                                                        // object.
                                                        e5iter = new IEnumerator<int>[1];
                                                        tables5id = new ulong[1][];
                                                        e5c1iter = new IndexEnumerator<E5C1>();
                                                        e5iter[0] = e5c1iter;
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
}
