/*
 * Runs prepared multi-entity joins over component tables and hands each matched combination to a
 * callback by reference. A chain of nested generic builder classes records two things for each
 * entity: Func delegates that pick its component tables out of a state argument, and, where one
 * exists, a key selector that links the entity to an earlier one. Prepare creates a Prepared
 * object that owns reusable enumerators and id-array slots. Each Exec resolves the tables and
 * returns early if any table yields no first entry. It then gathers every entity's IDs and
 * component row indices into buffers rented from a QueryExecutor, and chains Join calls that widen
 * a table of per-entity row indices one column at a time. Exceptions other than
 * QueryExecutor.HandledException go to HandleException once and are rethrown wrapped, and every
 * rented buffer is returned in finally blocks.
 */
namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
                    public partial class E2Components2cc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new() {
                        public partial class Entity3JoinTo2By2<TS3> where TS3 : new() {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                public partial class Entity4JoinTo3By1<TS4> where TS4 : new() {
                                    public partial class E4Components1c<E4C1> where E4C1 : IComponent, new() {
                                        public partial class Entity5JoinTo1ByID<TS5> where TS5 : new() {
                                            public partial class E5Components1c<E5C1> where E5C1 : IComponent, new() {
                                                public partial class Prepared {
                                                    /// <summary>
                                                    /// Joins five entities. Entity 2 joins to entity 1 by
                                                    /// ID, entity 3 by a key read from entity 2's second
                                                    /// component, entity 4 by a key from entity 3's
                                                    /// component, and entity 5 again to entity 1 by ID.
                                                    /// Each ts argument is the state handed to that
                                                    /// entity's table delegates, and f runs once for
                                                    /// every five-way match. Every call overwrites the
                                                    /// instance's enumerators and tablesNid slots, so
                                                    /// overlapping calls on one instance would share
                                                    /// them.
                                                    /// </summary>
                                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f) {
                                                        // Walks up the parent links of the builder chain to
                                                        // reach entity 1's component stage, whose table1
                                                        // delegate maps ts1 to a table.
                                                        var e1c = e5c.parent.e4c.parent.e3c.parent.e2c.parent.e1c;
                                                        var table1 = e1c.table1(ts1);
                                                        // Slot k of tablesNid pairs with enumerator k of the
                                                        // matching eNiter array; GatherEntity receives both
                                                        // arrays together.
                                                        tables1id[0] = table1.ids;
                                                        e1c1iter.Reset(table1);
                                                        // If a table yields nothing, no combination can
                                                        // exist, so Exec returns before any buffer is rented
                                                        // and nothing needs releasing. A true result leaves
                                                        // the enumerator on its first entry when
                                                        // GatherEntity receives it through e1iter.
                                                        if (!e1c1iter.MoveNext()) {
                                                            return;
                                                        }
                                                        // Entity 2 has two component tables; each is checked
                                                        // in turn and must yield an entry before the next is
                                                        // resolved.
                                                        var e2c = e5c.parent.e4c.parent.e3c.parent.e2c;
                                                        var table2 = e2c.table1(ts2);
                                                        tables2id[0] = table2.ids;
                                                        e2c1iter.Reset(table2);
                                                        if (!e2c1iter.MoveNext()) {
                                                            return;
                                                        }
                                                        // Entity 2's E2C2 table; besides feeding f, its data
                                                        // supplies the keys for entity 3's join further
                                                        // down.
                                                        var table3 = e2c.table2(ts2);
                                                        tables2id[1] = table3.ids;
                                                        e2c2iter.Reset(table3);
                                                        if (!e2c2iter.MoveNext()) {
                                                            return;
                                                        }
                                                        // Entity 3's single component table, resolved from
                                                        // ts3.
                                                        var e3c = e5c.parent.e4c.parent.e3c;
                                                        var table4 = e3c.table1(ts3);
                                                        tables3id[0] = table4.ids;
                                                        e3c1iter.Reset(table4);
                                                        if (!e3c1iter.MoveNext()) {
                                                            return;
                                                        }
                                                        // Entity 4's table, resolved from ts4; its data
                                                        // later supplies entity 4's join keys.
                                                        var e4c = e5c.parent.e4c;
                                                        var table5 = e4c.table1(ts4);
                                                        tables4id[0] = table5.ids;
                                                        e4c1iter.Reset(table5);
                                                        if (!e4c1iter.MoveNext()) {
                                                            return;
                                                        }
                                                        // Entity 5 is the stage this Prepared belongs to, so
                                                        // its table comes from e5c directly.
                                                        var table = e5c.table1(ts5);
                                                        tables5id[0] = table.ids;
                                                        e5c1iter.Reset(table);
                                                        if (!e5c1iter.MoveNext()) {
                                                            return;
                                                        }
                                                        // Rents one index list per entity, sized to that
                                                        // entity's component count (2 for entity 2). List k
                                                        // holds, for each gathered row, the position of that
                                                        // row's k-th component in its table's data array, as
                                                        // the final f call reads table.data[idxss[k][row]].
                                                        var ___e1c1_idxss = queryExecutor.GetIdxBufferList(1);
                                                        var ___e2c_idxss = queryExecutor.GetIdxBufferList(2);
                                                        var ___e3c1_idxss = queryExecutor.GetIdxBufferList(1);
                                                        var ___e4c1_idxss = queryExecutor.GetIdxBufferList(1);
                                                        var ___e5c1_idxss = queryExecutor.GetIdxBufferList(1);
                                                        // One ID buffer per entity; gathered row r of an
                                                        // entity has its ID at position r, and later join
                                                        // indices address these buffers by that row number.
                                                        var ___e1id_base = queryExecutor.GetIDBuffer();
                                                        var ___e2id_base = queryExecutor.GetIDBuffer();
                                                        var ___e3id_base = queryExecutor.GetIDBuffer();
                                                        var ___e4id_base = queryExecutor.GetIDBuffer();
                                                        var ___e5id_base = queryExecutor.GetIDBuffer();
                                                        // Everything after renting runs inside try so the
                                                        // finally block returns every buffer even when
                                                        // gathering, joining or f throws.
                                                        try {
                                                            // GatherEntity writes an entity's gathered IDs and
                                                            // per-component indices and returns the row count;
                                                            // that count bounds every later index into those
                                                            // buffers.
                                                            var ___gathered_counts1 = QueryExecutor.GatherEntity(___e1id_base, ___e1c1_idxss, tables1id, e1iter);
                                                            var ___gathered_counts2 = QueryExecutor.GatherEntity(___e2id_base, ___e2c_idxss, tables2id, e2iter);
                                                            var ___gathered_counts3 = QueryExecutor.GatherEntity(___e3id_base, ___e3c1_idxss, tables3id, e3iter);
                                                            var ___gathered_counts4 = QueryExecutor.GatherEntity(___e4id_base, ___e4c1_idxss, tables4id, e4iter);
                                                            var ___gathered_counts5 = QueryExecutor.GatherEntity(___e5id_base, ___e5c1_idxss, tables5id, e5iter);
                                                            // The sum only decides whether the join buffers are
                                                            // rented at all; a zero total skips the whole join
                                                            // chain. Individual counts can still be zero when
                                                            // the total is positive.
                                                            var ___total_gathered_count = 0;
                                                            ___total_gathered_count += ___gathered_counts1;
                                                            ___total_gathered_count += ___gathered_counts2;
                                                            ___total_gathered_count += ___gathered_counts3;
                                                            ___total_gathered_count += ___gathered_counts4;
                                                            ___total_gathered_count += ___gathered_counts5;
                                                            if (___total_gathered_count > 0) {
                                                                // idmaps_base holds the keys for the current left
                                                                // side, joinIdx_left and joinIdx_right receive
                                                                // matched index pairs from Join, and the two 2-D
                                                                // buffers hold rows of per-entity gathered indices,
                                                                // column c being entity c+1.
                                                                var ___idmaps_base = queryExecutor.GetIDBuffer();
                                                                var ___joinIdx_left = queryExecutor.GetIdxBuffer();
                                                                var ___joinIdx_right = queryExecutor.GetIdxBuffer();
                                                                var ___joinIdxss_in = queryExecutor.GetJoinIdxBuffer();
                                                                var ___joinIdxss_out = queryExecutor.GetJoinIdxBuffer();
                                                                try {
                                                                    // Seeds the combination rows: row i has only column
                                                                    // 0, entity 1's gathered row i. With 3 gathered rows
                                                                    // the seed rows are [0], [1] and [2].
                                                                    for (int e1i = 0; e1i < ___gathered_counts1; ++e1i) {
                                                                        ___joinIdxss_in[e1i, 0] = e1i;
                                                                    }
                                                                    // FillIDReferences receives the seed rows, column 0,
                                                                    // entity 1's ids array, its index list and a final
                                                                    // argument of 1. Its idmaps_base output is the left
                                                                    // side Join compares with entity 2's gathered IDs.
                                                                    // joinIdxss_out is read with the same row numbers
                                                                    // Join reports as left indices.
                                                                    queryExecutor.FillIDReferences(___idmaps_base, ___gathered_counts1, ___joinIdxss_in, ___joinIdxss_out, 0, table1.ids, ___e1c1_idxss[0], 1);
                                                                    // Join returns the match count and, for match j,
                                                                    // leaves the left row in joinIdx_left[j] and the
                                                                    // right entity's gathered row in joinIdx_right[j].
                                                                    var ____joinCount_0 = QueryExecutor.Join(___idmaps_base, ___gathered_counts1, ___e2id_base, ___gathered_counts2, ___joinIdx_left, ___joinIdx_right);
                                                                    // Rebuilds the input rows from the matches: row j
                                                                    // copies column 0 from out row joinIdx_left[j] and
                                                                    // appends entity 2's row. For example, matches (left
                                                                    // 0, right 4) and (left 2, right 1) give rows
                                                                    // [out[0,0], 4] and [out[2,0], 1]. The in and out
                                                                    // buffers swap roles at each stage.
                                                                    for (int join_i = 0; join_i < ____joinCount_0; ++join_i) {
                                                                        int left_i = ___joinIdx_left[join_i];
                                                                        ___joinIdxss_in[join_i, 0] = ___joinIdxss_out[left_i, 0];
                                                                        ___joinIdxss_in[join_i, 1] = ___joinIdx_right[join_i];
                                                                    }
                                                                    // Entity 3's keys come from entity 2's E2C2
                                                                    // component. Column 1 selects entity 2's row,
                                                                    // e2c_idxss[1] maps it into table3.data, and
                                                                    // e3c.parent.key reads a ulong from that component.
                                                                    // The final argument, 2, equals the number of
                                                                    // columns filled so far.
                                                                    queryExecutor.FillReferences(___idmaps_base, ____joinCount_0, ___joinIdxss_in, ___joinIdxss_out, 1, table3.data, ___e2c_idxss[1], e3c.parent.key, 2);
                                                                    // Matches those keys against entity 3's gathered
                                                                    // IDs; the match count can shrink or grow relative
                                                                    // to the previous stage.
                                                                    var ____joinCount_1 = QueryExecutor.Join(___idmaps_base, ____joinCount_0, ___e3id_base, ___gathered_counts3, ___joinIdx_left, ___joinIdx_right);
                                                                    // Carries both existing columns over from the
                                                                    // matched out row and appends entity 3's row as
                                                                    // column 2.
                                                                    for (int join_i = 0; join_i < ____joinCount_1; ++join_i) {
                                                                        int left_i = ___joinIdx_left[join_i];
                                                                        ___joinIdxss_in[join_i, 0] = ___joinIdxss_out[left_i, 0];
                                                                        ___joinIdxss_in[join_i, 1] = ___joinIdxss_out[left_i, 1];
                                                                        ___joinIdxss_in[join_i, 2] = ___joinIdx_right[join_i];
                                                                    }
                                                                    // Entity 4's keys come from entity 3's E3C1
                                                                    // component, reached through column 2, e3c1_idxss[0]
                                                                    // and table4.data, with e4c.parent.key as the
                                                                    // selector; rows are now 3 columns wide.
                                                                    queryExecutor.FillReferences(___idmaps_base, ____joinCount_1, ___joinIdxss_in, ___joinIdxss_out, 2, table4.data, ___e3c1_idxss[0], e4c.parent.key, 3);
                                                                    var ____joinCount_2 = QueryExecutor.Join(___idmaps_base, ____joinCount_1, ___e4id_base, ___gathered_counts4, ___joinIdx_left, ___joinIdx_right);
                                                                    // Same widening step: three carried columns plus
                                                                    // entity 4's row in column 3.
                                                                    for (int join_i = 0; join_i < ____joinCount_2; ++join_i) {
                                                                        int left_i = ___joinIdx_left[join_i];
                                                                        ___joinIdxss_in[join_i, 0] = ___joinIdxss_out[left_i, 0];
                                                                        ___joinIdxss_in[join_i, 1] = ___joinIdxss_out[left_i, 1];
                                                                        ___joinIdxss_in[join_i, 2] = ___joinIdxss_out[left_i, 2];
                                                                        ___joinIdxss_in[join_i, 3] = ___joinIdx_right[join_i];
                                                                    }
                                                                    // Entity 5 joins to entity 1 by ID, not to entity 4,
                                                                    // so keys are refilled from column 0 using
                                                                    // table1.ids and entity 1's index list, over rows
                                                                    // now four columns wide.
                                                                    queryExecutor.FillIDReferences(___idmaps_base, ____joinCount_2, ___joinIdxss_in, ___joinIdxss_out, 0, table1.ids, ___e1c1_idxss[0], 4);
                                                                    var ____joinCount_3 = QueryExecutor.Join(___idmaps_base, ____joinCount_2, ___e5id_base, ___gathered_counts5, ___joinIdx_left, ___joinIdx_right);
                                                                    // The last stage builds no further rows; it reads
                                                                    // the four stored columns plus entity 5's matched
                                                                    // row and calls f.
                                                                    for (int join_i = 0; join_i < ____joinCount_3; ++join_i) {
                                                                        int left_i = ___joinIdx_left[join_i];
                                                                        int ___joinIdx0 = ___joinIdxss_out[left_i, 0];
                                                                        int ___joinIdx1 = ___joinIdxss_out[left_i, 1];
                                                                        int ___joinIdx2 = ___joinIdxss_out[left_i, 2];
                                                                        int ___joinIdx3 = ___joinIdxss_out[left_i, 3];
                                                                        int ___joinIdx4 = ___joinIdx_right[join_i];
                                                                        // IDs come straight from the ID buffers, while each
                                                                        // component goes through idxss[k] to its slot in the
                                                                        // table's data and is passed by ref. Writes f makes
                                                                        // to those parameters therefore change the stored
                                                                        // components.
                                                                        f(___e1id_base[___joinIdx0], ref table1.data[___e1c1_idxss[0][___joinIdx0]], ___e2id_base[___joinIdx1], ref table2.data[___e2c_idxss[0][___joinIdx1]], ref table3.data[___e2c_idxss[1][___joinIdx1]], ___e3id_base[___joinIdx2], ref table4.data[___e3c1_idxss[0][___joinIdx2]], ___e4id_base[___joinIdx3], ref table5.data[___e4c1_idxss[0][___joinIdx3]], ___e5id_base[___joinIdx4], ref table.data[___e5c1_idxss[0][___joinIdx4]]);
                                                                    }
                                                                } catch (QueryExecutor.HandledException) {
                                                                    // HandledException is rethrown as is, so an
                                                                    // exception the inner handler already passed to
                                                                    // HandleException is not passed again by the outer
                                                                    // handler.
                                                                    throw;
                                                                } catch (System.Exception e) {
                                                                    // Any other exception, including one thrown by f, is
                                                                    // reported once, then wrapped so the outer handler
                                                                    // lets it through.
                                                                    queryExecutor.HandleException(e);
                                                                    throw new QueryExecutor.HandledException(e);
                                                                } finally {
                                                                    // Join buffers are returned in reverse order of
                                                                    // renting, whether the stages finished or threw.
                                                                    queryExecutor.ReleaseJoinIdxBuffer(___joinIdxss_out);
                                                                    queryExecutor.ReleaseJoinIdxBuffer(___joinIdxss_in);
                                                                    queryExecutor.ReleaseIdxBuffer(___joinIdx_right);
                                                                    queryExecutor.ReleaseIdxBuffer(___joinIdx_left);
                                                                    queryExecutor.ReleaseIDBuffer(___idmaps_base);
                                                                }
                                                            }
                                                        } catch (QueryExecutor.HandledException) {
                                                            // Lets an already reported exception pass without a
                                                            // second HandleException call.
                                                            throw;
                                                        } catch (System.Exception e) {
                                                            // Covers failures during gathering or while renting
                                                            // the join buffers, which the inner handler does not
                                                            // see.
                                                            queryExecutor.HandleException(e);
                                                            throw new QueryExecutor.HandledException(e);
                                                        } finally {
                                                            // Returns the ID buffers and then the index lists;
                                                            // each list is released with the same width it was
                                                            // rented with.
                                                            queryExecutor.ReleaseIDBuffer(___e5id_base);
                                                            queryExecutor.ReleaseIDBuffer(___e4id_base);
                                                            queryExecutor.ReleaseIDBuffer(___e3id_base);
                                                            queryExecutor.ReleaseIDBuffer(___e2id_base);
                                                            queryExecutor.ReleaseIDBuffer(___e1id_base);
                                                            queryExecutor.ReleaseIdxBufferList(___e5c1_idxss, 1);
                                                            queryExecutor.ReleaseIdxBufferList(___e4c1_idxss, 1);
                                                            queryExecutor.ReleaseIdxBufferList(___e3c1_idxss, 1);
                                                            queryExecutor.ReleaseIdxBufferList(___e2c_idxss, 2);
                                                            queryExecutor.ReleaseIdxBufferList(___e1c1_idxss, 1);
                                                        }
                                                    }
                                                    /// <summary>
                                                    /// Callback for one joined combination: each entity's
                                                    /// ID followed by refs to that entity's components,
                                                    /// in entity order and then in component order.
                                                    /// </summary>
                                                    public delegate void Processor(
                                                        ulong e1id, ref E1C1 e1c1,
                                                        ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2,
                                                        ulong e3id, ref E3C1 e3c1,
                                                        ulong e4id, ref E4C1 e4c1,
                                                        ulong e5id, ref E5C1 e5c1
                                                    );
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    public partial class E2Components3ccc<E2C1, E2C2, E2C3>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new() {
                        /// <summary>
                        /// Prepared form of a two-entity query in which entity 2, with three
                        /// components, joins to entity 1 by ID. The constructor builds one
                        /// enumerator per component table and the matching id slots once, and every
                        /// Exec call reuses them.
                        /// </summary>
                        public class Prepared {
                            /// <summary>
                            /// Supplies the pooled buffers and the exception reporting used by
                            /// Exec.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
                            /// <summary>
                            /// Enumerator array handed to GatherEntity for entity 1; slot k pairs
                            /// with tables1id[k].
                            /// </summary>
                            private System.Collections.Generic.IEnumerator<int>[] e1iter;
                            /// <summary>
                            /// Refilled on each Exec with the ids array of each resolved entity 1
                            /// table.
                            /// </summary>
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            /// <summary>
                            /// Entity 2's three enumerators, in E2C1, E2C2, E2C3 order, matching
                            /// tables2id and the index-list slots read in Exec.
                            /// </summary>
                            private System.Collections.Generic.IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;
                            /// <summary>
                            /// Array sizes equal each entity's component count: 1 for entity 1 and
                            /// 3 for entity 2. The enumerators are created here, so Exec only
                            /// resets them.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components3ccc<E2C1, E2C2, E2C3> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                                tables1id = new ulong[1][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e2iter = new System.Collections.Generic.IEnumerator<int>[3];
                                tables2id = new ulong[3][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                e2iter[2] = e2c3iter;
                            }
                            /// <summary>
                            /// Resolves entity 1's table from ts1 and entity 2's three tables from
                            /// ts2, and returns early if any yields no first entry. It then gathers
                            /// both entities, joins entity 2 to entity 1 by ID and calls f once per
                            /// match.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f) {
                                var e1c = e2c.parent.e1c;
                                var table1 = e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext()) {
                                    return;
                                }
                                // All three of entity 2's tables are resolved from the same ts2,
                                // each through its own delegate.
                                var table2 = e2c.table1(ts2);
                                tables2id[0] = table2.ids;
                                e2c1iter.Reset(table2);
                                if (!e2c1iter.MoveNext()) {
                                    return;
                                }
                                var table3 = e2c.table2(ts2);
                                tables2id[1] = table3.ids;
                                e2c2iter.Reset(table3);
                                if (!e2c2iter.MoveNext()) {
                                    return;
                                }
                                // E2C3 table; it fills slot 2 of tables2id and of the index list.
                                var table4 = e2c.table3(ts2);
                                tables2id[2] = table4.ids;
                                e2c3iter.Reset(table4);
                                if (!e2c3iter.MoveNext()) {
                                    return;
                                }
                                // Widths 1 and 3 follow the component counts and must match the
                                // widths passed on release.
                                var ___e1c1_idxss = queryExecutor.GetIdxBufferList(1);
                                var ___e2c_idxss = queryExecutor.GetIdxBufferList(3);
                                var ___e1id_base = queryExecutor.GetIDBuffer();
                                var ___e2id_base = queryExecutor.GetIDBuffer();
                                try {
                                    var ___gathered_counts1 = QueryExecutor.GatherEntity(___e1id_base, ___e1c1_idxss, tables1id, e1iter);
                                    var ___gathered_counts2 = QueryExecutor.GatherEntity(___e2id_base, ___e2c_idxss, tables2id, e2iter);
                                    var ___total_gathered_count = 0;
                                    ___total_gathered_count += ___gathered_counts1;
                                    ___total_gathered_count += ___gathered_counts2;
                                    // A zero total skips the join buffers entirely.
                                    if (___total_gathered_count > 0) {
                                        var ___idmaps_base = queryExecutor.GetIDBuffer();
                                        var ___joinIdx_left = queryExecutor.GetIdxBuffer();
                                        var ___joinIdx_right = queryExecutor.GetIdxBuffer();
                                        var ___joinIdxss_in = queryExecutor.GetJoinIdxBuffer();
                                        var ___joinIdxss_out = queryExecutor.GetJoinIdxBuffer();
                                        try {
                                            // Seed rows hold entity 1's gathered row numbers
                                            // 0..count-1 in column 0.
                                            for (int e1i = 0; e1i < ___gathered_counts1; ++e1i) {
                                                ___joinIdxss_in[e1i, 0] = e1i;
                                            }
                                            // Keys are built from entity 1's ids through column 0,
                                            // matching the by-ID link to entity 2.
                                            queryExecutor.FillIDReferences(___idmaps_base, ___gathered_counts1, ___joinIdxss_in, ___joinIdxss_out, 0, table1.ids, ___e1c1_idxss[0], 1);
                                            var ____joinCount_0 = QueryExecutor.Join(___idmaps_base, ___gathered_counts1, ___e2id_base, ___gathered_counts2, ___joinIdx_left, ___joinIdx_right);
                                            // With only one join stage, each match feeds f
                                            // directly instead of widening the rows.
                                            for (int join_i = 0; join_i < ____joinCount_0; ++join_i) {
                                                int left_i = ___joinIdx_left[join_i];
                                                int ___joinIdx0 = ___joinIdxss_out[left_i, 0];
                                                int ___joinIdx1 = ___joinIdx_right[join_i];
                                                // Entity 2's three components share one gathered
                                                // row, joinIdx1, mapped through e2c_idxss[0..2] into
                                                // table2, table3 and table4.
                                                f(___e1id_base[___joinIdx0], ref table1.data[___e1c1_idxss[0][___joinIdx0]], ___e2id_base[___joinIdx1], ref table2.data[___e2c_idxss[0][___joinIdx1]], ref table3.data[___e2c_idxss[1][___joinIdx1]], ref table4.data[___e2c_idxss[2][___joinIdx1]]);
                                            }
                                        } catch (QueryExecutor.HandledException) {
                                            // Already reported; passed through unchanged.
                                            throw;
                                        } catch (System.Exception e) {
                                            // Reported once, then wrapped so the outer catch does
                                            // not report it again.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            // Returned whether or not the join loop threw.
                                            queryExecutor.ReleaseJoinIdxBuffer(___joinIdxss_out);
                                            queryExecutor.ReleaseJoinIdxBuffer(___joinIdxss_in);
                                            queryExecutor.ReleaseIdxBuffer(___joinIdx_right);
                                            queryExecutor.ReleaseIdxBuffer(___joinIdx_left);
                                            queryExecutor.ReleaseIDBuffer(___idmaps_base);
                                        }
                                    }
                                } catch (QueryExecutor.HandledException) {
                                    throw;
                                } catch (System.Exception e) {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                } finally {
                                    // Releases the ID buffers and index lists rented before the
                                    // outer try.
                                    queryExecutor.ReleaseIDBuffer(___e2id_base);
                                    queryExecutor.ReleaseIDBuffer(___e1id_base);
                                    queryExecutor.ReleaseIdxBufferList(___e2c_idxss, 3);
                                    queryExecutor.ReleaseIdxBufferList(___e1c1_idxss, 1);
                                }
                            }
                            /// <summary>
                            /// Callback receiving entity 1's ID and component, then entity 2's ID
                            /// and its three components, all components by ref.
                            /// </summary>
                            public delegate void Processor(
                                ulong e1id, ref E1C1 e1c1,
                                ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3
                            );
                        }
                        /// <summary>
                        /// Table selectors: each maps the entity 2 state argument to one component
                        /// table; table1 to table3 line up with E2C1 to E2C3 and with the Processor
                        /// parameters.
                        /// </summary>
                        public System.Func<TS2, Table<E2C2>> table2;
                        public System.Func<TS2, Table<E2C3>> table3;
                        /// <summary>
                        /// Link back to the stage holding entity 1's components, which Prepared
                        /// reaches as parent.e1c.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2> parent;
                        public System.Func<TS2, Table<E2C1>> table1;
                        /// <summary>
                        /// Stores the parent link and the three selectors; nothing is resolved
                        /// until Exec supplies a TS2 value.
                        /// </summary>
                        public E2Components3ccc(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2> parent, System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3) {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                        }
                        /// <summary>
                        /// Binds this stage to a QueryExecutor; the result can run Exec repeatedly.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor) {
                            return new Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Starts entity 3, linked to entity 2 through key applied to E2C3
                        /// components; the next stage's Prepared reads this selector as
                        /// e3c.parent.key.
                        /// </summary>
                        public Entity3JoinTo2By3<TS3> Join<TS3>(System.Func<TS2, Table<E2C3>> joinTable, System.Func<E2C3, ulong> key) where TS3 : new() {
                            return new Entity3JoinTo2By3<TS3>(this, joinTable, key);
                        }
                        public partial class Entity3JoinTo2By3<TS3> where TS3 : new() {
                            /// <summary>
                            /// Previous stage, through which entity 3's Prepared reaches entity 2's
                            /// and then entity 1's tables.
                            /// </summary>
                            public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
                            public System.Func<TS2, Table<E2C3>> joinTable;
                            /// <summary>
                            /// Maps an E2C3 component of entity 2 to the ulong that entity 3's
                            /// gathered IDs are matched against.
                            /// </summary>
                            public System.Func<E2C3, ulong> key;
                            public Entity3JoinTo2By3(E2Components3ccc<E2C1, E2C2, E2C3> e2c, System.Func<TS2, Table<E2C3>> joinTable, System.Func<E2C3, ulong> key) {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }
                            /// <summary>
                            /// Gives entity 3 one component table, selected from TS3 state.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(System.Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
                                return new E3Components1c<E3C1>(this, table1);
                            }
                            /// <summary>
                            /// Gives entity 3 two component tables, both selected from the same TS3
                            /// state.
                            /// </summary>
                            public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                /// <summary>
                                /// Join stage that supplies entity 3's key selector to Prepared.
                                /// </summary>
                                public Entity3JoinTo2By3<TS3> parent;
                                public System.Func<TS3, Table<E3C1>> table1;
                                public E3Components1c(Entity3JoinTo2By3<TS3> parent, System.Func<TS3, Table<E3C1>> table1) {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                                /// <summary>
                                /// Prepares the three-entity query ending at entity 3.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Starts entity 4, linked to entity 3 through key applied to its
                                /// E3C1 component.
                                /// </summary>
                                public Entity4JoinTo3By1<TS4> Join<TS4>(System.Func<TS3, Table<E3C1>> joinTable, System.Func<E3C1, ulong> key) where TS4 : new() {
                                    return new Entity4JoinTo3By1<TS4>(this, joinTable, key);
                                }
                                /// <summary>
                                /// Prepared form of a three-entity query: entity 2 joins entity 1
                                /// by ID, and entity 3 joins entity 2 by a key from entity 2's E2C3
                                /// component. Its enumerators and id slots are built once and
                                /// reused on every Exec.
                                /// </summary>
                                public class Prepared {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    private System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    private ulong[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    private ulong[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private IndexEnumerator<E2C2> e2c2iter;
                                    private IndexEnumerator<E2C3> e2c3iter;
                                    private System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    private ulong[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;
                                    /// <summary>
                                    /// Reaches entity 2's and entity 1's stages through the parent
                                    /// links so the enumerator arrays can be sized 1, 3 and 1.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables1id = new ulong[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new System.Collections.Generic.IEnumerator<int>[3];
                                        tables2id = new ulong[3][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        e2iter[2] = e2c3iter;
                                        e3iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }
                                    /// <summary>
                                    /// Same early-return checks as the other Exec methods, then two
                                    /// join stages: entity 2 to entity 1 by ID, then entity 3 to
                                    /// entity 2 by key; f runs for each three-way match.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) {
                                            return;
                                        }
                                        var table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) {
                                            return;
                                        }
                                        var table3 = e2c.table2(ts2);
                                        tables2id[1] = table3.ids;
                                        e2c2iter.Reset(table3);
                                        if (!e2c2iter.MoveNext()) {
                                            return;
                                        }
                                        var table4 = e2c.table3(ts2);
                                        tables2id[2] = table4.ids;
                                        e2c3iter.Reset(table4);
                                        if (!e2c3iter.MoveNext()) {
                                            return;
                                        }
                                        // Entity 3's table, resolved from ts3.
                                        var table5 = e3c.table1(ts3);
                                        tables3id[0] = table5.ids;
                                        e3c1iter.Reset(table5);
                                        if (!e3c1iter.MoveNext()) {
                                            return;
                                        }
                                        // Widths 1, 3 and 1 follow the component counts of
                                        // entities 1, 2 and 3.
                                        var ___e1c1_idxss = queryExecutor.GetIdxBufferList(1);
                                        var ___e2c_idxss = queryExecutor.GetIdxBufferList(3);
                                        var ___e3c1_idxss = queryExecutor.GetIdxBufferList(1);
                                        var ___e1id_base = queryExecutor.GetIDBuffer();
                                        var ___e2id_base = queryExecutor.GetIDBuffer();
                                        var ___e3id_base = queryExecutor.GetIDBuffer();
                                        try {
                                            var ___gathered_counts1 = QueryExecutor.GatherEntity(___e1id_base, ___e1c1_idxss, tables1id, e1iter);
                                            var ___gathered_counts2 = QueryExecutor.GatherEntity(___e2id_base, ___e2c_idxss, tables2id, e2iter);
                                            var ___gathered_counts3 = QueryExecutor.GatherEntity(___e3id_base, ___e3c1_idxss, tables3id, e3iter);
                                            var ___total_gathered_count = 0;
                                            ___total_gathered_count += ___gathered_counts1;
                                            ___total_gathered_count += ___gathered_counts2;
                                            ___total_gathered_count += ___gathered_counts3;
                                            if (___total_gathered_count > 0) {
                                                var ___idmaps_base = queryExecutor.GetIDBuffer();
                                                var ___joinIdx_left = queryExecutor.GetIdxBuffer();
                                                var ___joinIdx_right = queryExecutor.GetIdxBuffer();
                                                var ___joinIdxss_in = queryExecutor.GetJoinIdxBuffer();
                                                var ___joinIdxss_out = queryExecutor.GetJoinIdxBuffer();
                                                try {
                                                    // Seed rows: column 0 holds entity 1's gathered row
                                                    // numbers.
                                                    for (int e1i = 0; e1i < ___gathered_counts1; ++e1i) {
                                                        ___joinIdxss_in[e1i, 0] = e1i;
                                                    }
                                                    // First stage keys are entity 1's IDs, for the by-ID
                                                    // link to entity 2.
                                                    queryExecutor.FillIDReferences(___idmaps_base, ___gathered_counts1, ___joinIdxss_in, ___joinIdxss_out, 0, table1.ids, ___e1c1_idxss[0], 1);
                                                    var ____joinCount_0 = QueryExecutor.Join(___idmaps_base, ___gathered_counts1, ___e2id_base, ___gathered_counts2, ___joinIdx_left, ___joinIdx_right);
                                                    for (int join_i = 0; join_i < ____joinCount_0; ++join_i) {
                                                        int left_i = ___joinIdx_left[join_i];
                                                        ___joinIdxss_in[join_i, 0] = ___joinIdxss_out[left_i, 0];
                                                        ___joinIdxss_in[join_i, 1] = ___joinIdx_right[join_i];
                                                    }
                                                    // Entity 3's keys come from entity 2's E2C3
                                                    // component: column 1 selects entity 2's row,
                                                    // e2c_idxss[2] maps it into table4.data, and the
                                                    // selector is the one given to Join on entity 2's
                                                    // stage.
                                                    queryExecutor.FillReferences(___idmaps_base, ____joinCount_0, ___joinIdxss_in, ___joinIdxss_out, 1, table4.data, ___e2c_idxss[2], e3c.parent.key, 2);
                                                    var ____joinCount_1 = QueryExecutor.Join(___idmaps_base, ____joinCount_0, ___e3id_base, ___gathered_counts3, ___joinIdx_left, ___joinIdx_right);
                                                    // Last stage: the two carried columns plus entity
                                                    // 3's matched row address the data passed to f.
                                                    for (int join_i = 0; join_i < ____joinCount_1; ++join_i) {
                                                        int left_i = ___joinIdx_left[join_i];
                                                        int ___joinIdx0 = ___joinIdxss_out[left_i, 0];
                                                        int ___joinIdx1 = ___joinIdxss_out[left_i, 1];
                                                        int ___joinIdx2 = ___joinIdx_right[join_i];
                                                        // Entity 2's three components all use joinIdx1;
                                                        // entity 3's component comes from table5 through
                                                        // e3c1_idxss[0].
                                                        f(___e1id_base[___joinIdx0], ref table1.data[___e1c1_idxss[0][___joinIdx0]], ___e2id_base[___joinIdx1], ref table2.data[___e2c_idxss[0][___joinIdx1]], ref table3.data[___e2c_idxss[1][___joinIdx1]], ref table4.data[___e2c_idxss[2][___joinIdx1]], ___e3id_base[___joinIdx2], ref table5.data[___e3c1_idxss[0][___joinIdx2]]);
                                                    }
                                                } catch (QueryExecutor.HandledException) {
                                                    throw;
                                                } catch (System.Exception e) {
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                } finally {
                                                    queryExecutor.ReleaseJoinIdxBuffer(___joinIdxss_out);
                                                    queryExecutor.ReleaseJoinIdxBuffer(___joinIdxss_in);
                                                    queryExecutor.ReleaseIdxBuffer(___joinIdx_right);
                                                    queryExecutor.ReleaseIdxBuffer(___joinIdx_left);
                                                    queryExecutor.ReleaseIDBuffer(___idmaps_base);
                                                }
                                            }
                                        } catch (QueryExecutor.HandledException) {
                                            throw;
                                        } catch (System.Exception e) {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            queryExecutor.ReleaseIDBuffer(___e3id_base);
                                            queryExecutor.ReleaseIDBuffer(___e2id_base);
                                            queryExecutor.ReleaseIDBuffer(___e1id_base);
                                            queryExecutor.ReleaseIdxBufferList(___e3c1_idxss, 1);
                                            queryExecutor.ReleaseIdxBufferList(___e2c_idxss, 3);
                                            queryExecutor.ReleaseIdxBufferList(___e1c1_idxss, 1);
                                        }
                                    }
                                    /// <summary>
                                    /// Callback with entity 1's, entity 2's and entity 3's IDs,
                                    /// each followed by refs to that entity's components.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1,
                                        ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3,
                                        ulong e3id, ref E3C1 e3c1
                                    );
                                }
                                public partial class Entity4JoinTo3By1<TS4> where TS4 : new() {
                                    /// <summary>
                                    /// Stage holding entity 3's components, the left side of entity
                                    /// 4's join.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Selects, from TS3 state, the E3C1 table whose components
                                    /// carry entity 4's join keys.
                                    /// </summary>
                                    public System.Func<TS3, Table<E3C1>> joinTable;
                                    /// <summary>
                                    /// Maps an E3C1 component to the ulong matched against entity
                                    /// 4's gathered IDs.
                                    /// </summary>
                                    public System.Func<E3C1, ulong> key;
                                    /// <summary>
                                    /// Only stores its arguments; no tables are resolved here.
                                    /// </summary>
                                    public Entity4JoinTo3By1(E3Components1c<E3C1> e3c, System.Func<TS3, Table<E3C1>> joinTable, System.Func<E3C1, ulong> key) {
                                        this.e3c = e3c;
                                        this.joinTable = joinTable;
                                        this.key = key;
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
