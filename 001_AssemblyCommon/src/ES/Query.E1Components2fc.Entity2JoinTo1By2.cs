/*
 * Runs join queries over component tables. A first entity set must carry two components, the first
 * of them filtered. It is joined to a second set through a ulong key read from one of its
 * components, and one variant extends the chain to a third set. The builder objects only capture
 * table selectors and key functions. Prepare binds them to a QueryExecutor and creates enumerators
 * that are reused. Exec then reads the tables from the state objects it is given, gathers entity
 * rows for each set, matches them by key and calls a Processor delegate once per match, returning
 * rented buffers in finally blocks.
 */
using System;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components2fc<E1C1, E1C2>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                /// <summary>
                /// Join step whose key comes from the first entity's second component, E1C2. The
                /// key function turns each gathered E1C2 value into a ulong, which is compared with
                /// the ids of the second entity set. Components chooses which TS2 tables the second
                /// entity must have rows in.
                /// </summary>
                public class Entity2JoinTo1By2<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// Link back to the first-entity builder; every Prepared below reaches table1,
                    /// table2 and filter1 through this field.
                    /// </summary>
                    public E1Components2fc<E1C1, E1C2> e1c;
                    public Func<TS1, Table<E1C2>> joinTable;
                    /// <summary>
                    /// Applied by FillReferences to each gathered E1C2 row; the ulongs it yields
                    /// are the left side of QueryExecutor.Join.
                    /// </summary>
                    public Func<E1C2, ulong> key;

                    public Entity2JoinTo1By2(E1Components2fc<E1C1, E1C2> e1c, Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }

                    /// <summary>
                    /// Returns a builder for a second entity that needs one component, keeping this
                    /// join step as its parent.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }

                    /// <summary>
                    /// Same as the single-component overload, but the second entity must have rows
                    /// in both selected tables.
                    /// </summary>
                    public E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
                    }

                    /// <summary>
                    /// Second entity set that needs a single component E2C1. Prepare makes the
                    /// two-way join executable, and Join adds a third set keyed from this entity's
                    /// E2C1.
                    /// </summary>
                    public class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Prepared follows parent.e1c to the first-entity selectors and reads
                        /// parent.key as the join key.
                        /// </summary>
                        public Entity2JoinTo1By2<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;

                        public E2Components1c(Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        /// <summary>
                        /// Each call builds a new Prepared with its own enumerators. The result can
                        /// be reused across Exec calls because Exec resets every enumerator from
                        /// freshly fetched tables.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// The key maps each second-entity E2C1 value to the ulong matched against
                        /// third-entity ids in Entity3JoinTo2By1's Prepared.
                        /// </summary>
                        public Entity3JoinTo2By1<TS3> Join<TS3>(Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo2By1<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Executable two-way join. Its enumerators and id-array slots are created
                        /// once in the constructor and overwritten by every Exec, so one instance
                        /// holds the state of one Exec at a time.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;
                            /// <summary>
                            /// e1iter and tables1id are parallel arrays: slot 0 holds the E1C1
                            /// enumerator and ids, slot 1 the E1C2 ones. GatherEntity receives
                            /// both, and e1idx comes back in the same slot order.
                            /// </summary>
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            /// <summary>
                            /// Only the first component's enumerator carries the builder's filter1;
                            /// the E1C2 and E2C1 enumerators are plain IndexEnumerator instances
                            /// with no filter.
                            /// </summary>
                            private FilteredIndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;

                            public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                E1Components2fc<E1C1, E1C2> e1 = e2c.parent.e1c;

                                // Sizes equal the number of component tables per entity, 2 for the
                                // first and 1 for the second. Exec rents and releases index-buffer
                                // lists with these same counts.
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new FilteredIndexEnumerator<E1C1>(e1.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// ts1 supplies the first-entity tables and ts2 the second-entity
                            /// table. Each component is passed to f by ref to an element of its
                            /// table's data array, so any assignment made inside f changes the
                            /// stored component.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                E1Components2fc<E1C1, E1C2> e1 = e2c.parent.e1c;

                                // For each table in turn: fetch it, publish its ids array in the
                                // slot, reset the enumerator and advance it once. If a table
                                // yields nothing, Exec returns before renting any buffer, so
                                // nothing needs releasing. Otherwise the enumerators reach
                                // GatherEntity already positioned on their first entry.
                                Table<E1C1> e1c1table = e1.table1(ts1);
                                tables1id[0] = e1c1table.ids;
                                e1c1iter.Reset(e1c1table);
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }

                                Table<E1C2> e1c2table = e1.table2(ts1);
                                tables1id[1] = e1c2table.ids;
                                e1c2iter.Reset(e1c2table);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }

                                Table<E2C1> e2c1table = e2c.table1(ts2);
                                tables2id[0] = e2c1table.ids;
                                e2c1iter.Reset(e2c1table);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }

                                // Rented buffers are returned in the outer finally; the list
                                // counts 2 and 1 must stay equal to those passed to
                                // ReleaseIdxBufferList.
                                int[][] e1idx = queryExecutor.GetIdxBufferList(2);
                                int[][] e2idx = queryExecutor.GetIdxBufferList(1);
                                ulong[] e1ids = queryExecutor.GetIDBuffer();
                                ulong[] e2ids = queryExecutor.GetIDBuffer();
                                // Two levels of handling. The catch blocks report an ordinary
                                // exception once and wrap it in HandledException. The finally
                                // returns the buffers whether Exec completes or throws.
                                try
                                {
                                    try
                                    {
                                        // Judging by how the results are read below, e1ids[r] is
                                        // the id of gathered entity r and e1idx[i][r] its position
                                        // in table i's data. For example, e1idx[1][r] picks the
                                        // E1C2 element. The return value is the number of gathered
                                        // entities.
                                        int e1count = QueryExecutor.GatherEntity(e1ids, e1idx, tables1id, e1iter);
                                        int e2count = QueryExecutor.GatherEntity(e2ids, e2idx, tables2id, e2iter);
                                        if (e1count + e2count > 0)
                                        {
                                            // Join scratch buffers are rented only after both
                                            // gather counts are known. The inner finally returns
                                            // them in reverse order of renting.
                                            ulong[] refIds = queryExecutor.GetIDBuffer();
                                            int[] leftIdx = queryExecutor.GetIdxBuffer();
                                            int[] rightIdx = queryExecutor.GetIdxBuffer();
                                            int[,] rows = queryExecutor.GetJoinIdxBuffer();
                                            int[,] refRows = queryExecutor.GetJoinIdxBuffer();
                                            try
                                            {
                                                try
                                                {
                                                    // Column 0 of rows numbers each gathered
                                                    // first-entity row, so FillReferences can carry that
                                                    // row number next to its key. With e1count 3, column
                                                    // 0 becomes 0, 1, 2.
                                                    for (int n = 0; n < e1count; n++)
                                                    {
                                                        rows[n, 0] = n;
                                                    }
                                                    // Arguments: column 0 of rows, E1C2 data reached
                                                    // through e1idx[1], the key function of this join
                                                    // step, and width 1. The code then compares refIds
                                                    // with e2ids in Join and reads the first-entity row
                                                    // back from refRows at the left position.
                                                    queryExecutor.FillReferences<E1C2>(refIds, e1count, rows, refRows, 0, e1c2table.data, e1idx[1], e2c.parent.key, 1);

                                                    // Join writes each matched pair as positions in
                                                    // leftIdx (into refIds) and rightIdx (into e2ids)
                                                    // and returns the number of pairs written; the loop
                                                    // reads exactly that many.
                                                    int matched = QueryExecutor.Join(refIds, e1count, e2ids, e2count, leftIdx, rightIdx);
                                                    for (int n = 0; n < matched; n++)
                                                    {
                                                        // Trace: if matched is 2 with leftIdx {0, 2} and
                                                        // rightIdx {1, 0}, f runs first for first-entity row
                                                        // refRows[0, 0] with second-entity row 1, then for
                                                        // refRows[2, 0] with row 0. Each row is mapped
                                                        // through e1idx or e2idx to its data slot.
                                                        int left = leftIdx[n];
                                                        int e1row = refRows[left, 0];
                                                        int e2row = rightIdx[n];
                                                        f(e1ids[e1row], ref e1c1table.data[e1idx[0][e1row]], ref e1c2table.data[e1idx[1][e1row]],
                                                          e2ids[e2row], ref e2c1table.data[e2idx[0][e2row]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    // Already reported further in; rethrown unchanged so
                                                    // the outer catch does not call HandleException a
                                                    // second time.
                                                    throw;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Any other failure here, including one thrown by f,
                                                    // is reported to the executor once and then wrapped.
                                                    // The outer catch then sees a HandledException and
                                                    // passes it through.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                            }
                                            finally
                                            {
                                                // Returned in reverse order of renting.
                                                queryExecutor.ReleaseJoinIdxBuffer(refRows);
                                                queryExecutor.ReleaseJoinIdxBuffer(rows);
                                                queryExecutor.ReleaseIdxBuffer(rightIdx);
                                                queryExecutor.ReleaseIdxBuffer(leftIdx);
                                                queryExecutor.ReleaseIDBuffer(refIds);
                                            }
                                        }
                                    }
                                    catch (QueryExecutor.HandledException)
                                    {
                                        // Catches failures from GatherEntity or from renting the
                                        // join buffers; anything from the inner block arrives
                                        // already wrapped.
                                        throw;
                                    }
                                    catch (Exception ex)
                                    {
                                        queryExecutor.HandleException(ex);
                                        throw new QueryExecutor.HandledException(ex);
                                    }
                                }
                                finally
                                {
                                    // Each rental above is matched by one release, with list
                                    // counts equal to the rented ones.
                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                    queryExecutor.ReleaseIdxBufferList(e2idx, 1);
                                    queryExecutor.ReleaseIdxBufferList(e1idx, 2);
                                }
                            }

                            /// <summary>
                            /// Callback for one match: the first entity's id and both components,
                            /// then the second entity's id and its component, all by reference into
                            /// table storage.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1);
                        }

                        /// <summary>
                        /// Third join step whose key comes from the second entity's E2C1. The key
                        /// function turns each matched second-entity row's E2C1 into the ulong
                        /// compared with third-entity ids.
                        /// </summary>
                        public class Entity3JoinTo2By1<TS3> where TS3 : new()
                        {
                            /// <summary>
                            /// Prepared reaches the second-entity selector through this field, and
                            /// the first-entity builder through e2c.parent.
                            /// </summary>
                            public E2Components1c<E2C1> e2c;
                            public Func<TS2, Table<E2C1>> joinTable;
                            /// <summary>
                            /// Applied by the second FillReferences in the three-way Exec to the
                            /// E2C1 value of each first-to-second match.
                            /// </summary>
                            public Func<E2C1, ulong> key;

                            public Entity3JoinTo2By1(E2Components1c<E2C1> e2c, Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Returns a builder for a third entity that needs one component,
                            /// keeping this join step as its parent.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1)
                                where E3C1 : IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }

                            /// <summary>
                            /// Third entity set that needs a single component E3C1; Prepare turns
                            /// the whole three-entity chain into an executable query.
                            /// </summary>
                            public class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public Entity3JoinTo2By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;

                                public E3Components1c(Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }

                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Executable three-way join. Its state is laid out like the
                                /// two-way Prepared plus a third slot set, and every Exec
                                /// overwrites it.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Parallel slot arrays for each entity, in the same table
                                    /// order as the GatherEntity results: two slots for the first
                                    /// entity, one each for the second and third.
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

                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        // Walks the builder chain upward, from the third step to
                                        // the second-entity builder and then to the first-entity
                                        // builder, to reach each table selector and filter.
                                        E2Components1c<E2C1> e2 = e3c.parent.e2c;
                                        E1Components2fc<E1C1, E1C2> e1 = e2.parent.e1c;

                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new FilteredIndexEnumerator<E1C1>(e1.filter1);
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;

                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;

                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// ts1, ts2 and ts3 supply the tables of the three entity sets
                                    /// in order. f receives references into each table's data
                                    /// array, so writes made in f are stored.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        E2Components1c<E2C1> e2 = e3c.parent.e2c;
                                        E1Components2fc<E1C1, E1C2> e1 = e2.parent.e1c;

                                        // Four tables are checked in sequence, and an empty one
                                        // ends Exec before any buffer is rented. Each enumerator
                                        // is left on its first entry for GatherEntity.
                                        Table<E1C1> e1c1table = e1.table1(ts1);
                                        tables1id[0] = e1c1table.ids;
                                        e1c1iter.Reset(e1c1table);
                                        if (!e1c1iter.MoveNext())
                                        {
                                            return;
                                        }

                                        Table<E1C2> e1c2table = e1.table2(ts1);
                                        tables1id[1] = e1c2table.ids;
                                        e1c2iter.Reset(e1c2table);
                                        if (!e1c2iter.MoveNext())
                                        {
                                            return;
                                        }

                                        Table<E2C1> e2c1table = e2.table1(ts2);
                                        tables2id[0] = e2c1table.ids;
                                        e2c1iter.Reset(e2c1table);
                                        if (!e2c1iter.MoveNext())
                                        {
                                            return;
                                        }

                                        Table<E3C1> e3c1table = e3c.table1(ts3);
                                        tables3id[0] = e3c1table.ids;
                                        e3c1iter.Reset(e3c1table);
                                        if (!e3c1iter.MoveNext())
                                        {
                                            return;
                                        }

                                        // Three index lists and three id buffers are rented; their
                                        // list counts 2, 1, 1 are mirrored in the outer finally.
                                        int[][] e1idx = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] e3idx = queryExecutor.GetIdxBufferList(1);
                                        ulong[] e1ids = queryExecutor.GetIDBuffer();
                                        ulong[] e2ids = queryExecutor.GetIDBuffer();
                                        ulong[] e3ids = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            try
                                            {
                                                int e1count = QueryExecutor.GatherEntity(e1ids, e1idx, tables1id, e1iter);
                                                int e2count = QueryExecutor.GatherEntity(e2ids, e2idx, tables2id, e2iter);
                                                int e3count = QueryExecutor.GatherEntity(e3ids, e3idx, tables3id, e3iter);
                                                // Join buffers are shared by both join stages and
                                                // are rented only after all three gathers have run.
                                                if (e1count + e2count + e3count > 0)
                                                {
                                                    ulong[] refIds = queryExecutor.GetIDBuffer();
                                                    int[] leftIdx = queryExecutor.GetIdxBuffer();
                                                    int[] rightIdx = queryExecutor.GetIdxBuffer();
                                                    int[,] rows = queryExecutor.GetJoinIdxBuffer();
                                                    int[,] refRows = queryExecutor.GetJoinIdxBuffer();
                                                    try
                                                    {
                                                        try
                                                        {
                                                            // The first stage is identical to the two-way join:
                                                            // number the gathered first-entity rows, build keys
                                                            // from E1C2, and match them with second-entity ids.
                                                            for (int n = 0; n < e1count; n++)
                                                            {
                                                                rows[n, 0] = n;
                                                            }
                                                            // The key comes from the first join step, the one
                                                            // built from E1Components2fc, reached through
                                                            // e2.parent.
                                                            queryExecutor.FillReferences<E1C2>(refIds, e1count, rows, refRows, 0, e1c2table.data, e1idx[1], e2.parent.key, 1);

                                                            int joined = QueryExecutor.Join(refIds, e1count, e2ids, e2count, leftIdx, rightIdx);
                                                            // Turns each first-stage match into a row of rows:
                                                            // column 0 holds the first-entity row and column 1
                                                            // the second-entity row. refRows must be read here
                                                            // before the next FillReferences overwrites it.
                                                            // Example: pair 0 with leftIdx 1 and rightIdx 4
                                                            // gives rows[0, 0] = refRows[1, 0] and rows[0, 1] =
                                                            // 4.
                                                            for (int n = 0; n < joined; n++)
                                                            {
                                                                int left = leftIdx[n];
                                                                rows[n, 0] = refRows[left, 0];
                                                                rows[n, 1] = rightIdx[n];
                                                            }
                                                            // Second stage: keys come from E2C1, found through
                                                            // e2idx[0] at the second-entity row in column 1,
                                                            // using the third step's key function. Width 2 lets
                                                            // refRows keep both row columns for each key.
                                                            queryExecutor.FillReferences<E2C1>(refIds, joined, rows, refRows, 1, e2c1table.data, e2idx[0], e3c.parent.key, 2);

                                                            // Matches the second-stage keys with third-entity
                                                            // ids. Here the left positions index refIds as
                                                            // filled by the second FillReferences.
                                                            int matched = QueryExecutor.Join(refIds, joined, e3ids, e3count, leftIdx, rightIdx);
                                                            for (int n = 0; n < matched; n++)
                                                            {
                                                                int left = leftIdx[n];
                                                                // refRows columns 0 and 1 give back the first- and
                                                                // second-entity rows of the chain, and rightIdx
                                                                // gives the third-entity row; each is then mapped
                                                                // through its idx list to the component data.
                                                                int e1row = refRows[left, 0];
                                                                int e2row = refRows[left, 1];
                                                                int e3row = rightIdx[n];
                                                                f(e1ids[e1row], ref e1c1table.data[e1idx[0][e1row]], ref e1c2table.data[e1idx[1][e1row]],
                                                                  e2ids[e2row], ref e2c1table.data[e2idx[0][e2row]],
                                                                  e3ids[e3row], ref e3c1table.data[e3idx[0][e3row]]);
                                                            }
                                                        }
                                                        catch (QueryExecutor.HandledException)
                                                        {
                                                            // Already reported; passed through so it is not
                                                            // reported twice.
                                                            throw;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Reports the failure once and wraps it, so outer
                                                            // handlers only rethrow.
                                                            queryExecutor.HandleException(ex);
                                                            throw new QueryExecutor.HandledException(ex);
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        // Inner scratch buffers are returned in reverse
                                                        // order of renting, whether the join finishes or
                                                        // throws.
                                                        queryExecutor.ReleaseJoinIdxBuffer(refRows);
                                                        queryExecutor.ReleaseJoinIdxBuffer(rows);
                                                        queryExecutor.ReleaseIdxBuffer(rightIdx);
                                                        queryExecutor.ReleaseIdxBuffer(leftIdx);
                                                        queryExecutor.ReleaseIDBuffer(refIds);
                                                    }
                                                }
                                            }
                                            catch (QueryExecutor.HandledException)
                                            {
                                                // Failures from gathering or buffer renting land
                                                // here; the inner block's exceptions are already
                                                // wrapped.
                                                throw;
                                            }
                                            catch (Exception ex)
                                            {
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                        }
                                        finally
                                        {
                                            // Releases every buffer rented for this Exec; the list
                                            // counts 1, 1, 2 match the rentals.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);
                                            queryExecutor.ReleaseIdxBufferList(e3idx, 1);
                                            queryExecutor.ReleaseIdxBufferList(e2idx, 1);
                                            queryExecutor.ReleaseIdxBufferList(e1idx, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Callback for one three-way match, with ids and component
                                    /// references for each entity in chain order.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Second entity set that needs two components, E2C1 and E2C2; the join key
                    /// still comes from the first entity's E1C2.
                    /// </summary>
                    public class E2Components2cc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        public Entity2JoinTo1By2<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;

                        public E2Components2cc(Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                        }

                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Executable form of the join to a two-component second entity; it works
                        /// like the single-component Prepared, with a second table slot for the
                        /// second entity.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components2cc<E2C1, E2C2> e2c;
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private FilteredIndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            /// <summary>
                            /// Second enumerator for the second entity. Like the other unfiltered
                            /// enumerators, it has no filter.
                            /// </summary>
                            private IndexEnumerator<E2C2> e2c2iter;

                            public Prepared(QueryExecutor queryExecutor, E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                E1Components2fc<E1C1, E1C2> e1 = e2c.parent.e1c;

                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new FilteredIndexEnumerator<E1C1>(e1.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                // Two slots now, so the second entity's gather and its index-list
                                // counts are 2.
                                e2iter = new IEnumerator<int>[2];
                                tables2id = new ulong[2][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                            }

                            /// <summary>
                            /// Same flow as the single-component Exec. The extra check on E2C2
                            /// means a second entity is gathered only when both its tables have
                            /// rows to walk.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                E1Components2fc<E1C1, E1C2> e1 = e2c.parent.e1c;

                                Table<E1C1> e1c1table = e1.table1(ts1);
                                tables1id[0] = e1c1table.ids;
                                e1c1iter.Reset(e1c1table);
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }

                                Table<E1C2> e1c2table = e1.table2(ts1);
                                tables1id[1] = e1c2table.ids;
                                e1c2iter.Reset(e1c2table);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }

                                Table<E2C1> e2c1table = e2c.table1(ts2);
                                tables2id[0] = e2c1table.ids;
                                e2c1iter.Reset(e2c1table);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }

                                // Fourth table; an empty one ends Exec before any buffers are
                                // rented.
                                Table<E2C2> e2c2table = e2c.table2(ts2);
                                tables2id[1] = e2c2table.ids;
                                e2c2iter.Reset(e2c2table);
                                if (!e2c2iter.MoveNext())
                                {
                                    return;
                                }

                                // Both index lists hold two entries; the releases in the outer
                                // finally use the same count.
                                int[][] e1idx = queryExecutor.GetIdxBufferList(2);
                                int[][] e2idx = queryExecutor.GetIdxBufferList(2);
                                ulong[] e1ids = queryExecutor.GetIDBuffer();
                                ulong[] e2ids = queryExecutor.GetIDBuffer();
                                try
                                {
                                    try
                                    {
                                        int e1count = QueryExecutor.GatherEntity(e1ids, e1idx, tables1id, e1iter);
                                        int e2count = QueryExecutor.GatherEntity(e2ids, e2idx, tables2id, e2iter);
                                        if (e1count + e2count > 0)
                                        {
                                            ulong[] refIds = queryExecutor.GetIDBuffer();
                                            int[] leftIdx = queryExecutor.GetIdxBuffer();
                                            int[] rightIdx = queryExecutor.GetIdxBuffer();
                                            int[,] rows = queryExecutor.GetJoinIdxBuffer();
                                            int[,] refRows = queryExecutor.GetJoinIdxBuffer();
                                            try
                                            {
                                                try
                                                {
                                                    for (int n = 0; n < e1count; n++)
                                                    {
                                                        rows[n, 0] = n;
                                                    }
                                                    // Keys come from E1C2 with this join step's key
                                                    // function, exactly as in the single-component
                                                    // variant.
                                                    queryExecutor.FillReferences<E1C2>(refIds, e1count, rows, refRows, 0, e1c2table.data, e1idx[1], e2c.parent.key, 1);

                                                    int matched = QueryExecutor.Join(refIds, e1count, e2ids, e2count, leftIdx, rightIdx);
                                                    for (int n = 0; n < matched; n++)
                                                    {
                                                        int left = leftIdx[n];
                                                        int e1row = refRows[left, 0];
                                                        int e2row = rightIdx[n];
                                                        // The second entity's two components are reached
                                                        // through e2idx[0] and e2idx[1] at the same e2row.
                                                        f(e1ids[e1row], ref e1c1table.data[e1idx[0][e1row]], ref e1c2table.data[e1idx[1][e1row]],
                                                          e2ids[e2row], ref e2c1table.data[e2idx[0][e2row]], ref e2c2table.data[e2idx[1][e2row]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    throw;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Reported once, then wrapped so the outer catch
                                                    // passes it through.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                            }
                                            finally
                                            {
                                                // Returned in reverse order of renting.
                                                queryExecutor.ReleaseJoinIdxBuffer(refRows);
                                                queryExecutor.ReleaseJoinIdxBuffer(rows);
                                                queryExecutor.ReleaseIdxBuffer(rightIdx);
                                                queryExecutor.ReleaseIdxBuffer(leftIdx);
                                                queryExecutor.ReleaseIDBuffer(refIds);
                                            }
                                        }
                                    }
                                    catch (QueryExecutor.HandledException)
                                    {
                                        throw;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Gather or renting failures are reported here; exceptions
                                        // already wrapped were rethrown by the catch above.
                                        queryExecutor.HandleException(ex);
                                        throw new QueryExecutor.HandledException(ex);
                                    }
                                }
                                finally
                                {
                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                    // A count of 2 here matches GetIdxBufferList(2) for the second
                                    // entity.
                                    queryExecutor.ReleaseIdxBufferList(e2idx, 2);
                                    queryExecutor.ReleaseIdxBufferList(e1idx, 2);
                                }
                            }

                            /// <summary>
                            /// Callback with the first entity's id and two components, then the
                            /// second entity's id and two components, all by reference.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
                        }
                    }
                }

                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// Join step whose key is read from the first entity's first component, E1C1,
                    /// instead of E1C2. The selector takes TS1 and returns a Table of E1C1.
                    /// </summary>
                    public E1Components2fc<E1C1, E1C2> e1c;
                    public Func<TS1, Table<E1C1>> joinTable;
                    /// <summary>
                    /// Maps an E1C1 value to the ulong matched against second-entity ids.
                    /// </summary>
                    public Func<E1C1, ulong> key;

                    public Entity2JoinTo1By1(E1Components2fc<E1C1, E1C2> e1c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }

                    /// <summary>
                    /// Builder for a second entity that needs one component under this E1C1-keyed
                    /// join.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }

                    /// <summary>
                    /// Builder for a second entity that must have rows in three TS2 tables.
                    /// </summary>
                    public E2Components3ccc<E2C1, E2C2, E2C3> Components<E2C1, E2C2, E2C3>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                    {
                        return new E2Components3ccc<E2C1, E2C2, E2C3>(this, table1, table2, table3);
                    }

                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Link back to the E1C1-keyed join step and, through its e1c field, to the
                        /// first-entity builder.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;

                        public E2Components1c(Entity2JoinTo1By1<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        /// <summary>
                        /// Builds an executable two-way query bound to queryExecutor.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// The third entity joins against the first entity again: the selector
                        /// reads a TS1 table of E1C1 and the key maps E1C1 values, rather than
                        /// going through the second entity.
                        /// </summary>
                        public Entity3JoinTo1By1<TS3> JoinTo1<TS3>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo1By1<TS3>(this, joinTable, key);
                        }

                        public partial class Prepared
                        {
                            /// <summary>
                            /// Same layout as the single-component Prepared under
                            /// Entity2JoinTo1By2. The first entity has two slots, the first
                            /// filtered, and the second entity has one slot.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private FilteredIndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                        }
                    }
                }
            }
        }
    }
}
