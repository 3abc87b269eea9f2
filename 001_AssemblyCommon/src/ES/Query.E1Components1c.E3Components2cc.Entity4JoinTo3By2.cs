/*
 * Runs prepared join queries over component tables through nested Query builder types. Each level
 * names an entity, the tables its components come from and, for entities after the first, a key
 * function that links them to an earlier entity. Builders point to their parents, and Prepare
 * binds a builder to a QueryExecutor, giving a Prepared object that keeps its iterators and
 * id-array slots between calls. Exec fetches the tables level by level and returns early if any is
 * empty. It then gathers each level's entity ids and data indexes into borrowed buffers, joins the
 * levels one at a time by key, and calls the Processor for each joined row with ref access to the
 * components. Borrowed buffers go back to the executor in finally blocks, and an exception that is
 * not yet a HandledException is passed to the executor once and then wrapped.
 */
namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new() {
                    public partial class E2Components3ccc<E2C1, E2C2, E2C3> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() {
                        public partial class Entity3JoinTo1By1<TS3> where TS3 : new() {
                            public partial class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                public partial class Prepared {
                                    /// <summary>
                                    /// Runs the three-entity query and calls f once for each row
                                    /// that survives both joins: entity 2 is matched to entity 1,
                                    /// then entity 3 is matched to the same entity-1 row. Nothing
                                    /// is returned. The only effects are the calls to f and
                                    /// whatever f writes through its ref arguments. The table slots
                                    /// and iterators it uses are fields of this Prepared instance,
                                    /// so each call overwrites the values left by the previous one.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Prepared.Processor f) {
                                        // Walks up the parent links from the level-3 builder to
                                        // reach the level-2 and level-1 builders, whose table
                                        // selectors and join keys are needed below.
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3> e2c = e3c.parent.e2c;
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                        // Each table comes from its level's own context argument.
                                        // Its ids array is stored in the slot GatherEntity reads,
                                        // and its iterator is reset onto it before any gathering
                                        // starts.
                                        Table<E1C1> q11 = e1c.table1.Invoke(ts1);
                                        tables1id[0] = q11.ids;
                                        e1c1iter.Reset(q11);
                                        // An empty table means no row can match, so Exec returns
                                        // before any buffer is borrowed. There is nothing to
                                        // release and f is never called.
                                        if (!e1c1iter.MoveNext()) { return; }
                                        Table<E2C1> q21 = e2c.table1.Invoke(ts2);
                                        tables2id[0] = q21.ids;
                                        e2c1iter.Reset(q21);
                                        if (!e2c1iter.MoveNext()) { return; }
                                        Table<E2C2> q22 = e2c.table2.Invoke(ts2);
                                        tables2id[1] = q22.ids;
                                        e2c2iter.Reset(q22);
                                        if (!e2c2iter.MoveNext()) { return; }
                                        Table<E2C3> q23 = e2c.table3.Invoke(ts2);
                                        tables2id[2] = q23.ids;
                                        e2c3iter.Reset(q23);
                                        if (!e2c3iter.MoveNext()) { return; }
                                        Table<E3C1> q31 = e3c.table1.Invoke(ts3);
                                        tables3id[0] = q31.ids;
                                        e3c1iter.Reset(q31);
                                        if (!e3c1iter.MoveNext()) { return; }
                                        Table<E3C2> q32 = e3c.table2.Invoke(ts3);
                                        tables3id[1] = q32.ids;
                                        e3c2iter.Reset(q32);
                                        if (!e3c2iter.MoveNext()) { return; }

                                        // One index list per component table at each level (1, 3
                                        // and 2 here). As the calls to f show, e2[k][j] is the
                                        // position in the data of level 2's k-th table for the
                                        // j-th gathered level-2 entity.
                                        int[][] e1 = queryExecutor.GetIdxBufferList(1);
                                        int[][] e2 = queryExecutor.GetIdxBufferList(3);
                                        int[][] e3 = queryExecutor.GetIdxBufferList(2);

                                        // One id buffer per level. Position j in tempIds2 is the
                                        // same gathered entity as position j in each list of e2,
                                        // which is how ids and component slots are paired later.
                                        ulong[] tempIds = queryExecutor.GetIDBuffer();
                                        ulong[] tempIds2 = queryExecutor.GetIDBuffer();
                                        ulong[] tempIds3 = queryExecutor.GetIDBuffer();

                                        try {
                                            // Each count is the number of valid entries written
                                            // into that level's id buffer and index lists. Only
                                            // positions below it are read afterwards.
                                            int count = QueryExecutor.GatherEntity(tempIds, e1, tables1id, e1iter);
                                            int count2 = QueryExecutor.GatherEntity(tempIds2, e2, tables2id, e2iter);
                                            int count3 = QueryExecutor.GatherEntity(tempIds3, e3, tables3id, e3iter);
                                            // The join buffers are borrowed only when at least one
                                            // level gathered something. If level 1 gathered
                                            // nothing, the seed loop writes no rows and the joins
                                            // start from zero rows.
                                            if (count + count2 + count3 > 0) {
                                                ulong[] joinIds = queryExecutor.GetIDBuffer();
                                                int[] e1_2_idx = queryExecutor.GetIdxBuffer();
                                                int[] e1_3_idx = queryExecutor.GetIdxBuffer();
                                                // Row maps for the join. In each row, column c holds
                                                // the gathered index of entity level c+1, so after
                                                // the first join a row has (entity-1 index, entity-2
                                                // index). Two maps are used because the loops read
                                                // rows from e1_3_join while writing the next map
                                                // into e1_2_join in place.
                                                int[,] e1_2_join = queryExecutor.GetJoinIdxBuffer();
                                                int[,] e1_3_join = queryExecutor.GetJoinIdxBuffer();

                                                try {
                                                    // Seeds one row per gathered entity-1, each pointing
                                                    // at itself in column 0.
                                                    for (int i = 0; i < count; i++) {
                                                        e1_2_join[i, 0] = i;
                                                    }
                                                    // Builds the join keys for the current rows. The key
                                                    // is taken from column 0 (entity 1), reading E1C1
                                                    // through q11.data at the slot e1[0] gives, and it
                                                    // is computed with entity 2's key function. The
                                                    // final 1 is the number of filled columns.
                                                    // Afterwards joinIds holds the keys, and e1_3_join
                                                    // holds the row maps that the Join results index.
                                                    queryExecutor.FillReferences(joinIds, count, e1_2_join, e1_3_join, 0, q11.data, e1[0], e2c.parent.key, 1);
                                                    // Matches the keys against the gathered level-2 ids.
                                                    // For each result i below joinCount, e1_2_idx[i] is
                                                    // a row of e1_3_join and e1_3_idx[i] is a position
                                                    // in tempIds2.
                                                    int joinCount = QueryExecutor.Join(joinIds, count, tempIds2, count2, e1_2_idx, e1_3_idx);
                                                    // Rebuilds the row map from the matches. For
                                                    // example, if Join returns 2 with e1_2_idx = {2, 0}
                                                    // and e1_3_idx = {0, 3}, then row 0 becomes
                                                    // (e1_3_join[2,0], 0) and row 1 becomes
                                                    // (e1_3_join[0,0], 3).
                                                    for (int i = 0; i < joinCount; i++) {
                                                        int pick = e1_2_idx[i];
                                                        e1_2_join[i, 0] = e1_3_join[pick, 0];
                                                        e1_2_join[i, 1] = e1_3_idx[i];
                                                    }
                                                    // Entity 3 is keyed off entity 1 again (column 0,
                                                    // E1C1 data), this time with entity 3's key function
                                                    // and two filled columns. Because of this, e1_3_join
                                                    // rows carry both the entity-1 and entity-2 indexes
                                                    // into the final loop.
                                                    queryExecutor.FillReferences(joinIds, joinCount, e1_2_join, e1_3_join, 0, q11.data, e1[0], e3c.parent.key, 2);
                                                    int joinCount2 = QueryExecutor.Join(joinIds, joinCount, tempIds3, count3, e1_2_idx, e1_3_idx);
                                                    // Each final match gives the entity-1 and entity-2
                                                    // indexes from the picked row and the entity-3 index
                                                    // from Join's right side. Each index selects an id
                                                    // from its level's buffer and, through that level's
                                                    // index lists, a slot in each component table.
                                                    for (int i = 0; i < joinCount2; i++) {
                                                        int pick = e1_2_idx[i];
                                                        int pickId1 = e1_3_join[pick, 0];
                                                        int pickId2 = e1_3_join[pick, 1];
                                                        int pickId3 = e1_3_idx[i];
                                                        // The components are passed by ref into the tables'
                                                        // data arrays, so any assignment f makes changes the
                                                        // stored component in place.
                                                        f.Invoke(tempIds[pickId1], ref q11.data[e1[0][pickId1]], tempIds2[pickId2], ref q21.data[e2[0][pickId2]], ref q22.data[e2[1][pickId2]], ref q23.data[e2[2][pickId2]], tempIds3[pickId3], ref q31.data[e3[0][pickId3]], ref q32.data[e3[1][pickId3]]);
                                                    }
                                                } catch (QueryExecutor.HandledException) {
                                                    throw;
                                                } catch (System.Exception e) {
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally {
                                                    // Join buffers go back in the reverse order they
                                                    // were borrowed, whether the joins finished or
                                                    // threw.
                                                    queryExecutor.ReleaseJoinIdxBuffer(e1_3_join);
                                                    queryExecutor.ReleaseJoinIdxBuffer(e1_2_join);
                                                    queryExecutor.ReleaseIdxBuffer(e1_3_idx);
                                                    queryExecutor.ReleaseIdxBuffer(e1_2_idx);
                                                    queryExecutor.ReleaseIDBuffer(joinIds);
                                                }
                                            }
                                        } catch (QueryExecutor.HandledException) {
                                            throw;
                                        } catch (System.Exception e) {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally {
                                            // Id buffers and index lists are returned in reverse
                                            // order, each list with the same size it was borrowed
                                            // with (2, 3, 1).
                                            queryExecutor.ReleaseIDBuffer(tempIds3);
                                            queryExecutor.ReleaseIDBuffer(tempIds2);
                                            queryExecutor.ReleaseIDBuffer(tempIds);
                                            queryExecutor.ReleaseIdxBufferList(e3, 2);
                                            queryExecutor.ReleaseIdxBufferList(e2, 3);
                                            queryExecutor.ReleaseIdxBufferList(e1, 1);
                                        }
                                    }

                                    /// <summary>
                                    /// Callback for one joined row: each entity's id is followed by
                                    /// refs to that entity's components, in the order the tables
                                    /// were declared.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
                                }

                                /// <summary>
                                /// Builder for a fourth entity joined to entity 3 by entity 3's
                                /// second component. It keeps the level-3 builder as its parent and
                                /// the key function used during that join.
                                /// </summary>
                                public class Entity4JoinTo3By2<TS4> where TS4 : new() {
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2> e3c;
                                    public System.Func<TS3, Table<E3C2>> joinTable;
                                    /// <summary>
                                    /// Maps an entity-3 E3C2 component to the id it must match
                                    /// among the gathered entity-4 ids, as used in the last
                                    /// FillReferences call of the four-level Exec.
                                    /// </summary>
                                    public System.Func<E3C2, ulong> key;

                                    public Entity4JoinTo3By2(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2> e3c, System.Func<TS3, Table<E3C2>> joinTable, System.Func<E3C2, ulong> key) {
                                        this.e3c = e3c;
                                        this.joinTable = joinTable;
                                        this.key = key;
                                    }

                                    /// <summary>
                                    /// Names entity 4's one component table. The result keeps this
                                    /// builder as its parent.
                                    /// </summary>
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1> Components<E4C1>(System.Func<TS4, Table<E4C1>> table1) where E4C1 : IComponent, new() {
                                        return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1>(this, table1);
                                    }

                                    /// <summary>
                                    /// Level-4 builder with a single component table. It closes the
                                    /// chain and is what Prepare turns into an executable query.
                                    /// </summary>
                                    public class E4Components1c<E4C1> where E4C1 : IComponent, new() {
                                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4> parent;
                                        public System.Func<TS4, Table<E4C1>> table1;

                                        public E4Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4> parent, System.Func<TS4, Table<E4C1>> table1) {
                                            this.parent = parent;
                                            this.table1 = table1;
                                        }

                                        /// <summary>
                                        /// Binds the query to an executor. The returned Prepared
                                        /// keeps both and builds its iterators once.
                                        /// </summary>
                                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor) {
                                            return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1>.Prepared(queryExecutor, this);
                                        }

                                        /// <summary>
                                        /// Holds state that is reused across Exec calls on the
                                        /// four-entity query. For each level it keeps one typed
                                        /// iterator per component table, an array viewing them as
                                        /// IEnumerator&lt;int&gt;, and slots for the tables' id
                                        /// arrays.
                                        /// </summary>
                                        public class Prepared {
                                            public QueryExecutor queryExecutor;
                                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1> e4c;
                                            /// <summary>
                                            /// Untyped view of the level-1 iterators, handed to
                                            /// GatherEntity so it can walk tables of any component
                                            /// type the same way. The other levels follow the same
                                            /// pattern.
                                            /// </summary>
                                            private System.Collections.Generic.IEnumerator<int>[] e1iter;
                                            /// <summary>
                                            /// Filled with the current tables' ids arrays at the
                                            /// start of each Exec, one slot per component table of
                                            /// the level.
                                            /// </summary>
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
                                            private IndexEnumerator<E3C2> e3c2iter;
                                            private System.Collections.Generic.IEnumerator<int>[] e4iter;
                                            private ulong[][] tables4id;
                                            private IndexEnumerator<E4C1> e4c1iter;

                                            /// <summary>
                                            /// Allocates each level's arrays with one entry per
                                            /// component table (1, 3, 2 and 1) and registers each
                                            /// typed iterator in its level's untyped array at the
                                            /// matching position.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1> e4c) {
                                                this.queryExecutor = queryExecutor;
                                                this.e4c = e4c;
                                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2> e3c = e4c.parent.e3c;
                                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3> e2c = e3c.parent.e2c;
                                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;

                                                // Index 0 in e1iter and tables1id both refer to
                                                // E1C1's table. This alignment by position is what
                                                // lets GatherEntity pair iterators with id arrays.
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
                                                e3iter = new System.Collections.Generic.IEnumerator<int>[2];
                                                tables3id = new ulong[2][];
                                                e3c1iter = new IndexEnumerator<E3C1>();
                                                e3iter[0] = e3c1iter;
                                                e3c2iter = new IndexEnumerator<E3C2>();
                                                e3iter[1] = e3c2iter;
                                                e4iter = new System.Collections.Generic.IEnumerator<int>[1];
                                                tables4id = new ulong[1][];
                                                e4c1iter = new IndexEnumerator<E4C1>();
                                                e4iter[0] = e4c1iter;
                                            }

                                            /// <summary>
                                            /// Same flow as the three-entity Exec, plus one more
                                            /// join. After entity 2 and entity 3 are matched to
                                            /// entity 1, entity 4 is matched to each row's entity-3
                                            /// E3C2 component. f is then called once per surviving
                                            /// row.
                                            /// </summary>
                                            public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Entity4JoinTo3By2<TS4>.E4Components1c<E4C1>.Prepared.Processor f) {
                                                // Climbs from the level-4 builder through the parent
                                                // links to the level-3, level-2 and level-1
                                                // builders.
                                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2> e3c = e4c.parent.e3c;
                                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components3ccc<E2C1, E2C2, E2C3> e2c = e3c.parent.e2c;
                                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                                Table<E1C1> q11 = e1c.table1.Invoke(ts1);
                                                tables1id[0] = q11.ids;
                                                e1c1iter.Reset(q11);
                                                if (!e1c1iter.MoveNext()) { return; }
                                                Table<E2C1> q21 = e2c.table1.Invoke(ts2);
                                                tables2id[0] = q21.ids;
                                                e2c1iter.Reset(q21);
                                                if (!e2c1iter.MoveNext()) { return; }
                                                Table<E2C2> q22 = e2c.table2.Invoke(ts2);
                                                tables2id[1] = q22.ids;
                                                e2c2iter.Reset(q22);
                                                if (!e2c2iter.MoveNext()) { return; }
                                                Table<E2C3> q23 = e2c.table3.Invoke(ts2);
                                                tables2id[2] = q23.ids;
                                                e2c3iter.Reset(q23);
                                                if (!e2c3iter.MoveNext()) { return; }
                                                Table<E3C1> q31 = e3c.table1.Invoke(ts3);
                                                tables3id[0] = q31.ids;
                                                e3c1iter.Reset(q31);
                                                if (!e3c1iter.MoveNext()) { return; }
                                                Table<E3C2> q32 = e3c.table2.Invoke(ts3);
                                                tables3id[1] = q32.ids;
                                                e3c2iter.Reset(q32);
                                                if (!e3c2iter.MoveNext()) { return; }
                                                // Entity 4's table comes from the fourth context
                                                // argument. As with the other levels, an empty table
                                                // ends Exec before anything is borrowed.
                                                Table<E4C1> q41 = e4c.table1.Invoke(ts4);
                                                tables4id[0] = q41.ids;
                                                e4c1iter.Reset(q41);
                                                if (!e4c1iter.MoveNext()) { return; }

                                                // Index lists sized by component count per level.
                                                // The same sizes are passed back when they are
                                                // released.
                                                int[][] e1 = queryExecutor.GetIdxBufferList(1);
                                                int[][] e2 = queryExecutor.GetIdxBufferList(3);
                                                int[][] e3 = queryExecutor.GetIdxBufferList(2);
                                                int[][] e4 = queryExecutor.GetIdxBufferList(1);

                                                ulong[] tempIds = queryExecutor.GetIDBuffer();
                                                ulong[] tempIds2 = queryExecutor.GetIDBuffer();
                                                ulong[] tempIds3 = queryExecutor.GetIDBuffer();
                                                ulong[] tempIds4 = queryExecutor.GetIDBuffer();

                                                try {
                                                    int count = QueryExecutor.GatherEntity(tempIds, e1, tables1id, e1iter);
                                                    int count2 = QueryExecutor.GatherEntity(tempIds2, e2, tables2id, e2iter);
                                                    int count3 = QueryExecutor.GatherEntity(tempIds3, e3, tables3id, e3iter);
                                                    // Entity 4 is gathered like the others, and its
                                                    // positions in tempIds4 and e4[0] are the right-hand
                                                    // indexes of the last join.
                                                    int count4 = QueryExecutor.GatherEntity(tempIds4, e4, tables4id, e4iter);
                                                    // Join buffers are borrowed only when the gathered
                                                    // counts add up to more than zero.
                                                    if (count + count2 + count3 + count4 > 0) {
                                                        ulong[] joinIds = queryExecutor.GetIDBuffer();
                                                        int[] e1_2_idx = queryExecutor.GetIdxBuffer();
                                                        int[] e1_3_idx = queryExecutor.GetIdxBuffer();
                                                        int[,] e1_2_join = queryExecutor.GetJoinIdxBuffer();
                                                        int[,] e1_3_join = queryExecutor.GetJoinIdxBuffer();

                                                        try {
                                                            for (int i = 0; i < count; i++) {
                                                                e1_2_join[i, 0] = i;
                                                            }
                                                            // First join: level-2 keys come from entity 1's E1C1
                                                            // via entity 2's key function, over a single filled
                                                            // column.
                                                            queryExecutor.FillReferences(joinIds, count, e1_2_join, e1_3_join, 0, q11.data, e1[0], e2c.parent.key, 1);
                                                            int joinCount = QueryExecutor.Join(joinIds, count, tempIds2, count2, e1_2_idx, e1_3_idx);
                                                            for (int i = 0; i < joinCount; i++) {
                                                                int pick = e1_2_idx[i];
                                                                e1_2_join[i, 0] = e1_3_join[pick, 0];
                                                                e1_2_join[i, 1] = e1_3_idx[i];
                                                            }
                                                            // Second join: still keyed from entity 1 (column 0),
                                                            // now with entity 3's key function and two filled
                                                            // columns.
                                                            queryExecutor.FillReferences(joinIds, joinCount, e1_2_join, e1_3_join, 0, q11.data, e1[0], e3c.parent.key, 2);
                                                            int joinCount2 = QueryExecutor.Join(joinIds, joinCount, tempIds3, count3, e1_2_idx, e1_3_idx);
                                                            // Extends each matched row to three columns, copying
                                                            // entity-1 and entity-2 indexes from the picked row
                                                            // and adding the entity-3 position from Join.
                                                            for (int i = 0; i < joinCount2; i++) {
                                                                int pick = e1_2_idx[i];
                                                                e1_2_join[i, 0] = e1_3_join[pick, 0];
                                                                e1_2_join[i, 1] = e1_3_join[pick, 1];
                                                                e1_2_join[i, 2] = e1_3_idx[i];
                                                            }
                                                            // Third join: the key source switches to column 2,
                                                            // so the key is read from entity 3's E3C2 (q32.data
                                                            // through e3[1]) with entity 4's key function, over
                                                            // three filled columns.
                                                            queryExecutor.FillReferences(joinIds, joinCount2, e1_2_join, e1_3_join, 2, q32.data, e3[1], e4c.parent.key, 3);
                                                            // Matches those keys against the gathered entity-4
                                                            // ids. Each result pairs a three-column row with a
                                                            // position in tempIds4.
                                                            int joinCount3 = QueryExecutor.Join(joinIds, joinCount2, tempIds4, count4, e1_2_idx, e1_3_idx);
                                                            // Each final match gives all four gathered indexes,
                                                            // three from the picked row and the fourth from
                                                            // Join's right side.
                                                            for (int i = 0; i < joinCount3; i++) {
                                                                int pick = e1_2_idx[i];
                                                                int pickId1 = e1_3_join[pick, 0];
                                                                int pickId2 = e1_3_join[pick, 1];
                                                                int pickId3 = e1_3_join[pick, 2];
                                                                int pickId4 = e1_3_idx[i];
                                                                // All components are passed by ref into their
                                                                // tables' data arrays, so changes made by f are
                                                                // written straight into the tables.
                                                                f.Invoke(tempIds[pickId1], ref q11.data[e1[0][pickId1]], tempIds2[pickId2], ref q21.data[e2[0][pickId2]], ref q22.data[e2[1][pickId2]], ref q23.data[e2[2][pickId2]], tempIds3[pickId3], ref q31.data[e3[0][pickId3]], ref q32.data[e3[1][pickId3]], tempIds4[pickId4], ref q41.data[e4[0][pickId4]]);
                                                            }
                                                        } catch (QueryExecutor.HandledException) {
                                                            throw;
                                                        } catch (System.Exception e) {
                                                            queryExecutor.HandleException(e);
                                                            throw new QueryExecutor.HandledException(e);
                                                        }
                                                        finally {
                                                            // Join buffers are released in reverse order of
                                                            // borrowing, even when f throws.
                                                            queryExecutor.ReleaseJoinIdxBuffer(e1_3_join);
                                                            queryExecutor.ReleaseJoinIdxBuffer(e1_2_join);
                                                            queryExecutor.ReleaseIdxBuffer(e1_3_idx);
                                                            queryExecutor.ReleaseIdxBuffer(e1_2_idx);
                                                            queryExecutor.ReleaseIDBuffer(joinIds);
                                                        }
                                                    }
                                                } catch (QueryExecutor.HandledException) {
                                                    throw;
                                                } catch (System.Exception e) {
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally {
                                                    // Id buffers and index lists are released in reverse
                                                    // order, the lists with their borrowed sizes (1, 2,
                                                    // 3, 1).
                                                    queryExecutor.ReleaseIDBuffer(tempIds4);
                                                    queryExecutor.ReleaseIDBuffer(tempIds3);
                                                    queryExecutor.ReleaseIDBuffer(tempIds2);
                                                    queryExecutor.ReleaseIDBuffer(tempIds);
                                                    queryExecutor.ReleaseIdxBufferList(e4, 1);
                                                    queryExecutor.ReleaseIdxBufferList(e3, 2);
                                                    queryExecutor.ReleaseIdxBufferList(e2, 3);
                                                    queryExecutor.ReleaseIdxBufferList(e1, 1);
                                                }
                                            }

                                            /// <summary>
                                            /// Callback for one four-entity row. Each id comes
                                            /// before refs to that entity's components, in
                                            /// declaration order.
                                            /// </summary>
                                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ulong e4id, ref E4C1 e4c1);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Level-2 builder with four component tables, joined directly under entity 1.
                    /// Prepare turns it into a two-level query.
                    /// </summary>
                    public class E2Components4cccc<E2C1, E2C2, E2C3, E2C4> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() {
                        /// <summary>
                        /// The level-2 join node. Its key function links entity 2 to entity 1, and
                        /// its e1c gives the level-1 table selector.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent;
                        /// <summary>
                        /// Each selector returns one of entity 2's component tables from the
                        /// level-2 context at each Exec.
                        /// </summary>
                        public System.Func<TS2, Table<E2C1>> table1;
                        public System.Func<TS2, Table<E2C2>> table2;
                        public System.Func<TS2, Table<E2C3>> table3;
                        public System.Func<TS2, Table<E2C4>> table4;

                        public E2Components4cccc(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent, System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3, System.Func<TS2, Table<E2C4>> table4) {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                        }

                        /// <summary>
                        /// Binds this two-level query to an executor and builds the reusable
                        /// iterator state.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared Prepare(QueryExecutor queryExecutor) {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Reusable state for the two-level query: one iterator for entity 1 and
                        /// four for entity 2, plus matching id-array slots.
                        /// </summary>
                        public class Prepared {
                            public QueryExecutor queryExecutor;
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;
                            private System.Collections.Generic.IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private System.Collections.Generic.IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;
                            private IndexEnumerator<E2C4> e2c4iter;

                            /// <summary>
                            /// The level-2 arrays have four entries, one per component table, in
                            /// the same order as table1 to table4.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;

                                e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                                tables1id = new ulong[1][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e2iter = new System.Collections.Generic.IEnumerator<int>[4];
                                tables2id = new ulong[4][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                e2iter[2] = e2c3iter;
                                e2c4iter = new IndexEnumerator<E2C4>();
                                e2iter[3] = e2c4iter;
                            }

                            /// <summary>
                            /// Gathers entity 1 and entity 2, matches entity-2 ids against keys
                            /// computed from entity 1's E1C1, and calls f once per match. Nothing
                            /// is borrowed if any of the five tables is empty.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared.Processor f) {
                                Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                Table<E1C1> q11 = e1c.table1.Invoke(ts1);
                                tables1id[0] = q11.ids;
                                e1c1iter.Reset(q11);
                                if (!e1c1iter.MoveNext()) { return; }
                                Table<E2C1> q21 = e2c.table1.Invoke(ts2);
                                tables2id[0] = q21.ids;
                                e2c1iter.Reset(q21);
                                if (!e2c1iter.MoveNext()) { return; }
                                Table<E2C2> q22 = e2c.table2.Invoke(ts2);
                                tables2id[1] = q22.ids;
                                e2c2iter.Reset(q22);
                                if (!e2c2iter.MoveNext()) { return; }
                                Table<E2C3> q23 = e2c.table3.Invoke(ts2);
                                tables2id[2] = q23.ids;
                                e2c3iter.Reset(q23);
                                if (!e2c3iter.MoveNext()) { return; }
                                // The fourth table is fetched and checked like the others. If it
                                // is empty, Exec ends before gathering.
                                Table<E2C4> q24 = e2c.table4.Invoke(ts2);
                                tables2id[3] = q24.ids;
                                e2c4iter.Reset(q24);
                                if (!e2c4iter.MoveNext()) { return; }

                                // One index list for entity 1 and four for entity 2, one per
                                // component table.
                                int[][] e1 = queryExecutor.GetIdxBufferList(1);
                                int[][] e2 = queryExecutor.GetIdxBufferList(4);

                                ulong[] tempIds = queryExecutor.GetIDBuffer();
                                ulong[] tempIds2 = queryExecutor.GetIDBuffer();

                                try {
                                    int count = QueryExecutor.GatherEntity(tempIds, e1, tables1id, e1iter);
                                    int count2 = QueryExecutor.GatherEntity(tempIds2, e2, tables2id, e2iter);
                                    // The join buffers are borrowed only when something was
                                    // gathered. Only one join runs, so a single-column row map is
                                    // enough.
                                    if (count + count2 > 0) {
                                        ulong[] joinIds = queryExecutor.GetIDBuffer();
                                        int[] e1_2_idx = queryExecutor.GetIdxBuffer();
                                        int[] e1_3_idx = queryExecutor.GetIdxBuffer();
                                        int[,] e1_2_join = queryExecutor.GetJoinIdxBuffer();
                                        int[,] e1_3_join = queryExecutor.GetJoinIdxBuffer();

                                        try {
                                            for (int i = 0; i < count; i++) {
                                                e1_2_join[i, 0] = i;
                                            }
                                            // Keys come from column 0 (entity 1's E1C1) through
                                            // entity 2's key function over one filled column. The
                                            // results are read back through e1_3_join.
                                            queryExecutor.FillReferences(joinIds, count, e1_2_join, e1_3_join, 0, q11.data, e1[0], e2c.parent.key, 1);
                                            // Each result pairs a row of e1_3_join with a position
                                            // in tempIds2. The return value is the number of
                                            // pairs.
                                            int joinCount = QueryExecutor.Join(joinIds, count, tempIds2, count2, e1_2_idx, e1_3_idx);
                                            // Each match resolves the entity-1 index from the
                                            // picked row and the entity-2 index from Join's right
                                            // side, then hands f the ids and refs into all five
                                            // tables.
                                            for (int i = 0; i < joinCount; i++) {
                                                int pick = e1_2_idx[i];
                                                int pickId1 = e1_3_join[pick, 0];
                                                int pickId2 = e1_3_idx[i];
                                                f.Invoke(tempIds[pickId1], ref q11.data[e1[0][pickId1]], tempIds2[pickId2], ref q21.data[e2[0][pickId2]], ref q22.data[e2[1][pickId2]], ref q23.data[e2[2][pickId2]], ref q24.data[e2[3][pickId2]]);
                                            }
                                        } catch (QueryExecutor.HandledException) {
                                            throw;
                                        } catch (System.Exception e) {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally {
                                            // Join buffers are released in reverse order of
                                            // borrowing.
                                            queryExecutor.ReleaseJoinIdxBuffer(e1_3_join);
                                            queryExecutor.ReleaseJoinIdxBuffer(e1_2_join);
                                            queryExecutor.ReleaseIdxBuffer(e1_3_idx);
                                            queryExecutor.ReleaseIdxBuffer(e1_2_idx);
                                            queryExecutor.ReleaseIDBuffer(joinIds);
                                        }
                                    }
                                } catch (QueryExecutor.HandledException) {
                                    throw;
                                } catch (System.Exception e) {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally {
                                    // Id buffers and index lists are released in reverse order,
                                    // the lists with their borrowed sizes 4 and 1.
                                    queryExecutor.ReleaseIDBuffer(tempIds2);
                                    queryExecutor.ReleaseIDBuffer(tempIds);
                                    queryExecutor.ReleaseIdxBufferList(e2, 4);
                                    queryExecutor.ReleaseIdxBufferList(e1, 1);
                                }
                            }

                            /// <summary>
                            /// Callback for one two-entity row: entity 1's id and component, then
                            /// entity 2's id and its four components, all by ref.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4);
                        }
                    }

                    public partial class E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() where E2C5 : IComponent, new() {
                        /// <summary>
                        /// The level-2 join node, whose key function and level-1 builder serve a
                        /// query with five level-2 components.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent;
                        /// <summary>
                        /// Selectors for entity 2's five component tables, each called with the
                        /// level-2 context.
                        /// </summary>
                        public System.Func<TS2, Table<E2C1>> table1;
                        public System.Func<TS2, Table<E2C2>> table2;
                        public System.Func<TS2, Table<E2C3>> table3;
                        public System.Func<TS2, Table<E2C4>> table4;
                        public System.Func<TS2, Table<E2C5>> table5;

                        /// <summary>
                        /// Stores the parent and the five table selectors. Nothing is fetched until
                        /// a prepared query runs.
                        /// </summary>
                        public E2Components5ccccc(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent, System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3, System.Func<TS2, Table<E2C4>> table4, System.Func<TS2, Table<E2C5>> table5) {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                            this.table5 = table5;
                        }

                        /// <summary>
                        /// Binds this five-component level to an executor by creating its Prepared
                        /// counterpart.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>.Prepared Prepare(QueryExecutor queryExecutor) {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>.Prepared(queryExecutor, this);
                        }
                    }
                }
            }
        }
    }
}
