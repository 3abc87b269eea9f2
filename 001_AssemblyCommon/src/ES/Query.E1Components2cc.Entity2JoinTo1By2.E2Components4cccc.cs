/*
 * Runs join queries across two or three entity levels over component tables. Builder stages hold
 * the table selectors for each entity and a key function for each join. Each Prepared object
 * allocates its enumerators and id slots once. On every Exec call it gathers rows for each entity,
 * turns one component of the earlier entity into keys, and matches those keys against the next
 * entity's gathered ids. For each match it calls a processor with ids and by-ref components. All
 * scratch buffers are borrowed from the QueryExecutor and returned in finally blocks, in reverse
 * order. A failure goes through HandleException exactly once and is then rethrown as a
 * HandledException.
 */
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1:new()
        {
            public partial class E1Components2cc<E1C1, E1C2>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                public partial class Entity2JoinTo1By2<TS2> where TS2 : new()
                {
                    public partial class E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() where E2C5 : IComponent, new() where E2C6 : IComponent, new() where E2C7 : IComponent, new()
                    {
                        /// <summary>
                        /// Prepared form of a two-entity query whose entity 2 has seven component
                        /// tables. Each Exec fills the prepared slots from the tables chosen by its
                        /// TS1 and TS2 arguments and gathers both sides. It joins them by the key
                        /// read from each entity-1 row's E1C2 component, then calls the processor
                        /// once per matched pair.
                        /// </summary>
                        public class Prepared
                        {
                            /// <summary>
                            /// Supplies pooled buffers and exception reporting; every buffer Exec
                            /// borrows from it is returned in a finally block.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            /// <summary>
                            /// Stage whose selectors are read on every Exec; e2c.parent.e1c gives
                            /// the entity-1 selectors and e2c.parent.key gives the join key.
                            /// </summary>
                            public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7> e2c;
                            /// <summary>
                            /// Entity-1 enumerators in table order, slot 0 for E1C1 and slot 1 for
                            /// E1C2. They are the same objects as e1c1iter and e1c2iter, so a Reset
                            /// through a typed field changes what GatherEntity sees through this
                            /// array.
                            /// </summary>
                            IEnumerator<int>[] e1iter;
                            /// <summary>
                            /// Id arrays for entity 1, where slot k belongs to e1iter[k]; they are
                            /// overwritten from the current tables on every Exec.
                            /// </summary>
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;
                            /// <summary>
                            /// Entity-2 enumerators in slots 0 to 6 for E2C1 to E2C7, aliased by
                            /// the typed fields that follow.
                            /// </summary>
                            IEnumerator<int>[] e2iter;
                            /// <summary>
                            /// Id arrays for entity 2, where slot k belongs to e2iter[k]; they are
                            /// refreshed on each Exec.
                            /// </summary>
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            IndexEnumerator<E2C3> e2c3iter;
                            IndexEnumerator<E2C4> e2c4iter;
                            IndexEnumerator<E2C5> e2c5iter;
                            IndexEnumerator<E2C6> e2c6iter;
                            IndexEnumerator<E2C7> e2c7iter;

                            /// <summary>
                            /// Creates the enumerators once so repeated Exec calls reuse them. The
                            /// array sizes 2 and 7 must equal the list counts Exec passes to
                            /// GetIdxBufferList and ReleaseIdxBufferList.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1 = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e2iter = new IEnumerator<int>[7];
                                tables2id = new ulong[7][];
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
                                e2c6iter = new IndexEnumerator<E2C6>();
                                e2iter[5] = e2c6iter;
                                e2c7iter = new IndexEnumerator<E2C7>();
                                e2iter[6] = e2c7iter;
                            }

                            /// <summary>
                            /// Runs the query once for the given table sources. Because the
                            /// processor's ref arguments point into table data, assignments through
                            /// them change the stored components. Exec rewrites the id slots and
                            /// resets the shared enumerators, so overlapping Exec calls on one
                            /// instance would share that state.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1 = e2c.parent.e1c;
                                // Each table is fetched, its ids are recorded and its enumerator
                                // is reset and stepped once. If any table has no first element,
                                // Exec returns before borrowing buffers and f is never called.
                                // GatherEntity later receives the enumerators already past this
                                // first MoveNext.
                                var table1 = e1.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext()) return;
                                var table2 = e1.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;
                                // The entity-2 tables come from e2c's selectors applied to ts2, in
                                // component order E2C1 to E2C7.
                                var table3 = e2c.table1(ts2);
                                tables2id[0] = table3.ids;
                                e2c1iter.Reset(table3);
                                if (!e2c1iter.MoveNext()) return;
                                var table4 = e2c.table2(ts2);
                                tables2id[1] = table4.ids;
                                e2c2iter.Reset(table4);
                                if (!e2c2iter.MoveNext()) return;
                                var table5 = e2c.table3(ts2);
                                tables2id[2] = table5.ids;
                                e2c3iter.Reset(table5);
                                if (!e2c3iter.MoveNext()) return;
                                var table6 = e2c.table4(ts2);
                                tables2id[3] = table6.ids;
                                e2c4iter.Reset(table6);
                                if (!e2c4iter.MoveNext()) return;
                                var table7 = e2c.table5(ts2);
                                tables2id[4] = table7.ids;
                                e2c5iter.Reset(table7);
                                if (!e2c5iter.MoveNext()) return;
                                var table8 = e2c.table6(ts2);
                                tables2id[5] = table8.ids;
                                e2c6iter.Reset(table8);
                                if (!e2c6iter.MoveNext()) return;
                                var table9 = e2c.table7(ts2);
                                tables2id[6] = table9.ids;
                                e2c7iter.Reset(table9);
                                if (!e2c7iter.MoveNext()) return;

                                // Buffers are borrowed here, before the try, and released in its
                                // finally. The counts 2 and 7 are repeated at release time and
                                // give one index buffer per table of each entity.
                                var idxList1 = queryExecutor.GetIdxBufferList(2);
                                var idxList2 = queryExecutor.GetIdxBufferList(7);
                                var idBuffer1 = queryExecutor.GetIDBuffer();
                                var idBuffer2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // GatherEntity fills idBuffer1 and the per-table index lists
                                    // from the entity-1 tables. Its result n1 serves as the number
                                    // of valid gathered rows, and idxList1[k][r] is the position
                                    // in table k's data for gathered row r.
                                    var n1 = QueryExecutor.GatherEntity(idBuffer1, idxList1, tables1id, e1iter);
                                    var n2 = QueryExecutor.GatherEntity(idBuffer2, idxList2, tables2id, e2iter);

                                    // The join work is skipped only when both gathers came back
                                    // empty.
                                    if (n1 + n2 > 0)
                                    {
                                        // The second group of buffers belongs to the join itself
                                        // and is released in the inner finally in reverse order of
                                        // borrowing.
                                        var idBuffer3 = queryExecutor.GetIDBuffer();
                                        var indices1 = queryExecutor.GetIdxBuffer();
                                        var indices2 = queryExecutor.GetIdxBuffer();
                                        var joined1 = queryExecutor.GetJoinIdxBuffer();
                                        var joined2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Seeds column 0 of joined1 with each entity-1 row
                                            // number from 0 to n1-1, so FillReferences can carry
                                            // the row number through to joined2.
                                            for (int i = 0; i < n1; i++)
                                            {
                                                joined1[i, 0] = i;
                                            }
                                            // Applies the parent key function to each gathered
                                            // row's E1C2 component (table2.data at idxList1[1])
                                            // and writes the keys into idBuffer3, using one
                                            // column. Afterwards joined2[j, 0] is read as the
                                            // entity-1 row behind key entry j.
                                            queryExecutor.FillReferences(idBuffer3, n1, joined1, joined2, 0, table2.data, idxList1[1], e2c.parent.key, 1);

                                            // Matches the keys against the entity-2 ids and
                                            // returns m matches. For match i, indices1[i] indexes
                                            // the key side (joined2) and indices2[i] indexes the
                                            // entity-2 gather.
                                            var m = QueryExecutor.Join(idBuffer3, n1, idBuffer2, n2, indices1, indices2);
                                            for (int i = 0; i < m; i++)
                                            {
                                                // Example: if indices1[i] is 2 and indices2[i] is 5,
                                                // then row is joined2[2, 0]. f then receives
                                                // idBuffer1[row] and table1.data[idxList1[0][row]],
                                                // plus idBuffer2[5] and table3.data[idxList2[0][5]],
                                                // and so on for the other tables.
                                                var j1 = indices1[i];
                                                var row = joined2[j1, 0];

                                                var j2 = indices2[i];

                                                f(
                                                    idBuffer1[row], ref table1.data[idxList1[0][row]], ref table2.data[idxList1[1][row]],
                                                    idBuffer2[j2], ref table3.data[idxList2[0][j2]], ref table4.data[idxList2[1][j2]], ref table5.data[idxList2[2][j2]], ref table6.data[idxList2[3][j2]], ref table7.data[idxList2[4][j2]], ref table8.data[idxList2[5][j2]], ref table9.data[idxList2[6][j2]]
                                                );
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // A HandledException has already passed through
                                            // HandleException, so it is rethrown unchanged and not
                                            // reported a second time.
                                            throw;
                                        }
                                        catch (System.Exception e)
                                        {
                                            // Any other failure, including one thrown by f, is
                                            // reported here and wrapped. The outer catch then sees
                                            // a HandledException and passes it on without
                                            // reporting it again.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // These join buffers are returned before the outer
                                            // finally releases the id buffers and index lists.
                                            queryExecutor.ReleaseJoinIdxBuffer(joined2);
                                            queryExecutor.ReleaseJoinIdxBuffer(joined1);
                                            queryExecutor.ReleaseIdxBuffer(indices2);
                                            queryExecutor.ReleaseIdxBuffer(indices1);
                                            queryExecutor.ReleaseIDBuffer(idBuffer3);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    // Rethrows the wrapper from the inner block unchanged, so
                                    // HandleException runs only once per failure.
                                    throw;
                                }
                                catch (System.Exception e)
                                {
                                    // Reports failures raised outside the inner try, such as in
                                    // GatherEntity or while borrowing the join buffers.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // Runs on every path once the buffers are borrowed, including
                                    // when no pair matched, and releases the lists with the same
                                    // counts used to borrow them.
                                    queryExecutor.ReleaseIDBuffer(idBuffer2);
                                    queryExecutor.ReleaseIDBuffer(idBuffer1);
                                    queryExecutor.ReleaseIdxBufferList(idxList2, 7);
                                    queryExecutor.ReleaseIdxBufferList(idxList1, 2);
                                }
                            }

                            /// <summary>
                            /// Called once per matched pair with the entity-1 id and its two
                            /// components, then the entity-2 id and its seven components, all
                            /// passed by ref into table data.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5, ref E2C6 e2c6, ref E2C7 e2c7);
                        }
                    }

                    /// <summary>
                    /// Query stage with two entity-1 components and four entity-2 components. It
                    /// keeps the preceding join step and four table selectors. Prepare turns it
                    /// into a runnable query, and Join extends it with a third entity keyed from
                    /// the E2C4 component.
                    /// </summary>
                    public class E2Components4cccc<E2C1, E2C2, E2C3, E2C4> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new()
                    {
                        /// <summary>
                        /// Preceding join step; Prepared reads parent.e1c for the entity-1
                        /// selectors and parent.key for the key taken from E1C2.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent;
                        /// <summary>
                        /// Called with Exec's TS2 argument to get the table for each entity-2
                        /// component; Prepared uses table1 to table4 in this order.
                        /// </summary>
                        public System.Func<TS2, Table<E2C1>> table1;
                        public System.Func<TS2, Table<E2C2>> table2;
                        public System.Func<TS2, Table<E2C3>> table3;
                        public System.Func<TS2, Table<E2C4>> table4;

                        /// <summary>
                        /// Only stores references; no table is read until a Prepared runs Exec.
                        /// </summary>
                        public E2Components4cccc(Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent, System.Func<TS2, Table<E2C1>> table1, System.Func<TS2, Table<E2C2>> table2, System.Func<TS2, Table<E2C3>> table3, System.Func<TS2, Table<E2C4>> table4)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                        }

                        /// <summary>
                        /// Binds this stage to an executor. Because the selectors are read from
                        /// this stage on each Exec, later changes to its fields affect queries
                        /// already prepared.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Starts a join to a third entity. The key function maps an entity-2 E2C4
                        /// component to a ulong, which the next stage's Prepared matches against
                        /// the entity-3 gathered ids.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3> Join<TS3>(System.Func<TS2, Table<E2C4>> joinTable, System.Func<E2C4, ulong> key) where TS3 : new()
                        {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Same flow as the seven-component Prepared, but with four entity-2
                        /// tables, so the arrays, list counts and processor arguments are sized 4.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;
                            /// <summary>
                            /// Entity-1 enumerators aliased by e1c1iter and e1c2iter, one slot per
                            /// table in component order.
                            /// </summary>
                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;
                            /// <summary>
                            /// Entity-2 enumerators in slots 0 to 3 for E2C1 to E2C4, aliased by
                            /// the typed fields that follow.
                            /// </summary>
                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            IndexEnumerator<E2C3> e2c3iter;
                            IndexEnumerator<E2C4> e2c4iter;

                            /// <summary>
                            /// Allocates the enumerators once; the sizes 2 and 4 must match the
                            /// counts Exec uses with GetIdxBufferList and ReleaseIdxBufferList.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1 = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e2iter = new IEnumerator<int>[4];
                                tables2id = new ulong[4][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                e2iter[2] = e2c3iter;
                                e2c4iter = new IndexEnumerator<E2C4>();
                                e2iter[3] = e2c4iter;
                            }

                            /// <summary>
                            /// Resolves all six tables, returning early if any is empty. It then
                            /// gathers both entities, joins them on the key read from E1C2, and
                            /// calls f per match with refs into the tables.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1 = e2c.parent.e1c;
                                var table1 = e1.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext()) return;
                                var table2 = e1.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;
                                // The entity-2 tables come from this stage's selectors applied to
                                // ts2.
                                var table3 = e2c.table1(ts2);
                                tables2id[0] = table3.ids;
                                e2c1iter.Reset(table3);
                                if (!e2c1iter.MoveNext()) return;
                                var table4 = e2c.table2(ts2);
                                tables2id[1] = table4.ids;
                                e2c2iter.Reset(table4);
                                if (!e2c2iter.MoveNext()) return;
                                var table5 = e2c.table3(ts2);
                                tables2id[2] = table5.ids;
                                e2c3iter.Reset(table5);
                                if (!e2c3iter.MoveNext()) return;
                                var table6 = e2c.table4(ts2);
                                tables2id[3] = table6.ids;
                                e2c4iter.Reset(table6);
                                if (!e2c4iter.MoveNext()) return;

                                // List counts 2 and 4 equal the number of tables per entity and
                                // are passed again at release time.
                                var idxList1 = queryExecutor.GetIdxBufferList(2);
                                var idxList2 = queryExecutor.GetIdxBufferList(4);
                                var idBuffer1 = queryExecutor.GetIDBuffer();
                                var idBuffer2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // n1 and n2 bound the valid entries of idBuffer1 and
                                    // idBuffer2, and of their index lists.
                                    var n1 = QueryExecutor.GatherEntity(idBuffer1, idxList1, tables1id, e1iter);
                                    var n2 = QueryExecutor.GatherEntity(idBuffer2, idxList2, tables2id, e2iter);

                                    if (n1 + n2 > 0)
                                    {
                                        var idBuffer3 = queryExecutor.GetIDBuffer();
                                        var indices1 = queryExecutor.GetIdxBuffer();
                                        var indices2 = queryExecutor.GetIdxBuffer();
                                        var joined1 = queryExecutor.GetJoinIdxBuffer();
                                        var joined2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Seeds joined1 so that after FillReferences each key
                                            // entry can be traced back to its entity-1 row through
                                            // joined2 column 0.
                                            for (int i = 0; i < n1; i++)
                                            {
                                                joined1[i, 0] = i;
                                            }
                                            // Keys come from the E1C2 component of each entity-1
                                            // row, located through idxList1[1], with one row
                                            // column.
                                            queryExecutor.FillReferences(idBuffer3, n1, joined1, joined2, 0, table2.data, idxList1[1], e2c.parent.key, 1);

                                            // m is the match count; indices1 addresses the key
                                            // side and indices2 the entity-2 gather.
                                            var m = QueryExecutor.Join(idBuffer3, n1, idBuffer2, n2, indices1, indices2);
                                            for (int i = 0; i < m; i++)
                                            {
                                                // Example: if indices1[i] is 0 and joined2[0, 0] is
                                                // 3, then entity-1 row 3 is paired with entity-2
                                                // gathered row indices2[i].
                                                var j1 = indices1[i];
                                                var row = joined2[j1, 0];

                                                var j2 = indices2[i];

                                                f(
                                                    idBuffer1[row], ref table1.data[idxList1[0][row]], ref table2.data[idxList1[1][row]],
                                                    idBuffer2[j2], ref table3.data[idxList2[0][j2]], ref table4.data[idxList2[1][j2]], ref table5.data[idxList2[2][j2]], ref table6.data[idxList2[3][j2]]
                                                );
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Already reported, so it passes through unchanged.
                                            throw;
                                        }
                                        catch (System.Exception e)
                                        {
                                            // Reports a failure from FillReferences, Join or f
                                            // once, then wraps it so the outer handler does not
                                            // report it again.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Released in reverse order of borrowing, before the
                                            // outer buffers.
                                            queryExecutor.ReleaseJoinIdxBuffer(joined2);
                                            queryExecutor.ReleaseJoinIdxBuffer(joined1);
                                            queryExecutor.ReleaseIdxBuffer(indices2);
                                            queryExecutor.ReleaseIdxBuffer(indices1);
                                            queryExecutor.ReleaseIDBuffer(idBuffer3);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    // Passes the wrapped exception on without a second report.
                                    throw;
                                }
                                catch (System.Exception e)
                                {
                                    // Reports failures from the gathers or from borrowing the join
                                    // buffers.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // Releases the outer buffers on every exit after borrowing,
                                    // with counts matching the borrow.
                                    queryExecutor.ReleaseIDBuffer(idBuffer2);
                                    queryExecutor.ReleaseIDBuffer(idBuffer1);
                                    queryExecutor.ReleaseIdxBufferList(idxList2, 4);
                                    queryExecutor.ReleaseIdxBufferList(idxList1, 2);
                                }
                            }

                            /// <summary>
                            /// Called once per matched pair, with each entity's id followed by its
                            /// components, passed by ref.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4);
                        }

                        /// <summary>
                        /// Join step from entity 2 to entity 3. It stores the preceding stage and
                        /// the key function, and Components names the entity-3 tables.
                        /// </summary>
                        public class Entity3JoinTo2By4<TS3> where TS3 : new()
                        {
                            public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;
                            public System.Func<TS2, Table<E2C4>> joinTable;
                            /// <summary>
                            /// Maps an entity-2 E2C4 component to the key used in the second join
                            /// round.
                            /// </summary>
                            public System.Func<E2C4, ulong> key;

                            public Entity3JoinTo2By4(Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c, System.Func<TS2, Table<E2C4>> joinTable, System.Func<E2C4, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Selects the two entity-3 tables; the functions are called with
                            /// Exec's TS3 argument.
                            /// </summary>
                            public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>.E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new()
                            {
                                return new Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>.E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }

                            /// <summary>
                            /// Final stage of a three-entity query. It holds the two entity-3
                            /// selectors and reaches the earlier stages through parent.e2c and
                            /// parent.e2c.parent.e1c.
                            /// </summary>
                            public class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new()
                            {
                                public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3> parent;
                                public System.Func<TS3, Table<E3C1>> table1;
                                public System.Func<TS3, Table<E3C2>> table2;

                                public E3Components2cc(Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3> parent, System.Func<TS3, Table<E3C1>> table1, System.Func<TS3, Table<E3C2>> table2)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Binds this stage to an executor; the selectors are read from
                                /// this stage on each Exec.
                                /// </summary>
                                public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>.E3Components2cc<E3C1, E3C2>.Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>.E3Components2cc<E3C1, E3C2>.Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Prepared form of a three-entity query. It joins entity 1 to
                                /// entity 2 by the E1C2 key, then joins those matches to entity 3
                                /// by the E2C4 key, and calls the processor per final match.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>.E3Components2cc<E3C1, E3C2> e3c;
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IndexEnumerator<E1C2> e1c2iter;
                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    IndexEnumerator<E2C3> e2c3iter;
                                    IndexEnumerator<E2C4> e2c4iter;
                                    /// <summary>
                                    /// Entity-3 enumerators in slots 0 and 1 for E3C1 and E3C2,
                                    /// aliased by e3c1iter and e3c2iter.
                                    /// </summary>
                                    IEnumerator<int>[] e3iter;
                                    /// <summary>
                                    /// Id arrays for entity 3, refreshed on each Exec from the
                                    /// current tables.
                                    /// </summary>
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Allocates the enumerators for all three entities once. The
                                    /// sizes 2, 4 and 2 must match the list counts used in Exec.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Entity3JoinTo2By4<TS3>.E3Components2cc<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2 = e3c.parent.e2c;
                                        var e1 = e2.parent.e1c;
                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;
                                        e2iter = new IEnumerator<int>[4];
                                        tables2id = new ulong[4][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        e2iter[2] = e2c3iter;
                                        e2c4iter = new IndexEnumerator<E2C4>();
                                        e2iter[3] = e2c4iter;
                                        e3iter = new IEnumerator<int>[2];
                                        tables3id = new ulong[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Runs both join rounds with tables chosen by ts1, ts2 and
                                    /// ts3. In the end f is called once per entity-3 match, with
                                    /// the entity-1 and entity-2 rows carried through joined2.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2 = e3c.parent.e2c;
                                        var e1 = e2.parent.e1c;

                                        // If any of the eight tables has no first element, Exec
                                        // returns before borrowing buffers, so f is never called.
                                        var table1 = e1.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;

                                        var table2 = e1.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) return;

                                        var table3 = e2.table1(ts2);
                                        tables2id[0] = table3.ids;
                                        e2c1iter.Reset(table3);
                                        if (!e2c1iter.MoveNext()) return;

                                        var table4 = e2.table2(ts2);
                                        tables2id[1] = table4.ids;
                                        e2c2iter.Reset(table4);
                                        if (!e2c2iter.MoveNext()) return;

                                        var table5 = e2.table3(ts2);
                                        tables2id[2] = table5.ids;
                                        e2c3iter.Reset(table5);
                                        if (!e2c3iter.MoveNext()) return;

                                        var table6 = e2.table4(ts2);
                                        tables2id[3] = table6.ids;
                                        e2c4iter.Reset(table6);
                                        if (!e2c4iter.MoveNext()) return;

                                        // The entity-3 tables come from this stage's selectors
                                        // applied to ts3.
                                        var table7 = e3c.table1(ts3);
                                        tables3id[0] = table7.ids;
                                        e3c1iter.Reset(table7);
                                        if (!e3c1iter.MoveNext()) return;

                                        var table8 = e3c.table2(ts3);
                                        tables3id[1] = table8.ids;
                                        e3c2iter.Reset(table8);
                                        if (!e3c2iter.MoveNext()) return;

                                        // Borrows one list per entity, sized by its table count,
                                        // and three id buffers, all released in the outer finally.
                                        var idxList1 = queryExecutor.GetIdxBufferList(2);
                                        var idxList2 = queryExecutor.GetIdxBufferList(4);
                                        var idxList3 = queryExecutor.GetIdxBufferList(2);
                                        var idBuffer1 = queryExecutor.GetIDBuffer();
                                        var idBuffer2 = queryExecutor.GetIDBuffer();
                                        var idBuffer3 = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            // Gathers each entity separately; n1, n2 and n3 bound
                                            // the valid entries of the matching id buffers and
                                            // index lists.
                                            var n1 = QueryExecutor.GatherEntity(idBuffer1, idxList1, tables1id, e1iter);
                                            var n2 = QueryExecutor.GatherEntity(idBuffer2, idxList2, tables2id, e2iter);
                                            var n3 = QueryExecutor.GatherEntity(idBuffer3, idxList3, tables3id, e3iter);

                                            // The join work is skipped only when all three gathers
                                            // are empty.
                                            if (n1 + n2 + n3 > 0)
                                            {
                                                // idBuffer4 holds the keys for both join rounds; the
                                                // second FillReferences overwrites it after the
                                                // first round's matches have been copied out.
                                                var idBuffer4 = queryExecutor.GetIDBuffer();
                                                var indices1 = queryExecutor.GetIdxBuffer();
                                                var indices2 = queryExecutor.GetIdxBuffer();
                                                var joined1 = queryExecutor.GetJoinIdxBuffer();
                                                var joined2 = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // Seeds column 0 of joined1 with entity-1 rows 0 to
                                                    // n1-1 for the first FillReferences.
                                                    for (int i = 0; i < n1; i++)
                                                    {
                                                        joined1[i, 0] = i;
                                                    }
                                                    // First round: keys come from each entity-1 row's
                                                    // E1C2 component, with one row column recorded into
                                                    // joined2.
                                                    queryExecutor.FillReferences(idBuffer4, n1, joined1, joined2, 0, table2.data, idxList1[1], e2.parent.key, 1);

                                                    // Matches the entity-1 keys against the entity-2
                                                    // ids; m pairs are found, with indices1 pointing
                                                    // into joined2 and indices2 into the entity-2
                                                    // gather.
                                                    var m = QueryExecutor.Join(idBuffer4, n1, idBuffer2, n2, indices1, indices2);
                                                    // Rebuilds joined1 as the match list, with column 0
                                                    // holding the entity-1 row and column 1 the entity-2
                                                    // row. The loop reads only joined2 and the index
                                                    // buffers, so writing joined1 in place is harmless.
                                                    // Example: if indices1[0] is 4, joined2[4, 0] is 1
                                                    // and indices2[0] is 6, then joined1 row 0 becomes
                                                    // (1, 6).
                                                    for (int i = 0; i < m; i++)
                                                    {
                                                        var j1 = indices1[i];
                                                        joined1[i, 0] = joined2[j1, 0];
                                                        joined1[i, 1] = indices2[i];
                                                    }

                                                    // Second round: keys come from the E2C4 component of
                                                    // the entity-2 row in column 1 (table6.data at
                                                    // idxList2[3]), and two columns are recorded.
                                                    // Afterwards joined2[j, 0] and joined2[j, 1] give
                                                    // the entity-1 and entity-2 rows for key entry j.
                                                    queryExecutor.FillReferences(idBuffer4, m, joined1, joined2, 1, table6.data, idxList2[3], e3c.parent.key, 2);

                                                    // Matches the second-round keys against the entity-3
                                                    // ids, reusing indices1 and indices2; their
                                                    // first-round contents are no longer needed.
                                                    var o = QueryExecutor.Join(idBuffer4, m, idBuffer3, n3, indices1, indices2);
                                                    for (int i = 0; i < o; i++)
                                                    {
                                                        // Example: if indices1[i] is 3, then row1 is
                                                        // joined2[3, 0] and row2 is joined2[3, 1], and these
                                                        // pick the entity-1 and entity-2 data. Meanwhile j2,
                                                        // taken from indices2[i], picks the entity-3
                                                        // gathered row.
                                                        var j1 = indices1[i];
                                                        var row1 = joined2[j1, 0];
                                                        var row2 = joined2[j1, 1];

                                                        var j2 = indices2[i];
                                                        f(
                                                            idBuffer1[row1], ref table1.data[idxList1[0][row1]], ref table2.data[idxList1[1][row1]],
                                                            idBuffer2[row2], ref table3.data[idxList2[0][row2]], ref table4.data[idxList2[1][row2]], ref table5.data[idxList2[2][row2]], ref table6.data[idxList2[3][row2]],
                                                            idBuffer3[j2], ref table7.data[idxList3[0][j2]], ref table8.data[idxList3[1][j2]]
                                                        );
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException)
                                                {
                                                    // Already reported, so it passes through unchanged.
                                                    throw;
                                                }
                                                catch (System.Exception e)
                                                {
                                                    // Reports a failure from either join round or from f
                                                    // once, then wraps it.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Released in reverse order of borrowing, before the
                                                    // outer finally returns the per-entity buffers.
                                                    queryExecutor.ReleaseJoinIdxBuffer(joined2);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joined1);
                                                    queryExecutor.ReleaseIdxBuffer(indices2);
                                                    queryExecutor.ReleaseIdxBuffer(indices1);
                                                    queryExecutor.ReleaseIDBuffer(idBuffer4);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // Passes the wrapper on without a second
                                            // HandleException call.
                                            throw;
                                        }
                                        catch (System.Exception e)
                                        {
                                            // Reports failures raised outside the inner try, such
                                            // as in the gathers.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Returns the three id buffers and three lists on
                                            // every exit, using the counts 2, 4 and 2 from the
                                            // borrow.
                                            queryExecutor.ReleaseIDBuffer(idBuffer3);
                                            queryExecutor.ReleaseIDBuffer(idBuffer2);
                                            queryExecutor.ReleaseIDBuffer(idBuffer1);
                                            queryExecutor.ReleaseIdxBufferList(idxList3, 2);
                                            queryExecutor.ReleaseIdxBufferList(idxList2, 4);
                                            queryExecutor.ReleaseIdxBufferList(idxList1, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Called once per final match with the id and by-ref
                                    /// components of entity 1, then entity 2, then entity 3.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
                                }
                            }
                        }
                    }
                }

                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// Holds the entity-1 component stage that this join step extends.
                    /// </summary>
                    public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2> e1c;
                }
            }
        }
    }
}
