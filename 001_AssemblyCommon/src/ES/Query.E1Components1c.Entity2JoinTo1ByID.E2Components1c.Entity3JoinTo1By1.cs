/*
 * Runs prepared join queries over several entity sets. Each level gets a component table from
 * caller-supplied state through a stored delegate, gathers that entity's ids and row indices, and
 * joins the result to the rows built so far by ID or by a ulong key taken from an earlier entity's
 * component. A Processor callback then gets each joined row's ids and refs into the table data.
 * Builder objects chain through parent fields and Prepare. Each Prepared reuses its enumerator
 * arrays on every Exec and rents scratch buffers from its QueryExecutor, returning them in finally
 * blocks.
 */
using System;
using System.Collections.Generic;

namespace ES {
    public partial class Query {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new() {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new() {
                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new() {
                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new() {
                        public partial class Entity3JoinTo2By1<TS3> where TS3 : new() {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                public partial class Entity4JoinTo3By1<TS4> where TS4 : new() {
                                    public partial class E4Components1c<E4C1> where E4C1 : IComponent, new() {
                                        public partial class Entity5JoinTo1ByID<TS5> where TS5 : new() {
                                            public partial class E5Components1c<E5C1> where E5C1 : IComponent, new() {
                                                public partial class Prepared {
                                                    /// <summary>
                                                    /// Called once per joined row with five (id,
                                                    /// component) pairs, one per entity in order. Each
                                                    /// component is passed by ref into its table's data
                                                    /// array, so any write the callback makes lands in
                                                    /// the table itself.
                                                    /// </summary>
                                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1, ulong e5id, ref E5C1 e5c1);

                                                    /// <summary>
                                                    /// Fetches all five tables, gathers each entity, then
                                                    /// runs four joins in a fixed order. Entity2 joins to
                                                    /// entity1, entity3 to entity2, entity4 to entity3
                                                    /// and entity5 back to entity1, and f is called for
                                                    /// each row that survives. Each gathered list and
                                                    /// each join's output lives in buffers rented from
                                                    /// queryExecutor. These are returned even if f
                                                    /// throws.
                                                    /// </summary>
                                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, TS5 ts5, Processor f)
                                                    {
                                                        // Climbs the builder chain from the fifth components
                                                        // object through each join stage's parent. This
                                                        // reaches the table delegates of entities 1 to 4 and
                                                        // the key delegates held by the entity3 and entity4
                                                        // join stages, which the FillReferences calls below
                                                        // need.
                                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo3By1<TS4>.E4Components1c<E4C1> e4c = e5c.parent.e4c;
                                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c = e4c.parent.e3c;
                                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;

                                                        // The delegate picks entity1's table from ts1. Slot
                                                        // 0 of tables1id gets its id array, and the
                                                        // enumerator is reset onto it. Both arrays were
                                                        // wired into e1iter when the Prepared was built, so
                                                        // GatherEntity sees this table through them.
                                                        Table<E1C1> table1 = e1c.table1(ts1);
                                                        tables1id[0] = table1.ids;
                                                        e1c1iter.Reset(table1);
                                                        // An empty first step returns before any later table
                                                        // is fetched and before any buffer is rented, so
                                                        // nothing needs releasing and f is not called. When
                                                        // the table is not empty, this MoveNext has already
                                                        // advanced the enumerator before GatherEntity gets
                                                        // it.
                                                        if (!e1c1iter.MoveNext()) return;
                                                        
                                                        // Entity2's table comes from ts2 and is set up the
                                                        // same way, with the same early return.
                                                        Table<E2C1> table2 = e2c.table1(ts2);
                                                        tables2id[0] = table2.ids;
                                                        e2c1iter.Reset(table2);
                                                        if (!e2c1iter.MoveNext()) return;
                                                        
                                                        // Entity3's table comes from ts3, with the same slot
                                                        // setup and early return.
                                                        Table<E3C1> table3 = e3c.table1(ts3);
                                                        tables3id[0] = table3.ids;
                                                        e3c1iter.Reset(table3);
                                                        if (!e3c1iter.MoveNext()) return;
                                                        
                                                        // Entity4's table comes from ts4, handled exactly
                                                        // like the levels above.
                                                        Table<E4C1> table4 = e4c.table1(ts4);
                                                        tables4id[0] = table4.ids;
                                                        e4c1iter.Reset(table4);
                                                        if (!e4c1iter.MoveNext()) return;
                                                        
                                                        // Entity5's table comes from ts5. By the time the
                                                        // buffers below are rented, all five enumerators
                                                        // have been reset and advanced once.
                                                        Table<E5C1> table5 = e5c.table1(ts5);
                                                        tables5id[0] = table5.ids;
                                                        e5c1iter.Reset(table5);
                                                        if (!e5c1iter.MoveNext()) return;
                                                        

                                                        // Each entity gets a list of one index array, one
                                                        // per component table it reads. The count 1 must
                                                        // match the count passed to ReleaseIdxBufferList in
                                                        // the outer finally.
                                                        int[][] gather1idx = queryExecutor.GetIdxBufferList(1);
                                                        int[][] gather2idx = queryExecutor.GetIdxBufferList(1);
                                                        int[][] gather3idx = queryExecutor.GetIdxBufferList(1);
                                                        int[][] gather4idx = queryExecutor.GetIdxBufferList(1);
                                                        int[][] gather5idx = queryExecutor.GetIdxBufferList(1);
                                                        
                                                        // These buffers receive the ids each GatherEntity
                                                        // call collects. Position k here lines up with
                                                        // position k in the matching gatherNidx[0].
                                                        ulong[] gather1ids = queryExecutor.GetIDBuffer();
                                                        ulong[] gather2ids = queryExecutor.GetIDBuffer();
                                                        ulong[] gather3ids = queryExecutor.GetIDBuffer();
                                                        ulong[] gather4ids = queryExecutor.GetIDBuffer();
                                                        ulong[] gather5ids = queryExecutor.GetIDBuffer();
                                                        // This try covers gathering, joining and the
                                                        // callbacks. Its finally returns all ten gather
                                                        // buffers whatever happens inside.
                                                        try
                                                        {
                                                        // Each call fills one id buffer and its index list
                                                        // from that entity's enumerators and returns how
                                                        // many entities it gathered. The final loop relies
                                                        // on gatherNidx[0][k] being the row in table.data
                                                        // for the entity whose id is gatherNids[k].
                                                        int gather1numids = QueryExecutor.GatherEntity(gather1ids, gather1idx, tables1id, e1iter);
                                                        int gather2numids = QueryExecutor.GatherEntity(gather2ids, gather2idx, tables2id, e2iter);
                                                        int gather3numids = QueryExecutor.GatherEntity(gather3ids, gather3idx, tables3id, e3iter);
                                                        int gather4numids = QueryExecutor.GatherEntity(gather4ids, gather4idx, tables4id, e4iter);
                                                        int gather5numids = QueryExecutor.GatherEntity(gather5ids, gather5idx, tables5id, e5iter);

                                                        // The join buffers are rented only if the counts add
                                                        // up to more than zero. A single non-zero count is
                                                        // enough, so the joins below can still run with zero
                                                        // rows on some side.
                                                        if (gather1numids + gather2numids + gather3numids + gather4numids + gather5numids > 0)
                                                        {
                                                            // jend1ids holds the current key of each row so far.
                                                            // joinleft1idx and joinright1idx receive each Join
                                                            // call's matched pairs. The two 2D arrays hold the
                                                            // per-row reference columns, one column per entity
                                                            // joined so far.
                                                            ulong[] jend1ids = queryExecutor.GetIDBuffer();
                                                        int[] joinleft1idx = queryExecutor.GetIdxBuffer();
                                                        int[] joinright1idx = queryExecutor.GetIdxBuffer();
                                                        int[,] jointoleft1refs = queryExecutor.GetJoinIdxBuffer();
                                                        int[,] jointoright1refs = queryExecutor.GetJoinIdxBuffer();
                                                        
                                                        // Any exception from the join steps or from f is
                                                        // caught by this try. Its finally returns the five
                                                        // join buffers in reverse order of renting.
                                                        try
                                                        {
                                                        // Seeds the starting rows: row i refers to gathered
                                                        // entity1 index i in column 0. So before the first
                                                        // join, there is one row per gathered entity1.
                                                        for (int i = 0; i < gather1numids; ++i)
                                                            jointoleft1refs[i, 0] = i;
                                                        // Builds the first join keys from entity1 ids.
                                                        // Column 0 of each row is the reference looked up
                                                        // through gather1idx[0] into table1.ids. The final
                                                        // argument, 1, equals the number of reference
                                                        // columns filled so far.
                                                        queryExecutor.FillIDReferences(
                                                            jend1ids,
                                                            gather1numids,
                                                            jointoleft1refs,
                                                            jointoright1refs,
                                                            0,
                                                            table1.ids,
                                                            gather1idx[0],
                                                            1
                                                        );
                                                        // Matches the current keys against the gathered
                                                        // entity2 ids and returns the number of pairs. The
                                                        // loop below reads joinleft1idx[i] as a row of the
                                                        // previous result and joinright1idx[i] as a gathered
                                                        // entity2 index.
                                                        int join1numids = QueryExecutor.Join(
                                                            jend1ids,
                                                            gather1numids,
                                                            gather2ids,
                                                            gather2numids,
                                                            joinleft1idx,
                                                            joinright1idx
                                                        );
                                                        // Rebuilds the rows after the join: the earlier
                                                        // column comes from jointoright1refs at the left row
                                                        // j, and the new column is the entity2 index. For
                                                        // example, if Join gives one pair with
                                                        // joinleft1idx[0] = 1 and joinright1idx[0] = 0, then
                                                        // row 0 gets column 0 from jointoright1refs[1, 0]
                                                        // and column 1 = 0. The rows are read from
                                                        // jointoright1refs rather than jointoleft1refs
                                                        // because the latter is being overwritten in the
                                                        // same loop.
                                                        for (int i = 0; i < join1numids; ++i) {
                                                            int j = joinleft1idx[i];
                                                            jointoleft1refs[i, 0] = jointoright1refs[j, 0];
                                                            jointoleft1refs[i, 1] = joinright1idx[i];
                                                        }
                                                        // Makes the next keys from entity2's component. For
                                                        // each row, column 1 locates the component through
                                                        // gather2idx[0] in table2.data, and the key delegate
                                                        // of the entity3 join stage turns it into a ulong.
                                                        // The count 2 matches the two filled columns.
                                                        queryExecutor.FillReferences(
                                                            jend1ids,
                                                            join1numids,
                                                            jointoleft1refs,
                                                            jointoright1refs,
                                                            1,
                                                            table2.data,
                                                            gather2idx[0],
                                                            e3c.parent.key,
                                                            2
                                                        );
                                                        // Matches those keys against the gathered entity3
                                                        // ids. joinleft1idx and joinright1idx are
                                                        // overwritten, so the previous join's pairs are no
                                                        // longer available after this call.
                                                        int join2numids = QueryExecutor.Join(
                                                            jend1ids,
                                                            join1numids,
                                                            gather3ids,
                                                            gather3numids,
                                                            joinleft1idx,
                                                            joinright1idx
                                                        );
                                                        // Carries columns 0 and 1 forward from the matched
                                                        // left row and appends the entity3 index as column
                                                        // 2.
                                                        for (int i = 0; i < join2numids; ++i) {
                                                            int j = joinleft1idx[i];
                                                            jointoleft1refs[i, 0] = jointoright1refs[j, 0];
                                                            jointoleft1refs[i, 1] = jointoright1refs[j, 1];
                                                            jointoleft1refs[i, 2] = joinright1idx[i];
                                                        }
                                                        // Makes keys from entity3's component: column 2 into
                                                        // table3.data, turned into a ulong by the key
                                                        // delegate of the entity4 join stage. Three columns
                                                        // are now filled.
                                                        queryExecutor.FillReferences(
                                                            jend1ids,
                                                            join2numids,
                                                            jointoleft1refs,
                                                            jointoright1refs,
                                                            2,
                                                            table3.data,
                                                            gather3idx[0],
                                                            e4c.parent.key,
                                                            3
                                                        );
                                                        // Matches the keys against the gathered entity4 ids
                                                        // and returns how many rows survive.
                                                        int join3numids = QueryExecutor.Join(
                                                            jend1ids,
                                                            join2numids,
                                                            gather4ids,
                                                            gather4numids,
                                                            joinleft1idx,
                                                            joinright1idx
                                                        );
                                                        // Carries the three earlier columns forward and
                                                        // appends the entity4 index as column 3, giving four
                                                        // reference columns.
                                                        for (int i = 0; i < join3numids; ++i) {
                                                            int j = joinleft1idx[i];
                                                            jointoleft1refs[i, 0] = jointoright1refs[j, 0];
                                                            jointoleft1refs[i, 1] = jointoright1refs[j, 1];
                                                            jointoleft1refs[i, 2] = jointoright1refs[j, 2];
                                                            jointoleft1refs[i, 3] = joinright1idx[i];
                                                        }
                                                        // Goes back to column 0 and table1.ids, so the last
                                                        // join keys each row by its entity1 id, not by
                                                        // anything from entity4. The count 4 still carries
                                                        // all four columns forward.
                                                        queryExecutor.FillIDReferences(
                                                            jend1ids,
                                                            join3numids,
                                                            jointoleft1refs,
                                                            jointoright1refs,
                                                            0,
                                                            table1.ids,
                                                            gather1idx[0],
                                                            4
                                                        );
                                                        // Matches the entity1-id keys against the gathered
                                                        // entity5 ids. Each returned pair is one complete
                                                        // five-entity row.
                                                        int join4numids = QueryExecutor.Join(
                                                            jend1ids,
                                                            join3numids,
                                                            gather5ids,
                                                            gather5numids,
                                                            joinleft1idx,
                                                            joinright1idx
                                                        );
                                                        // No further key is needed, so instead of another
                                                        // rebuild, each pair is unpacked straight into the
                                                        // callback.
                                                        for (int i = 0; i < join4numids; ++i) {
                                                            int j = joinleft1idx[i];
                                                            // r0 to r3 are gathered indices for entities 1 to 4,
                                                            // read from the pre-join row j. r4 is the entity5
                                                            // index Join returned for this pair.
                                                            int r0 = jointoright1refs[j, 0];
                                                            int r1 = jointoright1refs[j, 1];
                                                            int r2 = jointoright1refs[j, 2];
                                                            int r3 = jointoright1refs[j, 3];
                                                            int r4 = joinright1idx[i];
                                                            // Each id comes from a gathered id buffer, and each
                                                            // ref points to table.data at the row that
                                                            // gatherNidx[0] records for the same gathered index.
                                                            // f runs inside the inner try, so an exception it
                                                            // throws goes through the handler below.
                                                            f(gather1ids[r0], ref table1.data[gather1idx[0][r0]], gather2ids[r1], ref table2.data[gather2idx[0][r1]], gather3ids[r2], ref table3.data[gather3idx[0][r2]], gather4ids[r3], ref table4.data[gather4idx[0][r3]], gather5ids[r4], ref table5.data[gather5idx[0][r4]]);
                                                        }
                                                        }
                                                        catch (QueryExecutor.HandledException) { throw; }
                                                        catch (Exception exc)
                                                        {
                                                            // An exception already wrapped as HandledException
                                                            // is rethrown unchanged. Any other exception is
                                                            // reported once to the executor and then wrapped.
                                                            // The outer catch therefore sees only
                                                            // HandledException from this block and does not
                                                            // report it a second time.
                                                            queryExecutor.HandleException(exc);
                                                            throw new QueryExecutor.HandledException(exc);
                                                        }
                                                        finally { queryExecutor.ReleaseJoinIdxBuffer(jointoright1refs); queryExecutor.ReleaseJoinIdxBuffer(jointoleft1refs); queryExecutor.ReleaseIdxBuffer(joinright1idx); queryExecutor.ReleaseIdxBuffer(joinleft1idx); queryExecutor.ReleaseIDBuffer(jend1ids); }
                                                    }
                                                    }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception exc)
                                                {
                                                    // This handler reports exceptions raised outside the
                                                    // inner try, such as those from GatherEntity or from
                                                    // renting the join buffers. The finally after it
                                                    // returns the gather id buffers and index lists. The
                                                    // count passed for each list is 1, matching its
                                                    // GetIdxBufferList call.
                                                    queryExecutor.HandleException(exc);
                                                    throw new QueryExecutor.HandledException(exc);
                                                }
                                                finally { queryExecutor.ReleaseIDBuffer(gather5ids); queryExecutor.ReleaseIDBuffer(gather4ids); queryExecutor.ReleaseIDBuffer(gather3ids); queryExecutor.ReleaseIDBuffer(gather2ids); queryExecutor.ReleaseIDBuffer(gather1ids); queryExecutor.ReleaseIdxBufferList(gather5idx, 1); queryExecutor.ReleaseIdxBufferList(gather4idx, 1); queryExecutor.ReleaseIdxBufferList(gather3idx, 1); queryExecutor.ReleaseIdxBufferList(gather2idx, 1); queryExecutor.ReleaseIdxBufferList(gather1idx, 1); }
}
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            /// <summary>
                            /// Builder for a third entity that reads two component types. Both
                            /// tables are looked up from the same TS3 state, and the stage it
                            /// belongs to is reached through parent.
                            /// </summary>
                            public class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new() where E3C2 : IComponent, new() {
                                public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> parent;
                                /// <summary>
                                /// Each delegate returns one table for the given state. Exec calls
                                /// both with the same ts3, so the two tables describe the same
                                /// entity set.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                                    

                                /// <summary>
                                /// Stores the parent stage and both table delegates without
                                /// checking them. A null delegate would only fail later, when Exec
                                /// calls it.
                                /// </summary>
                                public E3Components2cc(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2) {
                                    this.parent = parent; this.table1 = table1; this.table2 = table2;
                                }
                                    
                                /// <summary>
                                /// Wraps this builder and the executor in a Prepared object. That
                                /// object can run Exec many times, reusing the enumerators it set
                                /// up once.
                                /// </summary>
                                public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2>.Prepared(queryExecutor, this);
                                }

                                public class Prepared {
                                    /// <summary>
                                    /// Entity3 contributes one id but two component refs. Both refs
                                    /// come from the same gathered entity3 row, so they are its two
                                    /// components.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ref E3C2 e3c2);

                                    /// <summary>
                                    /// The executor supplies every scratch buffer and receives
                                    /// reported exceptions. e3c leads back through parent to the
                                    /// join stage and to entities 1 and 2.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> e3c;
                                    /// <summary>
                                    /// Each eNiter array holds the enumerators GatherEntity walks
                                    /// for that entity. The parallel tablesNid array holds the id
                                    /// arrays of the tables those enumerators are reset onto, one
                                    /// slot per component table.
                                    /// </summary>
                                    private System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    private ulong[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    private ulong[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    private ulong[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;
                                    private IndexEnumerator<E3C2> e3c2iter;

                                    /// <summary>
                                    /// Creates the enumerators and slot arrays once. Exec fills the
                                    /// table slots and resets the enumerators on every call, so
                                    /// calls on one instance share these objects.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components2cc<E3C1, E3C2> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                        e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables1id = new ulong[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        // Entity3 has two slots: index 0 for E3C1 and index 1 for
                                        // E3C2. These match tables3id[0] and [1] in Exec and
                                        // gather3idx[0] and [1] in the callback.
                                        e3iter = new System.Collections.Generic.IEnumerator<int>[2];
                                        tables3id = new ulong[2][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        e3iter[1] = e3c2iter;

                                    }

                                    /// <summary>
                                    /// Three-level version of the same pipeline. Entity2 joins to
                                    /// entity1 by id, then entity3 joins on a key from entity2's
                                    /// component. f then gets entity3's two components together.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                        
                                        // Entity1's table comes from ts1. An empty table returns
                                        // before any buffer is rented, as with each table below.
                                        Table<E1C1> table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;
                                        
                                        // Entity2's table comes from ts2, with the same slot setup
                                        // and early return.
                                        Table<E2C1> table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) return;
                                        
                                        // Entity3's first component table comes from ts3 and goes
                                        // into slot 0 of entity3's arrays.
                                        Table<E3C1> table3 = e3c.table1(ts3);
                                        tables3id[0] = table3.ids;
                                        e3c1iter.Reset(table3);
                                        if (!e3c1iter.MoveNext()) return;
                                        
                                        // The second component table comes from the same ts3 and
                                        // goes into slot 1. It is named table4 but belongs to
                                        // entity3. If it has no rows, Exec also returns before
                                        // gathering.
                                        Table<E3C2> table4 = e3c.table2(ts3);
                                        tables3id[1] = table4.ids;
                                        e3c2iter.Reset(table4);
                                        if (!e3c2iter.MoveNext()) return;
                                        

                                        // The list length per entity equals its number of
                                        // component tables. Entity3's list holds 2 arrays, and its
                                        // release call in the outer finally passes 2 to match.
                                        int[][] gather1idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] gather2idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] gather3idx = queryExecutor.GetIdxBufferList(2);
                                        
                                        // One id buffer per entity, even though entity3 reads two
                                        // tables, because both tables describe the same entities.
                                        ulong[] gather1ids = queryExecutor.GetIDBuffer();
                                        ulong[] gather2ids = queryExecutor.GetIDBuffer();
                                        ulong[] gather3ids = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                        // Entities 1 and 2 are gathered from a single table each.
                                        // Their index lists each get one array.
                                        int gather1numids = QueryExecutor.GatherEntity(gather1ids, gather1idx, tables1id, e1iter);
                                        int gather2numids = QueryExecutor.GatherEntity(gather2ids, gather2idx, tables2id, e2iter);
                                        // Entity3 is gathered with both enumerators and both id
                                        // arrays. This fills gather3idx[0] for E3C1 rows and
                                        // gather3idx[1] for E3C2 rows, which the callback reads at
                                        // the same gathered index.
                                        int gather3numids = QueryExecutor.GatherEntity(gather3ids, gather3idx, tables3id, e3iter);

                                        // Join buffers are rented only when at least one gather
                                        // produced entities.
                                        if (gather1numids + gather2numids + gather3numids > 0)
                                        {
                                            // These hold the row keys, the pair outputs of Join
                                            // and two arrays of reference columns, sized by the
                                            // executor.
                                            ulong[] jend1ids = queryExecutor.GetIDBuffer();
                                        int[] joinleft1idx = queryExecutor.GetIdxBuffer();
                                        int[] joinright1idx = queryExecutor.GetIdxBuffer();
                                        int[,] jointoleft1refs = queryExecutor.GetJoinIdxBuffer();
                                        int[,] jointoright1refs = queryExecutor.GetJoinIdxBuffer();
                                        
                                        // The inner try catches failures in the joins and in f.
                                        // Its finally returns the five join buffers.
                                        try
                                        {
                                        // Row i starts out referring to gathered entity1 index i
                                        // in column 0.
                                        for (int i = 0; i < gather1numids; ++i)
                                            jointoleft1refs[i, 0] = i;
                                        // Keys each row by its entity1 id, looked up through
                                        // column 0 and gather1idx[0]. One column is filled.
                                        queryExecutor.FillIDReferences(
                                            jend1ids,
                                            gather1numids,
                                            jointoleft1refs,
                                            jointoright1refs,
                                            0,
                                            table1.ids,
                                            gather1idx[0],
                                            1
                                        );
                                        // Matches the entity1 ids against the gathered entity2 ids
                                        // and gets the number of matched pairs.
                                        int join1numids = QueryExecutor.Join(
                                            jend1ids,
                                            gather1numids,
                                            gather2ids,
                                            gather2numids,
                                            joinleft1idx,
                                            joinright1idx
                                        );
                                        // Copies column 0 from the matched left row j and appends
                                        // the entity2 index as column 1.
                                        for (int i = 0; i < join1numids; ++i) {
                                            int j = joinleft1idx[i];
                                            jointoleft1refs[i, 0] = jointoright1refs[j, 0];
                                            jointoleft1refs[i, 1] = joinright1idx[i];
                                        }
                                        // The next key comes from entity2's first component.
                                        // Column 1 locates it in table2.data, and the join stage's
                                        // key delegate, reached through e3c.parent, turns it into
                                        // a ulong.
                                        queryExecutor.FillReferences(
                                            jend1ids,
                                            join1numids,
                                            jointoleft1refs,
                                            jointoright1refs,
                                            1,
                                            table2.data,
                                            gather2idx[0],
                                            e3c.parent.key,
                                            2
                                        );
                                        // Matches those keys against the gathered entity3 ids.
                                        // Each pair is a complete three-entity row.
                                        int join2numids = QueryExecutor.Join(
                                            jend1ids,
                                            join1numids,
                                            gather3ids,
                                            gather3numids,
                                            joinleft1idx,
                                            joinright1idx
                                        );
                                        // Unpacks each final pair into gathered indices: r0 and r1
                                        // from the pre-join row j, and r2 straight from Join's
                                        // right side.
                                        for (int i = 0; i < join2numids; ++i) {
                                            int j = joinleft1idx[i];
                                            int r0 = jointoright1refs[j, 0];
                                            int r1 = jointoright1refs[j, 1];
                                            int r2 = joinright1idx[i];
                                            // The same r2 indexes both gather3idx arrays, so the
                                            // E3C1 and E3C2 refs are the two components of one
                                            // entity3. They come from table3.data and table4.data.
                                            f(gather1ids[r0], ref table1.data[gather1idx[0][r0]], gather2ids[r1], ref table2.data[gather2idx[0][r1]], gather3ids[r2], ref table3.data[gather3idx[0][r2]], ref table4.data[gather3idx[1][r2]]);
                                        }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception exc)
                                        {
                                            // Non-wrapped exceptions are reported once and
                                            // wrapped, so the outer catch passes them through
                                            // without reporting again.
                                            queryExecutor.HandleException(exc);
                                            throw new QueryExecutor.HandledException(exc);
                                        }
                                        finally { queryExecutor.ReleaseJoinIdxBuffer(jointoright1refs); queryExecutor.ReleaseJoinIdxBuffer(jointoleft1refs); queryExecutor.ReleaseIdxBuffer(joinright1idx); queryExecutor.ReleaseIdxBuffer(joinleft1idx); queryExecutor.ReleaseIDBuffer(jend1ids); }
                                        }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception exc)
                                        {
                                            // Reports exceptions from gathering or buffer renting.
                                            // The following finally releases gather3idx with count
                                            // 2 and the other lists with 1, matching how each was
                                            // rented.
                                            queryExecutor.HandleException(exc);
                                            throw new QueryExecutor.HandledException(exc);
                                        }
                                        finally { queryExecutor.ReleaseIDBuffer(gather3ids); queryExecutor.ReleaseIDBuffer(gather2ids); queryExecutor.ReleaseIDBuffer(gather1ids); queryExecutor.ReleaseIdxBufferList(gather3idx, 2); queryExecutor.ReleaseIdxBufferList(gather2idx, 1); queryExecutor.ReleaseIdxBufferList(gather1idx, 1); }

                                        
                                    }                                        
                                }
                            }
                        }
                        /// <summary>
                        /// Join stage whose entity3 is matched against a key computed from
                        /// entity1's component, rather than from entity2's. It holds the entity2
                        /// builder it follows and the key delegate Exec uses.
                        /// </summary>
                        public class Entity3JoinTo1By1<TS3> where TS3 : new() {
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c;
                            public Func<TS1, Table<E1C1>> joinTable;
							/// <summary>
							/// Turns an entity1 component value into the ulong that entity3 ids are
							/// matched against in the second join.
							/// </summary>
							public Func<E1C1, ulong> key;

                            /// <summary>
                            /// Stores the entity2 builder, the table delegate and the key delegate
                            /// as given.
                            /// </summary>
                            public Entity3JoinTo1By1(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Chooses entity3's single component table and returns a builder that
                            /// can be prepared and run.
                            /// </summary>
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1) where E3C1 : IComponent, new() {
                                return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>(this, table1);
                            }

                            /// <summary>
                            /// Builder for a third entity with one component table. parent leads
                            /// back to the key delegate and to the entity2 and entity1 builders.
                            /// </summary>
                            public class E3Components1c<E3C1> where E3C1 : IComponent, new() {
                                public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                
                                /// <summary>
                                /// Stores the parent stage and the table delegate without checking
                                /// them.
                                /// </summary>
                                public E3Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
                                    this.parent = parent; this.table1 = table1;
                                }
                                
                                /// <summary>
                                /// Binds this builder to an executor. The returned object can run
                                /// Exec repeatedly.
                                /// </summary>
                                public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Prepared Prepare(QueryExecutor queryExecutor) {
                                    return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1>.Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Holds the enumerators and slot arrays for one executor. Exec
                                /// resets them on each call instead of creating new ones.
                                /// </summary>
                                public class Prepared {
                                    /// <summary>
                                    /// One id and one component ref per entity. The refs point into
                                    /// the tables' data arrays, so f can modify components in
                                    /// place.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1);

                                    /// <summary>
                                    /// queryExecutor supplies buffers and exception handling. e3c
                                    /// is the route back to all three table delegates and the key.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Each entity has one enumerator, so each eNiter and tablesNid
                                    /// array has a single slot.
                                    /// </summary>
                                    private System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    private ulong[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    private ulong[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    private ulong[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;

                                    /// <summary>
                                    /// Allocates one enumerator per entity and wires it into slot 0
                                    /// of that entity's enumerator array. Exec later resets it onto
                                    /// the current table.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Entity3JoinTo1By1<TS3>.E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                        e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables1id = new ulong[1][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e2iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables2id = new ulong[1][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e3iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;

                                    }

                                    /// <summary>
                                    /// Three-level pipeline in which both joins hang off entity1.
                                    /// Entity2 is matched by entity1's id, and entity3 by a key
                                    /// from entity1's component.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f) {
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c = e3c.parent.e2c;
                                        Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1> e1c = e2c.parent.e1c;
                                        
                                        // Each table is fetched, given its slot and reset. An
                                        // empty table returns before any buffer is rented.
                                        Table<E1C1> table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;
                                        
                                        // Entity2's table comes from ts2, with the same setup and
                                        // early return.
                                        Table<E2C1> table2 = e2c.table1(ts2);
                                        tables2id[0] = table2.ids;
                                        e2c1iter.Reset(table2);
                                        if (!e2c1iter.MoveNext()) return;
                                        
                                        // Entity3's table comes from ts3. Once it passes its
                                        // check, all three enumerators are primed for gathering.
                                        Table<E3C1> table3 = e3c.table1(ts3);
                                        tables3id[0] = table3.ids;
                                        e3c1iter.Reset(table3);
                                        if (!e3c1iter.MoveNext()) return;
                                        

                                        // One index array per entity, each released with count 1.
                                        int[][] gather1idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] gather2idx = queryExecutor.GetIdxBufferList(1);
                                        int[][] gather3idx = queryExecutor.GetIdxBufferList(1);
                                        
                                        // Gathered ids for each entity. Position k lines up with
                                        // gatherNidx[0][k].
                                        ulong[] gather1ids = queryExecutor.GetIDBuffer();
                                        ulong[] gather2ids = queryExecutor.GetIDBuffer();
                                        ulong[] gather3ids = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                        // Each GatherEntity call returns its entity count. The
                                        // callback uses those positions to read ids and table
                                        // rows.
                                        int gather1numids = QueryExecutor.GatherEntity(gather1ids, gather1idx, tables1id, e1iter);
                                        int gather2numids = QueryExecutor.GatherEntity(gather2ids, gather2idx, tables2id, e2iter);
                                        int gather3numids = QueryExecutor.GatherEntity(gather3ids, gather3idx, tables3id, e3iter);

                                        // The join buffers are rented only if some gather found
                                        // entities.
                                        if (gather1numids + gather2numids + gather3numids > 0)
                                        {
                                            // Key, pair and reference-column buffers for the two
                                            // joins. They are returned in the inner finally.
                                            ulong[] jend1ids = queryExecutor.GetIDBuffer();
                                        int[] joinleft1idx = queryExecutor.GetIdxBuffer();
                                        int[] joinright1idx = queryExecutor.GetIdxBuffer();
                                        int[,] jointoleft1refs = queryExecutor.GetJoinIdxBuffer();
                                        int[,] jointoright1refs = queryExecutor.GetJoinIdxBuffer();
                                        
                                        // Exceptions from the joins and from f are handled in this
                                        // block.
                                        try
                                        {
                                        // Row i starts as gathered entity1 index i.
                                        for (int i = 0; i < gather1numids; ++i)
                                            jointoleft1refs[i, 0] = i;
                                        // Keys each row by the entity1 id reached through column
                                        // 0. One column is filled.
                                        queryExecutor.FillIDReferences(
                                            jend1ids,
                                            gather1numids,
                                            jointoleft1refs,
                                            jointoright1refs,
                                            0,
                                            table1.ids,
                                            gather1idx[0],
                                            1
                                        );
                                        // Matches entity1 ids against gathered entity2 ids.
                                        int join1numids = QueryExecutor.Join(
                                            jend1ids,
                                            gather1numids,
                                            gather2ids,
                                            gather2numids,
                                            joinleft1idx,
                                            joinright1idx
                                        );
                                        // Copies column 0 from the matched left row and appends
                                        // the entity2 index as column 1.
                                        for (int i = 0; i < join1numids; ++i) {
                                            int j = joinleft1idx[i];
                                            jointoleft1refs[i, 0] = jointoright1refs[j, 0];
                                            jointoleft1refs[i, 1] = joinright1idx[i];
                                        }
                                        // Unlike the deeper chains, this reads column 0 and
                                        // table1.data. Entity3 is therefore keyed by
                                        // e3c.parent.key applied to entity1's component, even
                                        // though each row now carries two columns. The count 2
                                        // keeps both columns.
                                        queryExecutor.FillReferences(
                                            jend1ids,
                                            join1numids,
                                            jointoleft1refs,
                                            jointoright1refs,
                                            0,
                                            table1.data,
                                            gather1idx[0],
                                            e3c.parent.key,
                                            2
                                        );
                                        // Matches the entity1-derived keys against gathered
                                        // entity3 ids. Each pair is a complete row.
                                        int join2numids = QueryExecutor.Join(
                                            jend1ids,
                                            join1numids,
                                            gather3ids,
                                            gather3numids,
                                            joinleft1idx,
                                            joinright1idx
                                        );
                                        // Unpacks r0 and r1 from the pre-join row j and r2 from
                                        // Join's right side.
                                        for (int i = 0; i < join2numids; ++i) {
                                            int j = joinleft1idx[i];
                                            int r0 = jointoright1refs[j, 0];
                                            int r1 = jointoright1refs[j, 1];
                                            int r2 = joinright1idx[i];
                                            // Passes each entity's gathered id and a ref to its
                                            // component row. An exception from f goes through the
                                            // handler below.
                                            f(gather1ids[r0], ref table1.data[gather1idx[0][r0]], gather2ids[r1], ref table2.data[gather2idx[0][r1]], gather3ids[r2], ref table3.data[gather3idx[0][r2]]);
                                        }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception exc)
                                        {
                                            // Reports an exception once, then wraps it so the
                                            // outer catch only rethrows it.
                                            queryExecutor.HandleException(exc);
                                            throw new QueryExecutor.HandledException(exc);
                                        }
                                        finally { queryExecutor.ReleaseJoinIdxBuffer(jointoright1refs); queryExecutor.ReleaseJoinIdxBuffer(jointoleft1refs); queryExecutor.ReleaseIdxBuffer(joinright1idx); queryExecutor.ReleaseIdxBuffer(joinleft1idx); queryExecutor.ReleaseIDBuffer(jend1ids); }
                                        }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception exc)
                                        {
                                            // Reports failures from gathering or renting. The
                                            // finally returns every gather buffer with counts
                                            // matching the rental.
                                            queryExecutor.HandleException(exc);
                                            throw new QueryExecutor.HandledException(exc);
                                        }
                                        finally { queryExecutor.ReleaseIDBuffer(gather3ids); queryExecutor.ReleaseIDBuffer(gather2ids); queryExecutor.ReleaseIDBuffer(gather1ids); queryExecutor.ReleaseIdxBufferList(gather3idx, 1); queryExecutor.ReleaseIdxBufferList(gather2idx, 1); queryExecutor.ReleaseIdxBufferList(gather1idx, 1); }
                                        
                                    }                                        
                                }
                            }
                                    }
                    }
                    public partial class E2Components2cc<E2C1, E2C2> where E2C1 : IComponent, new() where E2C2 : IComponent, new() {

                        /// <summary>
                        /// The entity1 builder's join stage that this two-component entity2 hangs
                        /// off, plus delegates for its two component tables. Both tables are read
                        /// from the same TS2 state.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        


                        /// <summary>
                        /// Stores the stage and both delegates as given.
                        /// </summary>
                        public E2Components2cc(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2) {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                        }

                        /// <summary>
                        /// Binds this builder to an executor and returns the object that holds its
                        /// reusable enumerators.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Prepared Prepare(QueryExecutor queryExecutor) {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Prepared(queryExecutor, this);
                        }

                        public partial class Prepared {
                            /// <summary>
                            /// Per-entity enumerator arrays and table-id slots. e2c1iter and
                            /// e2c2iter cover entity2's two component tables.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2> e2c;
                            private System.Collections.Generic.IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private System.Collections.Generic.IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                        }

                    
                        /// <summary>
                        /// Starts a third entity stage with no key delegate, passing only this
                        /// builder.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Entity3JoinTo2ByID<TS3> Join<TS3>() where TS3 : new() {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Entity3JoinTo2ByID<TS3>(this);
                        }                        

                        /// <summary>
                        /// Starts a third entity stage that is given a table delegate for E2C2 and
                        /// a delegate turning an E2C2 value into a ulong key. Both are passed on
                        /// with this builder.
                        /// </summary>
                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Entity3JoinTo2By2<TS3> Join<TS3>(Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key) where TS3 : new() {
                            return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Entity3JoinTo2By2<TS3>(this, joinTable, key);
                        }
                    }
                }
            }
        }
    }
}
