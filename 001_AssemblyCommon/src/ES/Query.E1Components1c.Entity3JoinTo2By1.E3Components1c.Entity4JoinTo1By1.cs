/*
 * Runs joins across four entities over component tables. Chained builder stages each keep a link
 * to the previous stage, a selector that picks an entity's table from a caller-supplied source,
 * and the key function used to join the next entity; Prepare turns the last stage into a Prepared
 * object that owns reusable enumerators. Exec resolves all four tables, returns early if any is
 * empty, gathers ids and row positions into pooled buffers, then joins stage by stage by computing
 * one key per row and passing those keys with the next entity's ids to QueryExecutor.Join. Each
 * final combination goes to a Processor callback with refs into the tables' data arrays, and every
 * rented buffer is returned in a finally block. Two four-entity variants appear: entity 4 keyed
 * from entity 3's component, or from entity 1's component; a fifth-entity stage is also started.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ES
{
    public partial class Query
    {
        public partial class Entity1JoinTo0By0<TS1> where TS1 : new()
        {
            public partial class E1Components1c<E1C1> where E1C1 : IComponent, new()
            {
                public partial class Entity2JoinTo1By1<TS2> where TS2 : new()
                {
                    public partial class E2Components1c<E2C1> where E2C1 : IComponent, new()
                    {
                        public partial class Entity3JoinTo2By1<TS3> where TS3 : new()
                        {
                            public partial class E3Components1c<E3C1> where E3C1 : IComponent, new()
                            {
                                public partial class Entity4JoinTo3By1<TS4> where TS4 : new()
                                {
                                    public partial class E4Components1c<E4C1> where E4C1 : IComponent, new()
                                    {
                                        public partial class Prepared
                                        {
                                            /// <summary>
                                            /// Receives one joined row: for each of the four
                                            /// entities, its id and a ref to its component inside
                                            /// that table's data array, so writes through the ref
                                            /// change the stored component in place rather than a
                                            /// copy.
                                            /// </summary>
                                            public delegate void Processor(ulong e1id,ref E1C1 e1c1,ulong e2id,ref E2C1 e2c1,ulong e3id,ref E3C1 e3c1,ulong e4id,ref E4C1 e4c1);
                                            /// <summary>
                                            /// Runs the prepared query once for the four table
                                            /// sources. f is called synchronously for each result
                                            /// row before Exec returns; an exception from f or from
                                            /// the join is reported once through
                                            /// queryExecutor.HandleException and rethrown as
                                            /// HandledException.
                                            /// </summary>
                                            public void Exec(TS1 ts1,TS2 ts2,TS3 ts3,TS4 ts4,Processor f)
                                            {
                                                // Walks up the builder chain from e4c to reach the
                                                // stages of entities 3, 2 and 1, whose table
                                                // selectors and key functions are needed below.
                                                var e3c=e4c.parent.e3c;
                                                var e2c=e3c.parent.e2c;
                                                var e1c=e2c.parent.e1c;
                                                // Resolves entity 1's table from its source and puts
                                                // its ids array in the only slot of tables1id, the
                                                // form GatherEntity takes.
                                                var table1=e1c.table1(ts1);
                                                tables1id[0]=table1.ids;
                                                // e1c1iter is the same object as e1iter[0], so after
                                                // this Reset and MoveNext the enumerator
                                                // GatherEntity receives is already on its first
                                                // element; if there is none, Exec returns before any
                                                // pooled buffer is rented, so nothing needs
                                                // releasing.
                                                e1c1iter.Reset(table1);
                                                if(!e1c1iter.MoveNext())
                                                    return;

                                                // Same check for entity 2: an empty second table
                                                // ends the query with no callback.
                                                var table2=e2c.table1(ts2);
                                                tables2id[0]=table2.ids;
                                                e2c1iter.Reset(table2);
                                                if(!e2c1iter.MoveNext())
                                                    return;

                                                // Same check for entity 3's table.
                                                var table3=e3c.table1(ts3);
                                                tables3id[0]=table3.ids;
                                                e3c1iter.Reset(table3);
                                                if(!e3c1iter.MoveNext())
                                                    return;

                                                // Same check for entity 4's table, the last one
                                                // resolved before buffers are rented.
                                                var table4=e4c.table1(ts4);
                                                tables4id[0]=table4.ids;
                                                e4c1iter.Reset(table4);
                                                if(!e4c1iter.MoveNext())
                                                    return;

                                                // Rents one index-buffer list per entity, sized for
                                                // one table each, and one id buffer per entity; all
                                                // eight are returned in the outer finally in reverse
                                                // order of renting.
                                                var idxs1lst=queryExecutor.GetIdxBufferList(1);
                                                var idxs2lst=queryExecutor.GetIdxBufferList(1);
                                                var idxs3lst=queryExecutor.GetIdxBufferList(1);
                                                var idxs4lst=queryExecutor.GetIdxBufferList(1);
                                                var ids1=queryExecutor.GetIDBuffer();
                                                var ids2=queryExecutor.GetIDBuffer();
                                                var ids3=queryExecutor.GetIDBuffer();
                                                var ids4=queryExecutor.GetIDBuffer();
                                                // The catch clauses rethrow HandledException
                                                // untouched so an error already reported by an inner
                                                // handler, or by a nested query, is not reported
                                                // again; any other exception is reported and
                                                // wrapped. The finally returns the buffers on every
                                                // path.
                                                try{try
                                                {
                                                    // Each count is the length of the filled prefix of
                                                    // its buffers; the callback treats ids1[k] as an
                                                    // entity id and idxs1lst[0][k] as that entity's row
                                                    // in table1.data, so the two must stay aligned
                                                    // position by position.
                                                    var count1=QueryExecutor.GatherEntity(ids1,idxs1lst,tables1id,e1iter);
                                                    var count2=QueryExecutor.GatherEntity(ids2,idxs2lst,tables2id,e2iter);
                                                    var count3=QueryExecutor.GatherEntity(ids3,idxs3lst,tables3id,e3iter);
                                                    var count4=QueryExecutor.GatherEntity(ids4,idxs4lst,tables4id,e4iter);
                                                    // The join stage, and the five extra buffers it
                                                    // rents, are skipped only when all four counts are
                                                    // zero.
                                                    if((count1+count2+count3+count4)>0)
                                                    {
                                                        // ids holds one key per current row, joincnt1 and
                                                        // joincnt2 receive Join's paired positions, and
                                                        // joinidxs and joinidxs2 are two-dimensional row
                                                        // tables whose column c holds a position into entity
                                                        // c+1's gathered buffers.
                                                        var ids=queryExecutor.GetIDBuffer();
                                                        var joincnt1=queryExecutor.GetIdxBuffer();
                                                        var joincnt2=queryExecutor.GetIdxBuffer();
                                                        var joinidxs=queryExecutor.GetJoinIdxBuffer();
                                                        var joinidxs2=queryExecutor.GetJoinIdxBuffer();
                                                        try{try
                                                        {
                                                            // Seeds the row table: row i has one column holding
                                                            // position i of ids1, so every gathered entity 1
                                                            // starts as a candidate.
                                                            for(int i=0;i<count1;i++)
                                                            {
                                                                joinidxs[i,0]=i;
                                                            }
                                                            // Passes the rows in column 0, table1.data with
                                                            // idxs1lst[0], and the key function held by entity
                                                            // 2's join stage; ids is then used as Join's left
                                                            // side and rows are read back from joinidxs2, so
                                                            // this call is what fills both. The final 1 is the
                                                            // number of columns in use.
                                                            queryExecutor.FillReferences<E1C1>(ids,count1,joinidxs,joinidxs2,0,table1.data,idxs1lst[0],e2c.parent.key,1);
                                                            // Returns the number of matched pairs; the loop
                                                            // below uses joincnt1[i] as a row of joinidxs2 and
                                                            // joincnt2[i] as a position in ids2.
                                                            var icount1=QueryExecutor.Join(ids,count1,ids2,count2,joincnt1,joincnt2);
                                                            // Rebuilds joinidxs from the matched rows and adds a
                                                            // column for entity 2. Example: with joincnt1 =
                                                            // [2,0] and joincnt2 = [5,1], row 0 becomes
                                                            // [joinidxs2[2,0], 5] and row 1 becomes
                                                            // [joinidxs2[0,0], 1]; a row number repeated in
                                                            // joincnt1 is copied once per repeat.
                                                            for(int i=0;i<icount1;i++)
                                                            {
                                                                var cidx1=joincnt1[i];
                                                                joinidxs[i,0]=joinidxs2[cidx1,0];
                                                                joinidxs[i,1]=joincnt2[i];
                                                            }
                                                            // Second stage: keys for entity 3 come from entity
                                                            // 2's component, reached through column 1 and
                                                            // idxs2lst[0], using the key function of entity 3's
                                                            // join stage; the final argument is now 2 for two
                                                            // columns.
                                                            queryExecutor.FillReferences<E2C1>(ids,icount1,joinidxs,joinidxs2,1,table2.data,idxs2lst[0],e3c.parent.key,2);
                                                            // Matches the second-stage keys against entity 3's
                                                            // gathered ids, reusing joincnt1 and joincnt2, whose
                                                            // previous contents were already consumed.
                                                            var icount2=QueryExecutor.Join(ids,icount1,ids3,count3,joincnt1,joincnt2);
                                                            // Copies both existing columns of each matched row
                                                            // and appends entity 3's position, keeping column
                                                            // order entity 1, 2, 3.
                                                            for(int i=0;i<icount2;i++)
                                                            {
                                                                var cidx1=joincnt1[i];
                                                                joinidxs[i,0]=joinidxs2[cidx1,0];
                                                                joinidxs[i,1]=joinidxs2[cidx1,1];
                                                                joinidxs[i,2]=joincnt2[i];
                                                            }
                                                            // In this variant entity 4 is keyed from entity 3's
                                                            // component through column 2 and idxs3lst[0]; three
                                                            // columns are in use.
                                                            queryExecutor.FillReferences<E3C1>(ids,icount2,joinidxs,joinidxs2,2,table3.data,idxs3lst[0],e4c.parent.key,3);
                                                            // No further row table is built after this last
                                                            // join: the loop below reads joinidxs2 and joincnt2
                                                            // directly.
                                                            var icount3=QueryExecutor.Join(ids,icount2,ids4,count4,joincnt1,joincnt2);
                                                            for(int i=0;i<icount3;i++)
                                                            {
                                                                // The three stored columns give positions for
                                                                // entities 1 to 3, and joincnt2 gives entity 4's
                                                                // position in ids4.
                                                                var cidx1=joincnt1[i];
                                                                var cidx1i1=joinidxs2[cidx1,0];
                                                                var cidx1i2=joinidxs2[cidx1,1];
                                                                var cidx1i3=joinidxs2[cidx1,2];
                                                                var cidx2=joincnt2[i];
                                                                // Each position indexes the entity's id buffer
                                                                // directly and, through its index list, the row in
                                                                // the table data passed by ref. f runs inside the
                                                                // try, so its exceptions are reported and wrapped
                                                                // like join errors and the buffers are still
                                                                // released.
                                                                f(ids1[cidx1i1],ref table1.data[idxs1lst[0][cidx1i1]],ids2[cidx1i2],ref table2.data[idxs2lst[0][cidx1i2]],ids3[cidx1i3],ref table3.data[idxs3lst[0][cidx1i3]],ids4[cidx2],ref table4.data[idxs4lst[0][cidx2]]);
                                                            }
                                                        }catch(QueryExecutor.HandledException){throw;}catch(Exception ex){queryExecutor.HandleException(ex);throw new QueryExecutor.HandledException(ex);}}
                                                        finally
                                                        {
                                                            // Releases the join-stage buffers in reverse order
                                                            // of renting, on success and on exception alike.
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinidxs2);
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinidxs);
                                                            queryExecutor.ReleaseIdxBuffer(joincnt2);
                                                            queryExecutor.ReleaseIdxBuffer(joincnt1);
                                                            queryExecutor.ReleaseIDBuffer(ids);
                                                        }
                                                    }
                                                }catch(QueryExecutor.HandledException){throw;}catch(Exception ex){queryExecutor.HandleException(ex);throw new QueryExecutor.HandledException(ex);}}
                                                finally
                                                {
                                                    // Returns the per-entity id buffers, then the index
                                                    // lists with the same size 1 they were rented with.
                                                    queryExecutor.ReleaseIDBuffer(ids4);
                                                    queryExecutor.ReleaseIDBuffer(ids3);
                                                    queryExecutor.ReleaseIDBuffer(ids2);
                                                    queryExecutor.ReleaseIDBuffer(ids1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs4lst,1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs3lst,1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs2lst,1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs1lst,1);
                                                }
                                            }
                                        }
                                    }
                                }
                                public partial class Entity4JoinTo1By1<TS4> where TS4 : new()
                                {
                                    /// <summary>
                                    /// Entity 3's component stage that this join stage extends;
                                    /// Prepared reaches entities 2 and 1 through its parent links.
                                    /// </summary>
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c;
                                    /// <summary>
                                    /// Selector from the first source to entity 1's table, stored
                                    /// with the key function.
                                    /// </summary>
                                    public Func<TS1,Table<E1C1>> joinTable;
                                    /// <summary>
                                    /// Reads the join key from entity 1's component; the
                                    /// four-entity Exec applies it to each row's entity 1 when
                                    /// matching entity 4's ids.
                                    /// </summary>
                                    public Func<E1C1,ulong> key;
                                    /// <summary>
                                    /// Only stores its arguments; tables are resolved later, once
                                    /// per Exec.
                                    /// </summary>
                                    public Entity4JoinTo1By1(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1> e3c,Func<TS1,Table<E1C1>> joinTable,Func<E1C1,ulong> key){this.e3c=e3c;this.joinTable=joinTable;this.key=key;}
                                    public partial class E4Components1c<E4C1> where E4C1 : IComponent, new()
                                    {
                                        /// <summary>
                                        /// Join stage this component stage belongs to; its key is
                                        /// what Exec uses to match entity 4.
                                        /// </summary>
                                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4> parent;
                                        /// <summary>
                                        /// Selects entity 4's component table from the fourth
                                        /// source; Exec calls it once per run.
                                        /// </summary>
                                        public Func<TS4,Table<E4C1>> table1;
                                        public E4Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4> parent,Func<TS4,Table<E4C1>> table1){this.parent=parent;this.table1=table1;}
                                        /// <summary>
                                        /// Continues the chain with a fifth entity joined by a key
                                        /// read from entity 4's component.
                                        /// </summary>
                                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5> Join<TS5>(Func<TS4,Table<E4C1>> joinTable,Func<E4C1,ulong> key) where TS5 : new()
                                            {return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>(this,joinTable,key);}
                                        public partial class Prepared
                                        {
                                            /// <summary>
                                            /// Pool for all temporary buffers and the reporter for
                                            /// exceptions raised during Exec.
                                            /// </summary>
                                            public QueryExecutor queryExecutor;
                                            /// <summary>
                                            /// Last builder stage; the constructor and Exec walk
                                            /// its parent links to reach entities 3, 2 and 1.
                                            /// </summary>
                                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> e4c;
                                            /// <summary>
                                            /// One-element enumerator array handed to GatherEntity
                                            /// for entity 1; its element is the same
                                            /// IndexEnumerator as e1c1iter.
                                            /// </summary>
                                            private IEnumerator<int>[] e1iter;
                                            /// <summary>
                                            /// One slot per component table of entity 1; Exec
                                            /// stores table1.ids here before gathering.
                                            /// </summary>
                                            private ulong[][] tables1id;
                                            /// <summary>
                                            /// Typed view of e1iter[0], kept so Exec can call Reset
                                            /// with a Table&lt;E1C1&gt; without a cast on each run.
                                            /// </summary>
                                            private IndexEnumerator<E1C1> e1c1iter;
                                            /// <summary>
                                            /// Entities 2, 3 and 4 repeat the same triple of
                                            /// enumerator array, id-array slot and typed
                                            /// enumerator.
                                            /// </summary>
                                            private IEnumerator<int>[] e2iter;
                                            private ulong[][] tables2id;
                                            private IndexEnumerator<E2C1> e2c1iter;
                                            private IEnumerator<int>[] e3iter;
                                            private ulong[][] tables3id;
                                            private IndexEnumerator<E3C1> e3c1iter;
                                            private IEnumerator<int>[] e4iter;
                                            private ulong[][] tables4id;
                                            private IndexEnumerator<E4C1> e4c1iter;
                                            /// <summary>
                                            /// Same row shape as the entity-3-keyed variant: id and
                                            /// component ref for each of the four entities, in
                                            /// order.
                                            /// </summary>
                                            public delegate void Processor(ulong e1id,ref E1C1 e1c1,ulong e2id,ref E2C1 e2c1,ulong e3id,ref E3C1 e3c1,ulong e4id,ref E4C1 e4c1);
                                            /// <summary>
                                            /// Allocates the enumerators and one-slot arrays once
                                            /// so repeated Exec calls reuse them; Exec overwrites
                                            /// their contents, so one Prepared instance serves one
                                            /// Exec at a time.
                                            /// </summary>
                                            public Prepared(QueryExecutor queryExecutor,Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> e4c)
                                            {
                                                this.queryExecutor=queryExecutor;
                                                this.e4c=e4c;
                                                var e3c=e4c.parent.e3c;
                                                var e2c=e3c.parent.e2c;
                                                var e1c=e2c.parent.e1c;
                                                // Each entity here has one component table, so each
                                                // array has length 1 and the typed field is a cast
                                                // of its only element.
                                                e1iter=new IEnumerator<int>[1]{new IndexEnumerator<E1C1>()};
                                                e1c1iter=(IndexEnumerator<E1C1>)e1iter[0];
                                                tables1id=new ulong[1][];
                                                e2iter=new IEnumerator<int>[1]{new IndexEnumerator<E2C1>()};
                                                e2c1iter=(IndexEnumerator<E2C1>)e2iter[0];
                                                tables2id=new ulong[1][];
                                                e3iter=new IEnumerator<int>[1]{new IndexEnumerator<E3C1>()};
                                                e3c1iter=(IndexEnumerator<E3C1>)e3iter[0];
                                                tables3id=new ulong[1][];
                                                e4iter=new IEnumerator<int>[1]{new IndexEnumerator<E4C1>()};
                                                e4c1iter=(IndexEnumerator<E4C1>)e4iter[0];
                                                tables4id=new ulong[1][];
                                            }
                                            /// <summary>
                                            /// Same flow as the entity-3-keyed Exec, except that
                                            /// entity 4 is matched on a key read from entity 1's
                                            /// component.
                                            /// </summary>
                                            public void Exec(TS1 ts1,TS2 ts2,TS3 ts3,TS4 ts4,Processor f)
                                            {
                                                var e3c=e4c.parent.e3c;
                                                var e2c=e3c.parent.e2c;
                                                var e1c=e2c.parent.e1c;
                                                // An empty table for any of the four entities
                                                // returns early, before pooled buffers are rented.
                                                var table1=e1c.table1(ts1);
                                                tables1id[0]=table1.ids;
                                                e1c1iter.Reset(table1);
                                                if(!e1c1iter.MoveNext())
                                                    return;

                                                var table2=e2c.table1(ts2);
                                                tables2id[0]=table2.ids;
                                                e2c1iter.Reset(table2);
                                                if(!e2c1iter.MoveNext())
                                                    return;

                                                var table3=e3c.table1(ts3);
                                                tables3id[0]=table3.ids;
                                                e3c1iter.Reset(table3);
                                                if(!e3c1iter.MoveNext())
                                                    return;

                                                var table4=e4c.table1(ts4);
                                                tables4id[0]=table4.ids;
                                                e4c1iter.Reset(table4);
                                                if(!e4c1iter.MoveNext())
                                                    return;

                                                // Per-entity index lists sized for one table, and id
                                                // buffers, all returned in the outer finally.
                                                var idxs1lst=queryExecutor.GetIdxBufferList(1);
                                                var idxs2lst=queryExecutor.GetIdxBufferList(1);
                                                var idxs3lst=queryExecutor.GetIdxBufferList(1);
                                                var idxs4lst=queryExecutor.GetIdxBufferList(1);
                                                var ids1=queryExecutor.GetIDBuffer();
                                                var ids2=queryExecutor.GetIDBuffer();
                                                var ids3=queryExecutor.GetIDBuffer();
                                                var ids4=queryExecutor.GetIDBuffer();
                                                try{try
                                                {
                                                    // Gathers ids and row positions for the four
                                                    // entities in order; each count bounds the valid
                                                    // prefix of its buffers.
                                                    var count1=QueryExecutor.GatherEntity(ids1,idxs1lst,tables1id,e1iter);
                                                    var count2=QueryExecutor.GatherEntity(ids2,idxs2lst,tables2id,e2iter);
                                                    var count3=QueryExecutor.GatherEntity(ids3,idxs3lst,tables3id,e3iter);
                                                    var count4=QueryExecutor.GatherEntity(ids4,idxs4lst,tables4id,e4iter);
                                                    // Only all four counts being zero skips the join
                                                    // stage.
                                                    if((count1+count2+count3+count4)>0)
                                                    {
                                                        var ids=queryExecutor.GetIDBuffer();
                                                        var joincnt1=queryExecutor.GetIdxBuffer();
                                                        var joincnt2=queryExecutor.GetIdxBuffer();
                                                        var joinidxs=queryExecutor.GetJoinIdxBuffer();
                                                        var joinidxs2=queryExecutor.GetJoinIdxBuffer();
                                                        try{try
                                                        {
                                                            // Starts with one single-column row per gathered
                                                            // entity 1.
                                                            for(int i=0;i<count1;i++)
                                                            {
                                                                joinidxs[i,0]=i;
                                                            }
                                                            // First-stage keys, read from entity 1's component
                                                            // with entity 2's key function, for one column in
                                                            // use.
                                                            queryExecutor.FillReferences<E1C1>(ids,count1,joinidxs,joinidxs2,0,table1.data,idxs1lst[0],e2c.parent.key,1);
                                                            // Pairs each first-stage key row with positions in
                                                            // ids2; joincnt1 indexes rows of joinidxs2 and
                                                            // joincnt2 indexes ids2.
                                                            var icount1=QueryExecutor.Join(ids,count1,ids2,count2,joincnt1,joincnt2);
                                                            // Widens each matched row with entity 2's position;
                                                            // a row repeated in joincnt1 is copied once per
                                                            // repeat.
                                                            for(int i=0;i<icount1;i++)
                                                            {
                                                                var cidx1=joincnt1[i];
                                                                joinidxs[i,0]=joinidxs2[cidx1,0];
                                                                joinidxs[i,1]=joincnt2[i];
                                                            }
                                                            // Second-stage keys from entity 2's component via
                                                            // column 1, using entity 3's key function.
                                                            queryExecutor.FillReferences<E2C1>(ids,icount1,joinidxs,joinidxs2,1,table2.data,idxs2lst[0],e3c.parent.key,2);
                                                            var icount2=QueryExecutor.Join(ids,icount1,ids3,count3,joincnt1,joincnt2);
                                                            // Keeps columns for entities 1 and 2 and appends
                                                            // entity 3's position from joincnt2.
                                                            for(int i=0;i<icount2;i++)
                                                            {
                                                                var cidx1=joincnt1[i];
                                                                joinidxs[i,0]=joinidxs2[cidx1,0];
                                                                joinidxs[i,1]=joinidxs2[cidx1,1];
                                                                joinidxs[i,2]=joincnt2[i];
                                                            }
                                                            // Unlike the other variant, the third key comes from
                                                            // entity 1: column 0 of each three-column row,
                                                            // looked up through idxs1lst[0] in table1.data, with
                                                            // entity 4's key function over E1C1. The final
                                                            // argument still grows with the column count, 1, 2,
                                                            // 3.
                                                            queryExecutor.FillReferences<E1C1>(ids,icount2,joinidxs,joinidxs2,0,table1.data,idxs1lst[0],e4c.parent.key,3);
                                                            // Last join, against entity 4's ids; the callback
                                                            // loop below reads its results directly.
                                                            var icount3=QueryExecutor.Join(ids,icount2,ids4,count4,joincnt1,joincnt2);
                                                            for(int i=0;i<icount3;i++)
                                                            {
                                                                // Columns 0 to 2 of the matched row give positions
                                                                // for entities 1 to 3, and joincnt2 gives entity 4's
                                                                // position.
                                                                var cidx1=joincnt1[i];
                                                                var cidx1i1=joinidxs2[cidx1,0];
                                                                var cidx1i2=joinidxs2[cidx1,1];
                                                                var cidx1i3=joinidxs2[cidx1,2];
                                                                var cidx2=joincnt2[i];
                                                                // Passes ids and refs into table data, so component
                                                                // changes made by f persist in the tables.
                                                                f(ids1[cidx1i1],ref table1.data[idxs1lst[0][cidx1i1]],ids2[cidx1i2],ref table2.data[idxs2lst[0][cidx1i2]],ids3[cidx1i3],ref table3.data[idxs3lst[0][cidx1i3]],ids4[cidx2],ref table4.data[idxs4lst[0][cidx2]]);
                                                            }
                                                        }catch(QueryExecutor.HandledException){throw;}catch(Exception ex){queryExecutor.HandleException(ex);throw new QueryExecutor.HandledException(ex);}}
                                                        finally
                                                        {
                                                            // Join buffers go back to the pool even if f threw.
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinidxs2);
                                                            queryExecutor.ReleaseJoinIdxBuffer(joinidxs);
                                                            queryExecutor.ReleaseIdxBuffer(joincnt2);
                                                            queryExecutor.ReleaseIdxBuffer(joincnt1);
                                                            queryExecutor.ReleaseIDBuffer(ids);
                                                        }
                                                    }
                                                }catch(QueryExecutor.HandledException){throw;}catch(Exception ex){queryExecutor.HandleException(ex);throw new QueryExecutor.HandledException(ex);}}
                                                finally
                                                {
                                                    // Outer buffers are returned after the join buffers,
                                                    // also on every path.
                                                    queryExecutor.ReleaseIDBuffer(ids4);
                                                    queryExecutor.ReleaseIDBuffer(ids3);
                                                    queryExecutor.ReleaseIDBuffer(ids2);
                                                    queryExecutor.ReleaseIDBuffer(ids1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs4lst,1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs3lst,1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs2lst,1);
                                                    queryExecutor.ReleaseIdxBufferList(idxs1lst,1);
                                                }
                                            }
                                        }
                                        public partial class Entity5JoinTo4By1<TS5> where TS5 : new()
                                        {
                                            /// <summary>
                                            /// Entity 4's component stage that this fifth-entity
                                            /// join extends.
                                            /// </summary>
                                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> e4c;
                                            /// <summary>
                                            /// Selector from the fourth source to entity 4's table,
                                            /// as given to E4Components1c.Join.
                                            /// </summary>
                                            public Func<TS4,Table<E4C1>> joinTable;
                                            /// <summary>
                                            /// Reads from entity 4's component the key that entity
                                            /// 5 is joined on.
                                            /// </summary>
                                            public Func<E4C1,ulong> key;
                                            /// <summary>
                                            /// Only stores its arguments; nothing is resolved until
                                            /// a query runs.
                                            /// </summary>
                                            public Entity5JoinTo4By1(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> e4c,Func<TS4,Table<E4C1>> joinTable,Func<E4C1,ulong> key){this.e4c=e4c;this.joinTable=joinTable;this.key=key;}
                                            public partial class E5Components1c<E5C1> where E5C1 : IComponent, new()
                                            {
                                                /// <summary>
                                                /// Join stage linking entity 5 back to entity 4.
                                                /// </summary>
                                                public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5> parent;
                                                /// <summary>
                                                /// Selects entity 5's component table from the fifth
                                                /// source.
                                                /// </summary>
                                                public Func<TS5,Table<E5C1>> table1;
                                                public E5Components1c(Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5> parent,Func<TS5,Table<E5C1>> table1){this.parent=parent;this.table1=table1;}
                                                public partial class Prepared
                                                {
                                                    /// <summary>
                                                    /// Pool and exception reporter for this five-entity
                                                    /// query.
                                                    /// </summary>
                                                    public QueryExecutor queryExecutor;
                                                    /// <summary>
                                                    /// Last stage of the five-entity chain; the
                                                    /// constructor walks its parent links down to entity
                                                    /// 1.
                                                    /// </summary>
                                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>.E5Components1c<E5C1> e5c;
                                                    /// <summary>
                                                    /// One enumerator array, id-array slot and typed
                                                    /// enumerator per entity, five times, with the same
                                                    /// one-element layout as the four-entity Prepared.
                                                    /// </summary>
                                                    private IEnumerator<int>[] e1iter;
                                                    private ulong[][] tables1id;
                                                    private IndexEnumerator<E1C1> e1c1iter;
                                                    private IEnumerator<int>[] e2iter;
                                                    private ulong[][] tables2id;
                                                    private IndexEnumerator<E2C1> e2c1iter;
                                                    private IEnumerator<int>[] e3iter;
                                                    private ulong[][] tables3id;
                                                    private IndexEnumerator<E3C1> e3c1iter;
                                                    private IEnumerator<int>[] e4iter;
                                                    private ulong[][] tables4id;
                                                    private IndexEnumerator<E4C1> e4c1iter;
                                                    private IEnumerator<int>[] e5iter;
                                                    private ulong[][] tables5id;
                                                    private IndexEnumerator<E5C1> e5c1iter;
                                                    /// <summary>
                                                    /// Allocates the five enumerators and one-slot arrays
                                                    /// once, in entity order, each typed field cast from
                                                    /// its array's only element.
                                                    /// </summary>
                                                    public Prepared(QueryExecutor queryExecutor,Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>.E5Components1c<E5C1> e5c)
                                                    {
                                                        this.queryExecutor=queryExecutor;
                                                        this.e5c=e5c;
                                                        var e4c=e5c.parent.e4c;
                                                        var e3c=e4c.parent.e3c;
                                                        var e2c=e3c.parent.e2c;
                                                        var e1c=e2c.parent.e1c;
                                                        e1iter=new IEnumerator<int>[1]{new IndexEnumerator<E1C1>()};
                                                        e1c1iter=(IndexEnumerator<E1C1>)e1iter[0];
                                                        tables1id=new ulong[1][];
                                                        e2iter=new IEnumerator<int>[1]{new IndexEnumerator<E2C1>()};
                                                        e2c1iter=(IndexEnumerator<E2C1>)e2iter[0];
                                                        tables2id=new ulong[1][];
                                                        e3iter=new IEnumerator<int>[1]{new IndexEnumerator<E3C1>()};
                                                        e3c1iter=(IndexEnumerator<E3C1>)e3iter[0];
                                                        tables3id=new ulong[1][];
                                                        e4iter=new IEnumerator<int>[1]{new IndexEnumerator<E4C1>()};
                                                        e4c1iter=(IndexEnumerator<E4C1>)e4iter[0];
                                                        tables4id=new ulong[1][];
                                                        e5iter=new IEnumerator<int>[1]{new IndexEnumerator<E5C1>()};
                                                        e5c1iter=(IndexEnumerator<E5C1>)e5iter[0];
                                                        tables5id=new ulong[1][];
                                                    }
                                                }
                                                /// <summary>
                                                /// Creates a Prepared bound to this stage and the
                                                /// given executor; each call gets its own enumerators
                                                /// and arrays.
                                                /// </summary>
                                                public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>.E5Components1c<E5C1>.Prepared Prepare(QueryExecutor queryExecutor)
                                                    {return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>.E5Components1c<E5C1>.Prepared(queryExecutor,this);}
                                            }

                                            /// <summary>
                                            /// Starts entity 5's component stage with this join
                                            /// stage as parent.
                                            /// </summary>
                                            public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>.E5Components1c<E5C1> Components<E5C1>(Func<TS5,Table<E5C1>> table1) where E5C1 : IComponent, new()
                                            {return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Entity5JoinTo4By1<TS5>.E5Components1c<E5C1>(this,table1);}
                                        }
                                        /// <summary>
                                        /// Creates a four-entity Prepared for this stage; its
                                        /// enumerators are not shared with other Prepared
                                        /// instances.
                                        /// </summary>
                                        public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Prepared Prepare(QueryExecutor queryExecutor)
                                            {return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>.Prepared(queryExecutor,this);}
                                    }

                                    /// <summary>
                                    /// Starts entity 4's component stage with this entity-1-keyed
                                    /// join stage as parent.
                                    /// </summary>
                                    public Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1> Components<E4C1>(Func<TS4,Table<E4C1>> table1) where E4C1 : IComponent, new()
                                    {return new Query.Entity1JoinTo0By0<TS1>.E1Components1c<E1C1>.Entity2JoinTo1By1<TS2>.E2Components1c<E2C1>.Entity3JoinTo2By1<TS3>.E3Components1c<E3C1>.Entity4JoinTo1By1<TS4>.E4Components1c<E4C1>(this,table1);}
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
