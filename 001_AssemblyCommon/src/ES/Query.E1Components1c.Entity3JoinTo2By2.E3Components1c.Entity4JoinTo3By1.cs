/*
 * Runs chained joins over component tables for three-, four- and five-entity queries. Builder
 * objects link each entity level to the one before it through fields such as parent, e3c and e4c,
 * and a Prepared object walks back along that chain to reach each level's table selectors and key
 * functions. Exec takes each level's tables from the state objects passed in and collects that
 * level's entity IDs and row indexes into buffers rented from the QueryExecutor. It then joins
 * level by level, adding one index column to each joined row per step. Each final match is passed
 * to the Processor callback with ref access to its component rows. Enumerators and id-array slots
 * are built once per Prepared, while buffers are rented on each call and returned in finally
 * blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1>
            where TS1 : new()
        {
            public partial class E1Components1c<E1C1>
                where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1ByID<TS2>
                    where TS2 : new()
                {
                    public partial class E2Components2cc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By2<TS3>
                            where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {
                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Builds one enumerator per component table for each of the
                                    /// three levels, with the count per level matching the
                                    /// component count (1, 2, 1). Exec then only resets these
                                    /// objects, so nothing is allocated here again.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        // Walks up the builder chain from level 3 to level 1.
                                        var e2 = e3c.parent.e2c;
                                        var e1 = e2.parent.e1c;

                                        // For each level, the generic IEnumerator array and the
                                        // typed IndexEnumerator field refer to the same object.
                                        // GatherEntity reads the array, while Exec resets and
                                        // advances the typed field.
                                        e1iter = new IEnumerator<int>[1];
                                        tables1id = new UInt64[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;

                                        e2iter = new IEnumerator<int>[2];
                                        tables2id = new UInt64[2][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;

                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new UInt64[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// Joins entity 1 to entity 2 by ID, then joins entity 3 on the
                                    /// key taken from entity 2's second component. f runs once for
                                    /// each surviving (e1, e2, e3) combination. Each call
                                    /// overwrites tables1id..tables3id and resets the shared
                                    /// enumerators, so one Prepared instance serves one Exec at a
                                    /// time.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2 = e3c.parent.e2c;
                                        var e1 = e2.parent.e1c;

                                        // Each level's table comes from calling the stored
                                        // selector with that level's state object. Its ids array
                                        // goes into the slot GatherEntity reads for that table.
                                        var e1table1 = e1.table1(ts1);
                                        tables1id[0] = e1table1.ids;
                                        e1c1iter.Reset(e1table1);
                                        // If any table yields no first entry, the join cannot
                                        // produce a row, so Exec returns before renting any
                                        // buffer. For the same reason these early returns need no
                                        // cleanup. The enumerators that pass are handed on to
                                        // GatherEntity already advanced onto their first entry.
                                        if (!e1c1iter.MoveNext()) return;

                                        var e2table1 = e2.table1(ts2);
                                        tables2id[0] = e2table1.ids;
                                        e2c1iter.Reset(e2table1);
                                        if (!e2c1iter.MoveNext()) return;
                                        var e2table2 = e2.table2(ts2);
                                        tables2id[1] = e2table2.ids;
                                        e2c2iter.Reset(e2table2);
                                        if (!e2c2iter.MoveNext()) return;

                                        var e3table1 = e3c.table1(ts3);
                                        tables3id[0] = e3table1.ids;
                                        e3c1iter.Reset(e3table1);
                                        if (!e3c1iter.MoveNext()) return;

                                        // Each index buffer list holds one index buffer per
                                        // component table of its level. That is why level 2 asks
                                        // for 2 and the release calls at the end pass the same
                                        // counts back.
                                        var e1idxs = queryExecutor.GetIdxBufferList(1);
                                        var e2idxs = queryExecutor.GetIdxBufferList(2);
                                        var e3idxs = queryExecutor.GetIdxBufferList(1);

                                        var e1ids = queryExecutor.GetIDBuffer();
                                        var e2ids = queryExecutor.GetIDBuffer();
                                        var e3ids = queryExecutor.GetIDBuffer();

                                        // Rented buffers are released in the finally block whether
                                        // the join completes or throws.
                                        try
                                        {
                                            // Each call fills an ID buffer and its index lists for
                                            // one level and returns how many entities it gathered.
                                            // Those counts limit all later loops.
                                            var e1sz = QueryExecutor.GatherEntity(e1ids, e1idxs, tables1id, e1iter);
                                            var e2sz = QueryExecutor.GatherEntity(e2ids, e2idxs, tables2id, e2iter);
                                            var e3sz = QueryExecutor.GatherEntity(e3ids, e3idxs, tables3id, e3iter);
                                            // The join buffers are rented only when some entities
                                            // were gathered.
                                            if (e1sz + e2sz + e3sz > 0)
                                            {
                                                // idbuffer receives the keys to match on at each
                                                // step. matchs and matche receive the paired
                                                // positions that Join reports. joinbuffer1 and
                                                // joinbuffer2 are 2D tables of per-level indexes,
                                                // with one row per partial join result.
                                                var idbuffer = queryExecutor.GetIDBuffer();

                                                var matchs = queryExecutor.GetIdxBuffer();
                                                var matche = queryExecutor.GetIdxBuffer();
                                                var joinbuffer1 = queryExecutor.GetJoinIdxBuffer();
                                                var joinbuffer2 = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // Starts the join with one row per level-1 entity,
                                                    // each holding only its own position. For example,
                                                    // with three entities the rows are [0], [1], [2].
                                                    for (int i = 0; i < e1sz; ++i) joinbuffer1[i, 0] = i;
                                                    // The fill step is given the level-1 ids and row
                                                    // indexes, row width 1 and column 0. The loop below
                                                    // reads joinbuffer2 row j for idbuffer position j,
                                                    // so after this step the rows of joinbuffer2 line up
                                                    // with the keys in idbuffer.
                                                    queryExecutor.FillIDReferences(idbuffer, e1sz, joinbuffer1, joinbuffer2, 0, e1table1.ids, e1idxs[0],	1);

                                                    // frontier is the number of matches. Each match
                                                    // pairs a position in idbuffer (matchs) with a
                                                    // position in e2ids (matche).
                                                    var frontier = QueryExecutor.Join(idbuffer, e1sz, e2ids, e2sz, matchs, matche);
                                                    // Rebuilds joinbuffer1 so that each match becomes a
                                                    // row of [level-1 index, level-2 index]. For
                                                    // example, if Join returns 2 with matchs = [0, 2]
                                                    // and matche = [5, 7], the rows become
                                                    // [joinbuffer2[0,0], 5] and [joinbuffer2[2,0], 7].
                                                    for (int i = 0; i < frontier; ++i)
                                                    {
                                                        int j = matchs[i];
                                                        joinbuffer1[i, 0] = joinbuffer2[j, 0];
                                                        joinbuffer1[i, 1] = matche[i];
                                                    }
                                                    // Level 3 joins on a key read from each matched
                                                    // entity's second level-2 component. The component's
                                                    // row is found through e2idxs[1], and the key
                                                    // function from the Entity3JoinTo2By2 builder turns
                                                    // it into a UInt64. The rows are now 2 columns wide,
                                                    // and the key is read from column 1, the level-2
                                                    // index.
                                                    queryExecutor.FillReferences(idbuffer, frontier, joinbuffer1, joinbuffer2, 1, e2table2.data, e2idxs[1],	e3c.parent.key,	2);

                                                    // Matches those keys against the level-3 IDs,
                                                    // leaving only the rows that have a level-3 partner.
                                                    frontier = QueryExecutor.Join(idbuffer, frontier, e3ids, e3sz, matchs, matche);
                                                    // These are the final results. k1 and k2 index into
                                                    // the gathered level-1 and level-2 buffers, and e
                                                    // indexes into the level-3 buffers.
                                                    for (int i = 0; i < frontier; ++i)
                                                    {
                                                        var j = matchs[i];
                                                        var k1 = joinbuffer2[j, 0];
                                                        var k2 = joinbuffer2[j, 1];
                                                        var e = matche[i];
                                                        // Each component is passed by ref straight out of
                                                        // its table's data array, through the gathered row
                                                        // index. Writes made by the callback therefore
                                                        // change the stored component.
                                                        f(e1ids[k1], ref e1table1.data[e1idxs[0][k1]], e2ids[k2], ref e2table1.data[e2idxs[0][k2]], ref e2table2.data[e2idxs[1][k2]], e3ids[e], ref e3table1.data[e3idxs[0][e]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // The inner handler reports the error to the
                                                    // executor and wraps it. The outer handler then sees
                                                    // a HandledException and rethrows it unchanged, so
                                                    // HandleException runs once per failure.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Returns the join buffers in reverse order of
                                                    // renting.
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinbuffer2);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinbuffer1);
                                                    queryExecutor.ReleaseIdxBuffer(matche);
                                                    queryExecutor.ReleaseIdxBuffer(matchs);
                                                    queryExecutor.ReleaseIDBuffer(idbuffer);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Releases the per-level ID buffers and index lists,
                                            // passing the same counts used when they were rented.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);
                                            queryExecutor.ReleaseIdxBufferList(e3idxs, 1);
                                            queryExecutor.ReleaseIdxBufferList(e2idxs, 2);
                                            queryExecutor.ReleaseIdxBufferList(e1idxs, 1);
                                        }
                                    }

                                    /// <summary>
                                    /// The callback gets each entity's ID and ref access to its
                                    /// components, in level order.
                                    /// </summary>
                                    public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, UInt64 e3id, ref E3C1 e3c1);
                                }

                                public partial class Entity4JoinTo3By1<TS4>
                                    where TS4 : new()
                                {
                                    /// <summary>
                                    /// The level-3 builder this level hangs off. Prepared walks
                                    /// back through it to reach levels 2 and 1.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;
                                    public Func<TS3,Table<E3C1>> joinTable;
                                    /// <summary>
                                    /// Maps a level-3 first component to the UInt64 that level-4
                                    /// IDs are matched against.
                                    /// </summary>
                                    public Func<E3C1,UInt64> key;

                                    public Entity4JoinTo3By1(E3Components1c<E3C1> e3c, Func<TS3,Table<E3C1>> joinTable, Func<E3C1,UInt64> key)
                                    {
                                        this.e3c = e3c;
                                        this.joinTable = joinTable;
                                        this.key = key;
                                    }

                                    /// <summary>
                                    /// Fixes the single component table of level 4. The selector is
                                    /// called with the level-4 state in Exec.
                                    /// </summary>
                                    public E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1)
                                        where E4C1 : IComponent, new()
                                    {
                                        return new E4Components1c<E4C1>(this, table1);
                                    }

                                    public partial class E4Components1c<E4C1>
                                        where E4C1 : IComponent, new()
                                    {
                                        public Entity4JoinTo3By1<TS4> parent;
                                        public Func<TS4, Table<E4C1>> table1;

                                        public E4Components1c(Entity4JoinTo3By1<TS4> parent, Func<TS4, Table<E4C1>> table1)
                                        {
                                            this.parent = parent;
                                            this.table1 = table1;
                                        }

                                        /// <summary>
                                        /// Returns a Prepared bound to this builder chain and the
                                        /// given executor. The executor supplies buffers and
                                        /// handles errors on every Exec.
                                        /// </summary>
                                        public Prepared Prepare(QueryExecutor queryExecutor)
                                        {
                                            return new Prepared(queryExecutor, this);
                                        }

                                        /// <summary>
                                        /// Starts a fifth level linked to this one.
                                        /// </summary>
                                        public Entity5JoinTo1ByID<TS5> JoinTo1<TS5>()
                                            where TS5 : new()
                                        {
                                            return new Entity5JoinTo1ByID<TS5>(this);
                                        }

                                        /// <summary>
                                        /// The four-level counterpart of the three-level Prepared.
                                        /// The fields hold, for each level, its enumerator array,
                                        /// its id-array slots and its typed enumerators.
                                        /// </summary>
                                        public class Prepared
                                        {
                                            public QueryExecutor queryExecutor;
                                            public E4Components1c<E4C1> e4c;

                                            /// <summary>
                                            /// Level 1 has one component table, so every array here
                                            /// has length 1.
                                            /// </summary>
                                            private IEnumerator<int>[] e1iter;
                                            private UInt64[][] tables1id;
                                            private IndexEnumerator<E1C1> e1c1iter;

                                            /// <summary>
                                            /// Level 2 has two component tables, so its arrays have
                                            /// length 2. Slot 0 is for E2C1 and slot 1 for E2C2.
                                            /// </summary>
                                            private IEnumerator<int>[] e2iter;
                                            private UInt64[][] tables2id;
                                            private IndexEnumerator<E2C1> e2c1iter;
                                            private IndexEnumerator<E2C2> e2c2iter;

                                            private IEnumerator<int>[] e3iter;
                                            private UInt64[][] tables3id;
                                            private IndexEnumerator<E3C1> e3c1iter;

                                            private IEnumerator<int>[] e4iter;
                                            private UInt64[][] tables4id;
                                            private IndexEnumerator<E4C1> e4c1iter;

                                            /// <summary>
                                            /// Same setup as the three-level constructor, with one
                                            /// more level for E4C1.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor, E4Components1c<E4C1> e4c)
                                            {
                                                this.queryExecutor = queryExecutor;
                                                this.e4c = e4c;

                                                // Reaches each earlier level through the parent
                                                // links, from level 4 back to level 1.
                                                var e3 = e4c.parent.e3c;
                                                var e2 = e3.parent.e2c;
                                                var e1 = e2.parent.e1c;

                                                e1iter = new IEnumerator<int>[1];
                                                tables1id = new UInt64[1][];
                                                e1c1iter = new IndexEnumerator<E1C1>();
                                                e1iter[0] = e1c1iter;

                                                e2iter = new IEnumerator<int>[2];
                                                tables2id = new UInt64[2][];
                                                e2c1iter = new IndexEnumerator<E2C1>();
                                                e2iter[0] = e2c1iter;
                                                e2c2iter = new IndexEnumerator<E2C2>();
                                                e2iter[1] = e2c2iter;

                                                e3iter = new IEnumerator<int>[1];
                                                tables3id = new UInt64[1][];
                                                e3c1iter = new IndexEnumerator<E3C1>();
                                                e3iter[0] = e3c1iter;

                                                e4iter = new IEnumerator<int>[1];
                                                tables4id = new UInt64[1][];
                                                e4c1iter = new IndexEnumerator<E4C1>();
                                                e4iter[0] = e4c1iter;
                                            }

                                            /// <summary>
                                            /// Runs the same stepwise join as the three-level Exec
                                            /// with one more step. Entity 4 is matched on a key
                                            /// taken from entity 3's component. f runs once for
                                            /// each surviving (e1, e2, e3, e4) combination.
                                            /// </summary>
                                            public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f)
                                            {
                                                var e3 = e4c.parent.e3c;
                                                var e2 = e3.parent.e2c;
                                                var e1 = e2.parent.e1c;

                                                // Every level's table must yield a first entry,
                                                // otherwise Exec returns before renting anything.
                                                var e1table1 = e1.table1(ts1);
                                                tables1id[0] = e1table1.ids;
                                                e1c1iter.Reset(e1table1);
                                                if (!e1c1iter.MoveNext()) return;

                                                var e2table1 = e2.table1(ts2);
                                                tables2id[0] = e2table1.ids;
                                                e2c1iter.Reset(e2table1);
                                                if (!e2c1iter.MoveNext()) return;
                                                var e2table2 = e2.table2(ts2);
                                                tables2id[1] = e2table2.ids;
                                                e2c2iter.Reset(e2table2);
                                                if (!e2c2iter.MoveNext()) return;

                                                var e3table1 = e3.table1(ts3);
                                                tables3id[0] = e3table1.ids;
                                                e3c1iter.Reset(e3table1);
                                                if (!e3c1iter.MoveNext()) return;

                                                var e4table1 = e4c.table1(ts4);
                                                tables4id[0] = e4table1.ids;
                                                e4c1iter.Reset(e4table1);
                                                if (!e4c1iter.MoveNext()) return;

                                                // One index list per level, sized by its component
                                                // count (1, 2, 1, 1).
                                                var e1idxs = queryExecutor.GetIdxBufferList(1);
                                                var e2idxs = queryExecutor.GetIdxBufferList(2);
                                                var e3idxs = queryExecutor.GetIdxBufferList(1);
                                                var e4idxs = queryExecutor.GetIdxBufferList(1);

                                                var e1ids = queryExecutor.GetIDBuffer();
                                                var e2ids = queryExecutor.GetIDBuffer();
                                                var e3ids = queryExecutor.GetIDBuffer();
                                                var e4ids = queryExecutor.GetIDBuffer();

                                                try
                                                {
                                                    var e1sz = QueryExecutor.GatherEntity(e1ids, e1idxs, tables1id, e1iter);
                                                    var e2sz = QueryExecutor.GatherEntity(e2ids, e2idxs, tables2id, e2iter);
                                                    var e3sz = QueryExecutor.GatherEntity(e3ids, e3idxs, tables3id, e3iter);
                                                    // A level-4 count of zero leaves later loops with
                                                    // nothing to match.
                                                    var e4sz = QueryExecutor.GatherEntity(e4ids, e4idxs, tables4id, e4iter);
                                                    if (e1sz + e2sz + e3sz + e4sz > 0)
                                                    {
                                                        var idbuffer = queryExecutor.GetIDBuffer();
                                                        var matchs = queryExecutor.GetIdxBuffer();
                                                        var matche = queryExecutor.GetIdxBuffer();
                                                        var joinbuffer1 = queryExecutor.GetJoinIdxBuffer();
                                                        var joinbuffer2 = queryExecutor.GetJoinIdxBuffer();
                                                        try
                                                        {
                                                            // Seeds one row per level-1 entity, then steps level
                                                            // 2 in exactly as the three-level Exec does.
                                                            for (int i = 0; i < e1sz; ++i) joinbuffer1[i, 0] = i;
                                                            queryExecutor.FillIDReferences(idbuffer, e1sz, joinbuffer1, joinbuffer2, 0, e1table1.ids, e1idxs[0], 	1);

                                                            int frontier = QueryExecutor.Join(idbuffer, e1sz, e2ids, e2sz, matchs, matche);
                                                            for (int i = 0; i < frontier; ++i)
                                                            {
                                                                var j = matchs[i];
                                                                joinbuffer1[i, 0] = joinbuffer2[j, 0];
                                                                joinbuffer1[i, 1] = matche[i];
                                                            }
                                                            // The keys for level 3 come from the second level-2
                                                            // component, read through the Entity3JoinTo2By2 key
                                                            // function.
                                                            queryExecutor.FillReferences(idbuffer, frontier, joinbuffer1, joinbuffer2, 1, e2table2.data, e2idxs[1],	e3.parent.key,	2);

                                                            // Rows in joinbuffer1 grow to 3 columns: [level-1
                                                            // index, level-2 index, level-3 index].
                                                            frontier = QueryExecutor.Join(idbuffer, frontier, e3ids, e3sz, matchs, matche);
                                                            // Copies the first two indexes of each matched row
                                                            // from joinbuffer2 and appends the level-3 match
                                                            // position. For example, with matchs[i] = 4 and
                                                            // matche[i] = 9, the row becomes [joinbuffer2[4,0],
                                                            // joinbuffer2[4,1], 9].
                                                            for (int i = 0; i < frontier; ++i)
                                                            {
                                                                var j = matchs[i];
                                                                joinbuffer1[i, 0] = joinbuffer2[j, 0];
                                                                joinbuffer1[i, 1] = joinbuffer2[j, 1];
                                                                joinbuffer1[i, 2] = matche[i];
                                                            }
                                                            // The keys for level 4 come from the level-3
                                                            // component, read through e3idxs[0] and this
                                                            // builder's key function. The rows are 3 wide and
                                                            // the key is taken from column 2.
                                                            queryExecutor.FillReferences(idbuffer, frontier, joinbuffer1, joinbuffer2, 2, e3table1.data, e3idxs[0],	e4c.parent.key, 3);

                                                            // After this match, each surviving row names one
                                                            // entity from every level.
                                                            frontier = QueryExecutor.Join(idbuffer, frontier, e4ids, e4sz, matchs, matche);
                                                            for (int i = 0; i < frontier; ++i)
                                                            {
                                                                var j = matchs[i];
                                                                var k1 = joinbuffer2[j, 0];
                                                                var k2 = joinbuffer2[j, 1];
                                                                var k3 = joinbuffer2[j, 2];
                                                                var e = matche[i];
                                                                // All four levels are passed by ref into their table
                                                                // data arrays, so the callback's edits stay in the
                                                                // tables.
                                                                f(e1ids[k1], ref e1table1.data[e1idxs[0][k1]], e2ids[k2], ref e2table1.data[e2idxs[0][k2]], ref e2table2.data[e2idxs[1][k2]], e3ids[k3], ref e3table1.data[e3idxs[0][k3]], e4ids[e], ref e4table1.data[e4idxs[0][e]]);
                                                            }
                                                        }
                                                        catch (QueryExecutor.HandledException) { throw; }
                                                        catch (Exception e)
                                                        {
                                                            // The error is reported once here and wrapped, so
                                                            // the outer catch passes it on unchanged.
                                                            queryExecutor.HandleException(e);
                                                            throw new QueryExecutor.HandledException(e);
                                                        }
                                                        finally
                                                        {
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinbuffer2);
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinbuffer1);
                                                            queryExecutor.ReleaseIdxBuffer(matche);
                                                            queryExecutor.ReleaseIdxBuffer(matchs);
                                                            queryExecutor.ReleaseIDBuffer(idbuffer);
                                                        }
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // Catches failures from the gather step and from the
                                                    // block above. A HandledException raised inside goes
                                                    // straight through.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Releases the ID buffers and index lists in reverse
                                                    // order of renting.
                                                    queryExecutor.ReleaseIDBuffer(e4ids);
                                                    queryExecutor.ReleaseIDBuffer(e3ids);
                                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                                    queryExecutor.ReleaseIdxBufferList(e4idxs, 1);
                                                    queryExecutor.ReleaseIdxBufferList(e3idxs, 1);
                                                    queryExecutor.ReleaseIdxBufferList(e2idxs, 2);
                                                    queryExecutor.ReleaseIdxBufferList(e1idxs, 1);
                                                }
                                            }

                                            /// <summary>
                                            /// Extends the three-level callback with the level-4 ID
                                            /// and component.
                                            /// </summary>
                                            public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, UInt64 e3id, ref E3C1 e3c1, UInt64 e4id, ref E4C1 e4c1);
                                        }

                                        public partial class Entity5JoinTo1ByID<TS5>
                                            where TS5 : new()
                                        {
                                            /// <summary>
                                            /// The level-4 builder this level hangs off. This level
                                            /// keeps no key function.
                                            /// </summary>
                                            public E4Components1c<E4C1> e4c;

                                            public Entity5JoinTo1ByID(E4Components1c<E4C1> e4c)
                                            {
                                                this.e4c = e4c;
                                            }

                                            /// <summary>
                                            /// Fixes the single component table of level 5.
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
                                                /// Link back to the level-5 builder. Prepared walks
                                                /// from here down to level 1.
                                                /// </summary>
                                                public Entity5JoinTo1ByID<TS5> parent;
                                                public Func<TS5, Table<E5C1>> table1;

                                                public E5Components1c(Entity5JoinTo1ByID<TS5> parent, Func<TS5, Table<E5C1>> table1)
                                                {
                                                    this.parent = parent;
                                                    this.table1 = table1;
                                                }

                                                /// <summary>
                                                /// Builds the five-level Prepared, which sets up its
                                                /// enumerators once in its constructor.
                                                /// </summary>
                                                public Prepared Prepare(QueryExecutor queryExecutor)
                                                {
                                                    return new Prepared(queryExecutor, this);
                                                }

                                                public partial class Prepared
                                                {
                                                    /// <summary>
                                                    /// The executor that supplies buffers and error
                                                    /// handling.
                                                    /// </summary>
                                                    public QueryExecutor queryExecutor;
                                                    public E5Components1c<E5C1> e5c;

                                                    private IEnumerator<int>[] e1iter;
                                                    private UInt64[][] tables1id;
                                                    private IndexEnumerator<E1C1> e1c1iter;

                                                    private IEnumerator<int>[] e2iter;
                                                    private UInt64[][] tables2id;
                                                    private IndexEnumerator<E2C1> e2c1iter;
                                                    private IndexEnumerator<E2C2> e2c2iter;

                                                    private IEnumerator<int>[] e3iter;
                                                    private UInt64[][] tables3id;
                                                    private IndexEnumerator<E3C1> e3c1iter;

                                                    private IEnumerator<int>[] e4iter;
                                                    private UInt64[][] tables4id;
                                                    private IndexEnumerator<E4C1> e4c1iter;

                                                    /// <summary>
                                                    /// Level-5 slots. Like every level after the second,
                                                    /// these have one component table.
                                                    /// </summary>
                                                    private IEnumerator<int>[] e5iter;
                                                    private UInt64[][] tables5id;
                                                    private IndexEnumerator<E5C1> e5c1iter;

                                                    /// <summary>
                                                    /// Allocates the enumerator arrays, id-array slots
                                                    /// and typed enumerators for all five levels, in the
                                                    /// same layout as the shorter chains.
                                                    /// </summary>
                                                    public Prepared(QueryExecutor queryExecutor, E5Components1c<E5C1> e5c)
                                                    {
                                                        this.queryExecutor = queryExecutor;
                                                        this.e5c = e5c;

                                                        // Walks the parent links from level 5 back to level
                                                        // 1.
                                                        var e4 = e5c.parent.e4c;
                                                        var e3 = e4.parent.e3c;
                                                        var e2 = e3.parent.e2c;
                                                        var e1 = e2.parent.e1c;

                                                        e1iter = new IEnumerator<int>[1];
                                                        tables1id = new UInt64[1][];
                                                        e1c1iter = new IndexEnumerator<E1C1>();
                                                        e1iter[0] = e1c1iter;

                                                        e2iter = new IEnumerator<int>[2];
                                                        tables2id = new UInt64[2][];
                                                        e2c1iter = new IndexEnumerator<E2C1>();
                                                        e2iter[0] = e2c1iter;
                                                        e2c2iter = new IndexEnumerator<E2C2>();
                                                        e2iter[1] = e2c2iter;

                                                        e3iter = new IEnumerator<int>[1];
                                                        tables3id = new UInt64[1][];
                                                        e3c1iter = new IndexEnumerator<E3C1>();
                                                        e3iter[0] = e3c1iter;

                                                        e4iter = new IEnumerator<int>[1];
                                                        tables4id = new UInt64[1][];
                                                        e4c1iter = new IndexEnumerator<E4C1>();
                                                        e4iter[0] = e4c1iter;

                                                        e5iter = new IEnumerator<int>[1];
                                                        tables5id = new UInt64[1][];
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
