/*
 * Runs a three-level join over component tables and hands each matched row set to a callback.
 * Level-1 entities have one component. Level-2 entities are matched to them by entity ID and have
 * five components. Level-3 entities are matched to level 2 through a key read from each fifth
 * component, and have either one or four components. Components builds a descriptor of
 * table-selector functions, Prepare binds it to a QueryExecutor and allocates one IndexEnumerator
 * per component, and Exec resolves the tables from three state objects, gathers each level, runs
 * two joins and calls a Processor once per match. Scratch buffers are rented from the executor and
 * returned in finally blocks, and a Prepared instance reuses its enumerators and ID arrays on
 * every Exec.
 */
using System;
using System.Collections.Generic;
using System.Runtime;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    public partial class E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() where E2C5 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By5<TS3> where TS3 : new()
                        {
                            /// <summary>
                            /// Picks a single level-3 component; the selector is stored, not
                            /// called, so the table is looked up from the TS3 passed to each Exec.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }
                            /// <summary>
                            /// Four-component variant of Components; the selectors keep their
                            /// order, and that order decides which ref argument of the Processor
                            /// each table feeds.
                            /// </summary>
                            public E3Components4cccc<E3C1, E3C2, E3C3, E3C4> Components<E3C1, E3C2, E3C3, E3C4>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3, Func<TS3, Table<E3C4>> table4) where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new() where E3C4 : IComponent, new()
                            {
                                return new E3Components4cccc<E3C1, E3C2, E3C3, E3C4>(this, table1, table2, table3, table4);
                            }
                            /// <summary>
                            /// Level-3 descriptor with one component; parent gives Exec the path to
                            /// the level-2 descriptor (parent.e2c) and to the key function
                            /// (parent.key) that links level 3 to level 2.
                            /// </summary>
                            public class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public Entity3JoinTo2By5<TS3> parent;
                                /// <summary>
                                /// Maps a TS3 state object to the level-3 component table; it is
                                /// called once per Exec.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public E3Components1c(Entity3JoinTo2By5<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                                /// <summary>
                                /// Each call builds a fresh Prepared with its own enumerators, so
                                /// several prepared runs can exist for one descriptor.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Holds per-query scratch state that is allocated once and
                                /// refilled on every Exec; two concurrent Exec calls on one
                                /// instance would overwrite each other's enumerator positions and
                                /// ID arrays.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Level-1 enumerators as the untyped array GatherEntity walks;
                                    /// slot 0 is the same object as e1c1iter.
                                    /// </summary>
                                    private IEnumerator<int>[] e1iter;
                                    /// <summary>
                                    /// ID arrays of the level-1 tables, one per enumerator slot;
                                    /// they are reassigned on every Exec because the tables come
                                    /// from ts1.
                                    /// </summary>
                                    private UInt64[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    /// <summary>
                                    /// Level-2 enumerators in component order, E2C1 in slot 0
                                    /// through E2C5 in slot 4, paired slot by slot with tables2id.
                                    /// </summary>
                                    private IEnumerator<int>[] e2iter;
                                    private UInt64[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private IndexEnumerator<E2C2> e2c2iter;
                                    private IndexEnumerator<E2C3> e2c3iter;
                                    private IndexEnumerator<E2C4> e2c4iter;
                                    private IndexEnumerator<E2C5> e2c5iter;
                                    /// <summary>
                                    /// Level-3 enumerator and ID slots; this variant has one of
                                    /// each.
                                    /// </summary>
                                    private IEnumerator<int>[] e3iter;
                                    private UInt64[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;
                                    /// <summary>
                                    /// Sizes the arrays to the component counts 1, 5 and 1. Each
                                    /// enumerator is kept twice: typed in a field so Exec can Reset
                                    /// it with a typed table, and untyped in the array that
                                    /// GatherEntity consumes.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        e1iter = new IEnumerator<int>[1];
                                        tables1id = new UInt64[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new IEnumerator<int>[5];
                                        tables2id = new UInt64[5][];
                                        e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>(); e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>(); e2iter[2] = e2c3iter;
                                        e2c4iter = new IndexEnumerator<E2C4>(); e2iter[3] = e2c4iter;
                                        e2c5iter = new IndexEnumerator<E2C5>(); e2iter[4] = e2c5iter;
                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new UInt64[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>(); e3iter[0] = e3c1iter;
                                    }
                                    /// <summary>
                                    /// Resolves every table from the state objects, checks that
                                    /// each enumerator yields something, gathers the three levels
                                    /// into pooled buffers, joins level 1 to level 2 by ID, joins
                                    /// the result to level 3 by the E2C5 key, and calls f once per
                                    /// final match.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // Each table's IDs go into the slot that matches its
                                        // enumerator, so GatherEntity reads tables1id[k] together
                                        // with e1iter[k].
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        // Every enumerator is reset and advanced once before
                                        // anything is rented; if one yields nothing, the method
                                        // returns at once with no callback and no pool traffic.
                                        if (!e1c1iter.MoveNext()) return;
                                        // The level-2 selectors run in order table1 to table5 into
                                        // slots 0 to 4; the locals are numbered across levels, so
                                        // e2c.table1 becomes table2 and e2c.table5 becomes table6.
                                        var table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) return;
                                        var table3 = e2c.table2(ts2);
                                        tables2id[1] = table3.ids;
                                        e2c2iter.Reset(table3);
                                        if (!e2c2iter.MoveNext()) return;
                                        var table4 = e2c.table3(ts2);
                                        tables2id[2] = table4.ids;
                                        e2c3iter.Reset(table4);
                                        if (!e2c3iter.MoveNext()) return;
                                        var table5 = e2c.table4(ts2);
                                        tables2id[3] = table5.ids;
                                        e2c4iter.Reset(table5);
                                        if (!e2c4iter.MoveNext()) return;
                                        var table6 = e2c.table5(ts2);
                                        tables2id[4] = table6.ids;
                                        e2c5iter.Reset(table6);
                                        if (!e2c5iter.MoveNext()) return;
                                        // The level-3 table is named table7 under the same
                                        // cross-level numbering.
                                        var table7 = e3c.table1(ts3);
                                        tables3id[0] = table7.ids;
                                        e3c1iter.Reset(table7);
                                        if (!e3c1iter.MoveNext()) return;
                                        // One index list per component of each level: 1, 5 and 1
                                        // here. The same counts must be passed to
                                        // ReleaseIdxBufferList below.
                                        var buf = queryExecutor.GetIdxBufferList(1);
                                        var buf2 = queryExecutor.GetIdxBufferList(5);
                                        var buf3 = queryExecutor.GetIdxBufferList(1);
                                        // One ID buffer per level, each filled by that level's
                                        // GatherEntity.
                                        var e1idbuf = queryExecutor.GetIDBuffer();
                                        var e2idbuf = queryExecutor.GetIDBuffer();
                                        var e3idbuf = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            // GatherEntity writes the entity IDs of one level into
                                            // its ID buffer and, for component k, the entity's row
                                            // in that component's table into list k, then returns
                                            // how many it gathered; the loops below index the
                                            // lists with these gathered positions.
                                            var e1count = QueryExecutor.GatherEntity(e1idbuf, buf, tables1id, e1iter);
                                            var e2count = QueryExecutor.GatherEntity(e2idbuf, buf2, tables2id, e2iter);
                                            var e3count = QueryExecutor.GatherEntity(e3idbuf, buf3, tables3id, e3iter);
                                            // This returns early only when all three counts are
                                            // zero; one empty level still goes on to the joins.
                                            // The outer finally runs on this return, so the six
                                            // rented buffers go back to the pool.
                                            if (e1count + e2count + e3count == 0) return;
                                            // The join buffers are rented only after the gathers,
                                            // and the inner finally releases them before the outer
                                            // one releases the gather buffers.
                                            var cache = queryExecutor.GetIDBuffer();
                                            var leftToRight = queryExecutor.GetIdxBuffer();
                                            var rightToLeft = queryExecutor.GetIdxBuffer();
                                            var joinIdxBuf = queryExecutor.GetJoinIdxBuffer();
                                            var cacheIdx = queryExecutor.GetJoinIdxBuffer();
                                            try
                                            {
                                                // Seeds column 0 of joinIdxBuf with the identity
                                                // mapping, so row i stands for gathered level-1
                                                // position i; with 3 level-1 entities the rows are
                                                // 0, 1 and 2.
                                                int e1Count = e1count;
                                                for (int i = 0; i < e1Count; ++i)
                                                    joinIdxBuf[i, 0] = i;
                                                // Builds the left side of the first join in cache
                                                // from table1.ids, reaching each row through buf[0]
                                                // and the joinIdxBuf rows seeded above. cacheIdx
                                                // records each cache entry's source columns, and
                                                // column 0 is read back later as the level-1
                                                // position.
                                                queryExecutor.FillIDReferences(cache, e1Count, joinIdxBuf, cacheIdx, 0, table1.ids, buf[0], 1);
                                                // Matches the cache against the gathered level-2 IDs
                                                // and returns the number of matched pairs. For pair
                                                // i, leftToRight[i] is the cache position and
                                                // rightToLeft[i] is the level-2 gathered position.
                                                int count = QueryExecutor.Join(cache, e1Count, e2idbuf, e2count, leftToRight, rightToLeft);
                                                // The pairs are copied into joinIdxBuf because
                                                // leftToRight and rightToLeft are overwritten by the
                                                // second Join. Example: leftToRight = [2, 0] and
                                                // rightToLeft = [1, 3] give rows (cacheIdx[2,0], 1)
                                                // and (cacheIdx[0,0], 3).
                                                for (int i = 0; i < count; ++i)
                                                {
                                                    var j = leftToRight[i];
                                                    joinIdxBuf[i, 0] = cacheIdx[j, 0];
                                                    joinIdxBuf[i, 1] = rightToLeft[i];
                                                }
                                                // Rebuilds cache for the second join from the E2C5
                                                // components (table6.data through buf2[4]), using
                                                // column 1 of each pair row as the level-2 position
                                                // and applying e3c.parent.key to get the key.
                                                // cacheIdx now keeps both columns of each pair,
                                                // hence the 2.
                                                queryExecutor.FillReferences(cache, count, joinIdxBuf, cacheIdx, 1, table6.data, buf2[4], e3c.parent.key, 2);
                                                // Matches the E2C5-derived keys against the gathered
                                                // level-3 IDs; in count2 pairs, leftToRight indexes
                                                // the rebuilt cache and rightToLeft the level-3
                                                // gathered positions.
                                                int count2 = QueryExecutor.Join(cache, count, e3idbuf, e3count, leftToRight, rightToLeft);
                                                // Each pair gives three gathered positions: level 1
                                                // and level 2 from the cacheIdx row of the cache
                                                // entry, and level 3 directly from rightToLeft.
                                                for (int i = 0; i < count2; ++i)
                                                {
                                                    var j = leftToRight[i];
                                                    var c1idx = cacheIdx[j, 0];
                                                    var c2idx = cacheIdx[j, 1];
                                                    var c3idx = rightToLeft[i];
                                                    // Components are passed by ref into each table's
                                                    // data, so writes in the callback land in table
                                                    // storage. Rows come from the per-component index
                                                    // lists; for example, E2C3 is
                                                    // table4.data[buf2[2][c2idx]].
                                                    f(e1idbuf[c1idx], ref table1.data[buf[0][c1idx]],
                                                            e2idbuf[c2idx], ref table2.data[buf2[0][c2idx]], ref table3.data[buf2[1][c2idx]], ref table4.data[buf2[2][c2idx]], ref table5.data[buf2[3][c2idx]], ref table6.data[buf2[4][c2idx]],
                                                                                     e3idbuf[c3idx], ref table7.data[buf3[0][c3idx]]);
                                                }
                                            }
                                            catch (QueryExecutor.HandledException)
                                            {
                                                // An exception already reported by a nested query or
                                                // an inner block passes through unchanged, so the
                                                // outer catch does not report it a second time.
                                                throw;
                                            }
                                            catch (Exception ex)
                                            {
                                                // Any other failure, including one thrown by the
                                                // callback, is reported to the executor and rethrown
                                                // wrapped in HandledException, which the outer catch
                                                // then only rethrows.
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                            finally
                                            {
                                                // The inner buffers are released in reverse order of
                                                // renting; this runs on a normal finish, on an
                                                // exception, and whenever count or count2 is zero.
                                                queryExecutor.ReleaseJoinIdxBuffer(cacheIdx);
                                                queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuf);
                                                queryExecutor.ReleaseIdxBuffer(rightToLeft);
                                                queryExecutor.ReleaseIdxBuffer(leftToRight);
                                                queryExecutor.ReleaseIDBuffer(cache);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // The gather buffers are released in reverse order,
                                            // also after the early returns inside the try; the
                                            // returns at the MoveNext checks come before any
                                            // renting and skip this block.
                                            queryExecutor.ReleaseIDBuffer(e3idbuf);
                                            queryExecutor.ReleaseIDBuffer(e2idbuf);
                                            queryExecutor.ReleaseIDBuffer(e1idbuf);
                                            // The list counts match the GetIdxBufferList calls: 1,
                                            // 5, 1.
                                            queryExecutor.ReleaseIdxBufferList(buf3, 1);
                                            queryExecutor.ReleaseIdxBufferList(buf2, 5);
                                            queryExecutor.ReleaseIdxBufferList(buf, 1);
                                        }
                                    }
                                    /// <summary>
                                    /// Callback shape: for each level, the entity ID followed by
                                    /// refs to that level's components in selector order.
                                    /// </summary>
                                    public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5, UInt64 e3id, ref E3C1 e3c1);
                                }
                            }
                            /// <summary>
                            /// Level-3 descriptor with four components. Its prepared Exec follows
                            /// the same steps as the one-component version and differs only in how
                            /// many level-3 tables it resolves and passes.
                            /// </summary>
                            public class E3Components4cccc<E3C1, E3C2, E3C3, E3C4> where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new() where E3C4 : IComponent, new()
                            {
                                public Entity3JoinTo2By5<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                public Func<TS3, Table<E3C3>> table3;
                                public Func<TS3, Table<E3C4>> table4;
                                public E3Components4cccc(Entity3JoinTo2By5<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3, Func<TS3, Table<E3C4>> table4)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                    this.table3 = table3;
                                    this.table4 = table4;
                                }
                                /// <summary>
                                /// Like the one-component Prepare, each call returns an independent
                                /// Prepared.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    /// <summary>
                                    /// Read by Exec for the level-3 selectors and, through parent,
                                    /// for the level-2 descriptor and the E2C5 key.
                                    /// </summary>
                                    public E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c;
                                    private IEnumerator<int>[] e1iter;
                                    private UInt64[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private IEnumerator<int>[] e2iter;
                                    private UInt64[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private IndexEnumerator<E2C2> e2c2iter;
                                    private IndexEnumerator<E2C3> e2c3iter;
                                    private IndexEnumerator<E2C4> e2c4iter;
                                    private IndexEnumerator<E2C5> e2c5iter;
                                    private IEnumerator<int>[] e3iter;
                                    private UInt64[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;
                                    private IndexEnumerator<E3C2> e3c2iter;
                                    private IndexEnumerator<E3C3> e3c3iter;
                                    private IndexEnumerator<E3C4> e3c4iter;
                                    public Prepared(QueryExecutor queryExecutor, E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        e1iter = new IEnumerator<int>[1];
                                        tables1id = new UInt64[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new IEnumerator<int>[5];
                                        tables2id = new UInt64[5][];
                                        e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>(); e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>(); e2iter[2] = e2c3iter;
                                        e2c4iter = new IndexEnumerator<E2C4>(); e2iter[3] = e2c4iter;
                                        e2c5iter = new IndexEnumerator<E2C5>(); e2iter[4] = e2c5iter;
                                        // Level 3 now has four enumerator and ID slots, E3C1 in
                                        // slot 0 through E3C4 in slot 3.
                                        e3iter = new IEnumerator<int>[4];
                                        tables3id = new UInt64[4][];
                                        e3c1iter = new IndexEnumerator<E3C1>(); e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>(); e3iter[1] = e3c2iter;
                                        e3c3iter = new IndexEnumerator<E3C3>(); e3iter[2] = e3c3iter;
                                        e3c4iter = new IndexEnumerator<E3C4>(); e3iter[3] = e3c4iter;
                                    }
                                    /// <summary>
                                    /// Same flow as the one-component Exec, with four level-3
                                    /// tables; any of the ten enumerators yielding nothing ends the
                                    /// call before buffers are rented.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;
                                        var table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) return;
                                        var table3 = e2c.table2(ts2);
                                        tables2id[1] = table3.ids;
                                        e2c2iter.Reset(table3);
                                        if (!e2c2iter.MoveNext()) return;
                                        var table4 = e2c.table3(ts2);
                                        tables2id[2] = table4.ids;
                                        e2c3iter.Reset(table4);
                                        if (!e2c3iter.MoveNext()) return;
                                        var table5 = e2c.table4(ts2);
                                        tables2id[3] = table5.ids;
                                        e2c4iter.Reset(table5);
                                        if (!e2c4iter.MoveNext()) return;
                                        var table6 = e2c.table5(ts2);
                                        tables2id[4] = table6.ids;
                                        e2c5iter.Reset(table6);
                                        if (!e2c5iter.MoveNext()) return;
                                        // The level-3 selectors fill table7 to table10 in slots 0
                                        // to 3, matching buf3[0] to buf3[3] in the callback.
                                        var table7 = e3c.table1(ts3);
                                        tables3id[0] = table7.ids;
                                        e3c1iter.Reset(table7);
                                        if (!e3c1iter.MoveNext()) return;
                                        var table8 = e3c.table2(ts3);
                                        tables3id[1] = table8.ids;
                                        e3c2iter.Reset(table8);
                                        if (!e3c2iter.MoveNext()) return;
                                        var table9 = e3c.table3(ts3);
                                        tables3id[2] = table9.ids;
                                        e3c3iter.Reset(table9);
                                        if (!e3c3iter.MoveNext()) return;
                                        var table10 = e3c.table4(ts3);
                                        tables3id[3] = table10.ids;
                                        e3c4iter.Reset(table10);
                                        if (!e3c4iter.MoveNext()) return;
                                        var buf = queryExecutor.GetIdxBufferList(1);
                                        var buf2 = queryExecutor.GetIdxBufferList(5);
                                        // Four index lists for level 3, released with the same
                                        // count of 4 below.
                                        var buf3 = queryExecutor.GetIdxBufferList(4);
                                        var e1idbuf = queryExecutor.GetIDBuffer();
                                        var e2idbuf = queryExecutor.GetIDBuffer();
                                        var e3idbuf = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            var e1count = QueryExecutor.GatherEntity(e1idbuf, buf, tables1id, e1iter);
                                            var e2count = QueryExecutor.GatherEntity(e2idbuf, buf2, tables2id, e2iter);
                                            // The level-3 gather fills four index lists, one row
                                            // per component table for each gathered entity.
                                            var e3count = QueryExecutor.GatherEntity(e3idbuf, buf3, tables3id, e3iter);
                                            if (e1count + e2count + e3count == 0) return;
                                            var cache = queryExecutor.GetIDBuffer();
                                            var leftToRight = queryExecutor.GetIdxBuffer();
                                            var rightToLeft = queryExecutor.GetIdxBuffer();
                                            var joinIdxBuf = queryExecutor.GetJoinIdxBuffer();
                                            var cacheIdx = queryExecutor.GetJoinIdxBuffer();
                                            try
                                            {
                                                int e1Count = e1count;
                                                for (int i = 0; i < e1Count; ++i)
                                                    joinIdxBuf[i, 0] = i;
                                                queryExecutor.FillIDReferences(cache, e1Count, joinIdxBuf, cacheIdx, 0, table1.ids, buf[0], 1);
                                                int count = QueryExecutor.Join(cache, e1Count, e2idbuf, e2count, leftToRight, rightToLeft);
                                                for (int i = 0; i < count; ++i)
                                                {
                                                    var j = leftToRight[i];
                                                    joinIdxBuf[i, 0] = cacheIdx[j, 0];
                                                    joinIdxBuf[i, 1] = rightToLeft[i];
                                                }
                                                // The key is still taken from E2C5 through
                                                // e3c.parent.key; the number of level-3 components
                                                // does not change what the second join matches on.
                                                queryExecutor.FillReferences(cache, count, joinIdxBuf, cacheIdx, 1, table6.data, buf2[4], e3c.parent.key, 2);
                                                int count2 = QueryExecutor.Join(cache, count, e3idbuf, e3count, leftToRight, rightToLeft);
                                                for (int i = 0; i < count2; ++i)
                                                {
                                                    var j = leftToRight[i];
                                                    var c1idx = cacheIdx[j, 0];
                                                    var c2idx = cacheIdx[j, 1];
                                                    var c3idx = rightToLeft[i];
                                                    // Same ref-passing as the one-component version,
                                                    // with four level-3 refs that each use their own
                                                    // index list at c3idx.
                                                    f(e1idbuf[c1idx], ref table1.data[buf[0][c1idx]],
                                                            e2idbuf[c2idx], ref table2.data[buf2[0][c2idx]], ref table3.data[buf2[1][c2idx]], ref table4.data[buf2[2][c2idx]], ref table5.data[buf2[3][c2idx]], ref table6.data[buf2[4][c2idx]],
                                                                                     e3idbuf[c3idx], ref table7.data[buf3[0][c3idx]], ref table8.data[buf3[1][c3idx]], ref table9.data[buf3[2][c3idx]], ref table10.data[buf3[3][c3idx]]);
                                                }
                                            }
                                            catch (QueryExecutor.HandledException)
                                            {
                                                throw;
                                            }
                                            catch (Exception ex)
                                            {
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                            finally
                                            {
                                                queryExecutor.ReleaseJoinIdxBuffer(cacheIdx);
                                                queryExecutor.ReleaseJoinIdxBuffer(joinIdxBuf);
                                                queryExecutor.ReleaseIdxBuffer(rightToLeft);
                                                queryExecutor.ReleaseIdxBuffer(leftToRight);
                                                queryExecutor.ReleaseIDBuffer(cache);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            throw;
                                        }
                                        catch (Exception ex)
                                        {
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            queryExecutor.ReleaseIDBuffer(e3idbuf);
                                            queryExecutor.ReleaseIDBuffer(e2idbuf);
                                            queryExecutor.ReleaseIDBuffer(e1idbuf);
                                            // The list counts mirror the rents: 4 for level 3, 5
                                            // for level 2, 1 for level 1.
                                            queryExecutor.ReleaseIdxBufferList(buf3, 4);
                                            queryExecutor.ReleaseIdxBufferList(buf2, 5);
                                            queryExecutor.ReleaseIdxBufferList(buf, 1);
                                        }
                                    }
                                    /// <summary>
                                    /// The same delegate layout as the one-component Processor,
                                    /// extended with refs to E3C2, E3C3 and E3C4 after e3c1.
                                    /// </summary>
                                    public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5, UInt64 e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3, ref E3C4 e3c4);
                                }
                            }
                        }
                    }
                    public partial class E2Components4cccc<E2C1, E2C2, E2C3, E2C4> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new()
                    {
                        /// <summary>
                        /// Level-2 descriptor with four components: it holds the parent ID join
                        /// (whose e1c the Prepared reads) and one TS2 selector per component table.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;
                        public E2Components4cccc(Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                        }
                        /// <summary>
                        /// Binds this descriptor to an executor; each call returns a new Prepared.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Starts a level-3 join through the fourth level-2 component: joinTable
                        /// selects the E2C4 table and key maps each E2C4 value to a UInt64. It
                        /// returns a new Entity3JoinTo2By4 bound to this descriptor.
                        /// </summary>
                        public Entity3JoinTo2By4<TS3> Join<TS3>(Func<TS2, Table<E2C4>> joinTable, Func<E2C4, UInt64> key) where TS3 : new()
                        {
                            return new Entity3JoinTo2By4<TS3>(this, joinTable, key);
                        }
                        public partial class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;
                            private IEnumerator<int>[] e1iter;
                            private UInt64[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IEnumerator<int>[] e2iter;
                            private UInt64[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;
                            private IndexEnumerator<E2C4> e2c4iter;
                            /// <summary>
                            /// Allocates one level-1 enumerator slot and four level-2 slots in
                            /// component order, each typed enumerator also stored in the untyped
                            /// array at the same index.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[1];
                                tables1id = new UInt64[1][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e2iter = new IEnumerator<int>[4];
                                tables2id = new UInt64[4][];
                                e2c1iter = new IndexEnumerator<E2C1>(); e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>(); e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>(); e2iter[2] = e2c3iter;
                                e2c4iter = new IndexEnumerator<E2C4>(); e2iter[3] = e2c4iter;
                            }
                        }
                    }
                }
            }
        }
    }
}
