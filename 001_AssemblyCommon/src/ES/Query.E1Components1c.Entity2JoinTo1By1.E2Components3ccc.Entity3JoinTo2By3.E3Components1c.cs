/*
 * Joins three or four entities, each read from its own state object, and calls a delegate once per
 * matching combination with refs to every requested component. Builder nodes form a parent-linked
 * chain: a components node holds delegates that pick component tables out of a state object, and a
 * join node holds the key delegate that turns a component of an earlier entity into an id to match
 * against the next entity. Prepare wraps the final node in a Prepared object that allocates its
 * per-table index enumerators and id-array slots once and reuses them on every Exec. Exec fetches
 * each entity's tables and returns early if any enumerator yields nothing. It then gathers each
 * entity's ids and row indices into pooled buffers and runs a round of key filling and joining per
 * extra entity, carrying a tuple of row numbers per match. Surviving tuples go to the caller's
 * delegate, and a finally block returns every pooled buffer.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace ES
{

    /* In a query, the following expressions are recognized:
     * 
     *  .Entity1<TS1>()
     *     .Components<C1>(Func<TS, Table<C1>> table)
     *     .Join<TS2>(Func<TS1, Table<C2>> table1, Func<C2, ulong> key)
     *       .Components<C1, C2, ..., C7>(Func<TS2, Table<C1>> table1, Func<TS2, Table<C2>> table2, ... )
     *   .Join<TS3>(Func<TS1, Table<C3>> table1, Func<C3, ulong> key)
     *     .Components< .... >( ...tables of TS2....)   (up to 4 levels of Joins)
     * 
     * 
     */

    public partial class Query
    {

        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {

            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new()
            {

                #region E2

                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {


                    public partial class E2Components3ccc<E2C1, E2C2, E2C3> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new()
                    {


                        #region E3

                        public partial class Entity3JoinTo2By3<TS3> where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {

                                /// <summary>
                                /// Executable form of a three-entity query. Entity 2 is joined from
                                /// entity 1's E1C1 component through the entity-2 join key, and
                                /// entity 3 is joined from entity 2's E2C3 component through the
                                /// entity-3 join key. Exec overwrites the shared enumerators and
                                /// id-array slots, so two overlapping Exec calls on one instance
                                /// would disturb each other.
                                /// </summary>
                                public class Prepared
                                {
                                    /// <summary>
                                    /// Supplies the pooled id, index and join buffers, and receives
                                    /// each exception Exec reports before wrapping it.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    /// <summary>
                                    /// Leaf of the builder chain. Exec follows parent links from
                                    /// here to reach the entity 1 and entity 2 table delegates and
                                    /// both join keys.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;

                                    // these fields are per entity (per table)

                                    System.Collections.Generic.IEnumerator<int>[] e1iter;    // index enumerator for each table
                                    /// <summary>
                                    /// Slot 0 is set to the ids array of the E1C1 table on each
                                    /// Exec and is passed to GatherEntity together with e1iter.
                                    /// </summary>
                                    ulong[][] tables1id;
                                    /// <summary>
                                    /// Typed enumerator over the E1C1 table, also stored as
                                    /// e1iter[0]. Exec resets it on the current table and probes it
                                    /// with MoveNext before gathering.
                                    /// </summary>
                                    IndexEnumerator<E1C1> e1c1iter;

                                    /// <summary>
                                    /// Entity 2 has three tables, so its arrays have three slots in
                                    /// a fixed order: 0 for E2C1, 1 for E2C2 and 2 for E2C3. e2idx
                                    /// follows the same order later.
                                    /// </summary>
                                    System.Collections.Generic.IEnumerator<int>[] e2iter;    // index enumerator for each table
                                    /// <summary>
                                    /// Ids arrays of the three entity-2 tables, in the same slot
                                    /// order as e2iter.
                                    /// </summary>
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    /// <summary>
                                    /// E2C3 is the component entity 3 is joined from, so its index
                                    /// list e2idx[2] is the one used to find join keys.
                                    /// </summary>
                                    IndexEnumerator<E2C3> e2c3iter;

                                    /// <summary>
                                    /// Entity 3 has a single table, E3C1, in slot 0.
                                    /// </summary>
                                    System.Collections.Generic.IEnumerator<int>[] e3iter;    // index enumerator for each table
                                    ulong[][] tables3id;
                                    /// <summary>
                                    /// Typed enumerator for E3C1, also stored as e3iter[0].
                                    /// </summary>
                                    IndexEnumerator<E3C1> e3c1iter;


                                    /// <summary>
                                    /// Creates each enumerator once and places it in its entity's
                                    /// slot array. The slot counts 1, 3 and 1 must equal the counts
                                    /// Exec passes to GetIdxBufferList and ReleaseIdxBufferList.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        var e3join = e3c.parent;
                                        var e2c = e3join.e2c;
                                        var e2join = e2c.parent;
                                        var e1c = e2join.e1c;

                                        e1iter = new System.Collections.Generic.IEnumerator<int>[1];    // index enumerator for each table
                                        tables1id = new ulong[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        // The interface array lets GatherEntity walk any entity's
                                        // tables the same way, while the typed field keeps Reset
                                        // available to Exec.
                                        e1iter[0] = e1c1iter;

                                        e2iter = new System.Collections.Generic.IEnumerator<int>[3];    // index enumerator for each table
                                        tables2id = new ulong[3][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        e2iter[2] = e2c3iter;


                                        e3iter = new System.Collections.Generic.IEnumerator<int>[1];    // index enumerator for each table
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        // Once this runs, every slot of all three enumerator
                                        // arrays is filled, and only the ids slots are left for
                                        // Exec to fill.
                                        e3iter[0] = e3c1iter;

                                    }


                                    /// <summary>
                                    /// Runs the query once against the three state objects and
                                    /// calls f for each joined (entity 1, entity 2, entity 3)
                                    /// match. The state objects are passed on each call, so one
                                    /// Prepared can run over different data. f is never called when
                                    /// any of the five table enumerators yields nothing.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {

                                        // Walks the builder chain from the leaf on every call to
                                        // reach the table delegates and join keys.
                                        var e3join = e3c.parent;
                                        var e2c = e3join.e2c;
                                        var e2join = e2c.parent;

                                        var e1c = e2join.e1c;

                                        // Fetches entity 1's table from ts1, records its ids for
                                        // GatherEntity and points the reusable enumerator at it.
                                        // The same three steps repeat for every table below.
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);

                                        // if we don't have any components at all, just bail
                                        if (!e1c1iter.MoveNext()) return;

                                        // All three of entity 2's tables come from ts2, one
                                        // delegate per component. The locals table2 to table5
                                        // count tables across the whole query, not within one
                                        // entity.
                                        var table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);

                                        // if we don't have any components at all, just bail
                                        if (!e2c1iter.MoveNext()) return;

                                        // table3 holds E2C2 data and goes into slot 1.
                                        var table3 = e2c.table2(ts2);
                                        tables2id[1] = table3.ids;
                                        e2c2iter.Reset(table3);

                                        // if we don't have any components at all, just bail
                                        if (!e2c2iter.MoveNext()) return;

                                        // table4 holds E2C3 data. Besides being passed to f, it
                                        // supplies the values the entity-3 key is applied to.
                                        var table4 = e2c.table3(ts2);
                                        tables2id[2] = table4.ids;
                                        e2c3iter.Reset(table4);

                                        // if we don't have any components at all, just bail
                                        if (!e2c3iter.MoveNext()) return;

                                        // table5 is entity 3's only table, read from ts3.
                                        var table5 = e3c.table1(ts3);
                                        tables3id[0] = table5.ids;
                                        e3c1iter.Reset(table5);

                                        // if we don't have any components at all, just bail
                                        if (!e3c1iter.MoveNext()) return;

                                        // Pooled per-table index lists, sized by each entity's
                                        // table count. The outer finally passes the same counts
                                        // back on release.
                                        int[][] e1idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] e2idx = queryExecutor.GetIdxBufferList(3);
                                        int[][] e3idx = queryExecutor.GetIdxBufferList(1);

                                        // One pooled id buffer per entity, filled by GatherEntity.
                                        ulong[] e1ids = queryExecutor.GetIDBuffer();
                                        ulong[] e2ids = queryExecutor.GetIDBuffer();
                                        ulong[] e3ids = queryExecutor.GetIDBuffer();
                                        // Everything taken above is returned in the matching
                                        // finally, including when gathering, joining or f throws.
                                        try
                                        {
                                            // GatherEntity fills an entity's id buffer and its
                                            // per-table index lists and returns how many entities
                                            // it gathered. As the final loop reads them, e1ids[r]
                                            // is the id of gathered row r and e1idx[0][r] is that
                                            // entity's position in table1.data.
                                            int e1s = QueryExecutor.GatherEntity(e1ids, e1idx, tables1id, e1iter);
                                            int e2s = QueryExecutor.GatherEntity(e2ids, e2idx, tables2id, e2iter);
                                            int e3s = QueryExecutor.GatherEntity(e3ids, e3idx, tables3id, e3iter);

                                            // The join buffers are taken from the pool only when
                                            // at least one entity gathered rows.
                                            if ((e1s + e2s + e3s) > 0)
                                            {
                                                // Holds one key per current tuple. FillReferences
                                                // writes it and Join reads it as the left side.
                                                ulong[] joinedIds = queryExecutor.GetIDBuffer();
                                                // Join writes its matched pairs here. refIdx1 holds
                                                // the position in joinedIds and refIdx2 holds the
                                                // matching gathered row of the right-hand entity.
                                                int[] refIdx1 = queryExecutor.GetIdxBuffer();
                                                int[] refIdx2 = queryExecutor.GetIdxBuffer();
                                                // Tuple tables with one row per partial result and
                                                // one column per entity joined so far. joinIdx1 is
                                                // built as input to FillReferences, and the code
                                                // afterwards reads joinIdx2 by joinedIds position,
                                                // so FillReferences is relied on to leave joinIdx2
                                                // row r describing joinedIds[r].
                                                int[,] joinIdx1 = queryExecutor.GetJoinIdxBuffer();
                                                int[,] joinIdx2 = queryExecutor.GetJoinIdxBuffer();

                                                // This inner try only exists to return the join
                                                // buffers. Failures are still reported once and then
                                                // passed on to the outer handler.
                                                try
                                                {
                                                    // Seeds one single-column tuple per gathered entity
                                                    // 1 row; with e1s = 3 the rows become [0], [1], [2].
                                                    // FillReferences then reads column 0 of those
                                                    // tuples, finds each E1C1 through e1idx[0], applies
                                                    // the entity-2 key and fills joinedIds and joinIdx2
                                                    // with width-1 tuples. Join matches those keys
                                                    // against e2ids.
                                                    for (int i = 0; i < e1s; i++)
                                                        joinIdx1[i, 0] = i;

                                                    // get all the keys from the first enumerator
                                                    queryExecutor.FillReferences<E1C1>(
                                                        joinedIds
                                                        , e1s, joinIdx1, joinIdx2, 0
                                                        , table1.data
                                                        , e1idx[0], e2join.key, 1);

                                                    // join'em
                                                    int joinedCount = QueryExecutor.Join
                                                        (joinedIds, e1s, e2ids, e2s, refIdx1, refIdx2);

                                                    // Widens each matched pair into a two-column tuple
                                                    // for the next round. For example, if Join reports
                                                    // refIdx1[0] = 2 and refIdx2[0] = 5, then
                                                    // joinIdx2[2, 0] is the entity 1 row behind key 2,
                                                    // and tuple 0 becomes [that row, 5]. Overwriting
                                                    // joinIdx1 here is safe for the loop because it
                                                    // reads only joinIdx2 and the ref arrays.
                                                    for (int pairNdx = 0; pairNdx < joinedCount; pairNdx++)
                                                    {
                                                        // row is a position in joinedIds from the last
                                                        // FillReferences, not a gathered entity row.
                                                        int row = refIdx1[pairNdx];
                                                        joinIdx1[pairNdx, 0] = joinIdx2[row, 0];
                                                        joinIdx1[pairNdx, 1] = refIdx2[pairNdx];
                                                    }

                                                    // resolve them again
                                                    queryExecutor.FillReferences<E2C3>(joinedIds
                                                        , joinedCount, joinIdx1, joinIdx2
                                                        , 1
                                                        , table4.data, e2idx[2]
                                                        , e3join.key, 2);

                                                    // and rejoin am
                                                    int joinedCount2 = QueryExecutor.Join(joinedIds
                                                        , joinedCount, e3ids, e3s, refIdx1, refIdx2);

                                                    // A second FillReferences has read the E2C3 row in
                                                    // column 1 through e2idx[2], applied the entity-3
                                                    // key and copied two-column tuples. A second Join
                                                    // has then matched those keys against e3ids. Each
                                                    // pair here resolves back to one row per entity and
                                                    // produces one call to f.
                                                    for (int pairNdx = 0; pairNdx < joinedCount2; pairNdx++)
                                                    {
                                                        // joinIdx2 at this row gives the entity 1 and entity
                                                        // 2 rows of the tuple, and refIdx2 gives the matched
                                                        // entity 3 row.
                                                        int row = refIdx1[pairNdx];
                                                        int e1row = joinIdx2[row, 0];
                                                        int e2row = joinIdx2[row, 1];
                                                        int e3row = refIdx2[pairNdx];
                                                        // Each component is passed by ref to its element in
                                                        // the table's data, found through the entity's
                                                        // per-table index list, so writes made in f change
                                                        // the stored component. f can run several times for
                                                        // the same entity 1 or entity 2 row when several
                                                        // rows further along match it.
                                                        f(
                                                            e1ids[e1row]
                                                            , ref table1.data[e1idx[0][e1row]]
                                                            , e2ids[e2row]
                                                            , ref table2.data[e2idx[0][e2row]]
                                                            , ref table3.data[e2idx[1][e2row]]
                                                            , ref table4.data[e2idx[2][e2row]]
                                                            , e3ids[e3row]
                                                            , ref table5.data[e3idx[0][e3row]]
                                                        );

                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // Reports the exception once, then wraps it in
                                                    // HandledException. The outer catch rethrows
                                                    // HandledException untouched, so the exception is
                                                    // not reported a second time.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Join buffers go back to the pool in the reverse
                                                    // order they were taken.
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinIdx2);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinIdx1);
                                                    queryExecutor.ReleaseIdxBuffer(refIdx2);
                                                    queryExecutor.ReleaseIdxBuffer(refIdx1);
                                                    queryExecutor.ReleaseIDBuffer(joinedIds);
                                                }
                                            }

                                        } catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Reached by exceptions from gathering. Exceptions
                                            // already wrapped by the inner block are rethrown by
                                            // the clause above without being reported again.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Runs after the inner finally has returned the join
                                            // buffers. The list counts 1, 3 and 1 must match those
                                            // passed to GetIdxBufferList.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);
                                            queryExecutor.ReleaseIdxBufferList(e3idx, 1);
                                            queryExecutor.ReleaseIdxBufferList(e2idx, 3);
                                            queryExecutor.ReleaseIdxBufferList(e1idx, 1);
                                        }

                                    }

                                    /// <summary>
                                    /// Called once per joined match with each entity's id followed
                                    /// by refs to its components, in the order entity 1, entity 2
                                    /// (E2C1, E2C2, E2C3), entity 3.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ulong e3id, ref E3C1 e3c1);
                                }

                                #region E4

                                /// <summary>
                                /// Adds a fourth entity joined from entity 2's E2C3 component. The
                                /// four-entity Exec applies key to E2C3 values and matches the
                                /// results against the gathered ids of entity 4.
                                /// </summary>
                                public Entity4JoinTo2By3<TS4> JoinTo2<TS4>(Func<TS2, Table<E2C3>> joinTable, Func<E2C3, ulong> key) where TS4 : new()
                                {
                                    return new Entity4JoinTo2By3<TS4>(this, joinTable, key);
                                }

                                /// <summary>
                                /// Join node for a fourth entity. It keeps the entity-3 components
                                /// node as its parent link so the prepared query can walk back to
                                /// every earlier entity.
                                /// </summary>
                                public class Entity4JoinTo2By3<TS4> where TS4 : new()
                                {
                                    /// <summary>
                                    /// Parent link that Exec follows to reach entity 3's table
                                    /// delegate and, further on, entities 2 and 1.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;
                                    public Func<TS2, Table<E2C3>> joinTable;
                                    /// <summary>
                                    /// Applied to E2C3 components of entity 2 in the last join
                                    /// round to produce the keys matched against entity 4.
                                    /// </summary>
                                    public Func<E2C3, ulong> key;

                                    public Entity4JoinTo2By3(E3Components1c<E3C1> e3c, Func<TS2, Table<E2C3>> joinTable, Func<E2C3, ulong> key)
                                    {
                                        this.e3c = e3c;
                                        this.joinTable = joinTable;
                                        this.key = key;
                                    }

                                    /// <summary>
                                    /// Selects entity 4's single component table from its state
                                    /// object and returns the node that can be prepared.
                                    /// </summary>
                                    public E4Components1c<E4C1> Components<E4C1>(Func<TS4, Table<E4C1>> table1) where E4C1 : IComponent, new()
                                    {
                                        return new E4Components1c<E4C1>(this, table1);
                                    }


                                    
                                    /// <summary>
                                    /// Leaf of a four-entity chain, holding entity 4's table
                                    /// delegate.
                                    /// </summary>
                                    public class E4Components1c<E4C1> where E4C1 : IComponent, new()
                                    {
                                        public Entity4JoinTo2By3<TS4> parent;
                                        public Func<TS4, Table<E4C1>> table1;

                                        public E4Components1c(Entity4JoinTo2By3<TS4> parent, Func<TS4, Table<E4C1>> table1)
                                        {
                                            this.parent = parent;
                                            this.table1 = table1;
                                        }
                                        
                                        /// <summary>
                                        /// Each call creates a new Prepared with its own
                                        /// enumerators and id slots. It shares only the given
                                        /// QueryExecutor.
                                        /// </summary>
                                        public Prepared Prepare(QueryExecutor queryExecutor)
                                        {
                                            return new Prepared(queryExecutor, this);
                                        }
                                        
                                        /// <summary>
                                        /// Executable form of the four-entity query. It follows the
                                        /// same steps as the three-entity version, with one more
                                        /// fill-and-join round for entity 4, whose keys are also
                                        /// taken from entity 2's E2C3 component.
                                        /// </summary>
                                        public class Prepared
                                        {
                                            public QueryExecutor queryExecutor;
                                            /// <summary>
                                            /// Leaf node from which Exec walks back through every
                                            /// join and components node.
                                            /// </summary>
                                            public E4Components1c<E4C1> e4c;

                                            // these fields are per entity (per table)
                                            
                                            System.Collections.Generic.IEnumerator<int>[] e1iter;    // index enumerator for each table
                                            /// <summary>
                                            /// Ids array of the E1C1 table, refreshed on each Exec.
                                            /// </summary>
                                            ulong[][] tables1id;
                                            IndexEnumerator<E1C1> e1c1iter;

                                            System.Collections.Generic.IEnumerator<int>[] e2iter;    // index enumerator for each table
                                            /// <summary>
                                            /// Ids arrays of entity 2's tables in slot order E2C1,
                                            /// E2C2, E2C3.
                                            /// </summary>
                                            ulong[][] tables2id;
                                            IndexEnumerator<E2C1> e2c1iter;
                                            IndexEnumerator<E2C2> e2c2iter;
                                            IndexEnumerator<E2C3> e2c3iter;
                                            
                                            System.Collections.Generic.IEnumerator<int>[] e3iter;    // index enumerator for each table
                                            /// <summary>
                                            /// Ids array of the E3C1 table.
                                            /// </summary>
                                            ulong[][] tables3id;
                                            IndexEnumerator<E3C1> e3c1iter;

                                            /// <summary>
                                            /// Entity 4 has one table, E4C1, in slot 0.
                                            /// </summary>
                                            System.Collections.Generic.IEnumerator<int>[] e4iter;    
                                            ulong[][] tables4id;    
                                            /// <summary>
                                            /// Typed enumerator for E4C1, also stored as e4iter[0].
                                            /// </summary>
                                            IndexEnumerator<E4C1> e4c1iter;
                                            
                                            
                                            /// <summary>
                                            /// Same wiring as the three-entity constructor plus
                                            /// entity 4. The slot counts 1, 3, 1 and 1 must match
                                            /// the counts Exec passes to GetIdxBufferList and
                                            /// ReleaseIdxBufferList.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor, E4Components1c<E4C1> e4c)
                                            {
                                                this.queryExecutor = queryExecutor;
                                                this.e4c = e4c;

                                                // Walks from the leaf back to entity 1, one node at
                                                // a time.
                                                var e4join = e4c.parent;
                                                var e3c = e4join.e3c;
                                                var e3join = e3c.parent;
                                                var e2c = e3join.e2c;
                                                var e2join = e2c.parent;
                                                var e1c = e2join.e1c;
                                                
                                                e1iter = new System.Collections.Generic.IEnumerator<int>[1];    // index enumerator for each table
                                                tables1id = new ulong[1][];
                                                e1c1iter = new IndexEnumerator<E1C1>();
                                                e1iter[0] = e1c1iter;
                                                
                                                e2iter = new System.Collections.Generic.IEnumerator<int>[3];    // index enumerator for each table
                                                tables2id = new ulong[3][];
                                                e2c1iter = new IndexEnumerator<E2C1>();
                                                e2iter[0] = e2c1iter;
                                                e2c2iter = new IndexEnumerator<E2C2>();
                                                e2iter[1] = e2c2iter;
                                                e2c3iter = new IndexEnumerator<E2C3>();
                                                e2iter[2] = e2c3iter;


                                                e3iter = new System.Collections.Generic.IEnumerator<int>[1];    // index enumerator for each table
                                                tables3id = new ulong[1][];
                                                e3c1iter = new IndexEnumerator<E3C1>();
                                                e3iter[0] = e3c1iter;
                                                
                                                e4iter = new System.Collections.Generic.IEnumerator<int>[1];    
                                                tables4id = new ulong[1][];
                                                e4c1iter = new IndexEnumerator<E4C1>();
                                                e4iter[0] = e4c1iter;
                                                
                                            }


                                            /// <summary>
                                            /// Runs the four-entity query with one state object per
                                            /// entity and calls f once per full match. It returns
                                            /// without calling f when any of the six tables'
                                            /// enumerators yields nothing.
                                            /// </summary>
                                            public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, Processor f)
                                            {

                                                // Walks the chain again on every call. e3c here is
                                                // the entity-3 components node, reached through the
                                                // entity-4 join.
                                                var e4join = e4c.parent;
                                                var e3c = e4join.e3c;
                                                var e3join = e3c.parent;
                                                var e2c = e3join.e2c;
                                                var e2join = e2c.parent;

                                                var e1c = e2join.e1c;

                                                // Entity 1's table from ts1; its ids and enumerator
                                                // are set up before the emptiness probe.
                                                var table1 = e1c.table1(ts1);
                                                tables1id[0] = table1.ids;
                                                e1c1iter.Reset(table1);

                                                // if we don't have any components at all, just bail
                                                if (!e1c1iter.MoveNext()) return;

                                                // Entity 2's three tables all come from ts2 and fill
                                                // slots 0, 1 and 2 in component order.
                                                var table2 = e2c.table1(ts2);
                                                tables2id[0] = table2.ids;
                                                e2c1iter.Reset(table2);

                                                // if we don't have any components at all, just bail
                                                if (!e2c1iter.MoveNext()) return;

                                                var table3 = e2c.table2(ts2);
                                                tables2id[1] = table3.ids;
                                                e2c2iter.Reset(table3);

                                                // if we don't have any components at all, just bail
                                                if (!e2c2iter.MoveNext()) return;

                                                // table4 (E2C3) supplies the values that both the
                                                // entity-3 key and the entity-4 key are applied to.
                                                var table4 = e2c.table3(ts2);
                                                tables2id[2] = table4.ids;
                                                e2c3iter.Reset(table4);

                                                // if we don't have any components at all, just bail
                                                if (!e2c3iter.MoveNext()) return;

                                                // table5 is entity 3's E3C1 table, read from ts3.
                                                var table5 = e3c.table1(ts3);
                                                tables3id[0] = table5.ids;
                                                e3c1iter.Reset(table5);

                                                // if we don't have any components at all, just bail
                                                if (!e3c1iter.MoveNext()) return;

                                                // table6 is entity 4's E4C1 table, read from ts4.
                                                var table6 = e4c.table1(ts4);
                                                tables4id[0] = table6.ids;
                                                e4c1iter.Reset(table6);

                                                // if we don't have any components at all, just bail
                                                if (!e4c1iter.MoveNext()) return;

                                                // Four index lists and four id buffers, all returned
                                                // in the outer finally with matching counts.
                                                int[][] e1idx = queryExecutor.GetIdxBufferList(1);
                                                int[][] e2idx = queryExecutor.GetIdxBufferList(3);
                                                int[][] e3idx = queryExecutor.GetIdxBufferList(1);
                                                int[][] e4idx = queryExecutor.GetIdxBufferList(1);

                                                ulong[] e1ids = queryExecutor.GetIDBuffer();
                                                ulong[] e2ids = queryExecutor.GetIDBuffer();
                                                ulong[] e3ids = queryExecutor.GetIDBuffer();
                                                ulong[] e4ids = queryExecutor.GetIDBuffer();
                                                // Everything taken above is returned in the matching
                                                // finally, even if a later step throws.
                                                try
                                                {
                                                    // Gathers each entity in turn. e4idx[0][r] is the
                                                    // E4C1 position for the entity with id e4ids[r].
                                                    int e1s = QueryExecutor.GatherEntity(e1ids, e1idx, tables1id, e1iter);
                                                    int e2s = QueryExecutor.GatherEntity(e2ids, e2idx, tables2id, e2iter);
                                                    int e3s = QueryExecutor.GatherEntity(e3ids, e3idx, tables3id, e3iter);
                                                    int e4s = QueryExecutor.GatherEntity(e4ids, e4idx, tables4id, e4iter);

                                                    if ((e1s + e2s + e3s + e4s) > 0)
                                                    {
                                                        // The same join buffers serve all three join rounds.
                                                        // Each round rebuilds joinIdx1 from the joinIdx2
                                                        // left by the previous FillReferences.
                                                        ulong[] joinedIds = queryExecutor.GetIDBuffer();
                                                        int[] refIdx1 = queryExecutor.GetIdxBuffer();
                                                        int[] refIdx2 = queryExecutor.GetIdxBuffer();
                                                        int[,] joinIdx1 = queryExecutor.GetJoinIdxBuffer();
                                                        int[,] joinIdx2 = queryExecutor.GetJoinIdxBuffer();

                                                        try
                                                        {
                                                            // Seeds one single-column tuple per entity 1 row.
                                                            // FillReferences turns each row's E1C1 into a key
                                                            // with the entity-2 key and fills joinedIds and
                                                            // joinIdx2, and Join matches those keys against
                                                            // e2ids.
                                                            for (int i = 0; i < e1s; i++)
                                                                joinIdx1[i, 0] = i;

                                                            // get all the keys from the first enumerator
                                                            queryExecutor.FillReferences<E1C1>(
                                                                joinedIds
                                                                , e1s, joinIdx1, joinIdx2, 0
                                                                , table1.data
                                                                , e1idx[0], e2join.key, 1);

                                                            // join'em
                                                            int joinedCount = QueryExecutor.Join
                                                                (joinedIds, e1s, e2ids, e2s, refIdx1, refIdx2);

                                                            // Widens matches into [entity 1 row, entity 2 row]
                                                            // tuples. The second FillReferences reads the E2C3
                                                            // row in column 1 and applies the entity-3 key, and
                                                            // Join matches the results against e3ids.
                                                            for (int pairNdx = 0; pairNdx < joinedCount; pairNdx++)
                                                            {
                                                                int row = refIdx1[pairNdx];
                                                                joinIdx1[pairNdx, 0] = joinIdx2[row, 0];
                                                                joinIdx1[pairNdx, 1] = refIdx2[pairNdx];
                                                            }

                                                            // resolve them again
                                                            queryExecutor.FillReferences<E2C3>(joinedIds
                                                                , joinedCount, joinIdx1, joinIdx2
                                                                , 1
                                                                , table4.data, e2idx[2]
                                                                , e3c.parent.key, 2);
                                                            
                                                            // and rejoin am
                                                            int joinedCount2 = QueryExecutor.Join(joinedIds
                                                                , joinedCount, e3ids, e3s, refIdx1, refIdx2);

                                                            // Widens matches to three columns: the two carried
                                                            // columns come from joinIdx2 at the joinedIds
                                                            // position, and column 2 is the entity 3 row. For
                                                            // example, the pair (refIdx1 = 4, refIdx2 = 1) with
                                                            // joinIdx2 row 4 = [7, 2] becomes [7, 2, 1].
                                                            for (int pairNdx = 0; pairNdx < joinedCount2; pairNdx++)
                                                            {
                                                                int row = refIdx1[pairNdx];
                                                                joinIdx1[pairNdx, 0] = joinIdx2[row, 0];
                                                                joinIdx1[pairNdx, 1] = joinIdx2[row, 1];
                                                                joinIdx1[pairNdx, 2] = refIdx2[pairNdx];
                                                            }

                                                            // resolve them again
                                                            queryExecutor.FillReferences<E2C3>(joinedIds
                                                                , joinedCount2, joinIdx1, joinIdx2
                                                                , 1
                                                                , table4.data, e2idx[2]
                                                                , e4c.parent.key, 3);
                                                            

                                                            // and rejoin am
                                                            int joinedCount3 = QueryExecutor.Join(joinedIds
                                                                , joinedCount2, e4ids, e4s, refIdx1, refIdx2);

                                                            // The third FillReferences again reads the E2C3 row
                                                            // from column 1 but applies the entity-4 key and
                                                            // copies three-column tuples. Join then matches
                                                            // those keys against e4ids, so each pair resolves
                                                            // here to one row of each of the four entities.
                                                            for (int pairNdx = 0; pairNdx < joinedCount3; pairNdx++)
                                                            {
                                                                // row indexes joinedIds from the last
                                                                // FillReferences. joinIdx2 at that row holds the
                                                                // entity 1, 2 and 3 rows, and refIdx2 holds the
                                                                // entity 4 row.
                                                                int row = refIdx1[pairNdx];
                                                                int e1row = joinIdx2[row, 0];
                                                                int e2row = joinIdx2[row, 1];
                                                                int e3row = joinIdx2[row, 2];
                                                                int e4row = refIdx2[pairNdx];
                                                                // Components are passed by ref to their elements in
                                                                // each table's data, so f changes the stored values.
                                                                // One entity row can appear in many calls.
                                                                f(
                                                                    e1ids[e1row]
                                                                    , ref table1.data[e1idx[0][e1row]]
                                                                    , e2ids[e2row]
                                                                    , ref table2.data[e2idx[0][e2row]]
                                                                    , ref table3.data[e2idx[1][e2row]]
                                                                    , ref table4.data[e2idx[2][e2row]]
                                                                    , e3ids[e3row]
                                                                    , ref table5.data[e3idx[0][e3row]]
                                                                    , e4ids[e4row]
                                                                    , ref table6.data[e4idx[0][e4row]]
                                                                );

                                                            }
                                                        }
                                                        catch (QueryExecutor.HandledException) { throw; }
                                                        catch (Exception e)
                                                        {
                                                            // Reports the exception once and wraps it so the
                                                            // outer catch passes it on without reporting it
                                                            // again.
                                                            queryExecutor.HandleException(e);
                                                            throw new QueryExecutor.HandledException(e);
                                                        }
                                                        finally
                                                        {
                                                            // Join buffers go back to the pool in the reverse
                                                            // order they were taken.
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinIdx2);
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinIdx1);
                                                            queryExecutor.ReleaseIdxBuffer(refIdx2);
                                                            queryExecutor.ReleaseIdxBuffer(refIdx1);
                                                            queryExecutor.ReleaseIDBuffer(joinedIds);
                                                        }
                                                    }

                                                } catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // Handles exceptions from gathering that have not
                                                    // yet been reported.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Id buffers and index lists are returned with the
                                                    // same counts used when they were taken.
                                                    queryExecutor.ReleaseIDBuffer(e4ids);
                                                    queryExecutor.ReleaseIDBuffer(e3ids);
                                                    queryExecutor.ReleaseIDBuffer(e2ids);
                                                    queryExecutor.ReleaseIDBuffer(e1ids);
                                                    queryExecutor.ReleaseIdxBufferList(e4idx, 1);
                                                    queryExecutor.ReleaseIdxBufferList(e3idx, 1);
                                                    queryExecutor.ReleaseIdxBufferList(e2idx, 3);
                                                    queryExecutor.ReleaseIdxBufferList(e1idx, 1);
                                                }

                                            }

                                            /// <summary>
                                            /// Called once per four-entity match with each entity's
                                            /// id followed by refs to its components, in entity
                                            /// order.
                                            /// </summary>
                                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1);
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                        #endregion

                        #region E3

                        public partial class Entity3JoinTo1By1<TS3> where TS3 : new()
                        {
                            /// <summary>
                            /// Entity-2 components node this join hangs from, kept so a later stage
                            /// can walk back to entities 2 and 1.
                            /// </summary>
                            public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
                            /// <summary>
                            /// Table delegate over TS1's E1C1 table, stored alongside the key.
                            /// </summary>
                            public Func<TS1, Table<E1C1>> joinTable;
                            /// <summary>
                            /// Key delegate that takes an E1C1 component of entity 1 and returns a
                            /// ulong.
                            /// </summary>
                            public Func<E1C1, ulong> key;

                            public Entity3JoinTo1By1(E2Components3ccc<E2C1, E2C2, E2C3> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Selects entity 3's two component tables from TS3 and returns the
                            /// node that can be prepared or joined further.
                            /// </summary>
                            public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new()
                            {
                                return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }

                            public partial class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new()
                            {
                                public Entity3JoinTo1By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                /// <summary>
                                /// Entity 3's second table. Its E3C2 component is the one Join uses
                                /// to reach a fourth entity.
                                /// </summary>
                                public Func<TS3, Table<E3C2>> table2;

                                public E3Components2cc(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Each call creates a new Prepared with its own enumerators.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }

                                public partial class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    /// <summary>
                                    /// Leaf node whose parent chain leads back to entity 1.
                                    /// </summary>
                                    public E3Components2cc<E3C1, E3C2> e3c;

                                    // these fields are per entity (per table)

                                    System.Collections.Generic.IEnumerator<int>[] e1iter;    // index enumerator for each table
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;

                                    System.Collections.Generic.IEnumerator<int>[] e2iter;    // index enumerator for each table
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    IndexEnumerator<E2C3> e2c3iter;

                                    /// <summary>
                                    /// In this variant entity 3 has two tables: slot 0 for E3C1 and
                                    /// slot 1 for E3C2.
                                    /// </summary>
                                    System.Collections.Generic.IEnumerator<int>[] e3iter;    // index enumerator for each table
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Wires one enumerator per table. The slot counts here are 1,
                                    /// 3 and 2.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        var e3join = e3c.parent;
                                        var e2c = e3join.e2c;
                                        var e2join = e2c.parent;
                                        var e1c = e2join.e1c;

                                        e1iter = new System.Collections.Generic.IEnumerator<int>[1];    // index enumerator for each table
                                        tables1id = new ulong[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;

                                        e2iter = new System.Collections.Generic.IEnumerator<int>[3];    // index enumerator for each table
                                        tables2id = new ulong[3][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        e2iter[2] = e2c3iter;


                                        // Two slots for entity 3, one per component table, in the
                                        // order E3C1, E3C2.
                                        e3iter = new System.Collections.Generic.IEnumerator<int>[2];    // index enumerator for each table
                                        tables3id = new ulong[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;

                                    }

                                }


                                #region E4


                                /// <summary>
                                /// Adds a fourth entity joined from entity 3's E3C2 component, with
                                /// key mapping an E3C2 value to a ulong. The returned node is built
                                /// from this components node, the table delegate and the key.
                                /// </summary>
                                public Entity4JoinTo3By2<TS4> Join<TS4>(Func<TS3, Table<E3C2>> joinTable, Func<E3C2, ulong> key) where TS4 : new()
                                {
                                    return new Entity4JoinTo3By2<TS4>(this, joinTable, key);
                                }

                                #endregion
                            }
                        }

                        #endregion

                    }

                }
                #endregion
            }


        }

    }

}
