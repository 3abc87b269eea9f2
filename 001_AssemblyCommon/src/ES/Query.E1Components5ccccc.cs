/*
 * Builds and runs generic entity-component queries over component tables. A chain of builder
 * objects captures table selectors and join keys, Prepare binds a chain to a QueryExecutor, and
 * Exec on the resulting Prepared object runs the query. Exec resolves each component table from
 * the state arguments and returns early if any table's index iterator yields nothing. It then
 * gathers per-entity row positions into pooled buffers, optionally joins a second and third entity
 * set by ID or by a key read from a component, and calls the caller's Processor with ref access to
 * each matched row. Because Exec overwrites the Prepared object's iterators and id arrays, a
 * Prepared instance holds the state of one Exec at a time; buffers go back to the executor's pools
 * in finally blocks, and exceptions are reported once and rethrown wrapped in HandledException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components4cccc<E1C1, E1C2, E1C3, E1C4>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
            {
                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    public partial class E2Components1c<E2C1>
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
                                    /// Callback for the three-entity query: it receives each
                                    /// entity's id plus refs to its component slots inside the
                                    /// tables' data arrays, so writes through the refs change the
                                    /// stored components in place.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1
                                    );

                                    /// <summary>
                                    /// Runs E1 (four components) joined to E2 by ID, then joins
                                    /// that result to E3 through a key read from E1's first
                                    /// component. ts1, ts2 and ts3 are handed to each level's table
                                    /// selectors, so one Prepared can run against different state
                                    /// objects.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        // Walks back up the builder chain: e3c's parent is the E2
                                        // level, whose parent holds E1's table selectors.
                                        var _e2c = e3c.parent.e2c;
                                        var _e1c = _e2c.parent.e1c;

                                        // Each table is fetched, its ids array is stored at the
                                        // same slot its iterator occupies for GatherEntity, and
                                        // its iterator is reset and advanced once. An empty table
                                        // ends Exec here, before any pooled buffer is taken, so
                                        // these early returns need no cleanup.
                                        var table1 = _e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;
                                        var table2 = _e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) return;
                                        var table3 = _e1c.table3(ts1);
                                        tables1id[2] = table3.ids;
                                        e1c3iter.Reset(table3);
                                        if (!e1c3iter.MoveNext()) return;
                                        var table4 = _e1c.table4(ts1);
                                        tables1id[3] = table4.ids;
                                        e1c4iter.Reset(table4);
                                        if (!e1c4iter.MoveNext()) return;
                                        // E2's and E3's tables follow the same pattern, selected
                                        // by ts2 and ts3.
                                        var table1_2 = _e2c.table1(ts2);
                                        tables2id[0] = table1_2.ids;
                                        e2c1iter.Reset(table1_2);
                                        if (!e2c1iter.MoveNext()) return;
                                        var table1_3 = e3c.table1(ts3);
                                        tables3id[0] = table1_3.ids;
                                        e3c1iter.Reset(table1_3);
                                        if (!e3c1iter.MoveNext()) return;

                                        // Pooled buffers: one index list per component table of
                                        // each entity (4, 1 and 1) and one id buffer per entity.
                                        // The counts must match those passed to
                                        // ReleaseIdxBufferList in the finally block.
                                        var tableIdxs1 = queryExecutor.GetIdxBufferList(4);
                                        var tableIdxs2 = queryExecutor.GetIdxBufferList(1);
                                        var tableIdxs3 = queryExecutor.GetIdxBufferList(1);
                                        var e1ids = queryExecutor.GetIDBuffer();
                                        var e2ids = queryExecutor.GetIDBuffer();
                                        var e3ids = queryExecutor.GetIDBuffer();

                                        try 
                                        {
                                            // Each gather returns a count; as the callback's
                                            // indexing shows, position j in e1ids and position j
                                            // in every tableIdxs1[k] refer to the same entity,
                                            // giving its id and its row in component table k.
                                            var e1len = QueryExecutor.GatherEntity(e1ids, tableIdxs1, tables1id, e1iter);
                                            var e2len = QueryExecutor.GatherEntity(e2ids, tableIdxs2, tables2id, e2iter);
                                            var e3len = QueryExecutor.GatherEntity(e3ids, tableIdxs3, tables3id, e3iter);

                                            // Join buffers are taken only when at least one entity
                                            // set is non-empty; with all three empty, nothing
                                            // further runs and f is never called.
                                            if (e1len + e2len + e3len > 0)
                                            {
                                                // uidbuf1 holds left-side join keys and the two idx
                                                // buffers receive Join's output pairs. joinBuffer1
                                                // and idxBuffer1 are two separate row buffers of
                                                // entity positions, so rows can be rebuilt in
                                                // joinBuffer1 while the previous join's rows are
                                                // still read from idxBuffer1.
                                                var uidbuf1 = queryExecutor.GetIDBuffer();

                                                var joinIdBuffer1 = queryExecutor.GetIdxBuffer();
                                                var idxIdBuffer1 = queryExecutor.GetIdxBuffer();

                                                var joinBuffer1 = queryExecutor.GetJoinIdxBuffer();
                                                var idxBuffer1 = queryExecutor.GetJoinIdxBuffer();

                                                try
                                                {
                                                    // joint E1 with E2
                                                    for (int i = 0; i < e1len; ++i) joinBuffer1[i, 0] = i;
                                                    // Column 0 of joinBuffer1 is seeded with each E1
                                                    // position 0..e1len-1, then FillIDReferences builds
                                                    // keys from E1's ids with a row width of 1. As the
                                                    // results are read below, idxBuffer1[r, 0]
                                                    // afterwards holds the E1 position for left row r.
                                                    queryExecutor.FillIDReferences(uidbuf1, e1len, joinBuffer1, idxBuffer1, 0, table1.ids, tableIdxs1[0], 1);
                                                    // Returns the match count; for match i,
                                                    // joinIdBuffer1[i] is a left row and idxIdBuffer1[i]
                                                    // is a position in e2ids.
                                                    int len = QueryExecutor.Join(uidbuf1, e1len, e2ids, e2len, joinIdBuffer1, idxIdBuffer1);

                                                    // joint E1with E3
                                                    for (int i = 0; i < len; ++i)
                                                    {
                                                        // Each first-join match becomes a two-column row.
                                                        // Example: if joinIdBuffer1 = [3, 5] and
                                                        // idxIdBuffer1 = [0, 2], the rows become
                                                        // (idxBuffer1[3,0], 0) and (idxBuffer1[5,0], 2).
                                                        var lid = joinIdBuffer1[i];
                                                        joinBuffer1[i, 0] = idxBuffer1[lid, 0];     // joint from (E1 join E2)at e1id
                                                        joinBuffer1[i, 1] = idxIdBuffer1[i];        // join to e2id
                                                    }
                                                    // The second join's keys come from E1's first
                                                    // component: table1.data, the rows in tableIdxs1[0]
                                                    // and the selector e3c.parent.key are passed, and
                                                    // width 2 carries both the E1 and E2 positions into
                                                    // idxBuffer1. Reusing joinIdBuffer1 and idxIdBuffer1
                                                    // as outputs works only because the loop above has
                                                    // already copied the first join's results out of
                                                    // them.
                                                    queryExecutor.FillReferences<E1C1>(uidbuf1, len, joinBuffer1, idxBuffer1, 0, table1.data, tableIdxs1[0], e3c.parent.key, 2);
                                                    // len2 counts the matches of those keys against
                                                    // e3ids; each match yields a two-column left row and
                                                    // an E3 position.
                                                    int len2 = QueryExecutor.Join(uidbuf1, len, e3ids, e3len, joinIdBuffer1, idxIdBuffer1);

                                                    for (int i = 0; i < len2; ++i)
                                                    {
                                                        // Resolves a final match into three entity
                                                        // positions; these index the id buffers directly
                                                        // and, through the tableIdxs lists, the tables' data
                                                        // arrays.
                                                        var combineTableId = joinIdBuffer1[i];
                                                        var e1Id = idxBuffer1[combineTableId, 0]; // 解決
                                                        var e2Id = idxBuffer1[combineTableId, 1];
                                                        var e3Id = idxIdBuffer1[i];

                                                        // f runs once for each entry of the final join, in
                                                        // join output order, with refs into the live tables.
                                                        f(e1ids[e1Id], ref table1.data[tableIdxs1[0][e1Id]],
                                                                       ref table2.data[tableIdxs1[1][e1Id]],
                                                                       ref table3.data[tableIdxs1[2][e1Id]],
                                                                       ref table4.data[tableIdxs1[3][e1Id]],
                                                                       e2ids[e2Id],
                                                                       ref table1_2.data[tableIdxs2[0][e2Id]],
                                                                       e3ids[e3Id],
                                                                       ref table1_3.data[tableIdxs3[0][e3Id]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    // A HandledException has already been reported to
                                                    // the executor, so it passes through unchanged
                                                    // instead of being reported and wrapped again here
                                                    // or by the outer handler.
                                                    throw;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Any other exception is reported once here and
                                                    // wrapped, so the outer catch rethrows it as-is.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Returns the join buffers to the pools on every
                                                    // exit path, including exceptions thrown by f.
                                                    queryExecutor.ReleaseJoinIdxBuffer(idxBuffer1);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinBuffer1);
                                                    queryExecutor.ReleaseIdxBuffer(idxIdBuffer1);
                                                    queryExecutor.ReleaseIdxBuffer(joinIdBuffer1);
                                                    queryExecutor.ReleaseIDBuffer(uidbuf1);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Already-handled exceptions, including those wrapped
                                            // by the inner block, are rethrown unchanged.
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Exceptions raised outside the join block, such as
                                            // those thrown by GatherEntity, are reported and
                                            // wrapped here.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally 
                                        {
                                            // Releases the gather buffers; the counts 1, 1 and 4
                                            // match the GetIdxBufferList calls above.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);
                                            queryExecutor.ReleaseIdxBufferList(tableIdxs3, 1);
                                            queryExecutor.ReleaseIdxBufferList(tableIdxs2, 1);
                                            queryExecutor.ReleaseIdxBufferList(tableIdxs1, 4);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            public partial class E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
                where E1C5 : IComponent, new()
            {
                /// <summary>
                /// Builder level for a first entity with five components; parent links back to the
                /// entity level, and each selector turns the TS1 state argument into one component
                /// table.
                /// </summary>
                public Entity1JoinTo0By0<TS1> parent;
                /// <summary>
                /// Selectors are invoked on every Exec, so the table they return may differ between
                /// runs.
                /// </summary>
                public Func<TS1, Table<E1C1>> table1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<TS1, Table<E1C3>> table3;
                public Func<TS1, Table<E1C4>> table4;
                public Func<TS1, Table<E1C5>> table5;

                /// <summary>
                /// Only stores references; no table is read until Exec.
                /// </summary>
                public E1Components5ccccc(Entity1JoinTo0By0<TS1> parent,
                    Func<TS1, Table<E1C1>> table1,
                    Func<TS1, Table<E1C2>> table2,
                    Func<TS1, Table<E1C3>> table3,
                    Func<TS1, Table<E1C4>> table4,
                    Func<TS1, Table<E1C5>> table5)
                {
                    this.parent = parent;
                    this.table1 = table1;
                    this.table2 = table2;
                    this.table3 = table3;
                    this.table4 = table4;
                    this.table5 = table5;
                }

                /// <summary>
                /// Binds this builder to a QueryExecutor, which supplies pooled buffers and
                /// exception reporting; the returned Prepared can be executed repeatedly.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Prepared(queryExecutor, this);
                }

                /// <summary>
                /// Starts a second entity joined on a ulong produced by key from E1's fifth
                /// component; the new builder stores joinTable and key.
                /// </summary>
                public Entity2JoinTo1By5<TS2> Join<TS2>(
                    Func<TS1, Table<E1C5>> joinTable,
                    Func<E1C5, ulong> key)
                    where TS2 : new()
                {
                    return new Entity2JoinTo1By5<TS2>(this, joinTable, key);
                }

                /// <summary>
                /// Starts a second entity joined by entity ID, so no key selector is needed.
                /// </summary>
                public Entity2JoinTo1ByID<TS2> Join<TS2>()
                    where TS2 : new()
                {
                    return new Entity2JoinTo1ByID<TS2>(this);
                }

                /// <summary>
                /// Executable single-entity query over five component tables; each iterator is kept
                /// both as a typed field for Reset and in e1iter for GatherEntity.
                /// </summary>
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c;
                    /// <summary>
                    /// e1iter[k] and tables1id[k] describe the same component table k (0..4), and
                    /// GatherEntity reads them side by side.
                    /// </summary>
                    System.Collections.Generic.IEnumerator<int>[] e1iter;
                    ulong[][] tables1id;
                    IndexEnumerator<E1C1> e1c1iter;
                    IndexEnumerator<E1C2> e1c2iter;
                    IndexEnumerator<E1C3> e1c3iter;
                    IndexEnumerator<E1C4> e1c4iter;
                    IndexEnumerator<E1C5> e1c5iter;

                    public Prepared(QueryExecutor queryExecutor, E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c)
                    {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        // Arrays are sized for the five component tables; the iterator objects are
                        // created once here and reused by every Exec.
                        e1iter = new System.Collections.Generic.IEnumerator<int>[5];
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
                    }

                    /// <summary>
                    /// Receives the entity id and refs to its five components inside the tables'
                    /// data arrays, so changes persist.
                    /// </summary>
                    public delegate void Processor(
                        ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, ref E1C5 e1c5);

                    /// <summary>
                    /// Fetches the five tables, stops if any is empty, gathers entities, and calls
                    /// f once per gathered entity in gather order. No join is involved, so the
                    /// gather position i indexes e1ids and every tableIdxs1[k] directly.
                    /// </summary>
                    public void Exec(TS1 ts1, Processor f)
                    {
                        // Each table's ids array and iterator are set up before the next table is
                        // fetched; an empty table returns at once.
                        var table1 = e1c.table1(ts1);
                        tables1id[0] = table1.ids;
                        e1c1iter.Reset(table1);
                        if (!e1c1iter.MoveNext()) return;
                        var table2 = e1c.table2(ts1);
                        tables1id[1] = table2.ids;
                        e1c2iter.Reset(table2);
                        if (!e1c2iter.MoveNext()) return;
                        var table3 = e1c.table3(ts1);
                        tables1id[2] = table3.ids;
                        e1c3iter.Reset(table3);
                        if (!e1c3iter.MoveNext()) return;
                        var table4 = e1c.table4(ts1);
                        tables1id[3] = table4.ids;
                        e1c4iter.Reset(table4);
                        if (!e1c4iter.MoveNext()) return;
                        var table5 = e1c.table5(ts1);
                        tables1id[4] = table5.ids;
                        e1c5iter.Reset(table5);
                        if (!e1c5iter.MoveNext()) return;

                        // Buffers are taken only after all five tables proved non-empty, so the
                        // early returns above hold no pool entries.
                        var tableIdxs1 = queryExecutor.GetIdxBufferList(5);
                        var e1ids = queryExecutor.GetIDBuffer();

                        try
                        {
                            // Every gathered entity has a row in each of the five tables, since
                            // the loop indexes all of tableIdxs1[0..4] with the same i.
                            var e1len = QueryExecutor.GatherEntity(e1ids, tableIdxs1, tables1id, e1iter);

                            for (int i = 0; i < e1len; ++i)
                            {
                                f(e1ids[i],
                                    ref table1.data[tableIdxs1[0][i]],
                                    ref table2.data[tableIdxs1[1][i]],
                                    ref table3.data[tableIdxs1[2][i]],
                                    ref table4.data[tableIdxs1[3][i]],
                                    ref table5.data[tableIdxs1[4][i]]);
                            }
                        }
                        catch (QueryExecutor.HandledException)
                        {
                            // Already reported, so rethrown unchanged.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Reported once and wrapped so callers and outer handlers can
                            // recognise it as handled.
                            queryExecutor.HandleException(ex);
                            throw new QueryExecutor.HandledException(ex);
                        }
                        finally
                        {
                            // The count 5 matches the GetIdxBufferList call; both releases run on
                            // every exit path.
                            queryExecutor.ReleaseIDBuffer(e1ids);
                            queryExecutor.ReleaseIdxBufferList(tableIdxs1, 5);
                        }
                    }
                }

                /// <summary>
                /// Builder for a second entity joined to E1 through a key: key maps an E1C5
                /// component value to the ulong that is matched against E2 entity ids.
                /// </summary>
                public class Entity2JoinTo1By5<TS2> where TS2 : new()
                {
                    public E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c;
                    public Func<TS1, Table<E1C5>> joinTable;
                    public Func<E1C5, ulong> key;

                    public Entity2JoinTo1By5(
                        E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c,
                        Func<TS1, Table<E1C5>> joinTable,
                        Func<E1C5, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }

                    /// <summary>
                    /// Chooses E2's single component table; the new level keeps this builder as
                    /// parent so Exec can reach E1's selectors and the key.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(
                        Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }

                    /// <summary>
                    /// Holds E2's table selector and links back to the join level.
                    /// </summary>
                    public class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        public Entity2JoinTo1By5<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public E2Components1c(Entity2JoinTo1By5<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Executable query for E1 (five components) joined to E2 by key; the
                        /// constructor creates the iterators for both entities once.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;
                            System.Collections.Generic.IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;
                            IndexEnumerator<E1C3> e1c3iter;
                            IndexEnumerator<E1C4> e1c4iter;
                            IndexEnumerator<E1C5> e1c5iter;
                            System.Collections.Generic.IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;

                            /// <summary>
                            /// e1iter has five slots and e2iter one, matching each entity's number
                            /// of component tables.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new System.Collections.Generic.IEnumerator<int>[5];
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

                                e2iter = new System.Collections.Generic.IEnumerator<int>[1];
                                tables2id = new ulong[1][];

                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// The E1 id and its five component refs, then the matched E2 id and
                            /// its component ref; called once per join match.
                            /// </summary>
                            public delegate void Processor(
                                ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, ref E1C5 e1c5,
                                ulong e2id, ref E2C1 e2c1);

                            /// <summary>
                            /// Gathers both entities the same way as the single-entity query, then
                            /// performs one key join.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                // E1's selectors sit on the builder two levels up.
                                var _e1c = e2c.parent.e1c;

                                var table1 = _e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext()) return;
                                var table2 = _e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;
                                var table3 = _e1c.table3(ts1);
                                tables1id[2] = table3.ids;
                                e1c3iter.Reset(table3);
                                if (!e1c3iter.MoveNext()) return;
                                var table4 = _e1c.table4(ts1);
                                tables1id[3] = table4.ids;
                                e1c4iter.Reset(table4);
                                if (!e1c4iter.MoveNext()) return;
                                var table5 = _e1c.table5(ts1);
                                tables1id[4] = table5.ids;
                                e1c5iter.Reset(table5);
                                if (!e1c5iter.MoveNext()) return;
                                var table1_2 = e2c.table1(ts2);
                                tables2id[0] = table1_2.ids;
                                e2c1iter.Reset(table1_2);
                                if (!e2c1iter.MoveNext()) return;

                                // Taken only after all six tables proved non-empty.
                                var tableIdxs1 = queryExecutor.GetIdxBufferList(5);
                                var tableIdxs2 = queryExecutor.GetIdxBufferList(1);
                                var e1ids = queryExecutor.GetIDBuffer();
                                var e2ids = queryExecutor.GetIDBuffer();

                                try
                                {
                                    // E1 and E2 are gathered separately, each into its own aligned
                                    // id buffer and row-index lists.
                                    var e1len = QueryExecutor.GatherEntity(e1ids, tableIdxs1, tables1id, e1iter);
                                    var e2len = QueryExecutor.GatherEntity(e2ids, tableIdxs2, tables2id, e2iter);

                                    // Join buffers are skipped only when both gathers return zero.
                                    if (e1len + e2len > 0)
                                    {
                                        // uidbuf1 receives the keys; here the rows in joinBuffer1
                                        // and idBuffer1 are one column wide.
                                        var uidbuf1 = queryExecutor.GetIDBuffer();

                                        var joinIdxBuffer1 = queryExecutor.GetIdxBuffer();
                                        var idIdxBuffer1 = queryExecutor.GetIdxBuffer();

                                        var joinBuffer1 = queryExecutor.GetJoinIdxBuffer();
                                        var idBuffer1 = queryExecutor.GetJoinIdxBuffer();

                                        try
                                        {
                                            // join E1 with E2
                                            for (int i = 0; i < e1len; ++i) joinBuffer1[i, 0] = i;
                                            // After E1 positions are seeded, keys are derived from
                                            // E1's fifth component, using table5.data at the rows
                                            // in tableIdxs1[4] and the selector e2c.parent.key.
                                            // Width 1 carries only the E1 position into idBuffer1.
                                            queryExecutor.FillReferences<E1C5>(uidbuf1, e1len, joinBuffer1, idBuffer1, 0, table5.data, tableIdxs1[4], e2c.parent.key, 1);
                                            // For match i, joinIdxBuffer1[i] is a left row and
                                            // idIdxBuffer1[i] is a position in e2ids.
                                            int len = QueryExecutor.Join(uidbuf1, e1len, e2ids, e2len, joinIdxBuffer1, idIdxBuffer1);

                                            for (int i = 0; i < len; ++i)
                                            {
                                                // Example: if joinIdxBuffer1[i] = 4 and
                                                // idIdxBuffer1[i] = 1, then e1Id = idBuffer1[4, 0]
                                                // and e2Id = 1, so f receives e2ids[1] and
                                                // table1_2.data[tableIdxs2[0][1]].
                                                var id = joinIdxBuffer1[i];

                                                var e1Id = idBuffer1[id, 0];
                                                var e2Id = idIdxBuffer1[i];

                                                f(e1ids[e1Id],
                                                    ref table1.data[tableIdxs1[0][e1Id]],
                                                    ref table2.data[tableIdxs1[1][e1Id]],
                                                    ref table3.data[tableIdxs1[2][e1Id]],
                                                    ref table4.data[tableIdxs1[3][e1Id]],
                                                    ref table5.data[tableIdxs1[4][e1Id]],
                                                    e2ids[e2Id],
                                                    ref table1_2.data[tableIdxs2[0][e2Id]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Already reported, so it passes through unchanged.
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Exceptions from f or from the join are reported here
                                            // once and wrapped.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Join buffers return to their pools even when f
                                            // throws.
                                            queryExecutor.ReleaseJoinIdxBuffer(idBuffer1);
                                            queryExecutor.ReleaseJoinIdxBuffer(joinBuffer1);

                                            queryExecutor.ReleaseIdxBuffer(idIdxBuffer1);
                                            queryExecutor.ReleaseIdxBuffer(joinIdxBuffer1);

                                            queryExecutor.ReleaseIDBuffer(uidbuf1);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    // Handled exceptions from the inner block arrive here and are
                                    // rethrown without being reported a second time.
                                    throw;
                                }
                                catch (Exception ex)
                                {
                                    // Covers failures raised during gathering.
                                    queryExecutor.HandleException(ex);
                                    throw new QueryExecutor.HandledException(ex);
                                }
                                finally
                                {
                                    // The counts 1 and 5 match the GetIdxBufferList calls.
                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                    queryExecutor.ReleaseIdxBufferList(tableIdxs2, 1);
                                    queryExecutor.ReleaseIdxBufferList(tableIdxs1, 5);
                                }
                            }
                        }
                    }
               }

                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// Builder for a second entity joined to E1 by entity ID; it needs only the E1
                    /// level.
                    /// </summary>
                    public E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c;

                    public Entity2JoinTo1ByID(E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c)
                    {
                        this.e1c = e1c;
                    }

                    /// <summary>
                    /// Chooses E2's single component table and links the new level back to this
                    /// one.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(
                        Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }

                    public partial class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// parent gives Exec a path back to E1's selectors.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public E2Components1c(Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Adds a third entity joined through a key that the selector key reads
                        /// from E1's first component; the new builder keeps this E2 level together
                        /// with joinTable and key.
                        /// </summary>
                        public Entity3JoinTo1By1<TS3> JoinTo1<TS3>(
                            Func<TS1, Table<E1C1>> joinTable,
                            Func<E1C1, ulong> key)
                            where TS3: new()
                        {
                            return new Entity3JoinTo1By1<TS3>(this, joinTable, key);
                        }

                        public partial class Prepared
                        {
                            /// <summary>
                            /// Executable state for E1 (five components) joined to E2 by ID:
                            /// iterators and id-array slots for both entities.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;
                            System.Collections.Generic.IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;
                            IndexEnumerator<E1C3> e1c3iter;
                            IndexEnumerator<E1C4> e1c4iter;
                            IndexEnumerator<E1C5> e1c5iter;
                            System.Collections.Generic.IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;

                            /// <summary>
                            /// Creates one iterator per component table, five for E1 and one for
                            /// E2, each stored at its table's slot; all are reused by every run.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new System.Collections.Generic.IEnumerator<int>[5];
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

                                e2iter = new System.Collections.Generic.IEnumerator<int>[1];
                                tables2id = new ulong[1][];

                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }
                        }
                    }
                }
            }
        }
    }
}
