/*
 * Runs three-entity join queries over component tables. Entity 1 has two components, and entity 2
 * is joined to it through a key read from entity 1's second component. Entity 3 is joined to
 * entity 2 either by entity 2's own ID or by a key read from entity 2's component. Builder classes
 * hold table selectors and parent links, and Prepare yields a Prepared whose Exec fetches the
 * tables, gathers IDs and row maps per entity, builds reference keys, joins level by level and
 * calls the Processor for each joined row. Scratch buffers are rented from the QueryExecutor and
 * returned in finally blocks, and a failure is reported to HandleException once before being
 * rethrown wrapped.
 */
using System;
using System.Collections.Generic;

namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components2cc<E1C1, E1C2> where E1C1 : IComponent, new() where E1C2 : IComponent, new() {
                public partial class Entity2JoinTo1By2<TS2> where TS2 : new() {
                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
                        public partial class Entity3JoinTo2ByID<TS3> where TS3 : new() {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                /// <summary>
                                /// Binds this query shape to an executor. The returned Prepared
                                /// keeps its enumerators and only resets them in Exec, so it can be
                                /// built once and executed many times.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Per-query state reused by every Exec. Each IndexEnumerator is
                                /// stored twice: under a typed field, so Exec can Reset it with a
                                /// typed Table, and in an IEnumerator&lt;int&gt; array per entity,
                                /// which is the form GatherEntity takes.
                                /// </summary>
                                public class Prepared {
                                    /// <summary>
                                    /// Source of every scratch buffer rented in Exec and the
                                    /// receiver of reported exceptions.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    /// <summary>
                                    /// The query step; its parent chain leads to the entity-2 step
                                    /// and from there to the entity-1 step.
                                    /// </summary>
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Two slots, E1C1 then E1C2. This order decides which e1tabmap
                                    /// row maps to which table, so it must agree with the Processor
                                    /// call in Exec.
                                    /// </summary>
                                    IEnumerator<int>[] e1iter;
                                    /// <summary>
                                    /// Parallel to e1iter: slot t receives the ids array of table t
                                    /// at the start of each Exec, before GatherEntity reads it.
                                    /// </summary>
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IndexEnumerator<E1C2> e1c2iter;
                                    /// <summary>
                                    /// One slot, because entity 2 has only E2C1 in this shape.
                                    /// </summary>
                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    /// <summary>
                                    /// One slot for E3C1, matching the single e3tabmap row used in
                                    /// Exec.
                                    /// </summary>
                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        // Walk up the parent links to reach the entity-2 and
                                        // entity-1 steps.
                                        Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        E1Components2cc<E1C1, E1C2> e1c = e2c.parent.e1c;

                                        // Array sizes equal the number of component tables per
                                        // entity (2, 1, 1). They must agree with the counts Exec
                                        // passes to GetIdxBufferList and ReleaseIdxBufferList.
                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;
                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// Fetches each table from the caller's state and primes its
                                    /// enumerator in turn. If any enumerator yields nothing, Exec
                                    /// returns before renting a buffer, so f is never called and
                                    /// nothing has to be released. Otherwise it gathers, joins and
                                    /// calls f once per joined row.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        E1Components2cc<E1C1, E1C2> e1c = e2c.parent.e1c;

                                        // Each selector is called with its own entity's state:
                                        // both entity-1 tables with ts1, entity 2 with ts2 and
                                        // entity 3 with ts3.
                                        Table<E1C1> table1 = e1c.table1(ts1);
                                        // Store the ids array where GatherEntity will look for it
                                        // through tables1id.
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        // A true result leaves the enumerator on its first
                                        // position, and GatherEntity receives it in that state.
                                        if (!e1c1iter.MoveNext()) {
                                            return;
                                        }

                                        // Later tables are fetched only when every earlier
                                        // enumerator yielded, so a later selector may not be
                                        // called at all.
                                        Table<E1C2> table2 = e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) {
                                            return;
                                        }

                                        // Entity 2's single table, taken from ts2 and tracked in
                                        // slot 0 of the entity-2 arrays.
                                        Table<E2C1> table3 = e2c.table1(ts2);
                                        tables2id[0] = table3.ids;
                                        e2c1iter.Reset(table3);
                                        if (!e2c1iter.MoveNext()) {
                                            return;
                                        }

                                        // Last early exit; past this point every table has
                                        // produced at least one position.
                                        Table<E3C1> table4 = e3c.table1(ts3);
                                        tables3id[0] = table4.ids;
                                        e3c1iter.Reset(table4);
                                        if (!e3c1iter.MoveNext()) {
                                            return;
                                        }
                                        
                                        // One index array per component table for each entity. As
                                        // the Processor call shows, e1tabmap[t][k] is the row in
                                        // table t of the k-th gathered entity 1.
                                        int[][] e1tabmap = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2tabmap = queryExecutor.GetIdxBufferList(1);
                                        int[][] e3tabmap = queryExecutor.GetIdxBufferList(1);

                                        // Gathered entity IDs. The k-th ID pairs with the k-th
                                        // entry of each tabmap array of the same entity.
                                        ulong[] e1ids = queryExecutor.GetIDBuffer();
                                        ulong[] e2ids = queryExecutor.GetIDBuffer();
                                        ulong[] e3ids = queryExecutor.GetIDBuffer();

                                        // Everything rented above is released in the finally block
                                        // even if gathering, joining or f throws.
                                        try {
                                            #region read from table

                                            // Each GatherEntity call returns how many entities it
                                            // wrote into its ids and tabmap buffers. n1, n2 and n3
                                            // bound every later index into those buffers.
                                            int n1 = QueryExecutor.GatherEntity(e1ids, e1tabmap, tables1id, e1iter);
                                            int n2 = QueryExecutor.GatherEntity(e2ids, e2tabmap, tables2id, e2iter);
                                            int n3 = QueryExecutor.GatherEntity(e3ids, e3tabmap, tables3id, e3iter);

                                            // The reference and join stage runs when at least one
                                            // level gathered anything; otherwise only the buffers
                                            // already rented are returned.
                                            if (n1 + n2 + n3 > 0) {
                                                #region read refs
                                                // Rows of tableEids stay aligned with rows of
                                                // pairIdxBBuffer: after each fill, row r of both
                                                // describes the same partial result, and the joins
                                                // below depend on that.
                                                ulong[] tableEids = queryExecutor.GetIDBuffer();
                                                int[] pairTableIdxABuffer = queryExecutor.GetIdxBuffer();
                                                int[] pairTableIdxBBuffer = queryExecutor.GetIdxBuffer();
                                                // The 2D buffers hold one column per entity level
                                                // joined so far: column 0 for the entity-1 index and
                                                // column 1 for the entity-2 index.
                                                int[,] pairIdxABuffer = queryExecutor.GetJoinIdxBuffer();
                                                int[,] pairIdxBBuffer = queryExecutor.GetJoinIdxBuffer();
                                                try {
                                                    // Seed column 0 with the identity, so row i starts
                                                    // out as the i-th gathered entity 1.
                                                    for (int i = 0; i < n1; i++) {
                                                        pairIdxABuffer[i, 0] = i;
                                                    }
                                                    // Writes one reference row per entity-1 row. The
                                                    // referenced ID goes to tableEids; it is read with
                                                    // the entity-2 step's key from the E1C2 row that
                                                    // e1tabmap[1] gives. The row's index columns are
                                                    // carried into pairIdxBBuffer, and the trailing 1
                                                    // equals the number of columns filled so far.
                                                    queryExecutor.FillReferences<E1C2>(
                                                        tableEids, n1,
                                                        pairIdxABuffer, pairIdxBBuffer, 0,
                                                        table2.data, e1tabmap[1], e2c.parent.key, 1);

                                                    // Joins the referenced IDs against the gathered
                                                    // entity-2 IDs and returns the pair count. For pair
                                                    // i, pairTableIdxABuffer[i] is the tableEids row and
                                                    // pairTableIdxBBuffer[i] is the e2ids row.
                                                    int n12 = QueryExecutor.Join(
                                                        tableEids, n1,
                                                        e2ids, n2,
                                                        pairTableIdxABuffer, pairTableIdxBBuffer);
                                                    // Rebuild pairIdxABuffer as two columns per pair:
                                                    // the entity-1 index carried by the matched
                                                    // reference row, then the matched entity-2 index.
                                                    // For example, if pair i joins tableEids row 2 with
                                                    // e2ids row 0 and pairIdxBBuffer[2, 0] is 1, row i
                                                    // becomes {1, 0}. Reading B while writing A keeps
                                                    // the loop from overwriting its own input.
                                                    for (int i = 0; i < n12; i++) {
                                                        int ta = pairTableIdxABuffer[i];
                                                        pairIdxABuffer[i, 0] = pairIdxBBuffer[ta, 0];
                                                        pairIdxABuffer[i, 1] = pairTableIdxBBuffer[i];
                                                    }

                                                    // Builds the entity-3 reference for each of the n12
                                                    // pairs. Because it is given table3.ids instead of
                                                    // component data and a key function, entity 3 is
                                                    // matched on entity 2's ID, found through column 1
                                                    // and e2tabmap[0]. The trailing 2 again equals the
                                                    // filled column count.
                                                    queryExecutor.FillIDReferences(
                                                    tableEids, n12,
                                                    pairIdxABuffer, pairIdxBBuffer, 1,
                                                    table3.ids, e2tabmap[0], 2);
                                                    #endregion

                                                    // Second join, of the partial rows against gathered
                                                    // entity 3. n4 is the number of complete
                                                    // entity-1/2/3 rows.
                                                    int n4 = QueryExecutor.Join(
                                                        tableEids, n12,
                                                        e3ids, n3,
                                                        pairTableIdxABuffer, pairTableIdxBBuffer);

                                                    // For each complete row, take the entity-1 and
                                                    // entity-2 indices from the reference row it came
                                                    // from and the entity-3 index from the join. Each
                                                    // index is then mapped through its tabmap to a
                                                    // component row.
                                                    for (int i = 0; i < n4; i++) {
                                                        int ta = pairTableIdxABuffer[i];
                                                        int e1index = pairIdxBBuffer[ta, 0];
                                                        int e2index = pairIdxBBuffer[ta, 1];
                                                        int e3index = pairTableIdxBBuffer[i];

                                                        // Components are passed by ref into the tables' data
                                                        // storage, so writes made by f land in the tables.
                                                        // An entity 1 or 2 can appear in several calls when
                                                        // more than one later entity joins to it.
                                                        f(
                                                            e1ids[e1index], ref table1.data[e1tabmap[0][e1index]], ref table2.data[e1tabmap[1][e1index]],
                                                            e2ids[e2index], ref table3.data[e2tabmap[0][e2index]],
                                                            e3ids[e3index], ref table4.data[e3tabmap[0][e3index]]
                                                        );
                                                    }

                                                } catch (QueryExecutor.HandledException) {
                                                    // Already passed to HandleException further in, so
                                                    // rethrow it unchanged and don't report it a second
                                                    // time.
                                                    throw;
                                                } catch (Exception e) {
                                                    // Report once, then wrap, so the enclosing catch
                                                    // recognizes the exception and only rethrows it.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                } finally {
                                                    // Return the join buffers in exact reverse order of
                                                    // renting, on success or failure.
                                                    queryExecutor.ReleaseJoinIdxBuffer(pairIdxBBuffer);
                                                    queryExecutor.ReleaseJoinIdxBuffer(pairIdxABuffer);
                                                    queryExecutor.ReleaseIdxBuffer(pairTableIdxBBuffer);
                                                    queryExecutor.ReleaseIdxBuffer(pairTableIdxABuffer);
                                                    queryExecutor.ReleaseIDBuffer(tableEids);
                                                }
                                            }
                                            #endregion
                                        } catch (QueryExecutor.HandledException) {
                                            // Either the inner stage or an earlier step already
                                            // reported this exception.
                                            throw;
                                        } catch (Exception e) {
                                            // Failures raised during gathering, outside the inner
                                            // try, are reported here.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            // ID buffers go back first and the tabmap lists
                                            // second, which reverses the renting order. Each list
                                            // count repeats the count it was rented with.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);

                                            queryExecutor.ReleaseIdxBufferList(e3tabmap, 1);
                                            queryExecutor.ReleaseIdxBufferList(e2tabmap, 1);
                                            queryExecutor.ReleaseIdxBufferList(e1tabmap, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Called once per complete joined row, with each entity's ID
                                    /// followed by refs to its components in table order.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1);
                                }
                            }

                            /// <summary>
                            /// Entity-3 step with two component tables under the ID join. It runs
                            /// the same pipeline as the one-component step, with a second entity-3
                            /// table whose row is also passed to the callback.
                            /// </summary>
                            public class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                /// <summary>
                                /// The ID-join step; Prepared reads its e2c to reach entity 2 and,
                                /// through that, entity 1.
                                /// </summary>
                                public Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent;
                                /// <summary>
                                /// Selectors for entity 3's two component tables, called with ts3
                                /// in Exec.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                public E3Components2cc(
                                    Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>.Entity3JoinTo2ByID<TS3> parent,
                                    Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Returns a reusable executor-bound runner, as in the
                                /// one-component step.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Same layout as the one-component Prepared, except entity 3 now
                                /// has two enumerators and two id slots.
                                /// </summary>
                                public class Prepared {
                                    public QueryExecutor queryExecutor;
                                    public E3Components2cc<E3C1, E3C2> e3c;
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IndexEnumerator<E1C2> e1c2iter;
                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    /// <summary>
                                    /// Two entity-3 slots, E3C1 then E3C2, matching e3tabmap[0] and
                                    /// e3tabmap[1] in Exec.
                                    /// </summary>
                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c) {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        // Same parent walk as before; the two locals only serve to
                                        // reach ancestor steps.
                                        Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        E1Components2cc<E1C1, E1C2> e1c = e2c.parent.e1c;

                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;
                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        // Sized 2 here because entity 3 has two tables. The count
                                        // given to GetIdxBufferList and ReleaseIdxBufferList for
                                        // e3tabmap must match it.
                                        e3iter = new IEnumerator<int>[2];
                                        tables3id = new ulong[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Same flow as the one-component Exec, with a fifth table
                                    /// whose empty enumerator also ends the run before any buffer
                                    /// is rented.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        E1Components2cc<E1C1, E1C2> e1c = e2c.parent.e1c;

                                        // Entity-1 and entity-2 tables are fetched and primed
                                        // exactly as in the one-component Exec.
                                        Table<E1C1> table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) {
                                            return;
                                        }

                                        Table<E1C2> table2 = e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) {
                                            return;
                                        }

                                        Table<E2C1> table3 = e2c.table1(ts2);
                                        tables2id[0] = table3.ids;
                                        e2c1iter.Reset(table3);
                                        if (!e2c1iter.MoveNext()) {
                                            return;
                                        }

                                        // Both entity-3 selectors take ts3; E3C1 fills slot 0.
                                        Table<E3C1> table4 = e3c.table1(ts3);
                                        tables3id[0] = table4.ids;
                                        e3c1iter.Reset(table4);
                                        if (!e3c1iter.MoveNext()) {
                                            return;
                                        }

                                        // Fetched only after all four earlier enumerators yielded;
                                        // it fills entity-3 slot 1.
                                        Table<E3C2> table5 = e3c.table2(ts3);
                                        tables3id[1] = table5.ids;
                                        e3c2iter.Reset(table5);
                                        if (!e3c2iter.MoveNext()) {
                                            return;
                                        }

                                        // Entity 3 now needs two row maps, one per table.
                                        int[][] e1tabmap = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2tabmap = queryExecutor.GetIdxBufferList(1);
                                        int[][] e3tabmap = queryExecutor.GetIdxBufferList(2);

                                        // Rented after the tabmap lists and released before them
                                        // in finally.
                                        ulong[] e1ids = queryExecutor.GetIDBuffer();
                                        ulong[] e2ids = queryExecutor.GetIDBuffer();
                                        ulong[] e3ids = queryExecutor.GetIDBuffer();

                                        try {
                                            #region read from table

                                            // Counts bound later indexing exactly as in the
                                            // one-component path.
                                            int n1 = QueryExecutor.GatherEntity(e1ids, e1tabmap, tables1id, e1iter);
                                            int n2 = QueryExecutor.GatherEntity(e2ids, e2tabmap, tables2id, e2iter);
                                            int n3 = QueryExecutor.GatherEntity(e3ids, e3tabmap, tables3id, e3iter);

                                            // Join stage skipped when no level gathered anything.
                                            if (n1 + n2 + n3 > 0) {
                                                #region read refs
                                                // Same buffer roles: tableEids aligned with
                                                // pairIdxBBuffer rows, and one column per joined
                                                // level.
                                                ulong[] tableEids = queryExecutor.GetIDBuffer();
                                                int[] pairTableIdxABuffer = queryExecutor.GetIdxBuffer();
                                                int[] pairTableIdxBBuffer = queryExecutor.GetIdxBuffer();
                                                int[,] pairIdxABuffer = queryExecutor.GetJoinIdxBuffer();
                                                int[,] pairIdxBBuffer = queryExecutor.GetJoinIdxBuffer();
                                                try {
                                                    // Identity seed for column 0 before the first
                                                    // reference fill.
                                                    for (int i = 0; i < n1; i++) {
                                                        pairIdxABuffer[i, 0] = i;
                                                    }
                                                    // Entity-2 reference read through the entity-2
                                                    // step's key from each entity 1's E1C2 row.
                                                    queryExecutor.FillReferences<E1C2>(
                                                        tableEids, n1,
                                                        pairIdxABuffer, pairIdxBBuffer, 0,
                                                        table2.data, e1tabmap[1], e2c.parent.key, 1);

                                                    // First join, with reference rows on the A side and
                                                    // entity-2 rows on the B side.
                                                    int n12 = QueryExecutor.Join(
                                                        tableEids, n1,
                                                        e2ids, n2,
                                                        pairTableIdxABuffer, pairTableIdxBBuffer);
                                                    // Collapse each pair to its entity-1 and entity-2
                                                    // indices so the next fill can carry both.
                                                    for (int i = 0; i < n12; i++) {
                                                        int ta = pairTableIdxABuffer[i];
                                                        pairIdxABuffer[i, 0] = pairIdxBBuffer[ta, 0];
                                                        pairIdxABuffer[i, 1] = pairTableIdxBBuffer[i];
                                                    }

                                                    // ID join: entity 2's ID from table3.ids is the
                                                    // value entity 3 must match.
                                                    queryExecutor.FillIDReferences(
                                                    tableEids, n12,
                                                    pairIdxABuffer, pairIdxBBuffer, 1,
                                                    table3.ids, e2tabmap[0], 2);
                                                    #endregion

                                                    // n4 counts the complete rows that are handed to the
                                                    // callback.
                                                    int n4 = QueryExecutor.Join(
                                                        tableEids, n12,
                                                        e3ids, n3,
                                                        pairTableIdxABuffer, pairTableIdxBBuffer);

                                                    // ta selects the reference row, whose two columns
                                                    // give the entity-1 and entity-2 indices.
                                                    for (int i = 0; i < n4; i++) {
                                                        int ta = pairTableIdxABuffer[i];
                                                        int e1index = pairIdxBBuffer[ta, 0];
                                                        int e2index = pairIdxBBuffer[ta, 1];
                                                        int e3index = pairTableIdxBBuffer[i];

                                                        // The extra ref points at entity 3's E3C2 row, which
                                                        // e3tabmap[1] gives.
                                                        f(
                                                            e1ids[e1index], ref table1.data[e1tabmap[0][e1index]], ref table2.data[e1tabmap[1][e1index]],
                                                            e2ids[e2index], ref table3.data[e2tabmap[0][e2index]],
                                                            e3ids[e3index], ref table4.data[e3tabmap[0][e3index]], ref table5.data[e3tabmap[1][e3index]]
                                                        );
                                                    }

                                                } catch (QueryExecutor.HandledException) {
                                                    // Already reported; pass it through.
                                                    throw;
                                                } catch (Exception e) {
                                                    queryExecutor.HandleException(e);
                                                    // Wrapping marks the exception as reported for the
                                                    // outer catch.
                                                    throw new QueryExecutor.HandledException(e);
                                                } finally {
                                                    // Released in reverse renting order whether the
                                                    // stage finished or threw.
                                                    queryExecutor.ReleaseJoinIdxBuffer(pairIdxBBuffer);
                                                    queryExecutor.ReleaseJoinIdxBuffer(pairIdxABuffer);
                                                    queryExecutor.ReleaseIdxBuffer(pairTableIdxBBuffer);
                                                    queryExecutor.ReleaseIdxBuffer(pairTableIdxABuffer);
                                                    queryExecutor.ReleaseIDBuffer(tableEids);
                                                }
                                            }
                                            #endregion
                                        } catch (QueryExecutor.HandledException) {
                                            // Reported already by the inner stage.
                                            throw;
                                        } catch (Exception e) {
                                            // Failures in gathering are reported here once.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            // IDs first, then row maps, reversing the renting
                                            // order.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);

                                            // Count 2 matches the two entity-3 tables rented
                                            // above.
                                            queryExecutor.ReleaseIdxBufferList(e3tabmap, 2);
                                            queryExecutor.ReleaseIdxBufferList(e2tabmap, 1);
                                            queryExecutor.ReleaseIdxBufferList(e1tabmap, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Like the one-component callback, with a ref to the E3C2
                                    /// component at the end.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
                                }
                            }
                        }

                        public partial class Entity3JoinTo2By1<TS3> where TS3 : new() {
                            /// <summary>
                            /// The entity-2 step this step hangs off; Prepared walks through it to
                            /// entity 1.
                            /// </summary>
                            public E2Components1c<E2C1> e2c;
                            public Func<TS2, Table<E2C1>> joinTable;
                            /// <summary>
                            /// Reads, from entity 2's E2C1 component, the ID that entity 3 is
                            /// joined on. Exec passes it to FillReferences&lt;E2C1&gt;.
                            /// </summary>
                            public Func<E2C1, ulong> key;

                            public Entity3JoinTo2By1(E2Components1c<E2C1> e2c, Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key) {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Starts an entity-3 step with two component tables and this step as
                            /// its parent.
                            /// </summary>
                            public E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                return new E3Components2cc<E3C1, E3C2>(this, table1, table2);
                            }
                            /// <summary>
                            /// Single-table variant of the overload above.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
                                return new E3Components1c<E3C1>(this, table1);
                            }

                            /// <summary>
                            /// Entity-3 step with two tables joined through entity 2's component
                            /// key rather than entity 2's own ID.
                            /// </summary>
                            public class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                /// <summary>
                                /// The key-join step; its key is read in Exec and its e2c leads to
                                /// the ancestors.
                                /// </summary>
                                public Entity3JoinTo2By1<TS3> parent;
                                /// <summary>
                                /// Selectors called with ts3 for entity 3's two component tables.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                public E3Components2cc(Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                }

                                /// <summary>
                                /// Returns a reusable runner bound to the given executor.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Prepared(queryExecutor, this);
                                }
                                /// <summary>
                                /// Holds the same enumerator and id-slot layout as the
                                /// two-component Prepared of the ID join.
                                /// </summary>
                                public class Prepared {
                                    public QueryExecutor queryExecutor;
                                    public E3Components2cc<E3C1,E3C2> e3c;
                                    IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IndexEnumerator<E1C2> e1c2iter;
                                    IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    /// <summary>
                                    /// Two entity-3 slots, E3C1 then E3C2, matching the two
                                    /// e3tabmap rows.
                                    /// </summary>
                                    IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;
                                    public Prepared(QueryExecutor queryExecutor, E3Components2cc<E3C1, E3C2> e3c) {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        // The parent here is the key-join step, but the entity-2
                                        // and entity-1 steps are reached the same way.
                                        Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        E1Components2cc<E1C1, E1C2> e1c = e2c.parent.e1c;

                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;
                                        e2iter = new IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        // Sized for two entity-3 tables; Exec rents and releases
                                        // e3tabmap with count 2 to match.
                                        e3iter = new IEnumerator<int>[2];
                                        tables3id = new ulong[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;
                                    }

                                    /// <summary>
                                    /// Same flow as the ID-join Exec, except the entity-3 reference
                                    /// comes from entity 2's component through this step's key.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        E1Components2cc<E1C1, E1C2> e1c = e2c.parent.e1c;

                                        // Tables are fetched in entity order, and each one is
                                        // fetched only if every earlier enumerator yielded.
                                        Table<E1C1> table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) {
                                            return;
                                        }

                                        Table<E1C2> table2 = e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) {
                                            return;
                                        }

                                        Table<E2C1> table3 = e2c.table1(ts2);
                                        tables2id[0] = table3.ids;
                                        e2c1iter.Reset(table3);
                                        if (!e2c1iter.MoveNext()) {
                                            return;
                                        }

                                        // Entity-3 tables come from ts3, E3C1 first.
                                        Table<E3C1> table4 = e3c.table1(ts3);
                                        tables3id[0] = table4.ids;
                                        e3c1iter.Reset(table4);
                                        if (!e3c1iter.MoveNext()) {
                                            return;
                                        }

                                        // Fifth and last early exit before buffers are rented.
                                        Table<E3C2> table5 = e3c.table2(ts3);
                                        tables3id[1] = table5.ids;
                                        e3c2iter.Reset(table5);
                                        if (!e3c2iter.MoveNext()) {
                                            return;
                                        }

                                        // Row-map lists sized 2, 1 and 2, one array per component
                                        // table.
                                        int[][] e1tabmap = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2tabmap = queryExecutor.GetIdxBufferList(1);
                                        int[][] e3tabmap = queryExecutor.GetIdxBufferList(2);

                                        // ID buffers for the three gathered entity lists.
                                        ulong[] e1ids = queryExecutor.GetIDBuffer();
                                        ulong[] e2ids = queryExecutor.GetIDBuffer();
                                        ulong[] e3ids = queryExecutor.GetIDBuffer();

                                        try {
                                            #region read from table

                                            // Gather counts for the three entity levels.
                                            int n1 = QueryExecutor.GatherEntity(e1ids, e1tabmap, tables1id, e1iter);
                                            int n2 = QueryExecutor.GatherEntity(e2ids, e2tabmap, tables2id, e2iter);
                                            int n3 = QueryExecutor.GatherEntity(e3ids, e3tabmap, tables3id, e3iter);

                                            // Nothing to join unless at least one level gathered
                                            // something.
                                            if (n1 + n2 + n3 > 0) {
                                                #region read refs
                                                // tableEids rows stay aligned with pairIdxBBuffer
                                                // rows through both fills.
                                                ulong[] tableEids = queryExecutor.GetIDBuffer();
                                                int[] pairTableIdxABuffer = queryExecutor.GetIdxBuffer();
                                                int[] pairTableIdxBBuffer = queryExecutor.GetIdxBuffer();
                                                int[,] pairIdxABuffer = queryExecutor.GetJoinIdxBuffer();
                                                int[,] pairIdxBBuffer = queryExecutor.GetJoinIdxBuffer();
                                                try {
                                                    // Column 0 starts as the identity over the gathered
                                                    // entity-1 rows.
                                                    for (int i = 0; i < n1; i++) {
                                                        pairIdxABuffer[i, 0] = i;
                                                    }
                                                    // Entity-2 reference taken from each entity 1's E1C2
                                                    // row with the entity-2 step's key; one column is
                                                    // carried.
                                                    queryExecutor.FillReferences<E1C2>(
                                                        tableEids, n1,
                                                        pairIdxABuffer, pairIdxBBuffer, 0,
                                                        table2.data, e1tabmap[1], e2c.parent.key, 1);

                                                    // Pairs reference rows with gathered entity-2 rows
                                                    // and returns the pair count.
                                                    int n12 = QueryExecutor.Join(
                                                        tableEids, n1,
                                                        e2ids, n2,
                                                        pairTableIdxABuffer, pairTableIdxBBuffer);
                                                    // Each pair becomes {entity-1 index, entity-2
                                                    // index}, read from B and written to A.
                                                    for (int i = 0; i < n12; i++) {
                                                        int ta = pairTableIdxABuffer[i];
                                                        pairIdxABuffer[i, 0] = pairIdxBBuffer[ta, 0];
                                                        pairIdxABuffer[i, 1] = pairTableIdxBBuffer[i];
                                                    }

                                                    // Differs from the ID join: the entity-3 reference
                                                    // is read with this step's key from entity 2's E2C1
                                                    // row in table3.data, located through column 1 and
                                                    // e2tabmap[0]. Two columns are carried.
                                                    queryExecutor.FillReferences<E2C1>(
                                                    tableEids, n12,
                                                    pairIdxABuffer, pairIdxBBuffer, 1,
                                                    table3.data, e2tabmap[0], e3c.parent.key, 2);
                                                    #endregion

                                                    // Joins the key-derived references against gathered
                                                    // entity 3.
                                                    int n4 = QueryExecutor.Join(
                                                        tableEids, n12,
                                                        e3ids, n3,
                                                        pairTableIdxABuffer, pairTableIdxBBuffer);

                                                    // Indices are recovered exactly as in the ID join;
                                                    // only the source of the reference differs.
                                                    for (int i = 0; i < n4; i++) {
                                                        int ta = pairTableIdxABuffer[i];
                                                        int e1index = pairIdxBBuffer[ta, 0];
                                                        int e2index = pairIdxBBuffer[ta, 1];
                                                        int e3index = pairTableIdxBBuffer[i];

                                                        // Refs point into all five tables' data storage, so
                                                        // the callback's writes are kept.
                                                        f(
                                                            e1ids[e1index], ref table1.data[e1tabmap[0][e1index]], ref table2.data[e1tabmap[1][e1index]],
                                                            e2ids[e2index], ref table3.data[e2tabmap[0][e2index]],
                                                            e3ids[e3index], ref table4.data[e3tabmap[0][e3index]], ref table5.data[e3tabmap[1][e3index]]
                                                        );
                                                    }

                                                } catch (QueryExecutor.HandledException) {
                                                    // Pass already-reported exceptions through.
                                                    throw;
                                                } catch (Exception e) {
                                                    // Report once, then wrap for the outer catch.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                } finally {
                                                    // Join buffers go back in reverse renting order.
                                                    queryExecutor.ReleaseJoinIdxBuffer(pairIdxBBuffer);
                                                    queryExecutor.ReleaseJoinIdxBuffer(pairIdxABuffer);
                                                    queryExecutor.ReleaseIdxBuffer(pairTableIdxBBuffer);
                                                    queryExecutor.ReleaseIdxBuffer(pairTableIdxABuffer);
                                                    queryExecutor.ReleaseIDBuffer(tableEids);
                                                }
                                            }
                                            #endregion
                                        } catch (QueryExecutor.HandledException) {
                                            // Already reported further in.
                                            throw;
                                        } catch (Exception e) {
                                            // Gathering failures are reported here.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        } finally {
                                            // IDs first, then the row-map lists, each with its
                                            // rented count.
                                            queryExecutor.ReleaseIDBuffer(e3ids);
                                            queryExecutor.ReleaseIDBuffer(e2ids);
                                            queryExecutor.ReleaseIDBuffer(e1ids);

                                            // Counts 2, 1 and 2 repeat the sizes given to
                                            // GetIdxBufferList.
                                            queryExecutor.ReleaseIdxBufferList(e3tabmap, 2);
                                            queryExecutor.ReleaseIdxBufferList(e2tabmap, 1);
                                            queryExecutor.ReleaseIdxBufferList(e1tabmap, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Same parameter order as the ID-join two-component callback:
                                    /// each ID followed by its component refs.
                                    /// </summary>
                                    public delegate void Processor(
                                        ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                        ulong e2id, ref E2C1 e2c1,
                                        ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);
                                }
                            }
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                /// <summary>
                                /// The key-join step that Prepared walks to reach entity 2's key
                                /// and ancestors.
                                /// </summary>
                                public Entity3JoinTo2By1<TS3> parent;
                                /// <summary>
                                /// Selector called with ts3 for entity 3's only component table.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public E3Components1c(Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
