/*
 * Runs component queries over one, two or three levels of entities, each level reading its
 * components from tables that caller-supplied functions pick out of a table set. The builder chain
 * goes Components, optional Join, Components again, and Prepare turns any stage into a Prepared
 * object that owns reusable iterators. Exec resets those iterators, returns early if any table
 * yields nothing, and gathers matching entities per level into buffers borrowed from the
 * QueryExecutor. Later levels are linked by FillReferences and QueryExecutor.Join through a ulong
 * key read from the previous level's last component. Each surviving combination goes to a
 * Processor callback by ref, and every borrowed buffer is released in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components2ct<E1C1, E1C2> where E1C1 : IComponent, new() where E1C2 : IComponent, new() {

                /// <summary>
                /// Each call builds a new Prepared with its own iterator objects and id arrays, and
                /// every Exec on that instance reuses them.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor) {
                    return new Prepared(queryExecutor, this);
                }

                /// <summary>
                /// Starts a second entity level. The key function is later applied to each gathered
                /// row's E1C2 component, and the resulting ulong values are joined against the
                /// second level's entity ids. The joinTable argument is stored as given.
                /// </summary>
                public Entity2JoinTo1By2<TS2> Join<TS2>(Func<TS1, Table<E1C2>> joinTable,
                                                        Func<E1C2, ulong> key) where TS2 : new() {

                    return new Entity2JoinTo1By2<TS2>(this, joinTable, key);
                }

                /// <summary>
                /// Runs the one-level query. Its fields are set up once in the constructor and
                /// overwritten on each Exec, so their state belongs to the current call.
                /// </summary>
                public class Prepared {
                    /// <summary>
                    /// The ref parameters are bound to elements of the tables' data arrays, so
                    /// assignments made by the callback change the stored components directly.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2);

                    public QueryExecutor queryExecutor;
                    public E1Components2ct<E1C1, E1C2> e1c;

                    /// <summary>
                    /// Slot k of e1iter and slot k of tables1id describe the same table: 0 for
                    /// table1, 1 for table2. GatherEntity fills index list k in the same order, and
                    /// Exec depends on that to pair e1idx[0] with tab1.data and e1idx[1] with
                    /// tab2.data.
                    /// </summary>
                    IEnumerator<int>[] e1iter;
                    ulong[][] tables1id;
                    IndexEnumerator<E1C1> e1c1iter;
                    /// <summary>
                    /// Only the second table is read through the time filter built from
                    /// e1c.filter2. Exec hands the current time to its Reset, while the first table
                    /// is walked unfiltered.
                    /// </summary>
                    FilteredTimeIndexEnumerator<E1C2> e1c2iter;

                    public Prepared(QueryExecutor queryExecutor, E1Components2ct<E1C1, E1C2> e1c) {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;

                        e1iter = new IEnumerator<int>[2];
                        tables1id = new ulong[2][];
                        e1c1iter = new IndexEnumerator<E1C1>();
                        e1iter[0] = e1c1iter;
                        e1c2iter = new FilteredTimeIndexEnumerator<E1C2>(e1c.filter2);
                        e1iter[1] = e1c2iter;
                    }

                    /// <summary>
                    /// Looks up both tables for ts1, primes each iterator with one MoveNext,
                    /// gathers the matching entities and calls f once per gathered entity, in
                    /// gather order.
                    /// </summary>
                    public void Exec(TS1 ts1, int time, Processor f) {
                        Table<E1C1> tab1 = e1c.table1(ts1);
                        tables1id[0] = tab1.ids;
                        e1c1iter.Reset(tab1);
                        // An empty table, or a second table with nothing left after the time
                        // filter, ends the call before any buffer is borrowed, so f is never
                        // called and nothing needs releasing.
                        if (!e1c1iter.MoveNext())
                            return;

                        Table<E1C2> tab2 = e1c.table2(ts1);
                        tables1id[1] = tab2.ids;
                        e1c2iter.Reset(tab2, time);
                        if (!e1c2iter.MoveNext())
                            return;

                        // Buffers are taken only after both iterators have produced a first
                        // element. The index list is requested with size 2 and must be released
                        // with the same size.
                        int[][] e1idx = queryExecutor.GetIdxBufferList(2);
                        ulong[] e1id = queryExecutor.GetIDBuffer();

                        try {
                            // GatherEntity receives iterators already advanced once and returns
                            // how many entities it wrote. For slot eid, e1id[eid] is the entity id
                            // and e1idx[k][eid] is its row in table k. For example, with
                            // e1idx[0][0] = 4 and e1idx[1][0] = 7, the first call passes
                            // tab1.data[4] and tab2.data[7].
                            int ecount = QueryExecutor.GatherEntity(e1id, e1idx, tables1id, e1iter);
                            for (int eid = 0; eid < ecount; eid++) {
                                f(e1id[eid], ref tab1.data[e1idx[0][eid]], ref tab2.data[e1idx[1][eid]]);
                            }
                        } catch (QueryExecutor.HandledException) {
                            // A HandledException has already been passed to HandleException
                            // further in, so it is rethrown unchanged to avoid reporting it twice.
                            throw;
                        } catch (Exception e) {
                            // Any other exception, including one thrown by f, is reported once and
                            // then wrapped. Callers therefore see a HandledException around the
                            // original error.
                            queryExecutor.HandleException(e);
                            throw new QueryExecutor.HandledException(e);
                        } finally {
                            // Runs on success and on failure, so an exception from f or
                            // GatherEntity still returns both borrowed buffers to the executor.
                            queryExecutor.ReleaseIDBuffer(e1id);
                            queryExecutor.ReleaseIdxBufferList(e1idx, 2);
                        }
                    }
                }

                /// <summary>
                /// Holds the first-level stage and the key that links its rows to a second entity
                /// level. Components completes the stage with the second level's tables.
                /// </summary>
                public class Entity2JoinTo1By2<TS2> where TS2 : new() {
                    public E1Components2ct<E1C1, E1C2> e1c;
                    public Func<TS1, Table<E1C2>> joinTable;
                    public Func<E1C2, ulong> key;

                    public Entity2JoinTo1By2(E1Components2ct<E1C1, E1C2> e1c,
                                             Func<TS1, Table<E1C2>> joinTable,
                                             Func<E1C2, ulong> key) {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }

                    /// <summary>
                    /// The three table functions take the second table set TS2. The third component
                    /// type is the one a further Join reads its key from.
                    /// </summary>
                    public E2Components3ccc<E2C1, E2C2, E2C3> Components<E2C1, E2C2, E2C3>(
                                                                    Func<TS2, Table<E2C1>> table1,
                                                                    Func<TS2, Table<E2C2>> table2,
                                                                    Func<TS2, Table<E2C3>> table3)
                                                                    where E2C1 : IComponent, new()
                                                                    where E2C2 : IComponent, new()
                                                                    where E2C3 : IComponent, new() {
                        return new E2Components3ccc<E2C1, E2C2, E2C3>(this, table1, table2, table3);
                    }

                    public class E2Components3ccc<E2C1, E2C2, E2C3>
                                                    where E2C1 : IComponent, new()
                                                    where E2C2 : IComponent, new()
                                                    where E2C3 : IComponent, new() {

                        /// <summary>
                        /// Back-reference to the join stage, which Prepared and Exec use to reach
                        /// the first-level tables, the time filter and the level-one-to-two key.
                        /// </summary>
                        public Entity2JoinTo1By2<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;

                        public E2Components3ccc(Entity2JoinTo1By2<TS2> parent,
                                               Func<TS2, Table<E2C1>> table1,
                                               Func<TS2, Table<E2C2>> table2,
                                               Func<TS2, Table<E2C3>> table3) {

                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                        }

                        /// <summary>
                        /// As at the first level, each Prepared owns its own iterators, so separate
                        /// Prepared objects over the same stage do not share iterator state.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor) {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Adds a third entity level, keyed by a ulong read from each matched
                        /// second-level row's E2C3 component.
                        /// </summary>
                        public Entity3JoinTo2By3<TS3> Join<TS3>(Func<TS2, Table<E2C3>> joinTable,
                                                         Func<E2C3, ulong> key) where TS3 : new() {
                            return new Entity3JoinTo2By3<TS3>(this, joinTable, key);
                        }

                        public class Prepared {

                            /// <summary>
                            /// Arguments come in level order: the first entity id and its two
                            /// components, then the second entity id and its three components, all
                            /// by ref into the table data.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3);

                            public QueryExecutor queryExecutor;
                            public E2Components3ccc<E2C1, E2C2, E2C3> e2c;

                            /// <summary>
                            /// Level-one fields mirror the one-level Prepared. Level two gets its
                            /// own parallel iterator and id arrays, sized 3 with slots in table1,
                            /// table2, table3 order.
                            /// </summary>
                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            FilteredTimeIndexEnumerator<E1C2> e1c2iter;

                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            IndexEnumerator<E2C3> e2c3iter;

                            /// <summary>
                            /// Rebuilds the level-one iterators from parent.e1c so E1C2 keeps its
                            /// time filter. The three level-two iterators are plain index
                            /// enumerators with no filter.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components3ccc<E2C1, E2C2, E2C3> e2c) {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                var e1c = e2c.parent.e1c;
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new FilteredTimeIndexEnumerator<E1C2>(e1c.filter2);
                                e1iter[1] = e1c2iter;

                                e2iter = new IEnumerator<int>[3];
                                tables2id = new ulong[3][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                e2iter[2] = e2c3iter;
                            }

                            /// <summary>
                            /// Gathers both levels separately, then keeps the pairs whose E1C2 key
                            /// matches a second-level entity id, calling f once per matched pair.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, int time, Processor f) {
                                var e1c = e2c.parent.e1c;

                                Table<E1C1> tab1 = e1c.table1(ts1);
                                tables1id[0] = tab1.ids;
                                e1c1iter.Reset(tab1);
                                if (!e1c1iter.MoveNext())
                                    return;

                                Table<E1C2> tab2 = e1c.table2(ts1);
                                tables1id[1] = tab2.ids;
                                e1c2iter.Reset(tab2, time);
                                if (!e1c2iter.MoveNext())
                                    return;

                                // Level-two tables come from ts2. Any empty table here ends the
                                // call with no callbacks, exactly as an empty level-one table
                                // does.
                                Table<E2C1> tab3 = e2c.table1(ts2);
                                tables2id[0] = tab3.ids;
                                e2c1iter.Reset(tab3);
                                if (!e2c1iter.MoveNext())
                                    return;

                                Table<E2C2> tab4 = e2c.table2(ts2);
                                tables2id[1] = tab4.ids;
                                e2c2iter.Reset(tab4);
                                if (!e2c2iter.MoveNext())
                                    return;

                                Table<E2C3> tab5 = e2c.table3(ts2);
                                tables2id[2] = tab5.ids;
                                e2c3iter.Reset(tab5);
                                if (!e2c3iter.MoveNext())
                                    return;

                                // Level-one and level-two buffers are borrowed as separate sets
                                // because both gathers must stay alive until the join loop has
                                // read them.
                                int[][] e1idx = queryExecutor.GetIdxBufferList(2);
                                int[][] e2idx = queryExecutor.GetIdxBufferList(3);
                                ulong[] e1id = queryExecutor.GetIDBuffer();
                                ulong[] e2id = queryExecutor.GetIDBuffer();

                                try {
                                    int ecount1 = QueryExecutor.GatherEntity(e1id, e1idx, tables1id, e1iter);
                                    int ecount2 = QueryExecutor.GatherEntity(e2id, e2idx, tables2id, e2iter);

                                    // The join block runs when either level gathered something.
                                    // With ecount1 = 0, the identity loop and FillReferences get a
                                    // count of 0 and the loop over jcount is expected to do no
                                    // work.
                                    if (ecount1 + ecount2 > 0) {
                                        // These extra buffers exist only for linking the levels
                                        // and are released by the inner finally before the outer
                                        // one runs.
                                        ulong[] refid = queryExecutor.GetIDBuffer();
                                        int[] matchidx0 = queryExecutor.GetIdxBuffer();
                                        int[] matchidx1 = queryExecutor.GetIdxBuffer();
                                        int[,] joinidx = queryExecutor.GetJoinIdxBuffer();
                                        int[,] parentidx = queryExecutor.GetJoinIdxBuffer();

                                        try {
                                            // Row i of joinidx starts by pointing at level-one
                                            // slot i. For ecount1 = 3, rows 0, 1 and 2 hold 0, 1
                                            // and 2 in column 0.
                                            for (int i = 0; i < ecount1; i++) {
                                                joinidx[i, 0] = i;
                                            }


                                            // Passes the row count, source column 0, the E1C2 data
                                            // with e1idx[1] mapping slots to rows, the level-one
                                            // key and a column count of 1. Afterwards the loop
                                            // below reads refid as join keys and parentidx[r, 0]
                                            // as the level-one slot for row r.
                                            queryExecutor.FillReferences(refid, ecount1, joinidx, parentidx,
                                                                         0, tab2.data,
                                                                         e1idx[1],
                                                                         e2c.parent.key, 1);

                                            // Returns the number of matched pairs. For pair j,
                                            // matchidx0[j] is a row of refid and parentidx, and
                                            // matchidx1[j] is a slot in the level-two buffers.
                                            int jcount = QueryExecutor.Join(refid, ecount1, e2id, ecount2,
                                                                            matchidx0, matchidx1);

                                            // For example, if matchidx0[0] = 2 and matchidx1[0] =
                                            // 1, the first call uses level-one slot parentidx[2,
                                            // 0] and level-two slot 1. One level-one row may
                                            // appear in several pairs and so reach f more than
                                            // once.
                                            for (int jid = 0; jid < jcount; jid++) {
                                                int eid = matchidx0[jid];
                                                int eid0 = parentidx[eid, 0];
                                                int eid2 = matchidx1[jid];
                                                f(e1id[eid0], ref tab1.data[e1idx[0][eid0]], ref tab2.data[e1idx[1][eid0]],
                                                  e2id[eid2], ref tab3.data[e2idx[0][eid2]], ref tab4.data[e2idx[1][eid2]],
                                                  ref tab5.data[e2idx[2][eid2]]);
                                            }
                                        } catch (QueryExecutor.HandledException) {
                                            // Exceptions from f surface here first. They are
                                            // reported once, then the wrapped form travels through
                                            // the outer catch without being reported again.
                                            throw;
                                        } catch (Exception e) {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            // Releases the join buffers in reverse order of
                                            // borrowing, before the outer finally returns the
                                            // gather buffers.
                                            queryExecutor.ReleaseJoinIdxBuffer(parentidx);
                                            queryExecutor.ReleaseJoinIdxBuffer(joinidx);
                                            queryExecutor.ReleaseIdxBuffer(matchidx1);
                                            queryExecutor.ReleaseIdxBuffer(matchidx0);
                                            queryExecutor.ReleaseIDBuffer(refid);
                                        }
                                    }
                                } catch (QueryExecutor.HandledException) {
                                    // Catches failures from the gathers, and also the already
                                    // wrapped exceptions escaping the inner block, which are
                                    // simply rethrown.
                                    throw;
                                } catch (Exception e) {
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                } finally {

                                    // Returns the gather buffers whether the join block ran, was
                                    // skipped because both counts were 0, or threw.
                                    queryExecutor.ReleaseIDBuffer(e2id);
                                    queryExecutor.ReleaseIDBuffer(e1id);
                                    queryExecutor.ReleaseIdxBufferList(e2idx, 3);
                                    queryExecutor.ReleaseIdxBufferList(e1idx, 2);
                                }
                            }
                        }

                        /// <summary>
                        /// Holds the two-level stage and the key that links its rows to a third
                        /// entity level.
                        /// </summary>
                        public class Entity3JoinTo2By3<TS3> where TS3 : new() {

                            public E2Components3ccc<E2C1, E2C2, E2C3> e2c;
                            public Func<TS2, Table<E2C3>> joinTable;
                            public Func<E2C3, ulong> key;

                            public Entity3JoinTo2By3(E2Components3ccc<E2C1, E2C2, E2C3> e2c,
                                                     Func<TS2, Table<E2C3>> joinTable,
                                                     Func<E2C3, ulong> key) {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }


                            /// <summary>
                            /// The four table functions take the third table set TS3. This is the
                            /// last level the chain offers, so the resulting stage has Prepare but
                            /// no Join.
                            /// </summary>
                            public E3Components4cccc<E3C1, E3C2, E3C3, E3C4> Components<E3C1, E3C2, E3C3, E3C4>(
                                                                    Func<TS3, Table<E3C1>> table1,
                                                                    Func<TS3, Table<E3C2>> table2,
                                                                    Func<TS3, Table<E3C3>> table3,
                                                                    Func<TS3, Table<E3C4>> table4)
                                                                    where E3C1 : IComponent, new()
                                                                    where E3C2 : IComponent, new()
                                                                    where E3C3 : IComponent, new()
                                                                    where E3C4 : IComponent, new() {
                                return new E3Components4cccc<E3C1, E3C2, E3C3, E3C4>(this, table1, table2,
                                                                                      table3, table4);
                            }

                            public class E3Components4cccc<E3C1, E3C2, E3C3, E3C4>
                                                    where E3C1 : IComponent, new()
                                                    where E3C2 : IComponent, new()
                                                    where E3C3 : IComponent, new()
                                                    where E3C4 : IComponent, new() {

                                /// <summary>
                                /// Back-reference used to reach the level-two stage, and through it
                                /// the level-one stage, together with the level-two-to-three key.
                                /// </summary>
                                public Entity3JoinTo2By3<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                public Func<TS3, Table<E3C3>> table3;
                                public Func<TS3, Table<E3C4>> table4;

                                public E3Components4cccc(Entity3JoinTo2By3<TS3> parent,
                                                         Func<TS3, Table<E3C1>> table1,
                                                         Func<TS3, Table<E3C2>> table2,
                                                         Func<TS3, Table<E3C3>> table3,
                                                         Func<TS3, Table<E3C4>> table4) {

                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                    this.table3 = table3;
                                    this.table4 = table4;
                                }

                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }

                                public class Prepared {

                                    /// <summary>
                                    /// Arguments come in level order with ids first: two components
                                    /// for level one, three for level two and four for level three,
                                    /// all by ref into the table data.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3, ref E3C4 e3c4);

                                    public QueryExecutor queryExecutor;
                                    public E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c;

                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    FilteredTimeIndexEnumerator<E1C2> e1c2iter;

                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    IndexEnumerator<E2C3> e2c3iter;

                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;
                                    IndexEnumerator<E3C3> e3c3iter;
                                    IndexEnumerator<E3C4> e3c4iter;

                                    /// <summary>
                                    /// Builds the iterator and id arrays for all three levels, with
                                    /// sizes 2, 3 and 4 matching each level's table count. Only
                                    /// E1C2 is filtered by time.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c) {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;
                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new FilteredTimeIndexEnumerator<E1C2>(e1c.filter2);
                                        e1iter[1] = e1c2iter;

                                        e2iter = new IEnumerator<int>[3];
                                        tables2id = new ulong[3][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        e2iter[2] = e2c3iter;

                                        e3iter = new IEnumerator<int>[4];
                                        tables3id = new ulong[4][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                        e3c3iter = new IndexEnumerator<E3C3>();
                                        e3iter[2] = e3c3iter;
                                        e3c4iter = new IndexEnumerator<E3C4>();
                                        e3iter[3] = e3c4iter;
                                    }

                                    /// <summary>
                                    /// Gathers all three levels, joins level one to level two
                                    /// through E1C2 keys, then joins those pairs to level three
                                    /// through E2C3 keys, and calls f for each resulting triple.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, int time, Processor f) {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        Table<E1C1> tab1 = e1c.table1(ts1);
                                        tables1id[0] = tab1.ids;
                                        e1c1iter.Reset(tab1);
                                        if (!e1c1iter.MoveNext())
                                            return;

                                        Table<E1C2> tab2 = e1c.table2(ts1);
                                        tables1id[1] = tab2.ids;
                                        e1c2iter.Reset(tab2, time);
                                        if (!e1c2iter.MoveNext())
                                            return;

                                        Table<E2C1> tab3 = e2c.table1(ts2);
                                        tables2id[0] = tab3.ids;
                                        e2c1iter.Reset(tab3);
                                        if (!e2c1iter.MoveNext())
                                            return;

                                        Table<E2C2> tab4 = e2c.table2(ts2);
                                        tables2id[1] = tab4.ids;
                                        e2c2iter.Reset(tab4);
                                        if (!e2c2iter.MoveNext())
                                            return;

                                        Table<E2C3> tab5 = e2c.table3(ts2);
                                        tables2id[2] = tab5.ids;
                                        e2c3iter.Reset(tab5);
                                        if (!e2c3iter.MoveNext())
                                            return;

                                        // Level-three tables come from ts3. As with the earlier
                                        // levels, the first empty table returns before any buffer
                                        // is borrowed.
                                        Table<E3C1> tab6 = e3c.table1(ts3);
                                        tables3id[0] = tab6.ids;
                                        e3c1iter.Reset(tab6);
                                        if (!e3c1iter.MoveNext())
                                            return;

                                        Table<E3C2> tab7 = e3c.table2(ts3);
                                        tables3id[1] = tab7.ids;
                                        e3c2iter.Reset(tab7);
                                        if (!e3c2iter.MoveNext())
                                            return;

                                        Table<E3C3> tab8 = e3c.table3(ts3);
                                        tables3id[2] = tab8.ids;
                                        e3c3iter.Reset(tab8);
                                        if (!e3c3iter.MoveNext())
                                            return;

                                        Table<E3C4> tab9 = e3c.table4(ts3);
                                        tables3id[3] = tab9.ids;
                                        e3c4iter.Reset(tab9);
                                        if (!e3c4iter.MoveNext())
                                            return;

                                        // Index lists are requested with sizes 2, 3 and 4, and the
                                        // outer finally releases each with the same size.
                                        int[][] e1idx = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2idx = queryExecutor.GetIdxBufferList(3);
                                        int[][] e3idx = queryExecutor.GetIdxBufferList(4);
                                        
                                        ulong[] e1id = queryExecutor.GetIDBuffer();
                                        ulong[] e2id = queryExecutor.GetIDBuffer();
                                        ulong[] e3id = queryExecutor.GetIDBuffer();

                                        try {
                                            // Each level is gathered on its own. The cross-level
                                            // constraints are applied only afterwards by the two
                                            // joins.
                                            int ecount1 = QueryExecutor.GatherEntity(e1id, e1idx, tables1id, e1iter);
                                            int ecount2 = QueryExecutor.GatherEntity(e2id, e2idx, tables2id, e2iter);
                                            int ecount3 = QueryExecutor.GatherEntity(e3id, e3idx, tables3id, e3iter);

                                            // The two joins run when any level gathered something.
                                            // A level with zero rows passes a count of 0 into the
                                            // joins, and no triple reaches f.
                                            if (ecount1 + ecount2 + ecount3 > 0) {
                                                // A single refid buffer and one pair of match arrays
                                                // serve both joins. Each reuse comes only after the
                                                // previous results have been copied out.
                                                ulong[] refid = queryExecutor.GetIDBuffer();
                                                int[] e1e2matchidx0 = queryExecutor.GetIdxBuffer();
                                                int[] e1e2matchidx1 = queryExecutor.GetIdxBuffer();
                                                int[,] joinidx = queryExecutor.GetJoinIdxBuffer();
                                                int[,] parentidx = queryExecutor.GetJoinIdxBuffer();
                                                 
                                                try {
                                                    // Row i of joinidx starts as level-one slot i, the
                                                    // same setup used in the two-level query.
                                                    for (int i = 0; i < ecount1; i++) {
                                                        joinidx[i, 0] = i;
                                                    }
                                                    
                                                    // The first linking step matches the two-level
                                                    // query: level-one keys are taken from E1C2 through
                                                    // e1idx[1], with one column of parent slots, which
                                                    // the next loop reads from parentidx[eid, 0].
                                                    queryExecutor.FillReferences(refid, ecount1, joinidx, parentidx,
                                                                                 0, tab2.data,
                                                                                 e1idx[1],
                                                                                 e2c.parent.key, 1);

                                                    // Matched pairs refer to refid rows on one side and
                                                    // level-two slots on the other, and their count
                                                    // becomes the row count for the second linking step.
                                                    int e1e2jcount = QueryExecutor.Join(refid, ecount1, e2id, ecount2,
                                                                                        e1e2matchidx0, 
                                                                                        e1e2matchidx1);

                                                    // Rewrites joinidx so that row jid holds the
                                                    // level-one slot in column 0 and the level-two slot
                                                    // in column 1. For example, pair jid = 0 with
                                                    // parentidx[2, 0] = 2 and e1e2matchidx1[0] = 5
                                                    // stores 2 and 5 in row 0. This overwrites the
                                                    // identity rows written earlier.
                                                    for (int jid = 0; jid < e1e2jcount; jid++) {
                                                        int eid = e1e2matchidx0[jid];
                                                        int eid0 = parentidx[eid, 0];
                                                        joinidx[jid, 0] = eid0;

                                                        int eid1 = e1e2matchidx1[jid];
                                                        joinidx[jid, 1] = eid1;
                                                    }

                                                    // Uses source column 1, the level-two slot, to read
                                                    // E2C3 through e2idx[2] with the level-two-to-three
                                                    // key. It passes a column count of 2, so both parent
                                                    // slots of each pair are carried into parentidx.
                                                    queryExecutor.FillReferences(refid, e1e2jcount, joinidx, parentidx, 
                                                                                 1, tab5.data,
                                                                                 e2idx[2], e3c.parent.key, 2);

                                                    // Reuses the match arrays. Their first-join contents
                                                    // were already copied into joinidx, so from here on
                                                    // only the second join's pairs are read from them.
                                                    int jcount = QueryExecutor.Join(refid, e1e2jcount, e3id, ecount3,
                                                                                    e1e2matchidx0, e1e2matchidx1);

                                                    // Here parentidx[eid2, 0] is used as the level-one
                                                    // slot and parentidx[eid2, 1] as the level-two slot,
                                                    // following the joinidx column order. The local
                                                    // names eid1 and eid0 refer to those slots, and eid3
                                                    // is the level-three slot.
                                                    for (int jid = 0; jid < jcount; jid++) {
                                                        int eid2 = e1e2matchidx0[jid];
                                                        int eid1 = parentidx[eid2, 0];
                                                        int eid0 = parentidx[eid2, 1];

                                                        int eid3 = e1e2matchidx1[jid];

                                                        f(e1id[eid1], ref tab1.data[e1idx[0][eid1]], ref tab2.data[e1idx[1][eid1]],
                                                          e2id[eid0], ref tab3.data[e2idx[0][eid0]], ref tab4.data[e2idx[1][eid0]],
                                                          ref tab5.data[e2idx[2][eid0]],
                                                          e3id[eid3], ref tab6.data[e3idx[0][eid3]], ref tab7.data[e3idx[1][eid3]],
                                                          ref tab8.data[e3idx[2][eid3]], ref tab9.data[e3idx[3][eid3]]);
                                                    }

                                                } catch (QueryExecutor.HandledException) {
                                                    throw;
                                                } catch (Exception e) {
                                                    // Exceptions from f or from either linking step are
                                                    // reported once here, then wrapped so that the outer
                                                    // catch passes them straight through.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                } finally {
                                                    // Releases the five join buffers in reverse order of
                                                    // borrowing. This happens before the outer finally
                                                    // returns the per-level buffers.
                                                    queryExecutor.ReleaseJoinIdxBuffer(parentidx);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinidx);
                                                    queryExecutor.ReleaseIdxBuffer(e1e2matchidx1);
                                                    queryExecutor.ReleaseIdxBuffer(e1e2matchidx0);
                                                    queryExecutor.ReleaseIDBuffer(refid);
                                                }
                                            }

                                        } catch (QueryExecutor.HandledException) {
                                            // Already handled exceptions from the inner block, or
                                            // from the gathers, leave without being reported a
                                            // second time.
                                            throw;
                                        } catch (Exception e) {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            // Returns the three id buffers and the three index
                                            // lists, whatever path the call took after borrowing
                                            // them.
                                            queryExecutor.ReleaseIDBuffer(e3id);
                                            queryExecutor.ReleaseIDBuffer(e2id);
                                            queryExecutor.ReleaseIDBuffer(e1id);
                                            queryExecutor.ReleaseIdxBufferList(e3idx, 4);
                                            queryExecutor.ReleaseIdxBufferList(e2idx, 3);
                                            queryExecutor.ReleaseIdxBufferList(e1idx, 2);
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


    /// <summary>
    /// A table set with a single table, ids, whose rows carry EmptyIdComponent.
    /// </summary>
    public class IdTables : TableSet<IdTables> {
        public Table<EmptyIdComponent> ids;
    }
}
