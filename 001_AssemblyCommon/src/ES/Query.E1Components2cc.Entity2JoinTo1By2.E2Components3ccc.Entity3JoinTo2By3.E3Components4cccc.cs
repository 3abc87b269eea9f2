/*
 * Runs joined entity queries over two or three levels. For each level, the tables come from
 * delegates applied to a per-call state value, and GatherEntity fills pooled id and index buffers
 * with that level's rows. Each level is then linked to the next by reading a component of the
 * earlier rows with the next level's key, matching the resulting ids against the next level's ids,
 * and carrying the earlier row numbers forward in two-column index maps. A callback receives every
 * joined combination with refs into the table data. A component set holds table delegates and a
 * parent link, and its Prepare binds it to a QueryExecutor as a Prepared object whose enumerators
 * are created once and reused on each Exec. All buffers are rented from that executor and released
 * in finally blocks, and other exceptions reach HandleException once and are rethrown as
 * HandledException.
 */
using System;
using System.Collections.Generic;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components2cc<E1C1, E1C2> where E1C1 : IComponent, new()
              where E1C2 : IComponent, new()
            {
                public partial class Entity2JoinTo1By2<TS2> where TS2 : new()
                {
                    public partial class E2Components3ccc<E2C1, E2C2, E2C3> where E2C1 : IComponent, new()
                      where E2C2 : IComponent, new()
                      where E2C3 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By3<TS3> where TS3 : new()
                        {
                            public partial class E3Components2cc<E3C1, E3C2> where E3C1 : IComponent, new()
                              where E3C2 : IComponent, new()
                            {

                                public partial class Prepared
                                {

                                    /// <summary>
                                    /// Called once per joined (e1, e2, e3) row. The component
                                    /// parameters are refs to elements of the tables' data, so
                                    /// writes made by the callback change the stored components and
                                    /// not copies.
                                    /// </summary>
                                    public delegate void Processor(
                                      UInt64 e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                      UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3,
                                      UInt64 e3id, ref E3C1 e3c1, ref E3C2 e3c2);

                                    /// <summary>
                                    /// Runs the three-level query against the tables that the
                                    /// component sets' delegates return for ts1, ts2 and ts3, and
                                    /// calls f for each joined row. It returns without calling f
                                    /// when any table's enumerator has no first element. Otherwise
                                    /// it finishes only after every rented buffer has been handed
                                    /// back.
                                    /// </summary>
                                    public void Exec(
                                      TS1 ts1, TS2 ts2, TS3 ts3,
                                      Processor f)
                                    {
                                        // Walks the parent links from the level-3 set up to the
                                        // level-2 and level-1 sets, so the single e3c field gives
                                        // access to all three groups of table delegates.
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        // Each table is fetched, its ids are recorded for
                                        // GatherEntity, and its enumerator is reset and primed
                                        // with MoveNext. A table with no first element ends Exec
                                        // here, before any buffer is rented, so these early
                                        // returns need no cleanup. Every enumerator reaches
                                        // GatherEntity already positioned on its first element.
                                        var table1 = e1c.table1(ts1);
                                        // The slot is overwritten on every Exec, so GatherEntity
                                        // sees the ids of the table fetched for this call and
                                        // never one left over from an earlier call.
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;

                                        var table2 = e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) return;

                                        var table21 = e2c.table1(ts2);
                                        tables2id[0] = table21.ids;
                                        e2c1iter.Reset(table21);
                                        if (!e2c1iter.MoveNext()) return;

                                        var table22 = e2c.table2(ts2);
                                        tables2id[1] = table22.ids;
                                        e2c2iter.Reset(table22);
                                        if (!e2c2iter.MoveNext()) return;

                                        var table23 = e2c.table3(ts2);
                                        tables2id[2] = table23.ids;
                                        e2c3iter.Reset(table23);
                                        if (!e2c3iter.MoveNext()) return;

                                        var table31 = e3c.table1(ts3);
                                        tables3id[0] = table31.ids;
                                        e3c1iter.Reset(table31);
                                        if (!e3c1iter.MoveNext()) return;

                                        var table32 = e3c.table2(ts3);
                                        tables3id[1] = table32.ids;
                                        e3c2iter.Reset(table32);
                                        if (!e3c2iter.MoveNext()) return;

                                        // Rents one index list per table of each level (2, 3 and 2
                                        // here). The same counts are passed to
                                        // ReleaseIdxBufferList in the outer finally, and the
                                        // callback reads lists 0 and 1 of level 1, 0 to 2 of level
                                        // 2, and 0 and 1 of level 3.
                                        var tables1index = queryExecutor.GetIdxBufferList(2);
                                        var tables2index = queryExecutor.GetIdxBufferList(3);
                                        var tables3index = queryExecutor.GetIdxBufferList(2);
                                        // One id buffer per level. After gathering, row r of a
                                        // level has entity id eNidBuf[r], and its element in that
                                        // level's k-th table sits at tablesNindex[k][r]; the
                                        // callback builds its refs from exactly this layout.
                                        var e1idBuf = queryExecutor.GetIDBuffer();
                                        var e2idBuf = queryExecutor.GetIDBuffer();
                                        var e3idBuf = queryExecutor.GetIDBuffer();

                                        // Everything rented above is inside this try, so the
                                        // finally returns it whether gathering, joining or the
                                        // callback throws.
                                        try
                                        {
                                            // Each call drains the primed enumerators of one
                                            // level, fills that level's id buffer and index lists,
                                            // and returns the number of rows it wrote.
                                            var e1count = QueryExecutor.GatherEntity(e1idBuf, tables1index, tables1id, e1iter);
                                            var e2count = QueryExecutor.GatherEntity(e2idBuf, tables2index, tables2id, e2iter);
                                            var e3count = QueryExecutor.GatherEntity(e3idBuf, tables3index, tables3id, e3iter);

                                            // The join buffers are rented only when the summed row
                                            // count is positive, which holds as soon as any single
                                            // level gathered a row. The individual counts are what
                                            // Join receives afterwards.
                                            if (e1count + e2count + e3count > 0)
                                            {
                                                // e1t2idBuf receives the referenced ids, and the two
                                                // idJoinBuffers receive the matched row pairs from
                                                // each Join. The two join-index buffers are
                                                // two-column row maps that the following steps fill
                                                // alternately.
                                                var e1t2idBuf = queryExecutor.GetIDBuffer();
                                                var idJoinBuffer1 = queryExecutor.GetIdxBuffer();
                                                var idJoinBuffer2 = queryExecutor.GetIdxBuffer();
                                                var e1t2index = queryExecutor.GetJoinIdxBuffer();
                                                var e2t3index = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    {
                                                        // Seeds column 0 of e1t2index with the identity, so
                                                        // intermediate row i starts as e1 row i; with
                                                        // e1count 3 the column reads 0, 1, 2.
                                                        // FillReferences<E1C2> then reads the level-1 E1C2
                                                        // components through tables1index[1] with the
                                                        // level-2 definition's key. It fills e1t2idBuf with
                                                        // the ids that Join matches against e2idBuf, and the
                                                        // loop after the join reads column 0 of e2t3index as
                                                        // the e1 row carried forward.
                                                        var count = e1count;
                                                        var j23out1 = e1t2index;
                                                        for (int i = 0; i < count; ++i) { j23out1[i, 0] = i; }
                                                    }

                                                    // Join e1 and e2 (entities)

                                                    queryExecutor.FillReferences<E1C2>(e1t2idBuf,
                                                      e1count, e1t2index, e2t3index, 0,
                                                      table2.data, tables1index[1],
                                                      e2c.parent.key, 1);
                                        
                                                    // Matches the first e1count ids of e1t2idBuf against
                                                    // the first e2count ids of e2idBuf and returns the
                                                    // number of pairs. Pair i joins left row
                                                    // idJoinBuffer1[i] to right row idJoinBuffer2[i].
                                                    var e1t2count = QueryExecutor.Join(
                                                      e1t2idBuf, e1count,
                                                      e2idBuf, e2count,
                                                      idJoinBuffer1, idJoinBuffer2);

                                                    // Create raw table indices

                                                    for (int i = 0; i < e1t2count; ++i)
                                                    {
                                                        // Rebuilds e1t2index as the map of joined rows:
                                                        // column 0 is the e1 row, taken through e2t3index,
                                                        // and column 1 is the matched e2 row. Example: if
                                                        // pair 0 is left row 2 and right row 5, and
                                                        // e2t3index[2, 0] is 2, then joined row 0 becomes
                                                        // (e1 row 2, e2 row 5).
                                                        int j2 = idJoinBuffer1[i];
                                                        e1t2index[i, 0] = e2t3index[j2, 0];
                                                        e1t2index[i, 1] = idJoinBuffer2[i];
                                                    }

                                                    // Second reference step. It reads the E2C3 component
                                                    // of each joined row's e2, found through column 1 of
                                                    // e1t2index and tables2index[2], with the level-3
                                                    // definition's key, and it reuses e1t2idBuf and
                                                    // e2t3index for its output. The join that follows
                                                    // matches these ids against e3idBuf and reuses both
                                                    // idJoinBuffers, whose first-join contents were
                                                    // already copied into e1t2index.
                                                    queryExecutor.FillReferences<E2C3>(e1t2idBuf,
                                                      e1t2count, e1t2index, e2t3index, 1,
                                                      table23.data, tables2index[2],
                                                      e3c.parent.key, 2);

                                                    // Join ((e1 and e2) and e3) (entities)

                                                    var e1t2t3count = QueryExecutor.Join(
                                                      e1t2idBuf, e1t2count,
                                                      e3idBuf, e3count,
                                                      idJoinBuffer1, idJoinBuffer2);

                                                    // Create raw table indices

                                                    for (int i = 0; i < e1t2t3count; ++i)
                                                    {
                                                        // Decodes each final pair. idJoinBuffer1 names a row
                                                        // of the (e1, e2) result, whose e1 and e2 rows are
                                                        // read from columns 0 and 1 of e2t3index, and
                                                        // idJoinBuffer2 gives the e3 row directly. Note that
                                                        // jk2 holds the e1 row and jk3 the e2 row.
                                                        int j2 = idJoinBuffer1[i];
                                                        int jk2 = e2t3index[j2, 0];
                                                        int jk3 = e2t3index[j2, 1];
                                                        int j3 = idJoinBuffer2[i];

                                                        // Every component ref goes through its own table's
                                                        // index list, because one entity sits at a different
                                                        // position in each table. The entity id is read from
                                                        // the level id buffer at the same row.
                                                        f(e1idBuf[jk2],
                                                          ref table1.data[tables1index[0][jk2]], ref table2.data[tables1index[1][jk2]],
                                                          e2idBuf[jk3],
                                                          ref table21.data[tables2index[0][jk3]], ref table22.data[tables2index[1][jk3]],
                                                          ref table23.data[tables2index[2][jk3]],
                                                          e3idBuf[j3],
                                                          ref table31.data[tables3index[0][j3]], ref table32.data[tables3index[1][j3]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // HandledException passes the catch above unchanged,
                                                    // so an exception thrown during the joins or the
                                                    // callback is reported to HandleException once here.
                                                    // The outer handler then sees only the wrapper and
                                                    // rethrows it.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Returns the join buffers in reverse order of
                                                    // renting, on normal completion as well as after an
                                                    // exception.
                                                    queryExecutor.ReleaseJoinIdxBuffer(e2t3index);
                                                    queryExecutor.ReleaseJoinIdxBuffer(e1t2index);
                                                    queryExecutor.ReleaseIdxBuffer(idJoinBuffer2);
                                                    queryExecutor.ReleaseIdxBuffer(idJoinBuffer1);
                                                    queryExecutor.ReleaseIDBuffer(e1t2idBuf);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Covers the gathering step and anything not already
                                            // wrapped. The exception is reported and rethrown as
                                            // HandledException.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Releases the level buffers in reverse order. The
                                            // list counts 2, 3 and 2 match those given to
                                            // GetIdxBufferList.
                                            queryExecutor.ReleaseIDBuffer(e3idBuf);
                                            queryExecutor.ReleaseIDBuffer(e2idBuf);
                                            queryExecutor.ReleaseIDBuffer(e1idBuf);
                                            queryExecutor.ReleaseIdxBufferList(tables3index, 2);
                                            queryExecutor.ReleaseIdxBufferList(tables2index, 3);
                                            queryExecutor.ReleaseIdxBufferList(tables1index, 2);
                                        }
                                    }
                                }
                            }

                            /// <summary>
                            /// Level-3 component set with four tables. It holds the parent level-3
                            /// definition and one delegate per table that maps the TS3 state to
                            /// that table, and Prepare turns it into an executable query.
                            /// </summary>
                            public class E3Components4cccc<E3C1, E3C2, E3C3, E3C4> where E3C1 : IComponent, new()
                              where E3C2 : IComponent, new()
                              where E3C3 : IComponent, new()
                              where E3C4 : IComponent, new()
                            {
                                /// <summary>
                                /// Exec reaches the level-2 set through parent.e2c and passes
                                /// parent.key to the E2C3 reference step.
                                /// </summary>
                                public Entity3JoinTo2By3<TS3> parent;
                                /// <summary>
                                /// Each table delegate is called once per Exec with the ts3
                                /// argument; the returned table's ids feed GatherEntity and its
                                /// data backs the callback refs.
                                /// </summary>
                                public Func<TS3, Table<E3C1>> table1;
                                public Func<TS3, Table<E3C2>> table2;
                                public Func<TS3, Table<E3C3>> table3;
                                public Func<TS3, Table<E3C4>> table4;

                                /// <summary>
                                /// Stores the arguments without checks. A null delegate fails only
                                /// when Exec invokes it.
                                /// </summary>
                                public E3Components4cccc(
                                  Entity3JoinTo2By3<TS3> parent,
                                  Func<TS3, Table<E3C1>> table1,
                                  Func<TS3, Table<E3C2>> table2,
                                  Func<TS3, Table<E3C3>> table3,
                                  Func<TS3, Table<E3C4>> table4)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                    this.table2 = table2;
                                    this.table3 = table3;
                                    this.table4 = table4;
                                }

                                /// <summary>
                                /// Each call allocates a new Prepared with its own enumerators and
                                /// id arrays, bound to the given executor. Exec can then run
                                /// repeatedly on that one object.
                                /// </summary>
                                public Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4>.Prepared Prepare
                                  (QueryExecutor queryExecutor)
                                {
                                    return new Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>.Entity3JoinTo2By3<TS3>.E3Components4cccc<E3C1, E3C2, E3C3, E3C4>.Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Executable form of the four-table, three-level query. The
                                /// enumerators and id arrays are created once in the constructor
                                /// and refilled on each Exec.
                                /// </summary>
                                public class Prepared
                                {

                                    /// <summary>
                                    /// Source of every pooled buffer used in Exec, and the receiver
                                    /// of HandleException.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    /// <summary>
                                    /// The only component set stored here; the level-2 and level-1
                                    /// sets are reached through its parent chain.
                                    /// </summary>
                                    public E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c;

                                    // Enumerator per included table

                                    System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    // Table entity id per included table
                                    UInt64[][] tables1id;

                                    /// <summary>
                                    /// Typed references to the same objects held in e1iter. Exec
                                    /// calls Reset on them with typed tables, while GatherEntity
                                    /// walks the untyped array.
                                    /// </summary>
                                    IndexEnumerator<E1C1> e1c1iter;
                                    IndexEnumerator<E1C2> e1c2iter;

                                    // Enumerator per included table
                                    System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    // Table entity id per included table
                                    UInt64[][] tables2id;

                                    /// <summary>
                                    /// Level-2 enumerators; they also occupy e2iter slots 0 to 2 in
                                    /// table order.
                                    /// </summary>
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    IndexEnumerator<E2C3> e2c3iter;

                                    // Enumerator per included table
                                    System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    // Table entity id per included table
                                    UInt64[][] tables3id;

                                    /// <summary>
                                    /// Level-3 enumerators, one per table, also stored in e3iter
                                    /// slots 0 to 3.
                                    /// </summary>
                                    IndexEnumerator<E3C1> e3c1iter;
                                    IndexEnumerator<E3C2> e3c2iter;
                                    IndexEnumerator<E3C3> e3c3iter;
                                    IndexEnumerator<E3C4> e3c4iter;

                                    /// <summary>
                                    /// Same callback shape as the two-component variant, with refs
                                    /// to all four level-3 components added.
                                    /// </summary>
                                    public delegate void Processor(
                                      UInt64 e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                      UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3,
                                      UInt64 e3id, ref E3C1 e3c1, ref E3C2 e3c2, ref E3C3 e3c3, ref E3C4 e3c4);

                                    /// <summary>
                                    /// Same flow as the two-component Exec, except that level 3
                                    /// contributes four tables, so its index list and id array have
                                    /// four slots.
                                    /// </summary>
                                    public void Exec(
                                      TS1 ts1, TS2 ts2, TS3 ts3,
                                      Processor f)
                                    {
                                        // Resolves the level-2 and level-1 sets from e3c on every
                                        // call.
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        // Fetch, record ids, reset and prime each table in turn.
                                        // The first table with no first element returns before any
                                        // buffer is rented.
                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext()) return;

                                        var table2 = e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext()) return;

                                        var table21 = e2c.table1(ts2);
                                        tables2id[0] = table21.ids;
                                        e2c1iter.Reset(table21);
                                        if (!e2c1iter.MoveNext()) return;

                                        var table22 = e2c.table2(ts2);
                                        tables2id[1] = table22.ids;
                                        e2c2iter.Reset(table22);
                                        if (!e2c2iter.MoveNext()) return;

                                        var table23 = e2c.table3(ts2);
                                        tables2id[2] = table23.ids;
                                        e2c3iter.Reset(table23);
                                        if (!e2c3iter.MoveNext()) return;

                                        var table31 = e3c.table1(ts3);
                                        tables3id[0] = table31.ids;
                                        e3c1iter.Reset(table31);
                                        if (!e3c1iter.MoveNext()) return;

                                        var table32 = e3c.table2(ts3);
                                        tables3id[1] = table32.ids;
                                        e3c2iter.Reset(table32);
                                        if (!e3c2iter.MoveNext()) return;

                                        // Slots 2 and 3 of tables3id exist only because the
                                        // constructor sized the level-3 arrays for four tables.
                                        var table33 = e3c.table3(ts3);
                                        tables3id[2] = table33.ids;
                                        e3c3iter.Reset(table33);
                                        if (!e3c3iter.MoveNext()) return;

                                        var table34 = e3c.table4(ts3);
                                        tables3id[3] = table34.ids;
                                        e3c4iter.Reset(table34);
                                        if (!e3c4iter.MoveNext()) return;

                                        // The level-3 list is rented with 4, matching
                                        // tables3index[3] in the callback and the release count of
                                        // 4.
                                        var tables1index = queryExecutor.GetIdxBufferList(2);
                                        var tables2index = queryExecutor.GetIdxBufferList(3);
                                        var tables3index = queryExecutor.GetIdxBufferList(4);
                                        // Id buffers hold one entity id per gathered row of each
                                        // level.
                                        var e1idBuf = queryExecutor.GetIDBuffer();
                                        var e2idBuf = queryExecutor.GetIDBuffer();
                                        var e3idBuf = queryExecutor.GetIDBuffer();

                                        // Rented buffers are guarded by this try, and the finally
                                        // below releases them.
                                        try
                                        {
                                            // Fills each level's id buffer and index lists from
                                            // its primed enumerators and returns the level's row
                                            // count.
                                            var e1count = QueryExecutor.GatherEntity(e1idBuf, tables1index, tables1id, e1iter);
                                            var e2count = QueryExecutor.GatherEntity(e2idBuf, tables2index, tables2id, e2iter);
                                            var e3count = QueryExecutor.GatherEntity(e3idBuf, tables3index, tables3id, e3iter);

                                            // Proceeds when the summed row count is positive; the
                                            // joins then use each level's own count.
                                            if (e1count + e2count + e3count > 0)
                                            {
                                                // Intermediate id buffer, pair buffers and the two
                                                // alternating two-column row maps for this call.
                                                var e1t2idBuf = queryExecutor.GetIDBuffer();
                                                var idJoinBuffer1 = queryExecutor.GetIdxBuffer();
                                                var idJoinBuffer2 = queryExecutor.GetIdxBuffer();
                                                var e1t2index = queryExecutor.GetJoinIdxBuffer();
                                                var e2t3index = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    {
                                                        // Identity seed for column 0 (e1 row i is
                                                        // intermediate row i), followed by the E1C2
                                                        // reference step that fills e1t2idBuf for the join
                                                        // with the level-2 ids.
                                                        var count = e1count;
                                                        var j23out1 = e1t2index;
                                                        for (int i = 0; i < count; ++i) { j23out1[i, 0] = i; }
                                                    }

                                                    // Join e1 and e2 (entities)

                                                    queryExecutor.FillReferences<E1C2>(e1t2idBuf,
                                                      e1count, e1t2index, e2t3index, 0,
                                                      table2.data, tables1index[1],
                                                      e2c.parent.key, 1);
                                        
                                                    // Returns the number of matched (e1 reference, e2)
                                                    // pairs and writes each pair's left and right rows
                                                    // to the two buffers.
                                                    var e1t2count = QueryExecutor.Join(
                                                      e1t2idBuf, e1count,
                                                      e2idBuf, e2count,
                                                      idJoinBuffer1, idJoinBuffer2);

                                                    // Create raw table indices

                                                    for (int i = 0; i < e1t2count; ++i)
                                                    {
                                                        // Column 0 receives the carried e1 row and column 1
                                                        // the matched e2 row, for each joined pair.
                                                        int j2 = idJoinBuffer1[i];
                                                        e1t2index[i, 0] = e2t3index[j2, 0];
                                                        e1t2index[i, 1] = idJoinBuffer2[i];
                                                    }

                                                    // E2C3 reference step for level 3; it reads from
                                                    // e1t2index column 1 and writes fresh ids and row
                                                    // maps before the final Join with e3idBuf.
                                                    queryExecutor.FillReferences<E2C3>(e1t2idBuf,
                                                      e1t2count, e1t2index, e2t3index, 1,
                                                      table23.data, tables2index[2],
                                                      e3c.parent.key, 2);

                                                    // Join ((e1 and e2) and e3) (entities)

                                                    var e1t2t3count = QueryExecutor.Join(
                                                      e1t2idBuf, e1t2count,
                                                      e3idBuf, e3count,
                                                      idJoinBuffer1, idJoinBuffer2);

                                                    // Create raw table indices

                                                    for (int i = 0; i < e1t2t3count; ++i)
                                                    {
                                                        // jk2 is the e1 row and jk3 the e2 row of
                                                        // intermediate row j2, while j3 is the matched e3
                                                        // row.
                                                        int j2 = idJoinBuffer1[i];
                                                        int jk2 = e2t3index[j2, 0];
                                                        int jk3 = e2t3index[j2, 1];
                                                        int j3 = idJoinBuffer2[i];

                                                        // Refs into all eleven tables go through each
                                                        // table's index list at the level's row, and ids
                                                        // come from the level id buffers.
                                                        f(e1idBuf[jk2],
                                                          ref table1.data[tables1index[0][jk2]], ref table2.data[tables1index[1][jk2]],
                                                          e2idBuf[jk3],
                                                          ref table21.data[tables2index[0][jk3]], ref table22.data[tables2index[1][jk3]],
                                                          ref table23.data[tables2index[2][jk3]],
                                                          e3idBuf[j3],
                                                          ref table31.data[tables3index[0][j3]], ref table32.data[tables3index[1][j3]],
                                                          ref table33.data[tables3index[2][j3]], ref table34.data[tables3index[3][j3]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e)
                                                {
                                                    // Reports the exception once and wraps it, so the
                                                    // outer catch rethrows without reporting it a second
                                                    // time.
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Join buffers are returned before the outer finally
                                                    // releases the level buffers.
                                                    queryExecutor.ReleaseJoinIdxBuffer(e2t3index);
                                                    queryExecutor.ReleaseJoinIdxBuffer(e1t2index);
                                                    queryExecutor.ReleaseIdxBuffer(idJoinBuffer2);
                                                    queryExecutor.ReleaseIdxBuffer(idJoinBuffer1);
                                                    queryExecutor.ReleaseIDBuffer(e1t2idBuf);
                                                }
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Reports failures from gathering and rethrows them as
                                            // HandledException.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Release counts 4, 3 and 2 mirror the rentals for
                                            // levels 3, 2 and 1.
                                            queryExecutor.ReleaseIDBuffer(e3idBuf);
                                            queryExecutor.ReleaseIDBuffer(e2idBuf);
                                            queryExecutor.ReleaseIDBuffer(e1idBuf);
                                            queryExecutor.ReleaseIdxBufferList(tables3index, 4);
                                            queryExecutor.ReleaseIdxBufferList(tables2index, 3);
                                            queryExecutor.ReleaseIdxBufferList(tables1index, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Sizes each level's enumerator array and id-array holder to
                                    /// that level's table count, and creates one IndexEnumerator
                                    /// per table. Each is stored both in its typed field and at its
                                    /// table's position in the level array. Exec relies on those
                                    /// positions lining up with tablesNid and tablesNindex.
                                    /// </summary>
                                    public Prepared(
                                      QueryExecutor queryExecutor,
                                      E3Components4cccc<E3C1, E3C2, E3C3, E3C4> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        // Level 1 has two tables, so its slots 0 and 1 correspond
                                        // to table1 and table2.
                                        this.e1iter = new IEnumerator<int>[2];
                                        this.tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        this.e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        this.e1iter[1] = e1c2iter;

                                        // Level 2 has three slots, matching table1 to table3 of
                                        // the level-2 set.
                                        this.e2iter = new IEnumerator<int>[3];
                                        this.tables2id = new ulong[3][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        this.e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        this.e2iter[1] = e2c2iter;
                                        e2c3iter = new IndexEnumerator<E2C3>();
                                        this.e2iter[2] = e2c3iter;

                                        // Level 3 has four slots, matching table1 to table4 of
                                        // this set.
                                        this.e3iter = new IEnumerator<int>[4];
                                        this.tables3id = new ulong[4][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        this.e3iter[0] = e3c1iter;
                                        e3c2iter = new IndexEnumerator<E3C2>();
                                        this.e3iter[1] = e3c2iter;
                                        e3c3iter = new IndexEnumerator<E3C3>();
                                        this.e3iter[2] = e3c3iter;
                                        e3c4iter = new IndexEnumerator<E3C4>();
                                        this.e3iter[3] = e3c4iter;
                                    }
                                }
                            }
                        }
                    }

                    /// <summary>
                    /// Level-2 component set with five tables, ending a two-level query. Prepare
                    /// builds a Prepared that performs one reference step and one join.
                    /// </summary>
                    public class E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> where E2C1 : IComponent, new()
                      where E2C2 : IComponent, new()
                      where E2C3 : IComponent, new()
                      where E2C4 : IComponent, new()
                      where E2C5 : IComponent, new()
                    {
                        /// <summary>
                        /// Exec uses parent.e1c for the level-1 tables and parent.key for the E1C2
                        /// reference step.
                        /// </summary>
                        public Entity2JoinTo1By2<TS2> parent;
                        /// <summary>
                        /// Table delegates, applied to the ts2 argument once per Exec.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;
                        public Func<TS2, Table<E2C5>> table5;

                        /// <summary>
                        /// Stores the arguments unchecked; the delegates are first invoked by Exec.
                        /// </summary>
                        public E2Components5ccccc(
                          Entity2JoinTo1By2<TS2> parent,
                          Func<TS2, Table<E2C1>> table1,
                          Func<TS2, Table<E2C2>> table2,
                          Func<TS2, Table<E2C3>> table3,
                          Func<TS2, Table<E2C4>> table4,
                          Func<TS2, Table<E2C5>> table5)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                            this.table5 = table5;
                        }

                        /// <summary>
                        /// Creates a Prepared bound to the executor and to this set, with freshly
                        /// allocated enumerators.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>.Prepared Prepare
                          (QueryExecutor queryExecutor)
                        {
                            return new Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>.Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Executable form of the two-level query with two level-1 and five level-2
                        /// tables.
                        /// </summary>
                        public class Prepared
                        {

                            /// <summary>
                            /// Provides the pooled buffers and handles exceptions raised during
                            /// Exec.
                            /// </summary>
                            public QueryExecutor queryExecutor;
                            /// <summary>
                            /// The level-1 set is reached through e2c.parent.e1c.
                            /// </summary>
                            public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c;

                            // Enumerator per included table

                            System.Collections.Generic.IEnumerator<int>[] e1iter;
                            // Table entity id per included table
                            UInt64[][] tables1id;

                            /// <summary>
                            /// Typed enumerators for level 1, also stored in e1iter slots 0 and 1.
                            /// </summary>
                            IndexEnumerator<E1C1> e1c1iter;
                            IndexEnumerator<E1C2> e1c2iter;

                            // Enumerator per included table
                            System.Collections.Generic.IEnumerator<int>[] e2iter;
                            // Table entity id per included table
                            UInt64[][] tables2id;

                            /// <summary>
                            /// Five level-2 enumerators, also stored in e2iter slots 0 to 4 in
                            /// table order.
                            /// </summary>
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            IndexEnumerator<E2C3> e2c3iter;
                            IndexEnumerator<E2C4> e2c4iter;
                            IndexEnumerator<E2C5> e2c5iter;

                            /// <summary>
                            /// Receives the e1 id, refs to the two level-1 components, the e2 id
                            /// and refs to the five level-2 components.
                            /// </summary>
                            public delegate void Processor(
                              UInt64 e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                              UInt64 e2id, ref E2C1 e2c1, ref E2C2 e2c2, ref E2C3 e2c3, ref E2C4 e2c4, ref E2C5 e2c5);

                            /// <summary>
                            /// Two-level version of Exec: one reference step from E1C2 to the
                            /// level-2 ids, one join, then one callback per matched pair. It
                            /// returns early when any table's enumerator yields nothing.
                            /// </summary>
                            public void Exec(
                              TS1 ts1, TS2 ts2,
                              Processor f)
                            {
                                // Level 1 is reached from the level-2 set's parent chain.
                                var e1c = e2c.parent.e1c;

                                // Each table is fetched, its ids recorded, and its enumerator
                                // reset and primed; an empty enumerator returns before any
                                // renting.
                                var table1 = e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext()) return;

                                var table2 = e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext()) return;

                                var table21 = e2c.table1(ts2);
                                tables2id[0] = table21.ids;
                                e2c1iter.Reset(table21);
                                if (!e2c1iter.MoveNext()) return;

                                var table22 = e2c.table2(ts2);
                                tables2id[1] = table22.ids;
                                e2c2iter.Reset(table22);
                                if (!e2c2iter.MoveNext()) return;

                                var table23 = e2c.table3(ts2);
                                tables2id[2] = table23.ids;
                                e2c3iter.Reset(table23);
                                if (!e2c3iter.MoveNext()) return;

                                var table24 = e2c.table4(ts2);
                                tables2id[3] = table24.ids;
                                e2c4iter.Reset(table24);
                                if (!e2c4iter.MoveNext()) return;

                                var table25 = e2c.table5(ts2);
                                tables2id[4] = table25.ids;
                                e2c5iter.Reset(table25);
                                if (!e2c5iter.MoveNext()) return;

                                // Index-list counts 2 and 5 match the table counts and the release
                                // calls.
                                var tables1index = queryExecutor.GetIdxBufferList(2);
                                var tables2index = queryExecutor.GetIdxBufferList(5);
                                // Id buffers for the two levels, filled by GatherEntity.
                                var e1idBuf = queryExecutor.GetIDBuffer();
                                var e2idBuf = queryExecutor.GetIDBuffer();

                                // Buffers rented above are released in the finally of this try.
                                try
                                {
                                    // Row counts per level; row r is described by the id buffer
                                    // and the index lists at r.
                                    var e1count = QueryExecutor.GatherEntity(e1idBuf, tables1index, tables1id, e1iter);
                                    var e2count = QueryExecutor.GatherEntity(e2idBuf, tables2index, tables2id, e2iter);

                                    // Any positive count proceeds to the join, which receives each
                                    // level's own count.
                                    if (e1count + e2count > 0)
                                    {
                                        // With only one join, e2t3index receives the
                                        // FillReferences output and e1t2index is used only for the
                                        // seed.
                                        var e1t2idBuf = queryExecutor.GetIDBuffer();
                                        var idJoinBuffer1 = queryExecutor.GetIdxBuffer();
                                        var idJoinBuffer2 = queryExecutor.GetIdxBuffer();
                                        var e1t2index = queryExecutor.GetJoinIdxBuffer();
                                        var e2t3index = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            {
                                                // Identity seed for column 0, so intermediate row i
                                                // is e1 row i. The following E1C2 reference step
                                                // fills e1t2idBuf for the join, and the loop after
                                                // the join reads column 0 of e2t3index back as the
                                                // e1 row.
                                                var count = e1count;
                                                var j23out1 = e1t2index;
                                                for (int i = 0; i < count; ++i) { j23out1[i, 0] = i; }
                                            }

                                            // Join e1 and e2 (entities)

                                            queryExecutor.FillReferences<E1C2>(e1t2idBuf,
                                              e1count, e1t2index, e2t3index, 0,
                                              table2.data, tables1index[1],
                                              e2c.parent.key, 1);
                                        
                                            // Returns the number of matched pairs; idJoinBuffer1
                                            // indexes e1t2idBuf rows and idJoinBuffer2 indexes
                                            // e2idBuf rows.
                                            var e1t2count = QueryExecutor.Join(
                                              e1t2idBuf, e1count,
                                              e2idBuf, e2count,
                                              idJoinBuffer1, idJoinBuffer2);

                                            // Create raw table indices

                                            for (int i = 0; i < e1t2count; ++i)
                                            {
                                                // Here jk2 is the e1 row carried through e2t3index,
                                                // and jk3 is the e2 row taken straight from the
                                                // second pair buffer.
                                                int j2 = idJoinBuffer1[i];
                                                int jk2 = e2t3index[j2, 0];
                                                int jk3 = idJoinBuffer2[i];

                                                // Passes the ids and refs for all seven tables
                                                // through the per-table index lists.
                                                f(e1idBuf[jk2],
                                                  ref table1.data[tables1index[0][jk2]], ref table2.data[tables1index[1][jk2]],
                                                  e2idBuf[jk3],
                                                  ref table21.data[tables2index[0][jk3]], ref table22.data[tables2index[1][jk3]],
                                                  ref table23.data[tables2index[2][jk3]], ref table24.data[tables2index[3][jk3]],
                                                  ref table25.data[tables2index[4][jk3]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e)
                                        {
                                            // Reports the failure once and wraps it, so the outer
                                            // catch only rethrows it.
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Join buffers are returned in reverse order of
                                            // renting.
                                            queryExecutor.ReleaseJoinIdxBuffer(e2t3index);
                                            queryExecutor.ReleaseJoinIdxBuffer(e1t2index);
                                            queryExecutor.ReleaseIdxBuffer(idJoinBuffer2);
                                            queryExecutor.ReleaseIdxBuffer(idJoinBuffer1);
                                            queryExecutor.ReleaseIDBuffer(e1t2idBuf);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e)
                                {
                                    // Reports failures from gathering and rethrows them wrapped.
                                    queryExecutor.HandleException(e);
                                    throw new QueryExecutor.HandledException(e);
                                }
                                finally
                                {
                                    // Release counts 5 and 2 mirror the rentals for levels 2 and
                                    // 1.
                                    queryExecutor.ReleaseIDBuffer(e2idBuf);
                                    queryExecutor.ReleaseIDBuffer(e1idBuf);
                                    queryExecutor.ReleaseIdxBufferList(tables2index, 5);
                                    queryExecutor.ReleaseIdxBufferList(tables1index, 2);
                                }
                            }

                            /// <summary>
                            /// Sizes the level arrays to 2 and 5 and creates one enumerator per
                            /// table, stored in both its typed field and its array slot.
                            /// </summary>
                            public Prepared(
                              QueryExecutor queryExecutor,
                              E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                var e1c = e2c.parent.e1c;

                                // Level-1 slots 0 and 1 match table1 and table2.
                                this.e1iter = new IEnumerator<int>[2];
                                this.tables1id = new ulong[2][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                this.e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                this.e1iter[1] = e1c2iter;

                                // Level-2 slots 0 to 4 match table1 to table5, the same order that
                                // Exec uses when it fills tables2id.
                                this.e2iter = new IEnumerator<int>[5];
                                this.tables2id = new ulong[5][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                this.e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                this.e2iter[1] = e2c2iter;
                                e2c3iter = new IndexEnumerator<E2C3>();
                                this.e2iter[2] = e2c3iter;
                                e2c4iter = new IndexEnumerator<E2C4>();
                                this.e2iter[3] = e2c4iter;
                                e2c5iter = new IndexEnumerator<E2C5>();
                                this.e2iter[4] = e2c5iter;
                            }
                        }
                    }

                    public partial class E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7> where E2C1 : IComponent, new()
                      where E2C2 : IComponent, new()
                      where E2C3 : IComponent, new()
                      where E2C4 : IComponent, new()
                      where E2C5 : IComponent, new()
                      where E2C6 : IComponent, new()
                      where E2C7 : IComponent, new()
                    {
                        /// <summary>
                        /// Parent level-2 definition, giving access to the level-1 set and the join
                        /// key.
                        /// </summary>
                        public Entity2JoinTo1By2<TS2> parent;
                        /// <summary>
                        /// One delegate per level-2 table, each mapping the TS2 state to its table.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public Func<TS2, Table<E2C3>> table3;
                        public Func<TS2, Table<E2C4>> table4;
                        public Func<TS2, Table<E2C5>> table5;
                        public Func<TS2, Table<E2C6>> table6;
                        public Func<TS2, Table<E2C7>> table7;

                        /// <summary>
                        /// Stores the parent and the seven table delegates unchecked.
                        /// </summary>
                        public E2Components7ccccccc(
                          Entity2JoinTo1By2<TS2> parent,
                          Func<TS2, Table<E2C1>> table1,
                          Func<TS2, Table<E2C2>> table2,
                          Func<TS2, Table<E2C3>> table3,
                          Func<TS2, Table<E2C4>> table4,
                          Func<TS2, Table<E2C5>> table5,
                          Func<TS2, Table<E2C6>> table6,
                          Func<TS2, Table<E2C7>> table7)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                            this.table3 = table3;
                            this.table4 = table4;
                            this.table5 = table5;
                            this.table6 = table6;
                            this.table7 = table7;
                        }

                        /// <summary>
                        /// Creates a Prepared bound to the given executor and to this seven-table
                        /// set.
                        /// </summary>
                        public Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7>.Prepared Prepare
                          (QueryExecutor queryExecutor)
                        {
                            return new Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7>.Prepared(queryExecutor, this);
                        }
                    }
                }
            }
        }
    }
}
