/*
 * Runs prepared queries over three or four entities, walking component tables, collecting matching
 * entity ids and passing each joined combination to a caller's callback by reference. Each nested
 * class records one step of a fluent query chain (an entity's component table selectors, or a join
 * with a key function) and keeps a link to the step before it, so a Prepared object reaches every
 * earlier step by following parent links. Prepare builds a Prepared once with reusable index
 * enumerators. Exec then resolves the tables from the state arguments, gathers ids per entity with
 * QueryExecutor.GatherEntity, and chains QueryExecutor.Join calls left to right. Pooled buffers
 * come from the QueryExecutor and go back to it in finally blocks, and failures are reported to it
 * once and rethrown wrapped as HandledException.
 */
using System;
using System.Collections.Generic;

namespace ES {

    public partial class Query {

        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {

            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {

                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {

                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {

                        public partial class Entity3JoinTo2ByID<TS3> where TS3 : new() {

                            public partial class E3Components4cccc<E3C1, E3C2, E3C3, E3C4>
                                where E3C1 : IComponent, new()
                                where E3C2 : IComponent, new()
                                where E3C3 : IComponent, new()
                                where E3C4 : IComponent, new() {

                                // prepared

                                public partial class Prepared {

                                    /// <summary>
                                    /// Joins entity 1 with entity 2, then joins that result with
                                    /// entity 3. It calls f once for every combination that
                                    /// survives both joins, passing each entity's id and refs into
                                    /// its component arrays so f can change components in place. It
                                    /// returns without calling f when any component enumerator has
                                    /// no first element.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        // Walks parent links from the entity-3 component step back
                                        // to the entity-2 and entity-1 steps, where the table
                                        // selectors live.
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        // Each block resolves one component table from its state
                                        // argument and stores the table's id array in the slot
                                        // that pairs with the same enumerator slot. It then resets
                                        // that enumerator onto the table. If the first MoveNext
                                        // fails, the method returns at once, before any pooled
                                        // buffer is taken, so nothing needs releasing.
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        // The enumerator is left on its first element when
                                        // GatherEntity receives it below; returning here skips f
                                        // entirely.
                                        if (!e1c1iter.MoveNext()) return;

                                        var table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) return;

                                        // Entity 3 contributes four component tables, all resolved
                                        // from the same ts3 state, one for each of slots 0 to 3 of
                                        // tables3id.
                                        var table3 = e3c.table1(ts3);
                                        // The typed locals tables3i to tables3l keep each
                                        // component's Table for the ref accesses in the callback.
                                        Table<E3C1> tables3i = table3;
                                        tables3id[0] = table3.ids;
                                        e3c1iter.Reset(table3);
                                        if (!e3c1iter.MoveNext()) return;

                                        var table32 = e3c.table2(ts3);
                                        Table<E3C2> tables3j = table32;
                                        tables3id[1] = table32.ids;
                                        e3c2iter.Reset(table32);
                                        if (!e3c2iter.MoveNext()) return;

                                        var table33 = e3c.table3(ts3);
                                        Table<E3C3> tables3k = table33;
                                        tables3id[2] = table33.ids;
                                        e3c3iter.Reset(table33);
                                        if (!e3c3iter.MoveNext()) return;

                                        var table34 = e3c.table4(ts3);
                                        Table<E3C4> tables3l = table34;
                                        tables3id[3] = table34.ids;
                                        e3c4iter.Reset(table34);
                                        if (!e3c4iter.MoveNext()) return;

                                        // Index buffer lists are sized to each entity's component
                                        // count (1, 1 and 4). List slot n holds row positions into
                                        // component table n, and these line up with the gathered
                                        // ids.
                                        var tables = queryExecutor.GetIdxBufferList(1);
                                        var tables1c1i = queryExecutor.GetIdxBufferList(1);
                                        var tables3c = queryExecutor.GetIdxBufferList(4);

                                        // One id buffer per entity; GatherEntity writes the
                                        // gathered ids into it and returns how many entries are
                                        // valid.
                                        var ids1 = queryExecutor.GetIDBuffer();
                                        var ids2 = queryExecutor.GetIDBuffer();
                                        var ids3 = queryExecutor.GetIDBuffer();

                                        // The outer try covers gathering and joining; its finally
                                        // returns the id buffers and index lists in reverse order
                                        // of taking them.
                                        try {
                                            // Position k in ids1 and position k in tables[0]
                                            // describe the same entity. The callback relies on
                                            // this when it reads ids1[k] together with
                                            // tables[0][k]; the same holds for ids2 and ids3.
                                            int cnt1 = QueryExecutor.GatherEntity(ids1, tables, tables1id, e1iter);
                                            int cnt2 = QueryExecutor.GatherEntity(ids2, tables1c1i, tables2id, e2iter);
                                            int cnt3 = QueryExecutor.GatherEntity(ids3, tables3c, tables3id, e3iter);

                                            // Join work is skipped only when all three gathers
                                            // found nothing, and the join buffers are taken only
                                            // on this path.
                                            if (cnt1 + cnt2 + cnt3 > 0) {
                                                // ids4 holds the left-hand join keys, which are
                                                // rebuilt before each Join.
                                                var ids4 = queryExecutor.GetIDBuffer();

                                                // i1s and i2s receive the result of each Join: match
                                                // n pairs left position i1s[n] with right position
                                                // i2s[n].
                                                var i1s = queryExecutor.GetIdxBuffer();
                                                var i2s = queryExecutor.GetIdxBuffer();
                                                // j12i and k124 are two-dimensional buffers with one
                                                // row per partial result and one column for each
                                                // entity joined so far: column 0 for entity 1,
                                                // column 1 for entity 2.
                                                var j12i = queryExecutor.GetJoinIdxBuffer();
                                                var k124 = queryExecutor.GetJoinIdxBuffer();

                                                try {
                                                    int i;

                                                    // Seeds the partial results: before any join, each
                                                    // row is just an entity-1 position, so cnt1 = 3
                                                    // gives rows 0, 1 and 2 in column 0.
                                                    for (i = 0; i < cnt1; i++) {
                                                        j12i[i, 0] = i;
                                                    }

                                                    // Builds the keys for the first join from table1.ids
                                                    // through the row positions in tables[0], taking
                                                    // column 0 of one-column rows. The loop after the
                                                    // Join reads k124[idx, 0] as the entity-1 position
                                                    // behind left key idx.
                                                    queryExecutor.FillIDReferences(ids4, cnt1, j12i, k124, 0, table1.ids, tables[0], 1);
                                                    // Matches the entity-1 keys in ids4 against the
                                                    // entity-2 ids and returns the number of matched
                                                    // pairs.
                                                    int joinResult1 = QueryExecutor.Join(ids4, cnt1, ids2, cnt2, i1s, i2s);

                                                    // Rebuilds the partial results with two columns. For
                                                    // example, matches i1s = {0, 2} and i2s = {1, 0}
                                                    // give the rows [k124[0,0], 1] and [k124[2,0], 0],
                                                    // each an entity-1 position followed by an entity-2
                                                    // position.
                                                    for (i = 0; i < joinResult1; i++) {
                                                        int idx = i1s[i];
                                                        j12i[i, 0] = k124[idx, 0];
                                                        j12i[i, 1] = i2s[i];
                                                    }

                                                    // The second key build reads column 1, the entity-2
                                                    // position, through table2.ids and tables1c1i[0] on
                                                    // two-column rows. The keys it produces are then
                                                    // joined against the entity-3 ids.
                                                    queryExecutor.FillIDReferences(ids4, joinResult1, j12i, k124, 1, table2.ids, tables1c1i[0], 2);
                                                    int joinResult2 = QueryExecutor.Join(ids4, joinResult1, ids3, cnt3, i1s, i2s);

                                                    // Each final match yields positions k, l and m into
                                                    // ids1, ids2 and ids3. Entity 3 supplies all four of
                                                    // its components from index-list slots 0 to 3 at the
                                                    // same position m.
                                                    for (int i4 = 0; i4 < joinResult2; i4++) {
                                                        int idx = i1s[i4];
                                                        var k = k124[idx, 0];
                                                        var l = k124[idx, 1];
                                                        var m = i2s[i4];

                                                        var id1 = ids1[k];
                                                        var id2 = ids2[l];
                                                        var id3 = ids3[m];

                                                        // Components are passed by ref into the tables' data
                                                        // arrays, so writes made in f land in the stored
                                                        // components.
                                                        f(
                                                            id1, ref table1.data[tables[0][k]],
                                                            id2, ref table2.data[tables1c1i[0][l]],
                                                            id3, ref tables3i.data[tables3c[0][m]], ref tables3j.data[tables3c[1][m]], ref tables3k.data[tables3c[2][m]], ref tables3l.data[tables3c[3][m]]);
                                                    }
                                                } catch (QueryExecutor.HandledException) {
                                                    // A HandledException has already been reported, so
                                                    // it passes through untouched and the outer catch
                                                    // does not report the same failure twice.
                                                    throw;
                                                } catch (Exception ex) {
                                                    // Any other exception is reported to the
                                                    // QueryExecutor once and then wrapped, so callers
                                                    // see a single exception type.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                } finally {
                                                    // Returns the join buffers in reverse order of
                                                    // taking them, on success and on error alike.
                                                    queryExecutor.ReleaseJoinIdxBuffer(k124); queryExecutor.ReleaseJoinIdxBuffer(j12i);
                                                    queryExecutor.ReleaseIdxBuffer(i2s); queryExecutor.ReleaseIdxBuffer(i1s);
                                                    queryExecutor.ReleaseIDBuffer(ids4);
                                                }
                                            }
                                        } catch (QueryExecutor.HandledException) {
                                            throw;
                                        } catch (Exception ex) {
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        } finally {
                                            // The index lists go back with the same sizes they
                                            // were requested with.
                                            queryExecutor.ReleaseIDBuffer(ids3); queryExecutor.ReleaseIDBuffer(ids2); queryExecutor.ReleaseIDBuffer(ids1);

                                            queryExecutor.ReleaseIdxBufferList(tables3c, 4); queryExecutor.ReleaseIdxBufferList(tables1c1i, 1); queryExecutor.ReleaseIdxBufferList(tables, 1);
                                        }
                                    }

                                    /// <summary>
                                    /// Callback for three-entity results: each entity's id followed
                                    /// by refs to its components, in query order.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3, ref E3C4 e3c4
                                        );
                                }

                                /// <summary>
                                /// A join step that adds a fourth entity, matched through a key
                                /// read from entity 3's fourth component. It keeps the entity-3
                                /// component step as its parent link.
                                /// </summary>
                                public class Entity4JoinTo3By4<TS4> where TS4 : new() {
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c;
                                    public Func<TS3, Table<E3C4>> joinTable;
                                    /// <summary>
                                    /// Maps an entity-3 fourth component to the ulong that Exec
                                    /// matches against entity-4 ids.
                                    /// </summary>
                                    public Func<E3C4, ulong> key;

                                    public Entity4JoinTo3By4(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c, Func<TS3, Table<E3C4>> joinTable, Func<E3C4, ulong> key) {
                                        this.e3c = e3c;
                                        this.joinTable = joinTable;
                                        this.key = key;
                                    }

                                    /// <summary>
                                    /// Picks the single component table for entity 4 and returns
                                    /// the step that can be prepared.
                                    /// </summary>
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4>.Entity4JoinTo3By4<TS4>.E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1) where E4C1 : IComponent, new() {
                                        return new Entity4JoinTo3By4<TS4>.E4Components1c<E4C1>(this, table1);
                                    }

                                    /// <summary>
                                    /// The last step of this chain; it holds the join step and the
                                    /// entity-4 table selector, and Prepared walks back to every
                                    /// earlier step from here.
                                    /// </summary>
                                    public class E4Components1c<E4C1> where E4C1 : IComponent, new() {
                                        public Entity4JoinTo3By4<TS4> parent;
                                        public Func<TS4, Table<E4C1>> table1;

                                        public E4Components1c(Entity4JoinTo3By4<TS4> parent, Func<TS4, Table<E4C1>> table1) {
                                            this.parent = parent;
                                            this.table1 = table1;
                                        }

                                        /// <summary>
                                        /// Builds the reusable runner, so the enumerators and slot
                                        /// arrays are allocated here once rather than on every
                                        /// Exec.
                                        /// </summary>
                                        public Prepared Prepare(QueryExecutor queryExecutor) {
                                            return new Prepared(queryExecutor, this);
                                        }


                                        // prepared

                                        public class Prepared {
                                            public QueryExecutor queryExecutor;

                                            /// <summary>
                                            /// Root of the parent chain; Exec follows
                                            /// e4c.parent.e3c and further parent links to reach the
                                            /// entity-3, entity-2 and entity-1 steps.
                                            /// </summary>
                                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4>.Entity4JoinTo3By4<TS4>.E4Components1c<E4C1> e4c;

                                            /// <summary>
                                            /// For each entity there is an untyped enumerator
                                            /// array, an id-array slot array of the same length,
                                            /// and the typed enumerators behind them. Exec
                                            /// overwrites these slots on every call, so calls on
                                            /// one instance must not overlap.
                                            /// </summary>
                                            IEnumerator<int>[] e1iter;
                                            ulong[][] tables1id;
                                            IndexEnumerator<E1C1> e1c1iter;

                                            IEnumerator<int>[] e2iter;
                                            ulong[][] tables2id;
                                            IndexEnumerator<E2C1> e2c1iter;

                                            IEnumerator<int>[] e3iter;
                                            ulong[][] tables3id;
                                            IndexEnumerator<E3C1> e3c1iter;
                                            IndexEnumerator<E3C2> e3c2iter;
                                            IndexEnumerator<E3C3> e3c3iter;
                                            IndexEnumerator<E3C4> e3c4iter;

                                            IEnumerator<int>[] e4iter;
                                            ulong[][] tables4id;
                                            IndexEnumerator<E4C1> e4c1iter;

                                            /// <summary>
                                            /// Sizes each entity's slot arrays to its component
                                            /// count (1, 1, 4 and 1). It stores the typed
                                            /// enumerators in the untyped arrays so GatherEntity
                                            /// can walk them generically while Exec resets them
                                            /// with typed tables.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4>.Entity4JoinTo3By4<TS4>.E4Components1c<E4C1> e4c) {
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

                                                // Slot order matters for entity 3: slot n here lines
                                                // up with tables3id[n] set in Exec and with
                                                // tables3c[n] read in the callback.
                                                e3iter = new IEnumerator<int>[4];
                                                tables3id = new ulong[4][];
                                                e3c1iter = new IndexEnumerator<E3C1>();
                                                e3c2iter = new IndexEnumerator<E3C2>();
                                                e3c3iter = new IndexEnumerator<E3C3>();
                                                e3c4iter = new IndexEnumerator<E3C4>();

                                                e3iter[0] = e3c1iter;
                                                e3iter[1] = e3c2iter;
                                                e3iter[2] = e3c3iter;
                                                e3iter[3] = e3c4iter;

                                                e4iter = new IEnumerator<int>[1];
                                                tables4id = new ulong[1][];
                                                e4c1iter = new IndexEnumerator<E4C1>();
                                                e4iter[0] = e4c1iter;
                                            }

                                            /// <summary>
                                            /// Follows the same chain as the three-entity Exec and
                                            /// adds a third join. Keys taken from entity 3's fourth
                                            /// component through key are matched against entity-4
                                            /// ids, and f receives all four entities for each
                                            /// surviving combination.
                                            /// </summary>
                                            public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f) {
                                                var e3c = e4c.parent.e3c;
                                                var e2c = e3c.parent.e2c;
                                                var e1c = e2c.parent.e1c;
                                                // key comes from the join step, not from the
                                                // component step.
                                                var key = e4c.parent.key;

                                                var table1 = e1c.table1(ts1);
                                                tables1id[0] = table1.ids;
                                                e1c1iter.Reset(table1);
                                                if (!e1c1iter.MoveNext()) return;

                                                var table2 = e2c.table1(ts2);
                                                tables2id[0] = table2.ids;
                                                e2c1iter.Reset(table2);
                                                if (!e2c1iter.MoveNext()) return;

                                                var table3 = e3c.table1(ts3);
                                                Table<E3C1> tables3i = table3;
                                                tables3id[0] = table3.ids;
                                                e3c1iter.Reset(table3);
                                                if (!e3c1iter.MoveNext()) return;

                                                var table32 = e3c.table2(ts3);
                                                Table<E3C2> tables3j = table32;
                                                tables3id[1] = table32.ids;
                                                e3c2iter.Reset(table32);
                                                if (!e3c2iter.MoveNext()) return;

                                                var table33 = e3c.table3(ts3);
                                                Table<E3C3> tables3k = table33;
                                                tables3id[2] = table33.ids;
                                                e3c3iter.Reset(table33);
                                                if (!e3c3iter.MoveNext()) return;

                                                var table34 = e3c.table4(ts3);
                                                Table<E3C4> tables3l = table34;
                                                tables3id[3] = table34.ids;
                                                e3c4iter.Reset(table34);
                                                if (!e3c4iter.MoveNext()) return;

                                                // Entity 4's table is checked like the others, so an
                                                // empty enumerator ends the call before any buffer
                                                // is taken.
                                                var table4 = e4c.table1(ts4);
                                                Table<E4C1> tables4a = table4;
                                                tables4id[0] = table4.ids;
                                                e4c1iter.Reset(table4);
                                                if (!e4c1iter.MoveNext()) return;

                                                // A fourth index list and a fourth id buffer serve
                                                // entity 4; ids5 takes over the role of the key
                                                // buffer.
                                                var tables = queryExecutor.GetIdxBufferList(1);
                                                var tables1c1i = queryExecutor.GetIdxBufferList(1);
                                                var tables3c = queryExecutor.GetIdxBufferList(4);
                                                var tables4c = queryExecutor.GetIdxBufferList(1);

                                                var ids1 = queryExecutor.GetIDBuffer();
                                                var ids2 = queryExecutor.GetIDBuffer();
                                                var ids3 = queryExecutor.GetIDBuffer();
                                                var ids4 = queryExecutor.GetIDBuffer();

                                                try {
                                                    // Each GatherEntity reads the enumerators and id
                                                    // arrays set above and writes ids with row positions
                                                    // that line up with them; the counts say how many
                                                    // entries are valid.
                                                    int cnt1 = QueryExecutor.GatherEntity(ids1, tables, tables1id, e1iter);
                                                    int cnt2 = QueryExecutor.GatherEntity(ids2, tables1c1i, tables2id, e2iter);
                                                    int cnt3 = QueryExecutor.GatherEntity(ids3, tables3c, tables3id, e3iter);
                                                    int cnt4 = QueryExecutor.GatherEntity(ids4, tables4c, tables4id, e4iter);

                                                    // As before, the joins run unless all four gathers
                                                    // are empty.
                                                    if (cnt1 + cnt2 + cnt3 + cnt4 > 0) {
                                                        var ids5 = queryExecutor.GetIDBuffer();

                                                        var i1s = queryExecutor.GetIdxBuffer();
                                                        var i2s = queryExecutor.GetIdxBuffer();

                                                        var j12i = queryExecutor.GetJoinIdxBuffer();
                                                        var k124 = queryExecutor.GetJoinIdxBuffer();

                                                        try {
                                                            int i;

                                                            // Seeds one-column rows holding the entity-1
                                                            // position i, as in the three-entity case.
                                                            for (i = 0; i < cnt1; i++) {
                                                                j12i[i, 0] = i;
                                                            }

                                                            queryExecutor.FillIDReferences(ids5, cnt1, j12i, k124, 0, table1.ids, tables[0], 1);
                                                            // First join: entity-1 keys against entity-2 ids.
                                                            int joinResult1 = QueryExecutor.Join(ids5, cnt1, ids2, cnt2, i1s, i2s);

                                                            for (i = 0; i < joinResult1; i++) {
                                                                int idx = i1s[i];
                                                                j12i[i, 0] = k124[idx, 0];
                                                                j12i[i, 1] = i2s[i];
                                                            }

                                                            queryExecutor.FillIDReferences(ids5, joinResult1, j12i, k124, 1, table2.ids, tables1c1i[0], 2);
                                                            // Second join: keys from the entity-2 ids against
                                                            // the entity-3 ids.
                                                            int joinResult2 = QueryExecutor.Join(ids5, joinResult1, ids3, cnt3, i1s, i2s);

                                                            // Widens the partial results to three columns: the
                                                            // entity-1 and entity-2 positions carried over from
                                                            // k124, and the entity-3 position from i2s.
                                                            for (int i1 = 0; i1 < joinResult2; i1++) {
                                                                int idx = i1s[i1];
                                                                j12i[i1, 0] = k124[idx, 0];
                                                                j12i[i1, 1] = k124[idx, 1];
                                                                j12i[i1, 2] = i2s[i1];
                                                            }

                                                            // The third key build reads table34.data instead of
                                                            // an id array. That is entity 3's fourth component,
                                                            // found through the row positions in tables3c[3] for
                                                            // the column-2 entity-3 position, and key turns each
                                                            // component into a join key. Three columns per row
                                                            // are kept.
                                                            queryExecutor.FillReferences(ids5, joinResult2, j12i, k124, 2, table34.data, tables3c[3], key, 3);
                                                            // Matches those component-derived keys against the
                                                            // entity-4 ids, so each entity-3 row pairs with the
                                                            // entity-4 entries that match its key.
                                                            int joinResult3 = QueryExecutor.Join(ids5, joinResult2, ids4, cnt4, i1s, i2s);

                                                            // In the final rows, i4i, i4j and i4k are positions
                                                            // into ids1, ids2 and ids3 taken from k124, and i4l
                                                            // is the entity-4 position from i2s.
                                                            for (int i4 = 0; i4 < joinResult3; i4++) {
                                                                int idx = i1s[i4];
                                                                var i4i = k124[idx, 0];
                                                                var i4j = k124[idx, 1];
                                                                var i4k = k124[idx, 2];
                                                                var i4l = i2s[i4];

                                                                var id1 = ids1[i4i];
                                                                var id2 = ids2[i4j];
                                                                var id3 = ids3[i4k];

                                                                // Entity 4's id is read straight from ids4 and its
                                                                // component through tables4c[0] at the same
                                                                // position.
                                                                f(
                                                                    id1, ref table1.data[tables[0][i4i]],
                                                                    id2, ref table2.data[tables1c1i[0][i4j]],
                                                                    id3, ref tables3i.data[tables3c[0][i4k]], ref tables3j.data[tables3c[1][i4k]], ref tables3k.data[tables3c[2][i4k]], ref tables3l.data[tables3c[3][i4k]],
                                                                    ids4[i4l], ref tables4a.data[tables4c[0][i4l]]);
                                                            }
                                                        } catch (QueryExecutor.HandledException) {
                                                            throw;
                                                        } catch (Exception ex) {
                                                            queryExecutor.HandleException(ex);
                                                            throw new QueryExecutor.HandledException(ex);
                                                        } finally {
                                                            queryExecutor.ReleaseJoinIdxBuffer(k124); queryExecutor.ReleaseJoinIdxBuffer(j12i);
                                                            queryExecutor.ReleaseIdxBuffer(i2s); queryExecutor.ReleaseIdxBuffer(i1s);
                                                            queryExecutor.ReleaseIDBuffer(ids5);
                                                        }
                                                    }
                                                } catch (QueryExecutor.HandledException) {
                                                    throw;
                                                } catch (Exception ex) {
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                } finally {
                                                    // Releases all per-entity buffers and lists in
                                                    // reverse order, with sizes matching the requests.
                                                    queryExecutor.ReleaseIDBuffer(ids4); queryExecutor.ReleaseIDBuffer(ids3); queryExecutor.ReleaseIDBuffer(ids2); queryExecutor.ReleaseIDBuffer(ids1);
                                                    queryExecutor.ReleaseIdxBufferList(tables4c, 1); queryExecutor.ReleaseIdxBufferList(tables3c, 4); queryExecutor.ReleaseIdxBufferList(tables1c1i, 1); queryExecutor.ReleaseIdxBufferList(tables, 1);
                                                }
                                            }

                                            /// <summary>
                                            /// Callback for four-entity results, adding entity 4's
                                            /// id and component after those of entity 3.
                                            /// </summary>
                                            public delegate void Processor(
                                                ulong e1id, ref E1C1 e1c1,
                                                ulong e2id, ref E2C1 e2c1,
                                                ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3, ref E3C4 e3c4,
                                                ulong e4id, ref E4C1 e4c1
                                                );
                                        }
                                    }
                                }
                            }
                        }

                        public partial class Entity3JoinTo2By1<TS3> where TS3 : new() {
                            /// <summary>
                            /// A join step that links a third entity through a key read from entity
                            /// 2's first component. It holds the entity-2 component step, a table
                            /// selector and the key function.
                            /// </summary>
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c;
                            public Func<TS2, Table<E2C1>> joinTable;
                            public Func<E2C1, ulong> key;

                            public Entity3JoinTo2By1(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c, Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key) {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Picks one entity-3 component table.
                            /// </summary>
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
                                return new Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>(this, table1);
                            }

                            /// <summary>
                            /// Picks two entity-3 component tables, keeping the order table1 then
                            /// table2.
                            /// </summary>
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                return new Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }

                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                /// <summary>
                                /// Parent link to the join step, which Prepared follows to reach
                                /// the entity-2 and entity-1 steps.
                                /// </summary>
                                public Entity3JoinTo2By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;

                                public E3Components1c(Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }

                                /// <summary>
                                /// Builds the reusable runner for this three-entity chain.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Adds a fourth entity, joined by a key read from this step's E3C1
                                /// component through a table selected with joinTable from the
                                /// entity-3 state.
                                /// </summary>
                                public Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4> Join<TS4>(Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key) where TS4 : new() {
                                    return new Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>(this, joinTable, key);
                                }


                                // prepared


                                public partial class Prepared {
                                    /// <summary>
                                    /// Supplies the pooled buffers and receives reported failures.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;

                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Enumerator and id-array slots for each entity, with one slot
                                    /// per component at matching indexes.
                                    /// </summary>
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;

                                    /// <summary>
                                    /// Allocates a single slot per entity, since each entity here
                                    /// has one component, and stores each typed enumerator in its
                                    /// entity's untyped array.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c) {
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
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
