/*
 * Runs key-based joins over up to three entities, each read from one or two component tables that
 * the state objects passed to Exec provide. Builder objects chain through parent references: Join
 * stores a table selector and a key function, Components stores the next table selector, and
 * Prepare wraps the node in a Prepared object that holds iterators and id-table arrays across
 * calls. Exec fetches the tables and gathers the entity ids of each entity, the first one through
 * a time-filtered iterator. It then maps components through the key functions and joins the
 * results against the next entity's ids, calling the processor with refs into the component data.
 * Buffers are rented from the QueryExecutor and returned in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ES {
  public partial class Query {
    public partial class Entity1JoinTo0By0<TS1> where TS1 : new () {
      public partial class E1Components1t<E1C1> where E1C1 : IComponent, new () {
        public partial class Entity2JoinTo1By1<TS2> where TS2 : new () {
          public partial class E2Components1c<E2C1> where E2C1 : IComponent, new () {
            /// <summary>
            /// Link to the join node that holds entity 1's builder (parent.e1c) and the key
            /// function applied to entity 1 components; Prepared walks back through it.
            /// </summary>
            public Entity2JoinTo1By1<TS2> parent;
            /// <summary>
            /// Selects entity 2's component table from the state object. Exec calls it again on
            /// every run, so each run reads whatever table the state holds at that moment.
            /// </summary>
            public Func<TS2, Table<E2C1>> table1;
            public E2Components1c (Entity2JoinTo1By1<TS2> parent, Func<TS2, Table<E2C1>> table1) {
              this.parent = parent;
              this.table1 = table1;
            }
            /// <summary>
            /// The Prepared object allocates its iterators and id arrays in its constructor and
            /// reuses them on every Exec call.
            /// </summary>
            public Prepared Prepare (QueryExecutor queryExecutor) {
              return new Prepared (queryExecutor, this);
            }
            /// <summary>
            /// Two-entity executable query. Exec overwrites its iterator and id-array fields, so
            /// concurrent Exec calls on one instance would share that state.
            /// </summary>
            public class Prepared {
              /// <summary>
              /// Called once per matched pair. The refs point at elements of the tables' data, so
              /// writes through them change the stored components.
              /// </summary>
              public delegate void Processor (ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1);
              public QueryExecutor queryExecutor;
              public E2Components1c<E2C1> e2c;
              /// <summary>
              /// Each entity has one iterator slot and one id-array slot per component table.
              /// GatherEntity receives both arrays together, so slot k of each must describe the
              /// same table.
              /// </summary>
              IEnumerator<int>[] e1iter;
              ulong [][] tables1id;
              FilteredTimeIndexEnumerator<E1C1> e1c1iter;
              IEnumerator<int>[] e2iter;
              ulong [][] tables2id;
              IndexEnumerator<E2C1> e2c1iter;
              public Prepared (QueryExecutor queryExecutor, E2Components1c<E2C1> e2c) {
                this.queryExecutor = queryExecutor;
                this.e2c = e2c;
                var e1c = e2c.parent.e1c;
                this.e1iter = new IEnumerator<int>[1];
                this.tables1id = new ulong [1][];
                // Entity 1's iterator is built with the builder's filter1 and is reset with a time
                // value. Entity 2 uses a plain IndexEnumerator.
                this.e1c1iter = new FilteredTimeIndexEnumerator<E1C1> (e1c.filter1);
                this.e1iter [0] = this.e1c1iter;
                this.e2iter = new IEnumerator<int>[1];
                this.tables2id = new ulong [1][];
                this.e2c1iter = new IndexEnumerator<E2C1> ();
                this.e2iter [0] = this.e2c1iter;
              }
              /// <summary>
              /// ts1 and ts2 supply the tables, time goes only to entity 1's filtered iterator, and
              /// f runs once per match. If either iterator has no first element, the method returns
              /// before renting any buffer.
              /// </summary>
              public void Exec (TS1 ts1, TS2 ts2, int time, Processor f) {
                var e1c = e2c.parent.e1c;
                var t1 = e1c.table1 (ts1);
                // The id array is stored in tables1id because GatherEntity reads ids through that
                // array, not through t1.
                tables1id [0] = t1.ids;
                e1c1iter.Reset (t1, time);
                // Early exit: when entity 1 yields nothing, there can be no pairs, so entity 2's
                // table is never fetched.
                if (!e1c1iter.MoveNext ()) return;
                var t2 = this.e2c.table1 (ts2);
                tables2id [0] = t2.ids;
                this.e2c1iter.Reset (t2);
                if (!e2c1iter.MoveNext ()) return;
                // Each lidx list holds one index array per component table, giving positions into
                // that table's data. Each eids buffer receives gathered entity ids. The outer
                // finally releases all of them, and each list is released with the count it was
                // rented with.
                var lidx1 = this.queryExecutor.GetIdxBufferList (1);
                var lidx2 = this.queryExecutor.GetIdxBufferList (1);
                var eids1 = this.queryExecutor.GetIDBuffer ();
                var eids2 = this.queryExecutor.GetIDBuffer ();
                try {
                  // n1 and n2 count the entities gathered. eids1[k] pairs with lidx1[0][k], which
                  // is how a gathered position later becomes a slot in t1.data.
                  var n1 = QueryExecutor.GatherEntity (eids1, lidx1, tables1id, e1iter);
                  var n2 = QueryExecutor.GatherEntity (eids2, lidx2, tables2id, e2iter);
                  // The join buffers are rented, and the join runs, only when something was
                  // gathered. Otherwise control falls through to the outer finally.
                  if (n1 + n2 > 0) {
                    var __eids = this.queryExecutor.GetIDBuffer ();
                    var __idx1 = this.queryExecutor.GetIdxBuffer ();
                    var __idx2 = this.queryExecutor.GetIdxBuffer ();
                    var joinIndex = this.queryExecutor.GetJoinIdxBuffer ();
                    var encoded_source_index = this.queryExecutor.GetJoinIdxBuffer ();
                    try {
                    // Row i of joinIndex starts as the identity mapping for entity 1's gathered
                    // positions. For example, n1 = 3 gives rows 0, 1 and 2 holding 0, 1 and 2 in
                    // column 0.
                    for (var i = 0; i < n1; i++) {
                      joinIndex [i, 0] = i;
                    }
                    // Fills __eids with values that e2c.parent.key derives from entity 1
                    // components, read from t1.data through lidx1[0]. Row j of
                    // encoded_source_index gives the source positions for __eids[j], as the loop
                    // below reads it. Column 0 and width 1 describe the single entity in the chain
                    // so far.
                    this.queryExecutor.FillReferences (__eids, n1, joinIndex, encoded_source_index, 0, t1.data, lidx1 [0], this.e2c.parent.key, 1);
                    // Matches __eids against entity 2's gathered ids. For each of the joinCount21
                    // matches, __idx1 indexes __eids (and so encoded_source_index), and __idx2
                    // indexes eids2.
                    var joinCount21 = QueryExecutor.Join (__eids, n1, eids2, n2, __idx1, __idx2);
                    for (var i = 0; i < joinCount21; i++) {
                      var si1 = __idx1 [i];
                      var ei1 = encoded_source_index [si1, 0];
                      var si2 = __idx2 [i];
                      // Worked example: take __idx1[i] = 4, encoded_source_index[4,0] = 2 and
                      // __idx2[i] = 7. Then f gets eids1[2] with t1.data[lidx1[0][2]], and
                      // eids2[7] with t2.data[lidx2[0][7]].
                      f (eids1 [ei1], ref t1.data [lidx1 [0] [ei1]], eids2 [si2], ref t2.data [lidx2 [0] [si2]]);
                    }
                    } catch (QueryExecutor.HandledException) {
                      // This exception has already been passed to HandleException, so it is
                      // rethrown unchanged and not reported twice.
                      throw;
                    } catch (Exception ex) {
                      // Any other failure, including one thrown from f, is reported to the
                      // executor once. It is then wrapped so the enclosing handlers rethrow it
                      // instead of reporting it again.
                      this.queryExecutor.HandleException (ex);
                      throw new QueryExecutor.HandledException (ex);
                    } finally {
                      // Releases the join buffers in reverse order of renting, whether the loop
                      // finished, f threw or the join failed.
                      this.queryExecutor.ReleaseJoinIdxBuffer (encoded_source_index);
                      this.queryExecutor.ReleaseJoinIdxBuffer (joinIndex);
                      this.queryExecutor.ReleaseIdxBuffer (__idx2);
                      this.queryExecutor.ReleaseIdxBuffer (__idx1);
                      this.queryExecutor.ReleaseIDBuffer (__eids);
                    }
                  }
                } catch (QueryExecutor.HandledException) {
                  throw;
                } catch (Exception ex) {
                  this.queryExecutor.HandleException (ex);
                  throw new QueryExecutor.HandledException (ex);
                } finally {
                  // Returns the gather buffers on every path through the try, including the path
                  // that skips the join.
                  this.queryExecutor.ReleaseIDBuffer (eids2);
                  this.queryExecutor.ReleaseIDBuffer (eids1);
                  this.queryExecutor.ReleaseIdxBufferList (lidx2, 1);
                  this.queryExecutor.ReleaseIdxBufferList (lidx1, 1);
                }
              }
            }
            /// <summary>
            /// Extends the chain to a third entity. It stores entity 2's table selector and the key
            /// that maps an entity 2 component to a ulong, which the three-entity Exec joins
            /// against entity 3's ids.
            /// </summary>
            public Entity3JoinTo2By1<TS3> Join<TS3>
            (Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key)
                where TS3 : new () {
              return new Entity3JoinTo2By1<TS3> (this, joinTable, key);
            }
            public partial class Entity3JoinTo2By1<TS3> where TS3 : new () {
              /// <summary>
              /// Back link to the two-entity node. Prepared reaches entity 1's builder through
              /// e2c.parent.e1c.
              /// </summary>
              public E2Components1c<E2C1> e2c;
              public Func<TS2, Table<E2C1>> joinTable;
              /// <summary>
              /// Applied to E2C1 values in the second FillReferences call of the three-entity Exec.
              /// </summary>
              public Func<E2C1, ulong> key;
              public Entity3JoinTo2By1 (
                E2Components1c<E2C1> e2c, Func<TS2, Table<E2C1>> joinTable, Func<E2C1, ulong> key) {
                this.e2c = e2c;
                this.joinTable = joinTable;
                this.key = key;
              }
              /// <summary>
              /// Records entity 3's table selector. The returned node is the one that gets
              /// prepared.
              /// </summary>
              public E3Components1c<E3C1> Components<E3C1> (Func<TS3, Table<E3C1>> table1)
                  where E3C1 : IComponent, new () {
                return new E3Components1c<E3C1> (this, table1);
              }
              public partial class E3Components1c<E3C1> where E3C1 : IComponent, new () {
                public Entity3JoinTo2By1<TS3> parent;
                public Func<TS3, Table<E3C1>> table1;
                public E3Components1c (Entity3JoinTo2By1<TS3> parent, Func<TS3, Table<E3C1>> table1) {
                  this.parent = parent;
                  this.table1 = table1;
                }
                /// <summary>
                /// Three-entity executable query. It runs the same gather-then-join steps, adding a
                /// second join stage whose rows carry entity 1 and entity 2 positions together.
                /// </summary>
                public class Prepared {
                  public delegate void Processor (
                      ulong e1id, ref E1C1 e1c1,
                      ulong e2id, ref E2C1 e2c1,
                      ulong e3id, ref E3C1 e3c1);
                  public QueryExecutor queryExecutor;
                  public E3Components1c<E3C1> e3c;
                  IEnumerator<int>[] e1iter;
                  ulong [][] tables1id;
                  FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                  IEnumerator<int>[] e2iter;
                  ulong [][] tables2id;
                  IndexEnumerator<E2C1> e2c1iter;
                  IEnumerator<int>[] e3iter;
                  ulong [][] tables3id;
                  IndexEnumerator<E3C1> e3c1iter;
                  /// <summary>
                  /// Wires one iterator and one id slot for each entity, since each entity here has
                  /// a single component table.
                  /// </summary>
                  public Prepared (QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
                    this.queryExecutor = queryExecutor;
                    this.e3c = e3c;
                    var e2c = e3c.parent.e2c;
                    var e1c = e2c.parent.e1c;
                    this.e1iter = new IEnumerator<int>[1];
                    this.tables1id = new ulong [1][];
                    this.e1c1iter = new FilteredTimeIndexEnumerator<E1C1> (e1c.filter1);
                    this.e1iter [0] = this.e1c1iter;
                    this.e2iter = new IEnumerator<int> [1];
                    this.tables2id = new ulong [1][];
                    this.e2c1iter = new IndexEnumerator<E2C1> ();
                    this.e2iter [0] = this.e2c1iter;
                    this.e3iter = new IEnumerator<int> [1];
                    this.tables3id = new ulong [1][];
                    this.e3c1iter = new IndexEnumerator<E3C1> ();
                    this.e3iter [0] = this.e3c1iter;
                  }
                  /// <summary>
                  /// Tables are fetched and their iterators probed in chain order, stopping at the
                  /// first empty one. When an earlier entity is empty, later state objects are
                  /// never consulted.
                  /// </summary>
                  public void Exec (TS1 ts1, TS2 ts2, TS3 ts3, int time, Processor f) {
                    var e2c = e3c.parent.e2c;
                    var e1c = e2c.parent.e1c;
                    var t1 = e1c.table1 (ts1);
                    tables1id [0] = t1.ids;
                    e1c1iter.Reset (t1, time);
                    if (!e1c1iter.MoveNext ()) return;
                    var t2 = e2c.table1 (ts2);
                    tables2id [0] = t2.ids;
                    this.e2c1iter.Reset (t2);
                    if (!e2c1iter.MoveNext ()) return;
                    var t3 = this.e3c.table1 (ts3);
                    tables3id [0] = t3.ids;
                    this.e3c1iter.Reset (t3);
                    if (!e3c1iter.MoveNext ()) return;
                    var lidx1 = this.queryExecutor.GetIdxBufferList (1);
                    var lidx2 = this.queryExecutor.GetIdxBufferList (1);
                    var lidx3 = this.queryExecutor.GetIdxBufferList (1);
                    var eids1 = this.queryExecutor.GetIDBuffer ();
                    var eids2 = this.queryExecutor.GetIDBuffer ();
                    var eids3 = this.queryExecutor.GetIDBuffer ();
                    try {
                      var n1 = QueryExecutor.GatherEntity (eids1, lidx1, tables1id, e1iter);
                      var n2 = QueryExecutor.GatherEntity (eids2, lidx2, tables2id, e2iter);
                      var n3 = QueryExecutor.GatherEntity (eids3, lidx3, tables3id, e3iter);
                      if (n1 + n2 + n3 > 0) {
                        var __eids = this.queryExecutor.GetIDBuffer ();
                        var __idx1 = this.queryExecutor.GetIdxBuffer ();
                        var __idx2 = this.queryExecutor.GetIdxBuffer ();
                        var joinIndex = this.queryExecutor.GetJoinIdxBuffer ();
                        var encoded_source_index = this.queryExecutor.GetJoinIdxBuffer ();
                        try {
                          // Stage 1 matches the two-entity Exec: identity rows for entity 1, keys
                          // taken from E1C1 values via e2c.parent.key, joined against entity 2's
                          // ids.
                          for (var i = 0; i < n1; i++) {
                            joinIndex [i, 0] = i;
                          }
                          this.queryExecutor.FillReferences (__eids, n1, joinIndex, encoded_source_index, 0, t1.data, lidx1 [0], e2c.parent.key, 1);
                          var joinCount21 = QueryExecutor.Join (__eids, n1, eids2, n2, __idx1, __idx2);
                          for (var i = 0; i < joinCount21; i++) {
                            var si1 = __idx1 [i];
                            // Rebuilds joinIndex so that row i holds [entity 1 position, entity 2
                            // position] for the i-th stage 1 match. For example, __idx1[i] = 4,
                            // encoded_source_index[4,0] = 2 and __idx2[i] = 5 give the row [2, 5].
                            joinIndex [i, 0] = encoded_source_index [si1, 0];
                            joinIndex [i, 1] = __idx2 [i];
                          }
                          // Stage 2 takes its keys from entity 2 components: column 1, t2.data
                          // through lidx2[0], and e3c.parent.key. Width 2 lets each
                          // encoded_source_index row carry both source positions, as the loop
                          // below reads them.
                          this.queryExecutor.FillReferences (__eids, joinCount21, joinIndex, encoded_source_index, 1, t2.data, lidx2 [0], e3c.parent.key, 2);
                          // Overwrites __idx1 and __idx2. Their stage 1 contents were already
                          // copied into joinIndex by the loop above.
                          var joinCount212 = QueryExecutor.Join (__eids, joinCount21, eids3, n3, __idx1, __idx2);
                          for (var i = 0; i < joinCount212; i++) {
                            var si1 = __idx1 [i];
                            // Columns 0 and 1 give the entity 1 and entity 2 gathered positions
                            // behind key entry si1. si2 is the gathered position of entity 3.
                            var ei1 = encoded_source_index [si1, 0];
                            var ei2 = encoded_source_index [si1, 1];
                            var si2 = __idx2 [i];
                            f (eids1 [ei1], ref t1.data [lidx1 [0] [ei1]], eids2 [ei2], ref t2.data [lidx2 [0] [ei2]], eids3 [si2], ref t3.data [lidx3 [0] [si2]]);
                          }
                        } catch (QueryExecutor.HandledException) {
                          throw;
                        } catch (Exception ex) {
                          this.queryExecutor.HandleException (ex);
                          throw new QueryExecutor.HandledException (ex);
                        } finally {
                          this.queryExecutor.ReleaseJoinIdxBuffer (encoded_source_index);
                          this.queryExecutor.ReleaseJoinIdxBuffer (joinIndex);
                          this.queryExecutor.ReleaseIdxBuffer (__idx2);
                          this.queryExecutor.ReleaseIdxBuffer (__idx1);
                          this.queryExecutor.ReleaseIDBuffer (__eids);
                        }
                      }
                    } catch (QueryExecutor.HandledException) {
                      throw;
                    } catch (Exception ex) {
                      this.queryExecutor.HandleException (ex);
                      throw new QueryExecutor.HandledException (ex);
                    } finally {
                      // Three id buffers and three index lists are released, and each list is
                      // released with the count 1 it was rented with.
                      this.queryExecutor.ReleaseIDBuffer (eids3);
                      this.queryExecutor.ReleaseIDBuffer (eids2);
                      this.queryExecutor.ReleaseIDBuffer (eids1);
                      this.queryExecutor.ReleaseIdxBufferList (lidx3, 1);
                      this.queryExecutor.ReleaseIdxBufferList (lidx2, 1);
                      this.queryExecutor.ReleaseIdxBufferList (lidx1, 1);
                    }
                  }
                }

                public Prepared Prepare (QueryExecutor queryExecutor) {
                  return new Prepared (queryExecutor, this);
                }

                /// <summary>
                /// Adds a fourth entity, keyed by a function over entity 3's component.
                /// </summary>
                public Entity4JoinTo3By1<TS4> Join<TS4>
                (Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key)
                    where TS4 : new () {
                  return new Entity4JoinTo3By1<TS4> (this, joinTable, key);
                }
                public partial class Entity4JoinTo3By1<TS4> where TS4 : new () {
                  /// <summary>
                  /// Holds the three-entity node, entity 3's table selector and the key over E3C1
                  /// values for the four-entity stage.
                  /// </summary>
                  public E3Components1c<E3C1> e3c;
                  public Func<TS3, Table<E3C1>> joinTable;
                  public Func<E3C1, ulong> key;
                  public Entity4JoinTo3By1 (
                    E3Components1c<E3C1> e3c, Func<TS3, Table<E3C1>> joinTable, Func<E3C1, ulong> key) {
                    this.e3c = e3c;
                    this.joinTable = joinTable;
                    this.key = key;
                  }
                  public E4Components1c<E4C1> Components<E4C1> (Func<TS4, Table<E4C1>> table1)
                      where E4C1 : IComponent, new () {
                    return new E4Components1c<E4C1> (this, table1);
                  }
                  public partial class E4Components1c<E4C1> where E4C1 : IComponent, new () {
                    /// <summary>
                    /// Holds entity 4's table selector and its parent chain. Prepare passes this
                    /// node to a new Prepared.
                    /// </summary>
                    public E4Components1c (Entity4JoinTo3By1<TS4> parent, Func<TS4, Table<E4C1>> table1) {
                      this.parent = parent;
                      this.table1 = table1;
                    }
                    public Prepared Prepare (QueryExecutor queryExecutor) {
                      return new Prepared (queryExecutor, this);
                    }
                    public Entity4JoinTo3By1<TS4> parent;
                    public Func<TS4, Table<E4C1>> table1;
                  }
                }
              }
            }
          }
          public partial class E2Components2cc<E2C1, E2C2>
              where E2C1 : IComponent, new () where E2C2 : IComponent, new () {
            public partial class Prepared {
              /// <summary>
              /// Processor for the case where entity 2 has two component tables. Both components
              /// arrive by ref after entity 2's id.
              /// </summary>
              public delegate void Processor (ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ref E2C2 e2c2);
            }
            /// <summary>
            /// Joins a third entity onto the two-component entity 2. The key is taken from the
            /// second component type, E2C2, not the first.
            /// </summary>
            public class Entity3JoinTo2By2<TS3> where TS3 : new () {
              public E2Components2cc<E2C1, E2C2> e2c;
              public Func<TS2, Table<E2C2>> joinTable;
              public Func<E2C2, ulong> key;
              public Entity3JoinTo2By2 (
                E2Components2cc<E2C1, E2C2> e2c, Func<TS2, Table<E2C2>> joinTable, Func<E2C2, ulong> key) {
                this.e2c = e2c;
                this.joinTable = joinTable;
                this.key = key;
              }
              public E3Components1c<E3C1> Components<E3C1> (Func<TS3, Table<E3C1>> table1)
                  where E3C1 : IComponent, new () {
                return new E3Components1c<E3C1> (this, table1);
              }
              /// <summary>
              /// Node whose Prepared runs the three-entity query with two tables for entity 2.
              /// </summary>
              public class E3Components1c<E3C1> where E3C1 : IComponent, new () {
                public Entity3JoinTo2By2<TS3> parent;
                public Func<TS3, Table<E3C1>> table1;
                public E3Components1c (Entity3JoinTo2By2<TS3> parent, Func<TS3, Table<E3C1>> table1) {
                  this.parent = parent;
                  this.table1 = table1;
                }
                public Prepared Prepare (QueryExecutor queryExecutor) {
                  return new Prepared (queryExecutor, this);
                }
                public class Prepared {
                  public QueryExecutor queryExecutor;
                  public E3Components1c<E3C1> e3c;
                  IEnumerator<int>[] e1iter;
                  ulong [][] tables1id;
                  FilteredTimeIndexEnumerator<E1C1> e1c1iter;
                  IEnumerator<int>[] e2iter;
                  ulong [][] tables2id;
                  IndexEnumerator<E2C1> e2c1iter;
                  /// <summary>
                  /// Entity 2 gets a second iterator and id slot for its E2C2 table. GatherEntity
                  /// receives both, so lidx2 holds two index arrays, one per table.
                  /// </summary>
                  IndexEnumerator<E2C2> e2c2iter;
                  IEnumerator<int>[] e3iter;
                  ulong [][] tables3id;
                  IndexEnumerator<E3C1> e3c1iter;
                  public Prepared (QueryExecutor queryExecutor, E3Components1c<E3C1> e3c) {
                    this.queryExecutor = queryExecutor;
                    this.e3c = e3c;
                    var e2c = e3c.parent.e2c;
                    var e1c = e2c.parent.e1c;
                    this.e1iter = new IEnumerator<int>[1];
                    this.tables1id = new ulong [1][];
                    this.e1c1iter = new FilteredTimeIndexEnumerator<E1C1> (e1c.filter1);
                    this.e1iter [0] = this.e1c1iter;
                    this.e2iter = new IEnumerator<int> [2];
                    this.tables2id = new ulong [2][];
                    this.e2c1iter = new IndexEnumerator<E2C1> ();
                    this.e2iter [0] = this.e2c1iter;
                    this.e2c2iter = new IndexEnumerator<E2C2> ();
                    this.e2iter [1] = this.e2c2iter;
                    this.e3iter = new IEnumerator<int> [1];
                    this.tables3id = new ulong [1][];
                    this.e3c1iter = new IndexEnumerator<E3C1> ();
                    this.e3iter [0] = this.e3c1iter;
                  }
                  /// <summary>
                  /// Same staged join as the single-table variant, except that entity 2 contributes
                  /// two tables and the stage 2 key is read from E2C2 values.
                  /// </summary>
                  public void Exec (TS1 ts1, TS2 ts2, TS3 ts3, int time, Processor f) {
                    var e2c = e3c.parent.e2c;
                    var e1c = e2c.parent.e1c;
                    var t1 = e1c.table1 (ts1);
                    tables1id [0] = t1.ids;
                    e1c1iter.Reset (t1, time);
                    if (!e1c1iter.MoveNext ()) return;
                    var t2 = e2c.table1 (ts2);
                    tables2id [0] = t2.ids;
                    this.e2c1iter.Reset (t2);
                    if (!e2c1iter.MoveNext ()) return;
                    // t3 is entity 2's second table (E2C2), not entity 3's. Entity 3's table is
                    // t4.
                    var t3 = e2c.table2 (ts2);
                    tables2id [1] = t3.ids;
                    this.e2c2iter.Reset (t3);
                    if (!e2c2iter.MoveNext ()) return;
                    var t4 = this.e3c.table1 (ts3);
                    tables3id [0] = t4.ids;
                    this.e3c1iter.Reset (t4);
                    if (!e3c1iter.MoveNext ()) return;
                    var lidx1 = this.queryExecutor.GetIdxBufferList (1);
                    // Entity 2 has two index arrays: lidx2[0] points into t2.data and lidx2[1]
                    // into t3.data, and both are addressed by the same gathered position.
                    var lidx2 = this.queryExecutor.GetIdxBufferList (2);
                    var lidx3 = this.queryExecutor.GetIdxBufferList (1);
                    var eids1 = this.queryExecutor.GetIDBuffer ();
                    var eids2 = this.queryExecutor.GetIDBuffer ();
                    var eids3 = this.queryExecutor.GetIDBuffer ();
                    try {
                      var n1 = QueryExecutor.GatherEntity (eids1, lidx1, tables1id, e1iter);
                      var n2 = QueryExecutor.GatherEntity (eids2, lidx2, tables2id, e2iter);
                      var n3 = QueryExecutor.GatherEntity (eids3, lidx3, tables3id, e3iter);
                      if (n1 + n2 + n3 > 0) {
                        var __eids = this.queryExecutor.GetIDBuffer ();
                        var __idx1 = this.queryExecutor.GetIdxBuffer ();
                        var __idx2 = this.queryExecutor.GetIdxBuffer ();
                        var joinIndex = this.queryExecutor.GetJoinIdxBuffer ();
                        var encoded_source_index = this.queryExecutor.GetJoinIdxBuffer ();
                        try {
                          for (var i = 0; i < n1; i++) {
                            joinIndex [i, 0] = i;
                          }
                          this.queryExecutor.FillReferences (__eids, n1, joinIndex, encoded_source_index, 0, t1.data, lidx1 [0], e2c.parent.key, 1);
                          var joinCount21 = QueryExecutor.Join (__eids, n1, eids2, n2, __idx1, __idx2);
                          for (var i = 0; i < joinCount21; i++) {
                            var si1 = __idx1 [i];
                            joinIndex [i, 0] = encoded_source_index [si1, 0];
                            joinIndex [i, 1] = __idx2 [i];
                          }
                          // Stage 2 keys come from E2C2 values read from t3.data through lidx2[1],
                          // because e3c.parent.key takes an E2C2.
                          this.queryExecutor.FillReferences (__eids, joinCount21, joinIndex, encoded_source_index, 1, t3.data, lidx2 [1], e3c.parent.key, 2);
                          var joinCount212 = QueryExecutor.Join (__eids, joinCount21, eids3, n3, __idx1, __idx2);
                          for (var i = 0; i < joinCount212; i++) {
                            var si1 = __idx1 [i];
                            var ei1 = encoded_source_index [si1, 0];
                            var ei2 = encoded_source_index [si1, 1];
                            var si2 = __idx2 [i];
                            // One entity 2 position, ei2, indexes both of its tables. For example,
                            // ei2 = 3 gives t2.data[lidx2[0][3]] and t3.data[lidx2[1][3]], both
                            // for entity eids2[3].
                            f (eids1 [ei1], ref t1.data [lidx1 [0] [ei1]], eids2 [ei2], ref t2.data [lidx2 [0] [ei2]], ref t3.data [lidx2 [1] [ei2]], eids3 [si2], ref t4.data [lidx3 [0] [si2]]);
                          }
                        } catch (QueryExecutor.HandledException) {
                          throw;
                        } catch (Exception ex) {
                          this.queryExecutor.HandleException (ex);
                          throw new QueryExecutor.HandledException (ex);
                        } finally {
                          this.queryExecutor.ReleaseJoinIdxBuffer (encoded_source_index);
                          this.queryExecutor.ReleaseJoinIdxBuffer (joinIndex);
                          this.queryExecutor.ReleaseIdxBuffer (__idx2);
                          this.queryExecutor.ReleaseIdxBuffer (__idx1);
                          this.queryExecutor.ReleaseIDBuffer (__eids);
                        }
                      }
                    } catch (QueryExecutor.HandledException) {
                      throw;
                    } catch (Exception ex) {
                      this.queryExecutor.HandleException (ex);
                      throw new QueryExecutor.HandledException (ex);
                    } finally {
                      this.queryExecutor.ReleaseIDBuffer (eids3);
                      this.queryExecutor.ReleaseIDBuffer (eids2);
                      this.queryExecutor.ReleaseIDBuffer (eids1);
                      this.queryExecutor.ReleaseIdxBufferList (lidx3, 1);
                      // Released with count 2 to match the two-array rental for entity 2.
                      this.queryExecutor.ReleaseIdxBufferList (lidx2, 2);
                      this.queryExecutor.ReleaseIdxBufferList (lidx1, 1);
                    }
                  }

                  /// <summary>
                  /// Declared after Exec but used by it. f receives ids and refs for entities 1 and
                  /// 3, plus both entity 2 components in table order.
                  /// </summary>
                  public delegate void Processor (
                      ulong e1id, ref E1C1 e1c1,
                      ulong e2id, ref E2C1 e2c1,
                      ref E2C2 e2c2,
                      ulong e3id, ref E3C1 e3c1);
                }
              }
            }
          }
        }
      }
    }
  }
}
