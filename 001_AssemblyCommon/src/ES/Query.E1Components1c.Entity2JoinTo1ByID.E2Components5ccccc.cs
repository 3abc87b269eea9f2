/*
 * Runs multi-level entity joins over component tables, with each nested generic class adding one
 * entity level or one set of component tables. A descriptor such as E2Components5ccccc holds one
 * table-selector function per component, and its Prepare method builds a Prepared object that owns
 * reusable iterators and table-id slots. Prepared.Exec fetches each table from the state objects
 * and gathers the matching entities per level into pooled buffers. It then joins each level to the
 * next, by entity id for the first link or by a key read from a component for later links. Finally
 * it calls the Processor once per joined tuple, passing references into the table data, and
 * returns every pooled buffer in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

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

                    public partial class E2Components3ccc<E2C1, E2C2, E2C3>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By3<TS3>
                            where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {
                                public partial class Entity4JoinTo3By1<TS4>
                                    where TS4 : new()
                                {
                                    public partial class E4Components1c<E4C1>
                                        where E4C1 : IComponent, new()
                                    {
                                        public partial class Entity5JoinTo4By1<TS5>
                                            where TS5 : new()
                                        {
                                            public partial class E5Components1c<E5C1>
                                                where E5C1 : IComponent, new()
                                            {
                                                public partial class Prepared
                                                {
                                                    /// <summary>
                                                    /// Called once per joined tuple with the id of each
                                                    /// of the five entities and refs straight into the
                                                    /// table data arrays, so assigning through a ref
                                                    /// parameter changes the stored component.
                                                    /// </summary>
                                                    public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, UInt64 e3id, ref E3C1 e3c1, UInt64 e4id, ref E4C1 e4c1, UInt64 e5id, ref E5C1 e5c1);

                                                    /// <summary>
                                                    /// Each state argument picks the tables for its
                                                    /// level, and f receives every tuple that survives
                                                    /// all four joins. Nothing is called and no buffer is
                                                    /// taken when any of the seven tables yields nothing.
                                                    /// </summary>
                                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f)
                                                    {
                                                        // Walks up the parent links from the level-5
                                                        // descriptor to reach the descriptors of levels 4
                                                        // down to 1; their table selectors and key functions
                                                        // drive the steps below.
                                                        var e4c = e5c.parent.e4c;
                                                        var e3c = e4c.parent.e3c;
                                                        var e2c = e3c.parent.e2c;
                                                        var e1c = e2c.parent.e1c;

                                                        // Each table block stores the table's id array in
                                                        // the slot that GatherEntity reads for this level,
                                                        // resets the matching iterator, and advances it
                                                        // once. Because e1iter holds the same iterator
                                                        // objects, the iterators reach GatherEntity already
                                                        // advanced once. An empty result returns before any
                                                        // buffer is taken, so no release is needed.
                                                        var t1e1 = e1c.table1(ts1);
                                                        tables1id[0] = t1e1.ids;
                                                        e1c1iter.Reset(t1e1);
                                                        if (!e1c1iter.MoveNext())
                                                            return;

                                                        // Entity 2 has three component tables, filling slots
                                                        // 0, 1 and 2 of tables2id in the same order as the
                                                        // iterators in e2iter.
                                                        var t2e2 = e2c.table1(ts2);
                                                        tables2id[0] = t2e2.ids;
                                                        e2c1iter.Reset(t2e2);
                                                        if (!e2c1iter.MoveNext())
                                                            return;

                                                        var t2e3 = e2c.table2(ts2);
                                                        tables2id[1] = t2e3.ids;
                                                        e2c2iter.Reset(t2e3);
                                                        if (!e2c2iter.MoveNext())
                                                            return;

                                                        var t2e4 = e2c.table3(ts2);
                                                        tables2id[2] = t2e4.ids;
                                                        e2c3iter.Reset(t2e4);
                                                        if (!e2c3iter.MoveNext())
                                                            return;

                                                        // Levels 3, 4 and 5 each have one component table
                                                        // and use slot 0 of their own id-slot array.
                                                        var t3e3 = e3c.table1(ts3);
                                                        tables3id[0] = t3e3.ids;
                                                        e3c1iter.Reset(t3e3);
                                                        if (!e3c1iter.MoveNext())
                                                            return;

                                                        var t4e4 = e4c.table1(ts4);
                                                        tables4id[0] = t4e4.ids;
                                                        e4c1iter.Reset(t4e4);
                                                        if (!e4c1iter.MoveNext())
                                                            return;

                                                        var t5e5 = e5c.table1(ts5);
                                                        tables5id[0] = t5e5.ids;
                                                        e5c1iter.Reset(t5e5);
                                                        if (!e5c1iter.MoveNext())
                                                            return;

                                                        // The list sizes 1, 3, 1, 1, 1 equal the number of
                                                        // component tables per level, and the finally block
                                                        // below must release each list with the same size.
                                                        var idxbufs1 = queryExecutor.GetIdxBufferList(1);
                                                        var idxbufs2 = queryExecutor.GetIdxBufferList(3);
                                                        var idxbufs3 = queryExecutor.GetIdxBufferList(1);
                                                        var idxbufs4 = queryExecutor.GetIdxBufferList(1);
                                                        var idxbufs5 = queryExecutor.GetIdxBufferList(1);
                                                        // One pooled id buffer per level receives the ids of
                                                        // the entities gathered for that level.
                                                        var ebufe1 = queryExecutor.GetIDBuffer();
                                                        var ebufe2 = queryExecutor.GetIDBuffer();
                                                        var ebufe3 = queryExecutor.GetIDBuffer();
                                                        var ebufe4 = queryExecutor.GetIDBuffer();
                                                        var ebufe5 = queryExecutor.GetIDBuffer();

                                                        // The outer try makes sure the ten buffers taken
                                                        // above go back to the executor on both normal and
                                                        // exceptional exit.
                                                        try
                                                        {
                                                            // immediateheavy half join by 1
                                                            int count1 = QueryExecutor.GatherEntity(ebufe1, idxbufs1, tables1id, e1iter);
                                                            // For each level, GatherEntity fills the id buffer
                                                            // and the index lists and returns a count. In the
                                                            // Processor call, ebufeN[k] is the k-th entity id
                                                            // and idxbufsN[t][k] is that entity's position in
                                                            // the data of its t-th table.
                                                            int count2 = QueryExecutor.GatherEntity(ebufe2, idxbufs2, tables2id, e2iter);
                                                            int count3 = QueryExecutor.GatherEntity(ebufe3, idxbufs3, tables3id, e3iter);
                                                            int count4 = QueryExecutor.GatherEntity(ebufe4, idxbufs4, tables4id, e4iter);
                                                            int count5 = QueryExecutor.GatherEntity(ebufe5, idxbufs5, tables5id, e5iter);
                                                            // The join stage runs only when the sum of the five
                                                            // counts is above zero; with a sum of zero the stage
                                                            // and its five extra buffers are skipped.
                                                            int total = count1 + count2 + count3 + count4 + count5;
                                                            if (total > 0)
                                                            {
                                                                // ebufj holds the keys of the left side of the
                                                                // current join, idxbufj1 and idxbufref2 receive the
                                                                // left and right positions of each match, and
                                                                // idxbuffsl and idxbuffsr are row tables with one
                                                                // column per entity level joined so far.
                                                                var ebufj = queryExecutor.GetIDBuffer();
                                                                var idxbufj1 = queryExecutor.GetIdxBuffer();
                                                                var idxbufref2 = queryExecutor.GetIdxBuffer();
                                                                var idxbuffsl = queryExecutor.GetJoinIdxBuffer();
                                                                var idxbuffsr = queryExecutor.GetJoinIdxBuffer();

                                                                try
                                                                {
                                                                    // Seeds one row per gathered entity 1, column 0
                                                                    // holding its position in ebufe1. With count1 = 3,
                                                                    // rows 0, 1 and 2 hold 0, 1 and 2.
                                                                    for (int i = 0; i < count1; i++)
                                                                    {
                                                                        idxbuffsl[i, 0] = i;
                                                                    }

                                                                    // Builds the left keys for the first join from
                                                                    // entity 1's own ids (t1e1.ids through idxbufs1[0]).
                                                                    // The arguments are column 0 and a width of 1,
                                                                    // matching the single column just seeded. Later
                                                                    // steps read row data back from idxbuffsr by
                                                                    // left-match position, so idxbuffsr is the row table
                                                                    // aligned with ebufj.
                                                                    queryExecutor.FillIDReferences(ebufj,
                                                                        count1,
                                                                        idxbuffsl, idxbuffsr,
                                                                        0,
                                                                        t1e1.ids, idxbufs1[0],
                                                                        1);

                                                                    // Matches the keys in ebufj against the entity-2 ids
                                                                    // in ebufe2 and returns the number of matches. For
                                                                    // match i, idxbufj1[i] is a row of idxbuffsr and
                                                                    // idxbufref2[i] is a position in ebufe2.
                                                                    var count1_2 = QueryExecutor.Join(ebufj, count1, ebufe2, count2, idxbufj1, idxbufref2);

                                                                    // Rebuilds each surviving row in idxbuffsl as
                                                                    // [entity-1 position, entity-2 position]. With
                                                                    // idxbufj1 = [2, 0] and idxbufref2 = [5, 1], row 0
                                                                    // becomes [idxbuffsr[2,0], 5] and row 1 becomes
                                                                    // [idxbuffsr[0,0], 1].
                                                                    for (int i = 0; i < count1_2; i++)
                                                                    {
                                                                        int idx1 = idxbufj1[i];
                                                                        idxbuffsl[i, 0] = idxbuffsr[idx1, 0];
                                                                        idxbuffsl[i, 1] = idxbufref2[i];
                                                                    }

                                                                    // The next left keys come from entity 2's third
                                                                    // component (t2e4.data at the positions in
                                                                    // idxbufs2[2]), passed through the key function held
                                                                    // by level 3's parent. The arguments are column 1
                                                                    // (the entity-2 position) and a width of 2, matching
                                                                    // the two columns written above.
                                                                    queryExecutor.FillReferences(ebufj,
                                                                        count1_2,
                                                                        idxbuffsl, idxbuffsr,
                                                                        1,
                                                                        t2e4.data, idxbufs2[2],
                                                                        e3c.parent.key,
                                                                        2);

                                                                    // Joins those component-derived keys with the
                                                                    // entity-3 ids. The same two match buffers are
                                                                    // overwritten, which is why the previous matches
                                                                    // were copied into idxbuffsl first.
                                                                    var count2_3 = QueryExecutor.Join(ebufj, count1_2, ebufe3, count3, idxbufj1, idxbufref2);

                                                                    // Copies the two earlier columns from the aligned
                                                                    // row table and appends the entity-3 position as
                                                                    // column 2, giving rows of width 3.
                                                                    for (int i = 0; i < count2_3; i++)
                                                                    {
                                                                        int idx1 = idxbufj1[i];
                                                                        idxbuffsl[i, 0] = idxbuffsr[idx1, 0];
                                                                        idxbuffsl[i, 1] = idxbuffsr[idx1, 1];
                                                                        idxbuffsl[i, 2] = idxbufref2[i];
                                                                    }

                                                                    // Keys for the join to level 4 are read from entity
                                                                    // 3's component (t3e3.data via idxbufs3[0]) with
                                                                    // level 4's parent key function. Column 2 selects
                                                                    // the entity-3 position, and the width is 3.
                                                                    queryExecutor.FillReferences(ebufj,
                                                                        count2_3,
                                                                        idxbuffsl, idxbuffsr,
                                                                        2,
                                                                        t3e3.data, idxbufs3[0],
                                                                        e4c.parent.key,
                                                                        3);

                                                                    // Joins the level-3 keys with the entity-4 ids
                                                                    // gathered in ebufe4.
                                                                    var count3_4 = QueryExecutor.Join(ebufj, count2_3, ebufe4, count4, idxbufj1, idxbufref2);

                                                                    // Extends each surviving row to four columns, with
                                                                    // the entity-4 position from idxbufref2 in column 3.
                                                                    for (int i = 0; i < count3_4; i++)
                                                                    {
                                                                        int idx1 = idxbufj1[i];
                                                                        idxbuffsl[i, 0] = idxbuffsr[idx1, 0];
                                                                        idxbuffsl[i, 1] = idxbuffsr[idx1, 1];
                                                                        idxbuffsl[i, 2] = idxbuffsr[idx1, 2];
                                                                        idxbuffsl[i, 3] = idxbufref2[i];
                                                                    }

                                                                    // Keys for the last join come from entity 4's
                                                                    // component (t4e4.data via idxbufs4[0]) and level
                                                                    // 5's parent key function, taken from column 3 over
                                                                    // rows of width 4.
                                                                    queryExecutor.FillReferences(ebufj,
                                                                        count3_4,
                                                                        idxbuffsl, idxbuffsr,
                                                                        3,
                                                                        t4e4.data, idxbufs4[0],
                                                                        e5c.parent.key,
                                                                        4);

                                                                    // Final join against the entity-5 ids; count4_5 is
                                                                    // the number of complete five-level tuples.
                                                                    var count4_5 = QueryExecutor.Join(ebufj, count3_4, ebufe5, count5, idxbufj1, idxbufref2);

                                                                    // No further join follows, so the row is not copied
                                                                    // back into idxbuffsl. The five positions are read
                                                                    // directly: i1 to i4 from the aligned row table and
                                                                    // i5 from the last match.
                                                                    for (int i = 0; i < count4_5; i++)
                                                                    {
                                                                        int idx1 = idxbufj1[i];
                                                                        var i1 = idxbuffsr[idx1, 0];
                                                                        var i2 = idxbuffsr[idx1, 1];
                                                                        var i3 = idxbuffsr[idx1, 2];
                                                                        var i4 = idxbuffsr[idx1, 3];
                                                                        var i5 = idxbufref2[i];

                                                                        // Each position picks the entity id from its level's
                                                                        // id buffer and, through the index lists, the slot
                                                                        // in each table's data array. Entity 2 uses position
                                                                        // i2 in all three of its index lists.
                                                                        f(
                                                                            ebufe1[i1],
                                                                            ref t1e1.data[idxbufs1[0][i1]],
                                                                            ebufe2[i2],
                                                                            ref t2e2.data[idxbufs2[0][i2]],
                                                                            ref t2e3.data[idxbufs2[1][i2]],
                                                                            ref t2e4.data[idxbufs2[2][i2]],
                                                                            ebufe3[i3],
                                                                            ref t3e3.data[idxbufs3[0][i3]],
                                                                            ebufe4[i4],
                                                                            ref t4e4.data[idxbufs4[0][i4]],
                                                                            ebufe5[i5],
                                                                            ref t5e5.data[idxbufs5[0][i5]]);
                                                                    }
                                                                }
                                                                catch (QueryExecutor.HandledException) { throw; }
                                                                catch (Exception ex)
                                                                {
                                                                    // Any exception other than HandledException is
                                                                    // reported once through the executor and then
                                                                    // wrapped. The outer catch rethrows HandledException
                                                                    // unchanged, so the same failure is not reported
                                                                    // twice.
                                                                    queryExecutor.HandleException(ex);
                                                                    throw new QueryExecutor.HandledException(ex);
                                                                }
                                                                finally
                                                                {
                                                                    // Returns the join-stage buffers in reverse order of
                                                                    // acquisition; this runs on success, early exit and
                                                                    // exceptions alike.
                                                                    queryExecutor.ReleaseJoinIdxBuffer(idxbuffsr);
                                                                    queryExecutor.ReleaseJoinIdxBuffer(idxbuffsl);
                                                                    queryExecutor.ReleaseIdxBuffer(idxbufref2);
                                                                    queryExecutor.ReleaseIdxBuffer(idxbufj1);
                                                                    queryExecutor.ReleaseIDBuffer(ebufj);
                                                                }
                                                            }
                                                        }
                                                        catch (QueryExecutor.HandledException) { throw; }
                                                        catch (Exception ex)
                                                        {
                                                            // Covers failures in the gather step or in taking
                                                            // the join buffers, with the same
                                                            // report-once-then-wrap rule as the inner handler.
                                                            queryExecutor.HandleException(ex);
                                                            throw new QueryExecutor.HandledException(ex);
                                                        }
                                                        finally
                                                        {
                                                            // The id buffers and index lists go back after the
                                                            // join stage has released its own buffers. The sizes
                                                            // passed to ReleaseIdxBufferList repeat the sizes
                                                            // used when the lists were taken.
                                                            queryExecutor.ReleaseIDBuffer(ebufe5);
                                                            queryExecutor.ReleaseIDBuffer(ebufe4);
                                                            queryExecutor.ReleaseIDBuffer(ebufe3);
                                                            queryExecutor.ReleaseIDBuffer(ebufe2);
                                                            queryExecutor.ReleaseIDBuffer(ebufe1);
                                                            // These release counts must match the
                                                            // GetIdxBufferList calls (1, 3, 1, 1, 1), or the
                                                            // lists go back to the pool with the wrong size.
                                                            queryExecutor.ReleaseIdxBufferList(idxbufs5, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxbufs4, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxbufs3, 1);
                                                            queryExecutor.ReleaseIdxBufferList(idxbufs2, 3);
                                                            queryExecutor.ReleaseIdxBufferList(idxbufs1, 1);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            /// <summary>
                            /// Level-3 descriptor with two component tables under the
                            /// three-component entity-2 level. It stores its parent link and the
                            /// two table selectors, and Prepare turns it into an executable query
                            /// ending at level 3.
                            /// </summary>
                            public class E3Components2cc<E3C1, E3C2>
                                where E3C1 : IComponent, new()
                                where E3C2 : IComponent, new()
                            {
                                /// <summary>
                                /// Parent link through which Prepared reaches the entity-2
                                /// descriptor (parent.e2c) and the key function (parent.key) used
                                /// to join level 2 to level 3.
                                /// </summary>
                                public E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3> parent;
                                /// <summary>
                                /// Each selector maps the level-3 state object to one component
                                /// table; table1 and table2 fill slots 0 and 1 of tables3id.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;

                                public E3Components2cc(
                                    E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3> parent,
                                    Func<TS3, Table<E3C1>> table1,
                                    Func<TS3, Table<E3C2>> table2)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Every call builds a new Prepared with its own iterators, so
                                /// separate Prepared objects share no iterator state.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Holds the executor and the level-3 descriptor plus the per-level
                                /// iterators and id slots, which are built once in the constructor
                                /// and reused by every Exec call on this instance.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components2cc<E3C1, E3C2> e3c;

                                    /// <summary>
                                    /// Receives the entity-1 id and component, the entity-2 id and
                                    /// its three components, and the entity-3 id and its two
                                    /// components, all as refs into the table data.
                                    /// </summary>
                                    public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, UInt64 e3id, ref E3C1 e3c1, ref E3C2 e3c2);

                                    // iterator
                                    IEnumerator<Int32>[] e1iter;
                                    /// <summary>
                                    /// Each tablesNid array has one slot per component table of its
                                    /// level. Exec fills the slots with the current tables' id
                                    /// arrays before gathering.
                                    /// </summary>
                                    UInt64[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IEnumerator<Int32>[] e2iter;
                                    UInt64[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    IndexEnumerator<E2C3> e2c3iter;
                                    IEnumerator<Int32>[] e3iter;
                                    UInt64[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Builds one IndexEnumerator per component table and stores it
                                    /// both in a typed field, used for Reset, and in the untyped
                                    /// eNiter array handed to GatherEntity; both refer to the same
                                    /// object.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // The array sizes 1, 3 and 2 match the component-table
                                        // counts of levels 1, 2 and 3 and the buffer-list sizes
                                        // taken in Exec.
                                        e1iter = new IEnumerator<Int32>[1];
                                        tables1id = new UInt64[1][]; // first table
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new IEnumerator<Int32>[3];
                                        tables2id = new UInt64[3][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        e2iter[2] = e2c3iter;
                                        e3iter = new IEnumerator<Int32>[2];
                                        tables3id = new UInt64[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Takes one state object per level, joins entity 1 to entity 2
                                    /// by id and entity 2 to entity 3 by a key from entity 2's
                                    /// third component, and calls f once per resulting triple.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        var t1e1 = e1c.table1(ts1);
                                        tables1id[0] = t1e1.ids;
                                        e1c1iter.Reset(t1e1);
                                        if (!e1c1iter.MoveNext())
                                            return;

                                        var t2e2 = e2c.table1(ts2);
                                        tables2id[0] = t2e2.ids;
                                        e2c1iter.Reset(t2e2);
                                        if (!e2c1iter.MoveNext())
                                            return;

                                        var t2e3 = e2c.table2(ts2);
                                        tables2id[1] = t2e3.ids;
                                        e2c2iter.Reset(t2e3);
                                        if (!e2c2iter.MoveNext())
                                            return;

                                        var t2e4 = e2c.table3(ts2);
                                        tables2id[2] = t2e4.ids;
                                        e2c3iter.Reset(t2e4);
                                        if (!e2c3iter.MoveNext())
                                            return;

                                        var t3e3 = e3c.table1(ts3);
                                        tables3id[0] = t3e3.ids;
                                        e3c1iter.Reset(t3e3);
                                        if (!e3c1iter.MoveNext())
                                            return;

                                        // t4e4 here is entity 3's second table (e3c.table2) and
                                        // fills slot 1 of tables3id. In the Processor call it is
                                        // indexed through idxbufs3[1].
                                        var t4e4 = e3c.table2(ts3);
                                        tables3id[1] = t4e4.ids;
                                        e3c2iter.Reset(t4e4);
                                        if (!e3c2iter.MoveNext())
                                            return;

                                        // Buffer-list sizes 1, 3 and 2 follow the table counts per
                                        // level and are repeated in the releases in the finally
                                        // block.
                                        var idxbufs1 = queryExecutor.GetIdxBufferList(1);
                                        var idxbufs2 = queryExecutor.GetIdxBufferList(3);
                                        var idxbufs3 = queryExecutor.GetIdxBufferList(2);
                                        var ebufe1 = queryExecutor.GetIDBuffer();
                                        var ebufe2 = queryExecutor.GetIDBuffer();
                                        var ebufe3 = queryExecutor.GetIDBuffer();


                                        try
                                        {
                                            // immediateheavy half join by 1
                                            int count1 = QueryExecutor.GatherEntity(ebufe1, idxbufs1, tables1id, e1iter);
                                            // count2 and count3 are the numbers of gathered
                                            // entities at levels 2 and 3, read into ebufe2 and
                                            // ebufe3 together with their per-table positions.
                                            int count2 = QueryExecutor.GatherEntity(ebufe2, idxbufs2, tables2id, e2iter);
                                            int count3 = QueryExecutor.GatherEntity(ebufe3, idxbufs3, tables3id, e3iter);
                                            int total = count1 + count2 + count3;
                                            if (total > 0)
                                            {
                                                var ebufj = queryExecutor.GetIDBuffer();
                                                var idxbufj1 = queryExecutor.GetIdxBuffer();
                                                var idxbufj2 = queryExecutor.GetIdxBuffer();
                                                var idxbuffsl = queryExecutor.GetJoinIdxBuffer();
                                                var idxbuffsr = queryExecutor.GetJoinIdxBuffer();

                                                try
                                                {
                                                    for (int i = 0; i < count1; i++)
                                                    {
                                                        idxbuffsl[i, 0] = i;
                                                    }

                                                    // Entity 1's ids are the left keys for the first
                                                    // join, taken from column 0 with a width of 1.
                                                    // idxbuffsr then serves as the row table aligned
                                                    // with ebufj.
                                                    queryExecutor.FillIDReferences(ebufj,
                                                        count1,
                                                        idxbuffsl, idxbuffsr,
                                                        0,
                                                        t1e1.ids, idxbufs1[0],
                                                        1);

                                                    // For match i, idxbufj1[i] indexes the aligned rows
                                                    // and idxbufj2[i] indexes ebufe2. The return value
                                                    // is the match count.
                                                    var count1_2 = QueryExecutor.Join(ebufj, count1, ebufe2, count2, idxbufj1, idxbufj2);

                                                    // Rows become [entity-1 position, entity-2 position]
                                                    // before the next join overwrites idxbufj1 and
                                                    // idxbufj2. For example, a match pair (3, 7) becomes
                                                    // the row [idxbuffsr[3,0], 7].
                                                    for (int i = 0; i < count1_2; i++)
                                                    {
                                                        int i12 = idxbufj1[i];
                                                        idxbuffsl[i, 0] = idxbuffsr[i12, 0];
                                                        idxbuffsl[i, 1] = idxbufj2[i];
                                                    }

                                                    // Keys for the join to level 3 are read from entity
                                                    // 2's third component (t2e4.data via idxbufs2[2])
                                                    // through e3c.parent.key, using column 1 and a width
                                                    // of 2.
                                                    queryExecutor.FillReferences(ebufj,
                                                        count1_2,
                                                        idxbuffsl, idxbuffsr,
                                                        1,
                                                        t2e4.data, idxbufs2[2],
                                                        e3c.parent.key,
                                                        2);

                                                    // Joins those keys with the entity-3 ids; count2_3
                                                    // is the number of full triples passed to f.
                                                    var count2_3 = QueryExecutor.Join(ebufj, count1_2, ebufe3, count3, idxbufj1, idxbufj2);

                                                    // i1 and i2 come from the row table aligned with the
                                                    // left side of the last join, and i3 comes directly
                                                    // from the right-side match positions.
                                                    for (int i = 0; i < count2_3; i++)
                                                    {
                                                        int i12 = idxbufj1[i];

                                                        int i1 = idxbuffsr[i12, 0];
                                                        int i2 = idxbuffsr[i12, 1];
                                                        int i3 = idxbufj2[i];

                                                        // Entity 3's two components are addressed through
                                                        // idxbufs3[0] and idxbufs3[1] at the same position
                                                        // i3.
                                                        f(
                                                            ebufe1[i1],
                                                            ref t1e1.data[idxbufs1[0][i1]],
                                                            ebufe2[i2],
                                                            ref t2e2.data[idxbufs2[0][i2]],
                                                            ref t2e3.data[idxbufs2[1][i2]],
                                                            ref t2e4.data[idxbufs2[2][i2]],
                                                            ebufe3[i3],
                                                            ref t3e3.data[idxbufs3[0][i3]],
                                                            ref t4e4.data[idxbufs3[1][i3]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception ex)
                                                {
                                                    // Reports a non-handled exception once, then wraps
                                                    // it so the outer catch passes it through unchanged.
                                                    queryExecutor.HandleException(ex);
                                                    throw new QueryExecutor.HandledException(ex);
                                                }
                                                finally
                                                {
                                                    // Releases the five join buffers in reverse order of
                                                    // acquisition, whether the loop finished or threw.
                                                    queryExecutor.ReleaseJoinIdxBuffer(idxbuffsr);
                                                    queryExecutor.ReleaseJoinIdxBuffer(idxbuffsl);
                                                    queryExecutor.ReleaseIdxBuffer(idxbufj2);
                                                    queryExecutor.ReleaseIdxBuffer(idxbufj1);
                                                    queryExecutor.ReleaseIDBuffer(ebufj);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception ex)
                                        {
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Returns the gather buffers after the inner finally
                                            // has run. The list sizes 2, 3 and 1 repeat those used
                                            // when the lists were taken.
                                            queryExecutor.ReleaseIDBuffer(ebufe3);
                                            queryExecutor.ReleaseIDBuffer(ebufe2);
                                            queryExecutor.ReleaseIDBuffer(ebufe1);
                                            queryExecutor.ReleaseIdxBufferList(idxbufs3, 2);
                                            queryExecutor.ReleaseIdxBufferList(idxbufs2, 3);
                                            queryExecutor.ReleaseIdxBufferList(idxbufs1, 1);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    public partial class E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                        where E2C5 : IComponent, new()
                    {
                        /// <summary>
                        /// Link to the entity-2 join level; Prepared reads parent.e1c to reach the
                        /// entity-1 descriptor and its table selector.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;

                        /// <summary>
                        /// One selector per component of entity 2, applied to the level-2 state
                        /// object in Exec; their order fixes the slot order in tables2id and in the
                        /// index lists.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;
                        public Func<TS2, Table<E2C5>> table5;

                        /// <summary>
                        /// Only stores the parent link and the five selectors. The tables
                        /// themselves are fetched each time a Prepared object runs Exec.
                        /// </summary>
                        public E2Components5ccccc(
                            Entity2JoinTo1ByID<TS2> parent,
                            Func<TS2, Table<E2C1>> table1,
                            Func<TS2, Table<E2C2>> table2,
                            Func<TS2, Table<E2C3>> table3,
                            Func<TS2, Table<E2C4>> table4,
                            Func<TS2, Table<E2C5>> table5)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                            this.table5 = table5;
                        }

                        /// <summary>
                        /// Each call creates a separate Prepared with fresh iterators for entity
                        /// 1's single table and entity 2's five tables.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Starts a third join level. The key function reads a UInt64 from an E2C5
                        /// component to link entity 2 to entity 3, and joinTable selects the E2C5
                        /// table from the level-2 state.
                        /// </summary>
                        public Entity3JoinTo2By5<TS3> Join<TS3>(
                            Func<TS2, Table<E2C5>> joinTable,
                            Func<E2C5, UInt64> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo2By5<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Executable two-level form: entity 1 joined to entity 2 by id, with five
                        /// component tables on entity 2.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c;

                            /// <summary>
                            /// Receives the entity-1 id and its component, then the entity-2 id and
                            /// refs to all five of its components, in the same order as table1
                            /// through table5.
                            /// </summary>
                            public delegate void Processor(UInt64 e1id, ref E1C1 e1c1, UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5);

                            // iterator
                            IEnumerator<Int32>[] e1iter;
                            UInt64[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            IEnumerator<Int32>[] e2iter;
                            UInt64[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            IndexEnumerator<E2C3> e2c3iter;
                            IndexEnumerator<E2C4> e2c4iter;
                            IndexEnumerator<E2C5> e2c5iter;

                            /// <summary>
                            /// Builds the iterator objects once. e2iter has five entries matching
                            /// tables2id, each paired with the typed field that Exec resets.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<Int32>[1];
                                tables1id = new UInt64[1][]; // first table
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                // Size 5 matches the five component tables of entity 2 and the
                                // list size 5 used in Exec.
                                e2iter = new IEnumerator<Int32>[5];
                                tables2id = new UInt64[5][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                e2iter[2] = e2c3iter;
                                e2c4iter = new IndexEnumerator<E2C4>();
                                e2iter[3] = e2c4iter;
                                e2c5iter = new IndexEnumerator<E2C5>();
                                e2iter[4] = e2c5iter;
                            }

                            /// <summary>
                            /// Fetches and checks all six tables, gathers both levels, and joins
                            /// entity 1's ids with entity 2's ids. It calls f once per matching
                            /// pair and returns without work when any table yields nothing.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = e2c.parent.e1c;

                                var t1e1 = e1c.table1(ts1);
                                tables1id[0] = t1e1.ids;
                                e1c1iter.Reset(t1e1);
                                if (!e1c1iter.MoveNext())
                                    return;

                                var t2e2 = e2c.table1(ts2);
                                tables2id[0] = t2e2.ids;
                                e2c1iter.Reset(t2e2);
                                if (!e2c1iter.MoveNext())
                                    return;

                                var t2e3 = e2c.table2(ts2);
                                tables2id[1] = t2e3.ids;
                                e2c2iter.Reset(t2e3);
                                if (!e2c2iter.MoveNext())
                                    return;

                                var t2e4 = e2c.table3(ts2);
                                tables2id[2] = t2e4.ids;
                                e2c3iter.Reset(t2e4);
                                if (!e2c3iter.MoveNext())
                                    return;

                                // Tables four and five of entity 2 fill slots 3 and 4. Any empty
                                // table ends Exec before buffers are taken, because an entity
                                // needs a component in every table to match.
                                var t2e5 = e2c.table4(ts2);
                                tables2id[3] = t2e5.ids;
                                e2c4iter.Reset(t2e5);
                                if (!e2c4iter.MoveNext())
                                    return;

                                var t2e6 = e2c.table5(ts2);
                                tables2id[4] = t2e6.ids;
                                e2c5iter.Reset(t2e6);
                                if (!e2c5iter.MoveNext())
                                    return;

                                // List sizes 1 and 5 equal the table counts of the two levels and
                                // must equal the sizes passed to ReleaseIdxBufferList.
                                var idxbufs1 = queryExecutor.GetIdxBufferList(1);
                                var idxbufs2 = queryExecutor.GetIdxBufferList(5);
                                var ebufe1 = queryExecutor.GetIDBuffer();
                                var ebufe2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // immediateheavy half join by 1
                                    int count1 = QueryExecutor.GatherEntity(ebufe1, idxbufs1, tables1id, e1iter);
                                    // After gathering, ebufe2[k] is an entity-2 id and
                                    // idxbufs2[t][k] is that entity's position in table t+1's
                                    // data.
                                    int count2 = QueryExecutor.GatherEntity(ebufe2, idxbufs2, tables2id, e2iter);

                                    int total = count1 + count2;
                                    if (total > 0)
                                    {
                                        var ebufj = queryExecutor.GetIDBuffer();
                                        var idxbufj1 = queryExecutor.GetIdxBuffer();
                                        var idxbufj2 = queryExecutor.GetIdxBuffer();
                                        var idxbuffsl = queryExecutor.GetJoinIdxBuffer();
                                        var idxbuffsr = queryExecutor.GetJoinIdxBuffer();

                                        try
                                        {
                                            for (int i = 0; i < count1; i++)
                                            {
                                                idxbuffsl[i, 0] = i;
                                            }

                                            // The left keys are entity 1's own ids, taken from
                                            // column 0 of single-column rows, so this level is
                                            // joined purely by id.
                                            queryExecutor.FillIDReferences(ebufj,
                                                count1,
                                                idxbuffsl, idxbuffsr,
                                                0,
                                                t1e1.ids, idxbufs1[0],
                                                1);

                                            // For match i, idxbufj1[i] indexes the aligned rows in
                                            // idxbuffsr and idxbufj2[i] indexes ebufe2. count_join
                                            // is the number of matched pairs.
                                            var count_join = QueryExecutor.Join(ebufj, count1, ebufe2, count2, idxbufj1, idxbufj2);

                                            // This is the only join here, so the positions feed f
                                            // directly and nothing is copied back into idxbuffsl.
                                            for (int i = 0; i < count_join; i++)
                                            {
                                                int i1 = idxbufj1[i];
                                                int j1 = idxbuffsr[i1, 0];
                                                int j2 = idxbufj2[i];

                                                // j1 selects entity 1's id and its component slot.
                                                // j2 selects entity 2's id and, through the five
                                                // index lists, the slot in each of its five tables.
                                                f(
                                                    ebufe1[j1],
                                                    ref t1e1.data[idxbufs1[0][j1]],
                                                    ebufe2[j2],
                                                    ref t2e2.data[idxbufs2[0][j2]],
                                                    ref t2e3.data[idxbufs2[1][j2]],
                                                    ref t2e4.data[idxbufs2[2][j2]],
                                                    ref t2e5.data[idxbufs2[3][j2]],
                                                    ref t2e6.data[idxbufs2[4][j2]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception ex)
                                        {
                                            // Wraps any non-handled exception after reporting it
                                            // once; a HandledException from f is passed through
                                            // unchanged by the catch above.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally
                                        {
                                            // Returns the join buffers in reverse order of
                                            // acquisition, on every exit path from the join stage.
                                            queryExecutor.ReleaseJoinIdxBuffer(idxbuffsr);
                                            queryExecutor.ReleaseJoinIdxBuffer(idxbuffsl);
                                            queryExecutor.ReleaseIdxBuffer(idxbufj2);
                                            queryExecutor.ReleaseIdxBuffer(idxbufj1);
                                            queryExecutor.ReleaseIDBuffer(ebufj);
                                        }
                                    }

                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception ex)
                                {
                                    queryExecutor.HandleException(ex);
                                    throw new QueryExecutor.HandledException(ex);
                                }
                                finally
                                {
                                    // Releases the gather buffers, with list sizes 5 and 1 equal
                                    // to those requested at the start of Exec.
                                    queryExecutor.ReleaseIDBuffer(ebufe2);
                                    queryExecutor.ReleaseIDBuffer(ebufe1);
                                    queryExecutor.ReleaseIdxBufferList(idxbufs2, 5);
                                    queryExecutor.ReleaseIdxBufferList(idxbufs1, 1);
                                }
                            }
                        }

                        public partial class Entity3JoinTo2By5<TS3>
                            where TS3 : new()
                        {
                            /// <summary>
                            /// The entity-2 descriptor this level joins from, together with the
                            /// table and key function passed to Join.
                            /// </summary>
                            public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c;
                            public Func<TS2, Table<E2C5>> joinTable;
                            /// <summary>
                            /// Maps an E2C5 component to the UInt64 used as the join key toward
                            /// entity 3.
                            /// </summary>
                            public Func<E2C5, UInt64> key;

                            /// <summary>
                            /// Only stores its three arguments; the key function is read later when
                            /// this level's components are prepared.
                            /// </summary>
                            public Entity3JoinTo2By5(
                                E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c,
                                Func<TS2, Table<E2C5>> joinTable,
                                Func<E2C5, UInt64> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }
                        }
                    }
                }
            }
        }
    }
}
