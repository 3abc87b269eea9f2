/*
 * Builds and runs queries that join entities across component tables: a first entity with two
 * components is matched by its own ID to a second entity with one or two components, and a further
 * Join chains a third entity keyed by a value computed from a second-entity component. Builder
 * calls nest: Components picks the second entity's tables, Join adds a third stage, and Prepare
 * binds a QueryExecutor and creates the reusable enumerators and ID-array slots. Each Exec
 * resolves tables from its TS arguments, gathers rows per entity, joins the gathered IDs in
 * executor-pooled buffers, and calls a Processor delegate with ref component slots for each joined
 * tuple. Pooled buffers go back to the executor in finally blocks, and an exception that is not
 * already a HandledException is reported to the executor once, then rethrown wrapped as one.
 */
using System;
using System.Collections.Generic;
using BEPUutilities;

namespace ES
{
	public partial class Query
	{
		public partial class Entity1JoinTo0By0<TS1>
			where TS1 : new()
		{
            public partial class E1Components2cc<E1C1, E1C2>
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                public partial class Entity2JoinTo1ByID<TS2>
                    where TS2 : new()
                {
                    /// <summary>
                    /// Stores the first-entity component stage so the second-entity builders and
                    /// their Prepared instances can reach its table1 and table2 selectors through
                    /// parent.e1c.
                    /// </summary>
                    public Entity2JoinTo1ByID(E1Components2cc<E1C1, E1C2> e1c)
                    {
                        this.e1c = e1c;
                    }

                    /// <summary>
                    /// Selects one component table for the second entity; the selector is only
                    /// stored here and is invoked with the TS2 argument on every Exec.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }

                    /// <summary>
                    /// Two-component variant of Components; its Exec gathers second entities
                    /// through two enumerators, one per table, and passes a row of each table to
                    /// the processor.
                    /// </summary>
                    public E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
                    }

                    /// <summary>
                    /// Second-entity stage with one component; it links back to the chain and holds
                    /// the table selector, and from here Prepare runs a two-entity query or Join
                    /// adds a third entity.
                    /// </summary>
                    public class E2Components1c<E2C1>
                        where E2C1 : IComponent, new()
                    {
                        /// <summary>
                        /// Back-reference that Prepared follows to parent.e1c, the first entity's
                        /// table selectors.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;

                        public E2Components1c(Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        /// <summary>
                        /// Each call creates a new Prepared with its own enumerators, so separately
                        /// prepared queries share no iteration state.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }

                        /// <summary>
                        /// Starts a third-entity stage; key maps a second-entity E2C1 value to the
                        /// ulong that Exec matches against third-entity IDs, and joinTable is
                        /// stored with it.
                        /// </summary>
                        public Entity3JoinTo2By1<TS3> Join<TS3>(Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo2By1<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Holds per-query enumerators and ID-array slots that are created once in
                        /// the constructor and overwritten by each Exec, so one instance should run
                        /// one Exec at a time.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components1c<E2C1> e2c;

                            // ID and table iterators for the first rotation
                            private System.Collections.Generic.IEnumerator<int>[] e1iter;
                            /// <summary>
                            /// Slot k holds the ids array of the first entity's k-th table for the
                            /// current Exec; GatherEntity receives it together with the enumerator
                            /// at e1iter[k].
                            /// </summary>
                            private ulong[][] tables1id;
                            /// <summary>
                            /// Typed handles to the same objects stored in e1iter, kept so Exec can
                            /// Reset each one with its typed Table.
                            /// </summary>
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;

                            // ID and table iterators for the second rotation
                            private System.Collections.Generic.IEnumerator<int>[] e2iter;
                            /// <summary>
                            /// One slot, matching the single component table selected for the
                            /// second entity.
                            /// </summary>
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            
                            /// <summary>
                            /// Slot counts follow the component count of each entity, two for the
                            /// first and one for the second; these counts must agree with the list
                            /// sizes Exec passes to GetIdxBufferList and ReleaseIdxBufferList.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = this.e2c.parent.e1c;

                                e1iter = new System.Collections.Generic.IEnumerator<int>[2];
                                tables1id = new ulong[2][];

                                e1c1iter = new IndexEnumerator<E1C1>();
                                this.e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                this.e1iter[1] = e1c2iter;

                                e2iter = new System.Collections.Generic.IEnumerator<int>[1];
                                tables2id = new ulong[1][];

                                e2c1iter = new IndexEnumerator<E2C1>();
                                this.e2iter[0] = e2c1iter;
                            }

                            /// <summary>
                            /// Runs the two-entity query once against the tables chosen from ts1
                            /// and ts2 and calls f once per matched pair; if any table yields no
                            /// first element it returns before acquiring buffers and f is never
                            /// called.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = this.e2c.parent.e1c;

                                // Each table is selected, its ids published into tables1id, and
                                // its enumerator reset and advanced once, leaving it on its first
                                // element when GatherEntity receives it; the early returns come
                                // before any buffer is taken, so none needs releasing.
                                var table1 = e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext())
                                    return;

                                var table2 = e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext())
                                    return;

                                // Same steps for the second entity's table, resolved from ts2
                                // instead of ts1.
                                var table1_ = this.e2c.table1(ts2);
                                tables2id[0] = table1_.ids;
                                e2c1iter.Reset(table1_);
                                if (!e2c1iter.MoveNext())
                                    return;

                                // Buffer for the indices of the first and second rotation
                                var idx = queryExecutor.GetIdxBufferList(2);
                                // A list of size 1 for the second entity, matching its single
                                // enumerator; the same size is passed back on release.
                                var idx_ = queryExecutor.GetIdxBufferList(1);

                                // Buffer for the IDs of the first and second rotation
                                var id = queryExecutor.GetIDBuffer();
                                var id_ = queryExecutor.GetIDBuffer();

                                try
                                {
                                    int ne, ne_;

                                    // GatherEntity fills id with entity IDs and idx[k][j] with the
                                    // row in table k of the j-th gathered entity, returning the
                                    // count; Exec later uses idx to index each table's data array.
                                    ne = QueryExecutor.GatherEntity(id, idx, tables1id, e1iter);
                                    ne_ = QueryExecutor.GatherEntity(id_, idx_, tables2id, e2iter);

                                    // The join block is skipped only when both counts are zero;
                                    // its extra pooled buffers are acquired just for this block
                                    // and released in its own finally.
                                    if (ne + ne_ > 0)
                                    {
                                        var rid1 = queryExecutor.GetIDBuffer();
                                        int[] rli = queryExecutor.GetIdxBuffer(),
                                              rri = queryExecutor.GetIdxBuffer();
                                        int[,] ril = queryExecutor.GetJoinIdxBuffer(),
                                               rir = queryExecutor.GetJoinIdxBuffer();
                                        // A non-handled exception is passed to HandleException and
                                        // rethrown wrapped, and the outer catch rethrows
                                        // HandledException untouched, so a single failure is
                                        // reported once.
                                        try
                                        {
                                            // Seeds column 0 with identity indices 0..ne-1 so that
                                            // after FillIDReferences column 0 of rir maps each
                                            // position in rid1 back to a first-entity index.
                                            for (int i = 0; i < ne; ++i)
                                                ril[i, 0] = i;

                                            // Builds the join keys in rid1 from the first entity's
                                            // own IDs, read from table1.ids at rows idx[0]; this
                                            // is the by-ID link, so a second entity pairs with a
                                            // first entity of the same ID.
                                            queryExecutor.FillIDReferences(rid1, ne, ril, rir, 0, table1.ids, idx[0], 1);

                                            // Join returns the number of matched pairs n; rli[i]
                                            // is a position in rid1 and rri[i] a position in id_.
                                            var n = QueryExecutor.Join(rid1, ne,
                                                                       id_, ne_,
                                                                       rli, rri);
                                            // For example, with first-entity IDs 5, 7, 9 and
                                            // second-entity IDs 7, 9, n is 2, and for the pair on
                                            // ID 7 rir maps the key position back to first-entity
                                            // index 1, so f receives id[1] with rows idx[0][1] and
                                            // idx[1][1].
                                            for (int i = 0; i < n; i++)
                                            {
                                                int rllidx = rli[i],
                                                    rrlidx = rir[rllidx, 0],
                                                    rlridx = rri[i];
                                                // f receives refs to elements of the tables' data
                                                // arrays, so writes inside the processor change the
                                                // stored components directly.
                                                f(id[rrlidx], ref table1.data[idx[0][rrlidx]],
                                                              ref table2.data[idx[1][rrlidx]],
                                                  id_[rlridx], ref table1_.data[idx_[0][rlridx]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                        finally
                                        {
                                            // Runs whether or not f throws, so the pooled join
                                            // buffers always return to the executor.
                                            queryExecutor.ReleaseJoinIdxBuffer(rir);
                                            queryExecutor.ReleaseJoinIdxBuffer(ril);
                                            queryExecutor.ReleaseIdxBuffer(rri);
                                            queryExecutor.ReleaseIdxBuffer(rli);
                                            queryExecutor.ReleaseIDBuffer(rid1);
                                        }
                                    }

                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                finally
                                {
                                    // Release sizes 1 and 2 mirror the sizes used when idx_ and
                                    // idx were acquired.
                                    queryExecutor.ReleaseIDBuffer(id_);
                                    queryExecutor.ReleaseIDBuffer(id);
                                    queryExecutor.ReleaseIdxBufferList(idx_, 1);
                                    queryExecutor.ReleaseIdxBufferList(idx, 2);
                                }
                            }
                            /// <summary>
                            /// Callback for each matched pair; every ref points at the entity's row
                            /// in the matching table and stays valid only for the duration of the
                            /// call.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                                           ulong e2id, ref E2C1 e2c1);
                        }

                        /// <summary>
                        /// Third-entity stage chained after a one-component second entity; it keeps
                        /// that stage, a table selector and the key function that turns a
                        /// second-entity E2C1 into the ID looked up among third entities.
                        /// </summary>
                        public class Entity3JoinTo2By1<TS3>
                            where TS3 : new()
                        {
                            public E2Components1c<E2C1> e2c;
                            public Func<TS2, Table<E2C1>> joinTable;
                            public Func<E2C1, ulong> key;

                            public Entity3JoinTo2By1(E2Components1c<E2C1> e2c, Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Selects the third entity's single component table; the selector is
                            /// invoked with TS3 on each Exec.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1)
                                where E3C1 : IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }
                            
                            /// <summary>
                            /// Third-entity component stage; Prepared walks parent.e2c and then
                            /// parent.e1c from here to reach every earlier selector.
                            /// </summary>
                            public class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {
                                public Entity3JoinTo2By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;

                                public E3Components1c(Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }

                                /// <summary>
                                /// Each call creates an independent Prepared with its own
                                /// enumerators.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }

                                /// <summary>
                                /// Three-entity counterpart of the two-entity Prepared, with one
                                /// enumerator set per entity and the same one-Exec-at-a-time rule.
                                /// </summary>
                                public class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;

                                    // ID and table iterators for the first rotation
                                    private System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    /// <summary>
                                    /// Two slots, one per first-entity component table.
                                    /// </summary>
                                    private ulong[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private IndexEnumerator<E1C2> e1c2iter;

                                    // ID and table iterators for the second rotation
                                    private System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    /// <summary>
                                    /// One slot for the second entity's single component table.
                                    /// </summary>
                                    private ulong[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;

                                    // ID and table iterators for the third rotation
                                    private System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    /// <summary>
                                    /// One slot for the third entity's single component table.
                                    /// </summary>
                                    private ulong[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;


                                    /// <summary>
                                    /// Slot counts 2, 1 and 1 must match the list sizes Exec
                                    /// requests from GetIdxBufferList and returns through
                                    /// ReleaseIdxBufferList.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;
                                        var e2c = this.e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        e1iter = new System.Collections.Generic.IEnumerator<int>[2];
                                        tables1id = new ulong[2][];

                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        this.e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        this.e1iter[1] = e1c2iter;

                                        e2iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables2id = new ulong[1][];

                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        this.e2iter[0] = e2c1iter;

                                        e3iter = new System.Collections.Generic.IEnumerator<int>[1];
                                        tables3id = new ulong[1][];

                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        this.e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// First entities are joined to second entities by ID, each
                                    /// resulting pair is joined to third entities through key
                                    /// applied to the second entity's E2C1, and f is called once
                                    /// per resulting triple.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = this.e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        var table1 = e1c.table1(ts1);
                                        tables1id[0] = table1.ids;
                                        e1c1iter.Reset(table1);
                                        if (!e1c1iter.MoveNext())
                                            return;

                                        var table2 = e1c.table2(ts1);
                                        tables1id[1] = table2.ids;
                                        e1c2iter.Reset(table2);
                                        if (!e1c2iter.MoveNext())
                                            return;

                                        var table1_ = e2c.table1(ts2);
                                        tables2id[0] = table1_.ids;
                                        e2c1iter.Reset(table1_);
                                        if (!e2c1iter.MoveNext())
                                            return;

                                        // The third entity's table is checked the same way; any
                                        // empty table returns before buffers are taken, so f is
                                        // not called.
                                        var table1__ = e3c.table1(ts3);
                                        tables3id[0] = table1__.ids;
                                        e3c1iter.Reset(table1__);
                                        if (!e3c1iter.MoveNext())
                                            return;

                                        // Buffer for the indices of the first and second rotation
                                        var idx = queryExecutor.GetIdxBufferList(2);
                                        var idx_ = queryExecutor.GetIdxBufferList(1);
                                        var idx__ = queryExecutor.GetIdxBufferList(1);

                                        // Buffer for the IDs of the first and second rotation
                                        var id = queryExecutor.GetIDBuffer();
                                        var id_ = queryExecutor.GetIDBuffer();
                                        var id__ = queryExecutor.GetIDBuffer();
                                        try
                                        {
                                            // One gathered ID buffer and one index list per
                                            // entity, filled from the published ids arrays and
                                            // enumerators; each count is the number of entities
                                            // gathered for that stage.
                                            int ne = QueryExecutor.GatherEntity(id, idx, tables1id, e1iter);
                                            int ne_ = QueryExecutor.GatherEntity(id_, idx_, tables2id, e2iter);
                                            int ne__ = QueryExecutor.GatherEntity(id__, idx__, tables3id, e3iter);

                                            // The join block runs unless all three counts are
                                            // zero; its buffers are held only inside it.
                                            if (ne + ne_ + ne__ > 0)
                                            {
                                                var id1 = queryExecutor.GetIDBuffer();
                                                int[] ldx = queryExecutor.GetIdxBuffer(),
                                                      rdx = queryExecutor.GetIdxBuffer();
                                                int[,] lj1 = queryExecutor.GetJoinIdxBuffer(),
                                                       rj1 = queryExecutor.GetJoinIdxBuffer();
                                                try
                                                {
                                                    // Identity seed so that column 0 of rj1 maps key
                                                    // positions in id1 back to first-entity indices
                                                    // after FillIDReferences.
                                                    for (int i = 0; i < ne; ++i)
                                                        lj1[i, 0] = i;

                                                    // First-stage keys are the first entity's own IDs,
                                                    // exactly as in the two-entity query.
                                                    queryExecutor.FillIDReferences(id1,
                                                                                   ne, lj1, rj1, 0,
                                                                                   table1.ids, idx[0], 1);

                                                    // n1 pairs of first and second entities; ldx indexes
                                                    // id1 and rdx indexes id_.
                                                    var n1 = QueryExecutor.Join(id1, ne,
                                                                                id_, ne_,
                                                                                ldx, rdx);
                                                    // Rewrites lj1 so row i describes the i-th pair:
                                                    // column 0 is the first-entity index recovered
                                                    // through rj1, column 1 the second-entity index; for
                                                    // instance ldx[i] = 2, rj1[2,0] = 4 and rdx[i] = 1
                                                    // give row i = (4, 1).
                                                    for (int i = 0; i < n1; i++)
                                                    {
                                                        int e1e2idx = ldx[i];
                                                        lj1[i, 0] = rj1[e1e2idx, 0];
                                                        lj1[i, 1] = rdx[i];
                                                    }

                                                    // Rebuilds id1 as second-stage keys: for each of the
                                                    // n1 pairs, key is applied to the E2C1 row found
                                                    // through column 1 of lj1 and idx_[0], and rj1
                                                    // receives the pair rows, which the second join's
                                                    // results index by key position; ldx and rdx can be
                                                    // reused because lj1 already holds what they
                                                    // carried.
                                                    queryExecutor.FillReferences<E2C1>(id1, 
                                                                                       n1, lj1, rj1, 1,
                                                                                       table1_.data, 
                                                                                       idx_[0], e3c.parent.key, 2);

                                                    // Second join: keys computed from E2C1 are matched
                                                    // against the gathered third-entity IDs, overwriting
                                                    // ldx and rdx.
                                                    var n2 = QueryExecutor.Join(id1, n1,
                                                                                id__, ne__,
                                                                                ldx, rdx);
                                                    // Each match gives a key position whose rj1 row
                                                    // holds the first- and second-entity indices, while
                                                    // rdx[i] is the third-entity index; together they
                                                    // select the three IDs and component rows passed to
                                                    // f.
                                                    for (int i = 0; i < n2; i++)
                                                    {
                                                        int joinidx = ldx[i];
                                                        int e1e2idx = rj1[joinidx, 0],
                                                            e2e3idx = rj1[joinidx, 1],
                                                            e3idx = rdx[i];
                                                        // A second entity whose key matches several third
                                                        // entities appears in several calls, once for each
                                                        // third entity.
                                                        f(id[e1e2idx], ref table1.data[idx[0][e1e2idx]],
                                                                       ref table2.data[idx[1][e1e2idx]],
                                                          id_[e2e3idx], ref table1_.data[idx_[0][e2e3idx]],
                                                          id__[e3idx], ref table1__.data[idx__[0][e3idx]]);
                                                    }
                                                }
                                                catch (QueryExecutor.HandledException) { throw; }
                                                catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                                finally
                                                {
                                                    // Runs whether or not f throws, returning the join
                                                    // buffers to the executor.
                                                    queryExecutor.ReleaseJoinIdxBuffer(rj1);
                                                    queryExecutor.ReleaseJoinIdxBuffer(lj1);
                                                    queryExecutor.ReleaseIdxBuffer(rdx);
                                                    queryExecutor.ReleaseIdxBuffer(ldx);
                                                    queryExecutor.ReleaseIDBuffer(id1);
                                                }
                                            }

                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                        finally
                                        {
                                            // Release sizes 1, 1 and 2 mirror the acquisitions for
                                            // idx__, idx_ and idx.
                                            queryExecutor.ReleaseIDBuffer(id__);
                                            queryExecutor.ReleaseIDBuffer(id_);
                                            queryExecutor.ReleaseIDBuffer(id);
                                            queryExecutor.ReleaseIdxBufferList(idx__, 1);
                                            queryExecutor.ReleaseIdxBufferList(idx_, 1);
                                            queryExecutor.ReleaseIdxBufferList(idx, 2);
                                        }
                                    }
                                    /// <summary>
                                    /// Callback for each joined triple, with refs into the three
                                    /// entities' table rows.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                                                   ulong e2id, ref E2C1 e2c1,
                                                                   ulong e3id, ref E3C1 e3c1);
                                }
                            }
                        }
                    }

                    public partial class E2Components2cc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        /// <summary>
                        /// Second-entity stage with two components; table1 and table2 are both
                        /// resolved from TS2 in Exec.
                        /// </summary>
                        public Entity2JoinTo1ByID<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;

                        public E2Components2cc(Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1, 
                                                Func<TS2, Table<E2C2>> table2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                        }

                        /// <summary>
                        /// Each call creates an independent Prepared with its own enumerators.
                        /// </summary>
                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Starts a third-entity stage whose key is computed from the second
                        /// entity's E2C2 component rather than E2C1.
                        /// </summary>
                        public Entity3JoinTo2By2<TS3> Join<TS3>(Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo2By2<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Two-by-two counterpart of the one-component Prepared; only the second
                        /// entity's slot counts and processor signature differ.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components2cc<E2C1, E2C2> e2c;

                            // ID and table iterators for the first rotation
                            private System.Collections.Generic.IEnumerator<int>[] e1iter;
                            private ulong[][] tables1id;
                            private IndexEnumerator<E1C1> e1c1iter;
                            private IndexEnumerator<E1C2> e1c2iter;

                            // ID and table iterators for the second rotation
                            private System.Collections.Generic.IEnumerator<int>[] e2iter;
                            private ulong[][] tables2id;
                            private IndexEnumerator<E2C1> e2c1iter;
                            private IndexEnumerator<E2C2> e2c2iter;
                            
                            /// <summary>
                            /// Both entities get two slots, matching the two-slot index lists Exec
                            /// acquires and releases for each.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var e1c = this.e2c.parent.e1c;

                                e1iter = new System.Collections.Generic.IEnumerator<int>[2];
                                tables1id = new ulong[2][];

                                e1c1iter = new IndexEnumerator<E1C1>();
                                this.e1iter[0] = e1c1iter;
                                e1c2iter = new IndexEnumerator<E1C2>();
                                this.e1iter[1] = e1c2iter;

                                e2iter = new System.Collections.Generic.IEnumerator<int>[2];
                                tables2id = new ulong[2][];

                                e2c1iter = new IndexEnumerator<E2C1>();
                                this.e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                this.e2iter[1] = e2c2iter;
                            }

                            /// <summary>
                            /// Runs the query once for the tables chosen from ts1 and ts2, calling
                            /// f once per first/second pair with equal ID; an empty table ends it
                            /// early with no call.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = this.e2c.parent.e1c;

                                var table1 = e1c.table1(ts1);
                                tables1id[0] = table1.ids;
                                e1c1iter.Reset(table1);
                                if (!e1c1iter.MoveNext())
                                    return;

                                var table2 = e1c.table2(ts1);
                                tables1id[1] = table2.ids;
                                e1c2iter.Reset(table2);
                                if (!e1c2iter.MoveNext())
                                    return;

                                var table1_ = this.e2c.table1(ts2);
                                tables2id[0] = table1_.ids;
                                e2c1iter.Reset(table1_);
                                if (!e2c1iter.MoveNext())
                                    return;

                                // The second component table of the second entity must also yield
                                // a first element or the query ends here.
                                var table2_ = this.e2c.table2(ts2);
                                tables2id[1] = table2_.ids;
                                e2c2iter.Reset(table2_);
                                if (!e2c2iter.MoveNext())
                                    return;

                                // Buffer for the indices of the first and second rotation
                                var idx = queryExecutor.GetIdxBufferList(2);
                                // Two-slot list for the second entity, one row index per component
                                // table.
                                var idx_ = queryExecutor.GetIdxBufferList(2);

                                // Buffer for the IDs of the first and second rotation
                                var id = queryExecutor.GetIDBuffer();
                                var id_ = queryExecutor.GetIDBuffer();

                                try
                                {
                                    int ne, ne_;

                                    // Fills id, idx, id_ and idx_ from the published ids arrays
                                    // and enumerators and returns each entity's count.
                                    ne = QueryExecutor.GatherEntity(id, idx, tables1id, e1iter);
                                    ne_ = QueryExecutor.GatherEntity(id_, idx_, tables2id, e2iter);

                                    if (ne + ne_ > 0)
                                    {
                                        var rid1 = queryExecutor.GetIDBuffer();
                                        int[] rli = queryExecutor.GetIdxBuffer(),
                                              rri = queryExecutor.GetIdxBuffer();
                                        int[,] ril = queryExecutor.GetJoinIdxBuffer(),
                                               rir = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Identity seed so column 0 of rir maps key positions
                                            // back to first-entity indices.
                                            for (int i = 0; i < ne; ++i)
                                                ril[i, 0] = i;

                                            // Keys are the first entity's own IDs, so the pairing
                                            // is by ID.
                                            queryExecutor.FillIDReferences(rid1, ne, ril, rir, 0, table1.ids, idx[0], 1);

                                            // n matched pairs; rli indexes rid1 and rri indexes
                                            // id_.
                                            var n = QueryExecutor.Join(rid1, ne,
                                                                       id_, ne_,
                                                                       rli, rri);
                                            for (int i = 0; i < n; i++)
                                            {
                                                int rllidx = rli[i],
                                                    rrlidx = rir[rllidx, 0],
                                                    rlridx = rri[i];
                                                // Both second-entity rows come from the same
                                                // gathered index, so they belong to one entity; refs
                                                // let f update components in place.
                                                f(id[rrlidx], ref table1.data[idx[0][rrlidx]],
                                                              ref table2.data[idx[1][rrlidx]],
                                                  id_[rlridx], ref table1_.data[idx_[0][rlridx]],
                                                              ref table2_.data[idx_[1][rlridx]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                        finally
                                        {
                                            queryExecutor.ReleaseJoinIdxBuffer(rir);
                                            queryExecutor.ReleaseJoinIdxBuffer(ril);
                                            queryExecutor.ReleaseIdxBuffer(rri);
                                            queryExecutor.ReleaseIdxBuffer(rli);
                                            queryExecutor.ReleaseIDBuffer(rid1);
                                        }
                                    }

                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                finally
                                {
                                    // Release sizes 2 and 2 mirror the acquisitions of idx_ and
                                    // idx.
                                    queryExecutor.ReleaseIDBuffer(id_);
                                    queryExecutor.ReleaseIDBuffer(id);
                                    queryExecutor.ReleaseIdxBufferList(idx_, 2);
                                    queryExecutor.ReleaseIdxBufferList(idx, 2);
                                }
                            }
                            /// <summary>
                            /// Callback for each matched pair, carrying both components of each
                            /// entity.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2,
                                                           ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
                        }

                        public partial class Entity3JoinTo2By2<TS3>
                            where TS3 : new()
                        {
                            /// <summary>
                            /// Second-entity stage whose E2C2 values feed the key function.
                            /// </summary>
                            public E2Components2cc<E2C1, E2C2> e2c;
                            public Func<TS2, Table<E2C2>> joinTable;
                            /// <summary>
                            /// Applied to a second-entity E2C2 value to produce the ulong matched
                            /// against third-entity IDs.
                            /// </summary>
                            public Func<E2C2, ulong> key;

                            public Entity3JoinTo2By2(E2Components2cc<E2C1, E2C2> e2c, Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }

                            /// <summary>
                            /// Selects the third entity's single component table, invoked with TS3.
                            /// </summary>
                            public E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1)
                                where E3C1 : IComponent, new()
                            {
                                return new E3Components1c<E3C1>(this, table1);
                            }
                            public partial class E3Components1c<E3C1>
                                where E3C1 : IComponent, new()
                            {

                                /// <summary>
                                /// Back-reference through which Prepared reaches the second and
                                /// first stages.
                                /// </summary>
                                public Entity3JoinTo2By2<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;

                                public E3Components1c(Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }

                                /// <summary>
                                /// Each call creates an independent Prepared.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }

                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Executor that supplies the pooled buffers and handles
                                    /// exceptions for this query.
                                    /// </summary>
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;

                                    // ID and table iterators for the first rotation
                                    private System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    /// <summary>
                                    /// Two slots, one per first-entity component table.
                                    /// </summary>
                                    private ulong[][] tables1id;
                                    private IndexEnumerator<E1C1> e1c1iter;
                                    private IndexEnumerator<E1C2> e1c2iter;

                                    // ID and table iterators for the second rotation
                                    private System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    /// <summary>
                                    /// Two slots, one per second-entity component table.
                                    /// </summary>
                                    private ulong[][] tables2id;
                                    private IndexEnumerator<E2C1> e2c1iter;
                                    private IndexEnumerator<E2C2> e2c2iter;

                                    // ID and table iterators for the third rotation
                                    private System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    /// <summary>
                                    /// One slot, matching the single component selected for the
                                    /// third entity.
                                    /// </summary>
                                    private ulong[][] tables3id;
                                    private IndexEnumerator<E3C1> e3c1iter;
                                }
                            }
                        }
                    }
                }

            }
        }
    }
}
