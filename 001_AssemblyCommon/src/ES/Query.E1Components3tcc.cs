/*
 * Builds and runs prepared queries over component tables, calling a caller-supplied Processor once
 * per matching row with refs into the stored components. A five-component entity can be joined to
 * a second entity by ID and then to a third entity by a key from its first component. A
 * three-component entity whose first table is filtered by a time value can run alone or be joined
 * to a second entity by a key from its third component. Selector objects hold delegates that pick
 * each table from a state object, and Prepare pairs a selector with a QueryExecutor in a Prepared
 * object that owns one iterator per table. Exec follows a fixed order: resolve and probe every
 * table, rent buffers, gather each entity's rows, join row sets through key buffers, call the
 * processor, then return the buffers in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ES
{
	public partial class Query
	{
		/// <summary>
		/// Exactly one entity with component.
		/// </summary>
		/// <typeparam name="TS1"></typeparam>
		public partial class Entity1JoinTo0By0<TS1>
			where TS1 : new()
		{
            /// <summary>
            /// Selector for components list 1.
            /// </summary>
            /// <typeparam name="E1C1"></typeparam>
            /// <typeparam name="E1C2"></typeparam>
            /// <typeparam name="E1C3"></typeparam>
            /// <typeparam name="E1C4"></typeparam>
            /// <typeparam name="E1C5"></typeparam>
            public partial class E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
                where E1C5 : IComponent, new()
            {
                /// <summary>
                /// JOINT.
                /// </summary>
                /// <typeparam name="TS2"></typeparam>
                public partial class Entity2JoinTo1ByID<TS2>
                    where TS2 : new()
                {
                    /// <summary>
                    /// Selector for components list 2.
                    /// </summary>
                    /// <typeparam name="E2C1"></typeparam>
                    public partial class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Prepared execution plan.
                        /// </summary>
                        public partial class Prepared
                        {
                            /// <summary>
                            /// Execute.
                            /// </summary>
                            /// <param name="e1id"></param>
                            /// <param name="e1c1"></param>
                            /// <param name="e1c2"></param>
                            /// <param name="e1c3"></param>
                            /// <param name="e1c4"></param>
                            /// <param name="e1c5"></param>
                            /// <param name="e2id"></param>
                            /// <param name="e2c1"></param>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, ref E1C5 e1c5, ulong e2id, ref E2C1 e2c1);
                            /// <summary>
                            /// Exec.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                // Entity 1's table delegates are reached through the parent link
                                // of the entity-2 selector this plan was built from.
                                var e1c = e2c.parent.e1c;
                                // The table is resolved from ts1 on every call, so one plan can
                                // run against different state objects.
                                var tables1 = e1c.table1(ts1);
                                // Slot 0 of tables1id pairs this table's ids with the iterator in
                                // slot 0 of e1iter; GatherEntity reads the two arrays slot by
                                // slot.
                                tables1id[0] = tables1.ids;
                                // Reset binds the iterator to the current table; the MoveNext
                                // below both tests for an empty table and leaves the iterator on
                                // its first index, which is the state GatherEntity receives.
                                e1c1iter.Reset(tables1);
                                if (!e1c1iter.MoveNext())
                                {
                                    // Returning here comes before any buffer is rented, so nothing
                                    // needs releasing and f is not called.
                                    return;
                                }
                                // Tables 2 to 5 repeat the resolve, record-ids, reset and probe
                                // steps in slots 1 to 4, and any empty one ends Exec the same way.
                                var tables2 = e1c.table2(ts1);
                                tables1id[1] = tables2.ids;
                                e1c2iter.Reset(tables2);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }
                                var tables3 = e1c.table3(ts1);
                                tables1id[2] = tables3.ids;
                                e1c3iter.Reset(tables3);
                                if (!e1c3iter.MoveNext())
                                {
                                    return;
                                }
                                var tables4 = e1c.table4(ts1);
                                tables1id[3] = tables4.ids;
                                e1c4iter.Reset(tables4);
                                if (!e1c4iter.MoveNext())
                                {
                                    return;
                                }
                                var tables5 = e1c.table5(ts1);
                                tables1id[4] = tables5.ids;
                                e1c5iter.Reset(tables5);
                                if (!e1c5iter.MoveNext())
                                {
                                    return;
                                }
                                // Entity 2's single table is probed the same way, with its ids in
                                // tables2id[0]; an empty entity-2 table also ends Exec before any
                                // buffer is rented.
                                var e2tables1 = e2c.table1(ts2);
                                tables2id[0] = e2tables1.ids;
                                e2c1iter.Reset(e2tables1);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }
                                // ei1 holds five index buffers, one per entity-1 table, and
                                // ei1[k][row] is where that gathered row's component sits in table
                                // k+1's data; the counts 5 and 1 must match the
                                // ReleaseIdxBufferList calls in finally.
                                var ei1 = queryExecutor.GetIdxBufferList(5);
                                var ei2 = queryExecutor.GetIdxBufferList(1);
                                // e1 and e2 receive the gathered entity ids, numbered by the same
                                // row indexes as ei1 and ei2.
                                var e1 = queryExecutor.GetIDBuffer();
                                var e2 = queryExecutor.GetIDBuffer();
                                // The try opens only after all four buffers are rented, so the
                                // finally returns exactly what was taken.
                                try
                                {
                                    // Each GatherEntity call works on its own entity and returns
                                    // how many rows it wrote; rows 0 to count-1 of the id buffer
                                    // and of every index buffer are valid afterwards.
                                    var e1Count = QueryExecutor.GatherEntity(e1, ei1, tables1id, e1iter);
                                    var e2Count = QueryExecutor.GatherEntity(e2, ei2, tables2id, e2iter);
                                    // The join stage is skipped only when both counts are zero; if
                                    // just one side is zero it still runs, and the match count it
                                    // returns bounds the callback loop.
                                    if (e1Count + e2Count > 0)
                                    {
                                        // joinKeys2 holds one key per left-side row, join1 is the
                                        // row map fed in, and join2x is the row map that the match
                                        // loop reads back.
                                        var joinKeys2 = queryExecutor.GetIDBuffer();
                                        var joinIds2 = queryExecutor.GetIdxBuffer();
                                        var joinList2 = queryExecutor.GetIdxBuffer();
                                        var join1 = queryExecutor.GetJoinIdxBuffer();
                                        var join2x = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Seeds join1 so left row i refers to gathered
                                            // entity-1 row i; with e1Count 3, column 0 reads 0, 1,
                                            // 2.
                                            for (var i = 0; i < e1Count; i++)
                                            {
                                                join1[i, 0] = i;
                                            }
                                            // FillIDReferences is given entity 1's ids and its
                                            // first table's index buffer, column 0 and width 1;
                                            // after it, join2x[a, 0] gives the entity-1 row behind
                                            // key row a, as the match loop uses it.
                                            queryExecutor.FillIDReferences(joinKeys2, e1Count, join1, join2x, 0, tables1.ids, ei1[0], 1);

                                            // Join compares the e1Count keys with the e2Count
                                            // gathered entity-2 ids and returns the match count;
                                            // for match j, joinIds2[j] is the key row and
                                            // joinList2[j] the entity-2 row.
                                            var joinCount2 = QueryExecutor.Join(joinKeys2, e1Count, e2, e2Count, joinIds2, joinList2);

                                            for (var j = 0; j < joinCount2; j++)
                                            {
                                                // Trace: if joinIds2[j] is 2, join2x[2, 0] is 2 and
                                                // joinList2[j] is 5, then f gets e1[2] with
                                                // components at ei1[k][2] and e2[5] with its
                                                // component at ei2[0][5].
                                                var a = joinIds2[j];
                                                var b = join2x[a, 0];
                                                var c = joinList2[j];
                                                // Each component is passed by ref into the table's
                                                // storage, so changes f makes to a component are
                                                // written to the stored element itself.
                                                f(e1[b], ref tables1.data[ei1[0][b]], ref tables2.data[ei1[1][b]], ref tables3.data[ei1[2][b]], ref tables4.data[ei1[3][b]], ref tables5.data[ei1[4][b]], e2[c], ref e2tables1.data[ei2[0][c]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // An exception that an inner stage has already
                                            // reported is rethrown unchanged, so HandleException
                                            // runs once per failure.
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any other failure, including one thrown by f, is
                                            // reported to the executor and then wrapped, which
                                            // lets the outer catch recognise it as already
                                            // handled.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Join buffers go back in reverse order of renting,
                                            // whether the loop finished or threw.
                                            queryExecutor.ReleaseJoinIdxBuffer(join2x);
                                            queryExecutor.ReleaseJoinIdxBuffer(join1);
                                            queryExecutor.ReleaseIdxBuffer(joinList2);
                                            queryExecutor.ReleaseIdxBuffer(joinIds2);
                                            queryExecutor.ReleaseIDBuffer(joinKeys2);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    // Wrapped exceptions coming out of the join stage pass through
                                    // without being reported a second time.
                                    throw;
                                }
                                catch (Exception ex)
                                {
                                    // Failures raised by GatherEntity itself, outside the join
                                    // stage, are reported and wrapped here.
                                    queryExecutor.HandleException(ex);
                                    throw new QueryExecutor.HandledException(ex);
                                }
                                finally
                                {
                                    // The id and index buffers are returned last, in reverse order
                                    // of renting; the list counts 1 and 5 repeat the sizes used
                                    // when they were rented.
                                    queryExecutor.ReleaseIDBuffer(e2);
                                    queryExecutor.ReleaseIDBuffer(e1);
                                    queryExecutor.ReleaseIdxBufferList(ei2, 1);
                                    queryExecutor.ReleaseIdxBufferList(ei1, 5);
                                }
                            }
                        }
                        /// <summary>
                        /// Join step that adds a third entity to the entity-1 and entity-2 chain,
                        /// matched by a ulong key read from entity 1's first component.
                        /// </summary>
                        public class Entity3JoinTo1By1<TS3>
                            where TS3 : new()
                        {
                            /// <summary>
                            /// The entity-2 selector this step extends; the three-entity plan
                            /// reaches the entity-1 and entity-2 table delegates through it.
                            /// </summary>
                            public E2Components1c<E2C1> e2c;
                            public Func<TS1, Table<E1C1>> joinTable;
                            /// <summary>
                            /// Turns an entity-1 first component into the ulong that the
                            /// three-entity Exec hands to FillReferences and matches against
                            /// entity-3 ids.
                            /// </summary>
                            public Func<E1C1, ulong> key;
                            /// <summary>
                            /// Only stores the three arguments; nothing is resolved until a plan
                            /// executes.
                            /// </summary>
                            public Entity3JoinTo1By1(E2Components1c<E2C1> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }
                            /// <summary>
                            /// Picks entity 3's single component table and returns the selector
                            /// whose Prepare builds the three-entity plan.
                            /// </summary>
                            public E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1)
                                where E3C1 : IComponent, new()
                            {
                                // The new selector keeps this step as its parent, which is how the
                                // plan finds the key delegate and the earlier selectors.
                                return new E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>(this, table1);
                            }
                            /// <summary>
                            /// Selector for entity 3's one component table, last link in the chain
                            /// that the three-entity plan walks back through.
                            /// </summary>
                            public class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {
                                /// <summary>
                                /// Components.
                                /// </summary>
                                public Entity3JoinTo1By1<TS3> parent;
                                /// <summary>
                                /// Picks entity 3's component table from the TS3 state passed to
                                /// Exec.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public E3Components1c(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                                /// <summary>
                                /// Prepare execution plan.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    // Every Prepare call builds a fresh plan with its own
                                    // iterators and id slots, so plans made from one selector do
                                    // not share that state.
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Prepared execution plan.
                                /// </summary>
                                public class Prepared
                                {
                                    /// <summary>
                                    /// Query executor.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    /// <summary>
                                    /// Previous components.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Iterators.
                                    /// </summary>
                                    IEnumerator<int>[] e1iter;
                                    /// <summary>
                                    /// IDs.
                                    /// </summary>
                                    ulong[][] tables1id;
                                    /// <summary>
                                    /// Typed handles to the same iterators stored in e1iter, so
                                    /// Exec can Reset each one with its own table type while
                                    /// GatherEntity walks them through the untyped array.
                                    /// </summary>
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IndexEnumerator<E1C2> e1c2iter;
                                    IndexEnumerator<E1C3> e1c3iter;
                                    IndexEnumerator<E1C4> e1c4iter;
                                    IndexEnumerator<E1C5> e1c5iter;
                                    /// <summary>
                                    /// Iterators.
                                    /// </summary>
                                    IEnumerator<int>[] e2iter;
                                    /// <summary>
                                    /// IDs.
                                    /// </summary>
                                    ulong[][] tables2id;
                                    /// <summary>
                                    /// Typed handle to the single entity-2 iterator also held in
                                    /// e2iter[0].
                                    /// </summary>
                                    IndexEnumerator<E2C1> e2c1iter;
                                    /// <summary>
                                    /// Iterators.
                                    /// </summary>
                                    IEnumerator<int>[] e3iter;
                                    /// <summary>
                                    /// IDs.
                                    /// </summary>
                                    ulong[][] tables3id;
                                    /// <summary>
                                    /// Typed handle to the single entity-3 iterator also held in
                                    /// e3iter[0].
                                    /// </summary>
                                    IndexEnumerator<E3C1> e3c1iter;
                                    /// <summary>
                                    /// Iterators and id-slot arrays are allocated once here; Exec
                                    /// only resets and refills them, so one plan serves one Exec
                                    /// call at a time.
                                    /// </summary>
                                    public Prepared(
                                        QueryExecutor queryExecutor,
                                        E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        // Walks the chain e3c, then its parent step, then that
                                        // step's entity-2 selector, to reach entity 1's selector.
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // Slot k of e1iter and of tables1id belongs to entity-1
                                        // table k+1; Exec and GatherEntity rely on this numbering.
                                        e1iter = new IEnumerator<int>[5];
                                        tables1id = new ulong[5][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;
                                        e1c3iter = new IndexEnumerator<E1C3>();
                                        e1iter[2] = e1c3iter;
                                        e1c4iter = new IndexEnumerator<E1C4>();
                                        e1iter[3] = e1c4iter;
                                        e1c5iter = new IndexEnumerator<E1C5>();
                                        e1iter[4] = e1c5iter;
                                        // Entity 2 has one table, so its iterator and id arrays
                                        // have a single slot.
                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        // Entity 3 also has one table and one slot.
                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }
                                    /// <summary>
                                    /// Execute.
                                    /// </summary>
                                    /// <param name="e1id"></param>
                                    /// <param name="e1c1"></param>
                                    /// <param name="e1c2"></param>
                                    /// <param name="e1c3"></param>
                                    /// <param name="e1c4"></param>
                                    /// <param name="e1c5"></param>
                                    /// <param name="e2id"></param>
                                    /// <param name="e2c1"></param>
                                    /// <param name="e3id"></param>
                                    /// <param name="e3c1"></param>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, ref E1C5 e1c5, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);
                                    /// <summary>
                                    /// Exec.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        // Exec reaches the entity-2 and entity-1 selectors by
                                        // walking up from the entity-3 selector.
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // The five entity-1 tables are resolved, recorded and
                                        // probed in slot order, and any empty one ends Exec before
                                        // buffers are rented.
                                        var tables1 = e1c.table1(ts1);
                                        tables1id[0] = tables1.ids;
                                        e1c1iter.Reset(tables1);
                                        if (!e1c1iter.MoveNext())
                                        {
                                            return;
                                        }
                                        var tables2 = e1c.table2(ts1);
                                        tables1id[1] = tables2.ids;
                                        e1c2iter.Reset(tables2);
                                        if (!e1c2iter.MoveNext())
                                        {
                                            return;
                                        }
                                        var tables3 = e1c.table3(ts1);
                                        tables1id[2] = tables3.ids;
                                        e1c3iter.Reset(tables3);
                                        if (!e1c3iter.MoveNext())
                                        {
                                            return;
                                        }
                                        var tables4 = e1c.table4(ts1);
                                        tables1id[3] = tables4.ids;
                                        e1c4iter.Reset(tables4);
                                        if (!e1c4iter.MoveNext())
                                        {
                                            return;
                                        }
                                        var tables5 = e1c.table5(ts1);
                                        tables1id[4] = tables5.ids;
                                        e1c5iter.Reset(tables5);
                                        if (!e1c5iter.MoveNext())
                                        {
                                            return;
                                        }
                                        // Entity 2's table follows the same probe, with its ids in
                                        // tables2id[0].
                                        var e2tables1 = e2c.table1(ts2);
                                        tables2id[0] = e2tables1.ids;
                                        e2c1iter.Reset(e2tables1);
                                        if (!e2c1iter.MoveNext())
                                        {
                                            return;
                                        }
                                        // Entity 3's table is probed last; an empty one also ends
                                        // Exec without renting anything or calling f.
                                        var e3tables1 = e3c.table1(ts3);
                                        tables3id[0] = e3tables1.ids;
                                        e3c1iter.Reset(e3tables1);
                                        if (!e3c1iter.MoveNext())
                                        {
                                            return;
                                        }
                                        // One index-buffer list and one id buffer per entity,
                                        // sized 5, 1 and 1 to match the table counts; the release
                                        // calls in finally repeat these sizes.
                                        var ei1 = queryExecutor.GetIdxBufferList(5);
                                        var ei2 = queryExecutor.GetIdxBufferList(1);
                                        var ei3 = queryExecutor.GetIdxBufferList(1);
                                        var e1 = queryExecutor.GetIDBuffer();
                                        var e2 = queryExecutor.GetIDBuffer();
                                        var e3 = queryExecutor.GetIDBuffer();
                                        try 
                                        {
                                            // Each entity is gathered on its own; the joins below
                                            // link the three row sets only through row numbers.
                                            var e1Count = QueryExecutor.GatherEntity(e1, ei1, tables1id, e1iter);
                                            var e2Count = QueryExecutor.GatherEntity(e2, ei2, tables2id, e2iter);
                                            var e3Count = QueryExecutor.GatherEntity(e3, ei3, tables3id, e3iter);
                                            // As in the two-entity plan, the join stage is skipped
                                            // only when all three counts are zero.
                                            if (e1Count + e2Count + e3Count > 0)
                                            {
                                                // The same five join buffers serve both joins: keys
                                                // and match lists are overwritten by the second
                                                // pass, and join1 and join2x swap roles as input and
                                                // output maps.
                                                var joinKeys2 = queryExecutor.GetIDBuffer();
                                                var joinIds2 = queryExecutor.GetIdxBuffer();
                                                var joinList2 = queryExecutor.GetIdxBuffer();
                                                var join1 = queryExecutor.GetJoinIdxBuffer();
                                                var join2x = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // Seeds join1 so left row i is gathered entity-1 row
                                                    // i before the ID join.
                                                    for (var i = 0; i < e1Count; i++)
                                                    {
                                                        join1[i, 0] = i;
                                                    }
                                                    // First pass keys each entity-1 row by its own id
                                                    // with width 1, so join2x[a, 0] gives the entity-1
                                                    // row behind key row a.
                                                    queryExecutor.FillIDReferences(joinKeys2, e1Count, join1, join2x, 0, tables1.ids, ei1[0], 1);

                                                    // Entity 1 is matched to entity 2 by ID; joinCount2
                                                    // counts the matched pairs.
                                                    var joinCount2 = QueryExecutor.Join(joinKeys2, e1Count, e2, e2Count, joinIds2, joinList2);

                                                    // Rebuilds join1 as the combined row map: for match
                                                    // j, column 0 is the entity-1 row and column 1 the
                                                    // entity-2 row. FillIDReferences has already run on
                                                    // the seed, so overwriting it is fine. Example:
                                                    // joinIds2[0] 1, join2x[1, 0] 4 and joinList2[0] 3
                                                    // make row 0 of join1 read (4, 3).
                                                    for (var j = 0; j < joinCount2; j++)
                                                    {
                                                        var a = joinIds2[j];
                                                        join1[j, 0] = join2x[a, 0];
                                                        join1[j, 1] = joinList2[j];
                                                    }
                                                    // Second key pass reads entity 1's first component
                                                    // for each combined row, located through ei1[0], and
                                                    // maps it through e3c.parent.key; width 2 carries
                                                    // both join1 columns into join2x, which the loop
                                                    // below reads back.
                                                    queryExecutor.FillReferences(joinKeys2, joinCount2, join1, join2x, 0, tables1.data, ei1[0], e3c.parent.key, 2);

                                                    // The pair rows are matched against entity-3 ids,
                                                    // reusing the key and match buffers; joinIds2[j] is
                                                    // now a combined row and joinList2[j] an entity-3
                                                    // row.
                                                    var joinCount3 = QueryExecutor.Join(joinKeys2, joinCount2, e3, e3Count, joinIds2, joinList2);

                                                    for (var j = 0; j < joinCount3; j++)
                                                    {
                                                        // Trace: if joinIds2[j] is 0 and join2x[0, *] is (4,
                                                        // 3) with joinList2[j] 7, then f gets entity-1 row
                                                        // 4, entity-2 row 3 and entity-3 row 7.
                                                        var a = joinIds2[j];
                                                        var b = join2x[a, 0];
                                                        var c = join2x[a, 1];
                                                        var d = joinList2[j];
                                                        // All components are passed by ref into table
                                                        // storage, so f's writes land in the tables.
                                                        f(e1[b], ref tables1.data[ei1[0][b]], ref tables2.data[ei1[1][b]], ref tables3.data[ei1[2][b]], ref tables4.data[ei1[3][b]], ref tables5.data[ei1[4][b]], e2[c], ref e2tables1.data[ei2[0][c]], e3[d], ref e3tables1.data[ei3[0][d]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    // Already-reported failures are passed up unchanged,
                                                    // so HandleException runs once for each.
                                                    throw;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Other failures, including those from f, are
                                                    // reported and wrapped so the outer catch will not
                                                    // report them again.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Join buffers return in reverse order of renting,
                                                    // even when f throws.
                                                    queryExecutor.ReleaseJoinIdxBuffer(join2x);
                                                    queryExecutor.ReleaseJoinIdxBuffer(join1);
                                                    queryExecutor.ReleaseIdxBuffer(joinList2);
                                                    queryExecutor.ReleaseIdxBuffer(joinIds2);
                                                    queryExecutor.ReleaseIDBuffer(joinKeys2);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Wrapped exceptions from the join stage pass through
                                            // the outer level untouched.
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Failures from the three GatherEntity calls are
                                            // reported and wrapped here.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Id buffers, then index lists, are returned in
                                            // reverse order of renting, with list sizes matching
                                            // the Get calls.
                                            queryExecutor.ReleaseIDBuffer(e3);
                                            queryExecutor.ReleaseIDBuffer(e2);
                                            queryExecutor.ReleaseIDBuffer(e1);
                                            queryExecutor.ReleaseIdxBufferList(ei3, 1);
                                            queryExecutor.ReleaseIdxBufferList(ei2, 1);
                                            queryExecutor.ReleaseIdxBufferList(ei1, 5);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Selector for components list 1.
            /// </summary>
            /// <typeparam name="E1C1"></typeparam>
            /// <typeparam name="E1C2"></typeparam>
            /// <typeparam name="E1C3"></typeparam>
            public class E1Components3tcc<E1C1, E1C2, E1C3>
				where E1C1 : IComponent, new()
				where E1C2 : IComponent, new()
				where E1C3 : IComponent, new()
            {
                public Entity1JoinTo0By0<TS1> parent;
                public Func<TS1, Table<E1C1>> table1;
                public Func<E1C1, int, bool> filter1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<TS1, Table<E1C3>> table3;
                public E1Components3tcc(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<E1C1, int, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3)
                {
                    // Keeps the delegates as given; tables are resolved only when a plan executes,
                    // from the state passed to Exec.
                    this.parent = parent;
                    this.table1 = table1;
                    // filter1 is handed to the iterator for table 1, which Exec resets together
                    // with a time value; tables 2 and 3 are not filtered.
                    this.filter1 = filter1;
                    this.table2 = table2;
                    this.table3 = table3;
                }
                /// <summary>
                /// Prepare a query execution plan.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor)
                {
                    // Each call builds a separate plan with its own iterators, so plans from this
                    // selector do not share iterator state.
                    return new Prepared(queryExecutor, this);
                }
                /// <summary>
                /// Join another entity by a key read from component 3.
                /// </summary>
                public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> Join<TS2>(Func<TS1, Table<E1C3>> joinTable, Func<E1C3, ulong> key)
                    where TS2 : new()
                {
                    // The returned step reads its join key from each entity-1 row's third
                    // component; calling Components on it picks entity 2's table.
                    return new Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>(this, joinTable, key);
                }
                /// <summary>
                /// Prepared execution plan.
                /// </summary>
                public class Prepared
                {
                    /// <summary>
                    /// Query executor.
                    /// </summary>
                    public QueryExecutor queryExecutor;
                    /// <summary>
                    /// Previous components.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3> e1c;
                    /// <summary>
                    /// Iterators.
                    /// </summary>
                    IEnumerator<int>[] e1iter;
                    /// <summary>
                    /// IDs.
                    /// </summary>
                    ulong[][] tables1id;
                    /// <summary>
                    /// Only table 1 uses the filtered iterator, whose Reset also takes the time
                    /// passed to Exec; the other two use plain index iterators.
                    /// </summary>
                    FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                    IndexEnumerator<E1C2> e1c2iter;
                    IndexEnumerator<E1C3> e1c3iter;
                    /// <summary>
                    /// Iterators are built once per plan; the filtered one captures filter1 here,
                    /// so later changes to the selector's filter1 field do not reach this plan.
                    /// </summary>
                    public Prepared(
                        QueryExecutor queryExecutor, 
                        Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3> e1c)
                    {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        // Three slots, one per entity-1 table; slot k pairs table k+1's iterator
                        // with its ids.
                        e1iter = new IEnumerator<int>[3];
                        tables1id = new ulong[3][];
                        e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);
                        e1iter[0] = e1c1iter;
                        e1c2iter = new IndexEnumerator<E1C2>();
                        e1iter[1] = e1c2iter;
                        e1c3iter = new IndexEnumerator<E1C3>();
                        e1iter[2] = e1c3iter;
                    }
                    /// <summary>
                    /// Execute.
                    /// </summary>
                    /// <param name="ts1"></param>
                    /// <param name="time"></param>
                    /// <param name="f"></param>
                    public void Exec(TS1 ts1, int time, Processor f)
                    {
                        // Table 1 is resolved first and reset with the caller's time, so its probe
                        // is also the first to end Exec when nothing passes.
                        var tables1 = e1c.table1(ts1);
                        tables1id[0] = tables1.ids;
                        e1c1iter.Reset(tables1, time);
                        if (!e1c1iter.MoveNext())
                        {
                            return;
                        }
                        // Tables 2 and 3 follow the unfiltered reset-and-probe steps in slots 1
                        // and 2.
                        var tables2 = e1c.table2(ts1);
                        tables1id[1] = tables2.ids;
                        e1c2iter.Reset(tables2);
                        if (!e1c2iter.MoveNext())
                        {
                            return;
                        }
                        var tables3 = e1c.table3(ts1);
                        tables1id[2] = tables3.ids;
                        e1c3iter.Reset(tables3);
                        if (!e1c3iter.MoveNext())
                        {
                            return;
                        }
                        // With a single entity no join is needed: every gathered row goes straight
                        // to f, so only an index list of three and one id buffer are rented.
                        var ei = queryExecutor.GetIdxBufferList(3);
                        var e1 = queryExecutor.GetIDBuffer();
                        try
                        {
                            // The returned count is the number of gathered rows; each row has an
                            // index into all three tables.
                            var joinCount = QueryExecutor.GatherEntity(e1, ei, tables1id, e1iter);
                            // For row i, f receives e1[i] and refs to tables1.data[ei[0][i]],
                            // tables2.data[ei[1][i]] and tables3.data[ei[2][i]]; with 2 rows f
                            // runs twice.
                            for (var i = 0; i < joinCount; i++)
                            {
                                f(
                                    e1[i],
                                    ref tables1.data[ei[0][i]],
                                    ref tables2.data[ei[1][i]],
                                    ref tables3.data[ei[2][i]]);
                            }
                        }
                        catch (QueryExecutor.HandledException)
                        {
                            // Already-reported exceptions pass through unchanged, so a nested
                            // query's failure is not reported twice.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Other failures, including those from f, are reported once and then
                            // wrapped for any outer handler.
                            queryExecutor.HandleException(ex);
                            throw new QueryExecutor.HandledException(ex);
                        }
                        finally
                        {
                            // Buffers are returned in reverse order of renting, with the list size
                            // 3 matching the Get call.
                            queryExecutor.ReleaseIDBuffer(e1);
                            queryExecutor.ReleaseIdxBufferList(ei, 3);
                        }
                    }
                    /// <summary>
                    /// Execute.
                    /// </summary>
                    /// <param name="e1id"></param>
                    /// <param name="e1c1"></param>
                    /// <param name="e1c2"></param>
                    /// <param name="e1c3"></param>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3);
                }
                /// <summary>
                /// JOINT.
                /// </summary>
                /// <typeparam name="TS2"></typeparam>
                public class Entity2JoinTo1By3<TS2>
                    where TS2 : new()
                {
                    /// <summary>
                    /// The three-component selector whose tables and time filter this join extends.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3> e1c;
                    /// <summary>
                    /// Picks an E1C3 table from entity 1's state; stored when the join step is
                    /// built.
                    /// </summary>
                    public Func<TS1, Table<E1C3>> joinTable;
                    /// <summary>
                    /// Maps an entity-1 third component to the ulong matched against entity-2 ids
                    /// in Exec.
                    /// </summary>
                    public Func<E1C3, ulong> key;
                    public Entity2JoinTo1By3(Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3> e1c, Func<TS1, Table<E1C3>> joinTable, Func<E1C3, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }
                    /// <summary>
                    /// Picks entity 2's single component table and returns the selector whose
                    /// Prepare builds the two-entity time-filtered plan.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1c<E2C1>(this, table1);
                    }
                    public class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// The join step, through which the plan reaches both the key delegate and
                        /// entity 1's selector.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent;
                        /// <summary>
                        /// Picks entity 2's component table from the TS2 state passed to Exec.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public E2Components1c(Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }
                        public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            // Every Prepare call allocates a separate plan and iterator set.
                            return new Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1c<E2C1>.Prepared(queryExecutor, this);
                        }
                        public class Prepared
                        {
                            /// <summary>
                            /// Query executor.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            /// <summary>
                            /// Previous components.
                            /// </summary>
                            public Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1c<E2C1> e2c;
                            /// <summary>
                            /// Iterators.
                            /// </summary>
                            IEnumerator<int>[] e1iter;
                            /// <summary>
                            /// IDs.
                            /// </summary>
                            ulong[][] tables1id;
                            /// <summary>
                            /// Entity 1's first table keeps the time-filtered iterator, as in the
                            /// single-entity plan.
                            /// </summary>
                            FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;
                            IndexEnumerator<E1C3> e1c3iter;
                            /// <summary>
                            /// Iterators.
                            /// </summary>
                            IEnumerator<int>[] e2iter;
                            /// <summary>
                            /// IDs.
                            /// </summary>
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            /// <summary>
                            /// Allocates iterators and slots once; Exec only resets and refills
                            /// them, so one plan serves one Exec call at a time.
                            /// </summary>
                            public Prepared(
                                QueryExecutor queryExecutor,
                                Entity1JoinTo0By0<TS1>.E1Components3tcc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                // Entity 1's selector supplies filter1 for the filtered iterator,
                                // reached through the join step.
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[3];
                                tables1id = new ulong[3][];
                                e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;
                                // Entity 2 has a single table, so its iterator and id arrays have
                                // one slot.
                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }
                            /// <param name="e1id"></param>
                            /// <param name="e1c1"></param>
                            /// <param name="e1c2"></param>
                            /// <param name="e1c3"></param>
                            /// <param name="e2id"></param>
                            /// <param name="e2c1"></param>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1);
                            /// <summary>
                            /// Execute.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
                            {
                                // Exec reaches entity 1's delegates through the join step each
                                // call.
                                var e1c = e2c.parent.e1c;
                                var tables1 = e1c.table1(ts1);
                                tables1id[0] = tables1.ids;
                                // The time value filters only table 1; the remaining tables are
                                // probed unfiltered.
                                e1c1iter.Reset(tables1, time);
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }
                                var tables2 = e1c.table2(ts1);
                                tables1id[1] = tables2.ids;
                                e1c2iter.Reset(tables2);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }
                                // Table 3 is probed as well, and its data later supplies the join
                                // keys.
                                var tables3 = e1c.table3(ts1);
                                tables1id[2] = tables3.ids;
                                e1c3iter.Reset(tables3);
                                if (!e1c3iter.MoveNext())
                                {
                                    return;
                                }
                                // Entity 2's table is probed last; an empty one ends Exec before
                                // any buffer is rented.
                                var e2tables1 = e2c.table1(ts2);
                                tables2id[0] = e2tables1.ids;
                                e2c1iter.Reset(e2tables1);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }
                                // Index lists of 3 and 1 match the table counts of the two
                                // entities and the sizes passed on release.
                                var ei1 = queryExecutor.GetIdxBufferList(3);
                                var ei2 = queryExecutor.GetIdxBufferList(1);
                                var e1 = queryExecutor.GetIDBuffer();
                                var e2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // Both entities are gathered independently before the join
                                    // links their rows.
                                    var e1Count = QueryExecutor.GatherEntity(e1, ei1, tables1id, e1iter);
                                    var e2Count = QueryExecutor.GatherEntity(e2, ei2, tables2id, e2iter);
                                    // The join stage is skipped only when both gathered counts are
                                    // zero.
                                    if (e1Count + e2Count > 0)
                                    {
                                        // Key buffer, match buffers and two row maps: jointIdx1 is
                                        // fed in and jointIdx2 is read back in the match loop.
                                        var joinKeys = queryExecutor.GetIDBuffer();
                                        var joinIds = queryExecutor.GetIdxBuffer();
                                        var joinList = queryExecutor.GetIdxBuffer();
                                        var jointIdx1 = queryExecutor.GetJoinIdxBuffer();
                                        var jointIdx2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Seeds jointIdx1 so left row i is gathered entity-1
                                            // row i; with e1Count 2, column 0 reads 0, 1.
                                            for (var i = 0; i < e1Count; i++)
                                            {
                                                jointIdx1[i, 0] = i;
                                            }
                                            // Keys come from entity 1's third component:
                                            // tables3.data indexed through ei1[2] gives each row's
                                            // E1C3, and e2c.parent.key turns it into a ulong;
                                            // width 1 because only the entity-1 row is carried.
                                            queryExecutor.FillReferences(joinKeys, e1Count, jointIdx1, jointIdx2, 0, tables3.data, ei1[2], e2c.parent.key, 1);

                                            // Matches the keys against gathered entity-2 ids; for
                                            // match i, joinIds[i] is the key row and joinList[i]
                                            // the entity-2 row.
                                            var joinCount = QueryExecutor.Join(joinKeys, e1Count, e2, e2Count, joinIds, joinList);

                                            for (var i = 0; i < joinCount; i++)
                                            {
                                                // Trace: joinIds[i] 1, jointIdx2[1, 0] 1 and
                                                // joinList[i] 0 give f entity-1 row 1 and entity-2
                                                // row 0.
                                                var a = joinIds[i];
                                                var b = jointIdx2[a, 0];
                                                var c = joinList[i];
                                                // Components are passed by ref into table storage,
                                                // so f can change them in place.
                                                f(e1[b], ref tables1.data[ei1[0][b]], ref tables2.data[ei1[1][b]], ref tables3.data[ei1[2][b]], e2[c], ref e2tables1.data[ei2[0][c]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Already-reported failures are rethrown unchanged, so
                                            // HandleException runs once for each.
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Other failures, including those from f, are reported
                                            // and wrapped so the outer catch passes them through.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Join buffers are returned in reverse order of
                                            // renting, even when f throws.
                                            queryExecutor.ReleaseJoinIdxBuffer(jointIdx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(jointIdx1);
                                            queryExecutor.ReleaseIdxBuffer(joinList);
                                            queryExecutor.ReleaseIdxBuffer(joinIds);
                                            queryExecutor.ReleaseIDBuffer(joinKeys);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    // Wrapped exceptions from the join stage are not reported
                                    // again here.
                                    throw;
                                }
                                catch (Exception ex)
                                {
                                    // Failures from GatherEntity are reported and wrapped here.
                                    queryExecutor.HandleException(ex);
                                    throw new QueryExecutor.HandledException(ex);
                                }
                                finally
                                {
                                    // Id buffers, then index lists, are released in reverse order,
                                    // with sizes 1 and 3 repeating the Get calls.
                                    queryExecutor.ReleaseIDBuffer(e2);
                                    queryExecutor.ReleaseIDBuffer(e1);
                                    queryExecutor.ReleaseIdxBufferList(ei2, 1);
                                    queryExecutor.ReleaseIdxBufferList(ei1, 3);
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Selector for components list 1.
            /// </summary>
            /// <typeparam name="E1C1"></typeparam>
            /// <typeparam name="E1C2"></typeparam>
            public partial class E1Components2ct<E1C1, E1C2>
				where E1C1 : IComponent, new()
				where E1C2 : IComponent, new()
            {
                public Entity1JoinTo0By0<TS1> parent;
                public Func<TS1, Table<E1C1>> table1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<E1C2, int, bool> filter2;
                public E1Components2ct(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<E1C2, int, bool> filter2)
                {
                    // Stores the delegates unchanged; here the filter belongs to the second table,
                    // whereas in the three-component selector it belongs to the first.
                    this.parent = parent;
                    this.table1 = table1;
                    this.table2 = table2;
                    this.filter2 = filter2;
                }
            }
        }
	}
}
