/*
 * Runs chained entity queries that join component tables by computed keys and hands each joined
 * tuple to a callback. Each builder stage keeps a reference to its parent plus table selectors or
 * a key function. Prepare wraps the last stage together with a QueryExecutor, and Exec resolves
 * every table from the caller's state objects. Exec gathers each entity kind's ids and table rows,
 * then extends tuples one join at a time by passing an already joined entity's component data and
 * the next stage's key function to FillReferences, and matching the resulting keys against the
 * next entity's ids. Scratch buffers are rented from the QueryExecutor and returned in finally
 * blocks, and failures are reported once through HandleException and rethrown as HandledException.
 * Entity3JoinTo2ByID offers a second way to extend the entity 2 stage, with one- and two-component
 * overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components1c<E1C1>
                where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {
                    public partial class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By1<TS3> where TS3 : new()
                        {
                            public partial class E3Components2cc<E3C1, E3C2>
                                where E3C1 : IComponent, new()
                                where E3C2 : IComponent, new()
                            {
                                public partial class Entity4JoinTo1By1<TS4> where TS4 : new()
                                {
                                    public partial class E4Components1c<E4C1>
                                        where E4C1 : IComponent, new()
                                    {
                                        public partial class Prepared
                                        {
                                        /// <summary>
                                        /// Runs the four-entity query once. It resolves each
                                        /// entity's tables from its state object and gathers ids
                                        /// and table rows per entity. It then grows tuples in three
                                        /// Join steps: entity 2 is matched on a key from entity 1's
                                        /// component, entity 3 on a key from entity 2's, and entity
                                        /// 4 on a key from entity 1's again. f is called once per
                                        /// surviving tuple, and not at all if a table yields
                                        /// nothing or no tuple survives.
                                        /// </summary>
                                        public void Exec(TS1 ts1,
                                TS2 ts2,
                                TS3 ts3,
                                TS4 ts4, Processor f)
                                        {
                                            // Each stage only keeps its parent, so the earlier
                                            // entities' table selectors and key functions are
                                            // reached by walking this chain from the entity 4
                                            // stage back to the entity 1 stage.
                                            var e3c = e4c.parent.e3c;
                                            var e2c = e3c.parent.e2c;
                                            var e1c = e2c.parent.e1c;

                                            Table<E1C1> table1;
                                            table1 = e1c.table1(ts1);//(e)

                                            // Fills the slot for entity 1's only component table;
                                            // tables1id goes to GatherEntity below together with
                                            // e1iter.
                                            tables1id[0] = table1.ids;
                                            // Reset rebinds the reused enumerator to this call's
                                            // table. If the table yields nothing, the query cannot
                                            // produce a tuple, and Exec returns before any buffer
                                            // is rented, so there is nothing to release.
                                            e1c1iter.Reset(table1);
                                            if (!e1c1iter.MoveNext())
                                                return;

                                            Table<E2C1> table2;
                                            table2 = e2c.table1(ts2);//(e)

                                            tables2id[0] = table2.ids;
                                            e2c1iter.Reset(table2);
                                            if (!e2c1iter.MoveNext())
                                                return;

                                            Table<E3C1> table3;
                                            // Entity 3 has two components, so both of its tables
                                            // come from the same ts3 state, through the stage's
                                            // table1 and table2 selectors. Each of them must yield
                                            // a row for the query to continue.
                                            table3 = e3c.table1(ts3);//(e)

                                            tables3id[0] = table3.ids;
                                            e3c1iter.Reset(table3);
                                            if (!e3c1iter.MoveNext())
                                                return;
                                            Table<E3C2> table4;
                                            table4 = e3c.table2(ts3);//(e)

                                            // The second component table takes slot 1, matching
                                            // the second index column that entity3srcBuffer
                                            // provides for entity 3.
                                            tables3id[1] = table4.ids;
                                            e3c2iter.Reset(table4);
                                            if (!e3c2iter.MoveNext())
                                                return;

                                            Table<E4C1> table5;
                                            table5 = e4c.table1(ts4);//(e)

                                            tables4id[0] = table5.ids;
                                            e4c1iter.Reset(table5);
                                            if (!e4c1iter.MoveNext())
                                                return;

                                            // Index lists are rented with one column per component
                                            // table of each entity: two for entity 3, one for the
                                            // rest. The outer finally releases them with the same
                                            // counts.
                                            int[][] entity1srcBuffer = queryExecutor.GetIdxBufferList(1);
                                            int[][] entity2srcBuffer = queryExecutor.GetIdxBufferList(1);
                                            int[][] entity3srcBuffer = queryExecutor.GetIdxBufferList(2);
                                            int[][] entity4srcBuffer = queryExecutor.GetIdxBufferList(1);
                                            // One ID buffer per entity receives that entity's
                                            // gathered ids. These are what the joins match keys
                                            // against and what f receives as entity ids.
                                            var idBuffer = queryExecutor.GetIDBuffer();
                                            var idBuffer2 = queryExecutor.GetIDBuffer();
                                            var idBuffer3 = queryExecutor.GetIDBuffer();
                                            var idBuffer4 = queryExecutor.GetIDBuffer();
                                            // Every buffer rented above is returned in this try's
                                            // finally block, whether the query completes or
                                            // throws.
                                            try
                                            {
                                                int count1, count2, count3, count4;
                                                // GatherEntity returns how many entities it
                                                // collected. The callback reads idBuffer[k] as an id
                                                // and entity1srcBuffer[0][k] as that entity's row in
                                                // table1, so entry k of both buffers describes the
                                                // same entity.
                                                count1 = QueryExecutor.GatherEntity(idBuffer, entity1srcBuffer, tables1id, e1iter);
                                                count2 = QueryExecutor.GatherEntity(idBuffer2, entity2srcBuffer, tables2id, e2iter);
                                                // With two component tables, gathered entity m of
                                                // entity 3 has a row in each: entity3srcBuffer[0][m]
                                                // in table3 and entity3srcBuffer[1][m] in table4, as
                                                // the callback reads them.
                                                count3 = QueryExecutor.GatherEntity(idBuffer3, entity3srcBuffer, tables3id, e3iter);
                                                count4 = QueryExecutor.GatherEntity(idBuffer4, entity4srcBuffer, tables4id, e4iter);
                                                // The join phase runs when the four counts sum above
                                                // zero. For counts 0, 3, 2 and 1 the sum is 6, so it
                                                // runs with count1 = 0, and the seeding loop below
                                                // writes no rows.
                                                if (count1 + count2 + count3 + count4 > 0)
                                                {
                                                    // Join scratch space. temp holds one key per tuple
                                                    // row, id1 and id2 receive the matched pairs, and in
                                                    // both join buffers column c of a row indexes the
                                                    // gathered arrays of entity c+1.
                                                    var temp = queryExecutor.GetIDBuffer();
                                                    var id1 = queryExecutor.GetIdxBuffer();
                                                    var id2 = queryExecutor.GetIdxBuffer();
                                                    var joinedIdBuffer = queryExecutor.GetJoinIdxBuffer();
                                                    var joinedIdBuffer2 = queryExecutor.GetJoinIdxBuffer();
                                                    try
                                                    {
                                                        int count;
                                                        // Seeds one tuple per gathered entity 1. With count1
                                                        // = 3, column 0 of rows 0, 1 and 2 holds 0, 1 and 2,
                                                        // pointing at entries of idBuffer and
                                                        // entity1srcBuffer[0].
                                                        for (int i = 0; i < count1; i++)
                                                            joinedIdBuffer[i, 0] = i;

                                                        // The arguments are the row count, the tuple column
                                                        // whose entity supplies the key (0, entity 1), that
                                                        // entity's component data and row indexes, the
                                                        // entity 2 stage's key function, and the number of
                                                        // filled columns (1). The loop after Join reads
                                                        // joinedIdBuffer2 at the temp index that Join
                                                        // reports, so row t of joinedIdBuffer2 must be the
                                                        // tuple whose key sits in temp[t].
                                                        queryExecutor.FillReferences(temp,
                                                            count1,
                                                            joinedIdBuffer,
                                                            joinedIdBuffer2,
                                                            0,
                                                            table1.data,
                                                            entity1srcBuffer[0],
                                                            e2c.parent.key,
                                                            1);

                                                        // Matches the count1 keys in temp against the count2
                                                        // ids in idBuffer2. For each of the count matches,
                                                        // id1 holds the temp row and id2 the idBuffer2
                                                        // entry, as the loop below reads them.
                                                        count = QueryExecutor.Join(temp, count1, idBuffer2, count2, id1, id2);

                                                        // Rebuilds tuples with one more column: earlier
                                                        // columns are copied from joinedIdBuffer2 row
                                                        // id1[i], and entity 2's index id2[i] is appended.
                                                        // If id1 is [1, 1] and id2 is [0, 2], both new rows
                                                        // copy row 1's entity 1 and receive entity 2 indexes
                                                        // 0 and 2, so one entity can appear in several
                                                        // tuples.
                                                        for (int i = 0; i < count; i++)
                                                        {
                                                            var j = id1[i];
                                                            joinedIdBuffer[i, 0] = joinedIdBuffer2[j, 0];
                                                            joinedIdBuffer[i, 1] = id2[i];
                                                        }

                                                        // Second step: keys now come from column 1, entity
                                                        // 2's component in table2, through the entity 3
                                                        // stage's key function, with two columns filled.
                                                        queryExecutor.FillReferences(temp,
                                                            count,
                                                            joinedIdBuffer,
                                                            joinedIdBuffer2,
                                                            1,
                                                            table2.data,
                                                            entity2srcBuffer[0],
                                                            e3c.parent.key,
                                                            2);

                                                        // Matches those keys against entity 3's gathered
                                                        // ids; count becomes the number of pairs Join
                                                        // reports.
                                                        count = QueryExecutor.Join(temp, count, idBuffer3, count3, id1, id2);

                                                        // Copies both earlier columns from the matched row
                                                        // and appends entity 3's index in column 2.
                                                        for (int i = 0; i < count; i++)
                                                        {
                                                            var j = id1[i];
                                                            joinedIdBuffer[i, 0] = joinedIdBuffer2[j, 0];
                                                            joinedIdBuffer[i, 1] = joinedIdBuffer2[j, 1];
                                                            joinedIdBuffer[i, 2] = id2[i];
                                                        }

                                                        // The third step takes its key from column 0 again,
                                                        // entity 1's component in table1, through the entity
                                                        // 4 stage's key function. The tuple now carries
                                                        // three filled columns, which joinedIdBuffer2 must
                                                        // keep.
                                                        queryExecutor.FillReferences(temp,
                                                            count,
                                                            joinedIdBuffer,
                                                            joinedIdBuffer2,
                                                            0,
                                                            table1.data,
                                                            entity1srcBuffer[0],
                                                            e4c.parent.key,
                                                            3);

                                                        // Matches against entity 4's gathered ids. The
                                                        // resulting pairs go straight to the callback loop,
                                                        // without another rebuild of joinedIdBuffer.
                                                        count = QueryExecutor.Join(temp, count, idBuffer4, count4, id1, id2);

                                                        for (int i = 0; i < count; i++)
                                                        {
                                                            // k, l and m index the gathered arrays of entities
                                                            // 1, 2 and 3 from the matched tuple row; n indexes
                                                            // entity 4's.
                                                            var i1 = id1[i];
                                                            var k = joinedIdBuffer2[i1, 0];
                                                            var l = joinedIdBuffer2[i1, 1];
                                                            var m = joinedIdBuffer2[i1, 2];
                                                            var n = id2[i];

                                                            // Components are passed by ref straight into the
                                                            // table data arrays at the gathered rows, so changes
                                                            // made by f land in the tables. Entity 3's second
                                                            // component comes from table4 at
                                                            // entity3srcBuffer[1][m].
                                                            f(idBuffer[k], ref table1.data[entity1srcBuffer[0][k]],
                                                              idBuffer2[l], ref table2.data[entity2srcBuffer[0][l]],
                                                              idBuffer3[m], ref table3.data[entity3srcBuffer[0][m]], ref table4.data[entity3srcBuffer[1][m]],
                                                              idBuffer4[n], ref table5.data[entity4srcBuffer[0][n]]);
                                                        }
                                                    }
                                                    catch (QueryExecutor.HandledException)
                                                    {
                                                        // A HandledException has already been reported, so
                                                        // it passes through unchanged and the outer catch
                                                        // does not report it again.
                                                        throw;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Any other exception, including one thrown by f, is
                                                        // reported once and wrapped. The outer catch then
                                                        // sees a HandledException and only rethrows it.
                                                        queryExecutor.HandleException(ex);
                                                        throw new QueryExecutor.HandledException(ex);
                                                    }
                                                    finally
                                                    {

                                                        // Join buffers are returned in reverse order of
                                                        // renting, before the outer finally returns the
                                                        // gather buffers.
                                                        queryExecutor.ReleaseJoinIdxBuffer(joinedIdBuffer2);
                                                        queryExecutor.ReleaseJoinIdxBuffer(joinedIdBuffer);
                                                        queryExecutor.ReleaseIdxBuffer(id2);
                                                        queryExecutor.ReleaseIdxBuffer(id1);

                                                        queryExecutor.ReleaseIDBuffer(temp);
                                                    }
                                                }
                                            }
                                            catch (QueryExecutor.HandledException)
                                            {
                                                // Lets exceptions that were already reported, such
                                                // as those wrapped by the inner catch, pass through
                                                // without a second report.
                                                throw;
                                            }
                                            catch (Exception ex)
                                            {
                                                // Covers failures in gathering or in renting the
                                                // join buffers, which happen outside the inner try.
                                                queryExecutor.HandleException(ex);
                                                throw new QueryExecutor.HandledException(ex);
                                            }
                                            finally
                                            {
                                                // Returns the ID buffers in reverse order of
                                                // renting; this also runs when the counts sum to
                                                // zero and the join phase is skipped.
                                                queryExecutor.ReleaseIDBuffer(idBuffer4);
                                                queryExecutor.ReleaseIDBuffer(idBuffer3);
                                                queryExecutor.ReleaseIDBuffer(idBuffer2);
                                                queryExecutor.ReleaseIDBuffer(idBuffer);

                                                // Each list is returned with the count it was rented
                                                // with: 2 for entity 3 and 1 for the others.
                                                queryExecutor.ReleaseIdxBufferList(entity4srcBuffer, 1);
                                                queryExecutor.ReleaseIdxBufferList(entity3srcBuffer, 2);
                                                queryExecutor.ReleaseIdxBufferList(entity2srcBuffer, 1);
                                                queryExecutor.ReleaseIdxBufferList(entity1srcBuffer, 1);
                                            }
                                        }

                                        /// <summary>
                                        /// Receives one joined tuple in entity order: each entity's
                                        /// id followed by ref access to its components in the table
                                        /// arrays, with entity 3's two components side by side.
                                        /// </summary>
                                        public delegate void Processor(ulong e1id,
                                        ref E1C1 e1c1,
                                        ulong e2id,
                                        ref E2C1 e2c1,
                                        ulong e3id,
                                        ref E3C1 e3c1,
                                        ref E3C2 e3c2,
                                        ulong e4id,
                                        ref E4C1 e4c1);
                                    }

                                    /// <summary>
                                    /// Builder stage that adds a fifth entity kind. It keeps the
                                    /// entity 4 stage, a function from entity 4's state to its
                                    /// table, and a key function on entity 4's component, which the
                                    /// five-entity Exec passes to FillReferences for the final
                                    /// join.
                                    /// </summary>
                                    public class Entity5JoinTo4By1<TS5> where TS5 : new()
                                    {
                                        public E4Components1c<E4C1> e4c;
                                        public Func<TS4, Table<E4C1>> joinTable;
                                        public Func<E4C1, ulong> key;
                                        public Entity5JoinTo4By1(E4Components1c<E4C1> e4c, Func<TS4, Table<E4C1>> joinTable, Func<E4C1, ulong> key)
                                        {
                                            this.e4c = e4c;
                                            this.joinTable = joinTable;
                                            this.key = key;
                                        }
                                        //chain method
                                        public E5Components1c<E5C1> Components<E5C1>(
                                    Func<TS5, Table<E5C1>> table1)
                        where E5C1 : IComponent, new()
                                        {
                                            // The new stage keeps this instance as its parent,
                                            // which is how Prepared and Exec later reach key and
                                            // every earlier stage.
                                            return new E5Components1c<E5C1>(this, table1);
                                        }

                                        /// <summary>
                                        /// Last builder stage. It holds the selector that turns a
                                        /// TS5 state into entity 5's component table, and it is the
                                        /// stage that Prepare hands to Prepared.
                                        /// </summary>
                                        public class E5Components1c<E5C1>
                                    where E5C1 : IComponent, new()
                                        {
                                            public Entity5JoinTo4By1<TS5> parent;
                                            public Func<TS5, Table<E5C1>> table1;
                                            public E5Components1c(Entity5JoinTo4By1<TS5> parent, Func<TS5, Table<E5C1>> table1)
                                            {
                                                this.parent = parent;
                                                this.table1 = table1;
                                            }

                                            /// <summary>
                                            /// Prepared keeps both the executor and this stage, so
                                            /// one prepared object can run Exec with different
                                            /// state objects on each call.
                                            /// </summary>
                                            public Prepared Prepare(QueryExecutor queryExecutor)
                                            {
                                                return new Prepared(queryExecutor, this);
                                            }

                                            /// <summary>
                                            /// Holds the per-query enumerators and id slots. The
                                            /// constructor allocates them once, and each Exec call
                                            /// rebinds them to the current tables.
                                            /// </summary>
                                            public class Prepared
                                            {
                                                public QueryExecutor queryExecutor;
                                                public E5Components1c<E5C1> e5c;

                                                /// <summary>
                                                /// For each entity N, eNiter and tablesNid have one
                                                /// slot per component table of that entity, and the
                                                /// typed enumerators fill the eNiter slots.
                                                /// GatherEntity receives each entity's pair of
                                                /// arrays.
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
                                                IEnumerator<int>[] e4iter;
                                                ulong[][] tables4id;
                                                IndexEnumerator<E4C1> e4c1iter;
                                                IEnumerator<int>[] e5iter;
                                                ulong[][] tables5id;
                                                IndexEnumerator<E5C1> e5c1iter;

                                                /// <summary>
                                                /// Allocates, for each entity, one enumerator per
                                                /// component table and stores it in that entity's
                                                /// enumerator array, so Exec only has to Reset them.
                                                /// </summary>
                                                public Prepared(QueryExecutor queryExecutor, E5Components1c<E5C1> e5c)
                                                {
                                                    this.queryExecutor = queryExecutor;
                                                    this.e5c = e5c;
                                                    var e4c = e5c.parent.e4c;
                                                    var e3c = e4c.parent.e3c;
                                                    var e2c = e3c.parent.e2c;
                                                    var e1c = e2c.parent.e1c;

                                                    // Entity 1 has one component table, so its arrays
                                                    // have length 1 and slot 0 holds its enumerator.
                                                    e1iter = new IEnumerator<int>[1];
                                                    tables1id = new ulong[1][];
                                                    e1c1iter = new IndexEnumerator<E1C1>();
                                                    e1iter[0] = e1c1iter;

                                                    e2iter = new IEnumerator<int>[1];
                                                    tables2id = new ulong[1][];
                                                    e2c1iter = new IndexEnumerator<E2C1>();
                                                    e2iter[0] = e2c1iter;

                                                    // Entity 3 has two component tables, so its arrays
                                                    // have length 2: slot 0 for E3C1 and slot 1 for
                                                    // E3C2, matching the two-column index list that Exec
                                                    // rents for it.
                                                    e3iter = new IEnumerator<int>[2];
                                                    tables3id = new ulong[2][];
                                                    e3c1iter = new IndexEnumerator<E3C1>();
                                                    e3iter[0] = e3c1iter;
                                                    e3c2iter = new IndexEnumerator<E3C2>();
                                                    e3iter[1] = e3c2iter;

                                                    e4iter = new IEnumerator<int>[1];
                                                    tables4id = new ulong[1][];
                                                    e4c1iter = new IndexEnumerator<E4C1>();
                                                    e4iter[0] = e4c1iter;
                                                    // Entity 5 follows the same one-slot layout as
                                                    // entities 1, 2 and 4.
                                                    e5iter = new IEnumerator<int>[1];
                                                    tables5id = new ulong[1][];
                                                    e5c1iter = new IndexEnumerator<E5C1>();
                                                    e5iter[0] = e5c1iter;

                                                    return;
                                                }

                                                /// <summary>
                                                /// Same flow as the four-entity Exec, plus a fourth
                                                /// join step in which entity 5 is matched on a key
                                                /// computed from entity 4's component. Tuples
                                                /// therefore grow to four columns before the last
                                                /// match supplies entity 5's index.
                                                /// </summary>
                                                public void Exec(TS1 ts1,
                                        TS2 ts2,
                                        TS3 ts3,
                                        TS4 ts4,
                                        TS5 ts5,
                                        Processor f)
                                                {
                                                    // Walks from the entity 5 stage back to entity 1's
                                                    // stage to reach each earlier stage's table
                                                    // selectors and key function.
                                                    var e4c = e5c.parent.e4c;
                                                    var e3c = e4c.parent.e3c;
                                                    var e2c = e3c.parent.e2c;
                                                    var e1c = e2c.parent.e1c;

                                                    Table<E1C1> table1;
                                                    table1 = e1c.table1(ts1);//(e)

                                                    tables1id[0] = table1.ids;
                                                    // Because e1iter[0] is this same enumerator,
                                                    // GatherEntity receives it already advanced by this
                                                    // MoveNext. An empty table ends the query before any
                                                    // buffer is rented.
                                                    e1c1iter.Reset(table1);
                                                    if (!e1c1iter.MoveNext())
                                                        return;

                                                    Table<E2C1> table2;
                                                    table2 = e2c.table1(ts2);//(e)

                                                    tables2id[0] = table2.ids;
                                                    e2c1iter.Reset(table2);
                                                    if (!e2c1iter.MoveNext())
                                                        return;

                                                    Table<E3C1> table3;
                                                    table3 = e3c.table1(ts3);//(e)

                                                    tables3id[0] = table3.ids;
                                                    e3c1iter.Reset(table3);
                                                    if (!e3c1iter.MoveNext())
                                                        return;
                                                    Table<E3C2> table4;
                                                    table4 = e3c.table2(ts3);//(e)

                                                    tables3id[1] = table4.ids;
                                                    e3c2iter.Reset(table4);
                                                    if (!e3c2iter.MoveNext())
                                                        return;

                                                    Table<E4C1> table5;
                                                    table5 = e4c.table1(ts4);//(e)

                                                    tables4id[0] = table5.ids;
                                                    e4c1iter.Reset(table5);
                                                    if (!e4c1iter.MoveNext())
                                                        return;

                                                    Table<E5C1> table6;
                                                    // Entity 5's table comes from ts5 through the
                                                    // selector passed to Components; as with the others,
                                                    // an empty table returns early.
                                                    table6 = e5c.table1(ts5);//(e)

                                                    tables5id[0] = table6.ids;
                                                    e5c1iter.Reset(table6);
                                                    if (!e5c1iter.MoveNext())
                                                        return;


                                                    // Five index lists and five ID buffers, one of each
                                                    // per entity, with two index columns for entity 3;
                                                    // each is released in the outer finally.
                                                    int[][] entity1srcBuffer = queryExecutor.GetIdxBufferList(1);
                                                    int[][] entity2srcBuffer = queryExecutor.GetIdxBufferList(1);
                                                    int[][] entity3srcBuffer = queryExecutor.GetIdxBufferList(2);
                                                    int[][] entity4srcBuffer = queryExecutor.GetIdxBufferList(1);
                                                    int[][] entity5srcBuffer = queryExecutor.GetIdxBufferList(1);
                                                    var idBuffer = queryExecutor.GetIDBuffer();
                                                    var idBuffer2 = queryExecutor.GetIDBuffer();
                                                    var idBuffer3 = queryExecutor.GetIDBuffer();
                                                    var idBuffer4 = queryExecutor.GetIDBuffer();
                                                    var idBuffer5 = queryExecutor.GetIDBuffer();
                                                    try
                                                    {
                                                        int count1, count2, count3, count4, count5;
                                                        count1 = QueryExecutor.GatherEntity(idBuffer, entity1srcBuffer, tables1id, e1iter);
                                                        count2 = QueryExecutor.GatherEntity(idBuffer2, entity2srcBuffer, tables2id, e2iter);
                                                        count3 = QueryExecutor.GatherEntity(idBuffer3, entity3srcBuffer, tables3id, e3iter);
                                                        count4 = QueryExecutor.GatherEntity(idBuffer4, entity4srcBuffer, tables4id, e4iter);
                                                        // Entity 5's ids land in idBuffer5, and its rows in
                                                        // table6 land in entity5srcBuffer[0].
                                                        count5 = QueryExecutor.GatherEntity(idBuffer5, entity5srcBuffer, tables5id, e5iter);
                                                        // Runs the join phase when the five counts sum above
                                                        // zero.
                                                        if (count1 + count2 + count3 + count4 + count5 > 0)
                                                        {
                                                            var temp = queryExecutor.GetIDBuffer();
                                                            var id1 = queryExecutor.GetIdxBuffer();
                                                            var id2 = queryExecutor.GetIdxBuffer();
                                                            var joinedIdBuffer = queryExecutor.GetJoinIdxBuffer();
                                                            var joinedIdBuffer2 = queryExecutor.GetJoinIdxBuffer();
                                                            try
                                                            {
                                                                int count;
                                                                // Seeds tuple rows with entity 1's gathered indexes,
                                                                // as in the four-entity Exec.
                                                                for (int i = 0; i < count1; i++)
                                                                    joinedIdBuffer[i, 0] = i;

                                                                queryExecutor.FillReferences(temp,
                                                                    count1,
                                                                    joinedIdBuffer,
                                                                    joinedIdBuffer2,
                                                                    0,
                                                                    table1.data,
                                                                    entity1srcBuffer[0],
                                                                    e2c.parent.key,
                                                                    1);

                                                                count = QueryExecutor.Join(temp, count1, idBuffer2, count2, id1, id2);

                                                                for (int i = 0; i < count; i++)
                                                                {
                                                                    var j = id1[i];
                                                                    joinedIdBuffer[i, 0] = joinedIdBuffer2[j, 0];
                                                                    joinedIdBuffer[i, 1] = id2[i];
                                                                }

                                                                queryExecutor.FillReferences(temp,
                                                                    count,
                                                                    joinedIdBuffer,
                                                                    joinedIdBuffer2,
                                                                    1,
                                                                    table2.data,
                                                                    entity2srcBuffer[0],
                                                                    e3c.parent.key,
                                                                    2);

                                                                count = QueryExecutor.Join(temp, count, idBuffer3, count3, id1, id2);

                                                                for (int i = 0; i < count; i++)
                                                                {
                                                                    var j = id1[i];
                                                                    joinedIdBuffer[i, 0] = joinedIdBuffer2[j, 0];
                                                                    joinedIdBuffer[i, 1] = joinedIdBuffer2[j, 1];
                                                                    joinedIdBuffer[i, 2] = id2[i];
                                                                }

                                                                // Entity 4 is keyed from column 0, entity 1's
                                                                // component, exactly as in the four-entity Exec.
                                                                queryExecutor.FillReferences(temp,
                                                                    count,
                                                                    joinedIdBuffer,
                                                                    joinedIdBuffer2,
                                                                    0,
                                                                    table1.data,
                                                                    entity1srcBuffer[0],
                                                                    e4c.parent.key,
                                                                    3);

                                                                count = QueryExecutor.Join(temp, count, idBuffer4, count4, id1, id2);

                                                                // Unlike the four-entity Exec, the entity 4 match is
                                                                // written back into joinedIdBuffer as column 3, so
                                                                // the next step can take its key from entity 4.
                                                                for (int i = 0; i < count; i++)
                                                                {
                                                                    var j = id1[i];
                                                                    joinedIdBuffer[i, 0] = joinedIdBuffer2[j, 0];
                                                                    joinedIdBuffer[i, 1] = joinedIdBuffer2[j, 1];
                                                                    joinedIdBuffer[i, 2] = joinedIdBuffer2[j, 2];
                                                                    joinedIdBuffer[i, 3] = id2[i];
                                                                }

                                                                // The fourth step keys from column 3, entity 4's
                                                                // component in table5 at entity4srcBuffer[0],
                                                                // through Entity5JoinTo4By1.key, with four columns
                                                                // filled.
                                                                queryExecutor.FillReferences(temp,
                                                                    count,
                                                                    joinedIdBuffer,
                                                                    joinedIdBuffer2,
                                                                    3,
                                                                    table5.data,
                                                                    entity4srcBuffer[0],
                                                                    e5c.parent.key,
                                                                    4);

                                                                // Matches those keys against entity 5's count5
                                                                // gathered ids; each reported pair yields one
                                                                // callback.
                                                                count = QueryExecutor.Join(temp, count, idBuffer5, count5, id1, id2);

                                                                for (int i = 0; i < count; i++)
                                                                {
                                                                    // k, l, m and n come from the matched four-column
                                                                    // row; p is entity 5's index taken from id2.
                                                                    var i1 = id1[i];
                                                                    var k = joinedIdBuffer2[i1, 0];
                                                                    var l = joinedIdBuffer2[i1, 1];
                                                                    var m = joinedIdBuffer2[i1, 2];
                                                                    var n = joinedIdBuffer2[i1, 3];
                                                                    var p = id2[i];

                                                                    // table6 is entity 5's component table; as for the
                                                                    // other entities, f gets a ref into its data at the
                                                                    // gathered row.
                                                                    f(idBuffer[k], ref table1.data[entity1srcBuffer[0][k]],
                                                                      idBuffer2[l], ref table2.data[entity2srcBuffer[0][l]],
                                                                      idBuffer3[m], ref table3.data[entity3srcBuffer[0][m]], ref table4.data[entity3srcBuffer[1][m]],
                                                                      idBuffer4[n], ref table5.data[entity4srcBuffer[0][n]],
                                                                      idBuffer5[p], ref table6.data[entity5srcBuffer[0][p]]);
                                                                }
                                                            }
                                                            catch (QueryExecutor.HandledException)
                                                            {
                                                                // Already reported, so it is rethrown without
                                                                // another report.
                                                                throw;
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // Reports the failure once and wraps it, so the
                                                                // outer catch only rethrows.
                                                                queryExecutor.HandleException(ex);
                                                                throw new QueryExecutor.HandledException(ex);
                                                            }
                                                            finally
                                                            {

                                                                // Join buffers go back before the gather buffers
                                                                // that the outer finally returns.
                                                                queryExecutor.ReleaseJoinIdxBuffer(joinedIdBuffer2);
                                                                queryExecutor.ReleaseJoinIdxBuffer(joinedIdBuffer);
                                                                queryExecutor.ReleaseIdxBuffer(id2);
                                                                queryExecutor.ReleaseIdxBuffer(id1);

                                                                queryExecutor.ReleaseIDBuffer(temp);
                                                            }
                                                        }
                                                    }
                                                    catch (QueryExecutor.HandledException)
                                                    {
                                                        throw;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Covers failures during gathering or while renting
                                                        // the join buffers.
                                                        queryExecutor.HandleException(ex);
                                                        throw new QueryExecutor.HandledException(ex);
                                                    }
                                                    finally
                                                    {
                                                        // Returns the five ID buffers in reverse order of
                                                        // renting.
                                                        queryExecutor.ReleaseIDBuffer(idBuffer5);
                                                        queryExecutor.ReleaseIDBuffer(idBuffer4);
                                                        queryExecutor.ReleaseIDBuffer(idBuffer3);
                                                        queryExecutor.ReleaseIDBuffer(idBuffer2);
                                                        queryExecutor.ReleaseIDBuffer(idBuffer);

                                                        // Counts match the rent calls: 2 for entity 3, 1 for
                                                        // every other entity.
                                                        queryExecutor.ReleaseIdxBufferList(entity5srcBuffer, 1);
                                                        queryExecutor.ReleaseIdxBufferList(entity4srcBuffer, 1);
                                                        queryExecutor.ReleaseIdxBufferList(entity3srcBuffer, 2);
                                                        queryExecutor.ReleaseIdxBufferList(entity2srcBuffer, 1);
                                                        queryExecutor.ReleaseIdxBufferList(entity1srcBuffer, 1);
                                                    }
                                                }

                                                /// <summary>
                                                /// Eleven parameters in entity order, five ids and
                                                /// six component refs, with entity 3 contributing two
                                                /// components.
                                                /// </summary>
                                                public delegate void Processor(ulong e1id,
                                        ref E1C1 e1c1,
                                        ulong e2id,
                                        ref E2C1 e2c1,
                                        ulong e3id,
                                        ref E3C1 e3c1,
                                        ref E3C2 e3c2,
                                        ulong e4id,
                                        ref E4C1 e4c1,
                                        ulong e5id,
                                        ref E5C1 e5c1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        }

                            public partial class Entity3JoinTo2ByID<TS3> where TS3 : new()
                            {
                                /// <summary>
                                /// The entity 2 stage that this stage extends; Prepared walks from
                                /// e2c to e2c.parent.e1c to reach entity 1's stage.
                                /// </summary>
                                public E2Components1c<E2C1> e2c;
                                public Entity3JoinTo2ByID(E2Components1c<E2C1> e2c)
                                {
                                    // Keeps only the parent stage; the component table selectors
                                    // arrive through the Components overloads.
                                    this.e2c = e2c;
                                }
                                //chain method
                                public E3Components1c<E3C1> Components<E3C1>(
                                    Func<TS3, Table<E3C1>> table1)
                                where E3C1 : IComponent, new()
                                {
                                    // Single-component overload; the new stage gets this instance
                                    // as its parent.
                                    return new E3Components1c<E3C1>(this, table1);
                                }

                                public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(
                                    Func<TS3, Table<E3C1>> table1,
                                    Func<TS3, Table<E3C2>> table2)
                                where E3C1 : IComponent, new()
                                where E3C2 : IComponent, new()
                                {
                                    // Two-component overload that builds E3Components2cc; both of
                                    // its selectors take the same TS3 state.
                                    return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
                                }

                                public partial class E3Components1c<E3C1>
                                    where E3C1 : IComponent, new()
                                {
                                    /// <summary>
                                    /// Parent link used by Prepared to reach the entity 2 and
                                    /// entity 1 stages.
                                    /// </summary>
                                    public Entity3JoinTo2ByID<TS3> parent;
                                    public Func<TS3, Table<E3C1>> table1;
                                    public E3Components1c(Entity3JoinTo2ByID<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                    {
                                        this.parent = parent;
                                        this.table1 = table1;
                                    }

                                    /// <summary>
                                    /// Binds this stage to the executor whose buffers the prepared
                                    /// query uses.
                                    /// </summary>
                                    public Prepared Prepare(QueryExecutor queryExecutor)
                                    {
                                        return new Prepared(queryExecutor, this);
                                    }

                                    public partial class Prepared
                                    {
                                        public QueryExecutor queryExecutor;
                                        public E3Components1c<E3C1> e3c;

                                        /// <summary>
                                        /// One slot per component table for each of the three
                                        /// entities, each holding the enumerator that walks that
                                        /// table.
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

                                        /// <summary>
                                        /// Walks the parent chain from entity 3 back to entity 1,
                                        /// then allocates one single-slot enumerator array and id
                                        /// array per entity, since each of the three entities here
                                        /// has one component table.
                                        /// </summary>
                                        public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                        {
                                            this.queryExecutor = queryExecutor;
                                            this.e3c = e3c;
                                            var e2c = e3c.parent.e2c;
                                            var e1c = e2c.parent.e1c;

                                            // Entity 1 gets a one-slot array whose slot holds its
                                            // enumerator.
                                            e1iter = new IEnumerator<int>[1];
                                            tables1id = new ulong[1][];
                                            e1c1iter = new IndexEnumerator<E1C1>();
                                            e1iter[0] = e1c1iter;

                                            e2iter = new IEnumerator<int>[1];
                                            tables2id = new ulong[1][];
                                            e2c1iter = new IndexEnumerator<E2C1>();
                                            e2iter[0] = e2c1iter;

                                            // Entity 3 has a single component in this chain, so
                                            // its arrays have length 1, unlike the two-slot layout
                                            // used by E3Components2cc.
                                            e3iter = new IEnumerator<int>[1];
                                            tables3id = new ulong[1][];
                                            e3c1iter = new IndexEnumerator<E3C1>();
                                            e3iter[0] = e3c1iter;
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
