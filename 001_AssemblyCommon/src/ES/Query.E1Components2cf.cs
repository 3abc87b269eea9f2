/*
 * Runs entity-component queries that read entity 1 from two component tables, one of them narrowed
 * by a predicate, and can join entity 1 to a second entity and, in the last class, to a third. The
 * join key comes either from a component value or from the entity id. Builder steps only store
 * table selectors, filters and key functions, and Prepare turns a step into a Prepared object
 * whose index enumerators are allocated once. Exec resolves the tables from the per-call sources,
 * gathers matching rows into buffers borrowed from the QueryExecutor and joins the gathered sets.
 * It then calls the processor once per result with refs into table storage. Borrowed buffers are
 * returned in finally blocks, and an exception raised while gathering, joining or processing is
 * reported to the executor once and rethrown as HandledException.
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
            public partial class E1Components2fc<E1C1, E1C2>
            where E1C1 : IComponent, new()
            where E1C2 : IComponent, new()
            {
                public Query.Entity1JoinTo0By0<TS1> parent;         
                
                /// <summary>
                /// Picks the first component table from the TS1 source. It is called on every Exec,
                /// not at Prepare, so one prepared query follows whatever table the passed source
                /// holds at call time.
                /// </summary>
                public Func<TS1, Table<E1C1>> table1;

                /// <summary>
                /// Row predicate for the first table only. Prepared hands it to a
                /// FilteredIndexEnumerator, while the second table is walked with a plain
                /// IndexEnumerator.
                /// </summary>
                public Func<E1C1, bool> filter1;
                public Func<TS1, Table<E1C2>> table2;
                
                public E1Components2fc(Query.Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2)
                {
                    this.parent = parent;
                    this.table1 = table1;
                    this.filter1 = filter1;
                    this.table2 = table2;
                }

                /// <summary>
                /// Preparing once and calling Exec repeatedly reuses the enumerators and slot
                /// arrays instead of allocating them for every run.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Prepared(queryExecutor, this);
                }
                
                /// <summary>
                /// Starts a join keyed on a value taken by key from each entity-1 row's E1C2
                /// component; this step is handed to the join as its entity-1 side.
                /// </summary>
                public Entity2JoinTo1By2<TS2> Join<TS2>(Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key) where TS2 : new()
                {
                    return new Entity2JoinTo1By2<TS2>(this, joinTable, key);
                }

                /// <summary>
                /// Same as the other overload, except that the join key is taken from the filtered
                /// first component E1C1.
                /// </summary>
                public Entity2JoinTo1By1<TS2> Join<TS2>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) where TS2 : new()
                {
                    return new Entity2JoinTo1By1<TS2>(this, joinTable, key);
                }
                
                /// <summary>
                /// Runnable form of this step: one enumerator per component table plus the id slots
                /// that GatherEntity needs, all kept across Exec calls.
                /// </summary>
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public Query.Entity1JoinTo0By0<TS1>.E1Components2fc<E1C1, E1C2> e1c;

                    /// <summary>
                    /// Holds the same two enumerators as the typed fields below, in table order, so
                    /// GatherEntity can take them as one array while Exec still calls the typed
                    /// Reset on each.
                    /// </summary>
                    IEnumerator<int>[] e1iter;
                    /// <summary>
                    /// Parallel to e1iter: slot k receives the ids array of table k at the start of
                    /// each Exec, so it always describes the tables of the current call.
                    /// </summary>
                    ulong[][] tables1id;
                    FilteredIndexEnumerator<E1C1> e1c1iter;
                    IndexEnumerator<E1C2> e1c2iter;
                    
                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2fc<E1C1, E1C2> e1c)
                    {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        
                        // Slot 0 is the filtered first table and slot 1 the unfiltered second.
                        // This order must match tables1id and the index arrays e1iarray[0] and
                        // e1iarray[1] that Exec reads.
                        e1iter = new IEnumerator<int>[2];
                        tables1id = new ulong[2][];
                        e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);
                        e1iter[0] = e1c1iter;
                        e1c2iter = new IndexEnumerator<E1C2>();
                        e1iter[1] = e1c2iter;

                    }
                    
                    /// <summary>
                    /// Runs the query once against the tables selected from ts1 and calls f for
                    /// each gathered entity. Exec writes tables1id and resets enumerators owned by
                    /// this object, so overlapping Exec calls on the same Prepared, for example one
                    /// made from inside f, would share that state.
                    /// </summary>
                    public void Exec(TS1 ts1, Processor f)
                    {
                        Table<E1C1> tab1 = e1c.table1(ts1);
                        tables1id[0] = tab1.ids;
                        // Reset followed by MoveNext leaves the enumerator on its first index
                        // before GatherEntity receives it. If the table yields nothing, the call
                        // returns before any buffer is borrowed, because no result can be built
                        // without a row from every table.
                        e1c1iter.Reset(tab1);    
                        if(!e1c1iter.MoveNext()) return;
                        
                        Table<E1C2> tab2 = e1c.table2(ts1);
                        tables1id[1] = tab2.ids;
                        e1c2iter.Reset(tab2);
                        // The second table gets the same check: a table that yields no index ends
                        // the call, and f is never invoked.
                        if(!e1c2iter.MoveNext()) return;
 
                        // One index array per table: after gathering, e1iarray[k][i] is the row in
                        // table k of the i-th gathered entity. It is borrowed after the early
                        // returns, so the empty cases have nothing to release.
                        int[][] e1iarray = queryExecutor.GetIdxBufferList(2);

                        // Receives the gathered entity ids; e1id[i] lines up with e1iarray[0][i]
                        // and e1iarray[1][i].
                        ulong[] e1id = queryExecutor.GetIDBuffer();

                        try
                        {
                            // Only the first e1count entries of e1id and of each index array are
                            // read. For example, a count of 2 with e1id = {5, 9}, e1iarray[0] =
                            // {0, 3} and e1iarray[1] = {1, 2} means entity 9 is row 3 of tab1 and
                            // row 2 of tab2.
                            int e1count = QueryExecutor.GatherEntity(e1id, e1iarray, tables1id, e1iter);
                            
                            
                            
                            for (int e1i= 0; e1i < e1count; e1i++)
                            {
                                // Components are passed by ref straight into tab.data, so changes
                                // that f makes are written into the tables with no copy back.
                                f(e1id[e1i], ref tab1.data[e1iarray[0][e1i]], ref tab2.data[e1iarray[1][e1i]]);
                            }
                        
                        }
                        catch (QueryExecutor.HandledException e)
                        {
                            // An exception that was already reported, such as one wrapped by
                            // another query's Exec run from inside f, is rethrown unchanged so
                            // HandleException sees it only once.
                            throw;
                        }
                        catch (Exception e)
                        {
                            // Any other failure is reported to the executor first and then
                            // wrapped, which marks it as handled for every enclosing Exec.
                            queryExecutor.HandleException(e);
                            throw new QueryExecutor.HandledException(e);
                        }
                        finally
                        {
                            // Buffers go back to the executor on every exit, including exceptions;
                            // the index list is released with the same count of 2 it was borrowed
                            // with.
                            queryExecutor.ReleaseIDBuffer(e1id);

                            queryExecutor.ReleaseIdxBufferList(e1iarray, 2);
                        }

                    }
                    
                    /// <summary>
                    /// Called once per gathered entity with its id and refs to its two component
                    /// values, in table order E1C1 then E1C2.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2);
                }
            }
            
            /// <summary>
            /// Same two-table entity-1 step as E1Components2fc, but the predicate is on the second
            /// component. Its join to entity 2 is defined in the body below.
            /// </summary>
            public class E1Components2cf<E1C1, E1C2>
            where E1C1 : IComponent, new()
            where E1C2 : IComponent, new()
            {
                public Query.Entity1JoinTo0By0<TS1> parent;
         
                
                /// <summary>
                /// Like the other table selectors, it is evaluated against the TS1 argument on each
                /// Exec.
                /// </summary>
                public Func<TS1, Table<E1C1>> table1;

                public Func<TS1, Table<E1C2>> table2;
                /// <summary>
                /// Row predicate for the second table; the joined Prepared classes below reach it
                /// through parent links and apply it to entity 1's second table as well.
                /// </summary>
                public Func<E1C2, bool> filter2;
                
                public E1Components2cf(Query.Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<E1C2, bool> filter2)
                {
                    this.parent = parent;
                    this.table1 = table1;
                    this.table2 = table2;
                    this.filter2 = filter2;
                }

                public Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Prepared(queryExecutor, this);
                }
                
                /// <summary>
                /// Starts a join in which each gathered entity-1 row yields a key from its filtered
                /// E1C2 component; the joined Exec methods compare that key with gathered entity-2
                /// ids.
                /// </summary>
                public Entity2JoinTo1By2<TS2> Join<TS2>(Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key) where TS2 : new()
                {
                    return new Entity2JoinTo1By2<TS2>(this, joinTable, key);
                }         
                
                /// <summary>
                /// Mirror of E1Components2fc.Prepared with the filter moved to slot 1; the Exec
                /// flow is otherwise identical.
                /// </summary>
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2> e1c;

                    IEnumerator<int>[] e1iter;
                    ulong[][] tables1id;
                    IndexEnumerator<E1C1> e1c1iter;
                    FilteredIndexEnumerator<E1C2> e1c2iter;
                    
                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2> e1c)
                    {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        
                        e1iter = new IEnumerator<int>[2];
                        tables1id = new ulong[2][];
                        e1c1iter = new IndexEnumerator<E1C1>();
                        e1iter[0] = e1c1iter;
                        // Only slot 1 is filtered, so rows of the first table are offered as they
                        // are and the predicate narrows the second table.
                        e1c2iter = new FilteredIndexEnumerator<E1C2>(e1c.filter2);
                        e1iter[1] = e1c2iter;

                    }
                    
                    /// <summary>
                    /// Resolves both tables from ts1, stops early on an empty enumerator, gathers,
                    /// then calls f for each of the e1count entities.
                    /// </summary>
                    public void Exec(TS1 ts1, Processor f)
                    {
                        Table<E1C1> tab1 = e1c.table1(ts1);
                        tables1id[0] = tab1.ids;
                        e1c1iter.Reset(tab1);    
                        if(!e1c1iter.MoveNext()) return;
                        
                        Table<E1C2> tab2 = e1c.table2(ts1);
                        tables1id[1] = tab2.ids;
                        e1c2iter.Reset(tab2);
                        if(!e1c2iter.MoveNext()) return;
 
                        int[][] e1iarray = queryExecutor.GetIdxBufferList(2);

                        ulong[] e1id = queryExecutor.GetIDBuffer();

                        try
                        {
                            int e1count = QueryExecutor.GatherEntity(e1id, e1iarray, tables1id, e1iter);
                            
                            
                            
                            for (int e1i= 0; e1i < e1count; e1i++)
                            {
                                // Index arrays follow slot order, so e1iarray[0] indexes tab1 and
                                // e1iarray[1] indexes tab2, even though only the second table is
                                // filtered.
                                f(e1id[e1i], ref tab1.data[e1iarray[0][e1i]], ref tab2.data[e1iarray[1][e1i]]);
                            }
                        
                        }
                        catch (QueryExecutor.HandledException e)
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
                            queryExecutor.ReleaseIDBuffer(e1id);

                            queryExecutor.ReleaseIdxBufferList(e1iarray, 2);
                        }

                    }
                    
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2);
                }
                
                /// <summary>
                /// Join step from entity 1 to entity 2. It keeps the entity-1 step and a key
                /// function over E1C2, and its Components overloads choose which entity-2 tables
                /// the result reads.
                /// </summary>
                public class Entity2JoinTo1By2<TS2> where TS2 : new()
                {
                    public Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2> e1c;         

                    public Func<TS1, Table<E1C2>> joinTable;

                    /// <summary>
                    /// Maps an entity-1 row's E1C2 value to the ulong that the joined Exec methods
                    /// compare against gathered entity-2 ids.
                    /// </summary>
                    public Func<E1C2, ulong> key;
                    
                    public Entity2JoinTo1By2(Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2> e1c, Func<TS1, Table<E1C2>> joinTable, Func<E1C2, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }

                    // non filtered 1 component of Entity 2
                    public E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1) where E2C1 : IComponent, new()
                    {
                        // The result reads one unfiltered entity-2 table.
                        return new E2Components1c<E2C1>(this, table1);
                    }
                    
                    
                    // non filtered 2 components of Entity 2 
                    public E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2) where E2C1 : IComponent, new() where E2C2 : IComponent, new()
                    {
                        // The result reads two unfiltered entity-2 tables, in the order given.
                        return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
                    }

                    /// <summary>
                    /// Final builder step for a join with one entity-2 component; Prepare gives its
                    /// runnable form.
                    /// </summary>
                    public class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent;         

                        /// <summary>
                        /// Resolved from the TS2 argument of Exec, so entity 2 can come from a
                        /// different source object than entity 1.
                        /// </summary>
                        public Func<TS2, Table<E2C1>> table1;
                        
                        public E2Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                        }

                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
                        
                        /// <summary>
                        /// Keeps a separate enumerator set for each entity, because each entity is
                        /// gathered on its own before the join.
                        /// </summary>
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c;

                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            FilteredIndexEnumerator<E1C2> e1c2iter;
                            
                            /// <summary>
                            /// Entity-2 counterpart of e1iter, with one slot for its single table.
                            /// </summary>
                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            
                            
                            public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                // Walks back through parent to the entity-1 step, so the filter2
                                // configured there also narrows entity 1's second table here.
                                var e1c = e2c.parent.e1c;
                                
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new FilteredIndexEnumerator<E1C2>(e1c.filter2);
                                e1iter[1] = e1c2iter;

                                // One slot, matching the single entity-2 table and the index list
                                // of size 1 borrowed in Exec.
                                e2iter = new IEnumerator<int>[1];
                                tables2id = new ulong[1][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;

                            }
                            
                            /// <summary>
                            /// Gathers entity 1 from its two tables and entity 2 from its one table
                            /// independently, then joins them: keys from entity 1's E1C2 rows are
                            /// joined against entity-2 ids, and f runs once per resulting pair. Any
                            /// of the three tables yielding nothing ends the call early.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                // Reached through parent on each call; no entity-1 table is cached
                                // in this object.
                                var e1c = e2c.parent.e1c;
                                
                                Table<E1C1> tab1 = e1c.table1(ts1);
                                tables1id[0] = tab1.ids;
                                e1c1iter.Reset(tab1);    
                                if(!e1c1iter.MoveNext()) return;
                                
                                Table<E1C2> tab2 = e1c.table2(ts1);
                                tables1id[1] = tab2.ids;
                                e1c2iter.Reset(tab2);
                                if(!e1c2iter.MoveNext()) return;
                                
                                // Entity 2's table is taken from ts2, not ts1.
                                Table<E2C1> tab3 = e2c.table1(ts2);
                                tables2id[0] = tab3.ids;
                                e2c1iter.Reset(tab3);
                                if(!e2c1iter.MoveNext()) return;

                                // Index lists and id buffers are borrowed per entity, with list
                                // sizes 2 and 1 that equal each entity's table count.
                                int[][] e1iarray = queryExecutor.GetIdxBufferList(2);
                                int[][] e2iarray = queryExecutor.GetIdxBufferList(1);

                                ulong[] e1id = queryExecutor.GetIDBuffer();
                                ulong[] e2id = queryExecutor.GetIDBuffer();
                                
                                try
                                {
                                    int e1count = QueryExecutor.GatherEntity(e1id, e1iarray, tables1id, e1iter);
                                    int e2count = QueryExecutor.GatherEntity(e2id, e2iarray, tables2id, e2iter);
                                    
                                    // The join buffers are borrowed only if something was
                                    // gathered. When both counts are zero, only the outer finally
                                    // runs.
                                    if (e1count + e2count > 0)
                                    {
                                        // joinkey holds one key per entity-1 join row, pairi1 and
                                        // pairi2 hold the matched positions, and joinidx1 and
                                        // joinidx2 map join rows back to gathered positions.
                                        ulong[] joinkey = queryExecutor.GetIDBuffer();
                                        
                                        int[] pairi1 = queryExecutor.GetIdxBuffer();
                                        int[] pairi2 = queryExecutor.GetIdxBuffer();

                                        int[,] joinidx1 = queryExecutor.GetJoinIdxBuffer();
                                        int[,] joinidx2 = queryExecutor.GetJoinIdxBuffer();

                                        try
                                        {
                                            for (int e1i = 0; e1i < e1count; e1i++)
                                            {
                                                // Column 0 of joinidx1 starts as the identity, so
                                                // join row r refers to gathered entity-1 position r.
                                                joinidx1[e1i, 0] = e1i;
                                            }

                                            // The key function arrives together with tab2.data and
                                            // e1iarray[1], which lead from a gathered position to
                                            // its E1C2 value. Argument 0 names the joinidx1 column
                                            // holding that position, and the trailing 1 equals the
                                            // single column filled above. The loop below reads
                                            // joinidx2[r, 0] as the entity-1 position behind
                                            // joinkey[r].
                                            queryExecutor.FillReferences<E1C2>(joinkey, e1count, joinidx1, joinidx2, 0, tab2.data, e1iarray[1], e2c.parent.key, 1);
                                            
                                            // For each result p, pairi1[p] is a joinkey row and
                                            // pairi2[p] is an index into e2id and e2iarray.
                                            int pairCount = QueryExecutor.Join(joinkey, e1count, e2id, e2count, pairi1, pairi2);
                                            
                                            for (int pairi= 0; pairi < pairCount; pairi++)
                                            {
                                                int e1i = pairi1[pairi];
                                                // Translates the joinkey row back to the gathered
                                                // entity-1 position that e1id and e1iarray use.
                                                int e1iarrayi = joinidx2[e1i, 0];
                                                int e2i = pairi2[pairi];
                                                
                                                // For example, if pairi1[p] = 2, joinidx2[2, 0] = 5
                                                // and pairi2[p] = 1, f receives e1id[5], the rows
                                                // e1iarray[0][5] and e1iarray[1][5], e2id[1] and
                                                // tab3 row e2iarray[0][1].
                                                f(e1id[e1iarrayi], ref tab1.data[e1iarray[0][e1iarrayi]],ref tab2.data[e1iarray[1][e1iarrayi]], e2id[e2i], ref tab3.data[e2iarray[0][e2i]]);
                                            }
                                        
                                        }
                                        catch (QueryExecutor.HandledException e)
                                        {
                                            // A failure is wrapped by the innermost try that
                                            // catches it, so this outer catch only passes the
                                            // HandledException on without reporting it again.
                                            throw;
                                        }
                                        catch (Exception e)
                                        {
                                            queryExecutor.HandleException(e);
                                            throw new QueryExecutor.HandledException(e);
                                        }
                                        finally
                                        {
                                            // Join buffers are returned in the reverse order of
                                            // borrowing, before the outer finally returns the
                                            // gather buffers.
                                            queryExecutor.ReleaseJoinIdxBuffer(joinidx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(joinidx1);

                                            queryExecutor.ReleaseIdxBuffer(pairi2);
                                            queryExecutor.ReleaseIdxBuffer(pairi1);
                                            
                                            queryExecutor.ReleaseIDBuffer(joinkey);
                                        }
                                    }
                                    
                                }
                                catch (QueryExecutor.HandledException e)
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
                                    // Released in the reverse order of borrowing; the list counts
                                    // 1 and 2 repeat the sizes passed to GetIdxBufferList.
                                    queryExecutor.ReleaseIDBuffer(e2id);
                                    queryExecutor.ReleaseIDBuffer(e1id);
                                    
                                    queryExecutor.ReleaseIdxBufferList(e2iarray, 1);
                                    queryExecutor.ReleaseIdxBufferList(e1iarray, 2);
                                }
                            }
                            
                            /// <summary>
                            /// Receives the entity-1 id and components first, then the matched
                            /// entity-2 id and its component.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1);
                        }
                    }
                    
                    /// <summary>
                    /// Same join as E2Components1c, but entity 2 is read from two unfiltered
                    /// tables; Exec differs only by the extra table, enumerator and ref argument.
                    /// </summary>
                    public class E2Components2cc<E2C1, E2C2> where E2C1 : IComponent, new() where E2C2 : IComponent, new()
                    {
                        public Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent;         
                        
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        
                        public E2Components2cc(Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                        }

                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
                        
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> e2c;

                            IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            FilteredIndexEnumerator<E1C2> e1c2iter;
                            
                            IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            
                            public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cf<E1C1, E1C2>.Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;

                                // Parent links lead to the entity-1 step so its filter2 is reused
                                // for entity 1's second table.
                                var e1c = e2c.parent.e1c;
                                
                                e1iter = new IEnumerator<int>[2];
                                tables1id = new ulong[2][];
                                e1c1iter = new IndexEnumerator<E1C1>();
                                e1iter[0] = e1c1iter;
                                e1c2iter = new FilteredIndexEnumerator<E1C2>(e1c.filter2);
                                e1iter[1] = e1c2iter;

                                // Two slots for entity 2: slot 0 is E2C1 from table1 and slot 1 is
                                // E2C2 from table2.
                                e2iter = new IEnumerator<int>[2];
                                tables2id = new ulong[2][];
                                e2c1iter = new IndexEnumerator<E2C1>();
                                e2iter[0] = e2c1iter;
                                e2c2iter = new IndexEnumerator<E2C2>();
                                e2iter[1] = e2c2iter;

                            }
                            
                            /// <summary>
                            /// Four tables are checked in turn, and any empty one ends the call
                            /// before a buffer is borrowed.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var e1c = e2c.parent.e1c;
                                
                                Table<E1C1> tab1 = e1c.table1(ts1);
                                tables1id[0] = tab1.ids;
                                e1c1iter.Reset(tab1);    
                                if(!e1c1iter.MoveNext()) return;
                                
                                Table<E1C2> tab2 = e1c.table2(ts1);
                                tables1id[1] = tab2.ids;
                                e1c2iter.Reset(tab2);
                                if(!e1c2iter.MoveNext()) return;
                                
                                Table<E2C1> tab3 = e2c.table1(ts2);
                                tables2id[0] = tab3.ids;
                                e2c1iter.Reset(tab3);
                                if(!e2c1iter.MoveNext()) return;
                                
                                // The second entity-2 table is taken from ts2 as well.
                                Table<E2C2> tab4 = e2c.table2(ts2);
                                tables2id[1] = tab4.ids;
                                e2c2iter.Reset(tab4);
                                if(!e2c2iter.MoveNext()) return;

                                int[][] e1iarray = queryExecutor.GetIdxBufferList(2);
                                int[][] e2iarray = queryExecutor.GetIdxBufferList(2);

                                ulong[] e1id = queryExecutor.GetIDBuffer();
                                ulong[] e2id = queryExecutor.GetIDBuffer();
                                
                                try
                                {
                                    int e1count = QueryExecutor.GatherEntity(e1id, e1iarray, tables1id, e1iter);
                                    int e2count = QueryExecutor.GatherEntity(e2id, e2iarray, tables2id, e2iter); 
                                    
                                    if (e1count + e2count > 0)
                                    {
                                        ulong[] joinkey = queryExecutor.GetIDBuffer();
                                        
                                        int[] pairi1 = queryExecutor.GetIdxBuffer();
                                        int[] pairi2 = queryExecutor.GetIdxBuffer();

                                        int[,] joinidx1 = queryExecutor.GetJoinIdxBuffer();
                                        int[,] joinidx2 = queryExecutor.GetJoinIdxBuffer();

                                        try
                                        {
                                            for (int e1i = 0; e1i < e1count; e1i++)
                                            {
                                                joinidx1[e1i, 0] = e1i;
                                            }

                                            // Keys still come from entity 1's E1C2 table. Entity
                                            // 2's two tables only supply the gathered ids used by
                                            // Join and the refs passed to f.
                                            queryExecutor.FillReferences<E1C2>(joinkey, e1count, joinidx1, joinidx2, 0, tab2.data, e1iarray[1], e2c.parent.key, 1);

                                            int pairCount = QueryExecutor.Join(joinkey, e1count, e2id, e2count, pairi1, pairi2);
                                            
                                            for (int pairi= 0; pairi < pairCount; pairi++)
                                            {
                                                int e1i = pairi1[pairi];
                                                int e1iarrayi = joinidx2[e1i, 0];
                                                int e2i = pairi2[pairi];
                                                
                                                // e2i indexes both entity-2 index lists, so the tab3
                                                // and tab4 rows belong to the same gathered entity
                                                // 2.
                                                f(e1id[e1iarrayi], ref tab1.data[e1iarray[0][e1iarrayi]],ref tab2.data[e1iarray[1][e1iarrayi]], e2id[e2i], ref tab3.data[e2iarray[0][e2i]], ref tab4.data[e2iarray[1][e2i]]);
                                            }
                                        
                                        }
                                        catch (QueryExecutor.HandledException e)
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
                                            queryExecutor.ReleaseJoinIdxBuffer(joinidx2);
                                            queryExecutor.ReleaseJoinIdxBuffer(joinidx1);

                                            queryExecutor.ReleaseIdxBuffer(pairi2);
                                            queryExecutor.ReleaseIdxBuffer(pairi1);
                                            
                                            queryExecutor.ReleaseIDBuffer(joinkey);
                                        }
                                    }
                                    
                                }
                                catch (QueryExecutor.HandledException e)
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
                                    queryExecutor.ReleaseIDBuffer(e2id);
                                    queryExecutor.ReleaseIDBuffer(e1id);
                                    
                                    // The list count 2 now matches entity 2's two tables, unlike
                                    // the single-table variant above.
                                    queryExecutor.ReleaseIdxBufferList(e2iarray, 2);
                                    queryExecutor.ReleaseIdxBufferList(e1iarray, 2);
                                }
                            }
                            
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
                        }
                    }
                }
            }
            
            public partial class E1Components2cc<E1C1, E1C2>
            where E1C1 : IComponent, new()
            where E1C2 : IComponent, new()
            {
                
            
                public partial class Entity2JoinTo1ByID<TS2> where TS2 : new()
                {
                    public partial class E2Components2cc<E2C1, E2C2> where E2C1 : IComponent, new() where E2C2 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By2<TS3> where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public partial class Prepared
                                {
                                    /// <summary>
                                    /// Builds one enumerator set per entity, none of them filtered
                                    /// and each sized by its table count: two for entity 1, two for
                                    /// entity 2 and one for entity 3.
                                    /// </summary>
                                    public Prepared(QueryExecutor queryExecutor, Query.Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1, E1C2>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2>.Entity3JoinTo2By2<TS3>.E3Components1c<E3C1> e3c)
                                    {
                                        this.queryExecutor = queryExecutor;
                                        this.e3c = e3c;

                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        e1iter = new IEnumerator<int>[2];
                                        tables1id = new ulong[2][];
                                        e1c1iter = new IndexEnumerator<E1C1>();
                                        e1iter[0] = e1c1iter;
                                        e1c2iter = new IndexEnumerator<E1C2>();
                                        e1iter[1] = e1c2iter;

                                        e2iter = new IEnumerator<int>[2];
                                        tables2id = new ulong[2][];
                                        e2c1iter = new IndexEnumerator<E2C1>();
                                        e2iter[0] = e2c1iter;
                                        e2c2iter = new IndexEnumerator<E2C2>();
                                        e2iter[1] = e2c2iter;

                                        e3iter = new IEnumerator<int>[1];
                                        tables3id = new ulong[1][];
                                        e3c1iter = new IndexEnumerator<E3C1>();
                                        e3iter[0] = e3c1iter;
                                    }

                                    /// <summary>
                                    /// Gathers the three entities separately and joins them in two
                                    /// passes. First, entity-1 rows are joined to entity-2 ids
                                    /// using entity 1's own id. Then the surviving pairs are joined
                                    /// to entity-3 ids using a key from each pair's E2C2 value, and
                                    /// f runs once per surviving triple.
                                    /// </summary>
                                    public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, Processor f)
                                    {
                                        var e2c = e3c.parent.e2c;
                                        var e1c = e2c.parent.e1c;

                                        Table<E1C1> tab1 = e1c.table1(ts1);
                                        tables1id[0] = tab1.ids;
                                        e1c1iter.Reset(tab1);
                                        if(!e1c1iter.MoveNext()) return;
                                        
                                        Table<E1C2> tab2 = e1c.table2(ts1);
                                        tables1id[1] = tab2.ids;
                                        e1c2iter.Reset(tab2);
                                        if(!e1c2iter.MoveNext()) return;
                                        
                                        Table<E2C1> tab3 = e2c.table1(ts2);
                                        tables2id[0] = tab3.ids;
                                        e2c1iter.Reset(tab3);
                                        if(!e2c1iter.MoveNext()) return;
                                        
                                        Table<E2C2> tab4 = e2c.table2(ts2);
                                        tables2id[1] = tab4.ids;
                                        e2c2iter.Reset(tab4);
                                        if(!e2c2iter.MoveNext()) return;

                                        // Entity 3's table is taken from ts3; five tables are
                                        // checked in all before buffers are borrowed.
                                        Table<E3C1> tab5 = e3c.table1(ts3);
                                        tables3id[0] = tab5.ids;
                                        e3c1iter.Reset(tab5);
                                        if(!e3c1iter.MoveNext()) return;

                                        int[][] e1iarray = queryExecutor.GetIdxBufferList(2);
                                        int[][] e2iarray = queryExecutor.GetIdxBufferList(2);
                                        int[][] e3iarray = queryExecutor.GetIdxBufferList(1);

                                        ulong[] e1id = queryExecutor.GetIDBuffer();
                                        ulong[] e2id = queryExecutor.GetIDBuffer();
                                        ulong[] e3id = queryExecutor.GetIDBuffer();

                                        try
                                        {
                                            int e1count = QueryExecutor.GatherEntity(e1id, e1iarray, tables1id, e1iter);
                                            int e2count = QueryExecutor.GatherEntity(e2id, e2iarray, tables2id, e2iter);
                                            int e3count = QueryExecutor.GatherEntity(e3id, e3iarray, tables3id, e3iter);

                                            // As in the two-entity queries, the join buffers are
                                            // borrowed only when some entity was gathered.
                                            if (e1count + e2count + e3count > 0)
                                            {
                                                ulong[] joinkey = queryExecutor.GetIDBuffer();

                                                int[] pairi1 = queryExecutor.GetIdxBuffer();
                                                int[] pairi2 = queryExecutor.GetIdxBuffer();

                                                int[,] joinidx1 = queryExecutor.GetJoinIdxBuffer();
                                                int[,] joinidx2 = queryExecutor.GetJoinIdxBuffer();

                                                try
                                                {
                                                    for (int e1i = 0; e1i < e1count; e1i++)
                                                    {
                                                        // Identity start: join row r refers to gathered
                                                        // entity-1 position r in column 0.
                                                        joinidx1[e1i, 0] = e1i;
                                                    }

                                                    // The key source here is tab1.ids, reached through
                                                    // e1iarray[0], rather than a component value, so
                                                    // entity 1 is joined to entity 2 by its id. joinidx2
                                                    // again receives the position behind each joinkey
                                                    // row.
                                                    queryExecutor.FillIDReferences(joinkey, e1count, joinidx1, joinidx2, 0,
                                                        tab1.ids, e1iarray[0], 1);

                                                    // After this first pass, pairi1[p] is a joinkey row
                                                    // and pairi2[p] is a gathered entity-2 position.
                                                    int pairCount = QueryExecutor.Join(joinkey, e1count, e2id, e2count,
                                                        pairi1, pairi2);

                                                    // Rewrites joinidx1 as two-column rows, one per
                                                    // pair: the entity-1 position and the entity-2
                                                    // position. This must finish before the second Join
                                                    // overwrites pairi1 and pairi2. For example,
                                                    // pairi1[0] = 3 with joinidx2[3, 0] = 1 and
                                                    // pairi2[0] = 4 gives joinidx1[0, 0] = 1 and
                                                    // joinidx1[0, 1] = 4.
                                                    for (int pairi = 0; pairi < pairCount; pairi++)
                                                    {
                                                        int e1i = pairi1[pairi];

                                                        joinidx1[pairi, 0] = joinidx2[e1i, 0];
                                                        joinidx1[pairi, 1] = pairi2[pairi];
                                                    }

                                                    // Column 1 selects the entity-2 position, which
                                                    // e2iarray[1] maps to a row of tab4.data before
                                                    // e3c.parent.key is applied. The trailing 2 equals
                                                    // the two columns now in joinidx1, and the loop
                                                    // below reads both columns back from joinidx2.
                                                    queryExecutor.FillReferences(joinkey, pairCount, joinidx1, joinidx2,
                                                        1, tab4.data, e2iarray[1], e3c.parent.key, 2);

                                                    // Reuses pairi1 and pairi2: now pairi1[t] is a
                                                    // joinidx2 row and pairi2[t] is a gathered entity-3
                                                    // position.
                                                    int tripCount = QueryExecutor.Join(joinkey, pairCount, e3id, e3count,
                                                        pairi1, pairi2);

                                                    for (int tripi = 0; tripi < tripCount; tripi++)
                                                    {
                                                        // Each triple is resolved in two steps: the pair row
                                                        // gives back both earlier positions through joinidx2
                                                        // columns 0 and 1, and those positions index e1id
                                                        // and e1iarray, and e2id and e2iarray.
                                                        int pairi = pairi1[tripi];
                                                        int e1i = joinidx2[pairi, 0];
                                                        int e2i = joinidx2[pairi, 1];
                                                        int e3i = pairi2[tripi];

                                                        // All five component refs point into table storage:
                                                        // entity 1 reads from tab1 and tab2, entity 2 from
                                                        // tab3 and tab4, and entity 3 from tab5.
                                                        f(
                                                            e1id[e1i],
                                                            ref tab1.data[e1iarray[0][e1i]],
                                                            ref tab2.data[e1iarray[1][e1i]],
                                                            e2id[e2i],
                                                            ref tab3.data[e2iarray[0][e2i]],
                                                            ref tab4.data[e2iarray[1][e2i]],
                                                            e3id[e3i],
                                                            ref tab5.data[e3iarray[0][e3i]]
                                                        );
                                                    }

                                                }
                                                catch (QueryExecutor.HandledException e)
                                                {
                                                    // Already reported by an inner handler, so it passes
                                                    // through unchanged.
                                                    throw;
                                                }
                                                catch (Exception e)
                                                {
                                                    queryExecutor.HandleException(e);
                                                    throw new QueryExecutor.HandledException(e);
                                                }
                                                finally
                                                {
                                                    // Join buffers go back first, in the reverse order
                                                    // of borrowing; the gather buffers follow in the
                                                    // outer finally.
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinidx2);
                                                    queryExecutor.ReleaseJoinIdxBuffer(joinidx1);

                                                    queryExecutor.ReleaseIdxBuffer(pairi2);
                                                    queryExecutor.ReleaseIdxBuffer(pairi1);

                                                    queryExecutor.ReleaseIDBuffer(joinkey);
                                                }
                                            }

                                        }
                                        catch (QueryExecutor.HandledException e)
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
                                            // Released newest first, with list counts 1, 2 and 2
                                            // matching those passed to GetIdxBufferList.
                                            queryExecutor.ReleaseIDBuffer(e3id);
                                            queryExecutor.ReleaseIDBuffer(e2id);
                                            queryExecutor.ReleaseIDBuffer(e1id);

                                            queryExecutor.ReleaseIdxBufferList(e3iarray, 1);
                                            queryExecutor.ReleaseIdxBufferList(e2iarray, 2);
                                            queryExecutor.ReleaseIdxBufferList(e1iarray, 2);
                                        }
                                    }

                                    /// <summary>
                                    /// Parameter order follows the chain: each entity's id, then
                                    /// its components in table order.
                                    /// </summary>
                                    public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id,
                                        ref E2C1 e2c1, ref E2C2 e2c2, ulong e3id, ref E3C1 e3c1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
