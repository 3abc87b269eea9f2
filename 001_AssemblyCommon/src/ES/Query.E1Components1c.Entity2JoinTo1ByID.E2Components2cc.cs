/*
 * Builds and runs prepared join queries over component tables. Builder objects
 * (Entity3JoinTo2ByID, Entity3JoinTo2By2 and their E3Components types) only capture their parent
 * builder and the functions that pick each table from a state value; Prepare binds them to a
 * QueryExecutor and returns a Prepared object. That object owns one index enumerator and one
 * id-array slot per component table. Each Exec resolves the tables from the caller's state values,
 * gathers the entities of each slot, chains pairwise joins and calls the Processor once per joined
 * tuple. Every scratch buffer is rented from the QueryExecutor and returned in a finally block.
 * Exec overwrites the instance's enumerators and id arrays, so overlapping Exec calls on one
 * instance would interfere.
 */
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1: new()
        {
            public partial class E1Components1c<E1C1> where E1C1: IComponent, new()
            {
                public partial class Entity2JoinTo1ByID<TS2> where TS2: new()
                {
                    public partial class E2Components2cc<E2C1, E2C2> where E2C1: IComponent, new() where E2C2: IComponent, new()
                    {
                        public partial class Prepared
                        {
                            /// <summary>
                            /// Sets up the per-table state once per prepared query: e1 gets one
                            /// slot (E1C1) and e2 gets two (E2C1, E2C2). Each untyped iterator
                            /// entry points to the same object as its typed IndexEnumerator field,
                            /// so Exec can call Reset on the typed field and still hand the untyped
                            /// array to GatherEntity.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                // The id arrays start with null entries and are filled on each
                                // Exec, because the concrete tables depend on the state values
                                // passed to Exec.
                                e1iter = new IEnumerator<int>[1] { null};
                                tables1id = new ulong[1][] { null};
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e2iter = new IEnumerator<int>[2] { null, null};
                                tables2id = new ulong[2][] { null, null};
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                            }

                            /// <summary>
                            /// Resolves the e1 table from ts1 and both e2 tables from ts2. If any
                            /// table's enumerator has no first entry, it returns without calling f.
                            /// Otherwise it gathers e1 and e2 entities, joins e1 to e2, and calls f
                            /// once for every matched pair.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = e2c.parent.e1c;
                                // table1 is the selector captured by the e1 builder; calling it
                                // with ts1 picks the concrete table for this run.
                                var e1table1 = e1c.table1(ts1);
                                tables1id[0] = e1table1.ids;
                                // Reset binds the enumerator to this run's table. A failed
                                // MoveNext returns before any buffer is rented, so nothing needs
                                // releasing on that path. On success the enumerator stays on its
                                // first entry and is handed to GatherEntity in that state.
                                e1c1iter.Reset(e1table1);
                                if(!e1c1iter.MoveNext()) { return; }

                                var e2table1 = e2c.table1(ts2);
                                tables2id[0] = e2table1.ids;
                                e2c1iter.Reset(e2table1);
                                if(!e2c1iter.MoveNext()) { return; }

                                // The second e2 table fills index 1 of tables2id and e2iter, next
                                // to E2C1 at index 0; the order matches e2Expansion[0] and
                                // e2Expansion[1] below.
                                var e2table2 = e2c.table2(ts2);
                                tables2id[1] = e2table2.ids;
                                e2c2iter.Reset(e2table2);
                                if(!e2c2iter.MoveNext()) { return; }

                                // Rents one index buffer per component table of each entity: 1 for
                                // e1 and 2 for e2. Later code reads ExpansionN[c][pos] as the row
                                // in table c's data for the entity gathered at position pos. The
                                // counts passed to ReleaseIdxBufferList in the finally block
                                // repeat these numbers.
                                var e1Expansion = queryExecutor.GetIdxBufferList(1);
                                var e2Expansion = queryExecutor.GetIdxBufferList(2);

                                // These buffers receive the gathered entity ids. Positions in them
                                // are the same positions that index the expansion buffers.
                                var e1Buffer = queryExecutor.GetIDBuffer();
                                var e2Buffer = queryExecutor.GetIDBuffer();
                                // Everything rented from here on is covered by this try, so the
                                // finally block returns the buffers whether the method ends
                                // normally, skips the join or throws.
                                try
                                {
                                    // Each count is the number of entries GatherEntity wrote into
                                    // its buffer, and it serves as that buffer's length in the
                                    // join below.
                                    int count1 = QueryExecutor.GatherEntity(e1Buffer, e1Expansion, tables1id, e1iter);
                                    int count2 = QueryExecutor.GatherEntity(e2Buffer, e2Expansion, tables2id, e2iter);

                                    // The join scratch buffers are rented only when at least one
                                    // gather returned entries.
                                    if(count1 + count2 > 0)
                                    {
                                        // joins1Buffer holds one key per left row. The two Idx
                                        // buffers receive Join's matched positions. The two
                                        // JoinIdx buffers are row-by-column tables of entity
                                        // positions: LeftIdx is the input to FillIDReferences and
                                        // RightIdx is read back afterwards.
                                        var joins1Buffer = queryExecutor.GetIDBuffer();
                                        var joins1LeftBuffer = queryExecutor.GetIdxBuffer();
                                        var joins1RightBuffer = queryExecutor.GetIdxBuffer();
                                        var joins1LeftIdx = queryExecutor.GetJoinIdxBuffer();
                                        var joins1RightIdx = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Seeds the left table so that row i names e1 position
                                            // i in column 0. The fill then starts from every
                                            // gathered e1 entity.
                                            for(int i = 0; i < count1; ++i) { joins1LeftIdx[i, 0] = i; }
                                            // Passes the row count, both position tables, the
                                            // column to read (0, the e1 position), e1's id array
                                            // and expansion, and a row width of 1. The loop below
                                            // treats row k of joins1RightIdx as the entity
                                            // positions behind entry k of joins1Buffer.
                                            queryExecutor.FillIDReferences(joins1Buffer, count1, 
                                                joins1LeftIdx, joins1RightIdx, 0, 
                                                e1table1.ids, e1Expansion[0], 1);
                                            // Matches joins1Buffer[0..count1) against
                                            // e2Buffer[0..count2) and returns the number of
                                            // matches. For each match i, the loop reads
                                            // joins1LeftBuffer[i] as a joins1Buffer row and
                                            // joins1RightBuffer[i] as an e2Buffer position.
                                            int joins1Count = QueryExecutor.Join(joins1Buffer, count1,
                                                e2Buffer, count2, joins1LeftBuffer, joins1RightBuffer);
                                            for(int i = 0; i < joins1Count; ++i)
                                            {
                                                // For example, if match i gives k = 3 and r = 5,
                                                // then o1 = joins1RightIdx[3, 0] is the e1 position
                                                // and e2Buffer[5] is the e2 entity. The expansions
                                                // turn both positions into rows of their tables'
                                                // data.
                                                var k = joins1LeftBuffer[i];
                                                var o1 = joins1RightIdx[k, 0];
                                                var r = joins1RightBuffer[i];
                                                // The component arguments are references into the
                                                // tables' data arrays, so writes made by f change
                                                // the stored components directly.
                                                f(e1Buffer[o1], ref e1table1.data[e1Expansion[0][o1]],
                                                    e2Buffer[r], ref e2table1.data[e2Expansion[0][r]], ref e2table2.data[e2Expansion[1][r]]);
                                            }
                                        }
                                        catch(QueryExecutor.HandledException)
                                        {
                                            // Already reported by an inner handler, so it is
                                            // rethrown unchanged rather than reported a second
                                            // time.
                                            throw;
                                        }
                                        catch(System.Exception ex)
                                        {
                                            // Any other failure, including one thrown by f, is
                                            // reported once through HandleException and then
                                            // wrapped. The outer handler and the caller therefore
                                            // see a HandledException.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Returns the join buffers in the reverse order of
                                            // renting them. This also happens when f throws.
                                            queryExecutor.ReleaseJoinIdxBuffer(joins1RightIdx);
                                            queryExecutor.ReleaseJoinIdxBuffer(joins1LeftIdx);
                                            queryExecutor.ReleaseIdxBuffer(joins1RightBuffer);
                                            queryExecutor.ReleaseIdxBuffer(joins1LeftBuffer);
                                            queryExecutor.ReleaseIDBuffer(joins1Buffer);
                                        }
                                    }
                                }
                                catch(QueryExecutor.HandledException)
                                {
                                    // A HandledException coming from the inner join block passes
                                    // straight through, so HandleException runs only once per
                                    // failure.
                                    throw;
                                }
                                catch(System.Exception ex)
                                {
                                    // Covers failures in GatherEntity or in renting the join
                                    // buffers, which happen outside the inner try.
                                    queryExecutor.HandleException(ex);
                                    throw new QueryExecutor.HandledException(ex);
                                }
                                finally
                                {
                                    // The index lists are released with the same counts they were
                                    // rented with: 2 for e2 and 1 for e1.
                                    queryExecutor.ReleaseIDBuffer(e2Buffer);
                                    queryExecutor.ReleaseIDBuffer(e1Buffer);
                                    queryExecutor.ReleaseIdxBufferList(e2Expansion, 2);
                                    queryExecutor.ReleaseIdxBufferList(e1Expansion, 1);
                                }
                            }

                            /// <summary>
                            /// Receives each matched pair's entity ids plus ref access to e1's one
                            /// component and e2's two components, so the callback can modify them
                            /// in place.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1,
                                ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
                        }

                        /// <summary>
                        /// Builder stage that adds a third entity joined to e2 by id. It keeps only
                        /// the e2 builder, from which the Prepared object reaches the e1 builder.
                        /// </summary>
                        public class Entity3JoinTo2ByID<TS3> where TS3: new()
                        {
                            public E2Components2cc<E2C1, E2C2> e2c;

                            public Entity3JoinTo2ByID(E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.e2c = e2c;
                            }

                            /// <summary>
                            /// Picks the single component table of the third entity; the selector
                            /// is called with the TS3 state value at Exec time.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(System.Func<TS3, Table<E3C1>> table1) where E3C1: IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }

                            public class E3Components1c<E3C1> where E3C1: IComponent, new()
                            {
                                /// <summary>
                                /// Link back up the builder chain, which the Prepared object
                                /// follows to reach the e2 and e1 table selectors.
                                /// </summary>
                                public Entity3JoinTo2ByID<TS3> parent;
                                public System.Func<TS3, Table<E3C1>> table1;
                                
                                public E3Components1c(Entity3JoinTo2ByID<TS3> parent, System.Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                                /// <summary>
                                /// Binds this builder chain to an executor. The returned object
                                /// holds its own enumerators and can serve repeated Exec calls.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Runs the three-entity chain: e1 joined to e2, and then that
                                /// result joined to e3.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    
                                    /// <summary>
                                    /// Each entity has one untyped iterator array and one id-array
                                    /// array, both as long as its number of component tables: 1, 2
                                    /// and 1.
                                    /// </summary>
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;

                                    IndexEnumerator<E1C1> e1c1iter;

                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;

                                    IndexEnumerator<E2C1> e2c1iter;

                                    IndexEnumerator<E2C2> e2c2iter;

                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;

                                    IndexEnumerator<E3C1> e3c1iter;

                                    /// <summary>
                                    /// Same setup as the two-entity constructor, with an extra
                                    /// one-table slot for e3.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var parent = e2c.parent;
                                        var e1c = parent.e1c;
                                        e1iter = new IEnumerator<int>[1] { null};
                                        tables1id = new ulong[1][] { null};
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new IEnumerator<int>[2] { null, null};
                                        tables2id = new ulong[2][] { null, null};
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e3iter = new IEnumerator<int>[1] { null};
                                        tables3id = new ulong[1][] { null};
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// Same checks and gathering as the two-entity Exec, extended
                                    /// to four tables. It then joins in two stages, carrying e1 and
                                    /// e2 positions in each row, and calls f once for every
                                    /// e1-e2-e3 match.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var parent = e2c.parent;
                                        var e1c = parent.e1c;
                                        var e1table1 = e1c.table1(ts1);
                                        tables1id[0] = e1table1.ids;
                                        e1c1iter.Reset(e1table1);
                                        if(!e1c1iter.MoveNext()) { return; }

                                        var e2table1 = e2c.table1(ts2);
                                        tables2id[0] = e2table1.ids;
                                        e2c1iter.Reset(e2table1);
                                        if(!e2c1iter.MoveNext()) { return; }

                                        var e2table2 = e2c.table2(ts2);
                                        tables2id[1] = e2table2.ids;
                                        e2c2iter.Reset(e2table2);
                                        if(!e2c2iter.MoveNext()) { return; }

                                        // The e3 table is checked last; an empty enumerator on any
                                        // of the four tables ends the call before any buffer is
                                        // rented.
                                        var e3table1 = e3c.table1(ts3);
                                        tables3id[0] = e3table1.ids;
                                        e3c1iter.Reset(e3table1);
                                        if(!e3c1iter.MoveNext()) { return; }

                                        // Rents expansion lists with counts 1, 2 and 1, matching
                                        // the tables per entity and the counts released in the
                                        // finally block.
                                        var e1Expansion = queryExecutor.GetIdxBufferList(1);
                                        var e2Expansion = queryExecutor.GetIdxBufferList(2);
                                        var e3Expansion = queryExecutor.GetIdxBufferList(1);

                                        var e1Buffer = queryExecutor.GetIDBuffer();
                                        var e2Buffer = queryExecutor.GetIDBuffer();
                                        var e3Buffer = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            int count1 = QueryExecutor.GatherEntity(e1Buffer, e1Expansion, tables1id, e1iter);
                                            int count2 = QueryExecutor.GatherEntity(e2Buffer, e2Expansion, tables2id, e2iter);
                                            int count3 = QueryExecutor.GatherEntity(e3Buffer, e3Expansion, tables3id, e3iter);

                                            // The join buffers are rented when any of the three
                                            // gathers returned entries.
                                            if(count1 + count2 + count3 > 0)
                                            {
                                                var joins1Buffer = queryExecutor.GetIDBuffer();
                                                var joins1LeftBuffer = queryExecutor.GetIdxBuffer();
                                                var joins1RightBuffer = queryExecutor.GetIdxBuffer();
                                                var joins1LeftIdx = queryExecutor.GetJoinIdxBuffer();
                                                var joins1RightIdx = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // The first stage matches the two-entity version:
                                                    // row i names e1 position i, keyed through e1's ids.
                                                    for(int i = 0; i < count1; ++i) { joins1LeftIdx[i, 0] = i; }
                                                    queryExecutor.FillIDReferences(joins1Buffer, count1, 
                                                        joins1LeftIdx, joins1RightIdx, 0, 
                                                        e1table1.ids, e1Expansion[0], 1);
                                                    int joins1Count = QueryExecutor.Join(joins1Buffer, count1,
                                                        e2Buffer, count2, joins1LeftBuffer, joins1RightBuffer);
                                                    // Rebuilds joins1LeftIdx so that row i holds the e1
                                                    // position in column 0 and the e2 position in column
                                                    // 1 for match i. The loop reads joins1RightIdx while
                                                    // writing joins1LeftIdx, so the two tables must stay
                                                    // separate buffers. For example, if match 0 has k =
                                                    // 2, joins1RightIdx[2, 0] = 7 and
                                                    // joins1RightBuffer[0] = 4, row 0 becomes (7, 4).
                                                    for(int i = 0; i < joins1Count; ++i)
                                                    {
                                                        var k = joins1LeftBuffer[i];
                                                        joins1LeftIdx[i, 0] = joins1RightIdx[k, 0];
                                                        joins1LeftIdx[i, 1] = joins1RightBuffer[i];
                                                    }
                                                    // The second fill reads column 1, the e2 position,
                                                    // with e2's first-table ids and expansion and a row
                                                    // width of 2. Each key therefore comes from the e2
                                                    // entity, and each row still carries both positions.
                                                    queryExecutor.FillIDReferences(joins1Buffer, joins1Count, 
                                                        joins1LeftIdx, joins1RightIdx, 1, 
                                                        e2table1.ids, e2Expansion[0], 2);
                                                    // Reuses the Left/Right buffers and overwrites the
                                                    // first join's matches; those were already copied
                                                    // into joins1LeftIdx above.
                                                    int joins2Count = QueryExecutor.Join(joins1Buffer, joins1Count,
                                                        e3Buffer, count3, joins1LeftBuffer, joins1RightBuffer);
                                                    // For each final match, row k of joins1RightIdx
                                                    // gives the e1 and e2 positions, and r is the e3
                                                    // position in e3Buffer.
                                                    for(int i = 0; i < joins2Count; ++i)
                                                    {
                                                        var k = joins1LeftBuffer[i];
                                                        var o1 = joins1RightIdx[k, 0];
                                                        var o2 = joins1RightIdx[k, 1];
                                                        var r = joins1RightBuffer[i];
                                                        // Passes ids and ref component access for all three
                                                        // entities. Each data row comes through the
                                                        // expansion of the table it belongs to.
                                                        f(e1Buffer[o1], ref e1table1.data[e1Expansion[0][o1]],
                                                            e2Buffer[o2], ref e2table1.data[e2Expansion[0][o2]], ref e2table2.data[e2Expansion[1][o2]],
                                                            e3Buffer[r], ref e3table1.data[e3Expansion[0][r]]);
                                                    }
                                                }
                                                catch(QueryExecutor.HandledException)
                                                {
                                                    // Already reported by an inner handler; rethrown
                                                    // unchanged to avoid a second report.
                                                    throw;
                                                }
                                                catch(System.Exception ex)
                                                {
                                                    // Reports other failures, including those thrown by
                                                    // f, once and wraps them for the enclosing handler.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Returns the join buffers in reverse order of
                                                    // renting.
                                                    queryExecutor.ReleaseJoinIdxBuffer(joins1RightIdx);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joins1LeftIdx);
                                                    queryExecutor.ReleaseIdxBuffer(joins1RightBuffer);
                                                    queryExecutor.ReleaseIdxBuffer(joins1LeftBuffer);
                                                    queryExecutor.ReleaseIDBuffer(joins1Buffer);
                                                }
                                            }
                                        }
                                        catch(QueryExecutor.HandledException)
                                        {
                                            // Lets an already-handled exception from the join
                                            // block pass through.
                                            throw;
                                        }
                                        catch(System.Exception ex)
                                        {
                                            // Covers failures during gathering or while renting
                                            // the join buffers.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Releases the id buffers and then the index lists,
                                            // with counts 1, 2 and 1 as rented.
                                            queryExecutor.ReleaseIDBuffer(e3Buffer);
                                            queryExecutor.ReleaseIDBuffer(e2Buffer);
                                            queryExecutor.ReleaseIDBuffer(e1Buffer);
                                            queryExecutor.ReleaseIdxBufferList(e3Expansion, 1);
                                            queryExecutor.ReleaseIdxBufferList(e2Expansion, 2);
                                            queryExecutor.ReleaseIdxBufferList(e1Expansion, 1);
                                        }
                                    }

                                    /// <summary>
                                    /// Callback signature for the three-entity chain: one id per
                                    /// entity, followed by ref access to each of its components.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1,
                                        ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2,
                                        ulong e3id, ref E3C1 e3c1);
                                }
                            }
                        }

                        public partial class Entity3JoinTo2By2<TS3> where TS3: new()
                        {
                            /// <summary>
                            /// The e2 builder, through which the Prepared objects reach the e2 and
                            /// e1 table selectors.
                            /// </summary>
                            public E2Components2cc<E2C1, E2C2> e2c;
                            /// <summary>
                            /// Function that picks a table of E2C2 components from the TS2 state
                            /// value, stored together with the key.
                            /// </summary>
                            public System.Func<TS2, Table<E2C2>> joinTable;
                            /// <summary>
                            /// Maps an E2C2 component value to a ulong key. The two-table Exec
                            /// passes it to FillReferences, so the join to e3 uses a value taken
                            /// from e2's component rather than e2's id.
                            /// </summary>
                            public System.Func<E2C2, ulong> key;

                            /// <summary>
                            /// Stores its arguments only; no table is looked up until Exec.
                            /// </summary>
                            public Entity3JoinTo2By2(E2Components2cc<E2C1, E2C2> e2c, System.Func<TS2, Table<E2C2>> joinTable, System.Func<E2C2, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Chooses two component tables for the third entity; both selectors
                            /// are called with the TS3 state value at Exec time.
                            /// </summary>
                            public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2)
                                where E3C1: IComponent, new()
                                where E3C2: IComponent, new()
                            {
                                return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }
                            /// <summary>
                            /// Chooses a single component table for the third entity.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(System.Func<TS3, Table<E3C1>> table1)
                                where E3C1: IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }

                            /// <summary>
                            /// Builder holding the two e3 table selectors together with the stage
                            /// that carries the join key.
                            /// </summary>
                            public class E3Components2cc<E3C1, E3C2>
                                where E3C1: IComponent, new()
                                where E3C2: IComponent, new()
                            {
                                public Entity3JoinTo2By2<TS3> parent;
                                public System.Func<TS3, Table<E3C1>> table1;
                                public System.Func<TS3, Table<E3C2>> table2;
                                
                                public E3Components2cc(Entity3JoinTo2By2<TS3> parent, System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }
                                /// <summary>
                                /// Binds the builder chain to an executor, giving an object that
                                /// can run Exec repeatedly.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Runs e1 joined to e2 by id, and then e2 joined to e3 by the key
                                /// taken from e2's E2C2 component.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components2cc<E3C1, E3C2> e3c;
                                    
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;

                                    IndexEnumerator<E1C1> e1c1iter;

                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;

                                    IndexEnumerator<E2C1> e2c1iter;

                                    IndexEnumerator<E2C2> e2c2iter;

                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;

                                    IndexEnumerator<E3C1> e3c1iter;

                                    IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Same setup as the other Prepared constructors, with e3 given
                                    /// two slots (E3C1, E3C2).
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var parent = e2c.parent;
                                        var e1c = parent.e1c;
                                        e1iter = new IEnumerator<int>[1] { null};
                                        tables1id = new ulong[1][] { null};
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new IEnumerator<int>[2] { null, null};
                                        tables2id = new ulong[2][] { null, null};
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e3iter = new IEnumerator<int>[2] { null, null};
                                        tables3id = new ulong[2][] { null, null};
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Checks five tables for a first entry, gathers all three
                                    /// entities, and joins in two stages. The second stage's key
                                    /// comes from key applied to e2's E2C2 component.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var parent = e2c.parent;
                                        var e1c = parent.e1c;
                                        var e1table1 = e1c.table1(ts1);
                                        tables1id[0] = e1table1.ids;
                                        e1c1iter.Reset(e1table1);
                                        if(!e1c1iter.MoveNext()) { return; }

                                        var e2table1 = e2c.table1(ts2);
                                        tables2id[0] = e2table1.ids;
                                        e2c1iter.Reset(e2table1);
                                        if(!e2c1iter.MoveNext()) { return; }

                                        var e2table2 = e2c.table2(ts2);
                                        tables2id[1] = e2table2.ids;
                                        e2c2iter.Reset(e2table2);
                                        if(!e2c2iter.MoveNext()) { return; }

                                        var e3table1 = e3c.table1(ts3);
                                        tables3id[0] = e3table1.ids;
                                        e3c1iter.Reset(e3table1);
                                        if(!e3c1iter.MoveNext()) { return; }

                                        // The fifth table fills e3's slot 1; an empty enumerator
                                        // here also ends the call before any buffer is rented.
                                        var e3table2 = e3c.table2(ts3);
                                        tables3id[1] = e3table2.ids;
                                        e3c2iter.Reset(e3table2);
                                        if(!e3c2iter.MoveNext()) { return; }

                                        var e1Expansion = queryExecutor.GetIdxBufferList(1);
                                        var e2Expansion = queryExecutor.GetIdxBufferList(2);
                                        // e3 now spans two tables, so its expansion list count is
                                        // 2 both here and in the release.
                                        var e3Expansion = queryExecutor.GetIdxBufferList(2);

                                        var e1Buffer = queryExecutor.GetIDBuffer();
                                        var e2Buffer = queryExecutor.GetIDBuffer();
                                        var e3Buffer = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            int count1 = QueryExecutor.GatherEntity(e1Buffer, e1Expansion, tables1id, e1iter);
                                            int count2 = QueryExecutor.GatherEntity(e2Buffer, e2Expansion, tables2id, e2iter);
                                            int count3 = QueryExecutor.GatherEntity(e3Buffer, e3Expansion, tables3id, e3iter);

                                            // The join buffers are rented when any of the three
                                            // gathers returned entries.
                                            if(count1 + count2 + count3 > 0)
                                            {
                                                var joins1Buffer = queryExecutor.GetIDBuffer();
                                                var joins1LeftBuffer = queryExecutor.GetIdxBuffer();
                                                var joins1RightBuffer = queryExecutor.GetIdxBuffer();
                                                var joins1LeftIdx = queryExecutor.GetJoinIdxBuffer();
                                                var joins1RightIdx = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // The first stage keys every gathered e1 entity by
                                                    // its id, exactly as in the other Exec methods.
                                                    for(int i = 0; i < count1; ++i) { joins1LeftIdx[i, 0] = i; }
                                                    queryExecutor.FillIDReferences(joins1Buffer, count1, 
                                                        joins1LeftIdx, joins1RightIdx, 0, 
                                                        e1table1.ids, e1Expansion[0], 1);
                                                    int joins1Count = QueryExecutor.Join(joins1Buffer, count1,
                                                        e2Buffer, count2, joins1LeftBuffer, joins1RightBuffer);
                                                    // Builds rows of (e1 position, e2 position) for each
                                                    // first-stage match, reading joins1RightIdx and
                                                    // writing the separate joins1LeftIdx.
                                                    for(int i = 0; i < joins1Count; ++i)
                                                    {
                                                        var k = joins1LeftBuffer[i];
                                                        joins1LeftIdx[i, 0] = joins1RightIdx[k, 0];
                                                        joins1LeftIdx[i, 1] = joins1RightBuffer[i];
                                                    }
                                                    // Unlike the id-based stages, this fill receives
                                                    // e2's E2C2 data array, the expansion of that table
                                                    // (e2Expansion[1]) and the parent's key. The join
                                                    // key for each row is therefore key applied to that
                                                    // row's E2C2 component. If key yields 42 for a row,
                                                    // Join compares 42 against the entries of e3Buffer.
                                                    queryExecutor.FillReferences(joins1Buffer, joins1Count, 
                                                        joins1LeftIdx, joins1RightIdx, 1, 
                                                        e2table2.data, e2Expansion[1], e3c.parent.key, 2);
                                                    // Matches the keyed rows against the gathered e3 ids
                                                    // and reuses the Left/Right buffers for the result.
                                                    int joins2Count = QueryExecutor.Join(joins1Buffer, joins1Count,
                                                        e3Buffer, count3, joins1LeftBuffer, joins1RightBuffer);
                                                    // Each final match gives the e1 and e2 positions
                                                    // from the two columns of row k, and r as the e3
                                                    // position.
                                                    for(int i = 0; i < joins2Count; ++i)
                                                    {
                                                        var k = joins1LeftBuffer[i];
                                                        var o1 = joins1RightIdx[k, 0];
                                                        var o2 = joins1RightIdx[k, 1];
                                                        var r = joins1RightBuffer[i];
                                                        // Passes ids and ref component access for all three
                                                        // entities, including both e3 tables through
                                                        // e3Expansion[0] and e3Expansion[1].
                                                        f(e1Buffer[o1], ref e1table1.data[e1Expansion[0][o1]],
                                                            e2Buffer[o2], ref e2table1.data[e2Expansion[0][o2]], ref e2table2.data[e2Expansion[1][o2]],
                                                            e3Buffer[r], ref e3table1.data[e3Expansion[0][r]], ref e3table2.data[e3Expansion[1][r]]);
                                                    }
                                                }
                                                catch(QueryExecutor.HandledException)
                                                {
                                                    // Already reported; rethrown unchanged.
                                                    throw;
                                                }
                                                catch(System.Exception ex)
                                                {
                                                    // Reports once and wraps, so the outer handler
                                                    // passes the exception through.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Returns the join buffers in reverse order of
                                                    // renting.
                                                    queryExecutor.ReleaseJoinIdxBuffer(joins1RightIdx);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joins1LeftIdx);
                                                    queryExecutor.ReleaseIdxBuffer(joins1RightBuffer);
                                                    queryExecutor.ReleaseIdxBuffer(joins1LeftBuffer);
                                                    queryExecutor.ReleaseIDBuffer(joins1Buffer);
                                                }
                                            }
                                        }
                                        catch(QueryExecutor.HandledException)
                                        {
                                            // Lets an already-handled exception from the join
                                            // block pass through.
                                            throw;
                                        }
                                        catch(System.Exception ex)
                                        {
                                            // Covers failures during gathering or while renting
                                            // the join buffers.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Releases the id buffers, then the index lists with
                                            // counts 2, 2 and 1, matching how they were rented.
                                            queryExecutor.ReleaseIDBuffer(e3Buffer);
                                            queryExecutor.ReleaseIDBuffer(e2Buffer);
                                            queryExecutor.ReleaseIDBuffer(e1Buffer);
                                            queryExecutor.ReleaseIdxBufferList(e3Expansion, 2);
                                            queryExecutor.ReleaseIdxBufferList(e2Expansion, 2);
                                            queryExecutor.ReleaseIdxBufferList(e1Expansion, 1);
                                        }
                                    }

                                    /// <summary>
                                    /// Callback signature for the keyed three-entity chain, giving
                                    /// ref access to both e3 components.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1,
                                        ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2,
                                        ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
                                }
                            }
                            public partial class E3Components1c<E3C1>
                                where E3C1: IComponent, new()
                            {
                                /// <summary>
                                /// Back-link to the keyed builder stage and the selector of e3's
                                /// single table.
                                /// </summary>
                                public Entity3JoinTo2By2<TS3> parent;
                                public System.Func<TS3, Table<E3C1>> table1;
                                
                                /// <summary>
                                /// Stores its arguments only; the table is chosen when Exec calls
                                /// table1 with the TS3 value.
                                /// </summary>
                                public E3Components1c(Entity3JoinTo2By2<TS3> parent, System.Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                                /// <summary>
                                /// Binds this chain to an executor.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Same layout as the other three-entity Prepared classes: one
                                    /// slot for e1, two for e2 and one for e3, each with an untyped
                                    /// iterator array and an id-array array.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;

                                    IndexEnumerator<E1C1> e1c1iter;

                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;

                                    IndexEnumerator<E2C1> e2c1iter;

                                    IndexEnumerator<E2C2> e2c2iter;

                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;

                                    IndexEnumerator<E3C1> e3c1iter;
                                }
                                /// <summary>
                                /// Starts a fourth-entity stage from this builder. It carries a
                                /// selector of E3C1 tables from the TS3 state and a key that maps
                                /// an E3C1 component to a ulong.
                                /// </summary>
                                public Entity4JoinTo3By1<TS4> Join<TS4>(System.Func<TS3, Table<E3C1>> joinTable, System.Func<E3C1, ulong> key) where TS4: new()
                                {
                                    return new Entity4JoinTo3By1<TS4>(this, joinTable, key);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
