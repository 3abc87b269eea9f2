/*
 * Runs compiled entity queries over component tables. A query is built as a chain: a component
 * table and filter for the first entity set, optionally a join to a second entity set, then its
 * component tables. Calling Prepare binds the chain to a QueryExecutor and allocates the
 * enumerators it reuses. Each Exec call resets those enumerators on the tables for the given
 * states and gathers matching entity ids and row indices into pooled executor buffers. For joins
 * it matches a ulong key from each first-set row against second-set ids, calls the Processor once
 * per pair with the components by ref, and returns every buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BEPUutilities;

namespace ES
{
  public partial class Query
  {
    public partial class Entity1JoinTo0By0<TS1> where TS1:new()
    {
      public partial class E1Components1t<E1C1> where E1C1:IComponent, new()
      {
        public Entity1JoinTo0By0<TS1> parent;
        /// <summary>
        /// table1 is called on every Exec to pick the component table from the supplied TS1 state.
        /// filter1 is handed to the time-filtered enumerator that walks that table.
        /// </summary>
        public Func<TS1, Table<E1C1>> table1;public Func<E1C1, int, bool> filter1;
        public E1Components1t(Entity1JoinTo0By0<TS1> parent, Func<TS1, Table<E1C1>> table1, Func<E1C1, int, bool> filter1)
        {
          this.parent = parent; this.table1 = table1;this.filter1 = filter1;

        }

        /// <summary>
        /// The returned Prepared keeps a reference to this builder, so later changes to table1 or
        /// filter1 are seen by its Exec.
        /// </summary>
        public Prepared Prepare(QueryExecutor queryExecutor)
        {
          return new Prepared(queryExecutor, this);
        }

        /// <summary>
        /// Holds the enumerator and id-array slots that every Exec call resets and refills, so one
        /// instance can be reused without reallocating them.
        /// </summary>
        public class Prepared
        {
          public QueryExecutor queryExecutor;
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c;
          /// <summary>
          /// GatherEntity takes parallel arrays of enumerators and id arrays, one slot per
          /// component table; this query has a single table, so both arrays have length one.
          /// </summary>
          IEnumerator<int>[] e1iter;
          ulong[][] tables1id;FilteredTimeIndexEnumerator<E1C1> e1c1iter;
          public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c)
          {
            this.queryExecutor = queryExecutor;
            this.e1c = e1c;
            e1iter = new IEnumerator<int>[1];tables1id = new ulong[1][];
// The enumerator is stored twice: the typed field is needed for Reset with a table and time, and
// the array slot is what GatherEntity walks.
e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);e1iter[0] = e1c1iter;
          }

          /// <summary>
          /// The callback receives each surviving entity's id and its component by ref, so writes
          /// inside f go straight into the table's data array.
          /// </summary>
          public void Exec(TS1 ts1, int time, Processor f)
          {
            Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = this.e1c;
            // tables1id[0] is refreshed from the table chosen this call, so the id array
            // GatherEntity reads always belongs to the table the enumerator was reset on.
            Table<E1C1> table1 = e1c.table1(ts1);tables1id[0] = table1.ids;
e1c1iter.Reset(table1,time);
            // An empty or fully filtered table returns here, before any buffer is rented, so
            // nothing needs releasing on this path. After a true result the enumerator stays
            // positioned on its first row when it is passed on.
            if(!e1c1iter.MoveNext()){return;}
            // Both buffers are rented from the executor and must be handed back in the finally
            // block with the same list count, one here.
            int[][] bufE1Cs = queryExecutor.GetIdxBufferList(1);
            ulong[] bufE1 = queryExecutor.GetIDBuffer();

            try
            {
              // The return value is the number of gathered entities; bufE1[n] is the id and
              // bufE1Cs[0][n] the row index of that entity in table1.data.
              int elE1 = QueryExecutor.GatherEntity(bufE1, bufE1Cs, tables1id, e1iter);
              for (int n = 0; n < elE1; ++n)
                f(bufE1[n], ref table1.data[bufE1Cs[0][n]]);

            }
            catch (QueryExecutor.HandledException){throw;}
            catch (System.Exception e)
            {
              // Any other exception is reported to the executor once and rethrown wrapped. The
              // HandledException catch just above passes such wrappers through unchanged, so
              // nested levels never report the same failure twice.
              queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
            }
            finally
            {
              // Runs on success, early exit from the loop and exceptions alike; skipping it would
              // leave the rented buffers out of the executor's pool.
              queryExecutor.ReleaseIDBuffer(bufE1);
queryExecutor.ReleaseIdxBufferList(bufE1Cs, 1);
            }
          }
          public delegate void Processor(ulong e1id, ref E1C1 e1c1);
        }

        /// <summary>
        /// Starts a join whose key is the first entity's own id, as taken from table1.ids during
        /// Exec.
        /// </summary>
        public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2> Join<TS2>() where TS2 :new()
        {
          return new Entity2JoinTo1ByID<TS2>(this);
        }

        
        /// <summary>
        /// Starts a join whose key is computed from each first-set component by key. joinTable is
        /// only stored on the new node.
        /// </summary>
        public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2> Join<TS2>(Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key) where TS2:new()
        {
          return new Entity2JoinTo1By1<TS2>(this, joinTable, key);
        }

        
        /// <summary>
        /// Join node that matches first-set entity ids against ids of second-set entities.
        /// </summary>
        public class Entity2JoinTo1ByID<TS2> where TS2:new()
        {
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c;
          public Entity2JoinTo1ByID(Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c)
          {
            this.e1c = e1c;
          }

          /// <summary>
          /// Chooses one component table of the second entity set; no filter is applied to it.
          /// </summary>
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2,Table<E2C1>> table1) where E2C1:IComponent, new()
          {
            return new E2Components1c<E2C1>(this, table1);
          }

          /// <summary>
          /// Chooses two component tables of the second entity set, walked together by
          /// GatherEntity.
          /// </summary>
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1, E2C2> Components<E2C1,E2C2>(Func<TS2,Table<E2C1>> table1, Func<TS2,Table<E2C2>> table2) where E2C1:IComponent, new() where E2C2:IComponent, new()
          {
            return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
          }
          /// <summary>
          /// Query of one first-set component joined by entity id to one unfiltered second-set
          /// component.
          /// </summary>
          public class E2Components1c<E2C1> where E2C1:IComponent, new()
          {
            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2> parent;
            public Func<TS2, Table<E2C1>> table1;
            public E2Components1c(Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1)
            {
              this.parent = parent; this.table1 = table1;
            }

            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor)
            {
              return new Prepared(queryExecutor, this);
            }

            public class Prepared
            {
              public QueryExecutor queryExecutor;
              public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c;
              IEnumerator<int>[] e1iter;
              ulong[][] tables1id;FilteredTimeIndexEnumerator<E1C1> e1c1iter;
              IEnumerator<int>[] e2iter;
              ulong[][] tables2id;IndexEnumerator<E2C1> e2c1iter;
              public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components1c<E2C1> e2c)
              {
                this.queryExecutor = queryExecutor;
                this.e2c = e2c;
                // The first-set table selector and filter are read through the parent chain, so
                // the E1Components1t node must be fully built before Prepare is called.
                Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = e2c.parent.e1c;
                e1iter = new IEnumerator<int>[1];tables1id = new ulong[1][];
e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);e1iter[0] = e1c1iter;
                e2iter = new IEnumerator<int>[1];tables2id = new ulong[1][];
e2c1iter = new IndexEnumerator<E2C1>();e2iter[0] = e2c1iter;
              }

              /// <summary>
              /// f is called once per matched pair, with both ids and both components by ref.
              /// </summary>
              public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
              {
                Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = e2c.parent.e1c;
                Table<E1C1> table1 = e1c.table1(ts1);tables1id[0] = table1.ids;
e1c1iter.Reset(table1,time);
                // No first-set rows means no pairs, so the method returns before renting anything.
                if(!e1c1iter.MoveNext()){return;}
                Table<E2C1> table3 = e2c.table1(ts2);tables2id[0] = table3.ids;
e2c1iter.Reset(table3);
                // The same holds for an empty second-set table; both checks run before any buffer
                // is rented.
                if(!e2c1iter.MoveNext()){return;}
                // Four pooled buffers are rented here: one index list and one id buffer per side.
                // The outer finally returns all four.
                int[][] bufE1Cs = queryExecutor.GetIdxBufferList(1);int[][] bufE2Cs = queryExecutor.GetIdxBufferList(1);
                ulong[] bufE1 = queryExecutor.GetIDBuffer();ulong[] bufE2 = queryExecutor.GetIDBuffer();
                try
{
                // Gathers both sides independently; elE1 and elE2 bound the valid prefixes of
                // bufE1 and bufE2.
                int elE1 = QueryExecutor.GatherEntity(bufE1, bufE1Cs, tables1id, e1iter);int elE2 = QueryExecutor.GatherEntity(bufE2, bufE2Cs, tables2id, e2iter);

                // The join buffers are rented only when at least one side gathered something.
                if (elE1 + elE2 > 0)
                {
                  ulong[] joinEntsBuf2 = queryExecutor.GetIDBuffer();
                  // These five join buffers are released in reverse order by the inner finally,
                  // before the outer finally returns the gather buffers.
                  int[] bufJoin2 = queryExecutor.GetIdxBuffer();int[] bufJoin3 = queryExecutor.GetIdxBuffer();int[,] bufJoinIdx = queryExecutor.GetJoinIdxBuffer();int[,] finalReferences2 = queryExecutor.GetJoinIdxBuffer();try
{
                                  // Writes an identity map for join column 0, so row n of the join
                                  // input refers to gathered first-set entity n.
                                  for (int n = 0; n < elE1; ++n)
                    bufJoinIdx[n, 0] = n;

                  // Builds the join key list from table1.ids at the row positions in bufE1Cs[0],
                  // so the key is the first entity's own id; finalReferences2 records which
                  // gathered entity each key row came from.
                  queryExecutor.FillIDReferences(joinEntsBuf2, elE1, bufJoinIdx, finalReferences2, 0, table1.ids, bufE1Cs[0], 1);

                  // Returns the number of matches; for match n, bufJoin2[n] is a key row and
                  // bufJoin3[n] an index into bufE2.
                  int matches3 = QueryExecutor.Join(joinEntsBuf2, elE1, bufE2, elE2, bufJoin2, bufJoin3);

                  for (int n = 0; n < matches3; ++n)
                  {
                    int id = bufJoin2[n];
                    // For example, if match 0 has bufJoin2[0] = 2 and bufJoin3[0] = 1, then refIdx
                    // is finalReferences2[2, 0] and the pair uses bufE1[refIdx] with bufE2[1].
                    int refIdx = finalReferences2[id, 0];int rid = bufJoin3[n];
                    // Component refs go through the stored row indices, not n, because gathered
                    // order and table row order differ.
                    f(bufE1[refIdx], ref table1.data[bufE1Cs[0][refIdx]], bufE2[rid], ref table3.data[bufE2Cs[0][rid]]);
                  }}catch (QueryExecutor.HandledException){throw;}
                  catch (System.Exception e)
                  {
                    // Same reporting rule as the outer handler; the wrapper thrown here passes
                    // through the outer HandledException catch unchanged.
                    queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                  }
                  finally
                  {
                    // Join buffers go back here even when f throws, before control reaches the
                    // outer finally.
                    queryExecutor.ReleaseJoinIdxBuffer(finalReferences2);
queryExecutor.ReleaseJoinIdxBuffer(bufJoinIdx);
queryExecutor.ReleaseIdxBuffer(bufJoin3);
queryExecutor.ReleaseIdxBuffer(bufJoin2);
queryExecutor.ReleaseIDBuffer(joinEntsBuf2);
}
                }
                }catch (QueryExecutor.HandledException){throw;}
                catch (System.Exception e)
                {
                  // Catches failures from gathering, from renting the join buffers, or wrappers
                  // rethrown from the inner level.
                  queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                }finally{
// The counts passed to ReleaseIdxBufferList must equal those used when renting, one per side here.
queryExecutor.ReleaseIDBuffer(bufE2);
queryExecutor.ReleaseIDBuffer(bufE1);
queryExecutor.ReleaseIdxBufferList(bufE2Cs, 1);
queryExecutor.ReleaseIdxBufferList(bufE1Cs, 1);
}
              }
              /// <summary>
              /// Both components are passed by ref to array elements, so f can modify them in
              /// place.
              /// </summary>
              public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);
            }
          }
          /// <summary>
          /// Query of one first-set component joined by entity id to two second-set components.
          /// </summary>
          public class E2Components2cc<E2C1, E2C2> where E2C1:IComponent, new() where E2C2:IComponent, new()
          {
            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2> parent;
            public Func<TS2, Table<E2C1>> table1;public Func<TS2, Table<E2C2>> table2;
            public E2Components2cc(Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2> parent, Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2)
            {
              this.parent = parent; this.table1 = table1;this.table2 = table2;
            }

            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1,E2C2>.Prepared Prepare(QueryExecutor queryExecutor)
            {
              return new Prepared(queryExecutor, this);
            }

            public class Prepared
            {
              public QueryExecutor queryExecutor;
              public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1,E2C2> e2c;
              IEnumerator<int>[] e1iter;
              ulong[][] tables1id;FilteredTimeIndexEnumerator<E1C1> e1c1iter;
              IEnumerator<int>[] e2iter;
              ulong[][] tables2id;IndexEnumerator<E2C1> e2c1iter;IndexEnumerator<E2C2> e2c2iter;
              public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1ByID<TS2>.E2Components2cc<E2C1,E2C2> e2c)
              {
                this.queryExecutor = queryExecutor;
                this.e2c = e2c;
                Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = e2c.parent.e1c;
                e1iter = new IEnumerator<int>[1];tables1id = new ulong[1][];
e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);e1iter[0] = e1c1iter;
                // Two slots, one per second-set table, with tables2id in the same order;
                // bufE2Cs[0] and bufE2Cs[1] then hold the rows in table5 and table11 for the same
                // gathered entity.
                e2iter = new IEnumerator<int>[2];tables2id = new ulong[2][];
e2c1iter = new IndexEnumerator<E2C1>();e2iter[0] = e2c1iter;
e2c2iter = new IndexEnumerator<E2C2>();e2iter[1] = e2c2iter;
              }

              public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
              {
                Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = e2c.parent.e1c;
                Table<E1C1> table1 = e1c.table1(ts1);tables1id[0] = table1.ids;
e1c1iter.Reset(table1,time);
                if(!e1c1iter.MoveNext()){return;}
                Table<E2C1> table5 = e2c.table1(ts2);tables2id[0] = table5.ids;
e2c1iter.Reset(table5);
                if(!e2c1iter.MoveNext()){return;}
                // The second table is checked separately; if it is empty, Exec returns with no
                // callbacks.
                Table<E2C2> table11 = e2c.table2(ts2);tables2id[1] = table11.ids;
e2c2iter.Reset(table11);
                if(!e2c2iter.MoveNext()){return;}
                // The second-set index list is rented with count two to match its two tables, and
                // it is released with the same count.
                int[][] bufE1Cs = queryExecutor.GetIdxBufferList(1);int[][] bufE2Cs = queryExecutor.GetIdxBufferList(2);
                ulong[] bufE1 = queryExecutor.GetIDBuffer();ulong[] bufE2 = queryExecutor.GetIDBuffer();
                try
{
                int elE1 = QueryExecutor.GatherEntity(bufE1, bufE1Cs, tables1id, e1iter);int elE2 = QueryExecutor.GatherEntity(bufE2, bufE2Cs, tables2id, e2iter);

                if (elE1 + elE2 > 0)
                {
                  ulong[] joinEntsBuf2 = queryExecutor.GetIDBuffer();
                  int[] bufJoin2 = queryExecutor.GetIdxBuffer();int[] bufJoin3 = queryExecutor.GetIdxBuffer();int[,] bufJoinIdx = queryExecutor.GetJoinIdxBuffer();int[,] finalReferences2 = queryExecutor.GetJoinIdxBuffer();try
{
                                  for (int n = 0; n < elE1; ++n)
                    bufJoinIdx[n, 0] = n;

                  // The join key is again the first entity's id from table1.ids.
                  queryExecutor.FillIDReferences(joinEntsBuf2, elE1, bufJoinIdx, finalReferences2, 0, table1.ids,bufE1Cs[0], 1);

                  int matches3 = QueryExecutor.Join(joinEntsBuf2, elE1, bufE2, elE2, bufJoin2, bufJoin3);

                  for (int n = 0; n < matches3; ++n)
                  {
                    int id = bufJoin2[n];
                    int refIdx = finalReferences2[id, 0];int rid = bufJoin3[n];
                    // The same rid indexes both second-set row lists, so table5 and table11
                    // entries passed together belong to one entity.
                    f(bufE1[refIdx], ref table1.data[bufE1Cs[0][refIdx]], bufE2[rid], ref table5.data[bufE2Cs[0][rid]], ref table11.data[bufE2Cs[1][rid]]);
                  }}catch (QueryExecutor.HandledException){throw;}
                  catch (System.Exception e)
                  {
                    queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                  }
                  finally
                  {
                    queryExecutor.ReleaseJoinIdxBuffer(finalReferences2);
queryExecutor.ReleaseJoinIdxBuffer(bufJoinIdx);
queryExecutor.ReleaseIdxBuffer(bufJoin3);
queryExecutor.ReleaseIdxBuffer(bufJoin2);
queryExecutor.ReleaseIDBuffer(joinEntsBuf2);
}
                }
                }catch (QueryExecutor.HandledException){throw;}
                catch (System.Exception e)
                {
                  queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                }finally{
queryExecutor.ReleaseIDBuffer(bufE2);
queryExecutor.ReleaseIDBuffer(bufE1);
// The count of two here must stay in step with GetIdxBufferList(2) above.
queryExecutor.ReleaseIdxBufferList(bufE2Cs, 2);
queryExecutor.ReleaseIdxBufferList(bufE1Cs, 1);
}
              }
              /// <summary>
              /// The callback receives the first-set component and both second-set components by
              /// ref.
              /// </summary>
              public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
            }
          }
        }
        
        public partial class Entity2JoinTo1By1<TS2> where TS2:new()
        {
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c;
          /// <summary>
          /// key turns a first-set component into the ulong matched against second-set entity ids.
          /// joinTable is kept only as a field on this node.
          /// </summary>
          public Func<TS1, Table<E1C1>> joinTable; public Func<E1C1, ulong> key;
          public Entity2JoinTo1By1(Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c, Func<TS1, Table<E1C1>> joinTable, Func<E1C1, ulong> key)
          {
            this.e1c = e1c; this.joinTable = joinTable;this.key = key;
          }
          /// <summary>
          /// Selects two second-set tables whose shared entities are matched against the computed
          /// key.
          /// </summary>
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2>.E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(Func<TS2,Table<E2C1>> table1, Func<TS2,Table<E2C2>> table2) where E2C1:IComponent, new()
         where E2C2:IComponent, new()
          {
            return new E2Components2cc<E2C1, E2C2>(this, table1, table2);
          }
          public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2,Table<E2C1>> table1)where E2C1:IComponent, new()
          
          {
            return new E2Components1c<E2C1>(this, table1);
          }
          public partial class E2Components2cc<E2C1, E2C2> where E2C1:IComponent, new()
         where E2C2:IComponent, new()
          {
            /// <summary>
            /// Back-reference used by Prepared to reach the first-set node and the key function.
            /// </summary>
            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2> parent;
            public Func<TS2,Table<E2C1>> table1;public Func<TS2,Table<E2C2>> table2;
            public E2Components2cc(Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2> parent, Func<TS2,Table<E2C1>> table1,Func<TS2,Table<E2C2>> table2)
            {
              this.parent = parent; this.table1 = table1;this.table2 = table2;
            }

            /// <summary>
            /// The Prepared holds this node, so it reads parent.key on every Exec.
            /// </summary>
            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2>.E2Components2cc<E2C1,E2C2>.Prepared Prepare(QueryExecutor queryExecutor)
            {
              return new Prepared(queryExecutor, this);
            }

            public partial class Prepared
            {
              public QueryExecutor queryExecutor;
              public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2>.E2Components2cc<E2C1,E2C2> e2c;
              IEnumerator<int>[] e1iter;
              ulong[][] tables1id;FilteredTimeIndexEnumerator<E1C1> e1c1iter;
              IEnumerator<int>[] e2iter;
              ulong[][] tables2id;IndexEnumerator<E2C1> e2c1iter;IndexEnumerator<E2C2> e2c2iter;
              /// <summary>
              /// Wiring matches the ByID two-table variant; only the key source used in Exec
              /// differs.
              /// </summary>
              public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2>.E2Components2cc<E2C1,E2C2> e2c)
              {
                this.queryExecutor = queryExecutor;
                this.e2c = e2c;
                Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = e2c.parent.e1c;
                e1iter = new IEnumerator<int>[1];tables1id = new ulong[1][];
e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1c.filter1);e1iter[0] = e1c1iter;
                e2iter = new IEnumerator<int>[2];tables2id = new ulong[2][];
e2c1iter = new IndexEnumerator<E2C1>();e2iter[0] = e2c1iter;
e2c2iter = new IndexEnumerator<E2C2>();e2iter[1] = e2c2iter;
              }

              /// <summary>
              /// Differs from the ByID variant only in how join keys are produced.
              /// </summary>
              public void Exec(TS1 ts1, TS2 ts2, int time, Processor f)
              {
                Entity1JoinTo0By0<TS1>.E1Components1t<E1C1> e1c = e2c.parent.e1c;
                // table3 is the first-set table here; its rows feed both the callback and the key
                // function.
                Table<E1C1> table3 = e1c.table1(ts1);tables1id[0] = table3.ids;
e1c1iter.Reset(table3,time);
                if(!e1c1iter.MoveNext()){return;}
                Table<E2C1> table5 = e2c.table1(ts2);tables2id[0] = table5.ids;
e2c1iter.Reset(table5);
                if(!e2c1iter.MoveNext()){return;}
                Table<E2C2> table6 = e2c.table2(ts2);tables2id[1] = table6.ids;
e2c2iter.Reset(table6);
                if(!e2c2iter.MoveNext()){return;}
                // The gather buffers are rented with counts one and two and released with the same
                // counts.
                int[][] bufE1Cs = queryExecutor.GetIdxBufferList(1);int[][] bufE2Cs = queryExecutor.GetIdxBufferList(2);
                ulong[] bufE1 = queryExecutor.GetIDBuffer();ulong[] bufE2 = queryExecutor.GetIDBuffer();
                try
{
                int elE1 = QueryExecutor.GatherEntity(bufE1, bufE1Cs, tables1id, e1iter);int elE2 = QueryExecutor.GatherEntity(bufE2, bufE2Cs, tables2id, e2iter);

                if (elE1 + elE2 > 0)
                {
                  ulong[] joinEntsBuf2 = queryExecutor.GetIDBuffer();
                  int[] bufJoin2 = queryExecutor.GetIdxBuffer();int[] bufJoin3 = queryExecutor.GetIdxBuffer();int[,] bufJoinIdx = queryExecutor.GetJoinIdxBuffer();int[,] finalReferences2 = queryExecutor.GetJoinIdxBuffer();try
{
                                                                          for (int n = 0; n < elE1; ++n)
                    bufJoinIdx[n, 0] = n;

                  // Each join key is key applied to the table3.data row at bufE1Cs[0], so the
                  // match target is an entity id stored inside a first-set component rather than
                  // that entity's own id.
                  queryExecutor.FillReferences<E1C1>(joinEntsBuf2, elE1, bufJoinIdx, finalReferences2, 0, table3.data, bufE1Cs[0], e2c.parent.key, 1);

                  // Matches the computed keys against gathered second-set ids; several first-set
                  // rows with the same key can each match the same second-set entity.
                  int matches3 = QueryExecutor.Join(joinEntsBuf2, elE1, bufE2, elE2, bufJoin2, bufJoin3);

                  for (int n = 0; n < matches3; ++n)
                  {
                    int id = bufJoin2[n];
                    int refIdx = finalReferences2[id, 0];int rid = bufJoin3[n];
                    // Passes the first-set component and both second-set components by ref for
                    // each matched pair.
                    f(bufE1[refIdx], ref table3.data[bufE1Cs[0][refIdx]], bufE2[rid], ref table5.data[bufE2Cs[0][rid]], ref table6.data[bufE2Cs[1][rid]]);
                  }}catch (QueryExecutor.HandledException){throw;}
                  catch (System.Exception e)
                  {
                    queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                  }
                  finally
                  {
                    queryExecutor.ReleaseJoinIdxBuffer(finalReferences2);
queryExecutor.ReleaseJoinIdxBuffer(bufJoinIdx);
queryExecutor.ReleaseIdxBuffer(bufJoin3);
queryExecutor.ReleaseIdxBuffer(bufJoin2);
queryExecutor.ReleaseIDBuffer(joinEntsBuf2);
}
                }
                }catch (QueryExecutor.HandledException){throw;}
                catch (System.Exception e)
                {
                  // Reports a failure once and wraps it, as in the other Exec methods.
                  queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                }finally{
queryExecutor.ReleaseIDBuffer(bufE2);
queryExecutor.ReleaseIDBuffer(bufE1);
queryExecutor.ReleaseIdxBufferList(bufE2Cs, 2);
queryExecutor.ReleaseIdxBufferList(bufE1Cs, 1);
}
              }
            }
            
            /// <summary>
            /// Extends the chain with a third entity set whose join key is computed from each E2C2
            /// component by key.
            /// </summary>
            public Entity1JoinTo0By0<TS1>.E1Components1t<E1C1>.Entity2JoinTo1By1<TS2>.E2Components2cc<E2C1, E2C2>.Entity3JoinTo2By2<TS3> Join<TS3>(Func<TS2,Table<E2C2>> joinTable, Func<E2C2, ulong> key) where TS3:new()
            {
              return new E2Components2cc<E2C1, E2C2>.Entity3JoinTo2By2<TS3>(this, joinTable, key);
            }
            
          }
          
        }
        
      }

      public partial class E1Components1f<E1C1> where E1C1:IComponent, new()
      {
        public partial class Entity2JoinTo1By1<TS2> where TS2:new()
        {
          public partial class E2Components1f<E2C1> where E2C1:IComponent, new()
          {
            /// <summary>
            /// Prepared form of a query whose first-set and second-set tables both use plain
            /// filters with no time argument, joined by a key computed from the first-set
            /// component.
            /// </summary>
            public class Prepared
            {
              public QueryExecutor queryExecutor;
              public Entity1JoinTo0By0<TS1>.E1Components1f<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1f<E2C1> e2c;
              IEnumerator<int>[] e1iter;
              ulong[][] tables1id;FilteredIndexEnumerator<E1C1> e1c1iter;
              IEnumerator<int>[] e2iter;
              ulong[][] tables2id;FilteredIndexEnumerator<E2C1> e2c1iter;
              public Prepared(QueryExecutor queryExecutor, Entity1JoinTo0By0<TS1>.E1Components1f<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1f<E2C1> e2c)
              {
                this.queryExecutor = queryExecutor;
                this.e2c = e2c;
                Entity1JoinTo0By0<TS1>.E1Components1f<E1C1> e1c = e2c.parent.e1c;
                e1iter = new IEnumerator<int>[1];tables1id = new ulong[1][];
// Uses the first-set node's filter1 on a FilteredIndexEnumerator, which is reset without a time
// value.
e1c1iter = new FilteredIndexEnumerator<E1C1>(e1c.filter1);e1iter[0] = e1c1iter;
                e2iter = new IEnumerator<int>[1];tables2id = new ulong[1][];
// The second set has its own filter, so rows rejected here never take part in the join.
e2c1iter = new FilteredIndexEnumerator<E2C1>(e2c.filter1);e2iter[0] = e2c1iter;
              }

              /// <summary>
              /// No time parameter, since neither enumerator is time-based.
              /// </summary>
              public void Exec(TS1 ts1, TS2 ts2, Processor f)
              {
                Entity1JoinTo0By0<TS1>.E1Components1f<E1C1> e1c = e2c.parent.e1c;
                Table<E1C1> table1 = e1c.table1(ts1);tables1id[0] = table1.ids;
e1c1iter.Reset(table1);
                // Returns before renting buffers when no first-set row passes its filter.
                if(!e1c1iter.MoveNext()){return;}
                Table<E2C1> table2 = e2c.table1(ts2);tables2id[0] = table2.ids;
e2c1iter.Reset(table2);
                // Returns when no second-set row passes its filter.
                if(!e2c1iter.MoveNext()){return;}
                int[][] bufE1Cs = queryExecutor.GetIdxBufferList(1);int[][] bufE2Cs = queryExecutor.GetIdxBufferList(1);
                ulong[] bufE1 = queryExecutor.GetIDBuffer();ulong[] bufE2 = queryExecutor.GetIDBuffer();
                try
{
                int elE1 = QueryExecutor.GatherEntity(bufE1, bufE1Cs, tables1id, e1iter);int elE2 = QueryExecutor.GatherEntity(bufE2, bufE2Cs, tables2id, e2iter);

                if (elE1 + elE2 > 0)
                {
                  ulong[] joinEntsBuf2 = queryExecutor.GetIDBuffer();
                  int[] bufJoin2 = queryExecutor.GetIdxBuffer();int[] bufJoin3 = queryExecutor.GetIdxBuffer();int[,] bufJoinIdx = queryExecutor.GetJoinIdxBuffer();int[,] finalReferences2 = queryExecutor.GetJoinIdxBuffer();try
{
                  for (int n = 0; n < elE1; ++n)
                    bufJoinIdx[n, 0] = n;

                  // The key function from the join node maps each gathered first-set component to
                  // the id looked up on the second side.
                  queryExecutor.FillReferences<E1C1>(joinEntsBuf2, elE1, bufJoinIdx, finalReferences2, 0, table1.data, bufE1Cs[0], e2c.parent.key, 1);

                  // matches3 counts the pairs; each is resolved through finalReferences2 and
                  // bufJoin3 as in the other variants.
                  int matches3 = QueryExecutor.Join(joinEntsBuf2, elE1, bufE2, elE2, bufJoin2, bufJoin3);

                  for (int n = 0; n < matches3; ++n)
                  {
                    int id = bufJoin2[n];
                    int refIdx = finalReferences2[id, 0];int rid = bufJoin3[n];
                    // Both components are handed out by ref through their stored row indices.
                    f(bufE1[refIdx], ref table1.data[bufE1Cs[0][refIdx]], bufE2[rid], ref table2.data[bufE2Cs[0][rid]]);
                  }}catch (QueryExecutor.HandledException){throw;}
                  catch (System.Exception e)
                  {
                    // Reports the failure once to the executor and wraps it so the outer handler
                    // passes it through.
                    queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                  }
                  finally
                  {
                    queryExecutor.ReleaseJoinIdxBuffer(finalReferences2);
queryExecutor.ReleaseJoinIdxBuffer(bufJoinIdx);
queryExecutor.ReleaseIdxBuffer(bufJoin3);
queryExecutor.ReleaseIdxBuffer(bufJoin2);
queryExecutor.ReleaseIDBuffer(joinEntsBuf2);
}
                }
                }catch (QueryExecutor.HandledException){throw;}
                catch (System.Exception e)
                {
                  // The outer handler follows the same single-report rule before the finally
                  // returns the gather buffers.
                  queryExecutor.HandleException(e);throw new QueryExecutor.HandledException(e);
                }finally{
queryExecutor.ReleaseIDBuffer(bufE2);
queryExecutor.ReleaseIDBuffer(bufE1);
queryExecutor.ReleaseIdxBufferList(bufE2Cs, 1);
queryExecutor.ReleaseIdxBufferList(bufE1Cs, 1);
}
              }
              /// <summary>
              /// Callback signature for this query: first id and component, then second id and
              /// component, both by ref.
              /// </summary>
              public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);
            }
          }
        }
      }
      
    }
    
  }
  
}
