/*
 * Runs component queries over tables of entity data in two shapes: a single-entity query that
 * reads four component tables in step, and two-entity joins in which a key read from one of the
 * first entity's components is matched against the ids gathered for the second entity. The builder
 * classes store a parent link and Func selectors that pick a Table from a caller-supplied state
 * object (TS1 or TS2). Prepare binds a builder to a QueryExecutor and returns a Prepared object
 * that creates its index enumerators once and reuses them. Each Exec call picks tables from the
 * state, resets the enumerators, gathers matching entities with one data index per table,
 * optionally joins them, and then calls the Processor with refs into table data so components can
 * be changed in place. Scratch buffers are borrowed from the QueryExecutor and returned in finally
 * blocks.
 */
using BEPUutilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components2tc<E1C1, E1C2>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                public partial class Entity2JoinTo1By2<TS2> where TS2 : new()
                {
                    public partial class E2Components1t<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        public partial class Prepared
                        {
                            /// <summary>
                            /// Callback for one joined pair. It receives the first entity's id and
                            /// its two components, then the second entity's id and its component,
                            /// each component by ref into its table's data.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1);

                            /// <summary>
                            /// Picks the tables for ts1 and ts2 and gathers both entity sets. It
                            /// builds join keys from the second e1 component, joins them to the e2
                            /// ids and calls f once per matched pair. If any table's enumerator is
                            /// empty at the start, it returns before borrowing buffers.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
                            {
                                // e1
                                var table1 = e2c.parent.e1c.table1(ts1);
                                // The table is chosen from ts1 on every call, so this ids slot is
                                // rewritten each time rather than cached from an earlier call.
                                tables1id[0] = table1.ids;
                                // Only this first e1 table's enumerator is reset with time; the
                                // second e1 table is reset without it.
                                e1c1iter.Reset(table1, time);
                                // Returning here, before any buffer is borrowed, means nothing
                                // needs releasing and f is never called.
                                if (!e1c1iter.MoveNext()) return;

                                var table2 = e2c.parent.e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;

                                // e2
                                var table3 = e2c.table1(ts2);
                                tables2id[0] = table3.ids;
                                // On this path the single e2 table is also reset with the time
                                // value.
                                e2c1iter.Reset(table3, time);
                                if (!e2c1iter.MoveNext()) return;

                                // The list sizes match the table counts, 2 for e1 and 1 for e2.
                                // The release calls in the outer finally must pass the same
                                // counts.
                                var e1idxbufflist = queryExecutor.GetIdxBufferList(2);
                                var e2idxbufflist = queryExecutor.GetIdxBufferList(1);
                                var e1idbuff = queryExecutor.GetIDBuffer();
                                var e2idbuff = queryExecutor.GetIDBuffer();

                                try {
                                    // GatherEntity fills an id buffer and one index list per table
                                    // and returns how many entities it gathered. For gathered
                                    // entity i, e1idbuff[i] is its id and e1idxbufflist[k][i] is
                                    // its row in table k+1.
                                    var e1count = QueryExecutor.GatherEntity(e1idbuff, e1idxbufflist, tables1id, e1iter);
                                    var e2count = QueryExecutor.GatherEntity(e2idbuff, e2idxbufflist, tables2id, e2iter);

                                    // The method returns only when both counts are zero. This
                                    // return is inside the try, so the outer finally still hands
                                    // back the four first-stage buffers.
                                    if (e1count + e2count == 0) return;

                                    // These second-stage buffers are borrowed only after the
                                    // gather, and the inner finally returns them.
                                    var refidbuff = queryExecutor.GetIDBuffer();

                                    var e2idxbuff = queryExecutor.GetIdxBuffer();
                                    var e1e2idxbuff = queryExecutor.GetIdxBuffer();

                                    var e1idxbuff = queryExecutor.GetJoinIdxBuffer();
                                    var refidxbuff = queryExecutor.GetJoinIdxBuffer();

                                    // The nested try lets the inner finally release the
                                    // second-stage buffers first. The outer finally then releases
                                    // the first-stage ones, on success, on the early return above,
                                    // and on failure.
                                    try {

                                        // This seeds column 0 with the identity map 0..e1count-1,
                                        // so FillReferences starts from each gathered e1 position.
                                        for (int i = 0; i < e1count; ++i) e1idxbuff[i, 0] = i;

                                        // The join key is read from the second e1 component
                                        // through e2c.parent.key, locating each entity's row in
                                        // table2.data with e1idxbufflist[1]. After this call, as
                                        // the loop below relies on, refidxbuff[r, 0] maps
                                        // reference position r back to a gathered e1 position.
                                        queryExecutor.FillReferences<E1C2>(refidbuff, e1count, e1idxbuff, refidxbuff, 0, table2.data, e1idxbufflist[1], e2c.parent.key, 1);

                                        // Join returns the number of matched pairs. For pair i,
                                        // e2idxbuff[i] is a position in refidbuff and
                                        // e1e2idxbuff[i] is a position in e2idbuff, as the loop's
                                        // indexing shows.
                                        var size = QueryExecutor.Join(refidbuff, e1count, e2idbuff, e2count, e2idxbuff, e1e2idxbuff);

                                        // Trace: if size is 1, e2idxbuff[0] is 2 and refidxbuff[2,
                                        // 0] is 2, then f gets e1idbuff[2] with
                                        // table1.data[e1idxbufflist[0][2]] and
                                        // table2.data[e1idxbufflist[1][2]]. If e1e2idxbuff[0] is
                                        // 0, the e2 side is e2idbuff[0] with
                                        // table3.data[e2idxbufflist[0][0]].
                                        for (int i = 0; i < size; ++i) {
                                            var e1idx = e2idxbuff[i];
                                            var e1refidx = refidxbuff[e1idx, 0];
                                            var e2idx = e1e2idxbuff[i];
                                            // The refs point straight into table data, so any
                                            // write the callback makes changes the stored
                                            // component.
                                            f(e1idbuff[e1refidx], ref table1.data[e1idxbufflist[0][e1refidx]], ref table2.data[e1idxbufflist[1][e1refidx]], e2idbuff[e2idx], ref table3.data[e2idxbufflist[0][e2idx]]);
                                        }
                                    } catch (QueryExecutor.HandledException) {
                                        // An already-handled exception passes through unchanged,
                                        // so neither this catch nor the outer one reports it to
                                        // the executor a second time.
                                        throw;
                                    } catch (Exception e) {
                                        // Any other failure, including one thrown by f, is
                                        // reported once and then wrapped. The outer catch only
                                        // rethrows the wrapped exception.
                                        queryExecutor.HandleException(e);
                                        throw new QueryExecutor.HandledException(e);
                                    } finally {
                                        // Every buffer borrowed in the second stage is returned
                                        // here, each through the release call matching its Get
                                        // kind.
                                        queryExecutor.ReleaseJoinIdxBuffer(refidxbuff);
                                        queryExecutor.ReleaseJoinIdxBuffer(e1idxbuff);
                                        queryExecutor.ReleaseIdxBuffer(e1e2idxbuff);
                                        queryExecutor.ReleaseIdxBuffer(e2idxbuff);
                                        queryExecutor.ReleaseIDBuffer(refidbuff);
                                    }
                                } catch (QueryExecutor.HandledException) {
                                    throw;
                                } catch (Exception e) {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                } finally {
                                    // The first-stage buffers are returned after the inner finally
                                    // has already run. The list counts here must equal the counts
                                    // passed to GetIdxBufferList.
                                    queryExecutor.ReleaseIDBuffer(e2idbuff);
                                    queryExecutor.ReleaseIDBuffer(e1idbuff);
                                    queryExecutor.ReleaseIdxBufferList(e2idxbufflist, 1);
                                    queryExecutor.ReleaseIdxBufferList(e1idxbufflist, 2);
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Query builder for a join whose second entity reads two component tables. It
                    /// keeps the parent join and the two table selectors for TS2.
                    /// </summary>
                    public class E2Components2cc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        /// <summary>
                        /// The parent join stage; Prepared reaches the e1 tables, filter and join
                        /// key through it.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent;
                        /// <summary>
                        /// Called with ts2 on every Exec to pick the e2 table, so the chosen table
                        /// can change between calls.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;

                        public E2Components2cc(Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                        }

                        /// <summary>
                        /// Each call creates a new Prepared with its own enumerators bound to the
                        /// given executor.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2>.Prepared(queryExecutor, this);
                        }


                        /// <summary>
                        /// Executable form of the two-plus-two join. Its enumerators and id-slot
                        /// arrays are created once and rewritten by every Exec, so one instance
                        /// serves one Exec at a time.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components2cc<E2C1, E2C2> e2c;

                            /// <summary>
                            /// e1iter[k] and tables1id[k] are filled in the same slot order, so
                            /// GatherEntity receives iterator k together with the ids of the table
                            /// it walks.
                            /// </summary>
                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id; // need to be an array of an array
                            /// <summary>
                            /// The first e1 enumerator is built with the e1 filter and later reset
                            /// with a time value; the others are plain index enumerators.
                            /// </summary>
                            FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;

                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;

                            /// <summary>
                            /// Callback for one joined pair: the e1 id and two e1 components, then
                            /// the e2 id and two e2 components, all components by ref.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);

                            /// <summary>
                            /// Creates each enumerator once and stores it both in its typed field,
                            /// used for Reset and MoveNext, and in the untyped array given to
                            /// GatherEntity.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                var e1c = e2c.parent.e1c;

                                // allocate e1iter / e2iter
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                // The filter comes from the first-entity stage, so every Exec of
                                // this instance applies the same filter.
                                e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                e2iter = new IEnumerator<int>[2];
                                tables2id = new ulong[2][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                            }

                            /// <summary>
                            /// Does the same steps as the three-table join, but gathers e2 across
                            /// two tables and passes refs from table3 and table4 to the callback.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
                            {
                                // e1
                                var table1 = e2c.parent.e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                // Only the first e1 table is reset with time; here all e2 tables
                                // are reset without it.
                                e1c1iter.Reset(table1, time);
                                if (!e1c1iter.MoveNext()) return;

                                var table2 = e2c.parent.e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;

                                // e2
                                var table3 = e2c.table1(ts2);
                                tables2id[0] = table3.ids;
                                e2c1iter.Reset(table3);
                                if (!e2c1iter.MoveNext()) return;

                                var table4 = e2c.table2(ts2);
                                tables2id[1] = table4.ids;
                                e2c2iter.Reset(table4);
                                // All four tables must yield a first element; any empty one ends
                                // the call before buffers are borrowed.
                                if (!e2c2iter.MoveNext()) return;

                                // Two index lists for each side, matching the counts released in
                                // the outer finally.
                                var e1idxbufflist = queryExecutor.GetIdxBufferList(2);
                                var e2idxbufflist = queryExecutor.GetIdxBufferList(2);
                                var e1idbuff = queryExecutor.GetIDBuffer();
                                var e2idbuff = queryExecutor.GetIDBuffer();

                                try {
                                    var e1count = QueryExecutor.GatherEntity(e1idbuff, e1idxbufflist, tables1id, e1iter);
                                    var e2count = QueryExecutor.GatherEntity(e2idbuff, e2idxbufflist, tables2id, e2iter);

                                    // The method returns only when both counts are zero; the outer
                                    // finally still runs.
                                    if (e1count + e2count == 0) return;

                                    var refidbuff = queryExecutor.GetIDBuffer();

                                    var e1idxbuff = queryExecutor.GetIdxBuffer();
                                    var e1e2idxbuff = queryExecutor.GetIdxBuffer();

                                    var e1idxbuff2 = queryExecutor.GetJoinIdxBuffer();
                                    var refidxbuff = queryExecutor.GetJoinIdxBuffer();

                                    try {

                                        // The identity map in column 0 gives FillReferences each
                                        // gathered e1 position, 0..e1count-1.
                                        for (int i = 0; i < e1count; ++i) e1idxbuff2[i, 0] = i;

                                        // The key is taken from E1C2 rows in table2.data, so the
                                        // join links each e1's second component to an e2 id.
                                        queryExecutor.FillReferences<E1C2>(refidbuff, e1count, e1idxbuff2, refidxbuff, 0, table2.data, e1idxbufflist[1], e2c.parent.key, 1);

                                        // For pair i, e1idxbuff[i] is a position in refidbuff and
                                        // e1e2idxbuff[i] is a position in e2idbuff.
                                        var size = QueryExecutor.Join(refidbuff, e1count, e2idbuff, e2count, e1idxbuff, e1e2idxbuff);

                                        for (int i = 0; i < size; ++i) {
                                            // refidxbuff turns the reference position back into
                                            // the gathered e1 position used with e1idbuff and
                                            // e1idxbufflist.
                                            var e1idx = e1idxbuff[i];
                                            var e1refidx = refidxbuff[e1idx, 0];
                                            var e2idx = e1e2idxbuff[i];
                                            // Each e2 component is reached through the e2 index
                                            // list for its own table, e2idxbufflist[0] for table3
                                            // and e2idxbufflist[1] for table4.
                                            f(e1idbuff[e1refidx], ref table1.data[e1idxbufflist[0][e1refidx]], ref table2.data[e1idxbufflist[1][e1refidx]], e2idbuff[e2idx], ref table3.data[e2idxbufflist[0][e2idx]], ref table4.data[e2idxbufflist[1][e2idx]]);
                                        }

                                    }
                                    catch (QueryExecutor.HandledException) {
                                        // Rethrowing the handled exception unchanged keeps
                                        // HandleException to one call per failure.
                                        throw;
                                    }
                                    catch (Exception e) {
                                        queryExecutor.HandleException(e);
                                        throw new QueryExecutor.HandledException(e);
                                    }
                                    finally {
                                        // Returns the second-stage buffers; e1idxbuff2 and
                                        // refidxbuff go back as join buffers, the others as index
                                        // or id buffers.
                                        queryExecutor.ReleaseJoinIdxBuffer(refidxbuff);
                                        queryExecutor.ReleaseJoinIdxBuffer(e1idxbuff2);
                                        queryExecutor.ReleaseIdxBuffer(e1e2idxbuff);
                                        queryExecutor.ReleaseIdxBuffer(e1idxbuff);
                                        queryExecutor.ReleaseIDBuffer(refidbuff);
                                    }
                                }
                                catch (QueryExecutor.HandledException) {
                                    throw;
                                }
                                catch (Exception e) {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally {
                                    // The counts passed here, 2 and 2, match the GetIdxBufferList
                                    // calls above.
                                    queryExecutor.ReleaseIDBuffer(e2idbuff);
                                    queryExecutor.ReleaseIDBuffer(e1idbuff);
                                    queryExecutor.ReleaseIdxBufferList(e2idxbufflist, 2);
                                    queryExecutor.ReleaseIdxBufferList(e1idxbufflist, 2);
                                }
                            }
                        }
                    }


                    /// <summary>
                    /// Query builder for a join whose second entity reads one component table,
                    /// holding the parent join and that table's selector.
                    /// </summary>
                    public class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;

                        public E2Components1c(Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        public Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>.Prepared(queryExecutor, this);
                        }


                        /// <summary>
                        /// Executable form of the two-plus-one join. It has the same shared-state
                        /// rule as the other Prepared classes: each Exec rewrites the enumerators
                        /// and id slots.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;

                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id; // need to be an array of an array
                            FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;

                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;

                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1);

                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components2tc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                var e1c = e2c.parent.e1c;

                                // allocate e1iter / e2iter
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;

                                // A single e2 table means one-slot arrays, and the index list
                                // count of 1 used in Exec and its release.
                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// Gathers e1 across two tables and e2 across one, joins the key from
                            /// E1C2 to the e2 ids, and calls f per matched pair.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
                            {
                                // e1
                                var table1 = e2c.parent.e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1, time);
                                if (!e1c1iter.MoveNext()) return;

                                var table2 = e2c.parent.e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;

                                // e2
                                var table3 = e2c.table1(ts2);
                                tables2id[0] = table3.ids;
                                e2c1iter.Reset(table3);
                                // Unlike the E2Components1t path, this e2 enumerator is reset
                                // without a time value.
                                if (!e2c1iter.MoveNext()) return;

                                var e1idxbufflist = queryExecutor.GetIdxBufferList(2);
                                var e2idxbufflist = queryExecutor.GetIdxBufferList(1);
                                var e1idbuff = queryExecutor.GetIDBuffer();
                                var e2idbuff = queryExecutor.GetIDBuffer();

                                try {
                                    var e1count = QueryExecutor.GatherEntity(e1idbuff, e1idxbufflist, tables1id, e1iter);
                                    var e2count = QueryExecutor.GatherEntity(e2idbuff, e2idxbufflist, tables2id, e2iter);

                                    // The method returns only when both counts are zero, and the
                                    // outer finally still releases the first-stage buffers.
                                    if (e1count + e2count == 0) return;

                                    var refidbuff = queryExecutor.GetIDBuffer();

                                    var e1idxbuff = queryExecutor.GetIdxBuffer();
                                    var e1e2idxbuff = queryExecutor.GetIdxBuffer();

                                    var e1idxbuff2 = queryExecutor.GetJoinIdxBuffer();
                                    var refidxbuff = queryExecutor.GetJoinIdxBuffer();

                                    try {

                                        for (int i = 0; i < e1count; ++i) e1idxbuff2[i, 0] = i;

                                        // FillReferences reads the key from each gathered e1's
                                        // E1C2 row; refidxbuff then maps reference positions back
                                        // to gathered e1 positions.
                                        queryExecutor.FillReferences<E1C2>(refidbuff, e1count, e1idxbuff2, refidxbuff, 0, table2.data, e1idxbufflist[1], e2c.parent.key, 1);

                                        var size = QueryExecutor.Join(refidbuff, e1count, e2idbuff, e2count, e1idxbuff, e1e2idxbuff);

                                        for (int i = 0; i < size; ++i) {
                                            // Join fills e1idxbuff with positions in refidbuff and
                                            // e1e2idxbuff with positions in e2idbuff, one pair per
                                            // i below size.
                                            var e1idx = e1idxbuff[i];
                                            var e1refidx = refidxbuff[e1idx, 0];
                                            var e2idx = e1e2idxbuff[i];
                                            f(e1idbuff[e1refidx], ref table1.data[e1idxbufflist[0][e1refidx]], ref table2.data[e1idxbufflist[1][e1refidx]], e2idbuff[e2idx], ref table3.data[e2idxbufflist[0][e2idx]]);
                                        }

                                    }
                                    catch (QueryExecutor.HandledException) {
                                        throw;
                                    }
                                    catch (Exception e) {
                                        queryExecutor.HandleException(e);
                                        throw new QueryExecutor.HandledException(e);
                                    }
                                    finally {
                                        queryExecutor.ReleaseJoinIdxBuffer(refidxbuff);
                                        queryExecutor.ReleaseJoinIdxBuffer(e1idxbuff2);
                                        queryExecutor.ReleaseIdxBuffer(e1e2idxbuff);
                                        queryExecutor.ReleaseIdxBuffer(e1idxbuff);
                                        queryExecutor.ReleaseIDBuffer(refidbuff);
                                    }
                                }
                                catch (QueryExecutor.HandledException) {
                                    // A HandledException from the inner block arrives here already
                                    // reported and is passed on unchanged.
                                    throw;
                                }
                                catch (Exception e) {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally {
                                    queryExecutor.ReleaseIDBuffer(e2idbuff);
                                    queryExecutor.ReleaseIDBuffer(e1idbuff);
                                    queryExecutor.ReleaseIdxBufferList(e2idxbufflist, 1);
                                    queryExecutor.ReleaseIdxBufferList(e1idxbufflist, 2);
                                }
                            }
                        }

                    }
                }
            }


            public partial class E1Components4cccc<E1C1, E1C2, E1C3, E1C4>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
            {
                /// <summary>
                /// Executable form of the four-component single-entity query: no join, one callback
                /// per gathered entity. Its enumerators are reused and reset by each Exec.
                /// </summary>
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public E1Components4cccc<E1C1, E1C2, E1C3, E1C4> e1c;

                    /// <summary>
                    /// e1iter[k] and tables1id[k] refer to table k+1, the same order in which Exec
                    /// reads the data arrays.
                    /// </summary>
                    IEnumerator<int>[] e1iter;
                    ulong[][] tables1id; // need to be an array of an array
                    IndexEnumerator<E1C1> e1c1iter;
                    IndexEnumerator<E1C2> e1c2iter;
                    IndexEnumerator<E1C3> e1c3iter;
                    IndexEnumerator<E1C4> e1c4iter;

                    /// <summary>
                    /// Callback for one entity: its id and its four components, each by ref into
                    /// its table's data.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ref E1C3 e1c3, ref E1C4 e1c4);

                    /// <summary>
                    /// Creates the four enumerators once and puts them in the array in table order,
                    /// so slot k pairs with tables1id[k].
                    /// </summary>
                    public Prepared(QueryExecutor queryExecutor, E1Components4cccc<E1C1, E1C2, E1C3, E1C4> e1c)
                    {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;

                        // allocate e1iter
                        e1iter = new IEnumerator<int>[4];
                        tables1id = new ulong[4][];
                        e1c1iter = new IndexEnumerator<E1C1>();
                        e1iter[0] = e1c1iter;
                        e1c2iter = new IndexEnumerator<E1C2>();
                        e1iter[1] = e1c2iter;
                        e1c3iter = new IndexEnumerator<E1C3>();
                        e1iter[2] = e1c3iter;
                        e1c4iter = new IndexEnumerator<E1C4>();
                        e1iter[3] = e1c4iter;
                    }

                    /// <summary>
                    /// Picks four tables from ts1, gathers the entities and calls f for each one.
                    /// It returns early, without borrowing buffers, if any table's enumerator is
                    /// empty at the start.
                    /// </summary>
                    public void Exec(TS1 ts1, Processor f)
                    {
                        // e1
                        var table1 = e1c.table1(ts1);
                        tables1id[0] = table1.ids;
                        // No time value is used on this path; every table is reset by table alone.
                        e1c1iter.Reset(table1);
                        if (!e1c1iter.MoveNext()) return;

                        var table2 = e1c.table2(ts1);
                        tables1id[1] = table2.ids;
                        e1c2iter.Reset(table2);
                        if (!e1c2iter.MoveNext()) return;

                        var table3 = e1c.table3(ts1);
                        tables1id[2] = table3.ids;
                        e1c3iter.Reset(table3);
                        if (!e1c3iter.MoveNext()) return;

                        var table4 = e1c.table4(ts1);
                        tables1id[3] = table4.ids;
                        e1c4iter.Reset(table4);
                        // Reaching past this check means all four enumerators have been positioned
                        // on a first element before gathering.
                        if (!e1c4iter.MoveNext()) return;

                        // Four index lists, one per table; the release in finally passes the same
                        // count of 4.
                        var e1idxbufflist = queryExecutor.GetIdxBufferList(4);
                        var e1idbuff = queryExecutor.GetIDBuffer();

                        try {
                            // After this call, entity i has id e1idbuff[i] and row
                            // e1idxbufflist[k][i] in table k+1.
                            var e1count = QueryExecutor.GatherEntity(e1idbuff, e1idxbufflist, tables1id, e1iter);

                            for (int i = 0; i < e1count; ++i) {
                                // Trace: for i = 0 with e1idxbufflist[0][0] = 5, the first ref is
                                // table1.data[5]. The other three refs come from the same position
                                // 0 in their own index lists.
                                f(e1idbuff[i], ref table1.data[e1idxbufflist[0][i]], ref table2.data[e1idxbufflist[1][i]], ref table3.data[e1idxbufflist[2][i]], ref table4.data[e1idxbufflist[3][i]]);
                            }
                        } catch (QueryExecutor.HandledException) {
                            throw;
                        } catch (Exception e) {
                            queryExecutor.HandleException(e);
                            throw new QueryExecutor.HandledException(e);
                        } finally {
                            // The buffers are returned whether the loop ends, f throws, or there
                            // were zero entities.
                            queryExecutor.ReleaseIDBuffer(e1idbuff);
                            queryExecutor.ReleaseIdxBufferList(e1idxbufflist, 4);
                        }
                    }
                }


                /// <summary>
                /// The query stage this component set was built from.
                /// </summary>
                public Query.Entity1JoinTo0By0<TS1> parent;
                /// <summary>
                /// Each selector is called with ts1 on every Exec to choose the table for one
                /// component type.
                /// </summary>
                public Func<TS1, Table<E1C1>> table1;
                public Func<TS1, Table<E1C2>> table2;
                public Func<TS1, Table<E1C3>> table3;
                public Func<TS1, Table<E1C4>> table4;

                public E1Components4cccc(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3, Func<TS1, Table<E1C4>> table4)
                {
                    this.parent = parent;
                    this.table1 = table1;
                    this.table2 = table2;
                    this.table3 = table3;
                    this.table4 = table4;
                }

                /// <summary>
                /// Each call creates a new Prepared with its own enumerators bound to the given
                /// executor.
                /// </summary>
                public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Prepared(queryExecutor, this);
                }


                /// <summary>
                /// Starts a keyed join: joinTable and key are stored on the new stage, and key
                /// turns an E1C4 value into the ulong matched against second-entity ids.
                /// </summary>
                public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2> Join<TS2>(Func<TS1, Table<E1C4>> joinTable, Func<E1C4, ulong> key) where TS2 : new()
                {
                    return new Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>(this, joinTable, key);
                }


                /// <summary>
                /// Starts the other join form, which takes no key selector; the new stage only
                /// keeps this component set.
                /// </summary>
                public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2> Join<TS2>() where TS2 : new()
                {
                    return new Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1ByID<TS2>(this);
                }

                public partial class Entity2JoinTo1By4<TS2> where TS2 : new()
                {
                    /// <summary>
                    /// The first-entity component set that this join extends.
                    /// </summary>
                    public E1Components4cccc<E1C1, E1C2, E1C3, E1C4> e1c;
                    public Func<TS1, Table<E1C4>> joinTable;
                    /// <summary>
                    /// Maps a fourth-component value to the id it refers to.
                    /// </summary>
                    public Func<E1C4, ulong> key;

                    public Entity2JoinTo1By4(E1Components4cccc<E1C1, E1C2, E1C3, E1C4> e1c, Func<TS1, Table<E1C4>> joinTable, Func<E1C4, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }

                    /// <summary>
                    /// Adds four component tables for the second entity and returns a builder
                    /// linked back to this join.
                    /// </summary>
                    public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> Components<E2C1, E2C2, E2C3, E2C4>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                    {
                        return new Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>(this, table1, table2, table3, table4);
                    }


                    /// <summary>
                    /// The single-table form of the same step, for a second entity that reads one
                    /// component type.
                    /// </summary>
                    public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components1c<E2C1>(this, table1);
                    }

                    public partial class E2Components4cccc<E2C1, E2C2, E2C3, E2C4>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                    {
                        /// <summary>
                        /// The join stage; Prepared reaches the e1 selectors through parent.e1c.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;

                        public E2Components4cccc(Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                        }

                        public Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>.Prepared(queryExecutor, this);
                        }



                        public partial class Prepared
                        {
                            /// <summary>
                            /// Executable form of the four-plus-four join; the constructor below
                            /// sets up both sides' enumerator arrays.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c;

                            /// <summary>
                            /// Slot k of e1iter and tables1id is meant for e1 table k+1, as in the
                            /// other Prepared classes.
                            /// </summary>
                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id; // need to be an array of an array

                            IndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;
                            IndexEnumerator<E1C3> e1c3iter;
                            IndexEnumerator<E1C4> e1c4iter;

                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            IndexEnumerator<E2C3> e2c3iter;
                            IndexEnumerator<E2C4> e2c4iter;

                            /// <summary>
                            /// Creates four e1 and four e2 index enumerators once, each stored both
                            /// in its typed field and in the matching array slot.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components4cccc<E1C1, E1C2, E1C3, E1C4>.Entity2JoinTo1By4<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = e2c.parent.e1c;

                                // allocate e1iter / e2iter
                                e1iter = new IEnumerator<int>[4];
                                tables1id = new ulong[4][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                e1iter[1] = e1c2iter;
                                e1c3iter = new IndexEnumerator<E1C3>();
                                e1iter[2] = e1c3iter;
                                e1c4iter = new IndexEnumerator<E1C4>();
                                e1iter[3] = e1c4iter;

                                // The e2 side has its own arrays, so the e1 and e2 gathers can use
                                // separate iterator and id-slot sets.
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
                        }
                    }

                }
            }
        }
    }
}
