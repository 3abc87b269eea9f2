/*
 * Runs prepared join queries between an entity-1 side with three components and an entity-2 side
 * with one, three, four or five components. Each Exec fetches component tables from the two state
 * arguments and gathers the entities that carry every component. It then builds a reference buffer
 * from the third entity-1 component and the parent key, joins it against entity-2 ids, and calls a
 * Processor once per matched pair with ref access to all components. Prepare binds a query node to
 * a QueryExecutor and builds a Prepared object; its enumerators and id arrays are allocated once
 * and overwritten on every Exec. Scratch buffers come from the executor's pools and go back in
 * finally blocks, and unexpected exceptions are reported to the executor before being rethrown
 * wrapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components3ccc<E1C1, E1C2, E1C3> where E1C1 : IComponent, new() where E1C2 : IComponent, new() where E1C3 : IComponent, new()
            {
                public partial class Entity2JoinTo1By3<TS2> where TS2 : new()
                {

                    public partial class E2Components3ccc<E2C1, E2C2, E2C3> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new()
                    {
                        public partial class Prepared
                        {
                            /// <summary>
                            /// Fetches six tables, three from ts1 and three from ts2, and returns
                            /// early if any enumerator is empty. It then gathers both entity sides,
                            /// joins them through the reference buffer and invokes f for each
                            /// joined pair. Nothing is returned: results reach the caller only
                            /// through f's ref parameters. The enumerators and the
                            /// tables1id/tables2id arrays are fields of this Prepared object, so
                            /// overlapping Exec calls on the same instance would overwrite each
                            /// other's state.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {

                                // The entity-1 table delegates sit on the node reached through
                                // e2c.parent. Both sides' tables are therefore resolved on each
                                // call from the state objects, not cached when Prepare runs.
                                var e1c = e2c.parent.e1c;
                                var table1id = e1c.table1(ts1);
                                
                                // Slot 0 of tables1id must correspond to slot 0 of e1iter, which
                                // the constructor filled with e1c1iter. GatherEntity reads the two
                                // arrays side by side by index.
                                tables1id[0] = table1id.ids;
                                e1c1iter.Reset(table1id);
                                // Reset followed by MoveNext puts the enumerator on its first
                                // item. A false result means this table yields nothing, so no
                                // entity can hold all components. The method then returns before
                                // any pooled buffer is taken, leaving nothing to release.
                                // GatherEntity is later handed enumerators already advanced once.
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }
                                // The second entity-1 table repeats the store, reset and probe
                                // steps into slot 1. Each probe runs only if the previous one
                                // succeeded.
                                var table2id = e1c.table2(ts1);
                                
                                tables1id[1] = table2id.ids;
                                e1c2iter.Reset(table2id);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id = e1c.table3(ts1);
                                
                                tables1id[2] = table3id.ids;
                                e1c3iter.Reset(table3id);
                                if (!e1c3iter.MoveNext())
                                {
                                    return;
                                }
                                // Entity-2 tables come from ts2 through e2c's own delegates. They
                                // follow the same pattern, filling tables2id and the enumerators
                                // referenced by e2iter.
                                var table1id2 = e2c.table1(ts2);

                                tables2id[0] = table1id2.ids;
                                e2c1iter.Reset(table1id2);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }
                                var table2id2 = e2c.table2(ts2);

                                tables2id[1] = table2id2.ids;
                                e2c2iter.Reset(table2id2);
                                if (!e2c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id2 = e2c.table3(ts2);

                                tables2id[2] = table3id2.ids;
                                e2c3iter.Reset(table3id2);
                                if (!e2c3iter.MoveNext())
                                {
                                    return;
                                }

                                // Pooled buffers are taken only after every table proved
                                // non-empty. The list sizes (3 and 3) must equal the component
                                // counts, because the outer finally hands the same counts back to
                                // ReleaseIdxBufferList.
                                int[][] tableIdx1 = queryExecutor.GetIdxBufferList(3);
                                int[][] tableIdx2 = queryExecutor.GetIdxBufferList(3);
                                ulong[] entIds1 = queryExecutor.GetIDBuffer();
                                ulong[] entIds2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // Each GatherEntity call writes entity ids into entIds and,
                                    // per component k, a data position into tableIdx[k]. The loop
                                    // below relies on this: for the nth gathered entity,
                                    // tableIdx1[k][n] is the row of component k in that table's
                                    // data array. The returned count bounds every later index into
                                    // these buffers.
                                    int count1 = QueryExecutor.GatherEntity(entIds1, tableIdx1, tables1id, e1iter);
                                    int count2 = QueryExecutor.GatherEntity(entIds2, tableIdx2, tables2id, e2iter);
                                    // The join step is skipped only when both sides gathered
                                    // nothing. If just one side is empty, Join still runs with
                                    // zero as that side's count.
                                    if (count1 + count2 > 0)
                                    {
                                        ulong[] referenceBuffer = queryExecutor.GetIDBuffer();
                                        int[] indexes = queryExecutor.GetIdxBuffer();
                                        int[] reverseIndexes = queryExecutor.GetIdxBuffer();
                                        int[,] idx1 = queryExecutor.GetJoinIdxBuffer();
                                        int[,] idx2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Column 0 of idx1 starts as the identity mapping, so
                                            // row i refers to gathered entity-1 position i.
                                            // FillReferences receives this as its input mapping.
                                            for (int i = 0; i < count1; i++)
                                                idx1[i, 0] = i;
                                            // Builds referenceBuffer from the third entity-1
                                            // component, read from table3id.data through
                                            // tableIdx1[2] and using the parent's key. It also
                                            // fills idx2 so that each reference row can be traced
                                            // back to an entity-1 position through idx2[row, 0],
                                            // which the loop below depends on. count1 bounds the
                                            // rows it reads.
                                            queryExecutor.FillReferences<E1C3>(referenceBuffer, count1, idx1, idx2, 0, table3id.data, tableIdx1[2], e2c.parent.key, 1);
                                            // Matches the reference ids against the count2
                                            // gathered entity-2 ids and returns the number of
                                            // matching pairs. For pair i, indexes[i] is a row in
                                            // referenceBuffer and reverseIndexes[i] is a position
                                            // in entIds2.
                                            int count = QueryExecutor.Join(referenceBuffer, count1, entIds2, count2, indexes, reverseIndexes);
                                            for (int i = 0; i < count; i++)
                                            {
                                                // A two-step lookup is needed on the entity-1 side
                                                // only: the reference row id1 goes through idx2 to
                                                // the entity-1 position id0, while id2 is already an
                                                // entity-2 position. Example: indexes[0] = 4,
                                                // idx2[4,0] = 2 and reverseIndexes[0] = 7 give
                                                // entIds1[2] paired with entIds2[7].
                                                int id1 = indexes[i];
                                                int id0 = idx2[id1, 0];
                                                int id2 = reverseIndexes[i];
                                                // Components are passed by ref directly into the
                                                // tables' data arrays. Writes made inside f change
                                                // the stored components with no copy-back step, and
                                                // the order of arguments follows the table fetch
                                                // order.
                                                f(entIds1[id0], ref table1id.data[tableIdx1[0][id0]], ref table2id.data[tableIdx1[1][id0]], ref table3id.data[tableIdx1[2][id0]], entIds2[id2], ref table1id2.data[tableIdx2[0][id2]], ref table2id2.data[tableIdx2[1][id2]], ref table3id2.data[tableIdx2[2][id2]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            // An exception already wrapped by the executor is
                                            // rethrown untouched. It then passes through the outer
                                            // catch the same way, so HandleException runs once per
                                            // failure.
                                            throw;
                                        }
                                        catch (Exception e)
                                        {
                                            // Any other exception, including one thrown inside f,
                                            // is reported to the executor first. It is then
                                            // wrapped in HandledException so that the outer catch
                                            // recognises it and does not report it again.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Join buffers are released in reverse order of
                                            // acquisition on every exit from the inner try. They
                                            // go back before the outer buffers, which the outer
                                            // finally releases afterwards.
                                            queryExecutor.ReleaseJoinIdxBuffer(idx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(idx1);
                                            queryExecutor.ReleaseIdxBuffer(reverseIndexes);
                                            queryExecutor.ReleaseIdxBuffer(indexes);
                                            queryExecutor.ReleaseIDBuffer(referenceBuffer);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // Outer buffers are returned on every path out of the try,
                                    // including a wrapped exception. The early returns above never
                                    // reach this block because they come before the Get calls.
                                    queryExecutor.ReleaseIDBuffer(entIds2);
                                    queryExecutor.ReleaseIDBuffer(entIds1);
                                    // These counts must match the sizes passed to GetIdxBufferList
                                    // above, entity 2 first and entity 1 second.
                                    queryExecutor.ReleaseIdxBufferList(tableIdx2, 3);
                                    queryExecutor.ReleaseIdxBufferList(tableIdx1, 3);
                                }
                            }

                        }
                    }

                    /// <summary>
                    /// Query node for an entity-2 side with four components under the same
                    /// three-component entity-1 side. It holds the parent node and four
                    /// table-lookup delegates, and Prepare turns it into an executor.
                    /// </summary>
                    public class E2Components4cccc<E2C1, E2C2, E2C3, E2C4> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new()
                    {
                        /// <summary>
                        /// Prepared reaches the entity-1 table delegates through parent.e1c and the
                        /// join key through parent.key.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent;
                        /// <summary>
                        /// Each delegate maps a TS2 state to one component table. Exec calls every
                        /// delegate anew on each run, so a different ts2 can yield different
                        /// tables.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;
                        /// <summary>
                        /// Stores the arguments as given, with no checks. A null delegate shows up
                        /// only when Exec calls it.
                        /// </summary>
                        public E2Components4cccc(Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                        }
                        /// <summary>
                        /// Each call builds a new Prepared with its own enumerators and id arrays.
                        /// It is bound to the given executor for buffer pooling and exception
                        /// reporting.
                        /// </summary>
                        public E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Reusable executor for one query shape. Its arrays and enumerators are
                        /// created once in the constructor and refilled on every Exec.
                        /// </summary>
                        public class Prepared
                        {
                            /// <summary>
                            /// Source of every pooled buffer used by Exec and the sink for reported
                            /// exceptions.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;
                            /// <summary>
                            /// e1iter and the typed e1cNiter fields point to the same enumerator
                            /// objects. Exec resets them through the typed fields, and GatherEntity
                            /// consumes them through this untyped array.
                            /// </summary>
                            private IEnumerator<int>[] e1iter;
                            /// <summary>
                            /// Per entity-1 component, holds the ids array of the table most
                            /// recently fetched by Exec, in the same slot order as e1iter.
                            /// </summary>
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IndexEnumerator<E1C3> e1c3iter;
                            /// <summary>
                            /// Entity-2 counterparts with four slots, one per component, in the
                            /// order table1 to table4.
                            /// </summary>
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;
                            private IndexEnumerator<E2C4> e2c4iter;
                            /// <summary>
                            /// Sizes the arrays to the component counts (3 for entity 1, 4 for
                            /// entity 2) and places each typed enumerator in its slot. Exec's
                            /// tablesNid writes and the tableIdx lookups depend on exactly this
                            /// slot order.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                // Three slots, matching E1C1 to E1C3. Index 2 is the component
                                // FillReferences later reads.
                                e1iter = new IEnumerator<int>[3];
                                tables1id = new ulong[3][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;
                                // Four entity-2 slots. A fifth component would need both arrays
                                // and the GetIdxBufferList/ReleaseIdxBufferList counts enlarged
                                // together.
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
                            /// Same flow as the three-component variant, with a fourth entity-2
                            /// table. Seven tables are fetched and probed in order, and the method
                            /// returns without calling f as soon as one comes up empty. Example: if
                            /// ts2's fourth table yields nothing, six tables have already been
                            /// fetched, but no buffer is taken and f is never called.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {

                                // Entity-1 tables are looked up through the parent chain on every
                                // call.
                                var e1c = e2c.parent.e1c;
                                var table1id = e1c.table1(ts1);

                                tables1id[0] = table1id.ids;
                                e1c1iter.Reset(table1id);
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }
                                var table2id = e1c.table2(ts1);

                                tables1id[1] = table2id.ids;
                                e1c2iter.Reset(table2id);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id = e1c.table3(ts1);

                                tables1id[2] = table3id.ids;
                                e1c3iter.Reset(table3id);
                                if (!e1c3iter.MoveNext())
                                {
                                    return;
                                }
                                var table1id2 = e2c.table1(ts2);

                                tables2id[0] = table1id2.ids;
                                e2c1iter.Reset(table1id2);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }
                                var table2id2 = e2c.table2(ts2);

                                tables2id[1] = table2id2.ids;
                                e2c2iter.Reset(table2id2);
                                if (!e2c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id2 = e2c.table3(ts2);

                                tables2id[2] = table3id2.ids;
                                e2c3iter.Reset(table3id2);
                                if (!e2c3iter.MoveNext())
                                {
                                    return;
                                }
                                // The fourth entity-2 table fills slot 3, matching e2iter[3] set
                                // in the constructor.
                                var table4id2 = e2c.table4(ts2);

                                tables2id[3] = table4id2.ids;
                                e2c4iter.Reset(table4id2);
                                if (!e2c4iter.MoveNext())
                                {
                                    return;
                                }

                                int[][] tableIdx1 = queryExecutor.GetIdxBufferList(3);
                                // Four index lists for entity 2, one per component. The outer
                                // finally releases the same count.
                                int[][] tableIdx2 = queryExecutor.GetIdxBufferList(4);
                                ulong[] entIds1 = queryExecutor.GetIDBuffer();
                                ulong[] entIds2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // Entity 1 is gathered over three tables and entity 2 over
                                    // four. The two counts are independent and each bounds its own
                                    // side's buffers.
                                    int count1 = QueryExecutor.GatherEntity(entIds1, tableIdx1, tables1id, e1iter);
                                    int count2 = QueryExecutor.GatherEntity(entIds2, tableIdx2, tables2id, e2iter);
                                    if (count1 + count2 > 0)
                                    {
                                        ulong[] referenceBuffer = queryExecutor.GetIDBuffer();
                                        int[] indexes = queryExecutor.GetIdxBuffer();
                                        int[] reverseIndexes = queryExecutor.GetIdxBuffer();
                                        int[,] idx1 = queryExecutor.GetJoinIdxBuffer();
                                        int[,] idx2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            for (int i = 0; i < count1; i++)
                                                idx1[i, 0] = i;
                                            // The join key still comes only from the third
                                            // entity-1 component. The number of entity-2
                                            // components does not change how references are built.
                                            queryExecutor.FillReferences<E1C3>(referenceBuffer, count1, idx1, idx2, 0, table3id.data, tableIdx1[2], e2c.parent.key, 1);
                                            int count = QueryExecutor.Join(referenceBuffer, count1, entIds2, count2, indexes, reverseIndexes);
                                            for (int i = 0; i < count; i++)
                                            {
                                                int id1 = indexes[i];
                                                int id0 = idx2[id1, 0];
                                                int id2 = reverseIndexes[i];
                                                // tableIdx2[3][id2] selects the fourth entity-2
                                                // component's row for the same entity as the other
                                                // three, so all four refer to one entity.
                                                f(entIds1[id0], ref table1id.data[tableIdx1[0][id0]], ref table2id.data[tableIdx1[1][id0]], ref table3id.data[tableIdx1[2][id0]], entIds2[id2], ref table1id2.data[tableIdx2[0][id2]], ref table2id2.data[tableIdx2[1][id2]], ref table3id2.data[tableIdx2[2][id2]], ref table4id2.data[tableIdx2[3][id2]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            throw;
                                        }
                                        catch (Exception e)
                                        {
                                            queryExecutor.HandleException(e);
                                            // Wrapping marks the exception as already reported for
                                            // the outer catch.
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Reverse release order, as in every variant. These
                                            // run even when f throws.
                                            queryExecutor.ReleaseJoinIdxBuffer(idx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(idx1);
                                            queryExecutor.ReleaseIdxBuffer(reverseIndexes);
                                            queryExecutor.ReleaseIdxBuffer(indexes);
                                            queryExecutor.ReleaseIDBuffer(referenceBuffer);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    queryExecutor.ReleaseIDBuffer(entIds2);
                                    queryExecutor.ReleaseIDBuffer(entIds1);
                                    // The counts 4 and 3 mirror the GetIdxBufferList calls above.
                                    queryExecutor.ReleaseIdxBufferList(tableIdx2, 4);
                                    queryExecutor.ReleaseIdxBufferList(tableIdx1, 3);
                                }
                            }

                            /// <summary>
                            /// Called once per joined pair. Entity ids are passed by value and
                            /// components by ref, in table fetch order: entity 1 with three
                            /// components, then entity 2 with four.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4);
                        }
                    }

                    /// <summary>
                    /// Entity-2 variant with five components. It has the same shape as the
                    /// four-component class, with table5, a fifth enumerator and a fifth id slot
                    /// added.
                    /// </summary>
                    public class E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> where E2C1 : IComponent, new() where E2C2 : IComponent, new() where E2C3 : IComponent, new() where E2C4 : IComponent, new() where E2C5 : IComponent, new()
                    {
                        public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;
                        /// <summary>
                        /// Exec calls this delegate last, only after the other seven tables have
                        /// proved non-empty.
                        /// </summary>
                        public Func<TS2, Table<E2C5>> table5;
                        public E2Components5ccccc(Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4, Func<TS2, Table<E2C5>> table5)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                            this.table5 = table5;
                        }
                        /// <summary>
                        /// Returns a new Prepared per call. Separate Prepared objects share no
                        /// enumerators.
                        /// </summary>
                        public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>.Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Prepared for five entity-2 components. It keeps the same shared
                        /// enumerator/array pairing as the other variants.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c;
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IndexEnumerator<E1C3> e1c3iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            private IndexEnumerator<E2C3> e2c3iter;
                            private IndexEnumerator<E2C4> e2c4iter;
                            /// <summary>
                            /// Also stored at e2iter[4], so a Reset through this field is seen by
                            /// GatherEntity.
                            /// </summary>
                            private IndexEnumerator<E2C5> e2c5iter;
                            public Prepared(QueryExecutor queryExecutor, E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[3];
                                tables1id = new ulong[3][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;
                                // Five entity-2 slots, in the order table1 to table5, which both
                                // Exec and the Processor argument order follow.
                                e2iter = new IEnumerator<int>[5];
                                tables2id = new ulong[5][];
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
                            /// Fetches and probes eight tables, three from ts1 and five from ts2,
                            /// before any buffer is taken. It then gathers both sides, joins them
                            /// and calls f once per matching pair, exactly as the smaller variants
                            /// do.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {

                                var e1c = e2c.parent.e1c;
                                var table1id = e1c.table1(ts1);

                                tables1id[0] = table1id.ids;
                                e1c1iter.Reset(table1id);
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }
                                var table2id = e1c.table2(ts1);

                                tables1id[1] = table2id.ids;
                                e1c2iter.Reset(table2id);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id = e1c.table3(ts1);

                                tables1id[2] = table3id.ids;
                                e1c3iter.Reset(table3id);
                                if (!e1c3iter.MoveNext())
                                {
                                    return;
                                }
                                var table1id2 = e2c.table1(ts2);

                                tables2id[0] = table1id2.ids;
                                e2c1iter.Reset(table1id2);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }
                                var table2id2 = e2c.table2(ts2);

                                tables2id[1] = table2id2.ids;
                                e2c2iter.Reset(table2id2);
                                if (!e2c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id2 = e2c.table3(ts2);

                                tables2id[2] = table3id2.ids;
                                e2c3iter.Reset(table3id2);
                                if (!e2c3iter.MoveNext())
                                {
                                    return;
                                }
                                var table4id2 = e2c.table4(ts2);

                                tables2id[3] = table4id2.ids;
                                e2c4iter.Reset(table4id2);
                                if (!e2c4iter.MoveNext())
                                {
                                    return;
                                }
                                // The last probe: after it succeeds, every table has at least one
                                // item and Exec moves on to buffer allocation.
                                var table5id2 = e2c.table5(ts2);

                                tables2id[4] = table5id2.ids;
                                e2c5iter.Reset(table5id2);
                                if (!e2c5iter.MoveNext())
                                {
                                    return;
                                }

                                int[][] tableIdx1 = queryExecutor.GetIdxBufferList(3);
                                // Five index lists for entity 2. They are released with the
                                // matching count 5.
                                int[][] tableIdx2 = queryExecutor.GetIdxBufferList(5);
                                ulong[] entIds1 = queryExecutor.GetIDBuffer();
                                ulong[] entIds2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // Entity 2 is gathered over five tables, so tableIdx2 gets
                                    // five parallel position lists for count2 entities.
                                    int count1 = QueryExecutor.GatherEntity(entIds1, tableIdx1, tables1id, e1iter);
                                    int count2 = QueryExecutor.GatherEntity(entIds2, tableIdx2, tables2id, e2iter);
                                    if (count1 + count2 > 0)
                                    {
                                        ulong[] referenceBuffer = queryExecutor.GetIDBuffer();
                                        int[] indexes = queryExecutor.GetIdxBuffer();
                                        int[] reverseIndexes = queryExecutor.GetIdxBuffer();
                                        int[,] idx1 = queryExecutor.GetJoinIdxBuffer();
                                        int[,] idx2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            for (int i = 0; i < count1; i++)
                                                idx1[i, 0] = i;
                                            // As in the other variants, references come from
                                            // table3id.data through tableIdx1[2] with the parent
                                            // key. The entity-1 input mapping is the identity
                                            // filled just above.
                                            queryExecutor.FillReferences<E1C3>(referenceBuffer, count1, idx1, idx2, 0, table3id.data, tableIdx1[2], e2c.parent.key, 1);
                                            int count = QueryExecutor.Join(referenceBuffer, count1, entIds2, count2, indexes, reverseIndexes);
                                            for (int i = 0; i < count; i++)
                                            {
                                                int id1 = indexes[i];
                                                int id0 = idx2[id1, 0];
                                                int id2 = reverseIndexes[i];
                                                // Ten arguments: the entity-1 id and its three
                                                // components, then the entity-2 id and its five
                                                // components. Each component is picked through its
                                                // own tableIdx list at the same gathered position.
                                                f(entIds1[id0], ref table1id.data[tableIdx1[0][id0]], ref table2id.data[tableIdx1[1][id0]], ref table3id.data[tableIdx1[2][id0]], entIds2[id2], ref table1id2.data[tableIdx2[0][id2]], ref table2id2.data[tableIdx2[1][id2]], ref table3id2.data[tableIdx2[2][id2]], ref table4id2.data[tableIdx2[3][id2]], ref table5id2.data[tableIdx2[4][id2]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            throw;
                                        }
                                        catch (Exception e)
                                        {
                                            queryExecutor.HandleException(e);
                                            // Reported once here, then recognised by the outer
                                            // catch and rethrown as is.
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            queryExecutor.ReleaseJoinIdxBuffer(idx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(idx1);
                                            queryExecutor.ReleaseIdxBuffer(reverseIndexes);
                                            queryExecutor.ReleaseIdxBuffer(indexes);
                                            queryExecutor.ReleaseIDBuffer(referenceBuffer);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    queryExecutor.ReleaseIDBuffer(entIds2);
                                    queryExecutor.ReleaseIDBuffer(entIds1);
                                    // Release counts 5 and 3 must stay equal to the sizes
                                    // requested from GetIdxBufferList.
                                    queryExecutor.ReleaseIdxBufferList(tableIdx2, 5);
                                    queryExecutor.ReleaseIdxBufferList(tableIdx1, 3);
                                }
                            }

                            /// <summary>
                            /// Per-pair callback for the five-component shape. Components are
                            /// passed by ref into table storage, so changes persist.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5);
                        }
                    }

                    /// <summary>
                    /// Entity-2 variant with a single component. It runs the same pipeline with one
                    /// entity-2 table and one-slot entity-2 arrays.
                    /// </summary>
                    public class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public E2Components1c(Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }
                        public E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new E2Components1c<E2C1>.Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Prepared for one entity-2 component. e2iter and tables2id each hold a
                        /// single slot.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;
                            private IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IndexEnumerator<E1C3> e1c3iter;
                            private IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[3];
                                tables1id = new ulong[3][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;
                                // One slot each, holding e2c1iter and the single table's ids.
                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }
                            /// <summary>
                            /// Fetches four tables, probing the single entity-2 table last. For
                            /// entity 2, GatherEntity works from that one table's ids and
                            /// enumerator. The join and exception handling are unchanged.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {

                                var e1c = e2c.parent.e1c;
                                var table1id = e1c.table1(ts1);

                                tables1id[0] = table1id.ids;
                                e1c1iter.Reset(table1id);
                                if (!e1c1iter.MoveNext())
                                {
                                    return;
                                }
                                var table2id = e1c.table2(ts1);

                                tables1id[1] = table2id.ids;
                                e1c2iter.Reset(table2id);
                                if (!e1c2iter.MoveNext())
                                {
                                    return;
                                }
                                var table3id = e1c.table3(ts1);

                                tables1id[2] = table3id.ids;
                                e1c3iter.Reset(table3id);
                                if (!e1c3iter.MoveNext())
                                {
                                    return;
                                }
                                var table1id2 = e2c.table1(ts2);

                                tables2id[0] = table1id2.ids;
                                e2c1iter.Reset(table1id2);
                                if (!e2c1iter.MoveNext())
                                {
                                    return;
                                }

                                int[][] tableIdx1 = queryExecutor.GetIdxBufferList(3);
                                // A one-element index list for entity 2, released with count 1.
                                int[][] tableIdx2 = queryExecutor.GetIdxBufferList(1);
                                ulong[] entIds1 = queryExecutor.GetIDBuffer();
                                ulong[] entIds2 = queryExecutor.GetIDBuffer();
                                try
                                {
                                    int count1 = QueryExecutor.GatherEntity(entIds1, tableIdx1, tables1id, e1iter);
                                    int count2 = QueryExecutor.GatherEntity(entIds2, tableIdx2, tables2id, e2iter);
                                    if (count1 + count2 > 0)
                                    {
                                        ulong[] referenceBuffer = queryExecutor.GetIDBuffer();
                                        int[] indexes = queryExecutor.GetIdxBuffer();
                                        int[] reverseIndexes = queryExecutor.GetIdxBuffer();
                                        int[,] idx1 = queryExecutor.GetJoinIdxBuffer();
                                        int[,] idx2 = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            for (int i = 0; i < count1; i++)
                                                idx1[i, 0] = i;
                                            // The reference buffer is built the same way as in the
                                            // larger variants, from the third entity-1 component
                                            // and the parent key.
                                            queryExecutor.FillReferences<E1C3>(referenceBuffer, count1, idx1, idx2, 0, table3id.data, tableIdx1[2], e2c.parent.key, 1);
                                            int count = QueryExecutor.Join(referenceBuffer, count1, entIds2, count2, indexes, reverseIndexes);
                                            for (int i = 0; i < count; i++)
                                            {
                                                int id1 = indexes[i];
                                                int id0 = idx2[id1, 0];
                                                int id2 = reverseIndexes[i];
                                                // f receives the entity-1 id and three components,
                                                // then the entity-2 id and its single component.
                                                // Each is looked up through the matching tableIdx
                                                // list.
                                                f(entIds1[id0], ref table1id.data[tableIdx1[0][id0]], ref table2id.data[tableIdx1[1][id0]], ref table3id.data[tableIdx1[2][id0]], entIds2[id2], ref table1id2.data[tableIdx2[0][id2]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException)
                                        {
                                            throw;
                                        }
                                        catch (Exception e)
                                        {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            queryExecutor.ReleaseJoinIdxBuffer(idx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(idx1);
                                            queryExecutor.ReleaseIdxBuffer(reverseIndexes);
                                            queryExecutor.ReleaseIdxBuffer(indexes);
                                            queryExecutor.ReleaseIDBuffer(referenceBuffer);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException)
                                {
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    queryExecutor.ReleaseIDBuffer(entIds2);
                                    queryExecutor.ReleaseIDBuffer(entIds1);
                                    // Counts 1 and 3 mirror the GetIdxBufferList calls.
                                    queryExecutor.ReleaseIdxBufferList(tableIdx2, 1);
                                    queryExecutor.ReleaseIdxBufferList(tableIdx1, 3);
                                }
                            }

                            /// <summary>
                            /// Callback for the one-component shape. Components are passed by ref,
                            /// in table fetch order.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1);
                        }
                    }

                    public partial class E2Components1f<E2C1> where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// The same parent node as the other variants, giving access to the
                        /// entity-1 delegates and the join key.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        /// <summary>
                        /// Predicate over a single E2C1 component value, held next to the table
                        /// delegate it would apply to.
                        /// </summary>
                        public Func<E2C1, bool> filter1;
                    }

                }
            }
        }
    }
}
