/*
 * Runs a prepared five-entity join over component tables and hands every matched combination to a
 * callback, with each entity's id and its component by ref. In each join step a ulong key read
 * from an earlier entity's component is matched against the gathered ids of the next entity:
 * entities 2 and 3 match keys read from entity 1, entity 4 from entity 3, and entity 5 from entity
 * 4. Builder objects are linked through parent fields, and Prepared walks back up that chain to
 * reach each entity's table selector and join key. Exec selects each table from the caller's state
 * objects and stops early if any is empty, then borrows pooled buffers from QueryExecutor and
 * gathers ids. It then widens rows of per-entity indices one join at a time and returns every
 * buffer in finally blocks. The later part declares the Entity5JoinTo2By1 builder, whose key reads
 * entity 2's component, with its component holder, a Join step to a sixth entity and the same
 * Prepared setup.
 */
using System;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {
                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        public partial class Entity3JoinTo1By1<TS3> where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public partial class Entity4JoinTo3By1<TS4> where TS4 : new()
                                {
                                    public partial class E4Components1c<E4C1> where E4C1 : IComponent, new()
                                    {
                                        public partial class Entity5JoinTo4By1<TS5> where TS5 : new()
                                        {
                                            public partial class E5Components1c<E5C1> where E5C1 : IComponent, new()
                                            {
                                                /// <summary>
                                                /// Builds the reusable executor for this five-entity
                                                /// chain; the returned Prepared keeps a reference to
                                                /// this builder and reads its parents on every Exec
                                                /// call.
                                                /// </summary>
                                                public Prepared Prepare(QueryExecutor queryExecutor)
                                                {
                                                    return new Prepared(queryExecutor, this);
                                                }

                                                /// <summary>
                                                /// Holds per-query iterator state allocated once in
                                                /// the constructor and reused by every Exec call.
                                                /// Exec overwrites these fields on each call, so two
                                                /// overlapping Exec calls on one Prepared would share
                                                /// and clobber them.
                                                /// </summary>
                                                public class Prepared
                                                {
                                                    /// <summary>
                                                    /// Source of the pooled id, index and join buffers,
                                                    /// and the sink for exceptions raised during
                                                    /// execution.
                                                    /// </summary>
                                                    public QueryExecutor queryExecutor;
                                                    /// <summary>
                                                    /// Last link of the builder chain; the other four
                                                    /// component holders are reached from it through
                                                    /// parent fields.
                                                    /// </summary>
                                                    public E5Components1c<E5C1> e5c;

                                                    /// <summary>
                                                    /// One-element array whose only entry is e1c1iter, in
                                                    /// the shape GatherEntity takes, since entity 1
                                                    /// contributes a single component type.
                                                    /// </summary>
                                                    private IEnumerator<int>[] e1iter;
                                                    /// <summary>
                                                    /// Slot 0 is refilled on each Exec with the id array
                                                    /// of the table chosen for that call, and is passed
                                                    /// to GatherEntity alongside e1iter.
                                                    /// </summary>
                                                    private ulong[][] tables1id;
                                                    /// <summary>
                                                    /// Reset with a fresh table result on every Exec, so
                                                    /// one instance serves all calls instead of
                                                    /// allocating per query.
                                                    /// </summary>
                                                    private IndexEnumerator<E1C1> e1c1iter;

                                                    private IEnumerator<int>[] e2iter;
                                                    private ulong[][] tables2id;
                                                    private IndexEnumerator<E2C1> e2c1iter;

                                                    private IEnumerator<int>[] e3iter;
                                                    private ulong[][] tables3id;
                                                    private IndexEnumerator<E3C1> e3c1iter;

                                                    private IEnumerator<int>[] e4iter;
                                                    private ulong[][] tables4id;
                                                    private IndexEnumerator<E4C1> e4c1iter;

                                                    private IEnumerator<int>[] e5iter;
                                                    private ulong[][] tables5id;
                                                    private IndexEnumerator<E5C1> e5c1iter;

                                                    /// <summary>
                                                    /// Allocates the five iterator arrays, id-table
                                                    /// arrays and index enumerators once, so Exec only
                                                    /// resets them.
                                                    /// </summary>
                                                    public Prepared(QueryExecutor queryExecutor, E5Components1c<E5C1> e5c)
                                                    {
                                                        this.queryExecutor = queryExecutor;
                                                        this.e5c = e5c;

                                                        // Walks from the fifth component holder up through
                                                        // each parent to reach the component holders of
                                                        // entities 4, 3, 2 and 1.
                                                        var e4c = e5c.parent.e4c;
                                                        var e3c = e4c.parent.e3c;
                                                        var e2c = e3c.parent.e2c;
                                                        var e1c = e2c.parent.e1c;
                                                        // Each entity gets the same three pieces: a one-slot
                                                        // iterator array, a one-slot id-table array, and the
                                                        // enumerator placed in slot 0 of that iterator
                                                        // array.
                                                        e1iter = new IEnumerator<int>[1];
                                                        tables1id = new ulong[1][];
                                                        e1c1iter = new IndexEnumerator<E1C1>();
                                                        // The array and the field refer to the same
                                                        // enumerator, so resetting the field in Exec also
                                                        // resets what GatherEntity iterates.
                                                        e1iter[0] = e1c1iter;
                                                        e2iter = new IEnumerator<int>[1];
                                                        tables2id = new ulong[1][];
                                                        e2c1iter = new IndexEnumerator<E2C1>();
                                                        e2iter[0] = e2c1iter;
                                                        e3iter = new IEnumerator<int>[1];
                                                        tables3id = new ulong[1][];
                                                        e3c1iter = new IndexEnumerator<E3C1>();
                                                        e3iter[0] = e3c1iter;
                                                        e4iter = new IEnumerator<int>[1];
                                                        tables4id = new ulong[1][];
                                                        e4c1iter = new IndexEnumerator<E4C1>();
                                                        e4iter[0] = e4c1iter;
                                                        e5iter = new IEnumerator<int>[1];
                                                        tables5id = new ulong[1][];
                                                        e5c1iter = new IndexEnumerator<E5C1>();
                                                        e5iter[0] = e5c1iter;
                                                    }

                                                    /// <summary>
                                                    /// ts1 to ts5 are passed to each entity's table
                                                    /// selector to pick the tables for this call; f runs
                                                    /// once per joined combination. Returns without
                                                    /// calling f when a table is empty or no join pairs
                                                    /// survive.
                                                    /// </summary>
                                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f)
                                                    {
                                                        // Same parent walk as the constructor, repeated here
                                                        // because only e5c is stored.
                                                        var e4c = e5c.parent.e4c;
                                                        var e3c = e4c.parent.e3c;
                                                        var e2c = e3c.parent.e2c;
                                                        var e1c = e2c.parent.e1c;
                                                        // Obtains entity 1's table, records its id array for
                                                        // GatherEntity and points the enumerator at it.
                                                        var tableResult1 = e1c.table1(ts1);
                                                        tables1id[0] = tableResult1.ids;
                                                        e1c1iter.Reset(tableResult1);
                                                        // An empty first table means no combination can
                                                        // match, so Exec returns before any pooled buffer is
                                                        // borrowed; nothing needs releasing on this path.
                                                        if (!e1c1iter.MoveNext())
                                                        {
                                                            return;
                                                        }
                                                        // Entities 2 to 5 repeat the same select, reset and
                                                        // emptiness check, in chain order, each returning
                                                        // early before buffers are taken.
                                                        var tableResult2 = e2c.table1(ts2);
                                                        tables2id[0] = tableResult2.ids;
                                                        e2c1iter.Reset(tableResult2);
                                                        if (!e2c1iter.MoveNext())
                                                        {
                                                            return;
                                                        }
                                                        var tableResult3 = e3c.table1(ts3);
                                                        tables3id[0] = tableResult3.ids;
                                                        e3c1iter.Reset(tableResult3);
                                                        if (!e3c1iter.MoveNext())
                                                        {
                                                            return;
                                                        }
                                                        var tableResult4 = e4c.table1(ts4);
                                                        tables4id[0] = tableResult4.ids;
                                                        e4c1iter.Reset(tableResult4);
                                                        if (!e4c1iter.MoveNext())
                                                        {
                                                            return;
                                                        }
                                                        // Entity 5's table comes from its own holder; the
                                                        // key joining it to entity 4 lives on that holder's
                                                        // parent.
                                                        var tableResult5 = e5c.table1(ts5);
                                                        tables5id[0] = tableResult5.ids;
                                                        e5c1iter.Reset(tableResult5);
                                                        if (!e5c1iter.MoveNext())
                                                        {
                                                            return;
                                                        }
                                                        // Each index-buffer list is requested with size 1 to
                                                        // match the single component iterator per entity;
                                                        // the finally block releases each list with the same
                                                        // size.
                                                        var idxBuffer1List = queryExecutor.GetIdxBufferList(1);
                                                        var idxBuffer2List = queryExecutor.GetIdxBufferList(1);
                                                        var idxBuffer3List = queryExecutor.GetIdxBufferList(1);
                                                        var idxBuffer4List = queryExecutor.GetIdxBufferList(1);
                                                        var idxBuffer5List = queryExecutor.GetIdxBufferList(1);
                                                        // Receives the ids GatherEntity collects for each
                                                        // entity; the callback reads ids from these buffers
                                                        // by gathered position.
                                                        var idBuffer1 = queryExecutor.GetIDBuffer();
                                                        var idBuffer2 = queryExecutor.GetIDBuffer();
                                                        var idBuffer3 = queryExecutor.GetIDBuffer();
                                                        var idBuffer4 = queryExecutor.GetIDBuffer();
                                                        var idBuffer5 = queryExecutor.GetIDBuffer();
                                                        // The outer try guarantees all ten gathered buffers
                                                        // go back to the pool whether the join finishes,
                                                        // returns or throws.
                                                        try
                                                        {
                                                            // Each GatherEntity call returns a count: it fills
                                                            // idBufferN with that entity's ids and
                                                            // idxBufferNList[0] with positions into that table's
                                                            // data, the two indexed by the same gathered
                                                            // position.
                                                            var r1 = QueryExecutor.GatherEntity(idBuffer1, idxBuffer1List, tables1id, e1iter);
                                                            var r2 = QueryExecutor.GatherEntity(idBuffer2, idxBuffer2List, tables2id, e2iter);
                                                            var r3 = QueryExecutor.GatherEntity(idBuffer3, idxBuffer3List, tables3id, e3iter);
                                                            var r4 = QueryExecutor.GatherEntity(idBuffer4, idxBuffer4List, tables4id, e4iter);
                                                            var r5 = QueryExecutor.GatherEntity(idBuffer5, idxBuffer5List, tables5id, e5iter);
                                                            // Sum of the five gathered counts; the join phase
                                                            // runs only when it is positive.
                                                            var min = r1 + r2 + r3 + r4 + r5;
                                                            if (min > 0)
                                                            {
                                                                // Borrowed from the pool for the join phase only,
                                                                // and released by the inner finally before the
                                                                // gathered buffers.
                                                                var referenceIds = queryExecutor.GetIDBuffer();
                                                                var buffer1 = queryExecutor.GetIdxBuffer();
                                                                var buffer2 = queryExecutor.GetIdxBuffer();
                                                                var resultIdxs = queryExecutor.GetJoinIdxBuffer();
                                                                var srcIdxs = queryExecutor.GetJoinIdxBuffer();
                                                                try
                                                                {
                                                                    // Starts one row per gathered entity 1 item, with
                                                                    // column 0 holding its gathered position: for r1 = 3
                                                                    // the rows are 0, 1 and 2.
                                                                    for (var i = 0; i < r1; i++)
                                                                    {
                                                                        resultIdxs[i, 0] = i;
                                                                    }
                                                                    // Reads entity 1's data through column 0 and applies
                                                                    // entity 2's join key into referenceIds. The loops
                                                                    // that follow read earlier columns from srcIdxs,
                                                                    // because they overwrite resultIdxs row by row; the
                                                                    // last argument is how many columns are filled so
                                                                    // far.
                                                                    queryExecutor.FillReferences(referenceIds, r1, resultIdxs, srcIdxs, 0, tableResult1.data, idxBuffer1List[0], e2c.parent.key, 1);
                                                                    // Matches the reference ids against entity 2's
                                                                    // gathered ids; for each of the r21 pairs, buffer1
                                                                    // holds the left row and buffer2 the matching
                                                                    // position in idBuffer2.
                                                                    var r21 = QueryExecutor.Join(referenceIds, r1, idBuffer2, r2, buffer1, buffer2);
                                                                    // Rebuilds rows as two columns. Example: with r1 = 3
                                                                    // and pairs buffer1 = {0, 2}, buffer2 = {1, 0}, the
                                                                    // rows become (0, 1) and (2, 0); an entity 1 row
                                                                    // with no match disappears, and one with several
                                                                    // matches repeats.
                                                                    for (var i = 0; i < r21; i++)
                                                                    {
                                                                        var src2 = buffer1[i];
                                                                        resultIdxs[i, 0] = srcIdxs[src2, 0];
                                                                        resultIdxs[i, 1] = buffer2[i];
                                                                    }
                                                                    // Entity 3's key is applied to entity 1's data
                                                                    // again, column 0, because entity 3 joins to entity
                                                                    // 1, not to entity 2; the rows now carry two
                                                                    // columns.
                                                                    queryExecutor.FillReferences(referenceIds, r21, resultIdxs, srcIdxs, 0, tableResult1.data, idxBuffer1List[0], e3c.parent.key, 2);
                                                                    // Matches the reference ids against entity 3's
                                                                    // gathered ids, giving r31 pairs in buffer1 and
                                                                    // buffer2.
                                                                    var r31 = QueryExecutor.Join(referenceIds, r21, idBuffer3, r3, buffer1, buffer2);
                                                                    // Copies columns 0 and 1 from the source row and
                                                                    // adds entity 3's position as column 2.
                                                                    for (var i = 0; i < r31; i++)
                                                                    {
                                                                        var src3 = buffer1[i];
                                                                        resultIdxs[i, 0] = srcIdxs[src3, 0];
                                                                        resultIdxs[i, 1] = srcIdxs[src3, 1];
                                                                        resultIdxs[i, 2] = buffer2[i];
                                                                    }
                                                                    // Column 2 and entity 3's data are used here because
                                                                    // entity 4 joins to entity 3; three columns are
                                                                    // live.
                                                                    queryExecutor.FillReferences(referenceIds, r31, resultIdxs, srcIdxs, 2, tableResult3.data, idxBuffer3List[0], e4c.parent.key, 3);
                                                                    // Matches the reference ids against entity 4's
                                                                    // gathered ids, giving r41 pairs.
                                                                    var r41 = QueryExecutor.Join(referenceIds, r31, idBuffer4, r4, buffer1, buffer2);
                                                                    // Carries columns 0 to 2 over from the source row
                                                                    // and adds entity 4's position as column 3.
                                                                    for (var i = 0; i < r41; i++)
                                                                    {
                                                                        var src4 = buffer1[i];
                                                                        resultIdxs[i, 0] = srcIdxs[src4, 0];
                                                                        resultIdxs[i, 1] = srcIdxs[src4, 1];
                                                                        resultIdxs[i, 2] = srcIdxs[src4, 2];
                                                                        resultIdxs[i, 3] = buffer2[i];
                                                                    }
                                                                    // Entity 5 joins to entity 4, so the key reads
                                                                    // entity 4's data through column 3, with four
                                                                    // columns live.
                                                                    queryExecutor.FillReferences(referenceIds, r41, resultIdxs, srcIdxs, 3, tableResult4.data, idxBuffer4List[0], e5c.parent.key, 4);
                                                                    // Each of the r51 pairs yields one full five-entity
                                                                    // combination.
                                                                    var r51 = QueryExecutor.Join(referenceIds, r41, idBuffer5, r5, buffer1, buffer2);
                                                                    for (var i = 0; i < r51; i++)
                                                                    {
                                                                        // Unpacks the surviving row into one gathered
                                                                        // position per entity; position 5 comes straight
                                                                        // from the join output.
                                                                        var src51 = buffer1[i];
                                                                        var srcIdx_1 = srcIdxs[src51, 0];
                                                                        var srcIdx_2 = srcIdxs[src51, 1];
                                                                        var srcIdx_3 = srcIdxs[src51, 2];
                                                                        var srcIdx_4 = srcIdxs[src51, 3];
                                                                        var srcIdx_5 = buffer2[i];
                                                                        // Each gathered position indexes the id buffer
                                                                        // directly and, through the index buffer, the table
                                                                        // data, so f receives refs into the table arrays and
                                                                        // can modify components in place.
                                                                        f(idBuffer1[srcIdx_1], ref tableResult1.data[idxBuffer1List[0][srcIdx_1]], idBuffer2[srcIdx_2], ref tableResult2.data[idxBuffer2List[0][srcIdx_2]], idBuffer3[srcIdx_3], ref tableResult3.data[idxBuffer3List[0][srcIdx_3]], idBuffer4[srcIdx_4], ref tableResult4.data[idxBuffer4List[0][srcIdx_4]], idBuffer5[srcIdx_5], ref tableResult5.data[idxBuffer5List[0][srcIdx_5]]);
                                                                    }
                                                                }
                                                                catch (QueryExecutor.HandledException)
                                                                {
                                                                    // An exception already reported by HandleException
                                                                    // is rethrown as is, so the outer catch does not
                                                                    // report it a second time.
                                                                    throw;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    // Any other failure, including one thrown by f, is
                                                                    // reported once and wrapped, which lets the outer
                                                                    // handler recognise it.
                                                                    queryExecutor.HandleException(ex);
                                                                    throw new QueryExecutor.HandledException(ex);
                                                                }
                                                                finally
                                                                {
                                                                    // Returns the join-phase buffers to the pool in
                                                                    // reverse order of borrowing, before the outer
                                                                    // finally returns the gathered buffers.
                                                                    queryExecutor.ReleaseJoinIdxBuffer(srcIdxs);
                                                                    queryExecutor.ReleaseJoinIdxBuffer(resultIdxs);
                                                                    queryExecutor.ReleaseIdxBuffer(buffer2);
                                                                    queryExecutor.ReleaseIdxBuffer(buffer1);
                                                                    queryExecutor.ReleaseIDBuffer(referenceIds);
                                                                }
                                                            }
                                                        }
                                                        catch (QueryExecutor.HandledException)
                                                        {
                                                            // Passes an already handled exception from the join
                                                            // phase straight through.
                                                            throw;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Covers failures in GatherEntity or elsewhere
                                                            // before the join phase, reported and wrapped like
                                                            // the inner handler.
                                                            queryExecutor.HandleException(ex);
                                                            throw new QueryExecutor.HandledException(ex);
                                                        }
                                                        finally
                                                        {
                                                            // Releases the id buffers in reverse order of
                                                            // borrowing; this runs on normal completion and on
                                                            // error, but not on the early empty-table returns,
                                                            // which borrow nothing.
                                                            queryExecutor.ReleaseIDBuffer(idBuffer5);
                                                            queryExecutor.ReleaseIDBuffer(idBuffer4);
                                                            queryExecutor.ReleaseIDBuffer(idBuffer3);
                                                            queryExecutor.ReleaseIDBuffer(idBuffer2);
                                                            queryExecutor.ReleaseIDBuffer(idBuffer1);
                                                            // Each list is released with size 1, matching the
                                                            // size it was requested with.
                                                            queryExecutor.ReleaseIdxBufferList(idxBuffer5List, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxBuffer4List, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxBuffer3List, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxBuffer2List, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxBuffer1List, 1);
                                                        }
                                                    }

                                                    /// <summary>
                                                    /// Callback for one joined combination; the ref
                                                    /// parameters alias the table data, so writes to them
                                                    /// persist after the call.
                                                    /// </summary>
                                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1, ulong e5id, ref E5C1 e5c1);
                                                }
                                            }
                                        }

                                        public partial class Entity5JoinTo2By1<TS5> where TS5 : new()
                                        {
                                            /// <summary>
                                            /// Link back to the fourth entity's component holder,
                                            /// through which Prepared reaches earlier entities.
                                            /// </summary>
                                            public E4Components1c<E4C1> e4c;
                                            /// <summary>
                                            /// Selects, from a state value of type TS2, a table of
                                            /// entity 2's component.
                                            /// </summary>
                                            public Func<TS2, Table<E2C1>> joinTable;
                                            /// <summary>
                                            /// Reads the ulong from an entity 2 component that is
                                            /// matched against the fifth entity's ids.
                                            /// </summary>
                                            public Func<E2C1, ulong> key;

                                            /// <summary>
                                            /// Only stores the chain link and the two delegates;
                                            /// nothing is evaluated until a Prepared runs.
                                            /// </summary>
                                            public Entity5JoinTo2By1(E4Components1c<E4C1> e4c, Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key)
                                            {
                                                this.e4c = e4c;
                                                this.joinTable = joinTable;
                                                this.key = key;
                                            }

                                            /// <summary>
                                            /// Fixes the fifth entity's component type and table
                                            /// selector, producing the holder that can be prepared
                                            /// or joined further.
                                            /// </summary>
                                            public E5Components1c<E5C1> Components<E5C1>(Func<TS5, Table<E5C1>> table1) where E5C1 : IComponent, new()
                                            {
                                                return new E5Components1c<E5C1>(this, table1);
                                            }

                                            public partial class E5Components1c<E5C1> where E5C1 : IComponent, new()
                                            {
                                                /// <summary>
                                                /// Back link used by Prepared to reach e4c and,
                                                /// through it, the earlier holders.
                                                /// </summary>
                                                public Entity5JoinTo2By1<TS5> parent;
                                                /// <summary>
                                                /// Called with the TS5 state to pick the fifth
                                                /// entity's table for a query.
                                                /// </summary>
                                                public Func<TS5, Table<E5C1>> table1;

                                                public E5Components1c(Entity5JoinTo2By1<TS5> parent, Func<TS5, Table<E5C1>> table1)
                                                {
                                                    this.parent = parent;
                                                    this.table1 = table1;
                                                }

                                                /// <summary>
                                                /// Creates the executor for this chain, with iterator
                                                /// state allocated once for repeated use.
                                                /// </summary>
                                                public Prepared Prepare(QueryExecutor queryExecutor)
                                                {
                                                    return new Prepared(queryExecutor, this);
                                                }

                                                /// <summary>
                                                /// Extends the chain to a sixth entity, storing the
                                                /// selector and key that match its ids against values
                                                /// read from this entity's component.
                                                /// </summary>
                                                public Entity6JoinTo5By1<TS6> Join<TS6>(Func<TS5, Table<E5C1>> joinTable, Func<E5C1, ulong> key) where TS6 : new()
                                                {
                                                    return new Entity6JoinTo5By1<TS6>(this, joinTable, key);
                                                }

                                                public partial class Prepared
                                                {
                                                    /// <summary>
                                                    /// Source of pooled buffers and the handler for
                                                    /// exceptions during execution.
                                                    /// </summary>
                                                    public QueryExecutor queryExecutor;
                                                    /// <summary>
                                                    /// Start of the parent walk that reaches the other
                                                    /// four component holders.
                                                    /// </summary>
                                                    public E5Components1c<E5C1> e5c;

                                                    /// <summary>
                                                    /// As in the other Prepared, each entity gets a
                                                    /// one-slot iterator array, a one-slot id-table array
                                                    /// and a reusable index enumerator.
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

                                                    private IEnumerator<int>[] e4iter;
                                                    private ulong[][] tables4id;
                                                    private IndexEnumerator<E4C1> e4c1iter;

                                                    private IEnumerator<int>[] e5iter;
                                                    private ulong[][] tables5id;
                                                    private IndexEnumerator<E5C1> e5c1iter;

                                                    /// <summary>
                                                    /// Allocates all per-entity iteration state up front,
                                                    /// so query execution only resets it.
                                                    /// </summary>
                                                    public Prepared(QueryExecutor queryExecutor, E5Components1c<E5C1> e5c)
                                                    {
                                                        this.queryExecutor = queryExecutor;
                                                        this.e5c = e5c;

                                                        // Walks the parent links from the fifth holder back
                                                        // to the first.
                                                        var e4c = e5c.parent.e4c;
                                                        var e3c = e4c.parent.e3c;
                                                        var e2c = e3c.parent.e2c;
                                                        var e1c = e2c.parent.e1c;
                                                        e1iter = new IEnumerator<int>[1];
                                                        tables1id = new ulong[1][];
                                                        e1c1iter = new IndexEnumerator<E1C1>();
                                                        // Slot 0 holds the very enumerator stored in the
                                                        // field, so resetting the field also resets what is
                                                        // iterated through the array.
                                                        e1iter[0] = e1c1iter;
                                                        e2iter = new IEnumerator<int>[1];
                                                        tables2id = new ulong[1][];
                                                        e2c1iter = new IndexEnumerator<E2C1>();
                                                        e2iter[0] = e2c1iter;
                                                        e3iter = new IEnumerator<int>[1];
                                                        tables3id = new ulong[1][];
                                                        e3c1iter = new IndexEnumerator<E3C1>();
                                                        e3iter[0] = e3c1iter;
                                                        e4iter = new IEnumerator<int>[1];
                                                        tables4id = new ulong[1][];
                                                        e4c1iter = new IndexEnumerator<E4C1>();
                                                        e4iter[0] = e4c1iter;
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
