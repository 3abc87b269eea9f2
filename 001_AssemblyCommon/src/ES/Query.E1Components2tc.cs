/*
 * Builds and runs typed entity queries over component tables. A builder stores delegates that pick
 * each table from a state object, plus optional row filters. Prepare binds the builder to a
 * QueryExecutor and creates enumerators that every run reuses. Exec fetches the tables and returns
 * early when any of them yields no row. Otherwise it gathers matching entities into buffers rented
 * from the executor and calls a processor with refs to each entity's components. Join stages do
 * this for a second entity set, pair the sets through references built from a component key or
 * from entity ids, and hand buffers back in finally blocks.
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
            public partial class E1Components3ccc<E1C1, E1C2, E1C3>
            where E1C1 : IComponent, new()
            where E1C2 : IComponent, new()
            where E1C3 : IComponent, new()
            {
                public partial class Entity2JoinTo1By3<TS2> where TS2 : new()
                {
                    public partial class E2Components1f<E2C1> where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Stores three things: the second-entity stage this builder sits under,
                        /// the delegate that picks the component table out of a TS2 state, and the
                        /// row predicate that Prepared later hands to a FilteredIndexEnumerator.
                        /// </summary>
                        public E2Components1f(Query.Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<E2C1, bool> filter1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.filter1 = filter1;
                        }

                        /// <summary>
                        /// Each call builds a new Prepared with its own enumerators and slot
                        /// arrays. Prepared only reads the builder's delegates.
                        /// </summary>
                        public E2Components1f<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
    
                        /// <summary>
                        /// Executable form of the key join. Its enumerators and id-slot arrays are
                        /// built once in the constructor and overwritten by every Exec, so calls on
                        /// one instance must not overlap.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1f<E2C1> e2c;


                            /// <summary>
                            /// Receives one joined pair: the first entity's id and refs to its
                            /// three components, then the matched second entity's id and a ref to
                            /// its component. Writes through the refs change the stored components
                            /// in place.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1);
                            
                            /// <summary>
                            /// Enumerators for the first entity's tables, in the same order as
                            /// tables1id. GatherEntity receives both arrays, so slot k of each must
                            /// describe the same table.
                            /// </summary>
                            private IEnumerator<int>[] e1iter;
                            /// <summary>
                            /// Per-table entity id arrays, refreshed from each fetched table at the
                            /// start of Exec.
                            /// </summary>
                            private UInt64[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IndexEnumerator<E1C3> e1c3iter;

                            /// <summary>
                            /// Same layout for the second entity, with one slot because it reads a
                            /// single table.
                            /// </summary>
                            private IEnumerator<int>[] e2iter;
                            private UInt64[][] tables2id;
                            private FilteredIndexEnumerator<E2C1> e2c1iter;
                            
                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1By3<TS2>.E2Components1f<E2C1> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1 = e2c.parent.e1c;
                                
                                // Slots 0 to 2 follow table1, table2 and table3 of the
                                // first-entity builder. Exec fills tables1id and reads
                                // e1idxbuflist in the same order.
                                e1iter = new IEnumerator<int>[3];
                                tables1id = new UInt64[3][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;

                                e2iter = new IEnumerator<int>[1];
                                tables2id = new UInt64[1][];
                                // The second entity's predicate goes into its enumerator here, so
                                // it is applied while that table is walked rather than in Exec.
                                e2c1iter = new FilteredIndexEnumerator<E2C1>(e2c.filter1);
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// Runs the query against the first state ts1 and the second state ts2,
                            /// calling f once per joined pair.
                            /// </summary>
                            public void Exec(
                                TS1 ts1, 
                                TS2 ts2, 
                                Processor f
                            )
                            {
                                    var e1 = e2c.parent.e1c;
                                    
                                    // Each table is fetched, its id array recorded, and its
                                    // enumerator reset and advanced once. If any enumerator yields
                                    // no row, Exec returns before renting any buffer. The
                                    // enumerators reach GatherEntity already advanced by this
                                    // check.
                                    var t1_1 = e1.table1(ts1);
                                    tables1id[0] = t1_1.ids;
                                    e1c1iter.Reset(t1_1);
                                    if (!e1c1iter.MoveNext()) {
                                        return;
                                    }
                                    var t1_2 = e1.table2(ts1);
                                    tables1id[1] = t1_2.ids;
                                    e1c2iter.Reset(t1_2);
                                    if (!e1c2iter.MoveNext()) {
                                        return;
                                    }
                                    var t1_3 = e1.table3(ts1);
                                    tables1id[2] = t1_3.ids;
                                    e1c3iter.Reset(t1_3);
                                    if (!e1c3iter.MoveNext()) {
                                        return;
                                    }
                                    var t2_1 = e2c.table1(ts2);
                                    tables2id[0] = t2_1.ids;
                                    e2c1iter.Reset(t2_1);
                                    if (!e2c1iter.MoveNext()) {
                                        return;
                                    }

                                    // The list counts 3 and 1 match the number of tables per side.
                                    // The same counts must be passed again when the lists are
                                    // released in finally.
                                    var e1idxbuflist = queryExecutor.GetIdxBufferList(3);
                                    var e2idxbuflist = queryExecutor.GetIdxBufferList(1);
                                    var e1idbuf = queryExecutor.GetIDBuffer();
                                    var e2idbuf = queryExecutor.GetIDBuffer();

                                    try {
                                        // Each call returns how many entities were gathered. For
                                        // gathered entity i, the id buffer holds its id at i, and
                                        // list k holds its row in table k; the loop below indexes
                                        // the data arrays this way.
                                        int e1len = QueryExecutor.GatherEntity(e1idbuf, e1idxbuflist, tables1id, e1iter);
                                        int e2len = QueryExecutor.GatherEntity(e2idbuf, e2idxbuflist, tables2id, e2iter);
                                    
                                        // The join buffers are rented only when at least one side
                                        // gathered something. Otherwise only the gather buffers
                                        // are returned, by the outer finally.
                                        if (e1len + e2len > 0)
                                        {                                        
                                            var joinentities = queryExecutor.GetIDBuffer();
                                            var referencebuffer = queryExecutor.GetIdxBuffer();
                                            var lhsidxbuf = queryExecutor.GetIdxBuffer();
                                            var rhsidxbuf = queryExecutor.GetJoinIdxBuffer();
                                            var referenceidxbuf = queryExecutor.GetJoinIdxBuffer();
                                        
                                            try {
                                                // Column 0 of rhsidxbuf gets the identity map over
                                                // the first side's gathered positions. With e1len =
                                                // 3, rows 0, 1 and 2 hold 0, 1 and 2.
                                                for (int t = 0; t < e1len; t++) {
                                                    rhsidxbuf[t, 0] = t;
                                                }
                                                
                                                // Builds references from the third component of each
                                                // gathered first entity using the parent's key
                                                // delegate. It reads rows through e1idxbuflist[2],
                                                // writes the references into joinentities, and
                                                // records the reference-to-position mapping in
                                                // referenceidxbuf.
                                                queryExecutor.FillReferences<E1C3>(joinentities, e1len, rhsidxbuf, referenceidxbuf, 0, t1_3.data, e1idxbuflist[2], 
                                                    e2c.parent.key, 1);
                                                // Matches those references against the second side's
                                                // gathered ids and returns joinlen pairs. For each
                                                // pair, referencebuffer holds a reference row and
                                                // lhsidxbuf holds the second side's gathered
                                                // position.
                                                int joinlen = QueryExecutor.Join(joinentities, e1len, e2idbuf, e2len, referencebuffer, lhsidxbuf);

                                                // Worked pair: if referencebuffer[0] = 2,
                                                // referenceidxbuf[2,0] = 1 and lhsidxbuf[0] = 0,
                                                // then f gets first-side gathered entity 1 and
                                                // second-side gathered entity 0. Each component is
                                                // read at that entity's row in its own table.
                                                for (int i = 0; i < joinlen; i++) {
                                                    var l = referencebuffer[i];
                                                    var j = referenceidxbuf[l,0];
                                                    var e2i = lhsidxbuf[i];
                                                    
                                                    f(e1idbuf[j], ref t1_1.data[e1idxbuflist[0][j]], ref t1_2.data[e1idxbuflist[1][j]], ref t1_3.data[e1idxbuflist[2][j]],
                                                        e2idbuf[e2i], ref t2_1.data[e2idxbuflist[0][e2i]]);
                                                }
                                            }    
                                            catch (QueryExecutor.HandledException) {
                                                // An already handled error passes through untouched,
                                                // so the outer catch does not report it a second
                                                // time.
                                                throw;
                                            }           
                                            catch (Exception err) {
                                                // Any other error, including one thrown by f, is
                                                // reported to the executor once. It is then wrapped
                                                // so that enclosing catches only rethrow it.
                                                queryExecutor.HandleException(err);
                                                throw new QueryExecutor.HandledException(err);
                                            }
                                            finally {
                                                // Join buffers go back in the reverse order of
                                                // renting, whether the loop ended normally or by an
                                                // exception.
                                                queryExecutor.ReleaseJoinIdxBuffer(referenceidxbuf);
                                                queryExecutor.ReleaseJoinIdxBuffer(rhsidxbuf);
                                                queryExecutor.ReleaseIdxBuffer(lhsidxbuf);
                                                queryExecutor.ReleaseIdxBuffer(referencebuffer);
                                                queryExecutor.ReleaseIDBuffer(joinentities);
                                            }
                                        }
                                    }
                                    catch (QueryExecutor.HandledException) {
                                        // A wrapped error from the join step, or one already
                                        // handled further in, is rethrown as is.
                                        throw;
                                    }           
                                    catch (Exception err) {
                                        // Errors from the gather step are reported and wrapped
                                        // here, the same way as in the inner catch.
                                        queryExecutor.HandleException(err);
                                        throw new QueryExecutor.HandledException(err);
                                    }     
                                    finally {                                        
                                        // Returns the gather buffers on every path after they were
                                        // rented, including join errors. The list counts match the
                                        // GetIdxBufferList calls.
                                        queryExecutor.ReleaseIDBuffer(e2idbuf);
                                        queryExecutor.ReleaseIDBuffer(e1idbuf);                                    
                                        queryExecutor.ReleaseIdxBufferList(e2idxbuflist, 1);
                                        queryExecutor.ReleaseIdxBufferList(e1idxbuflist, 3);
                                    }
                            }
                                
                        }
                        
                    }
                }

                /// <summary>
                /// Second-entity stage that pairs the two sets by entity id instead of a component
                /// key, so it keeps only the first-entity builder.
                /// </summary>
                public class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3> e1c;
                    public Entity2JoinTo1ByID(Query.Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3> e1c)
                    {
                        this.e1c = e1c;
                    }

                    /// <summary>
                    /// Starts the second entity's component list with one unfiltered table, picked
                    /// from a TS2 state.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1) where E2C1 : IComponent, new()
                    {
                        return new Query.Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>(this, table1);
                    }

                    /// <summary>
                    /// Builder for the id join with one second-entity component. It has no
                    /// predicate, so Prepared walks its table with a plain IndexEnumerator.
                    /// </summary>
                    public class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;

                        public E2Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        /// <summary>
                        /// Returns a fresh Prepared bound to the executor. The builder's table
                        /// delegates are called again on every Exec.
                        /// </summary>
                        public E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
    
                        /// <summary>
                        /// Executable form of the id join. As in the key join, its enumerators and
                        /// id slots are reused and overwritten by each Exec.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c;

                            /// <summary>
                            /// Same shape as the key-join processor: the first entity's id and
                            /// three component refs, then the second entity's id and its component
                            /// ref.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ulong e2id, ref E2C1 e2c1);
                            
                            private IEnumerator<int>[] e1iter;
                            private UInt64[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;
                            private IndexEnumerator<E1C3> e1c3iter;

                            /// <summary>
                            /// One slot for the second entity's single table.
                            /// </summary>
                            private IEnumerator<int>[] e2iter;
                            private UInt64[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            
                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components3ccc<E1C1, E1C2, E1C3>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1 = e2c.parent.e1c;
                                
                                // The table order 0 to 2 here must match the order in which Exec
                                // writes tables1id and indexes e1idxbuflist.
                                e1iter = new IEnumerator<int>[3];
                                tables1id = new UInt64[3][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;

                                e2iter = new IEnumerator<int>[1];
                                tables2id = new UInt64[1][];
                                // Unlike the key join, the second entity's table is walked
                                // unfiltered.
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// Runs the id join over ts1 and ts2, calling f once per matched pair.
                            /// </summary>
                            public void Exec(
                                TS1 ts1, 
                                TS2 ts2, 
                                Processor f
                            )
                            {
                                    var e1 = e2c.parent.e1c;
                                    
                                    // Same early-exit chain as the key join: the first table whose
                                    // enumerator yields no row ends Exec before any buffer is
                                    // rented.
                                    var t1_1 = e1.table1(ts1);
                                    tables1id[0] = t1_1.ids;
                                    e1c1iter.Reset(t1_1);
                                    if (!e1c1iter.MoveNext()) {
                                        return;
                                    }
                                    var t1_2 = e1.table2(ts1);
                                    tables1id[1] = t1_2.ids;
                                    e1c2iter.Reset(t1_2);
                                    if (!e1c2iter.MoveNext()) {
                                        return;
                                    }
                                    var t1_3 = e1.table3(ts1);
                                    tables1id[2] = t1_3.ids;
                                    e1c3iter.Reset(t1_3);
                                    if (!e1c3iter.MoveNext()) {
                                        return;
                                    }
                                    var t2_1 = e2c.table1(ts2);
                                    tables2id[0] = t2_1.ids;
                                    e2c1iter.Reset(t2_1);
                                    if (!e2c1iter.MoveNext()) {
                                        return;
                                    }

                                    // The counts 3 and 1 must be repeated when these lists are
                                    // released in finally.
                                    var e1idxbuflist = queryExecutor.GetIdxBufferList(3);
                                    var e2idxbuflist = queryExecutor.GetIdxBufferList(1);
                                    var e1idbuf = queryExecutor.GetIDBuffer();
                                    var e2idbuf = queryExecutor.GetIDBuffer();

                                    try {
                                        // Gathers both sides independently into their own id
                                        // buffers and row lists.
                                        int e1len = QueryExecutor.GatherEntity(e1idbuf, e1idxbuflist, tables1id, e1iter);
                                        int e2len = QueryExecutor.GatherEntity(e2idbuf, e2idxbuflist, tables2id, e2iter);
                                    
                                        if (e1len + e2len > 0)
                                        {                                        
                                            var joinentities = queryExecutor.GetIDBuffer();
                                            var referencebuffer = queryExecutor.GetIdxBuffer();
                                            var lhsidxbuf = queryExecutor.GetIdxBuffer();
                                            var rhsidxbuf = queryExecutor.GetJoinIdxBuffer();
                                            var referenceidxbuf = queryExecutor.GetJoinIdxBuffer();
                                        
                                            try {
                                                // Identity map in column 0, as in the key join.
                                                for (int t = 0; t < e1len; t++) {
                                                    rhsidxbuf[t, 0] = t;
                                                }
                                                
                                        // References come from the first table's own entity ids at
                                        // each gathered row, read through e1idxbuflist[0], instead
                                        // of from a component key. The second side is therefore
                                        // matched against first-entity ids.
                                        queryExecutor.FillIDReferences(joinentities, e1len, rhsidxbuf, referenceidxbuf, 0, t1_1.ids, e1idxbuflist[0], 1);
                                                int joinlen = QueryExecutor.Join(joinentities, e1len, e2idbuf, e2len, referencebuffer, lhsidxbuf);

                                                // Each pair maps back the same way: reference row to
                                                // first-side position through referenceidxbuf, and
                                                // second-side position through lhsidxbuf.
                                                for (int i = 0; i < joinlen; i++) {
                                                    var l = referencebuffer[i];
                                                    var j = referenceidxbuf[l,0];
                                                    var e2i = lhsidxbuf[i];
                                                    
                                                    f(e1idbuf[j], ref t1_1.data[e1idxbuflist[0][j]], ref t1_2.data[e1idxbuflist[1][j]], ref t1_3.data[e1idxbuflist[2][j]],
                                                        e2idbuf[e2i], ref t2_1.data[e2idxbuflist[0][e2i]]);
                                                }
                                            }    
                                            catch (QueryExecutor.HandledException) {
                                                // Already handled errors are rethrown untouched.
                                                throw;
                                            }           
                                            catch (Exception err) {
                                                // Other errors are reported once and wrapped, so the
                                                // outer catch only rethrows them.
                                                queryExecutor.HandleException(err);
                                                throw new QueryExecutor.HandledException(err);
                                            }
                                            finally {
                                                // Reverse-order release of the join buffers on every
                                                // exit from the join step.
                                                queryExecutor.ReleaseJoinIdxBuffer(referenceidxbuf);
                                                queryExecutor.ReleaseJoinIdxBuffer(rhsidxbuf);
                                                queryExecutor.ReleaseIdxBuffer(lhsidxbuf);
                                                queryExecutor.ReleaseIdxBuffer(referencebuffer);
                                                queryExecutor.ReleaseIDBuffer(joinentities);
                                            }
                                        }
                                    }
                                    catch (QueryExecutor.HandledException) {
                                        // Handled errors from the join step pass straight through.
                                        throw;
                                    }           
                                    catch (Exception err) {
                                        // Errors from gathering are reported and wrapped here.
                                        queryExecutor.HandleException(err);
                                        throw new QueryExecutor.HandledException(err);
                                    }     
                                    finally {                                        
                                        // Gather buffers are returned on every path after they
                                        // were rented, with list counts matching the rentals.
                                        queryExecutor.ReleaseIDBuffer(e2idbuf);
                                        queryExecutor.ReleaseIDBuffer(e1idbuf);                                    
                                        queryExecutor.ReleaseIdxBufferList(e2idxbuflist, 1);
                                        queryExecutor.ReleaseIdxBufferList(e1idxbuflist, 3);
                                    }
                            }
                                
                        }
                        
                    }
                }

            }
            

            /// <summary>
            /// Single-entity query over five component tables with a predicate on the first table
            /// only. It has no join stage.
            /// </summary>
            public class E1Components5fcccc<E1C1, E1C2, E1C3, E1C4, E1C5>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
                where E1C5 : IComponent, new()
            {
                public Entity1JoinTo0By0<TS1> parent;
                /// <summary>
                /// Delegates that pick each component table from a TS1 state. Exec calls them on
                /// every run, so each run reads whatever tables they return then.
                /// </summary>
                public Func<TS1, Table<E1C1>> table1;
                /// <summary>
                /// Row predicate for the first table, passed to its FilteredIndexEnumerator in
                /// Prepared.
                /// </summary>
                public Func<E1C1, bool> filter1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<TS1, Table<E1C3>> table3;
                public Func<TS1, Table<E1C4>> table4;
                public Func<TS1, Table<E1C5>> table5;

                public E1Components5fcccc(
                    Query.Entity1JoinTo0By0<TS1> parent, 
                    Func<TS1, Table<E1C1>> table1, 
                    Func<E1C1, bool> filter1, 
                    Func<TS1, Table<E1C2>> table2, 
                    Func<TS1, Table<E1C3>> table3, 
                    Func<TS1, Table<E1C4>> table4, 
                    Func<TS1, Table<E1C5>> table5)
                {
                    this.parent = parent;
                    this.table1 = table1;
                    this.filter1 = filter1;
                    this.table2 = table2;
                    this.table3 = table3;
                    this.table4 = table4;
                    this.table5 = table5;
                }


                /// <summary>
                /// Builds a reusable Prepared, and each call gets its own enumerators.
                /// </summary>
                public E1Components5fcccc<E1C1, E1C2, E1C3, E1C4, E1C5>.Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Prepared(queryExecutor, this);
                }
    
                /// <summary>
                /// Executable form of the five-table query. Exec reuses and overwrites the
                /// enumerators and tables1id, so calls on one instance must not overlap.
                /// </summary>
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public Entity1JoinTo0By0<TS1>.E1Components5fcccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c;

                    /// <summary>
                    /// Receives the entity id and refs to its five components. Writes through the
                    /// refs go to the stored components.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4, ref E1C5 e1c5);
                    
                    private IEnumerator<int>[] e1iter;
                    private UInt64[][] tables1id;
                    private FilteredIndexEnumerator<E1C1> e1c1iter;
                    private IndexEnumerator<E1C2> e1c2iter;
                    private IndexEnumerator<E1C3> e1c3iter;
                    private IndexEnumerator<E1C4> e1c4iter;
                    private IndexEnumerator<E1C5> e1c5iter;


                    public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components5fcccc<E1C1, E1C2, E1C3, E1C4, E1C5> e1c) {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        
                        // Enumerator slot k and tables1id slot k both stand for table k+1.
                        // GatherEntity and the Processor call rely on this order.
                        e1iter = new IEnumerator<int>[5];
                        tables1id = new UInt64[5][];
                        // Only the first table is filtered; tables 2 to 5 use plain
                        // IndexEnumerators.
                        e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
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
                    /// Calls f once per entity gathered from the tables of ts1.
                    /// </summary>
                    public void Exec(
                        TS1 ts1, 
                        Processor f
                    )
                    {
                        // Each table in turn is fetched, its ids recorded, and its enumerator
                        // reset and advanced. The first one with no row returns before any buffer
                        // is rented, and the enumerators reach GatherEntity already advanced.
                        var t1_1 = e1c.table1(ts1);
                        tables1id[0] = t1_1.ids;
                        e1c1iter.Reset(t1_1);
                        if (!e1c1iter.MoveNext()) {
                            return;
                        }                        
                        var t1_2 = e1c.table2(ts1);
                        tables1id[1] = t1_2.ids;
                        e1c2iter.Reset(t1_2);
                        if (!e1c2iter.MoveNext()) {
                            return;
                        }
                        
                        var t1_3 = e1c.table3(ts1);
                        tables1id[2] = t1_3.ids;
                        e1c3iter.Reset(t1_3);
                        if (!e1c3iter.MoveNext()) {
                            return;
                        }                        
                        var t1_4 = e1c.table4(ts1);
                        tables1id[3] = t1_4.ids;
                        e1c4iter.Reset(t1_4);
                        if (!e1c4iter.MoveNext()) {
                            return;
                        }
                        
                        var t1_5 = e1c.table5(ts1);
                        tables1id[4] = t1_5.ids;
                        e1c5iter.Reset(t1_5);
                        if (!e1c5iter.MoveNext()) {
                            return;
                        }
                        // Five index lists, one per table. The same count goes to
                        // ReleaseIdxBufferList.
                        var idxbuflist = queryExecutor.GetIdxBufferList(5);
                        var idbuf = queryExecutor.GetIDBuffer();

                        try {
                            int len = QueryExecutor.GatherEntity(idbuf, idxbuflist, tables1id, e1iter);
                        
                            // For gathered entity i, idxbuflist[k][i] is its row in table k+1. For
                            // example, with idxbuflist[0][0] = 4 and idxbuflist[1][0] = 7, the
                            // first call gets row 4 of the first table and row 7 of the second.
                            for (int i = 0; i < len; i++) {
                                f(idbuf[i], ref t1_1.data[idxbuflist[0][i]], ref t1_2.data[idxbuflist[1][i]], ref t1_3.data[idxbuflist[2][i]], ref t1_4.data[idxbuflist[3][i]], ref t1_5.data[idxbuflist[4][i]]);
                            }
                        }    
                        catch (QueryExecutor.HandledException) {
                            // Rethrows handled errors unchanged.
                            throw;
                        }           
                        catch (Exception err) {
                            // Reports other errors once to the executor, then wraps them so
                            // callers see a HandledException.
                            queryExecutor.HandleException(err);
                            throw new QueryExecutor.HandledException(err);
                        }     
                        finally {        
                            // Buffers return to the executor whether the loop finished or f threw.
                            queryExecutor.ReleaseIDBuffer(idbuf);                                    
                            queryExecutor.ReleaseIdxBufferList(idxbuflist, 5);
                        }
                    }
                }
            }
            public partial class E1Components2tc<E1C1, E1C2>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                public Entity1JoinTo0By0<TS1> parent;
                public Func<TS1, Table<E1C1>> table1;
                /// <summary>
                /// Row predicate that also takes an int. Prepared hands it to a
                /// FilteredTimeIndexEnumerator, and Exec supplies the int as its time argument.
                /// </summary>
                public Func<E1C1, int, bool> filter1;
                public Func<TS1, Table<E1C2>> table2;

                public E1Components2tc(
                    Query.Entity1JoinTo0By0<TS1> parent, 
                    Func<TS1, Table<E1C1>> table1, 
                    Func<E1C1, int, bool> filter1, 
                    Func<TS1, Table<E1C2>> table2)
                {
                    this.parent = parent;
                    this.table1 = table1;
                    this.filter1 = filter1;
                    this.table2 = table2;
                }


                /// <summary>
                /// Builds a reusable Prepared for the single-entity form.
                /// </summary>
                public E1Components2tc<E1C1, E1C2>.Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Prepared(queryExecutor, this);
                }

                /// <summary>
                /// Starts a second-entity stage that keeps joinTable and key for matching. Both
                /// work on E1C2, the first entity's second component type.
                /// </summary>
                public E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> Join<TS2>(Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key) where TS2 : new()
                {
                    return new Entity2JoinTo1By2<TS2>(this, joinTable, key);
                }
    
                /// <summary>
                /// Executable form of the two-table query, with a time-aware predicate on the first
                /// table.
                /// </summary>
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2> e1c;

                    /// <summary>
                    /// Receives the entity id and refs to its two components.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2);
                    
                    private IEnumerator<int>[] e1iter;
                    private UInt64[][] tables1id;
                    /// <summary>
                    /// Holds the time predicate; Exec passes the time value through Reset.
                    /// </summary>
                    private FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                    private IndexEnumerator<E1C2> e1c2iter;

                    public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2> e1c) {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        
                        // Slot 0 is the filtered first table and slot 1 the second, matching
                        // tables1id.
                        e1iter = new IEnumerator<int>[2];
                        tables1id = new UInt64[2][];
                        e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);
                        e1iter[0] = e1c1iter;
                        e1c2iter = new IndexEnumerator<E1C2>();
                        e1iter[1] = e1c2iter;
                    }

                    /// <summary>
                    /// time only affects the first table's predicate; the second table is read
                    /// unfiltered.
                    /// </summary>
                    public void Exec(
                        TS1 ts1, 
                        int time, 
                        Processor f
                    )
                    {
                        var t1_1 = e1c.table1(ts1);
                        tables1id[0] = t1_1.ids;
                        // Reset also sets the time for this run, so the predicate sees the value
                        // given to this call.
                        e1c1iter.Reset(t1_1, time);
                        if (!e1c1iter.MoveNext()) {
                            return;
                        }                        
                        // An empty second table also ends the query before buffers are rented.
                        var t1_2 = e1c.table2(ts1);
                        tables1id[1] = t1_2.ids;
                        e1c2iter.Reset(t1_2);
                        if (!e1c2iter.MoveNext()) {
                            return;
                        }
                        // Two index lists, released with the same count in finally.
                        var idxbuflist = queryExecutor.GetIdxBufferList(2);
                        var idbuf = queryExecutor.GetIDBuffer();

                        try {
                            int len = QueryExecutor.GatherEntity(idbuf, idxbuflist, tables1id, e1iter);
                        
                            // idxbuflist[0][i] and idxbuflist[1][i] are entity i's rows in the
                            // first and second tables.
                            for (int i = 0; i < len; i++) {
                                f(idbuf[i], ref t1_1.data[idxbuflist[0][i]], ref t1_2.data[idxbuflist[1][i]]);
                            }
                        }    
                        catch (QueryExecutor.HandledException) {
                            // Handled errors pass through without a second report.
                            throw;
                        }           
                        catch (Exception err) {
                            // Other errors are reported once, then wrapped.
                            queryExecutor.HandleException(err);
                            throw new QueryExecutor.HandledException(err);
                        }     
                        finally {        
                            // Returns both buffers on every path after renting.
                            queryExecutor.ReleaseIDBuffer(idbuf);                                    
                            queryExecutor.ReleaseIdxBufferList(idxbuflist, 2);
                        }
                    }
                }

                public partial class Entity2JoinTo1By2<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// The first-entity builder this join hangs from. Later stages reach its tables
                    /// and predicate through it.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2> e1c;
                    /// <summary>
                    /// Table delegate kept for the join, alongside key below, which maps an E1C2
                    /// component to a ulong.
                    /// </summary>
                    public Func<TS1, Table<E1C2>> joinTable;
                    public Func<E1C2, ulong> key;

                    public Entity2JoinTo1By2(Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2> e1c, Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }
    
                    /// <summary>
                    /// Second entity with one time-filtered table. The predicate takes the same
                    /// kind of int the time-aware enumerator receives.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1t<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1, Func<E2C1, int, bool> filter1) where E2C1 : IComponent, new()
                    {
                        return new Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1t<E2C1>(this, table1, filter1);
                    }
                    /// <summary>
                    /// Second entity with one unfiltered table.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1) where E2C1 : IComponent, new()
                    {
                        return new Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>(this, table1);
                    }
                    /// <summary>
                    /// Second entity with two unfiltered tables, kept in the order given.
                    /// </summary>
                    public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2) where E2C1 : IComponent, new() where E2C2 : IComponent, new()
                    {
                        return new Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2>(this, table1, table2);
                    }

                    public partial class E2Components1t<E2C1> where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Join stage above this builder. Prepared reaches the first-entity builder
                        /// through parent.e1c.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<E2C1, int, bool> filter1;

                        /// <summary>
                        /// Stores the second entity's table picker and its time predicate.
                        /// </summary>
                        public E2Components1t(Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<E2C1, int, bool> filter1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.filter1 = filter1;
                        }

                        /// <summary>
                        /// Builds a fresh Prepared with time-aware enumerators on both sides.
                        /// </summary>
                        public E2Components1t<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
    
                        public partial class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1t<E2C1> e2c;

                            /// <summary>
                            /// First-entity enumerators and id slots, ordered as the first
                            /// builder's table1 and table2.
                            /// </summary>
                            private IEnumerator<int>[] e1iter;
                            private UInt64[][] tables1id;
                            private FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;

                            /// <summary>
                            /// Single-table slots for the second entity.
                            /// </summary>
                            private IEnumerator<int>[] e2iter;
                            private UInt64[][] tables2id;
                            private FilteredTimeIndexEnumerator<E2C1> e2c1iter;
                            
                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1t<E2C1> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1 = e2c.parent.e1c;
                                
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new UInt64[2][];
                                // The first entity's first table is filtered by the first
                                // builder's time predicate, independently of the second entity's.
                                e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                e2iter = new IEnumerator<int>[1];
                                tables2id = new UInt64[1][];
                                // The second entity's only table uses this builder's own time
                                // predicate.
                                e2c1iter = new FilteredTimeIndexEnumerator<E2C1>(e2c.filter1);
                                e2iter[0] = e2c1iter;
                            }
                        }
                        
                    }
                }

            }
        }
        
    }
    
}
