/*
 * Builds and runs joined entity queries over component tables. Each nested level stores delegates
 * that pick its tables out of a caller-supplied state object, and its Prepared class turns those
 * delegates into reusable index enumerators. Exec fetches the tables and probes every enumerator,
 * returning before any buffer is rented if a table yields nothing. It then gathers the remaining
 * rows into pooled id and index buffers from the shared QueryExecutor, pairs them through
 * FillReferences and QueryExecutor.Join using a key delegate applied to entity 1's component data,
 * and passes each match by reference to a Processor callback. Three-entity queries run that
 * pairing twice, and every rented buffer is returned in a finally block.
 */
using System;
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
                public partial class Entity2JoinTo1By1<TS2>
                    where TS2 : new()
                {
                    public partial class E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                        where E2C5 : IComponent, new()
                    {
                        /// <summary>
                        /// Executable form of a query that joins entity 1 (one component) to entity
                        /// 2 (five components). The constructor creates one enumerator per
                        /// component table, and each Exec resets them. The instance can be reused
                        /// across calls, but every Exec overwrites its fields.
                        /// </summary>
                        public class Prepared
                        {
                            /// <summary>
                            /// Pool that lends out and takes back every scratch buffer Exec uses;
                            /// exceptions are also reported to it through HandleException.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            /// <summary>
                            /// Query description. Exec reads the table delegates from it and
                            /// reaches entity 1's description and the join key through its parent.
                            /// </summary>
                            public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c;
                            /// <summary>
                            /// Enumerators over entity 1's tables, in the same slot order as
                            /// tables1id. GatherEntity receives both arrays together, so slot k of
                            /// each must refer to the same table.
                            /// </summary>
                            private IEnumerator<int>[] e1iter = new IEnumerator<int>[1];
                            /// <summary>
                            /// Id arrays of entity 1's tables, refilled at the start of each Exec
                            /// from the tables just fetched.
                            /// </summary>
                            private ulong[][] tables1id = new ulong[1][];
                            /// <summary>
                            /// Same object as e1iter[0], kept typed so that Reset can be given a
                            /// Table&lt;E1C1&gt; directly.
                            /// </summary>
                            private IndexEnumerator<E1C1> e1c1iter;
                            /// <summary>
                            /// Five slots, one per entity-2 component. Slot k pairs with
                            /// tables2id[k] here and with q_2[k] in Exec, and q_2[k] is what
                            /// indexes the k-th table's data.
                            /// </summary>
                            private IEnumerator<int>[] e2iter = new IEnumerator<int>[5];
                            private ulong[][] tables2id = new ulong[5][];
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;
                            private IndexEnumerator<E2C4> e2c4iter;
                            private IndexEnumerator<E2C5> e2c5iter;

                            /// <summary>
                            /// Creates each enumerator and stores it both in its typed field and in
                            /// its slot. The slot index decides which q_2 list and which table data
                            /// later line up.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;

                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;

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
                            /// Runs the query against the tables selected from ts1 and ts2 and
                            /// calls f once per matched pair of entity-1 and entity-2 rows. The
                            /// arguments are references into the table data arrays, so writes made
                            /// by f land in the tables themselves.
                            /// </summary>
                            public void Exec(
                                TS1 ts1, TS2 ts2,
                                Processor f)
                            {
                                var e1c = e2c.parent.e1c;

                                // Fetches the table, records its ids, then resets and advances its
                                // enumerator once. If the table has no element the call ends here,
                                // before anything is rented, so these early returns need no
                                // cleanup. The enumerators reach GatherEntity already positioned
                                // on their first element.
                                var table1 = e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext()) return;

                                // The five entity-2 tables follow the same fetch, record, reset
                                // and probe pattern in slot order 0 to 4, and each can end the
                                // call on its own.
                                var table2_1 = e2c.table1(ts2);
                                tables2id[0] = table2_1.ids;
                                e2c1iter.Reset(table2_1);
                                if (!e2c1iter.MoveNext()) return;
                                var table2_2 = e2c.table2(ts2);
                                tables2id[1] = table2_2.ids;
                                e2c2iter.Reset(table2_2);
                                if (!e2c2iter.MoveNext()) return;
                                var table2_3 = e2c.table3(ts2);
                                tables2id[2] = table2_3.ids;
                                e2c3iter.Reset(table2_3);
                                if (!e2c3iter.MoveNext()) return;
                                var table2_4 = e2c.table4(ts2);
                                tables2id[3] = table2_4.ids;
                                e2c4iter.Reset(table2_4);
                                if (!e2c4iter.MoveNext()) return;
                                var table2_5 = e2c.table5(ts2);
                                tables2id[4] = table2_5.ids;
                                e2c5iter.Reset(table2_5);
                                if (!e2c5iter.MoveNext()) return;

                                // q_1 and q_2 hold one index list per component table; their
                                // lengths, 1 and 5, come from the slot arrays. ids1 and ids2
                                // receive the gathered entity ids. All four are rented before the
                                // try, and the outer finally returns each of them.
                                var q_1 = queryExecutor.GetIdxBufferList(e1iter.Length);
                                var q_2 = queryExecutor.GetIdxBufferList(e2iter.Length);
                                var ids1 = queryExecutor.GetIDBuffer();
                                var ids2 = queryExecutor.GetIDBuffer();

                                try
                                {
                                    // GatherEntity fills ids with the entities it collects and
                                    // returns how many it collected. It also fills q so that
                                    // q[k][j] is the position, in table k's data, of collected
                                    // entity j. The callback arguments below rely on that layout,
                                    // for example table2_3.data[q_2[2][line2]].
                                    var count1 = QueryExecutor.GatherEntity(ids1, q_1, tables1id, e1iter);
                                    var count2 = QueryExecutor.GatherEntity(ids2, q_2, tables2id, e2iter);

                                    // The join runs when either side gathered at least one entity.
                                    // Its own buffers are rented and released entirely inside this
                                    // branch.
                                    if (count1 + count2 > 0)
                                    {
                                        var joinIds = queryExecutor.GetIDBuffer();
                                        var joinLine1 = queryExecutor.GetIdxBuffer();
                                        var joinLine2 = queryExecutor.GetIdxBuffer();
                                        var idxbuf = queryExecutor.GetJoinIdxBuffer();
                                        var idxbuf2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            int i;
                                            // Seeds column 0 of idxbuf with identity rows, so row
                                            // i points at gathered entity-1 position i. For
                                            // example, with count1 = 3 the rows are 0, 1 and 2.
                                            for (i = 0; i < count1; ++i) idxbuf[i, 0] = i;
                                            // Passes FillReferences the seeded rows, entity 1's
                                            // component data reached through q_1[0], and the key
                                            // held by the Entity2JoinTo1By1 parent. It writes
                                            // joinIds and idxbuf2, and the loop below reads
                                            // idxbuf2[line, 0] as an entity-1 position. The
                                            // trailing 1 matches the single filled column per
                                            // idxbuf row.
                                            queryExecutor.FillReferences(joinIds, count1, idxbuf, idxbuf2, 0, table1.data, q_1[0], e2c.parent.key, 1);
                                            // Join matches the first count1 entries of joinIds
                                            // against the first count2 entries of ids2 and returns
                                            // the number of matches. For match i, joinLine1[i] is
                                            // a row of joinIds and idxbuf2, and joinLine2[i] is a
                                            // position in ids2 and q_2.
                                            var joinCount = QueryExecutor.Join(joinIds, count1, ids2, count2, joinLine1, joinLine2);

                                            for (i = 0; i < joinCount; ++i)
                                            {
                                                var line1 = joinLine1[i];
                                                // Maps the match back through idxbuf2 to an entity-1
                                                // position. For example, if joinLine1[i] = 2 and
                                                // idxbuf2[2, 0] = 1, the callback receives ids1[1]
                                                // and table1.data[q_1[0][1]].
                                                var i_1 = idxbuf2[line1, 0];
                                                var line2 = joinLine2[i];
                                                // Entity-2 arguments use line2 directly, because
                                                // Join reports positions in the same order
                                                // GatherEntity filled ids2 and q_2.
                                                f(
                                                    ids1[i_1], ref table1.data[q_1[0][i_1]],
                                                    ids2[line2], ref table2_1.data[q_2[0][line2]], ref table2_2.data[q_2[1][line2]], ref table2_3.data[q_2[2][line2]], ref table2_4.data[q_2[3][line2]], ref table2_5.data[q_2[4][line2]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Any other exception is reported to the executor and
                                            // then wrapped. The HandledException clause above,
                                            // here and in the outer try, lets an already wrapped
                                            // exception through without reporting it a second
                                            // time.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Returns the join buffers to the pool in reverse
                                            // order of renting, whether the body succeeded or
                                            // threw.
                                            queryExecutor.ReleaseJoinIdxBuffer(idxbuf2);
                                            queryExecutor.ReleaseJoinIdxBuffer(idxbuf);
                                            queryExecutor.ReleaseIdxBuffer(joinLine2);
                                            queryExecutor.ReleaseIdxBuffer(joinLine1);
                                            queryExecutor.ReleaseIDBuffer(joinIds);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e)
                                {
                                    // Catches failures from GatherEntity, and anything else the
                                    // inner handler did not already wrap.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // The counts 5 and 1 match the lengths q_2 and q_1 were rented
                                    // with.
                                    queryExecutor.ReleaseIDBuffer(ids2);
                                    queryExecutor.ReleaseIDBuffer(ids1);
                                    queryExecutor.ReleaseIdxBufferList(q_2, 5);
                                    queryExecutor.ReleaseIdxBufferList(q_1, 1);
                                }
                            }
                            /// <summary>
                            /// Callback shape: each entity's id followed by ref access to its
                            /// components, in the order the tables were declared.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5);
                        }
                    }

                    public partial class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Back link that Prepared uses to reach entity 1's description and the
                        /// join key.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2> parent;
                        /// <summary>
                        /// Picks entity 2's only component table out of the per-call state object.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;

                        public E2Components1c(Entity2JoinTo1By1<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        /// <summary>
                        /// Creates the reusable executable form, bound to the given executor.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Extends the query with a third entity whose join value comes from entity
                        /// 1's component E1C1 via key; joinTable selects that component's table
                        /// from the TS1 state.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> JoinTo1<TS3>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) where TS3 : new()
                        {
                            return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Extends the query with a third entity whose join value comes from entity
                        /// 2's component E2C1 via key; joinTable selects that table from the TS2
                        /// state.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> Join<TS3>(Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key) where TS3 : new()
                        {
                            return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Extends the query with a third entity, given only the TS3 state type and
                        /// no key delegate or table selector.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> Join<TS3>() where TS3 : new()
                        {
                            return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3>(this);
                        }

                        /// <summary>
                        /// Same pipeline as the five-component Prepared, but with one table per
                        /// entity, so every slot array has length 1.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;
                            private IEnumerator<int>[] e1iter = new IEnumerator<int>[1];
                            private ulong[][] tables1id = new ulong[1][];
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IEnumerator<int>[] e2iter = new IEnumerator<int>[1];
                            private ulong[][] tables2id = new ulong[1][];
                            private IndexEnumerator<E2C1> e2c1iter;

                            public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;

                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;

                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// Calls f once per matched pair of entity-1 and entity-2 rows, passing
                            /// references into both tables' data.
                            /// </summary>
                            public void Exec(
                                TS1 ts1, TS2 ts2,
                                Processor f)
                            {
                                var e1c = e2c.parent.e1c;

                                var table1 = e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                // An empty table on either side ends the call before any buffer is
                                // rented.
                                if (!e1c1iter.MoveNext()) return;

                                var table2 = e2c.table1(ts2);
                                tables2id[0] = table2.ids;
                                e2c1iter.Reset(table2);
                                if (!e2c1iter.MoveNext()) return;

                                var q_1 = queryExecutor.GetIdxBufferList(e1iter.Length);
                                var q_2 = queryExecutor.GetIdxBufferList(e2iter.Length);
                                var ids1 = queryExecutor.GetIDBuffer();
                                var ids2 = queryExecutor.GetIDBuffer();

                                try
                                {
                                    var count1 = QueryExecutor.GatherEntity(ids1, q_1, tables1id, e1iter);
                                    var count2 = QueryExecutor.GatherEntity(ids2, q_2, tables2id, e2iter);

                                    if (count1 + count2 > 0)
                                    {
                                        var joinIds = queryExecutor.GetIDBuffer();
                                        var joinLine1 = queryExecutor.GetIdxBuffer();
                                        var joinLine2 = queryExecutor.GetIdxBuffer();
                                        var idxbuf = queryExecutor.GetJoinIdxBuffer();
                                        var idxbuf2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            int i;
                                            for (i = 0; i < count1; ++i) idxbuf[i, 0] = i;
                                            // Same pairing as the five-component form: idxbuf2 row
                                            // line1, column 0, leads back to entity 1's gathered
                                            // position, and joinLine2 indexes ids2 and q_2
                                            // directly.
                                            queryExecutor.FillReferences(joinIds, count1, idxbuf, idxbuf2, 0, table1.data, q_1[0], e2c.parent.key, 1);
                                            var joinCount = QueryExecutor.Join(joinIds, count1, ids2, count2, joinLine1, joinLine2);

                                            for (i = 0; i < joinCount; ++i)
                                            {
                                                var line1 = joinLine1[i];
                                                var i_1 = idxbuf2[line1, 0];
                                                var line2 = joinLine2[i];
                                                f(
                                                    ids1[i_1], ref table1.data[q_1[0][i_1]],
                                                    ids2[line2], ref table2.data[q_2[0][line2]]);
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
                                            queryExecutor.ReleaseJoinIdxBuffer(idxbuf2);
                                            queryExecutor.ReleaseJoinIdxBuffer(idxbuf);
                                            queryExecutor.ReleaseIdxBuffer(joinLine2);
                                            queryExecutor.ReleaseIdxBuffer(joinLine1);
                                            queryExecutor.ReleaseIDBuffer(joinIds);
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
                                    queryExecutor.ReleaseIDBuffer(ids2);
                                    queryExecutor.ReleaseIDBuffer(ids1);
                                    // Both lists were rented with length 1.
                                    queryExecutor.ReleaseIdxBufferList(q_2, 1);
                                    queryExecutor.ReleaseIdxBufferList(q_1, 1);
                                }
                            }
                            /// <summary>
                            /// Callback receives each id followed by a reference to that entity's
                            /// single component.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);
                        }

                        public partial class Entity3JoinTo1By1<TS3>
                            where TS3 : new()
                        {
                            /// <summary>
                            /// The entity-2 level this third entity hangs off; Prepared reaches
                            /// entities 2 and 1 through it.
                            /// </summary>
                            public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c;
                            public Func<TS1, Table<E1C1>> joinTable;
                            /// <summary>
                            /// Reads the join value from an entity-1 component.
                            /// E3Components2cf.Prepared passes it to the second FillReferences call
                            /// together with entity 1's data.
                            /// </summary>
                            public Func<E1C1, ulong> key;
                            public Entity3JoinTo1By1(Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Third entity with two components, where the second is narrowed by
                            /// filter2.
                            /// </summary>
                            public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components2cf<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<E3C2, bool> filter2) where E3C1 : IComponent, new() where E3C2 : IComponent, new()
                            {
                                return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components2cf<E3C1, E3C2>(this, table1, table2, filter2);
                            }
                            /// <summary>
                            /// Third entity with two unfiltered components.
                            /// </summary>
                            public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new()
                            {
                                return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }
                            /// <summary>
                            /// Third entity with a single component.
                            /// </summary>
                            public Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new()
                            {
                                return new Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>(this, table1);
                            }

                            public partial class E3Components2cf<E3C1, E3C2>
                                where E3C1 : IComponent, new()
                                where E3C2 : IComponent, new()
                            {
                                public Entity3JoinTo1By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                /// <summary>
                                /// Predicate on the second component; Prepared builds the
                                /// FilteredIndexEnumerator for E3C2 from it.
                                /// </summary>
                                public Func<E3C2, bool> filter2;

                                public E3Components2cf(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2, Func<E3C2, bool> filter2)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                    this.filter2 = filter2;
                                }

                                public Entity3JoinTo1By1<TS3>.E3Components2cf<E3C1, E3C2>.Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Entity3JoinTo1By1<TS3>.E3Components2cf<E3C1, E3C2>.Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Executable three-entity join. It pairs entity 1 with entity 2,
                                /// then pairs that result with entity 3, and both steps read their
                                /// keys against entity 1's component data.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components2cf<E3C1, E3C2> e3c;
                                    private IEnumerator<int>[] e1iter = new IEnumerator<int>[1];
                                    private ulong[][] tables1id = new ulong[1][];
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private IEnumerator<int>[] e2iter = new IEnumerator<int>[1];
                                    private ulong[][] tables2id = new ulong[1][];
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    /// <summary>
                                    /// Two slots for entity 3: slot 0 is a plain enumerator and
                                    /// slot 1 the filtered one. Slot order decides which q_3 list
                                    /// each table's data is read through.
                                    /// </summary>
                                    private IEnumerator<int>[] e3iter = new IEnumerator<int>[2];
                                    private ulong[][] tables3id = new ulong[2][];
                                    private IndexEnumerator<E3C1> e3c1iter;
                                    /// <summary>
                                    /// Kept typed so Reset can receive Table&lt;E3C2&gt;; the
                                    /// filter is supplied when the enumerator is built.
                                    /// </summary>
                                    private FilteredIndexEnumerator<E3C2> e3c2iter;

                                    public Prepared(QueryExecutor queryExecutor, E3Components2cf<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;

                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;

                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        // filter2 is read from e3c once, when this Prepared is
                                        // built. A later change to e3c.filter2 therefore does not
                                        // reach this instance.
                                        e3c2iter = new FilteredIndexEnumerator<E3C2>(e3c.filter2);
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Calls f once per matching triple of rows from the three
                                    /// entities, with references into each table's data.
                                    /// </summary>
                                    public void Exec(
                                        TS1 ts1, TS2 ts2, TS3 ts3,
                                        Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;

                                        var table2_1 = e2c.table1(ts2);
                                        tables2id[0] = table2_1.ids;
                                        e2c1iter.Reset(table2_1);
                                        if (!e2c1iter.MoveNext()) return;

                                        var table3_1 = e3c.table1(ts3);
                                        tables3id[0] = table3_1.ids;
                                        e3c1iter.Reset(table3_1);
                                        if (!e3c1iter.MoveNext()) return;
                                        var table3_2 = e3c.table2(ts3);
                                        tables3id[1] = table3_2.ids;
                                        e3c2iter.Reset(table3_2);
                                        // All four tables must yield a first element before
                                        // anything is rented. For E3C2, that first element comes
                                        // through the filtered enumerator.
                                        if (!e3c2iter.MoveNext()) return;

                                        var q_1 = queryExecutor.GetIdxBufferList(e1iter.Length);
                                        var q_2 = queryExecutor.GetIdxBufferList(e2iter.Length);
                                        // q_3 holds two index lists, one per entity-3 table, to
                                        // match e3iter.
                                        var q_3 = queryExecutor.GetIdxBufferList(e3iter.Length);
                                        var ids1 = queryExecutor.GetIDBuffer();
                                        var ids2 = queryExecutor.GetIDBuffer();
                                        var ids3 = queryExecutor.GetIDBuffer();

                                        try
                                        {
                                            var count1 = QueryExecutor.GatherEntity(ids1, q_1, tables1id, e1iter);
                                            var count2 = QueryExecutor.GatherEntity(ids2, q_2, tables2id, e2iter);
                                            // The three gathers are independent; each fills its
                                            // own ids and q buffers from its own slot arrays.
                                            var count3 = QueryExecutor.GatherEntity(ids3, q_3, tables3id, e3iter);

                                            if (count1 + count2 + count3 > 0)
                                            {
                                                var joinIds = queryExecutor.GetIDBuffer();
                                                var joinLine1 = queryExecutor.GetIdxBuffer();
                                                var joinLine2 = queryExecutor.GetIdxBuffer();
                                                var idxbuf = queryExecutor.GetJoinIdxBuffer();
                                                var idxbuf2 = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    int i;
                                                    // The first pairing is identical to the two-entity
                                                    // query: identity rows, then FillReferences with the
                                                    // entity-2 key, then Join against ids2.
                                                    for (i = 0; i < count1; ++i) idxbuf[i, 0] = i;
                                                    queryExecutor.FillReferences(joinIds, count1, idxbuf, idxbuf2, 0, table1.data, q_1[0], e2c.parent.key, 1);
                                                    var joinCount = QueryExecutor.Join(joinIds, count1, ids2, count2, joinLine1, joinLine2);

                                                    // Rewrites idxbuf so row i describes the i-th
                                                    // entity-1/entity-2 match: column 0 holds the
                                                    // entity-1 position taken from idxbuf2, and column 1
                                                    // the entity-2 position. For example, joinLine1[0] =
                                                    // 2, idxbuf2[2, 0] = 1 and joinLine2[0] = 4 give row
                                                    // 0 = (1, 4). This must finish before the second
                                                    // Join, which overwrites joinLine1 and joinLine2.
                                                    for (i = 0; i < joinCount; ++i)
                                                    {
                                                        idxbuf[i, 0] = idxbuf2[joinLine1[i], 0];
                                                        idxbuf[i, 1] = joinLine2[i];
                                                    }
                                                    // now join with third
                                                    queryExecutor.FillReferences(joinIds, joinCount, idxbuf, idxbuf2, 0, table1.data, q_1[0], e3c.parent.key, 2);
                                                    // Second pairing. FillReferences, just above,
                                                    // rebuilt joinIds and idxbuf2 from the joinCount
                                                    // match rows, using the entity-3 key and two filled
                                                    // columns per row; Join now matches them against
                                                    // ids3.
                                                    var joinCount2 = QueryExecutor.Join(joinIds, joinCount, ids3, count3, joinLine1, joinLine2);
                                                    for (i = 0; i < joinCount2; ++i)
                                                    {
                                                        var line1 = joinLine1[i];
                                                        // Row line1 of idxbuf2 now carries both earlier
                                                        // positions: column 0 indexes ids1 and q_1, and
                                                        // column 1 indexes ids2 and q_2.
                                                        var i_1 = idxbuf2[line1, 0];
                                                        var i_2 = idxbuf2[line1, 1];
                                                        var line2 = joinLine2[i];
                                                        // line2 indexes ids3 and both q_3 lists directly, so
                                                        // table3_1 and table3_2 are read for the same
                                                        // entity.
                                                        f(
                                                                ids1[i_1], ref table1.data[q_1[0][i_1]],
                                                                ids2[i_2], ref table2_1.data[q_2[0][i_2]],
                                                                ids3[line2], ref table3_1.data[q_3[0][line2]], ref table3_2.data[q_3[1][line2]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // Reports and wraps any exception not already
                                                    // wrapped, so the outer handler passes it through
                                                    // unchanged.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Returns the join buffers in reverse order of
                                                    // renting, on success and failure alike.
                                                    queryExecutor.ReleaseJoinIdxBuffer(idxbuf2);
                                                    queryExecutor.ReleaseJoinIdxBuffer(idxbuf);
                                                    queryExecutor.ReleaseIdxBuffer(joinLine2);
                                                    queryExecutor.ReleaseIdxBuffer(joinLine1);
                                                    queryExecutor.ReleaseIDBuffer(joinIds);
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
                                            // Released in reverse order of renting; the counts 2,
                                            // 1 and 1 match the lengths the lists were rented
                                            // with.
                                            queryExecutor.ReleaseIDBuffer(ids3);
                                            queryExecutor.ReleaseIDBuffer(ids2);
                                            queryExecutor.ReleaseIDBuffer(ids1);
                                            queryExecutor.ReleaseIdxBufferList(q_3, 2);
                                            queryExecutor.ReleaseIdxBufferList(q_2, 1);
                                            queryExecutor.ReleaseIdxBufferList(q_1, 1);
                                        }
                                    }
                                    /// <summary>
                                    /// Callback receives the three ids, each followed by references
                                    /// to that entity's components in declaration order.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
                                }
                            }
                            public partial class E3Components2cc<E3C1, E3C2>
                                where E3C1 : IComponent, new()
                                where E3C2 : IComponent, new()
                            {
                                /// <summary>
                                /// Same shape as E3Components2cf without a predicate; both entity-3
                                /// tables get plain IndexEnumerators.
                                /// </summary>
                                public Entity3JoinTo1By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;

                                /// <summary>
                                /// Stores the parent link and the two table selectors.
                                /// </summary>
                                public E3Components2cc(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Creates the reusable executable form for this unfiltered
                                /// three-entity query.
                                /// </summary>
                                public Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Entity3JoinTo1By1<TS3>.E3Components2cc<E3C1, E3C2>.Prepared(queryExecutor, this);
                                }

                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Pool that lends out the scratch buffers for this query.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    public E3Components2cc<E3C1, E3C2> e3c;
                                    /// <summary>
                                    /// Slot arrays with the same layout as the filtered variant:
                                    /// one table for entity 1, one for entity 2 and two for entity
                                    /// 3.
                                    /// </summary>
                                    private IEnumerator<int>[] e1iter = new IEnumerator<int>[1];
                                    private ulong[][] tables1id = new ulong[1][];
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private IEnumerator<int>[] e2iter = new IEnumerator<int>[1];
                                    private ulong[][] tables2id = new ulong[1][];
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private IEnumerator<int>[] e3iter = new IEnumerator<int>[2];
                                    private ulong[][] tables3id = new ulong[2][];
                                    private IndexEnumerator<E3C1> e3c1iter;
                                    private IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Wires the enumerators exactly as the filtered variant does,
                                    /// except that slot 1 of e3iter is a plain
                                    /// IndexEnumerator&lt;E3C2&gt;.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;

                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;

                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        // Without a predicate, every row of the E3C2 table is a
                                        // candidate for gathering.
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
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
