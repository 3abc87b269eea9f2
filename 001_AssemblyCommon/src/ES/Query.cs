/*
 * Builds typed queries as a chain of nested generic steps. Query.Join fixes the first entity's
 * state type, a Components overload picks that entity's component tables and optional predicates,
 * and Join or JoinTo1 adds another entity linked by a ulong key computed from an earlier
 * component. Every step stores its parent, so Prepared objects can walk back up to earlier tables
 * and keys. Prepare binds a QueryExecutor and allocates the iterator objects once. Exec then takes
 * one state object per entity, selects the tables from those states, gathers entities and passes
 * refs into the tables' data to a Processor callback.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ES
{
    public partial class Query
    {
        public Query()
        {
        }

        /// <summary>
        /// Entry point of a chain; TS1 is the type of state object from which the first set's
        /// tables are selected in Exec.
        /// </summary>
        public Entity1JoinTo0By0<TS1> Join<TS1>()
            where TS1 : new()
        {
            return new Entity1JoinTo0By0<TS1>();
        }

        public partial class Entity1JoinTo0By0<TS1>
            where TS1 : new()
        {

            /// <summary>
            /// The first step stores nothing; each Components overload passes it on as the parent
            /// of the component step.
            /// </summary>
            public Entity1JoinTo0By0()
            {
            }

            /// <summary>
            /// Single table for the first set, with no predicate.
            /// </summary>
            public E1Components1c<E1C1> Components<E1C1>(Func<TS1, Table<E1C1>> table1)
                where E1C1 : IComponent, new()
            {
                return new E1Components1c<E1C1>(this, table1);
            }

            /// <summary>
            /// Single table plus a Func&lt;E1C1, bool&gt; predicate on its components.
            /// </summary>
            public E1Components1f<E1C1> Components<E1C1>(Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1)
                where E1C1 : IComponent, new()
            {
                return new E1Components1f<E1C1>(this, table1, filter1);
            }

            /// <summary>
            /// Single table plus a predicate that receives an int alongside each component.
            /// </summary>
            public E1Components1t<E1C1> Components<E1C1>(Func<TS1, Table<E1C1>> table1, Func<E1C1, int, bool> filter1)
                where E1C1 : IComponent, new()
            {
                return new E1Components1t<E1C1>(this, table1, filter1);
            }

            /// <summary>
            /// Two tables for the same entity set, both selected from the TS1 state.
            /// </summary>
            public E1Components2cc<E1C1, E1C2> Components<E1C1, E1C2>(Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                return new E1Components2cc<E1C1, E1C2>(this, table1, table2);
            }

            /// <summary>
            /// Two tables, with the bool predicate attached to the second table's component.
            /// </summary>
            public E1Components2cf<E1C1, E1C2> Components<E1C1, E1C2>(Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<E1C2, bool> filter2)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                return new E1Components2cf<E1C1, E1C2>(this, table1, table2, filter2);
            }

            /// <summary>
            /// Two tables, with the bool predicate attached to the first table's component.
            /// </summary>
            public E1Components2fc<E1C1, E1C2> Components<E1C1, E1C2>(Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                return new E1Components2fc<E1C1, E1C2>(this, table1, filter1, table2);
            }

            /// <summary>
            /// Two tables, each with its own bool predicate.
            /// </summary>
            public E1Components2ff<E1C1, E1C2> Components<E1C1, E1C2>(Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<E1C2, bool> filter2)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                return new E1Components2ff<E1C1, E1C2>(this, table1, filter1, table2, filter2);
            }

            /// <summary>
            /// Three tables, with a predicate only on the first.
            /// </summary>
            public E1Components3fcc<E1C1, E1C2, E1C3> Components<E1C1, E1C2, E1C3>(Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
            {
                return new E1Components3fcc<E1C1, E1C2, E1C3>(this, table1, filter1, table2, table3);
            }

            /// <summary>
            /// Four tables, with a predicate only on the first.
            /// </summary>
            public E1Components4fccc<E1C1, E1C2, E1C3, E1C4> Components<E1C1, E1C2, E1C3, E1C4>(Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3, Func<TS1, Table<E1C4>> table4)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
            {
                return new E1Components4fccc<E1C1, E1C2, E1C3, E1C4>(this, table1, filter1, table2, table3, table4);
            }
            /// <summary>
            /// Three tables, none with a predicate.
            /// </summary>
            public E1Components3ccc<E1C1, E1C2, E1C3> Components<E1C1, E1C2, E1C3>(Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
            {
                return new E1Components3ccc<E1C1, E1C2, E1C3>(this, table1, table2, table3);
            }

            /// <summary>
            /// Five tables, with a predicate only on the first.
            /// </summary>
            public E1Components5fcccc<E1C1, E1C2, E1C3, E1C4, E1C5> Components<E1C1, E1C2, E1C3, E1C4, E1C5>(Func<TS1, Table<E1C1>> table1, Func<E1C1, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3, Func<TS1, Table<E1C4>> table4, Func<TS1, Table<E1C5>> table5)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
                where E1C5 : IComponent, new()
            {
                return new E1Components5fcccc<E1C1, E1C2, E1C3, E1C4, E1C5>(this, table1, filter1, table2, table3, table4, table5);
            }

            /// <summary>
            /// Two tables, with the int-taking predicate on the first.
            /// </summary>
            public E1Components2tc<E1C1, E1C2> Components<E1C1, E1C2>(Func<TS1, Table<E1C1>> table1, Func<E1C1, int, bool> filter1, Func<TS1, Table<E1C2>> table2)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
            {
                return new E1Components2tc<E1C1, E1C2>(this, table1, filter1, table2);
            }

            /// <summary>
            /// Four tables, none with a predicate.
            /// </summary>
            public E1Components4cccc<E1C1, E1C2, E1C3, E1C4> Components<E1C1, E1C2, E1C3, E1C4>(Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3, Func<TS1, Table<E1C4>> table4)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
            {
                return new E1Components4cccc<E1C1, E1C2, E1C3, E1C4>(this, table1, table2, table3, table4);
            }

            /// <summary>
            /// Five tables, none with a predicate.
            /// </summary>
            public E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5> Components<E1C1, E1C2, E1C3, E1C4, E1C5>(Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3, Func<TS1, Table<E1C4>> table4, Func<TS1, Table<E1C5>> table5)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
                where E1C4 : IComponent, new()
                where E1C5 : IComponent, new()
            {
                return new E1Components5ccccc<E1C1, E1C2, E1C3, E1C4, E1C5>(this, table1, table2, table3, table4, table5);
            }
            /// <summary>
            /// Three tables, with the int-taking predicate on the first.
            /// </summary>
            public E1Components3tcc<E1C1, E1C2, E1C3> Components<E1C1, E1C2, E1C3>(Func<TS1, Table<E1C1>> table1, Func<E1C1, int, bool> filter1, Func<TS1, Table<E1C2>> table2, Func<TS1, Table<E1C3>> table3)
                where E1C1 : IComponent, new()
                where E1C2 : IComponent, new()
                where E1C3 : IComponent, new()
            {
                return new E1Components3tcc<E1C1, E1C2, E1C3>(this, table1, filter1, table2, table3);
            }

            /// <summary>
            /// Two tables, with the int-taking predicate on the second.
            /// </summary>
            public E1Components2ct<E1C1, E1C2> Components<E1C1, E1C2>(Func<TS1, Table<E1C1>> table1, Func<TS1, Table<E1C2>> table2, Func<E1C2, int, bool> filter2)
                 where E1C1 : IComponent, new()
                 where E1C2 : IComponent, new()
            {
                return new E1Components2ct<E1C1, E1C2>(this, table1, table2, filter2);
            }

            public partial class E1Components1c<E1C1>
                where E1C1 : IComponent, new()
            {
                /// <summary>
                /// Parent step and table selector; Prepared reads table1 on every Exec, so the
                /// table can change between calls with the state passed in.
                /// </summary>
                public Entity1JoinTo0By0<TS1> parent;
                public Func<TS1, Table<E1C1>> table1;
                public E1Components1c(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1)
                {
                    this.parent = parent;
                    this.table1 = table1;
                }

                /// <summary>
                /// The executor supplies every pooled buffer and the exception reporting used by
                /// Exec.
                /// </summary>
                public Prepared Prepare(QueryExecutor queryExecutor)
                {
                    return new Prepared(queryExecutor, this);
                }
                /// <summary>
                /// Second entity linked by a ulong key that key computes from each E1C1 component;
                /// joinTable is stored on the step as well.
                /// </summary>
                public Entity2JoinTo1By1<TS2> Join<TS2>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                    where TS2 : new()
                {
                    return new Entity2JoinTo1By1<TS2>(this, joinTable, key);
                }
                /// <summary>
                /// Parameterless overload: the new step holds only this component step as parent.
                /// </summary>
                public Entity2JoinTo1ByID<TS2> Join<TS2>()
                    where TS2 : new()
                {
                    return new Entity2JoinTo1ByID<TS2>(this);
                }
                public class Prepared
                {
                    public QueryExecutor queryExecutor;
                    public E1Components1c<E1C1> e1c;
                    public Prepared(QueryExecutor queryExecutor, E1Components1c<E1C1> e1c)
                    {
                        this.queryExecutor = queryExecutor;
                        this.e1c = e1c;
                        this.e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                        this.tables1id = new ulong[1][];
                        this.e1c1iter = new IndexEnumerator<E1C1>();
                        this.e1iter[0] = this.e1c1iter;
                    }
                    /// <summary>
                    /// Per-query iterator state reused across Exec calls, with one slot each
                    /// because this set has one table.
                    /// </summary>
                    System.Collections.Generic.IEnumerator<int>[] e1iter;
                    ulong[][] tables1id;
                    IndexEnumerator<E1C1> e1c1iter;
                    /// <summary>
                    /// Single-set query with no join: each gathered entity goes straight to f.
                    /// </summary>
                    public void Exec(TS1 ts1, Processor f)
                    {
                        var base1t = e1c.table1(ts1);
                        tables1id[0] = base1t.ids;
                        e1c1iter.Reset(base1t);
                        // Returns before taking any buffer, so this path has nothing to release.
                        if (!e1c1iter.MoveNext())
                            return;
                        var e1i = queryExecutor.GetIdxBufferList(1);
                        var eid = queryExecutor.GetIDBuffer();
                        try
                        {
                            // n is the number of gathered entities. eid[i] is entity i's ID, and
                            // e1i[0][i] is its position in base1t.data.
                            int n = QueryExecutor.GatherEntity(eid, e1i, tables1id, e1iter);
                            for (int i = 0; i < n; i++)
                            {
                                // The ref argument is the element stored in base1t.data, so
                                // changes made by f are kept in the table.
                                f(eid[i], ref base1t.data[e1i[0][i]]);
                            }
                        }
                        catch (QueryExecutor.HandledException) { throw; }
                        catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                        finally
                        {
                            // The list count 1 matches GetIdxBufferList(1), and release runs
                            // whether the loop finishes or throws.
                            queryExecutor.ReleaseIDBuffer(eid);
                            queryExecutor.ReleaseIdxBufferList(e1i, 1);
                        }
                    }
                    /// <summary>
                    /// f receives the entity ID and a ref to its E1C1 component.
                    /// </summary>
                    public delegate void Processor(ulong e1id, ref E1C1 e1c1);
                }
                public partial class Entity2JoinTo1By1<TS2>
                    where TS2 : new()
                {
                    /// <summary>
                    /// The parent component step, joinTable, and the key delegate that
                    /// FillReferences applies to entity 1's E1C1 components.
                    /// </summary>
                    public E1Components1c<E1C1> e1c;
                    public Func<TS1, Table<E1C1>> joinTable;
                    public Func<E1C1, ulong> key;
                    public Entity2JoinTo1By1(E1Components1c<E1C1> e1c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                    {
                        this.e1c = e1c;
                        this.joinTable = joinTable;
                        this.key = key;
                    }
                    /// <summary>
                    /// Second set with two tables, and so two position lists per gathered entity.
                    /// </summary>
                    public E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
                    }

                    /// <summary>
                    /// Second set with three tables.
                    /// </summary>
                    public E2Components3ccc<E2C1, E2C2, E2C3> Components<E2C1, E2C2, E2C3>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                    {
                        return new E2Components3ccc<E2C1, E2C2, E2C3>(this, table1, table2, table3);
                    }

                    /// <summary>
                    /// Second set with four tables.
                    /// </summary>
                    public E2Components4cccc<E2C1, E2C2, E2C3, E2C4> Components<E2C1, E2C2, E2C3, E2C4>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                    {
                        return new E2Components4cccc<E2C1, E2C2, E2C3, E2C4>(this, table1, table2, table3, table4);
                    }

                    /// <summary>
                    /// Second set with five tables.
                    /// </summary>
                    public E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> Components<E2C1, E2C2, E2C3, E2C4, E2C5>(Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4, Func<TS2, Table<E2C5>> table5)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                        where E2C3 : IComponent, new()
                        where E2C4 : IComponent, new()
                        where E2C5 : IComponent, new()
                    {
                        return new E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>(this, table1, table2, table3, table4, table5);
                    }
                    /// <summary>
                    /// Second set with a single table; the file-1 steps nest under the resulting
                    /// type.
                    /// </summary>
                    public E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1c<E2C1>(this, table1);
                    }
                    /// <summary>
                    /// Second set with two tables and a bool predicate on the first.
                    /// </summary>
                    public E2Components2fc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2, Table<E2C1>> table1, Func<E2C1, bool> filter1, Func<TS2, Table<E2C2>> table2)
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        return new E2Components2fc<E2C1, E2C2>(this, table1, filter1, table2);
                    }
                    /// <summary>
                    /// Second set with one table and a bool predicate.
                    /// </summary>
                    public E2Components1f<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1, Func<E2C1, bool> filter1)
                        where E2C1 : IComponent, new()
                    {
                        return new E2Components1f<E2C1>(this, table1, filter1);
                    }
                    public partial class E2Components2cc<E2C1, E2C2>
                        where E2C1 : IComponent, new()
                        where E2C2 : IComponent, new()
                    {
                        /// <summary>
                        /// Parent join step plus the two entity-2 table selectors, which Exec calls
                        /// with the TS2 state.
                        /// </summary>
                        public Entity2JoinTo1By1<TS2> parent;
                        public Func<TS2, Table<E2C1>> table1;
                        public Func<TS2, Table<E2C2>> table2;
                        public E2Components2cc(Entity2JoinTo1By1<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
                        {
                            this.parent = parent;
                            this.table1 = table1;
                            this.table2 = table2;
                        }

                        public Prepared Prepare(QueryExecutor queryExecutor)
                        {
                            return new Prepared(queryExecutor, this);
                        }
                        /// <summary>
                        /// Third entity whose key is computed from entity 1's E1C1 components.
                        /// </summary>
                        public Entity3JoinTo1By1<TS3> JoinTo1<TS3>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo1By1<TS3>(this, joinTable, key);
                        }
                        /// <summary>
                        /// Third entity whose key is computed from entity 2's E2C2 components,
                        /// selected through joinTable from TS2.
                        /// </summary>
                        public Entity3JoinTo2By2<TS3> Join<TS3>(Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key)
                            where TS3 : new()
                        {
                            return new Entity3JoinTo2By2<TS3>(this, joinTable, key);
                        }

                        /// <summary>
                        /// Parameterless overload; the new step holds only this component step.
                        /// </summary>
                        public Entity3JoinTo1ByID<TS3> JoinTo1<TS3>()
                            where TS3 : new()
                        {
                            return new Entity3JoinTo1ByID<TS3>(this);
                        }
                        /// <summary>
                        /// Parameterless overload; the new step holds only this component step.
                        /// </summary>
                        public Entity3JoinTo2ByID<TS3> Join<TS3>()
                            where TS3 : new()
                        {
                            return new Entity3JoinTo2ByID<TS3>(this);
                        }
                        public class Prepared
                        {
                            public QueryExecutor queryExecutor;
                            public E2Components2cc<E2C1, E2C2> e2c;
                            /// <summary>
                            /// Entity 2 has two tables, so its arrays get two slots and two
                            /// iterators, in the order table1 then table2. Exec keeps that order
                            /// for tables2id and e2i.
                            /// </summary>
                            public Prepared(QueryExecutor queryExecutor, E2Components2cc<E2C1, E2C2> e2c)
                            {
                                this.queryExecutor = queryExecutor;
                                this.e2c = e2c;
                                var parent = e2c.parent;
                                var e1c = parent.e1c;
                                this.e1iter = new System.Collections.Generic.IEnumerator<int>[1];
                                this.tables1id = new ulong[1][];
                                this.e1c1iter = new IndexEnumerator<E1C1>();
                                this.e1iter[0] = this.e1c1iter;

                                this.e2iter = new System.Collections.Generic.IEnumerator<int>[2];
                                this.tables2id = new ulong[2][];
                                this.e2c1iter = new IndexEnumerator<E2C1>();
                                this.e2iter[0] = this.e2c1iter;
                                this.e2c2iter = new IndexEnumerator<E2C2>();
                                this.e2iter[1] = this.e2c2iter;
                            }
                            System.Collections.Generic.IEnumerator<int>[] e1iter;
                            ulong[][] tables1id;
                            IndexEnumerator<E1C1> e1c1iter;
                            System.Collections.Generic.IEnumerator<int>[] e2iter;
                            ulong[][] tables2id;
                            IndexEnumerator<E2C1> e2c1iter;
                            IndexEnumerator<E2C2> e2c2iter;
                            /// <summary>
                            /// Two-set join. The key computed from each entity-1 E1C1 is matched
                            /// against entity-2 IDs, and f is called once per match with both
                            /// entities' components.
                            /// </summary>
                            public void Exec(TS1 ts1, TS2 ts2, Processor f)
                            {
                                var parent = e2c.parent;
                                var e1c = parent.e1c;
                                var base1t = e1c.table1(ts1);
                                tables1id[0] = base1t.ids;
                                e1c1iter.Reset(base1t);
                                // The first empty table ends the call with no callbacks and no
                                // buffers taken.
                                if (!e1c1iter.MoveNext())
                                    return;

                                var base2t1 = e2c.table1(ts2);
                                tables2id[0] = base2t1.ids;
                                e2c1iter.Reset(base2t1);
                                if (!e2c1iter.MoveNext())
                                    return;

                                // Entity 2's second table must also yield something, otherwise
                                // Exec returns.
                                var base2t2 = e2c.table2(ts2);
                                tables2id[1] = base2t2.ids;
                                e2c2iter.Reset(base2t2);
                                if (!e2c2iter.MoveNext())
                                    return;

                                // e2i holds one position list per entity-2 table; the release
                                // below passes the same count, 2.
                                var e1i = queryExecutor.GetIdxBufferList(1);
                                var e2i = queryExecutor.GetIdxBufferList(2);
                                var base1eid = queryExecutor.GetIDBuffer();
                                var base2eid = queryExecutor.GetIDBuffer();
                                try
                                {
                                    // Position p in base2eid, e2i[0] and e2i[1] describes one
                                    // entity-2 entity with a slot in each table.
                                    var n1 = QueryExecutor.GatherEntity(base1eid, e1i, tables1id, e1iter);
                                    var n2 = QueryExecutor.GatherEntity(base2eid, e2i, tables2id, e2iter);
                                    // The join buffers are taken only when a set gathered
                                    // something.
                                    if (n1 + n2 > 0)
                                    {
                                        var jeid = queryExecutor.GetIDBuffer();
                                        var jsidx = queryExecutor.GetIdxBuffer();
                                        var jridx = queryExecutor.GetIdxBuffer();
                                        var ref1buf = queryExecutor.GetJoinIdxBuffer();
                                        var ref2buf = queryExecutor.GetJoinIdxBuffer();
                                        try
                                        {
                                            // Seeds column 0 with each entity-1 position; for
                                            // example, row 3 holds 3.
                                            for (int i = 0; i < n1; i++)
                                                ref1buf[i, 0] = i;
                                            // Uses the entity-2 step's key over base1t's E1C1
                                            // data, with one filled column per row.
                                            queryExecutor.FillReferences(jeid, n1, ref1buf, ref2buf, 0, base1t.data, e1i[0], e2c.parent.key, 1);
                                            // For match i, jsidx[i] is a row of jeid and ref2buf,
                                            // and jridx[i] is a position in base2eid.
                                            var n = QueryExecutor.Join(jeid, n1, base2eid, n2, jsidx, jridx);
                                            for (int i = 0; i < n; i++)
                                            {
                                                // b1idx selects the reference row, whose column 0 is
                                                // the entity-1 position. b2idx indexes both entity-2
                                                // position lists.
                                                var b1idx = jsidx[i];
                                                var i1idx = ref2buf[b1idx, 0];
                                                var b2idx = jridx[i];
                                                f(base1eid[i1idx], ref base1t.data[e1i[0][i1idx]], base2eid[b2idx], ref base2t1.data[e2i[0][b2idx]], ref base2t2.data[e2i[1][b2idx]]);
                                            }
                                        }
                                        catch (QueryExecutor.HandledException) { throw; }
                                        catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                        finally
                                        {
                                            // Buffers are released in reverse order of
                                            // acquisition.
                                            queryExecutor.ReleaseJoinIdxBuffer(ref2buf);
                                            queryExecutor.ReleaseJoinIdxBuffer(ref1buf);
                                            queryExecutor.ReleaseIdxBuffer(jridx);
                                            queryExecutor.ReleaseIdxBuffer(jsidx);
                                            queryExecutor.ReleaseIDBuffer(jeid);
                                        }
                                    }
                                }
                                catch (QueryExecutor.HandledException) { throw; }
                                catch (Exception e) { queryExecutor.HandleException(e); throw new QueryExecutor.HandledException(e); }
                                finally
                                {
                                    // Lists are released with the counts they were fetched with: 2
                                    // for e2i and 1 for e1i.
                                    queryExecutor.ReleaseIDBuffer(base2eid);
                                    queryExecutor.ReleaseIDBuffer(base1eid);
                                    queryExecutor.ReleaseIdxBufferList(e2i, 2);
                                    queryExecutor.ReleaseIdxBufferList(e1i, 1);
                                }
                            }
                            /// <summary>
                            /// f receives entity 1's ID and component, then entity 2's ID and both
                            /// of its components, all as refs into table storage.
                            /// </summary>
                            public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
                        }
                        public partial class Entity3JoinTo1By1<TS3>
                            where TS3 : new()
                        {
                            /// <summary>
                            /// The entity-2 component step, joinTable, and the key delegate applied
                            /// to entity 1's E1C1 components.
                            /// </summary>
                            public E2Components2cc<E2C1, E2C2> e2c;
                            public Func<TS1, Table<E1C1>> joinTable;
                            public Func<E1C1, ulong> key;
                            public Entity3JoinTo1By1(E2Components2cc<E2C1, E2C2> e2c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
                            {
                                this.e2c = e2c;
                                this.joinTable = joinTable;
                                this.key = key;
                            }
                            /// <summary>
                            /// Adds entity 3's single table with no predicate.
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
                                /// Parent join step and the TS3 selector for entity 3's table.
                                /// </summary>
                                public Entity3JoinTo1By1<TS3> parent;
                                public Func<TS3, Table<E3C1>> table1;
                                public E3Components1c(Entity3JoinTo1By1<TS3> parent, Func<TS3, Table<E3C1>> table1)
                                {
                                    this.parent = parent;
                                    this.table1 = table1;
                                }

                                /// <summary>
                                /// Binds the step to an executor for pooled buffers and exception
                                /// reporting.
                                /// </summary>
                                public Prepared Prepare(QueryExecutor queryExecutor)
                                {
                                    return new Prepared(queryExecutor, this);
                                }
                                public partial class Prepared
                                {
                                    public QueryExecutor queryExecutor;
                                    public E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Per-set iterator and ids arrays as in the two-table
                                    /// Prepared: one slot for entity 1, two for entity 2 and one
                                    /// for entity 3.
                                    /// </summary>
                                    System.Collections.Generic.IEnumerator<int>[] e1iter;
                                    ulong[][] tables1id;
                                    IndexEnumerator<E1C1> e1c1iter;
                                    System.Collections.Generic.IEnumerator<int>[] e2iter;
                                    ulong[][] tables2id;
                                    IndexEnumerator<E2C1> e2c1iter;
                                    IndexEnumerator<E2C2> e2c2iter;
                                    System.Collections.Generic.IEnumerator<int>[] e3iter;
                                    ulong[][] tables3id;
                                    IndexEnumerator<E3C1> e3c1iter;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
