/*
 * Builds and runs a chained join over entities taken from several component tables. Each level's
 * builder object holds a function that picks that level's Table from a caller-supplied state
 * value, and key levels also hold a function that turns the previous level's component into a
 * ulong to match. Builders link backward through parent fields, so a Prepared object walks e4c,
 * e3c, e2c and e1c to reach every selector. Exec gathers IDs and data indices per level into
 * buffers rented from the QueryExecutor, joins level by level, and calls the caller's Processor
 * once per fully joined combination.
 */
using System;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        // Entity1Join0By0

        public partial class Entity1JoinTo0By0<TS1>
            where TS1 : new()
        {
            public partial class E1Components1c<E1C1>
                where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1ByID<TS2>
                    where TS2 : new()
                {
                    public partial class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By1<TS3>
                            where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {
                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Callback for one joined triple: each entity's ID plus a
                                    /// reference into its table's data storage, so assignments made
                                    /// inside the callback change the stored component.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1);

                                    /// <summary>
                                    /// The state values ts1 to ts3 reach only the level selectors,
                                    /// so one Prepared can run against different states; the
                                    /// iterator and table-ID fields are overwritten on every call.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        // Walks back up the builder chain to reach the selectors
                                        // of levels 2 and 1; level 3's own builder is the e3c
                                        // field.
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // Each level is set up the same way: select the table,
                                        // expose its ID array through the one-slot array
                                        // GatherEntity reads, and point the level's iterator at
                                        // the table.
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        // If a level's first MoveNext yields nothing, the method
                                        // returns before renting any buffer, so nothing needs
                                        // releasing and f is never called; tables of later levels
                                        // are not even selected.
                                        if (!e1c1iter.MoveNext()) return;
                                        var table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) return;
                                        var table3 = e3c.table1(ts3);
                                        tables3id[0] = table3.ids;
                                        e3c1iter.Reset(table3);
                                        if (!e3c1iter.MoveNext()) return;
                                        // One index list per level, each with one slot for that
                                        // level's single component table; the count 1 must agree
                                        // with the ReleaseIdxBufferList calls in the outer
                                        // finally.
                                        var idx1 = queryExecutor.GetIdxBufferList(1);
                                        var idx2 = queryExecutor.GetIdxBufferList(1);
                                        var idx3 = queryExecutor.GetIdxBufferList(1);
                                        // Position p in e1es and in idx1[0] describe the same
                                        // entity, which lets the callback step go from one joined
                                        // position to both the ID and the data slot.
                                        var e1es = queryExecutor.GetIDBuffer();
                                        var e2es = queryExecutor.GetIDBuffer();
                                        var e3es = queryExecutor.GetIDBuffer();
                                        // From here on every exit passes through the finally
                                        // below, which returns these six buffers in reverse order
                                        // of renting.
                                        try
                                        {
                                            // Each count is the number of gathered entries for
                                            // that level and bounds the positions later stored in
                                            // the join rows.
                                            var count1 = QueryExecutor.GatherEntity(e1es, idx1, tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(e2es, idx2, tables2id, e2iter);
                                            var count3 = QueryExecutor.GatherEntity(e3es, idx3, tables3id, e3iter);
                                            // Join work runs when any level gathered at least one
                                            // entity; with count1 of zero the seed loop writes no
                                            // rows.
                                            if (count1 + count2 + count3 > 0)
                                            {
                                                // joinedIDs holds the values the next Join matches
                                                // against, leftIndices and rightIndices receive
                                                // matched pairs, and the two join-index buffers hold
                                                // one row per combination with one column per level.
                                                var joinedIDs = queryExecutor.GetIDBuffer();
                                                var leftIndices = queryExecutor.GetIdxBuffer();
                                                var rightIndices = queryExecutor.GetIdxBuffer();
                                                var joinedIndices = queryExecutor.GetJoinIdxBuffer();
                                                var newJoinedIndices = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // Seeds one row per gathered level-1 entity; column
                                                    // 0 stores its position in e1es and idx1[0]. With
                                                    // count1 = 3 the rows are [0], [1], [2].
                                                    for (var i = 0; i < count1; i++)
                                                        joinedIndices[i, 0] = i;

                                                    // Fills joinedIDs for the first join from level 1's
                                                    // ID array through idx1[0], reading column 0 of rows
                                                    // that are 1 wide; the loop after Join reads
                                                    // newJoinedIndices back by left index, relying on
                                                    // this call to write those rows.
                                                    queryExecutor.FillIDReferences(joinedIDs, count1, joinedIndices, newJoinedIndices, 0, table1.ids, idx1[0], 1);

                                                    // Matches level-1 keys against gathered level-2 IDs;
                                                    // for each match k, leftIndices[k] is a position in
                                                    // joinedIDs and rightIndices[k] a position in e2es,
                                                    // and the return value counts the matches.
                                                    var joinCount = QueryExecutor.Join(joinedIDs, count1, e2es, count2, leftIndices, rightIndices);
                                                    // Rebuilds joinedIndices with one row per match. If
                                                    // the matches are (left 1, right 0) and (left 2,
                                                    // right 3), the rows become [newJoinedIndices[1,0],
                                                    // 0] and [newJoinedIndices[2,0], 3]; a left row
                                                    // matching several right entries becomes several
                                                    // rows.
                                                    for (var i = 0; i < joinCount; i++)
                                                    {
                                                        var ll = leftIndices[i];
                                                        joinedIndices[i, 0] = newJoinedIndices[ll, 0];
                                                        joinedIndices[i, 1] = rightIndices[i];
                                                    }

                                                    // Passes level-2 data, its index list and level 3's
                                                    // key function for column 1 of rows now 2 wide, so
                                                    // the keys for the next join come from level-2
                                                    // components rather than from IDs.
                                                    queryExecutor.FillReferences(joinedIDs, joinCount, joinedIndices, newJoinedIndices, 1, table2.data, idx2[0], e3c.parent.key, 2);

                                                    // Second join: the component-derived keys against
                                                    // level-3 entity IDs; joinCount2 is the number of
                                                    // full three-level combinations.
                                                    var joinCount2 = QueryExecutor.Join(joinedIDs, joinCount, e3es, count3, leftIndices, rightIndices);
                                                    for (var i = 0; i < joinCount2; i++)
                                                    {
                                                        // No further join follows, so instead of rebuilding
                                                        // joinedIndices the loop reads levels 1 and 2
                                                        // straight from newJoinedIndices and level 3 from
                                                        // rightIndices.
                                                        var ll = leftIndices[i];
                                                        var ll2 = newJoinedIndices[ll, 0];
                                                        var ll3 = newJoinedIndices[ll, 1];
                                                        var ll4 = rightIndices[i];
                                                        // Each level's position selects both the ID in its
                                                        // ID buffer and, through its index list, the data
                                                        // slot passed by ref; an entity appears once for
                                                        // every combination it belongs to.
                                                        f(e1es[ll2], ref table1.data[idx1[0][ll2]],
                                                            e2es[ll3], ref table2.data[idx2[0][ll3]],
                                                            e3es[ll4], ref table3.data[idx3[0][ll4]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    // Already reported by an inner handler; rethrown
                                                    // unchanged so HandleException runs once per
                                                    // failure.
                                                    throw;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Any other exception, including one thrown from f,
                                                    // is reported to the executor and then wrapped, so
                                                    // the outer catch only rethrows it.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Join buffers are returned in reverse order of
                                                    // renting, on success and on failure alike.
                                                    queryExecutor.ReleaseJoinIdxBuffer(newJoinedIndices);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinedIndices);
                                                    queryExecutor.ReleaseIdxBuffer(rightIndices);
                                                    queryExecutor.ReleaseIdxBuffer(leftIndices);
                                                    queryExecutor.ReleaseIDBuffer(joinedIDs);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Catches the wrapper raised by the inner block so it
                                            // is not reported a second time.
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Failures in GatherEntity and other steps outside the
                                            // join block get the same report-and-wrap handling.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Each index list is released with the count 1 it was
                                            // rented with.
                                            queryExecutor.ReleaseIDBuffer(e3es);
                                            queryExecutor.ReleaseIDBuffer(e2es);
                                            queryExecutor.ReleaseIDBuffer(e1es);
                                            queryExecutor.ReleaseIdxBufferList(idx3, 1);
                                            queryExecutor.ReleaseIdxBufferList(idx2, 1);
                                            queryExecutor.ReleaseIdxBufferList(idx1, 1);
                                        }
                                    }
                                }

                                public partial class Entity4JoinTo3By1<TS4>
                                    where TS4 : new()
                                {
                                    /// <summary>
                                    /// Level-3 builder this level hangs from; Prepared walks
                                    /// through it to reach levels 2 and 1.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;
                                    public Func<TS3, Table<E3C1>> joinTable;
                                    /// <summary>
                                    /// Maps a level-3 component to the ulong that level-4 entity
                                    /// IDs are matched against; the four-level Exec passes it to
                                    /// FillReferences for the join from level 3 to level 4.
                                    /// </summary>
                                    public Func<E3C1, ulong> key;

                                    /// <summary>
                                    /// Stores the chain link, table selector and key function as
                                    /// given, with no checks.
                                    /// </summary>
                                    public Entity4JoinTo3By1(
                                        E3Components1c<E3C1> e3c,
                                        Func<TS3, Table<E3C1>> joinTable,
                                        Func<E3C1, ulong> key)
                                    {
                                        this.e3c = e3c;
                                        this.joinTable = joinTable;
                                        this.key = key;
                                    }

                                    /// <summary>
                                    /// Chooses how level 4's component table is picked from the TS4
                                    /// state and returns the builder that can be prepared or
                                    /// extended.
                                    /// </summary>
                                    public E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1)
                                        where E4C1 : IComponent, new()
                                    {
                                        return new E4Components1c<E4C1>(this, table1);
                                    }

                                    public partial class E4Components1c<E4C1>
                                        where E4C1 : IComponent, new()
                                    {
                                        /// <summary>
                                        /// Link back to the level-4 join node, whose key function
                                        /// and level-3 builder Exec reads.
                                        /// </summary>
                                        public Entity4JoinTo3By1<TS4> parent;
                                        /// <summary>
                                        /// Selector resolving level 4's table from the TS4 state
                                        /// passed to Exec; it is read on each Exec call.
                                        /// </summary>
                                        public Func<TS4, Table<E4C1>> table1;

                                        public E4Components1c(
                                            Entity4JoinTo3By1<TS4> parent,
                                            Func<TS4, Table<E4C1>> table1)
                                        {
                                            this.parent = parent;
                                            this.table1 = table1;
                                        }

                                        /// <summary>
                                        /// Binds the query chain to an executor, which lends and
                                        /// takes back every pooled buffer used during Exec.
                                        /// </summary>
                                        public Prepared Prepare(QueryExecutor queryExecutor)
                                        {
                                            return new Prepared(queryExecutor, this);
                                        }

                                        /// <summary>
                                        /// Adds a fifth level that keeps a link back to this
                                        /// builder, so its Prepared can walk up the whole chain.
                                        /// </summary>
                                        public Entity5JoinTo1ByID<TS5> JoinTo1<TS5>()
                                            where TS5 : new()
                                        {
                                            return new Entity5JoinTo1ByID<TS5>(this);
                                        }

                                        /// <summary>
                                        /// Reusable execution state for the four-level query: one
                                        /// iterator and one one-slot table-ID array per level,
                                        /// created once and refilled by every Exec.
                                        /// </summary>
                                        public class Prepared
                                        {
                                            public QueryExecutor queryExecutor;
                                            public E4Components1c<E4C1> e4c;

                                            /// <summary>
                                            /// Each level has a one-element enumerator array and a
                                            /// one-element table-ID array, the shapes GatherEntity
                                            /// takes, with the enumerator also kept in its typed
                                            /// form so Exec can call Reset with a table.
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

                                            /// <summary>
                                            /// Keeps a reference to the final builder rather than
                                            /// copying its selectors, so Exec reads the builders'
                                            /// fields as they are at call time.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor, E4Components1c<E4C1> e4c)
                                            {
                                                this.queryExecutor = queryExecutor;
                                                this.e4c = e4c;

                                                var e3c = e4c.parent.e3c;
                                                var e2c = e3c.parent.e2c;
                                                var e1c = e2c.parent.e1c;

                                                // The typed iterator is stored both directly and as
                                                // slot 0 of the interface array, so Reset on the
                                                // field changes the enumerator GatherEntity reads.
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

                                                e4iter = new IEnumerator<int>[1];
                                                tables4id = new ulong[1][];
                                                e4c1iter = new IndexEnumerator<E4C1>();
                                                e4iter[0] = e4c1iter;
                                            }

                                            /// <summary>
                                            /// Callback for one four-way combination; as in the
                                            /// three-level form, the refs point into each table's
                                            /// data.
                                            /// </summary>
                                            public delegate void Processor(
                                                ulong e1id, ref E1C1 e1c1,
                                                ulong e2id, ref E2C1 e2c1,
                                                ulong e3id, ref E3C1 e3c1,
                                                ulong e4id, ref E4C1 e4c1);

                                            /// <summary>
                                            /// Same pipeline as the three-level Exec with one more
                                            /// key join: keys from level-3 components, made by
                                            /// level 4's key function, are matched against level-4
                                            /// IDs.
                                            /// </summary>
                                            public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f)
                                            {
                                                var e3c = e4c.parent.e3c;
                                                var e2c = e3c.parent.e2c;
                                                var e1c = e2c.parent.e1c;
                                                var table1 = e1c.table1(ts1);
                                                tables1id[0] = table1.ids;
                                                e1c1iter.Reset(table1);
                                                // Each level returns early on an empty first
                                                // MoveNext, before any buffer is rented; a later
                                                // level's table is not selected when an earlier one
                                                // is empty.
                                                if (!e1c1iter.MoveNext()) return;
                                                var table2 = e2c.table1(ts2);
                                                tables2id[0] = table2.ids;
                                                e2c1iter.Reset(table2);
                                                if (!e2c1iter.MoveNext()) return;
                                                var table3 = e3c.table1(ts3);
                                                tables3id[0] = table3.ids;
                                                e3c1iter.Reset(table3);
                                                if (!e3c1iter.MoveNext()) return;
                                                var table4 = e4c.table1(ts4);
                                                tables4id[0] = table4.ids;
                                                e4c1iter.Reset(table4);
                                                if (!e4c1iter.MoveNext()) return;
                                                // Four index lists and four ID buffers, one per
                                                // level, all returned in the outer finally.
                                                var idx1 = queryExecutor.GetIdxBufferList(1);
                                                var idx2 = queryExecutor.GetIdxBufferList(1);
                                                var idx3 = queryExecutor.GetIdxBufferList(1);
                                                var idx4 = queryExecutor.GetIdxBufferList(1);
                                                var e1es = queryExecutor.GetIDBuffer();
                                                var e2es = queryExecutor.GetIDBuffer();
                                                var e3es = queryExecutor.GetIDBuffer();
                                                var e4es = queryExecutor.GetIDBuffer();
                                                try
                                                {
                                                    var count1 = QueryExecutor.GatherEntity(e1es, idx1, tables1id, e1iter);
                                                    var count2 = QueryExecutor.GatherEntity(e2es, idx2, tables2id, e2iter);
                                                    var count3 = QueryExecutor.GatherEntity(e3es, idx3, tables3id, e3iter);
                                                    var count4 = QueryExecutor.GatherEntity(e4es, idx4, tables4id, e4iter);
                                                    // Join work starts when any level gathered an
                                                    // entity, as in the three-level form.
                                                    if (count1 + count2 + count3 + count4 > 0)
                                                    {
                                                        var joinedIDs = queryExecutor.GetIDBuffer();
                                                        var leftIndices = queryExecutor.GetIdxBuffer();
                                                        var rightIndices = queryExecutor.GetIdxBuffer();
                                                        var joinedIndices = queryExecutor.GetJoinIdxBuffer();
                                                        var newJoinedIndices = queryExecutor.GetJoinIdxBuffer();
                                                        try
                                                        {
                                                            // Seeds rows with level-1 positions 0 to count1 - 1
                                                            // in column 0.
                                                            for (var i = 0; i < count1; i++)
                                                                joinedIndices[i, 0] = i;

                                                            // Keys for the first join come from level-1 IDs in
                                                            // column 0 of rows 1 wide.
                                                            queryExecutor.FillIDReferences(joinedIDs, count1, joinedIndices, newJoinedIndices, 0, table1.ids, idx1[0], 1);

                                                            // Joins level-1 keys to gathered level-2 IDs.
                                                            var joinCount = QueryExecutor.Join(joinedIDs, count1, e2es, count2, leftIndices, rightIndices);
                                                            // Rows become [level-1 position, level-2 position];
                                                            // both columns are written because two more joins
                                                            // follow and read them.
                                                            for (var i = 0; i < joinCount; i++)
                                                            {
                                                                var ll = leftIndices[i];
                                                                joinedIndices[i, 0] = newJoinedIndices[ll, 0];
                                                                joinedIndices[i, 1] = rightIndices[i];
                                                            }

                                                            // Level 3's key function turns each row's level-2
                                                            // component, in column 1, into the key for the next
                                                            // join; rows are now 2 wide.
                                                            queryExecutor.FillReferences(joinedIDs, joinCount, joinedIndices, newJoinedIndices, 1, table2.data, idx2[0], e3c.parent.key, 2);

                                                            var joinCount2 = QueryExecutor.Join(joinedIDs, joinCount, e3es, count3, leftIndices, rightIndices);
                                                            // Rows grow to three columns: levels 1 and 2 are
                                                            // copied from the matched left row of
                                                            // newJoinedIndices and level 3 comes from the right
                                                            // side. A match (left 0, right 5) yields
                                                            // [newJoinedIndices[0,0], newJoinedIndices[0,1], 5].
                                                            for (var i = 0; i < joinCount2; i++)
                                                            {
                                                                var ll = leftIndices[i];
                                                                joinedIndices[i, 0] = newJoinedIndices[ll, 0];
                                                                joinedIndices[i, 1] = newJoinedIndices[ll, 1];
                                                                joinedIndices[i, 2] = rightIndices[i];
                                                            }

                                                            // Keys for the last join: level 4's key function
                                                            // applied to each row's level-3 component, in column
                                                            // 2 of rows 3 wide.
                                                            queryExecutor.FillReferences(joinedIDs, joinCount2, joinedIndices, newJoinedIndices, 2, table3.data, idx3[0], e4c.parent.key, 3);

                                                            // joinCount3 is the number of complete four-level
                                                            // combinations and so the number of calls to f.
                                                            var joinCount3 = QueryExecutor.Join(joinedIDs, joinCount2, e4es, count4, leftIndices, rightIndices);
                                                            for (var i = 0; i < joinCount3; i++)
                                                            {
                                                                var ll = leftIndices[i];
                                                                // Levels 1 to 3 are read from newJoinedIndices by
                                                                // left index and level 4 from rightIndices, the same
                                                                // pattern as the three-level final loop.
                                                                var ll2 = newJoinedIndices[ll, 0];
                                                                var ll3 = newJoinedIndices[ll, 1];
                                                                var ll4 = newJoinedIndices[ll, 2];
                                                                var ll5 = rightIndices[i];
                                                                // Each position indexes its level's ID buffer and,
                                                                // through its index list, the data slot passed by
                                                                // ref.
                                                                f(e1es[ll2], ref table1.data[idx1[0][ll2]],
                                                                    e2es[ll3], ref table2.data[idx2[0][ll3]],
                                                                    e3es[ll4], ref table3.data[idx3[0][ll4]],
                                                                    e4es[ll5], ref table4.data[idx4[0][ll5]]);
                                                            }
                                                        }
                                                        catch (QueryExecutor.HandledException)
                                                        {
                                                            // Already reported further in; rethrown unchanged.
                                                            throw;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            queryExecutor.HandleException(ex);
                                                            // Reports the failure once, then wraps it so the
                                                            // outer handler just rethrows.
                                                            throw new QueryExecutor.HandledException(ex);
                                                        }
                                                        finally
                                                        {
                                                            // Join buffers are released in reverse order of
                                                            // renting.
                                                            queryExecutor.ReleaseJoinIdxBuffer(newJoinedIndices);
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinedIndices);
                                                            queryExecutor.ReleaseIdxBuffer(rightIndices);
                                                            queryExecutor.ReleaseIdxBuffer(leftIndices);
                                                            queryExecutor.ReleaseIDBuffer(joinedIDs);
                                                        }
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    // Prevents a second report of an exception already
                                                    // wrapped by the inner block.
                                                    throw;
                                                }
                                                catch (Exception ex)
                                                {
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Release order is the reverse of renting, and index
                                                    // lists go back with the count 1 they were rented
                                                    // with.
                                                    queryExecutor.ReleaseIDBuffer(e4es);
                                                    queryExecutor.ReleaseIDBuffer(e3es);
                                                    queryExecutor.ReleaseIDBuffer(e2es);
                                                    queryExecutor.ReleaseIDBuffer(e1es);
                                                    queryExecutor.ReleaseIdxBufferList(idx4, 1);
                                                    queryExecutor.ReleaseIdxBufferList(idx3, 1);
                                                    queryExecutor.ReleaseIdxBufferList(idx2, 1);
                                                    queryExecutor.ReleaseIdxBufferList(idx1, 1);
                                                }
                                            }
                                        }

                                        public partial class Entity5JoinTo1ByID<TS5>
                                            where TS5 : new()
                                        {
                                            /// <summary>
                                            /// Level-4 builder this node hangs from; unlike the
                                            /// level-4 join node, it stores no key function.
                                            /// </summary>
                                            public E4Components1c<E4C1> e4c;

                                            public Entity5JoinTo1ByID(
                                                E4Components1c<E4C1> e4c)
                                            {
                                                this.e4c = e4c;
                                            }

                                            /// <summary>
                                            /// Chooses how level 5's component table is picked from
                                            /// the TS5 state and returns the builder that can be
                                            /// prepared.
                                            /// </summary>
                                            public E5Components1c<E5C1> Components<E5C1>(Func<TS5, Table<E5C1>> table1)
                                                where E5C1 : IComponent, new()
                                            {
                                                return new E5Components1c<E5C1>(this, table1);
                                            }

                                            public partial class E5Components1c<E5C1>
                                                where E5C1 : IComponent, new()
                                            {
                                                /// <summary>
                                                /// Back link used by Prepared to walk up to levels 4
                                                /// through 1.
                                                /// </summary>
                                                public Entity5JoinTo1ByID<TS5> parent;
                                                public Func<TS5, Table<E5C1>> table1;

                                                public E5Components1c(
                                                    Entity5JoinTo1ByID<TS5> parent,
                                                    Func<TS5, Table<E5C1>> table1)
                                                {
                                                    this.parent = parent;
                                                    this.table1 = table1;
                                                }

                                                /// <summary>
                                                /// Creates five-level execution state bound to the
                                                /// given executor.
                                                /// </summary>
                                                public Prepared Prepare(QueryExecutor queryExecutor)
                                                {
                                                    return new Prepared(queryExecutor, this);
                                                }

                                                public partial class Prepared
                                                {
                                                    /// <summary>
                                                    /// Executor and final builder; the rest of the chain
                                                    /// is reached through e5c's parent links.
                                                    /// </summary>
                                                    public QueryExecutor queryExecutor;
                                                    public E5Components1c<E5C1> e5c;

                                                    /// <summary>
                                                    /// Per-level iterator state for five levels, with the
                                                    /// same one-slot shapes as the four-level Prepared.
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
                                                    /// Allocates iterator state for all five levels in
                                                    /// level order, one enumerator per level.
                                                    /// </summary>
                                                    public Prepared(QueryExecutor queryExecutor, E5Components1c<E5C1> e5c)
                                                    {
                                                        this.queryExecutor = queryExecutor;
                                                        this.e5c = e5c;

                                                        var e4c = e5c.parent.e4c;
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

                                                        e3iter = new IEnumerator<int>[1];
                                                        tables3id = new ulong[1][];
                                                        e3c1iter = new IndexEnumerator<E3C1>();
                                                        e3iter[0] = e3c1iter;

                                                        e4iter = new IEnumerator<int>[1];
                                                        tables4id = new ulong[1][];
                                                        e4c1iter = new IndexEnumerator<E4C1>();
                                                        e4iter[0] = e4c1iter;

                                                        // Level 5 gets the same pairing: its typed
                                                        // enumerator is also slot 0 of e5iter, so a Reset
                                                        // through the field is seen through the array.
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
