/*
 * Prepared queries that join entities held in separate component tables, and hand each matching
 * row to a callback by ref. A chain of nested generic builder classes captures table selectors and
 * filters. Prepare creates an object that allocates its enumerators once. Exec picks tables from a
 * state value, gathers entity IDs and row positions into buffers rented from a QueryExecutor,
 * joins them, and calls the Processor for each match. In the three-level query, E1C1 data is read
 * through keys held by the two join levels, while the ByID query gives FillIDReferences entity 1's
 * own id array; every rented buffer goes back in finally blocks.
 */
using BEPUutilities;
using System;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components1c<E1C1>
                where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {
                    public partial class E2Components1f<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        public partial class Entity3JoinTo1By1<TS3> where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {
                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Builds one enumerator slot per entity set, because each set
                                    /// here reads a single table. Only entity 2's enumerator is
                                    /// filtered, with e2c.filter1. The arrays and enumerators are
                                    /// fields that Exec overwrites and resets on each call, so one
                                    /// instance carries the state of one Exec at a time.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // e1iter and tables1id are parallel: slot k holds the
                                        // enumerator and the ids array of table k of entity 1, and
                                        // GatherEntity receives both arrays together.
                                        e1iter = new IEnumerator<int>[1];
                                        tables1id = new ulong[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        // Entity 2's rows pass through filter1 while they are
                                        // enumerated, so a non-empty entity-2 table can still
                                        // yield no rows.
                                        e2c1iter = new FilteredIndexEnumerator<E2C1>(e2c.filter1);
                                        e2iter[0] = e2c1iter;
                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// Writes through these refs land in the tables' data arrays,
                                    /// so the callback can change components in place. Each ref
                                    /// points into t1, t2 or t3, chosen through the gathered row
                                    /// positions.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1);
                                    /// <summary>
                                    /// Runs the three-way join once for the given states, calling f
                                    /// for each entity-1 row that reaches a gathered entity 2 and a
                                    /// gathered entity 3. It returns without calling f if any of
                                    /// the three tables yields no first element.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // Check if can skip iteration because no entities
                                        var t1 = e1c.table1(ts1);
                                        // The ids array is stored before Reset so that
                                        // GatherEntity reads the table chosen for this call. The
                                        // MoveNext probe only tests for emptiness, and it runs
                                        // before any buffer is rented.
                                        tables1id[0] = t1.ids;
                                        e1c1iter.Reset(t1);
                                        if (!e1c1iter.MoveNext())
                                            return;
                                        // The entity-2 table comes from ts2, not ts1, so each
                                        // entity set can be drawn from its own state object.
                                        var t2 = e2c.table1(ts2);
                                        tables2id[0] = t2.ids;
                                        e2c1iter.Reset(t2);
                                        if (!e2c1iter.MoveNext())
                                            return;
                                        // With an empty table on any side, no joined row can
                                        // exist, so each of the three probes can end the call
                                        // early.
                                        var t3 = e3c.table1(ts3);
                                        tables3id[0] = t3.ids;
                                        e3c1iter.Reset(t3);
                                        if (!e3c1iter.MoveNext())
                                            return;
                                        // Gather unsorted entities
                                        var idxBufList1 = queryExecutor.GetIdxBufferList(1);
                                        // Each list holds one index buffer per table of its entity
                                        // set, so this count of 1 must equal the count given to
                                        // ReleaseIdxBufferList below.
                                        var idxBufList2 = queryExecutor.GetIdxBufferList(1);
                                        var idxBufList3 = queryExecutor.GetIdxBufferList(1);
                                        // The unsorted ID buffers and the index lists are rented
                                        // before the outer try, and that try's finally block
                                        // returns them.
                                        var unsortedIDs1 = queryExecutor.GetIDBuffer();
                                        var unsortedIDs2 = queryExecutor.GetIDBuffer();
                                        var unsortedIDs3 = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            // After gathering, unsortedIDsN[p] is an entity ID and
                                            // idxBufListN[0][p] is the position of that entity's
                                            // row in the table's data. The final loop reads them
                                            // that way, and the return value is the number of such
                                            // positions filled.
                                            var count1 = QueryExecutor.GatherEntity(unsortedIDs1, idxBufList1, tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(unsortedIDs2, idxBufList2, tables2id, e2iter);
                                            var count3 = QueryExecutor.GatherEntity(unsortedIDs3, idxBufList3, tables3id, e3iter);
                                            // The join buffers are rented only when something was
                                            // gathered. With count1 at zero, every loop below runs
                                            // zero times and f is never called.
                                            if (count1 + count2 + count3 > 0)
                                            {
                                                var ids1 = queryExecutor.GetIDBuffer();
                                                var jidx1 = queryExecutor.GetIdxBuffer();
                                                var jidx2 = queryExecutor.GetIdxBuffer();
                                                var refsIdx = queryExecutor.GetJoinIdxBuffer();
                                                var fillIdx = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // Seeds column 0 so that row i refers to position i
                                                    // of unsortedIDs1. This is the identity mapping that
                                                    // FillReferences carries into fillIdx.
                                                    for (int i = 0; i < count1; i++)
                                                        refsIdx[i, 0] = i;
                                                    // Fills ids1 with count1 join keys from the E1C1
                                                    // data, using the key held by the entity-2 join
                                                    // level. The loop after the join reads fillIdx[i, 0]
                                                    // as the unsortedIDs1 position behind row i of ids1.
                                                    // The final argument equals the number of refsIdx
                                                    // columns filled so far.
                                                    queryExecutor.FillReferences<E1C1>(
                                                        ids1, count1, refsIdx, fillIdx, 0,
                                                        t1.data, idxBufList1[0], e2c.parent.key, 1);
                                                    // Pairs rows of ids1 with positions in unsortedIDs2
                                                    // that hold the same ID. It returns the pair count,
                                                    // with jidx1[r] a row of ids1 and jidx2[r] a
                                                    // position in unsortedIDs2. For example, if ids1
                                                    // holds 7 and 9 and unsortedIDs2 holds 9, 4 and 7,
                                                    // count12 is 2.
                                                    var count12 = QueryExecutor.Join(
                                                        ids1, count1, unsortedIDs2, count2, jidx1, jidx2);
                                                    // Rebuilds refsIdx so that row r carries both the
                                                    // entity-1 position (column 0) and the entity-2
                                                    // position (column 1). It reads from fillIdx and
                                                    // writes into a separate buffer, so no value is
                                                    // overwritten before it is read.
                                                    for (int r = 0; r < count12; r++)
                                                    {
                                                        var i = jidx1[r];
                                                        refsIdx[r, 0] = fillIdx[i, 0];
                                                        refsIdx[r, 1] = jidx2[r];
                                                    }
                                                    // Computes the second key set, with the key held by
                                                    // the entity-3 join level, for the count12 surviving
                                                    // rows. Width 2 carries both position columns into
                                                    // fillIdx. Both calls pass 0, which is the column
                                                    // holding entity-1 positions each time.
                                                    queryExecutor.FillReferences<E1C1>(
                                                        ids1, count12, refsIdx, fillIdx, 0,
                                                        t1.data, idxBufList1[0], e3c.parent.key, 2);
                                                    // Reuses jidx1 and jidx2, overwriting the first
                                                    // join's pairs. Those pairs have already been copied
                                                    // into refsIdx and, through FillReferences, into
                                                    // fillIdx.
                                                    var count123 = QueryExecutor.Join(
                                                        ids1, count12, unsortedIDs3, count3, jidx1, jidx2);
                                                    // Each surviving pair maps back through fillIdx to
                                                    // its entity-1 and entity-2 positions, and jidx2
                                                    // supplies the entity-3 position. Each position then
                                                    // indexes both the ID buffer and the row-index
                                                    // buffer of its own set.
                                                    for (int r = 0; r < count123; r++)
                                                    {
                                                        var i = jidx1[r];
                                                        int e1p = fillIdx[i, 0];
                                                        int e2p = fillIdx[i, 1];
                                                        int e3p = jidx2[r];
                                                        // f runs inside the inner try, so an exception it
                                                        // throws is reported through HandleException and
                                                        // rethrown as HandledException.
                                                        f(
                                                            unsortedIDs1[e1p],
                                                            ref t1.data[idxBufList1[0][e1p]],
                                                            unsortedIDs2[e2p],
                                                            ref t2.data[idxBufList2[0][e2p]],
                                                            unsortedIDs3[e3p],
                                                            ref t3.data[idxBufList3[0][e3p]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // Reports the error once and then wraps it. The
                                                    // outer catch lets HandledException pass unchanged,
                                                    // so the same failure is not reported a second time.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // The join buffers go back in the reverse order of
                                                    // renting. This happens on normal exit and on
                                                    // exceptions alike, before the outer finally returns
                                                    // the gather buffers.
                                                    queryExecutor.ReleaseJoinIdxBuffer(fillIdx);
                                                    queryExecutor.ReleaseJoinIdxBuffer(refsIdx);
                                                    queryExecutor.ReleaseIdxBuffer(jidx2);
                                                    queryExecutor.ReleaseIdxBuffer(jidx1);
                                                    queryExecutor.ReleaseIDBuffer(ids1);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // This catches failures in GatherEntity and in buffer
                                            // renting. HandledException from the inner block has
                                            // already been reported, so it is rethrown by the
                                            // clause before this one.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // The release counts 1 match the counts used in
                                            // GetIdxBufferList. They are returned whether or not
                                            // the join block ran.
                                            queryExecutor.ReleaseIDBuffer(unsortedIDs3);
                                            queryExecutor.ReleaseIDBuffer(unsortedIDs2);
                                            queryExecutor.ReleaseIDBuffer(unsortedIDs1);
                                            queryExecutor.ReleaseIdxBufferList(idxBufList3, 1);
                                            queryExecutor.ReleaseIdxBufferList(idxBufList2, 1);
                                            queryExecutor.ReleaseIdxBufferList(idxBufList1, 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// The entity-1 selection that this join level builds on. Each Prepared object
                    /// below reaches entity 1's table selector through e2c.parent.e1c.
                    /// </summary>
                    public E1Components1c<E1C1> e1c;
                    public Entity2JoinTo1ByID(E1Components1c<E1C1> e1c)
                    {
                        this.e1c = e1c;
                    }

                    /// <summary>
                    /// Each Components overload only stores the selectors and filters in a new
                    /// object. No table is read until Prepare and then Exec run, and the selectors
                    /// are called again with the TS2 value on every Exec.
                    /// </summary>
                    public E2Components2fc<E2C1, E2C2> Components<E2C1, E2C2>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<E2C1, bool> filter1,
                        Func<TS2, Table<E2C2>> table2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2fc<E2C1, E2C2>(this, table1, filter1, table2);
                    }

                    public E2Components2ff<E2C1, E2C2> Components<E2C1, E2C2>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<E2C1, bool> filter1,
                        Func<TS2, Table<E2C2>> table2,
                        Func<E2C2, bool> filter2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2ff<E2C1, E2C2>(this, table1, filter1, table2, filter2);
                    }

                    /// <summary>
                    /// The filter here also receives an int, and the Prepared object passes it to
                    /// FilteredTimeIndexEnumerator rather than FilteredIndexEnumerator.
                    /// </summary>
                    public E2Components1t<E2C1> Components<E2C1>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<E2C1, int, bool> filter1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1t<E2C1>(this, table1, filter1);
                    }

                    /// <summary>
                    /// The overload taking a single table applies no filter to it.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(
                        Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }

                    public E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<TS2, Table<E2C2>> table2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
                    }

                    public E2Components3ccc<E2C1, E2C2, E2C3> Components<E2C1, E2C2, E2C3>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<TS2, Table<E2C2>> table2,
                        Func<TS2, Table<E2C3>> table3)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                    {
                        return new E2Components3ccc<E2C1, E2C2, E2C3>(this, table1, table2, table3);
                    }

                    public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> Components<E2C1, E2C2, E2C3, E2C4, E2C5>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<TS2, Table<E2C2>> table2,
                        Func<TS2, Table<E2C3>> table3,
                        Func<TS2, Table<E2C4>> table4,
                        Func<TS2, Table<E2C5>> table5)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                        where E2C5 : IComponent, new()
                    {
                        return new E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>(this, table1, table2, table3, table4, table5);
                    }

                    public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> Components<E2C1, E2C2, E2C3, E2C4>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<TS2, Table<E2C2>> table2,
                        Func<TS2, Table<E2C3>> table3,
                        Func<TS2, Table<E2C4>> table4)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                    {
                        return new E2Components4cccc<E2C1, E2C2, E2C3, E2C4>(this, table1, table2, table3, table4);
                    }

                    public E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6> Components<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6>(
                        Func<TS2, Table<E2C1>> table1,
                        Func<TS2, Table<E2C2>> table2,
                        Func<TS2, Table<E2C3>> table3,
                        Func<TS2, Table<E2C4>> table4,
                        Func<TS2, Table<E2C5>> table5,
                        Func<TS2, Table<E2C6>> table6)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                        where E2C5 : IComponent, new()
                        where E2C6 : IComponent, new()
                    {
                        return new E2Components6cccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6>(this, table1, table2, table3, table4, table5, table6);
                    }

                    /// <summary>
                    /// Selects two entity-2 tables; rows of the first are filtered and rows of the
                    /// second are not. The Prepared object joins them against entity 1 by entity
                    /// ID.
                    /// </summary>
                    public class E2Components2fc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        /// <summary>
                        /// The join level that supplies entity 1's selection; Prepared reads e1c
                        /// through it.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<E2C1, bool> filter1;
                        public Func<TS2, Table<E2C2>> table2;

                        public E2Components2fc(
                            Entity2JoinTo1ByID<TS2> parent,
                            Func<TS2, Table<E2C1>> table1,
                            Func<E2C1, bool> filter1,
                            Func<TS2, Table<E2C2>> table2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.filter1 = filter1;
                            this.table2 = table2;
                        }

                        /// <summary>
                        /// Each call creates a new Prepared object with its own enumerators and
                        /// slot arrays, so separate Prepared objects do not share iteration state.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components2fc<E2C1, E2C2> e2c;
                            /// <summary>
                            /// Fields holding one enumerator and one ids array per table, allocated
                            /// once and overwritten on each Exec.
                            /// </summary>
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private FilteredIndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            
                            public Prepared(QueryExecutor queryExecutor, E2Components2fc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[1];
                                tables1id = new ulong[1][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                // Entity 2 has two slots here: slot 0 for table1, filtered, and
                                // slot 1 for table2. Both go to one GatherEntity call, which
                                // yields a single position per entity 2 for both tables.
                                e2iter = new IEnumerator<int>[2];
                                tables2id = new ulong[2][];
                                e2c1iter = new FilteredIndexEnumerator<E2C1>(e2c.filter1);
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                            }

                            /// <summary>
                            /// There is one e2id for both entity-2 components, because both rows
                            /// belong to the same gathered entity.
                            /// </summary>
                            public delegate void Processor(
                                ulong e1id, ref E1C1 e1c1,
                                ulong e2id, ref E2C1 e2c1,
                                ref E2C2 e2c2);
                            /// <summary>
                            /// Joins entity 1 to entity 2 on entity 1's ID. It calls f for each
                            /// match and returns early if any of the three tables yields no first
                            /// element.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = e2c.parent.e1c;
                                // Check if can skip iteration because no entities
                                var t1 = e1c.table1(ts1);
                                tables1id[0] = t1.ids;
                                e1c1iter.Reset(t1);
                                if (!e1c1iter.MoveNext())
                                    return;
                                var t2 = e2c.table1(ts2);
                                tables2id[0] = t2.ids;
                                e2c1iter.Reset(t2);
                                if (!e2c1iter.MoveNext())
                                    return;
                                // t3 is entity 2's second table. Its ids array fills slot 1, so
                                // GatherEntity checks entity-2 candidates against both tables.
                                var t3 = e2c.table2(ts2);
                                tables2id[1] = t3.ids;
                                e2c2iter.Reset(t3);
                                if (!e2c2iter.MoveNext())
                                    return;
                                // Gather unsorted entities
                                var idxBufList1 = queryExecutor.GetIdxBufferList(1);
                                // Two index buffers, one per entity-2 table. The count 2 must
                                // equal the one passed to ReleaseIdxBufferList.
                                var idxBufList2 = queryExecutor.GetIdxBufferList(2);
                                var unsortedIDs1 = queryExecutor.GetIDBuffer();
                                var unsortedIDs2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    var count1 = QueryExecutor.GatherEntity(unsortedIDs1, idxBufList1, tables1id, e1iter);
                                    var count2 = QueryExecutor.GatherEntity(unsortedIDs2, idxBufList2, tables2id, e2iter);
                                    // Join buffers are rented only when something was gathered;
                                    // with either count at zero, the loops below do nothing.
                                    if (count1 + count2 > 0)
                                    {
                                        var ids1 = queryExecutor.GetIDBuffer();
                                        var jidx1 = queryExecutor.GetIdxBuffer();
                                        var jidx2 = queryExecutor.GetIdxBuffer();
                                        var refsIdx = queryExecutor.GetJoinIdxBuffer();
                                        var fillIdx = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Identity seed: row i of ids1 refers to position i of
                                            // unsortedIDs1.
                                            for (int i = 0; i < count1; i++)
                                                refsIdx[i, 0] = i;
                                            // FillIDReferences receives t1.ids instead of
                                            // component data and a key, so no E1C1 field is read
                                            // for the join. The last argument is the single column
                                            // of refsIdx filled so far.
                                            queryExecutor.FillIDReferences(
                                                ids1, count1, refsIdx, fillIdx, 0,
                                                t1.ids, idxBufList1[0], 1);
                                            // Matches rows of ids1 to positions of gathered
                                            // entity-2 IDs. It returns the number of pairs written
                                            // to jidx1 and jidx2.
                                            var count12 = QueryExecutor.Join(
                                                ids1, count1, unsortedIDs2, count2, jidx1, jidx2);
                                            for (int r = 0; r < count12; r++)
                                            {
                                                var i = jidx1[r];
                                                var e1p = fillIdx[i, 0];
                                                var e2p = jidx2[r];
                                                // The same position e2p indexes both entity-2 index
                                                // buffers, picking the rows of t2 and t3 that belong
                                                // to one entity.
                                                f(
                                                    unsortedIDs1[e1p],
                                                    ref t1.data[idxBufList1[0][e1p]],
                                                    unsortedIDs2[e2p],
                                                    ref t2.data[idxBufList2[0][e2p]],
                                                    ref t3.data[idxBufList2[1][e2p]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Reports the failure once and wraps it, so the outer
                                            // catch rethrows it without reporting it again.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // The join buffers are returned in the reverse order
                                            // of renting, on every exit from the join block.
                                            queryExecutor.ReleaseJoinIdxBuffer(fillIdx);
                                            queryExecutor.ReleaseJoinIdxBuffer(refsIdx);
                                            queryExecutor.ReleaseIdxBuffer(jidx2);
                                            queryExecutor.ReleaseIdxBuffer(jidx1);
                                            queryExecutor.ReleaseIDBuffer(ids1);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e)
                                {
                                    // Covers failures in gathering and renting. Exceptions already
                                    // wrapped pass through the clause before this one.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // The gather buffers are returned with the same list counts, 2
                                    // and 1, that were used to rent them.
                                    queryExecutor.ReleaseIDBuffer(unsortedIDs2);
                                    queryExecutor.ReleaseIDBuffer(unsortedIDs1);
                                    queryExecutor.ReleaseIdxBufferList(idxBufList2, 2);
                                    queryExecutor.ReleaseIdxBufferList(idxBufList1, 1);
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Like E2Components2fc, except that both entity-2 tables are filtered, by
                    /// filter1 and filter2 respectively.
                    /// </summary>
                    public class E2Components2ff<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<E2C1, bool> filter1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<E2C2, bool> filter2;

                        public E2Components2ff(
                            Entity2JoinTo1ByID<TS2> parent,
                            Func<TS2, Table<E2C1>> table1,
                            Func<E2C1, bool> filter1,
                            Func<TS2, Table<E2C2>> table2,
                            Func<E2C2, bool> filter2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.filter1 = filter1;
                            this.table2 = table2;
                            this.filter2 = filter2;
                        }

                        /// <summary>
                        /// Each call creates a new Prepared object that holds its own filtered
                        /// enumerators.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components2ff<E2C1, E2C2> e2c;
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private FilteredIndexEnumerator<E2C1> e2c1iter;
                            private FilteredIndexEnumerator<E2C2> e2c2iter;
                            /// <summary>
                            /// Builds one slot for entity 1 and two filtered slots for entity 2.
                            /// Exec can return early if either filter leaves its table with no
                            /// first element.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components2ff<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[1];
                                tables1id = new ulong[1][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e2iter = new IEnumerator<int>[2];
                                tables2id = new ulong[2][];
                                e2c1iter = new FilteredIndexEnumerator<E2C1>(e2c.filter1);
                                e2iter[0] = e2c1iter;
                                // The second filter applies to table2 rows during gathering, so an
                                // entity 2 must pass both filters to be gathered.
                                e2c2iter = new FilteredIndexEnumerator<E2C2>(e2c.filter2);
                                e2iter[1] = e2c2iter;
                            }

                            public delegate void Processor(
                                ulong e1id, ref E1C1 e1c1,
                                ulong e2id, ref E2C1 e2c1,
                                ref E2C2 e2c2);
                            /// <summary>
                            /// The same join by entity 1's ID as in E2Components2fc, with both
                            /// entity-2 tables filtered.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = e2c.parent.e1c;
                                // Check if can skip iteration because no entities
                                var t1 = e1c.table1(ts1);
                                tables1id[0] = t1.ids;
                                e1c1iter.Reset(t1);
                                if (!e1c1iter.MoveNext())
                                    return;
                                var t2 = e2c.table1(ts2);
                                tables2id[0] = t2.ids;
                                e2c1iter.Reset(t2);
                                if (!e2c1iter.MoveNext())
                                    return;
                                // The second entity-2 table is chosen from ts2 as well and fills
                                // slot 1 of tables2id.
                                var t3 = e2c.table2(ts2);
                                tables2id[1] = t3.ids;
                                e2c2iter.Reset(t3);
                                if (!e2c2iter.MoveNext())
                                    return;
                                // Gather unsorted entities
                                var idxBufList1 = queryExecutor.GetIdxBufferList(1);
                                var idxBufList2 = queryExecutor.GetIdxBufferList(2);
                                var unsortedIDs1 = queryExecutor.GetIDBuffer();
                                var unsortedIDs2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    var count1 = QueryExecutor.GatherEntity(unsortedIDs1, idxBufList1, tables1id, e1iter);
                                    var count2 = QueryExecutor.GatherEntity(unsortedIDs2, idxBufList2, tables2id, e2iter);
                                    // When nothing was gathered, no join buffers are rented and f
                                    // is never called.
                                    if (count1 + count2 > 0)
                                    {
                                        var ids1 = queryExecutor.GetIDBuffer();
                                        var jidx1 = queryExecutor.GetIdxBuffer();
                                        var jidx2 = queryExecutor.GetIdxBuffer();
                                        var refsIdx = queryExecutor.GetJoinIdxBuffer();
                                        var fillIdx = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            for (int i = 0; i < count1; i++)
                                                refsIdx[i, 0] = i;
                                            // As in E2Components2fc, the join keys come from
                                            // entity 1's id array, not from E1C1 data.
                                            queryExecutor.FillIDReferences(
                                                ids1, count1, refsIdx, fillIdx, 0,
                                                t1.ids, idxBufList1[0], 1);
                                            // Returns the matched pair count. jidx1 indexes ids1
                                            // and jidx2 indexes unsortedIDs2.
                                            var count12 = QueryExecutor.Join(
                                                ids1, count1, unsortedIDs2, count2, jidx1, jidx2);
                                            for (int r = 0; r < count12; r++)
                                            {
                                                var i = jidx1[r];
                                                var e1p = fillIdx[i, 0];
                                                var e2p = jidx2[r];
                                                // Both entity-2 components are reached through the
                                                // single gathered position e2p.
                                                f(
                                                    unsortedIDs1[e1p],
                                                    ref t1.data[idxBufList1[0][e1p]],
                                                    unsortedIDs2[e2p],
                                                    ref t2.data[idxBufList2[0][e2p]],
                                                    ref t3.data[idxBufList2[1][e2p]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Reports the failure once before wrapping it, so that
                                            // outer handlers skip it.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // The join buffers are returned whether the loop
                                            // finished or threw.
                                            queryExecutor.ReleaseJoinIdxBuffer(fillIdx);
                                            queryExecutor.ReleaseJoinIdxBuffer(refsIdx);
                                            queryExecutor.ReleaseIdxBuffer(jidx2);
                                            queryExecutor.ReleaseIdxBuffer(jidx1);
                                            queryExecutor.ReleaseIDBuffer(ids1);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e)
                                {
                                    // This handles failures outside the join block.
                                    // HandledException bypasses it through the clause above.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // The returns mirror the rents: two ID buffers, and index
                                    // lists of sizes 2 and 1.
                                    queryExecutor.ReleaseIDBuffer(unsortedIDs2);
                                    queryExecutor.ReleaseIDBuffer(unsortedIDs1);
                                    queryExecutor.ReleaseIdxBufferList(idxBufList2, 2);
                                    queryExecutor.ReleaseIdxBufferList(idxBufList1, 1);
                                }
                            }
                        }
                    }

                    public partial class E2Components1t<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Selects one entity-2 table, filtered by a delegate that receives the
                        /// component and an int.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        /// <summary>
                        /// The two-argument filter goes to FilteredTimeIndexEnumerator, and its int
                        /// argument is supplied by that enumerator.
                        /// </summary>
                        public Func<E2C1, int, bool> filter1;

                        public E2Components1t(
                            Entity2JoinTo1ByID<TS2> parent,
                            Func<TS2, Table<E2C1>> table1,
                            Func<E2C1, int, bool> filter1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.filter1 = filter1;
                        }

                        /// <summary>
                        /// Each call creates a new Prepared object with its own enumerator state.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        public partial class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1t<E2C1> e2c;
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private FilteredTimeIndexEnumerator<E2C1> e2c1iter;
                            /// <summary>
                            /// Builds one slot for entity 1 and one for entity 2. Entity 2's slot
                            /// holds a FilteredTimeIndexEnumerator built from filter1.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components1t<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[1];
                                tables1id = new ulong[1][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                // The enumerator is stored both in its typed field and in
                                // e2iter[0], so it can be reset with a table and also handed to
                                // GatherEntity through the slot array.
                                e2c1iter = new FilteredTimeIndexEnumerator<E2C1>(e2c.filter1);
                                e2iter[0] = e2c1iter;
                            }
                        }
                    }
                }
            }
        }
    }
}
