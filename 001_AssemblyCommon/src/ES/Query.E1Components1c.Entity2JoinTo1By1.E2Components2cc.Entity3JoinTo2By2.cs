/*
 * Builds and runs prepared queries over three joined entities. A chain of nested generic layout
 * classes records, for each entity, the functions that pick its component tables out of caller
 * state objects, along with the key selectors that link one entity to the next. Prepare builds one
 * IndexEnumerator per table and reuses it on every run. Exec pulls the tables from the TS1/TS2/TS3
 * state, gathers the entities that own every listed component, equi-joins entity 1 to entity 2 and
 * then that result to entity 3 through key values read from components, and passes each matching
 * triple to a Processor delegate by ref. Every working buffer is borrowed from the QueryExecutor
 * and returned in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ES
{
    /// <summary>
    /// Extracts a set of entities that match a component layout and processes them.
    /// A query usually contains multiple entities that are joined together via
    /// component references. Each entity can have multiple components, but none of
    /// them being optional.
    /// 
    /// Implementation has a focus on speed:
    /// - prepared queries reuse memory
    /// - all components in a row can be accessed via ref parameter and it can be modified,
    /// - no memory is allocated during execution, buffers are taken from the query executor,
    /// - inner entities are equi-joined via component key and reference fields.
    /// </summary>
    public partial class Query
    {
    
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {
                    public partial class E2Components2cc<E2C1,E2C2> where E2C1 :IComponent,new() where E2C2 :IComponent,new()
                    {
                        public partial class Entity3JoinTo1By1<TS3> where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Links one IndexEnumerator per component table into a
                                    /// per-entity array, so that GatherEntity can walk all of an
                                    /// entity's tables together. These arrays and enumerators are
                                    /// allocated once here and then reused by every Exec call on
                                    /// this object.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        this.e1iter =new IEnumerator<int>[1];
                                        // The id slots stay empty until Exec stores the current
                                        // table's id array in them, so the prepared object follows
                                        // whichever table the state yields on each run.
                                        this.tables1id = new ulong[1][] ;
                                        this.e1c1iter =new IndexEnumerator<E1C1>();
                                        this.e1iter[0]=this.e1c1iter;
                                        // Entity 2 has two component tables, so its arrays get two
                                        // slots. Slot order (E2C1 first, then E2C2) matches the
                                        // idx2Buf columns that Exec reads later.
                                        this.e2iter =new IEnumerator<int>[2];
                                        this.tables2id = new ulong[2][] ;
                                        this.e2c1iter =new IndexEnumerator<E2C1>();
                                        this.e2iter[0]=this.e2c1iter;
                                        this.e2c2iter =new IndexEnumerator<E2C2>();
                                        this.e2iter[1]=this.e2c2iter;
                                        // Entity 3 has a single component table here, so its
                                        // enumerator array, id array and later idx3Buf list all
                                        // have one slot.
                                        this.e3iter =new IEnumerator<int>[1];
                                        this.tables3id = new ulong[1][] ;
                                        this.e3c1iter =new IndexEnumerator<E3C1>();
                                        this.e3iter[0]=this.e3c1iter;
                                    }
                                    /// <summary>
                                    /// Receives one joined row: each entity's id followed by refs
                                    /// into that entity's component tables. Assigning to a ref
                                    /// parameter changes the stored component in place.
                                    /// </summary>
                                    public delegate void Processor(
                                            ulong e1id, ref E1C1 e1c1, 
                                            ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2,
                                            ulong e3id, ref E3C1 e3c1);
                                    /// <summary>
                                    /// Resolves the tables from the states, gathers each entity,
                                    /// then joins in two hops: entity 1 to entity 2 by the entity 2
                                    /// key, and those pairs to entity 3 by this layout's key
                                    /// applied to entity 1's E1C1 component.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        // Tables are resolved on each call. Reset binds the
                                        // enumerator to the table, and the first MoveNext leaves
                                        // it on its first element. If any enumerator cannot
                                        // advance, the method returns before any buffer is
                                        // borrowed, so there is nothing to release.
                                        var table1 = e1c.table1(ts1);
                                        this.tables1id[0]=table1.ids;e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext())return;
                                        var table2 = e2c.table1(ts2);
                                        this.tables2id[0]=table2.ids;e2c1iter.Reset( table2 );
                                        if (!e2c1iter.MoveNext())return;
                                        var table3 = e2c.table2(ts2);
                                        this.tables2id[1]=table3.ids;e2c2iter.Reset( table3 );
                                        if (!e2c2iter.MoveNext())return;
                                        var table4 = e3c.table1(ts3);
                                        this.tables3id[0]=table4.ids;e3c1iter.Reset(table4);
                                        if (!e3c1iter.MoveNext())return;
                                        // Each index list has one column per component table of
                                        // its entity (1, 2 and 1 here). The same counts must be
                                        // passed back to ReleaseIdxBufferList in the outer
                                        // finally.
                                        var idx1Buf = queryExecutor.GetIdxBufferList(1);
                                        var idx2Buf = queryExecutor.GetIdxBufferList(2);
                                        var idx3Buf = queryExecutor.GetIdxBufferList(1);
                                        var idBuf1=queryExecutor.GetIDBuffer();
                                        var idBuf2=queryExecutor.GetIDBuffer();
                                        var idBuf3=queryExecutor.GetIDBuffer();
                                        // The early return below still runs the finally block, so
                                        // the six buffers borrowed above are returned on every
                                        // path, including when the processor throws.
                                        try {
                                            // After each call, position i in idBufN holds a
                                            // gathered entity's id and idxNBuf[c][i] holds that
                                            // entity's row in component table c. The returned
                                            // count is the number of filled positions.
                                            var count1 = QueryExecutor.GatherEntity(idBuf1, idx1Buf, this.tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(idBuf2, idx2Buf, this.tables2id, e2iter);
                                            var count3 = QueryExecutor.GatherEntity(idBuf3, idx3Buf, this.tables3id, e3iter);
                                            // Stops before the join buffers are taken when the
                                            // summed counts are zero or less.
                                            if(count1 + count2 + count3 <= 0) 
                                                return;

                                            // The join working set: idBufj1 holds the key computed
                                            // for each current row, jidxLeft and jidxRight receive
                                            // matched position pairs, and jcrossbuf and jbuftmp
                                            // hold row tuples with one column per entity joined so
                                            // far.
                                            var idBufj1 = queryExecutor.GetIDBuffer();
                                            var jidxLeft = queryExecutor.GetIdxBuffer();
                                            var jidxRight = queryExecutor.GetIdxBuffer();
                                            var jcrossbuf = queryExecutor.GetJoinIdxBuffer();
                                            var jbuftmp = queryExecutor.GetJoinIdxBuffer();
                                            try {
                                                //crossing count1,count2,count3
                                                for (int n = 0; n < count1; n++)
                                                    jcrossbuf[n, 0] = n;
                                                // Before this call, column 0 of jcrossbuf holds 0 to
                                                // count1-1, one tuple per gathered entity 1. The
                                                // call reads each tuple's E1C1 value through
                                                // idx1Buf[0] (column 0, table1.data), applies the
                                                // entity 2 key into idBufj1, and passes a tuple
                                                // width of 1. The rows that Join's left indices
                                                // point to are then read back from jbuftmp.
                                                queryExecutor.FillReferences<E1C1>(idBufj1, count1, jcrossbuf, jbuftmp, 0, table1.data, idx1Buf[0], e2c.parent.key,1);
                                                // Matches keys in idBufj1 against entity 2 ids.
                                                // Result n pairs position jidxLeft[n] of the keys
                                                // with position jidxRight[n] of idBuf2, and
                                                // rowscount is the number of pairs. A key with no
                                                // matching entity 2 adds no pair.
                                                var rowscount = QueryExecutor.Join(idBufj1, count1, idBuf2, count2, jidxLeft, jidxRight);
                                                // Rebuilds the tuples as (entity 1 position, entity
                                                // 2 position). For example, if jidxLeft[0] is 1,
                                                // jbuftmp[1,0] is 2 and jidxRight[0] is 0, tuple 0
                                                // becomes (2, 0).
                                                for (int n = 0; n < rowscount; n++) {
                                                    var lidx = jidxLeft[n];
                                                    jcrossbuf[n, 0] = jbuftmp[lidx, 0];
                                                    jcrossbuf[n, 1] = jidxRight[n];   
                                                }
                                                // The second hop again reads entity 1's E1C1 (column
                                                // 0, idx1Buf[0]), this time with entity 3's key. It
                                                // passes a width of 2 so that both tuple columns are
                                                // carried into jbuftmp.
                                                queryExecutor.FillReferences<E1C1>(idBufj1, rowscount, jcrossbuf, jbuftmp, 0, table1.data, idx1Buf[0], e3c.parent.key,2);
                                                // Joins the new keys against the gathered entity 3
                                                // ids. Each pair yields one output row, so an entity
                                                // on either side can appear in several processor
                                                // calls.
                                                var rowscount2 = QueryExecutor.Join(idBufj1, rowscount, idBuf3, count3, jidxLeft, jidxRight);
                                                for (int n = 0; n < rowscount2; n++) {
                                                    var lidx = jidxLeft[n];
                                                    // l0 and l1 are gathered positions of entities 1 and
                                                    // 2, and ridx is entity 3's gathered position. Each
                                                    // position is turned into a table row through the
                                                    // matching index column before its ref is taken.
                                                    var l0 = jbuftmp[lidx, 0];
                                                    var l1 = jbuftmp[lidx, 1];
                                                    var ridx = jidxRight[n];
                                                    // The refs point into the tables' data arrays, so
                                                    // the processor's writes persist without being
                                                    // copied back.
                                                    f(
                                                        idBuf1[l0], ref table1.data[idx1Buf[0][l0]], 
                                                        idBuf2[l1], ref table2.data[idx2Buf[0][l1]], ref table3.data[idx2Buf[1][l1]],
                                                        idBuf3[ridx], ref table4.data[idx3Buf[0][ridx]]
                                                    );                                                  
                                                }
                                            }
                                            catch (QueryExecutor.HandledException) {
                                                // An already-wrapped exception is rethrown
                                                // unchanged. Otherwise the outer catch for
                                                // System.Exception would report it to the executor a
                                                // second time.
                                                throw;
                                            }
                                            catch (System.Exception ex) {
                                                // Any other failure is reported to the executor once
                                                // and then wrapped. The outer catch and the caller
                                                // can then tell that it has already been handled.
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                            finally {
                                                // Returns the join buffers in the reverse order of
                                                // borrowing, before the outer finally returns the
                                                // gather buffers.
                                                queryExecutor.ReleaseJoinIdxBuffer(jbuftmp);
                                                queryExecutor.ReleaseJoinIdxBuffer(jcrossbuf);
                                                queryExecutor.ReleaseIdxBuffer(jidxRight);
                                                queryExecutor.ReleaseIdxBuffer(jidxLeft);
                                                queryExecutor.ReleaseIDBuffer(idBufj1);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) {
                                            // A HandledException, whether from the inner block or
                                            // from GatherEntity, passes through unchanged.
                                            throw;
                                        }
                                        catch (System.Exception ex) {
                                            // Covers failures from GatherEntity itself, which runs
                                            // outside the inner try.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally {
                                            // Returns the id buffers and index lists in the
                                            // reverse of borrowing, each list with the same column
                                            // count it was requested with.
                                            queryExecutor.ReleaseIDBuffer(idBuf3);
                                            queryExecutor.ReleaseIDBuffer(idBuf2);
                                            queryExecutor.ReleaseIDBuffer(idBuf1);
                                            queryExecutor.ReleaseIdxBufferList(idx3Buf, 1);
                                            queryExecutor.ReleaseIdxBufferList(idx2Buf, 2);
                                            queryExecutor.ReleaseIdxBufferList(idx1Buf, 1);
                                        }
                                    }
                                }
                            }

                        }
                        public partial class Entity3JoinTo2By2<TS3> where TS3 : new()
                        {
                            /// <summary>
                            /// The entity 2 layout that this join step extends. Exec reaches entity
                            /// 1 through e2c.parent.e1c and the first-hop key through
                            /// e2c.parent.key.
                            /// </summary>
                            public E2Components2cc<E2C1, E2C2> e2c;
                            /// <summary>
                            /// Selector for entity 2's E2C2 table, the component that holds the
                            /// reference to entity 3.
                            /// </summary>
                            public Func<TS2, Table<E2C2>> joinTable;
                            /// <summary>
                            /// Maps an E2C2 value to the id that is matched against entity 3 ids.
                            /// Exec reaches it as e3c.parent.key.
                            /// </summary>
                            public Func<E2C2, ulong> key;
                            /// <summary>
                            /// Only stores its arguments; nothing is checked or resolved until a
                            /// prepared query runs.
                            /// </summary>
                            public Entity3JoinTo2By2(E2Components2cc<E2C1, E2C2> e2c, Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }
                            /// <summary>
                            /// Starts an entity 3 layout with a single component table, selected
                            /// from the TS3 state on each Exec.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }
                            /// <summary>
                            /// Starts an entity 3 layout with three component tables. An entity is
                            /// gathered only if it appears in all three.
                            /// </summary>
                            public E3Components3ccc<E3C1, E3C2, E3C3> Components<E3C1, E3C2, E3C3>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3) where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new()
                            {
                                return new E3Components3ccc<E3C1, E3C2, E3C3>(this, table1, table2, table3);
                            }
                            /// <summary>
                            /// Holds the join step and entity 3's table selector. Prepare turns
                            /// this description into reusable execution state.
                            /// </summary>
                            public class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public Entity3JoinTo2By2<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                public E3Components1c(Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                                /// <summary>
                                /// Each call allocates a new Prepared with its own enumerators, so
                                /// callers keep and reuse the returned object rather than preparing
                                /// before every run.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Exec overwrites the shared id slots and resets the shared
                                /// enumerators, so one instance cannot serve two Exec calls at the
                                /// same time.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Per-entity enumerator arrays and id arrays. Slot k of both
                                    /// arrays refers to the entity's k-th component table.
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
                                    /// Same wiring as the other one-component layout: one slot for
                                    /// entity 1, two for entity 2 and one for entity 3.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        this.e1iter =new IEnumerator<int>[1];
                                        this.tables1id = new ulong[1][] ;
                                        this.e1c1iter =new IndexEnumerator<E1C1>();
                                        this.e1iter[0]=this.e1c1iter;
                                        this.e2iter =new IEnumerator<int>[2];
                                        this.tables2id = new ulong[2][] ;
                                        this.e2c1iter =new IndexEnumerator<E2C1>();
                                        this.e2iter[0]=this.e2c1iter;
                                        this.e2c2iter =new IndexEnumerator<E2C2>();
                                        this.e2iter[1]=this.e2c2iter;
                                        this.e3iter =new IEnumerator<int>[1];
                                        this.tables3id = new ulong[1][] ;
                                        this.e3c1iter =new IndexEnumerator<E3C1>();
                                        this.e3iter[0]=this.e3c1iter;
                                    }
                                    /// <summary>
                                    /// One joined row: ids and component refs for entities 1, 2 and
                                    /// 3, in join order.
                                    /// </summary>
                                    public delegate void Processor(
                                            ulong e1id, ref E1C1 e1c1, 
                                            ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2,
                                            ulong e3id, ref E3C1 e3c1);
                                    /// <summary>
                                    /// Same flow as the other prepared query, except that the
                                    /// second hop reads entity 2's E2C2 instead of entity 1's E1C1.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        var table1 = e1c.table1(ts1);
                                        // Any table that cannot advance ends the query before any
                                        // buffer is borrowed.
                                        this.tables1id[0]=table1.ids;e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext())return;
                                        var table2 = e2c.table1(ts2);
                                        this.tables2id[0]=table2.ids;e2c1iter.Reset( table2 );
                                        if (!e2c1iter.MoveNext())return;
                                        var table3 = e2c.table2(ts2);
                                        this.tables2id[1]=table3.ids;e2c2iter.Reset( table3 );
                                        if (!e2c2iter.MoveNext())return;
                                        var table4 = e3c.table1(ts3);
                                        this.tables3id[0]=table4.ids;e3c1iter.Reset(table4);
                                        if (!e3c1iter.MoveNext())return;
                                        // Index lists sized 1, 2 and 1 to match each entity's
                                        // component tables; these sizes are repeated on release.
                                        var idx1Buf = queryExecutor.GetIdxBufferList(1);
                                        var idx2Buf = queryExecutor.GetIdxBufferList(2);
                                        var idx3Buf = queryExecutor.GetIdxBufferList(1);
                                        var idBuf1=queryExecutor.GetIDBuffer();
                                        var idBuf2=queryExecutor.GetIDBuffer();
                                        var idBuf3=queryExecutor.GetIDBuffer();
                                        try {
                                            // Fills ids and table rows for each gathered entity;
                                            // count1, count2 and count3 bound the later loops.
                                            var count1 = QueryExecutor.GatherEntity(idBuf1, idx1Buf, this.tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(idBuf2, idx2Buf, this.tables2id, e2iter);
                                            var count3 = QueryExecutor.GatherEntity(idBuf3, idx3Buf, this.tables3id, e3iter);
                                            // Leaves early, inside the try, only when the summed
                                            // counts are zero or less; the finally still returns
                                            // the buffers.
                                            if(count1 + count2 + count3 <= 0) 
                                                return;

                                            // Join working buffers, borrowed only once gathering
                                            // has produced entities.
                                            var idBufj1 = queryExecutor.GetIDBuffer();
                                            var jidxLeft = queryExecutor.GetIdxBuffer();
                                            var jidxRight = queryExecutor.GetIdxBuffer();
                                            var jcrossbuf = queryExecutor.GetJoinIdxBuffer();
                                            var jbuftmp = queryExecutor.GetJoinIdxBuffer();
                                            try {
                                                // Seeds one tuple per entity 1 position before the
                                                // first key fill.
                                                for (int n = 0; n < count1; n++)
                                                    jcrossbuf[n, 0] = n;
                                                // First hop: keys come from each entity 1's E1C1
                                                // through the entity 2 key selector, carrying one
                                                // tuple column.
                                                queryExecutor.FillReferences<E1C1>(idBufj1, count1, jcrossbuf, jbuftmp, 0, table1.data, idx1Buf[0], e2c.parent.key, 1);
                                                // Pairs key positions with matching entity 2
                                                // positions; keys that match nothing produce no
                                                // rows.
                                                var rowscount = QueryExecutor.Join(idBufj1, count1, idBuf2, count2, jidxLeft, jidxRight);
                                                // Each surviving tuple becomes (entity 1 position
                                                // from jbuftmp, matched entity 2 position).
                                                for (int n = 0; n < rowscount; n++) {
                                                    var lidx = jidxLeft[n];
                                                    jcrossbuf[n, 0] = jbuftmp[lidx, 0];
                                                    jcrossbuf[n, 1] = jidxRight[n];
                                                }
                                                // Second hop: column 1 selects the entity 2
                                                // position, and its E2C2 row is found through
                                                // idx2Buf[1] in table3.data. The entity 3 key is
                                                // applied to that value, with both columns carried
                                                // into jbuftmp.
                                                queryExecutor.FillReferences<E2C2>(idBufj1, rowscount, jcrossbuf, jbuftmp, 1, table3.data, idx2Buf[1], e3c.parent.key, 2);
                                                // Matches those keys against entity 3 ids;
                                                // rowscount2 is the number of full triples.
                                                var rowscount2 = QueryExecutor.Join(idBufj1, rowscount, idBuf3, count3, jidxLeft, jidxRight);
                                                for (int n = 0; n < rowscount2; n++) {
                                                    var lidx = jidxLeft[n];
                                                    // Reads back the entity 1 and entity 2 positions of
                                                    // the tuple that produced this match.
                                                    var l0 = jbuftmp[lidx, 0];
                                                    var l1 = jbuftmp[lidx, 1];
                                                    var ridx = jidxRight[n];
                                                    // Resolves each position to a table row and passes
                                                    // refs, so the processor edits stored components
                                                    // directly.
                                                    f(
                                                        idBuf1[l0], ref table1.data[idx1Buf[0][l0]],
                                                        idBuf2[l1], ref table2.data[idx2Buf[0][l1]], ref table3.data[idx2Buf[1][l1]],
                                                        idBuf3[ridx], ref table4.data[idx3Buf[0][ridx]]
                                                    );
                                                }
                                            }
                                            catch (QueryExecutor.HandledException) {
                                                // Lets an already-reported exception pass so it is
                                                // not reported twice.
                                                throw;
                                            }
                                            catch (System.Exception ex) {
                                                // Reports the exception once, then wraps it so the
                                                // outer handler rethrows it instead of reporting it
                                                // again.
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                            finally {
                                                // Join buffers go back first, in the reverse order
                                                // of borrowing.
                                                queryExecutor.ReleaseJoinIdxBuffer(jbuftmp);
                                                queryExecutor.ReleaseJoinIdxBuffer(jcrossbuf);
                                                queryExecutor.ReleaseIdxBuffer(jidxRight);
                                                queryExecutor.ReleaseIdxBuffer(jidxLeft);
                                                queryExecutor.ReleaseIDBuffer(idBufj1);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) {
                                            // Rethrows a wrapped failure from the inner block
                                            // unchanged.
                                            throw;
                                        }
                                        catch (System.Exception ex) {
                                            // Reports failures raised while gathering, outside the
                                            // inner try.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally {
                                            // Gather buffers are returned on every path after
                                            // borrowing, including the early return for empty
                                            // gathers.
                                            queryExecutor.ReleaseIDBuffer(idBuf3);
                                            queryExecutor.ReleaseIDBuffer(idBuf2);
                                            queryExecutor.ReleaseIDBuffer(idBuf1);
                                            queryExecutor.ReleaseIdxBufferList(idx3Buf, 1);
                                            queryExecutor.ReleaseIdxBufferList(idx2Buf, 2);
                                            queryExecutor.ReleaseIdxBufferList(idx1Buf, 1);
                                        }
                                    }
                                }
                            }
                            public partial class E3Components3ccc<E3C1, E3C2, E3C3> where E3C1 : IComponent, new() where E3C2 : IComponent, new() where E3C3 : IComponent, new()
                            {
                                /// <summary>
                                /// The join step whose key links entity 2's E2C2 to entity 3.
                                /// </summary>
                                public Entity3JoinTo2By2<TS3> parent;
                                /// <summary>
                                /// The three selectors pick entity 3's tables from the TS3 state;
                                /// their order fixes the slot order in the prepared arrays.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                public Func<TS3, Table<E3C3>> table3;
                                /// <summary>
                                /// Only stores its arguments for later Prepare and Exec calls.
                                /// </summary>
                                public E3Components3ccc(Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<TS3, Table<E3C3>> table3)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                    this.table3 = table3;
                                }
                                /// <summary>
                                /// Builds a new prepared query; reuse the result across runs, since
                                /// its arrays are allocated here and not per Exec.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Exec writes shared per-instance arrays and enumerators, so runs
                                /// on one instance must not overlap.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components3ccc<E3C1, E3C2, E3C3> e3c;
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
                                    /// The two extra entity 3 enumerators, for E3C2 and E3C3, fill
                                    /// slots 1 and 2 of e3iter.
                                    /// </summary>
                                    IndexEnumerator<E3C2> e3c2iter;
                                    IndexEnumerator<E3C3> e3c3iter;
                                    /// <summary>
                                    /// Entity 3 now gets three slots, so GatherEntity walks three
                                    /// tables for it and idx3Buf needs three columns.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components3ccc<E3C1, E3C2, E3C3> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        this.e1iter =new IEnumerator<int>[1];
                                        this.tables1id = new ulong[1][] ;
                                        this.e1c1iter =new IndexEnumerator<E1C1>();
                                        this.e1iter[0]=this.e1c1iter;
                                        this.e2iter =new IEnumerator<int>[2];
                                        this.tables2id = new ulong[2][] ;
                                        this.e2c1iter =new IndexEnumerator<E2C1>();
                                        this.e2iter[0]=this.e2c1iter;
                                        this.e2c2iter =new IndexEnumerator<E2C2>();
                                        this.e2iter[1]=this.e2c2iter;
                                        // Three slots for entity 3, in E3C1, E3C2, E3C3 order,
                                        // matching table4, table5 and table6 in Exec.
                                        this.e3iter =new IEnumerator<int>[3];
                                        this.tables3id = new ulong[3][] ;
                                        this.e3c1iter =new IndexEnumerator<E3C1>();
                                        this.e3iter[0]=this.e3c1iter;
                                        this.e3c2iter =new IndexEnumerator<E3C2>();
                                        this.e3iter[1]=this.e3c2iter;
                                        this.e3c3iter =new IndexEnumerator<E3C3>();
                                        this.e3iter[2]=this.e3c3iter;
                                    }
                                    /// <summary>
                                    /// Extends the row with three entity 3 components, all taken
                                    /// from the same entity 3 position.
                                    /// </summary>
                                    public delegate void Processor(
                                            ulong e1id, ref E1C1 e1c1, 
                                            ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2,
                                            ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3);
                                    /// <summary>
                                    /// Gathers six tables across the three entities, then joins
                                    /// entity 1 to 2 and entity 2's E2C2 to entity 3.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        var table1 = e1c.table1(ts1);
                                        this.tables1id[0]=table1.ids;e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext())return;
                                        var table2 = e2c.table1(ts2);
                                        this.tables2id[0]=table2.ids;e2c1iter.Reset( table2 );
                                        if (!e2c1iter.MoveNext())return;
                                        var table3 = e2c.table2(ts2);
                                        this.tables2id[1]=table3.ids;e2c2iter.Reset( table3 );
                                        if (!e2c2iter.MoveNext())return;
                                        var table4 = e3c.table1(ts3);
                                        this.tables3id[0]=table4.ids;e3c1iter.Reset(table4);
                                        if (!e3c1iter.MoveNext())return;
                                        // The two extra entity 3 tables also have to advance;
                                        // otherwise no entity 3 can own all three components and
                                        // the query returns.
                                        var table5 = e3c.table2(ts3);
                                        this.tables3id[1]=table5.ids;e3c2iter.Reset(table5);
                                        if (!e3c2iter.MoveNext())return;
                                        var table6 = e3c.table3(ts3);
                                        this.tables3id[2]=table6.ids;e3c3iter.Reset(table6);
                                        if (!e3c3iter.MoveNext())return;
                                        var idx1Buf = queryExecutor.GetIdxBufferList(1);
                                        var idx2Buf = queryExecutor.GetIdxBufferList(2);
                                        // Three columns for entity 3, one per component table; the
                                        // release in the outer finally uses the same count.
                                        var idx3Buf = queryExecutor.GetIdxBufferList(3);
                                        var idBuf1=queryExecutor.GetIDBuffer();
                                        var idBuf2=queryExecutor.GetIDBuffer();
                                        var idBuf3=queryExecutor.GetIDBuffer();
                                        try {
                                            // For entity 3, a position's three index columns give
                                            // its rows in table4, table5 and table6.
                                            var count1 = QueryExecutor.GatherEntity(idBuf1, idx1Buf, this.tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(idBuf2, idx2Buf, this.tables2id, e2iter);
                                            var count3 = QueryExecutor.GatherEntity(idBuf3, idx3Buf, this.tables3id, e3iter);
                                            // Skips the joins only when nothing at all was
                                            // gathered.
                                            if(count1 + count2 + count3 <= 0) 
                                                return;

                                            // Borrowed after gathering and returned in the inner
                                            // finally.
                                            var idBufj1 = queryExecutor.GetIDBuffer();
                                            var jidxLeft = queryExecutor.GetIdxBuffer();
                                            var jidxRight = queryExecutor.GetIdxBuffer();
                                            var jcrossbuf = queryExecutor.GetJoinIdxBuffer();
                                            var jbuftmp = queryExecutor.GetJoinIdxBuffer();
                                            try {
                                                //crossing count1,count2,count3
                                                for (int n = 0; n < count1; n++)
                                                    jcrossbuf[n, 0] = n;
                                                // First hop from entity 1's E1C1 into entity 2 keys,
                                                // one tuple column wide.
                                                queryExecutor.FillReferences<E1C1>(idBufj1, count1, jcrossbuf, jbuftmp, 0, table1.data, idx1Buf[0], e2c.parent.key,1);
                                                // The inner join with entity 2 sets rowscount.
                                                var rowscount = QueryExecutor.Join(idBufj1, count1, idBuf2, count2, jidxLeft, jidxRight);
                                                // Stores (entity 1 position, entity 2 position) per
                                                // match, as in the worked example above.
                                                for (int n = 0; n < rowscount; n++) {
                                                    var lidx = jidxLeft[n];
                                                    jcrossbuf[n, 0] = jbuftmp[lidx, 0];
                                                    jcrossbuf[n, 1] = jidxRight[n];   
                                                }
                                                // The key comes from entity 2's E2C2 (column 1,
                                                // idx2Buf[1]) and is matched against the entity 3
                                                // ids gathered from all three tables.
                                                queryExecutor.FillReferences<E2C2>(idBufj1, rowscount, jcrossbuf, jbuftmp, 1, table3.data, idx2Buf[1], e3c.parent.key, 2);
                                                // Pairs each two-entity tuple with every matching
                                                // entity 3 position.
                                                var rowscount2 = QueryExecutor.Join(idBufj1, rowscount, idBuf3, count3, jidxLeft, jidxRight);
                                                for (int n = 0; n < rowscount2; n++) {
                                                    var lidx = jidxLeft[n];
                                                    // l0 and l1 address entities 1 and 2; ridx addresses
                                                    // entity 3 in all three of its index columns.
                                                    var l0 = jbuftmp[lidx, 0];
                                                    var l1 = jbuftmp[lidx, 1];
                                                    var ridx = jidxRight[n];
                                                    // The same ridx indexes idx3Buf[0], [1] and [2],
                                                    // because GatherEntity recorded the entity's row in
                                                    // each of its tables at that position.
                                                    f(
                                                        idBuf1[l0], ref table1.data[idx1Buf[0][l0]],
                                                        idBuf2[l1], ref table2.data[idx2Buf[0][l1]], ref table3.data[idx2Buf[1][l1]],
                                                        idBuf3[ridx], ref table4.data[idx3Buf[0][ridx]], ref table5.data[idx3Buf[1][ridx]], ref table6.data[idx3Buf[2][ridx]]
                                                    );
                                                }
                                            }
                                            catch (QueryExecutor.HandledException) {
                                                // Keeps an already-handled exception from being
                                                // reported again by the outer catch.
                                                throw;
                                            }
                                            catch (System.Exception ex) {
                                                // Reports the failure once and marks it as handled
                                                // before rethrowing.
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                            finally {
                                                // Returns the join buffers before the gather
                                                // buffers.
                                                queryExecutor.ReleaseJoinIdxBuffer(jbuftmp);
                                                queryExecutor.ReleaseJoinIdxBuffer(jcrossbuf);
                                                queryExecutor.ReleaseIdxBuffer(jidxRight);
                                                queryExecutor.ReleaseIdxBuffer(jidxLeft);
                                                queryExecutor.ReleaseIDBuffer(idBufj1);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) {
                                            // Wrapped exceptions propagate untouched to the
                                            // caller.
                                            throw;
                                        }
                                        catch (System.Exception ex) {
                                            // Covers exceptions from gathering, which runs outside
                                            // the inner try.
                                            queryExecutor.HandleException(ex);
                                            throw new QueryExecutor.HandledException(ex);
                                        }
                                        finally {
                                            // Released in the reverse of borrowing; idx3Buf goes
                                            // back with its three columns.
                                            queryExecutor.ReleaseIDBuffer(idBuf3);
                                            queryExecutor.ReleaseIDBuffer(idBuf2);
                                            queryExecutor.ReleaseIDBuffer(idBuf1);
                                            queryExecutor.ReleaseIdxBufferList(idx3Buf, 3);
                                            queryExecutor.ReleaseIdxBufferList(idx2Buf, 2);
                                            queryExecutor.ReleaseIdxBufferList(idx1Buf, 1);
                                        }
                                    }
                                }
                                /// <summary>
                                /// Starts a fourth-entity join step that stores this layout, a
                                /// selector for entity 2's E2C2 table, and a key over E2C2 values.
                                /// </summary>
                                public Entity4JoinTo2By2<TS4> JoinTo2<TS4>(Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key) where TS4 : new()
                                {
                                    return new Entity4JoinTo2By2<TS4>(this, joinTable, key);
                                }

                                public partial class Entity4JoinTo2By2<TS4> where TS4 : new()
                                {
                                    /// <summary>
                                    /// The three-component entity 3 layout that this step extends.
                                    /// </summary>
                                    public E3Components3ccc<E3C1, E3C2, E3C3> e3c;
                                    /// <summary>
                                    /// Selector and key are stored as given and are not applied in
                                    /// this class.
                                    /// </summary>
                                    public Func<TS2, Table<E2C2>> joinTable;
                                    public Func<E2C2, ulong> key;
                                    /// <summary>
                                    /// Only stores its arguments.
                                    /// </summary>
                                    public Entity4JoinTo2By2(E3Components3ccc<E3C1, E3C2, E3C3> e3c, Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key)
                                    {
                                        this.e3c = e3c;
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
    }
}
