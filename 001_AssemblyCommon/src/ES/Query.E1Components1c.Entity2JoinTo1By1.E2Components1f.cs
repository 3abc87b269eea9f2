/*
 * Runs prepared join queries across two or three entity levels and hands every matched combination
 * to a caller callback. Each Prepared object resolves its component tables from the caller's
 * selector arguments and gathers entity ids and row indexes for each level. It then joins the
 * levels on keys or ids and calls a Processor with each matched id and a ref into each component
 * row. The builder classes hold table selectors, filters and parent links, and Prepare binds them
 * to a QueryExecutor, so enumerators are allocated once and Exec can run many times. Temporary
 * buffers are rented from the executor inside Exec and returned in finally blocks, and a failure
 * is reported once and rethrown as a HandledException.
 */
using System;
using System.Collections.Generic;
using BEPUutilities;

namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() { public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
		
		// Join entities with entities
		public partial class Entity2JoinTo1By1<TS2> where TS2 : new() { public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
		
		// Join entities with entities
		public partial class Entity3JoinTo2ByID<TS3> where TS3 : new() { public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
          public partial class Prepared {

            /// <summary>
            /// Receives one matched combination: each level's entity id and a ref into that level's
            /// component row, so assignments through the refs write into the table storage.
            /// </summary>
            public delegate void Processor (ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);

            public void Exec (TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
            {
                // Walks up the parent links to reach the level-2 and level-1 builders, whose table
                // selectors and join key this query uses.
                var e2c = e3c.parent.e2c;
                var e1c = e2c.parent.e1c;

                // For each level the table is resolved from the caller's argument, its id array
                // goes into the slot GatherEntity reads, and its enumerator is reset. An empty
                // first step returns before any buffer is rented, so these exits need no cleanup
                // and never call the processor.
                var tableID1 = ts1;
                var table1 = e1c.table1(tableID1);
                tables1id[0] = table1.ids;
                e1c1iter.Reset (table1);
                if (!e1c1iter.MoveNext ()) {
                    return;
                }

                var tableID2 = ts2;
                var table2 = e2c.table1(tableID2);
                tables2id[0] = table2.ids;
                e2c1iter.Reset (table2);
                if (!e2c1iter.MoveNext ()) {
                    return;
                }

                var tableID3 = ts3;
                var table3 = e3c.table1(tableID3);
                tables3id[0] = table3.ids;
                e3c1iter.Reset (table3);
                if (!e3c1iter.MoveNext ()) {
                    return;
                }

                // Each level gets one index buffer per component table. The counts passed here
                // must match the ones passed to ReleaseIdxBufferList in the finally block.
                var buffer1 = queryExecutor.GetIdxBufferList(1);
                var buffer2 = queryExecutor.GetIdxBufferList(1);
                var buffer3 = queryExecutor.GetIdxBufferList(1);

                var idBuffer1 = queryExecutor.GetIDBuffer();
                var idBuffer2 = queryExecutor.GetIDBuffer();
                var idBuffer3 = queryExecutor.GetIDBuffer();

                try {
                    // The enumerators arrive here already advanced to their first element. Judging
                    // by how the results are read below, gathered index n gives the id idBuffer[n]
                    // and the row buffer[t][n] in the level's component table t.
                    var i1 = QueryExecutor.GatherEntity(idBuffer1, buffer1, tables1id, e1iter);
                    var i2 = QueryExecutor.GatherEntity(idBuffer2, buffer2, tables2id, e2iter);
                    var i3 = QueryExecutor.GatherEntity(idBuffer3, buffer3, tables3id, e3iter);
                    // The join block is skipped only when all three gathered counts are zero.
                    if (i1 + i2 + i3 > 0) {

                        // Join buffers are rented only when join work will run, and they are
                        // released in their own finally block before the outer buffers.
                        var joinIdBuffer1 = queryExecutor.GetIDBuffer();
                        var leftBuffer = queryExecutor.GetIdxBuffer();
                        var rightBuffer = queryExecutor.GetIdxBuffer();
                        var resultIdxs1 = queryExecutor.GetJoinIdxBuffer();
                        var resultIdxs2 = queryExecutor.GetJoinIdxBuffer();
                        try {
                            // Seeds row i with level-1 entity i, so every gathered level-1 entity
                            // starts as its own partial result.
                            for (int i = 0; i < i1; ++i) {
                                resultIdxs1[i,0] = i;
                            }
                            // Builds the first join's left-side keys in joinIdBuffer1 from the
                            // level-1 component data, using the key selector of the level-2 join.
                            // The rows it writes into resultIdxs2 are read later as the level-1
                            // index behind each key position.
                            queryExecutor.FillReferences(joinIdBuffer1, i1, resultIdxs1, resultIdxs2, 0, table1.data, buffer1[0], e2c.parent.key, 1);

                            // Matches the i1 keys against the i2 gathered level-2 ids and returns
                            // nres1 pairs. leftBuffer[i] is a key position and rightBuffer[i] is a
                            // gathered level-2 index. For example, the pair (1, 4) joins the
                            // level-1 entity resultIdxs2[1,0] with level-2 entity 4.
                            var nres1 = QueryExecutor.Join (joinIdBuffer1, i1, idBuffer2, i2, leftBuffer, rightBuffer);
                            // Turns each match into a (level-1, level-2) index pair in
                            // resultIdxs1. Reading from resultIdxs2 while writing resultIdxs1
                            // keeps the previous stage intact for the whole loop.
                            for (int i = 0; i < nres1; ++i) {
                                var l = leftBuffer[i];
                                resultIdxs1[i,0] = resultIdxs2[l,0];
                                resultIdxs1[i,1] = rightBuffer[i];
                            }
                            // Keys for the second join come from table2.ids through the level-2
                            // row map, not from component data. The two-column rows are copied
                            // into resultIdxs2, where the final loop reads them.
                            queryExecutor.FillIDReferences(joinIdBuffer1, nres1, resultIdxs1, resultIdxs2, 1, table2.ids, buffer2[0], 2);

                            // The left and right buffers can be reused here because the first
                            // join's pairs were already copied into resultIdxs1.
                            var nres2 = QueryExecutor.Join (joinIdBuffer1, nres1, idBuffer3, i3, leftBuffer, rightBuffer);
                            for (int i = 0; i < nres2; ++i) {
                                var l = leftBuffer[i];
                                var id1 = resultIdxs2[l,0];
                                var id2 = resultIdxs2[l,1];
                                var r = rightBuffer[i];
                                // Each final match turns its three gathered indexes back into ids
                                // and row refs. An exception thrown by f goes through the handlers
                                // below like any other.
                                f(idBuffer1[id1], ref table1.data[buffer1[0][id1]], idBuffer2[id2], ref table2.data[buffer2[0][id2]], idBuffer3[r], ref table3.data[buffer3[0][r]]);
                            }
                        } catch (QueryExecutor.HandledException) {
                            // A HandledException was already reported, so it passes through
                            // unchanged and the outer handler does not report it again.
                            throw;
                        } catch (Exception e) {
                            // Any other exception is reported to the executor once and then
                            // wrapped, so the outer catch only sees a HandledException and
                            // rethrows it.
                            queryExecutor.HandleException (e);
                            throw new QueryExecutor.HandledException (e);
                        } finally {
                            // Returns the join buffers in reverse order of renting, on normal exit
                            // and on exceptions alike.
                            queryExecutor.ReleaseJoinIdxBuffer (resultIdxs2);
                            queryExecutor.ReleaseJoinIdxBuffer (resultIdxs1);
                            queryExecutor.ReleaseIdxBuffer (rightBuffer);
                            queryExecutor.ReleaseIdxBuffer (leftBuffer);
                            queryExecutor.ReleaseIDBuffer (joinIdBuffer1);
                        }
                    }
                } catch (QueryExecutor.HandledException) {
                    throw;
                } catch (Exception e) {
                    queryExecutor.HandleException (e);
                    throw new QueryExecutor.HandledException (e);
                } finally {
                    // The outer buffers go back last, with the same list sizes they were rented
                    // with.
                    queryExecutor.ReleaseIDBuffer (idBuffer3);
                    queryExecutor.ReleaseIDBuffer (idBuffer2);
                    queryExecutor.ReleaseIDBuffer (idBuffer1);
                    queryExecutor.ReleaseIdxBufferList(buffer3, 1);
                    queryExecutor.ReleaseIdxBufferList(buffer2, 1);
                    queryExecutor.ReleaseIdxBufferList(buffer1, 1);
                }
            }
          }
        }

        /// <summary>
        /// Builder for a three-level join in which the third entity needs two component tables,
        /// both selected from the same TS3 argument; Prepare turns it into an executable query.
        /// </summary>
        public class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new()  where E3C2 : IComponent, new() {
		
		     public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent;
            public Func<TS3, Table<E3C1>> table1;
            public Func<TS3, Table<E3C2>> table2;

            public E3Components2cc(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) {
                this.parent = parent;
                this.table1 = table1;
                this.table2 = table2;
            }

            /// <summary>
            /// Each call makes a new Prepared with its own enumerators and per-level arrays, so
            /// separate Prepared objects share no iteration state.
            /// </summary>
            public Prepared Prepare (QueryExecutor queryExecutor) {
                return new Prepared (queryExecutor, this);
            }

            public  class Prepared {
                public QueryExecutor queryExecutor;
                public E3Components2cc<E3C1, E3C2> e3c;

    	   /// <summary>
    	   /// Per-level arrays of enumerators and id-array slots, sized to that level's component
    	   /// count; Exec fills the slots and GatherEntity reads both. The typed fields point at
    	   /// the same enumerators as the array entries, so Exec can reset each one with its table.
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

                public Prepared (QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c) {
                    this.queryExecutor = queryExecutor;
                    this.e3c = e3c;
                    var e2c = e3c.parent.e2c;
                    var e1c = e2c.parent.e1c;

                    {
                        e1iter = new IEnumerator<int>[1];
                        tables1id = new ulong[1][];

                        e1c1iter = new IndexEnumerator<E1C1> ();
                        e1iter[0] = e1c1iter;
                    }
                    {
                        e2iter = new IEnumerator<int>[1];
                        tables2id = new ulong[1][];

                        e2c1iter = new IndexEnumerator<E2C1> ();
                        e2iter[0] = e2c1iter;
                    }
                    {
                        // Level 3 has two tables, so its arrays get two slots: slot 0 for E3C1 and
                        // slot 1 for E3C2. Exec uses the same order for buffer3.
                        e3iter = new IEnumerator<int>[2];
                        tables3id = new ulong[2][];

                        e3c1iter = new IndexEnumerator<E3C1> ();
                        e3iter[0] = e3c1iter;

                        e3c2iter = new IndexEnumerator<E3C2> ();
                        e3iter[1] = e3c2iter;
                    }
                }

                /// <summary>
                /// Same callback shape as the one-component form, plus a ref into the second
                /// level-3 table.
                /// </summary>
                public delegate void Processor (ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);

                public void Exec (TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                {
                    var e2c = e3c.parent.e2c;
                    var e1c = e2c.parent.e1c;

                    var tableID1 = ts1;
                    var table1 = e1c.table1(tableID1);
                    tables1id[0] = table1.ids;
                    e1c1iter.Reset (table1);
                    if (!e1c1iter.MoveNext ()) {
                        return;
                    }

                    var tableID2 = ts2;
                    var table2 = e2c.table1(tableID2);
                    tables2id[0] = table2.ids;
                    e2c1iter.Reset (table2);
                    if (!e2c1iter.MoveNext ()) {
                        return;
                    }

                    var tableID3 = ts3;
                    var table3 = e3c.table1(tableID3);
                    tables3id[0] = table3.ids;
                    e3c1iter.Reset (table3);
                    if (!e3c1iter.MoveNext ()) {
                        return;
                    }
                    // The second level-3 table is resolved from the same ts3 argument. If it is
                    // empty, the query also ends before any buffer is rented.
                    var tableID32 = ts3;
                    var table32 = e3c.table2(tableID32);
                    tables3id[1] = table32.ids;
                    e3c2iter.Reset (table32);
                    if (!e3c2iter.MoveNext ()) {
                        return;
                    }

                    var buffer1 = queryExecutor.GetIdxBufferList(1);
                    var buffer2 = queryExecutor.GetIdxBufferList(1);
                    // Level 3 rents a list of two index buffers, one per component table, and
                    // releases it below with the same count of 2.
                    var buffer3 = queryExecutor.GetIdxBufferList(2);

                    var idBuffer1 = queryExecutor.GetIDBuffer();
                    var idBuffer2 = queryExecutor.GetIDBuffer();
                    var idBuffer3 = queryExecutor.GetIDBuffer();

                    try {
                        var i1 = QueryExecutor.GatherEntity(idBuffer1, buffer1, tables1id, e1iter);
                        var i2 = QueryExecutor.GatherEntity(idBuffer2, buffer2, tables2id, e2iter);
                        var i3 = QueryExecutor.GatherEntity(idBuffer3, buffer3, tables3id, e3iter);
                        if (i1 + i2 + i3 > 0) {

                            var joinIdBuffer1 = queryExecutor.GetIDBuffer();
                            var leftBuffer = queryExecutor.GetIdxBuffer();
                            var rightBuffer = queryExecutor.GetIdxBuffer();
                            var resultIdxs1 = queryExecutor.GetJoinIdxBuffer();
                            var resultIdxs2 = queryExecutor.GetJoinIdxBuffer();
                            try {
                                for (int i = 0; i < i1; ++i) {
                                    resultIdxs1[i,0] = i;
                                }
                                // Same key-building step as the one-component form; the extra
                                // level-3 table changes only the final lookup.
                                queryExecutor.FillReferences(joinIdBuffer1, i1, resultIdxs1, resultIdxs2, 0, table1.data, buffer1[0], e2c.parent.key, 1);

                                var nres1 = QueryExecutor.Join (joinIdBuffer1, i1, idBuffer2, i2, leftBuffer, rightBuffer);
                                for (int i = 0; i < nres1; ++i) {
                                    var l = leftBuffer[i];
                                    resultIdxs1[i,0] = resultIdxs2[l,0];
                                    resultIdxs1[i,1] = rightBuffer[i];
                                }
                                queryExecutor.FillIDReferences(joinIdBuffer1, nres1, resultIdxs1, resultIdxs2, 1, table2.ids, buffer2[0], 2);

                                // Matches the level-2-derived keys against the gathered level-3
                                // ids; only level 3 has two tables, so the join itself is
                                // unchanged.
                                var nres2 = QueryExecutor.Join (joinIdBuffer1, nres1, idBuffer3, i3, leftBuffer, rightBuffer);
                                for (int i = 0; i < nres2; ++i) {
                                    var l = leftBuffer[i];
                                    var id1 = resultIdxs2[l,0];
                                    var id2 = resultIdxs2[l,1];
                                    var r = rightBuffer[i];
                                    // Gathered level-3 index r selects a row in each level-3 table
                                    // through buffer3[0] and buffer3[1], so one entity's two
                                    // components arrive together.
                                    f(idBuffer1[id1], ref table1.data[buffer1[0][id1]], idBuffer2[id2], ref table2.data[buffer2[0][id2]], idBuffer3[r], ref table3.data[buffer3[0][r]], ref table32.data[buffer3[1][r]]);
                                }
                            } catch (QueryExecutor.HandledException) {
                                throw;
                            } catch (Exception e) {
                                queryExecutor.HandleException (e);
                                throw new QueryExecutor.HandledException (e);
                            } finally {
                                queryExecutor.ReleaseJoinIdxBuffer (resultIdxs2);
                                queryExecutor.ReleaseJoinIdxBuffer (resultIdxs1);
                                queryExecutor.ReleaseIdxBuffer (rightBuffer);
                                queryExecutor.ReleaseIdxBuffer (leftBuffer);
                                queryExecutor.ReleaseIDBuffer (joinIdBuffer1);
                            }
                        }
                    } catch (QueryExecutor.HandledException) {
                        throw;
                    } catch (Exception e) {
                        queryExecutor.HandleException (e);
                        throw new QueryExecutor.HandledException (e);
                    } finally {
                        queryExecutor.ReleaseIDBuffer (idBuffer3);
                        queryExecutor.ReleaseIDBuffer (idBuffer2);
                        queryExecutor.ReleaseIDBuffer (idBuffer1);
                        // The release count 2 matches the two-table list rented for level 3.
                        queryExecutor.ReleaseIdxBufferList(buffer3, 2);
                        queryExecutor.ReleaseIdxBufferList(buffer2, 1);
                        queryExecutor.ReleaseIdxBufferList(buffer1, 1);
                    }
                }
            }
        }}}
		
		/// <summary>
		/// Builder for a two-level join whose second entity reads a filtered first table and an
		/// unfiltered second table, both selected from the TS2 argument.
		/// </summary>
		public class E2Components2fc<E2C1, E2C2> where E2C1 : IComponent, new()  where E2C2 : IComponent, new() {
		
		     public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent;
            public Func<TS2, Table<E2C1>> table1;
            public Func<E2C1, bool> filter1;
            public Func<TS2, Table<E2C2>> table2;

            public E2Components2fc(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<E2C1, bool> filter1, Func<TS2, Table<E2C2>> table2) {
                this.parent = parent;
                this.table1 = table1;
                this.filter1 = filter1;
                this.table2 = table2;
            }

            /// <summary>
            /// Each call allocates a fresh Prepared with its own enumerators.
            /// </summary>
            public Prepared Prepare (QueryExecutor queryExecutor) {
                return new Prepared (queryExecutor, this);
            }

            public  class Prepared {
                public QueryExecutor queryExecutor;
                public E2Components2fc<E2C1, E2C2> e2c;

    	   IEnumerator<int>[] e1iter;
        ulong[][] tables1id;
        IndexEnumerator<E1C1> e1c1iter;
        IEnumerator<int>[] e2iter;
        ulong[][] tables2id;
        /// <summary>
        /// filter1 reaches the query only through this enumerator; Exec never calls the filter
        /// itself.
        /// </summary>
        FilteredIndexEnumerator<E2C1> e2c1iter;
        IndexEnumerator<E2C2> e2c2iter;

                public Prepared (QueryExecutor queryExecutor, E2Components2fc<E2C1, E2C2> e2c) {
                    this.queryExecutor = queryExecutor;
                    this.e2c = e2c;
                    var e1c = e2c.parent.e1c;

                    {
                        e1iter = new IEnumerator<int>[1];
                        tables1id = new ulong[1][];

                        e1c1iter = new IndexEnumerator<E1C1> ();
                        e1iter[0] = e1c1iter;
                    }
                    {
                        // Two slots, filtered E2C1 first and E2C2 second, matching the order of
                        // buffer2[0] and buffer2[1] in Exec.
                        e2iter = new IEnumerator<int>[2];
                        tables2id = new ulong[2][];

                        e2c1iter = new FilteredIndexEnumerator<E2C1> (e2c.filter1);
                        e2iter[0] = e2c1iter;

                        e2c2iter = new IndexEnumerator<E2C2> ();
                        e2iter[1] = e2c2iter;
                    }
                }

                /// <summary>
                /// Gets the level-1 id and component plus the level-2 id and both of its
                /// components, all by ref into table storage.
                /// </summary>
                public delegate void Processor (ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);

                /// <summary>
                /// Two-level form of the same pipeline: one join from level-1 keys to gathered
                /// level-2 ids, with the processor run directly on its matches.
                /// </summary>
                public void Exec (TS1 ts1, TS2 ts2, Processor f)
                {
                    var e1c = e2c.parent.e1c;

                    var tableID1 = ts1;
                    var table1 = e1c.table1(tableID1);
                    tables1id[0] = table1.ids;
                    e1c1iter.Reset (table1);
                    if (!e1c1iter.MoveNext ()) {
                        return;
                    }

                    var tableID2 = ts2;
                    var table2 = e2c.table1(tableID2);
                    tables2id[0] = table2.ids;
                    e2c1iter.Reset (table2);
                    if (!e2c1iter.MoveNext ()) {
                        return;
                    }
                    // The second level-2 table comes from the same ts2 argument; an empty table
                    // returns before any buffer is rented.
                    var tableID22 = ts2;
                    var table22 = e2c.table2(tableID22);
                    tables2id[1] = table22.ids;
                    e2c2iter.Reset (table22);
                    if (!e2c2iter.MoveNext ()) {
                        return;
                    }

                    var buffer1 = queryExecutor.GetIdxBufferList(1);
                    // Level 2 rents two index buffers, one per component table, and the finally
                    // block releases it with count 2.
                    var buffer2 = queryExecutor.GetIdxBufferList(2);

                    var idBuffer1 = queryExecutor.GetIDBuffer();
                    var idBuffer2 = queryExecutor.GetIDBuffer();

                    try {
                        var i1 = QueryExecutor.GatherEntity(idBuffer1, buffer1, tables1id, e1iter);
                        var i2 = QueryExecutor.GatherEntity(idBuffer2, buffer2, tables2id, e2iter);
                        if (i1 + i2 > 0) {

                            var joinIdBuffer1 = queryExecutor.GetIDBuffer();
                            var leftBuffer = queryExecutor.GetIdxBuffer();
                            var rightBuffer = queryExecutor.GetIdxBuffer();
                            var resultIdxs1 = queryExecutor.GetJoinIdxBuffer();
                            var resultIdxs2 = queryExecutor.GetJoinIdxBuffer();
                            try {
                                for (int i = 0; i < i1; ++i) {
                                    resultIdxs1[i,0] = i;
                                }
                                // e2c here is this level's builder, so e2c.parent.key is the key
                                // selector stored on the Entity2JoinTo1By1 join.
                                queryExecutor.FillReferences(joinIdBuffer1, i1, resultIdxs1, resultIdxs2, 0, table1.data, buffer1[0], e2c.parent.key, 1);

                                // With only two levels, the matches need no copy into resultIdxs1.
                                // resultIdxs2[l,0] gives the level-1 index and rightBuffer[i]
                                // gives the level-2 index directly.
                                var nres1 = QueryExecutor.Join (joinIdBuffer1, i1, idBuffer2, i2, leftBuffer, rightBuffer);
                                for (int i = 0; i < nres1; ++i) {
                                    var l = leftBuffer[i];
                                    var id1 = resultIdxs2[l,0];
                                    var id2 = rightBuffer[i];
                                    // Level-2 index id2 picks rows in both level-2 tables through
                                    // buffer2[0] and buffer2[1].
                                    f(idBuffer1[id1], ref table1.data[buffer1[0][id1]], idBuffer2[id2], ref table2.data[buffer2[0][id2]], ref table22.data[buffer2[1][id2]]);
                                }
                            } catch (QueryExecutor.HandledException) {
                                throw;
                            } catch (Exception e) {
                                queryExecutor.HandleException (e);
                                throw new QueryExecutor.HandledException (e);
                            } finally {
                                queryExecutor.ReleaseJoinIdxBuffer (resultIdxs2);
                                queryExecutor.ReleaseJoinIdxBuffer (resultIdxs1);
                                queryExecutor.ReleaseIdxBuffer (rightBuffer);
                                queryExecutor.ReleaseIdxBuffer (leftBuffer);
                                queryExecutor.ReleaseIDBuffer (joinIdBuffer1);
                            }
                        }
                    } catch (QueryExecutor.HandledException) {
                        throw;
                    } catch (Exception e) {
                        queryExecutor.HandleException (e);
                        throw new QueryExecutor.HandledException (e);
                    } finally {
                        // Releases in reverse order of renting, with list counts 2 and 1 matching
                        // the rents above.
                        queryExecutor.ReleaseIDBuffer (idBuffer2);
                        queryExecutor.ReleaseIDBuffer (idBuffer1);
                        queryExecutor.ReleaseIdxBufferList(buffer2, 2);
                        queryExecutor.ReleaseIdxBufferList(buffer1, 1);
                    }
                }
            }
        }
		
		public partial class E2Components1f<E2C1> where E2C1 : IComponent, new()  {
		
		     /// <summary>
		     /// Link to the owning join, through which Prepared reaches the level-1 table selector
		     /// and the join key selector.
		     /// </summary>
		     public Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent;
            public Func<TS2, Table<E2C1>> table1;
            public Func<E2C1, bool> filter1;

            public E2Components1f(Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<E2C1, bool> filter1) {
                this.parent = parent;
                this.table1 = table1;
                this.filter1 = filter1;
            }

            public Prepared Prepare (QueryExecutor queryExecutor) {
                return new Prepared (queryExecutor, this);
            }

            /// <summary>
            /// Starts a third level: the new Entity3JoinTo1By1 keeps this builder together with a
            /// level-1 table selector and key selector. Its Components method then adds the level-3
            /// tables.
            /// </summary>
            public Entity3JoinTo1By1<TS3> JoinTo1<TS3> (Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) where TS3 : new() {
                return new Entity3JoinTo1By1<TS3> (this, joinTable, key);
            }

            public  class Prepared {
                public QueryExecutor queryExecutor;
                public E2Components1f<E2C1> e2c;

    	   /// <summary>
    	   /// Single-slot arrays at both levels, because each level here reads one component table.
    	   /// </summary>
    	   IEnumerator<int>[] e1iter;
        ulong[][] tables1id;
        IndexEnumerator<E1C1> e1c1iter;
        IEnumerator<int>[] e2iter;
        ulong[][] tables2id;
        FilteredIndexEnumerator<E2C1> e2c1iter;

                public Prepared (QueryExecutor queryExecutor, E2Components1f<E2C1> e2c) {
                    this.queryExecutor = queryExecutor;
                    this.e2c = e2c;
                    var e1c = e2c.parent.e1c;

                    {
                        e1iter = new IEnumerator<int>[1];
                        tables1id = new ulong[1][];

                        e1c1iter = new IndexEnumerator<E1C1> ();
                        e1iter[0] = e1c1iter;
                    }
                    {
                        e2iter = new IEnumerator<int>[1];
                        tables2id = new ulong[1][];

                        // The filter is handed to the level-2 enumerator at construction, so one
                        // Prepared always uses the filter1 it was built from.
                        e2c1iter = new FilteredIndexEnumerator<E2C1> (e2c.filter1);
                        e2iter[0] = e2c1iter;
                    }
                }

                public delegate void Processor (ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);

                /// <summary>
                /// Simplest form of the pipeline: two levels, one component table each, one join.
                /// </summary>
                public void Exec (TS1 ts1, TS2 ts2, Processor f)
                {
                    var e1c = e2c.parent.e1c;

                    var tableID1 = ts1;
                    var table1 = e1c.table1(tableID1);
                    tables1id[0] = table1.ids;
                    e1c1iter.Reset (table1);
                    if (!e1c1iter.MoveNext ()) {
                        return;
                    }

                    var tableID2 = ts2;
                    var table2 = e2c.table1(tableID2);
                    tables2id[0] = table2.ids;
                    // Resetting the filtered enumerator starts level 2 over on the newly resolved
                    // table, so each Exec call sees the table's current contents.
                    e2c1iter.Reset (table2);
                    if (!e2c1iter.MoveNext ()) {
                        return;
                    }

                    var buffer1 = queryExecutor.GetIdxBufferList(1);
                    var buffer2 = queryExecutor.GetIdxBufferList(1);

                    var idBuffer1 = queryExecutor.GetIDBuffer();
                    var idBuffer2 = queryExecutor.GetIDBuffer();

                    try {
                        var i1 = QueryExecutor.GatherEntity(idBuffer1, buffer1, tables1id, e1iter);
                        var i2 = QueryExecutor.GatherEntity(idBuffer2, buffer2, tables2id, e2iter);
                        if (i1 + i2 > 0) {

                            var joinIdBuffer1 = queryExecutor.GetIDBuffer();
                            var leftBuffer = queryExecutor.GetIdxBuffer();
                            var rightBuffer = queryExecutor.GetIdxBuffer();
                            var resultIdxs1 = queryExecutor.GetJoinIdxBuffer();
                            var resultIdxs2 = queryExecutor.GetJoinIdxBuffer();
                            try {
                                for (int i = 0; i < i1; ++i) {
                                    resultIdxs1[i,0] = i;
                                }
                                // Keys are computed from the level-1 rows gathered for this call,
                                // using the key selector stored on the parent join.
                                queryExecutor.FillReferences(joinIdBuffer1, i1, resultIdxs1, resultIdxs2, 0, table1.data, buffer1[0], e2c.parent.key, 1);

                                var nres1 = QueryExecutor.Join (joinIdBuffer1, i1, idBuffer2, i2, leftBuffer, rightBuffer);
                                for (int i = 0; i < nres1; ++i) {
                                    var l = leftBuffer[i];
                                    var id1 = resultIdxs2[l,0];
                                    var id2 = rightBuffer[i];
                                    // Level-1 index comes from the seeded row behind the matched
                                    // key position, and level-2 index comes straight from the
                                    // join's right side.
                                    f(idBuffer1[id1], ref table1.data[buffer1[0][id1]], idBuffer2[id2], ref table2.data[buffer2[0][id2]]);
                                }
                            } catch (QueryExecutor.HandledException) {
                                throw;
                            } catch (Exception e) {
                                queryExecutor.HandleException (e);
                                throw new QueryExecutor.HandledException (e);
                            } finally {
                                queryExecutor.ReleaseJoinIdxBuffer (resultIdxs2);
                                queryExecutor.ReleaseJoinIdxBuffer (resultIdxs1);
                                queryExecutor.ReleaseIdxBuffer (rightBuffer);
                                queryExecutor.ReleaseIdxBuffer (leftBuffer);
                                queryExecutor.ReleaseIDBuffer (joinIdBuffer1);
                            }
                        }
                    } catch (QueryExecutor.HandledException) {
                        throw;
                    } catch (Exception e) {
                        queryExecutor.HandleException (e);
                        throw new QueryExecutor.HandledException (e);
                    } finally {
                        // Outer buffers are returned even when the join block was skipped or an
                        // exception escaped it.
                        queryExecutor.ReleaseIDBuffer (idBuffer2);
                        queryExecutor.ReleaseIDBuffer (idBuffer1);
                        queryExecutor.ReleaseIdxBufferList(buffer2, 1);
                        queryExecutor.ReleaseIdxBufferList(buffer1, 1);
                    }
                }
            }
		// Join entities with entities
		public partial class Entity3JoinTo1By1<TS3> where TS3 : new() {
		/// <summary>
		/// Back-reference to the level-2 builder that this join extends, plus the level-1 table
		/// selector and key selector passed in from JoinTo1.
		/// </summary>
		public Entity2JoinTo1By1<TS2>.E2Components1f<E2C1> e2c;
                public Func<TS1, Table<E1C1>> joinTable;
                public Func<E1C1, ulong> key;

                public Entity3JoinTo1By1 (Entity2JoinTo1By1<TS2>.E2Components1f<E2C1> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) {
                    this.e2c =  e2c;
                    this.joinTable = joinTable;
                    this.key = key;
                }


                
                /// <summary>
                /// Adds one component table for level 3, selected by the TS3 argument, and returns
                /// its builder; calling Prepare on that builder produces the executable query.
                /// </summary>
                public E3Components1c<E3C1> Components<E3C1> (Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new()  {
                    return new E3Components1c<E3C1> (this, table1);
                }
            
		public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
		     /// <summary>
		     /// Link back to this join, so a prepared query can reach the level-2 builder through
		     /// it.
		     /// </summary>
		     public Entity3JoinTo1By1<TS3> parent;
            public Func<TS3, Table<E3C1>> table1;

            public E3Components1c(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
                this.parent = parent;
                this.table1 = table1;
            }

            public Prepared Prepare (QueryExecutor queryExecutor) {
                return new Prepared (queryExecutor, this);
            }

            public partial class Prepared {
                /// <summary>
                /// Executor that supplies and takes back every buffer this query rents.
                /// </summary>
                public QueryExecutor queryExecutor;
                public E3Components1c<E3C1> e3c;

    	   /// <summary>
    	   /// Per-level enumerator arrays and id slots in the same layout as the other Prepared
    	   /// classes, with a filtered enumerator at level 2.
    	   /// </summary>
    	   IEnumerator<int>[] e1iter;
        ulong[][] tables1id;
        IndexEnumerator<E1C1> e1c1iter;
        IEnumerator<int>[] e2iter;
        ulong[][] tables2id;
        FilteredIndexEnumerator<E2C1> e2c1iter;
        IEnumerator<int>[] e3iter;
        ulong[][] tables3id;
        IndexEnumerator<E3C1> e3c1iter;}
	}	}
    }}}}
}
}
