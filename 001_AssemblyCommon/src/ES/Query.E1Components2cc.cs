/*
 * Builds and runs prepared join queries over component tables, where each row carries a UInt64
 * entity id. A query is a chain of nodes: an entity-components node holds functions that pick a
 * Table from a state value, `Join` adds the next entity level with an optional key function read
 * from a component of an earlier level, and `Components` names that level's tables. `Prepare`
 * wraps the finished chain in a `Prepared` object that owns reusable enumerators and id arrays.
 * `Exec` resolves every table, returns early if any is empty, gathers each level's entities with
 * `QueryExecutor.GatherEntity`, then joins level by level on key values and calls the processor
 * with ids and refs into table data for every surviving combination. Buffers are rented from the
 * `QueryExecutor` and returned in finally blocks, and exceptions are reported once through
 * `HandleException` and rethrown wrapped as `HandledException`.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ES;
using BEPUutilities;

namespace ES{

	public partial class Query{
		public partial class Entity1JoinTo0By0<TS1> where TS1 : new(){
		public partial class E1Components1t<E1C1> where E1C1 : IComponent, new(){
		public partial class Entity2JoinTo1By1<TS2> where TS2 : new(){
		public partial class E2Components1c<E2C1> where E2C1 : IComponent, new(){
		public partial class Entity3JoinTo2By1<TS3> where TS3 : new(){
		public partial class E3Components1c<E3C1> where E3C1 : IComponent, new(){
		public partial class Entity4JoinTo3By1<TS4> where TS4 : new(){
		public partial class E4Components1c<E4C1> where E4C1 : IComponent, new(){
		/// <summary>
		/// Runs a four-level chain: entity 1 with one time-filtered component, then entities 2, 3
		/// and 4 with one component each, each level joined to the previous one through a key.
		/// </summary>
		public class Prepared{
			public QueryExecutor queryExecutor;
			/// <summary>
			/// Components are passed by ref, so the processor reads and writes table rows in place
			/// rather than copies.
			/// </summary>
			public delegate void Processor(ulong e1id, ref E1C1 e1c1, ulong e2id, ref E2C1 e2c1, ulong e3id, ref E3C1 e3c1, ulong e4id, ref E4C1 e4c1);
			public E4Components1c<E4C1> e4c;
			/// <summary>
			/// For each level, the iterator array and the id-table array are parallel: slot k of
			/// the iterators walks the table whose ids sit in slot k, and `GatherEntity` receives
			/// both arrays together.
			/// </summary>
			IEnumerator<int>[] e1iter;
			UInt64[][] tables1id;
			/// <summary>
			/// Only level 1 uses a time filter; its enumerator is built once from the node's
			/// filter1 and given the table and time on each `Exec`.
			/// </summary>
			FilteredTimeIndexEnumerator<E1C1> e1c1iter;
			IEnumerator<int>[] e2iter;
			UInt64[][] tables2id;
			IndexEnumerator<E2C1> e2c1iter;
			IEnumerator<int>[] e3iter;
			UInt64[][] tables3id;
			IndexEnumerator<E3C1> e3c1iter;
			IEnumerator<int>[] e4iter;
			UInt64[][] tables4id;
			IndexEnumerator<E4C1> e4c1iter;
			/// <summary>
			/// Walks up the parent links from the level-4 node to reach the level-3, level-2 and
			/// level-1 nodes. It then creates one enumerator per component table, sizing each
			/// level's arrays by that level's component count, which is one here.
			/// </summary>
			public Prepared(QueryExecutor queryExecutor, E4Components1c<E4C1> e4c){
				this.queryExecutor = queryExecutor;
				this.e4c = e4c;
				// Each parent is a join node whose e1c/e2c/e3c field points back at the components
				// node of the level before it.
				var e3c = e4c.parent.e3c;
				var e2c = e3c.parent.e2c;
				var e1c = e2c.parent.e1c;
				var e1cc1 = e1c;
				e1iter = new IEnumerator<int>[1];
				tables1id = new UInt64[1][];
				e1c1iter = new FilteredTimeIndexEnumerator<E1C1>(e1cc1.filter1);
				e1iter[0] = e1c1iter;
				e2iter = new IEnumerator<int>[1];
				tables2id = new UInt64[1][];
				e2c1iter = new IndexEnumerator<E2C1>();
				e2iter[0] = e2c1iter;
				e3iter = new IEnumerator<int>[1];
				tables3id = new UInt64[1][];
				e3c1iter = new IndexEnumerator<E3C1>();
				e3iter[0] = e3c1iter;
				e4iter = new IEnumerator<int>[1];
				tables4id = new UInt64[1][];
				e4c1iter = new IndexEnumerator<E4C1>();
				e4iter[0] = e4c1iter;
			}
			/// <summary>
			/// `Exec` can be called many times. Each call overwrites the shared id arrays and
			/// resets the enumerators, so all per-run state lives in this object between the start
			/// and the end of a call.
			/// </summary>
			public void Exec(TS1 ts1, TS2 ts2, TS3 ts3, TS4 ts4, int time, Processor f){
				var e3c = e4c.parent.e3c;
				var e2c = e3c.parent.e2c;
				var e1c = e2c.parent.e1c;
				// The state value ts1 picks the table, and its id array goes into the slot paired
				// with e1iter[0].
				Table<E1C1> E1c1tableZero = e1c.table1(ts1);
				tables1id[0] = E1c1tableZero.ids;
				e1c1iter.Reset(E1c1tableZero, time);
				// An empty table at any level means no combination can exist. Returning here,
				// before any buffer is rented, leaves nothing to release. On success the
				// enumerator stays advanced onto its first element when `GatherEntity` takes it.
				if(e1c1iter.MoveNext() == false) return;


				Table<E2C1> E2c1tableZero = e2c.table1(ts2);
				tables2id[0] = E2c1tableZero.ids;
				e2c1iter.Reset(E2c1tableZero);
				if(e2c1iter.MoveNext() == false) return;


				Table<E3C1> E3c1tableZero = e3c.table1(ts3);
				tables3id[0] = E3c1tableZero.ids;
				e3c1iter.Reset(E3c1tableZero);
				if(e3c1iter.MoveNext() == false) return;


				Table<E4C1> E4c1tableZero = e4c.table1(ts4);
				tables4id[0] = E4c1tableZero.ids;
				e4c1iter.Reset(E4c1tableZero);
				if(e4c1iter.MoveNext() == false) return;


				// The argument to `GetIdxBufferList` is that level's component count. The matching
				// `ReleaseIdxBufferList` calls in the finally block pass the same count.
				var entity1idxBuffers = queryExecutor.GetIdxBufferList(1);
				var entity2idxBuffers = queryExecutor.GetIdxBufferList(1);
				var entity3idxBuffers = queryExecutor.GetIdxBufferList(1);
				var entity4idxBuffers = queryExecutor.GetIdxBufferList(1);
				var entity1idBuffer = queryExecutor.GetIDBuffer();
				var entity2idBuffer = queryExecutor.GetIDBuffer();
				var entity3idBuffer = queryExecutor.GetIDBuffer();
				var entity4idBuffer = queryExecutor.GetIDBuffer();
				try{
					var entity1count = QueryExecutor.GatherEntity(entity1idBuffer, entity1idxBuffers, tables1id, e1iter);
					var entity2count = QueryExecutor.GatherEntity(entity2idBuffer, entity2idxBuffers, tables2id, e2iter);
					var entity3count = QueryExecutor.GatherEntity(entity3idBuffer, entity3idxBuffers, tables3id, e3iter);
					var entity4count = QueryExecutor.GatherEntity(entity4idBuffer, entity4idxBuffers, tables4id, e4iter);

					// The join buffers are rented only when at least one level gathered entities.
					// With all four counts at zero, only the finally block below runs.
					if(entity1count+entity2count+entity3count+entity4count > 0){
						var entityPrevIdBuffer = queryExecutor.GetIDBuffer();
						var indirection = queryExecutor.GetIdxBuffer();
						var newIndirection = queryExecutor.GetIdxBuffer();
						var joinIndexBuffer = queryExecutor.GetJoinIdxBuffer();
						var prevJoinIndexBuffer = queryExecutor.GetJoinIdxBuffer();

						try{
							var entity1Indexes = entity1idxBuffers;
							var entity2Indexes = entity2idxBuffers;
							var entity2IDs = entity2idBuffer;
							var entity3Indexes = entity3idxBuffers;
							var entity3IDs = entity3idBuffer;
							try{
								int newIndirectionCount = 0;
								// Seeds column 0 of the join rows so that join row k is gathered
								// entity-1 index k. After the loop, newIndirectionCount equals
								// entity1count.
								for(int i = 0; i < entity1count; i += 1){
									joinIndexBuffer[newIndirectionCount, 0] = i;
									newIndirectionCount += 1;
								}

								// `FillReferences` gets the E1C1 row data through
								// entity1Indexes[0], the key function stored on the level-2 join
								// node, and the join column to read (0) with the column count so
								// far (1). The following `Join` matches entityPrevIdBuffer against
								// entity 2's gathered ids, and the loop after it reads
								// prevJoinIndexBuffer rows.
								queryExecutor.FillReferences<E1C1>(entityPrevIdBuffer, entity1count, joinIndexBuffer, prevJoinIndexBuffer, 0, E1c1tableZero.data, entity1Indexes[0],e2c.parent.key, 1);
								// `Join` returns the match count. For match i, indirection[i]
								// selects a previous join row and newIndirection[i] is the
								// matching entity-2 index.
								newIndirectionCount = QueryExecutor.Join(entityPrevIdBuffer, entity1count, entity2IDs, entity2count, indirection, newIndirection);

								// Rebuilds the join rows for the matches only. For example, if
								// `Join` returns 1 with indirection[0]=1 and newIndirection[0]=3,
								// row 0 becomes (prevJoinIndexBuffer[1,0], 3), and unmatched
								// entity-1 rows drop out.
								for(int i = 0; i < newIndirectionCount; i += 1){
									var index = indirection[i];
									joinIndexBuffer[i, 0] = prevJoinIndexBuffer[index, 0];
									joinIndexBuffer[i, 1] = newIndirection[i];
								}

								// The same step one level deeper: keys come from E2C1 data through
								// the level-3 join node's key function, read from join column 1,
								// with 2 columns filled so far.
								queryExecutor.FillReferences<E2C1>(entityPrevIdBuffer, newIndirectionCount, joinIndexBuffer, prevJoinIndexBuffer, 1, E2c1tableZero.data, entity2Indexes[0],e3c.parent.key, 2);
								newIndirectionCount = QueryExecutor.Join(entityPrevIdBuffer, newIndirectionCount, entity3IDs, entity3count, indirection, newIndirection);

								// Copies both earlier columns from the selected previous row and
								// appends the entity-3 index as column 2.
								for(int i = 0; i < newIndirectionCount; i += 1){
									var index = indirection[i];
									joinIndexBuffer[i, 0] = prevJoinIndexBuffer[index, 0];
									joinIndexBuffer[i, 1] = prevJoinIndexBuffer[index, 1];
									joinIndexBuffer[i, 2] = newIndirection[i];
								}

								queryExecutor.FillReferences<E3C1>(entityPrevIdBuffer, newIndirectionCount, joinIndexBuffer, prevJoinIndexBuffer, 2, E3c1tableZero.data, entity3Indexes[0],e4c.parent.key, 3);
								// The last join matches against entity 4's id buffer directly. The
								// loop that follows does not build join rows again and calls the
								// processor instead.
								newIndirectionCount = QueryExecutor.Join(entityPrevIdBuffer, newIndirectionCount, entity4idBuffer, entity4count, indirection, newIndirection);

								// Each entity index serves twice: it selects the id from that
								// level's id buffer and, through the level's index buffer, the row
								// in the component table's data array.
								for(int i = 0; i < newIndirectionCount; i += 1){
									var index = indirection[i];
									var entity1Index = prevJoinIndexBuffer[index, 0];
									var entity2Index = prevJoinIndexBuffer[index, 1];
									var entity3Index = prevJoinIndexBuffer[index, 2];
									var entity4Index = newIndirection[i];
									f(
										entity1idBuffer[entity1Index], ref E1c1tableZero.data[entity1Indexes[0][entity1Index]],
										entity2idBuffer[entity2Index], ref E2c1tableZero.data[entity2Indexes[0][entity2Index]],
										entity3idBuffer[entity3Index], ref E3c1tableZero.data[entity3Indexes[0][entity3Index]],
										entity4idBuffer[entity4Index], ref E4c1tableZero.data[entity4idxBuffers[0][entity4Index]]
									);
								}
							}catch (QueryExecutor.HandledException){
								// An exception that is already handled passes through unchanged,
								// so the outer catch does not report it a second time.
								throw;
							}catch (Exception ex){
								// Any other exception is reported to the executor once and then
								// wrapped, so every enclosing catch only rethrows it.
								queryExecutor.HandleException(ex);
								throw new QueryExecutor.HandledException(ex);
							}
						}finally{
							// Returns the five join buffers whether the loops finished or threw.
							// The order is the reverse of the Get calls.
							queryExecutor.ReleaseJoinIdxBuffer(prevJoinIndexBuffer);
							queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuffer);
							queryExecutor.ReleaseIdxBuffer(newIndirection);
							queryExecutor.ReleaseIdxBuffer(indirection);
							queryExecutor.ReleaseIDBuffer(entityPrevIdBuffer);
						}
					}
				}catch (QueryExecutor.HandledException){
					throw;
				}catch (Exception ex){
					queryExecutor.HandleException(ex);
					throw new QueryExecutor.HandledException(ex);
				}finally{
					// Runs on every path after renting, including when the join block was skipped
					// because the counts summed to zero.
					queryExecutor.ReleaseIDBuffer(entity4idBuffer);
					queryExecutor.ReleaseIDBuffer(entity3idBuffer);
					queryExecutor.ReleaseIDBuffer(entity2idBuffer);
					queryExecutor.ReleaseIDBuffer(entity1idBuffer);
					queryExecutor.ReleaseIdxBufferList(entity4idxBuffers, 1);
					queryExecutor.ReleaseIdxBufferList(entity3idxBuffers, 1);
					queryExecutor.ReleaseIdxBufferList(entity2idxBuffers, 1);
					queryExecutor.ReleaseIdxBufferList(entity1idxBuffers, 1);
				}
			}
		}
		}}}}}}}
		public partial class E1Components2cc<E1C1, E1C2>
		where E1C1 : IComponent, new() 
		where E1C2 : IComponent, new()
		{
			public class Prepared{
				/// <summary>
				/// A single-level query over one entity with two component tables and no join: the
				/// entity must appear in both tables to reach the processor.
				/// </summary>
				public QueryExecutor queryExecutor;
				public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2);
				public E1Components2cc<E1C1, E1C2> e1c;
				IEnumerator<int>[] e1iter;
				UInt64[][] tables1id;
				IndexEnumerator<E1C1> e1c1iter;
				IndexEnumerator<E1C2> e1c2iter;
				public Prepared(QueryExecutor queryExecutor, E1Components2cc<E1C1, E1C2> e1c){
					this.queryExecutor = queryExecutor;
					this.e1c = e1c;
					// Two slots, one per component table. Slot 0 pairs e1c1iter with table1's ids
					// and slot 1 pairs e1c2iter with table2's ids.
					e1iter = new IEnumerator<int>[2];
					tables1id = new UInt64[2][];
					e1c1iter = new IndexEnumerator<E1C1>();
					e1iter[0] = e1c1iter;
					e1c2iter = new IndexEnumerator<E1C2>();
					e1iter[1] = e1c2iter;
				}
				/// <summary>
				/// Unlike the time-filtered level above, this level uses plain `IndexEnumerator`s
				/// and takes no time argument.
				/// </summary>
				public void Exec(TS1 ts1, Processor f){
					Table<E1C1> E1c1tableZero = e1c.table1(ts1);
					tables1id[0] = E1c1tableZero.ids;
					e1c1iter.Reset(E1c1tableZero);
					if(e1c1iter.MoveNext() == false) return;

					Table<E1C2> E1c2tableZero = e1c.table2(ts1);
					tables1id[1] = E1c2tableZero.ids;
					e1c2iter.Reset(E1c2tableZero);
					// Both tables must be non-empty, otherwise no entity can have both components.
					if(e1c2iter.MoveNext() == false) return;

					var entity1idxBuffers = queryExecutor.GetIdxBufferList(2);
					var entity1idBuffer = queryExecutor.GetIDBuffer();
					try{
						// Index list 0 holds row positions in table1 and list 1 holds row
						// positions in table2, for the same gathered entity index.
						var entity1count = QueryExecutor.GatherEntity(entity1idBuffer, entity1idxBuffers, tables1id, e1iter);

						// No join is needed, so every gathered entity goes straight to the
						// processor in gathered order.
						for(int entity1Index = 0; entity1Index < entity1count; entity1Index += 1){
							f(
								entity1idBuffer[entity1Index], ref E1c1tableZero.data[entity1idxBuffers[0][entity1Index]],
								ref E1c2tableZero.data[entity1idxBuffers[1][entity1Index]]
							);
						}
					}catch (QueryExecutor.HandledException){
						throw;
					}catch (Exception ex){
						queryExecutor.HandleException(ex);
						throw new QueryExecutor.HandledException(ex);
					}finally{
						queryExecutor.ReleaseIDBuffer(entity1idBuffer);
						// The count 2 matches the `GetIdxBufferList(2)` call above.
						queryExecutor.ReleaseIdxBufferList(entity1idxBuffers, 2);
					}
				}
			}
			public Entity1JoinTo0By0<TS1> parent;
			public Func<TS1,Table<E1C1>>table1;
			public Func<TS1,Table<E1C2>>table2;
			public E1Components2cc(Entity1JoinTo0By0<TS1> parent,Func<TS1,Table<E1C1>> table1,Func<TS1,Table<E1C2>> table2){
				// The table functions are stored rather than called, so each `Exec` resolves the
				// tables from its own state value.
				this.parent = parent;
				this.table1 = table1;
				this.table2 = table2;
			}
			
			public E1Components2cc<E1C1,E1C2>.Prepared Prepare(QueryExecutor queryExecutor){
				// Every call creates a new `Prepared` with its own enumerators and arrays.
				return new E1Components2cc<E1C1,E1C2>.Prepared(queryExecutor, this);
			}
			public Entity2JoinTo1By2<TS2> Join<TS2>(
				Func<TS1, Table<E1C2>> joinTable, Func<E1C2, UInt64> key
			) where TS2 : new()
			{
				// The key function maps an E1C2 component to the UInt64 that the next level's
				// entity ids are matched against.
				return new Entity2JoinTo1By2<TS2>(this, joinTable, key);
			}

			public Entity2JoinTo1ByID<TS2> Join<TS2>() where TS2 : new()
			{
				// The join variant without a key function; its node stores only this components
				// node.
				return new Entity2JoinTo1ByID<TS2>(this);
			}

			public partial class Entity2JoinTo1By2<TS2> where TS2 : new(){
			/// <summary>
			/// Back link that `Prepared` constructors and `Exec` follow to reach the level-1
			/// tables.
			/// </summary>
			public Entity1JoinTo0By0<TS1>.E1Components2cc<E1C1,E1C2> e1c;
			public Func<TS1,Table<E1C2>> joinTable;
			/// <summary>
			/// Read by level-2 `Prepared.Exec` as e2c.parent.key and passed to `FillReferences` for
			/// the E1C2 rows.
			/// </summary>
			public Func<E1C2,UInt64> key;
			public Entity2JoinTo1By2(E1Components2cc<E1C1,E1C2> e1c, Func<TS1, Table<E1C2>> joinTable, Func<E1C2, UInt64> key){
				this.e1c = e1c;
				this.joinTable = joinTable;
				this.key = key;
			}
			
			/// <summary>
			/// Each `Components` overload fixes how many tables level 2 has; the run of c letters
			/// in the returned type's name matches the table count.
			/// </summary>
			public Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> Components<E2C1>(Func<TS2, Table<E2C1>> table1)where E2C1 : IComponent, new(){
				return new Entity2JoinTo1By2<TS2>.E2Components1c<E2C1>(this, table1);
			}

			public Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2> Components<E2C1, E2C2>(
				Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2
			)
			where E2C1 : IComponent, new()
			where E2C2 : IComponent, new()
			{
				return new Entity2JoinTo1By2<TS2>.E2Components2cc<E2C1, E2C2>(
					this, table1, table2
				);
			}

			public Entity2JoinTo1By2<TS2>.E2Components3ccc<E2C1, E2C2, E2C3> Components<E2C1, E2C2, E2C3>(
				Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3
			)
			where E2C1 : IComponent, new()
			where E2C2 : IComponent, new()
			where E2C3 : IComponent, new()
			{
				return new Entity2JoinTo1By2<TS2>.E2Components3ccc<E2C1, E2C2, E2C3>(
					this, table1, table2, table3
				);
			}

			/// <summary>
			/// Five tables for level 2, each chosen by a function of the level-2 state value.
			/// </summary>
			public Entity2JoinTo1By2<TS2>.E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5> Components<E2C1, E2C2, E2C3, E2C4, E2C5>(
				Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4, Func<TS2, Table<E2C5>> table5
			)
			where E2C1 : IComponent, new()
			where E2C2 : IComponent, new()
			where E2C3 : IComponent, new()
			where E2C4 : IComponent, new()
			where E2C5 : IComponent, new()
			{
				return new Entity2JoinTo1By2<TS2>.E2Components5ccccc<E2C1, E2C2, E2C3, E2C4, E2C5>(
					this, table1, table2, table3, table4, table5
				);
			}

			/// <summary>
			/// Seven tables for level 2, in the same pattern as the smaller overloads.
			/// </summary>
			public Entity2JoinTo1By2<TS2>.E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7> Components<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7>(
				Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4, Func<TS2, Table<E2C5>> table5, Func<TS2, Table<E2C6>> table6, Func<TS2, Table<E2C7>> table7
			)
			where E2C1 : IComponent, new()
			where E2C2 : IComponent, new()
			where E2C3 : IComponent, new()
			where E2C4 : IComponent, new()
			where E2C5 : IComponent, new()
			where E2C6 : IComponent, new()
			where E2C7 : IComponent, new()
			{
				return new Entity2JoinTo1By2<TS2>.E2Components7ccccccc<E2C1, E2C2, E2C3, E2C4, E2C5, E2C6, E2C7>(
					this, table1, table2, table3, table4, table5, table6, table7
				);
			}

			public Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4> Components<E2C1, E2C2, E2C3, E2C4>(
				Func<TS2, Table<E2C1>> table1, Func<TS2, Table<E2C2>> table2, Func<TS2, Table<E2C3>> table3, Func<TS2, Table<E2C4>> table4
			)
			where E2C1 : IComponent, new()
			where E2C2 : IComponent, new()
			where E2C3 : IComponent, new()
			where E2C4 : IComponent, new()
			{
				return new Entity2JoinTo1By2<TS2>.E2Components4cccc<E2C1, E2C2, E2C3, E2C4>(
					this, table1, table2, table3, table4
				);
			}

			
			public partial class E2Components1c<E2C1> where E2C1 : IComponent, new(){
			/// <summary>
			/// Runs the two-level chain: entity 1 with two components joined to entity 2 with one
			/// component, using a key read from entity 1's second component.
			/// </summary>
			public class Prepared{
				public QueryExecutor queryExecutor;
				public delegate void Processor(ulong e1id, ref E1C1 e1c1, ref E1C2 e1c2, ulong e2id, ref E2C1 e2c1);
				public E2Components1c<E2C1> e2c;
				/// <summary>
				/// Level 1 has two table slots and level 2 has one, matching their component
				/// counts.
				/// </summary>
				IEnumerator<int>[] e1iter;
				UInt64[][] tables1id;
				IndexEnumerator<E1C1> e1c1iter;
				IndexEnumerator<E1C2> e1c2iter;
				IEnumerator<int>[] e2iter;
				UInt64[][] tables2id;
				IndexEnumerator<E2C1> e2c1iter;
				public Prepared(QueryExecutor queryExecutor, E2Components1c<E2C1> e2c){
					this.queryExecutor = queryExecutor;
					this.e2c = e2c;
					var e1c = e2c.parent.e1c;
					e1iter = new IEnumerator<int>[2];
					tables1id = new UInt64[2][];
					e1c1iter = new IndexEnumerator<E1C1>();
					e1iter[0] = e1c1iter;
					e1c2iter = new IndexEnumerator<E1C2>();
					e1iter[1] = e1c2iter;
					e2iter = new IEnumerator<int>[1];
					tables2id = new UInt64[1][];
					e2c1iter = new IndexEnumerator<E2C1>();
					e2iter[0] = e2c1iter;
				}
				/// <summary>
				/// Tables for level 1 come from ts1 and the level-2 table from ts2, through the
				/// functions stored on each node.
				/// </summary>
				public void Exec(TS1 ts1, TS2 ts2, Processor f){
					var e1c = e2c.parent.e1c;
					Table<E1C1> E1c1tableZero = e1c.table1(ts1);
					tables1id[0] = E1c1tableZero.ids;
					e1c1iter.Reset(E1c1tableZero);
					if(e1c1iter.MoveNext() == false) return;


					Table<E1C2> E1c2tableZero = e1c.table2(ts1);
					tables1id[1] = E1c2tableZero.ids;
					e1c2iter.Reset(E1c2tableZero);
					if(e1c2iter.MoveNext() == false) return;


					Table<E2C1> E2c1tableZero = e2c.table1(ts2);
					tables2id[0] = E2c1tableZero.ids;
					e2c1iter.Reset(E2c1tableZero);
					// Returns before renting buffers if the level-2 table is empty.
					if(e2c1iter.MoveNext() == false) return;


					var entity1idxBuffers = queryExecutor.GetIdxBufferList(2);
					var entity2idxBuffers = queryExecutor.GetIdxBufferList(1);
					var entity1idBuffer = queryExecutor.GetIDBuffer();
					var entity2idBuffer = queryExecutor.GetIDBuffer();
					try{
						var entity1count = QueryExecutor.GatherEntity(entity1idBuffer, entity1idxBuffers, tables1id, e1iter);
						var entity2count = QueryExecutor.GatherEntity(entity2idBuffer, entity2idxBuffers, tables2id, e2iter);

						// Join buffers are rented only if either level gathered entities.
						if(entity1count+entity2count > 0){
							var entityPrevIdBuffer = queryExecutor.GetIDBuffer();
							var indirection = queryExecutor.GetIdxBuffer();
							var newIndirection = queryExecutor.GetIdxBuffer();
							var joinIndexBuffer = queryExecutor.GetJoinIdxBuffer();
							var prevJoinIndexBuffer = queryExecutor.GetJoinIdxBuffer();

							try{
								var entity1Indexes = entity1idxBuffers;
								var entity2IDs = entity2idBuffer;
								int newIndirectionCount = 0;
								// Seeds one join row per gathered entity-1 index, so row k refers
								// to entity-1 index k.
								for(int i = 0; i < entity1count; i += 1){
									joinIndexBuffer[newIndirectionCount, 0] = i;
									newIndirectionCount += 1;
								}

								// Column 0 of the join row indexes entity 1. Its keys are read
								// from the E1C2 table through index list 1, because the join key
								// was defined on the second component.
								queryExecutor.FillReferences<E1C2>(entityPrevIdBuffer, entity1count, joinIndexBuffer, prevJoinIndexBuffer, 0, E1c2tableZero.data, entity1Indexes[1],e2c.parent.key, 1);
								newIndirectionCount = QueryExecutor.Join(entityPrevIdBuffer, entity1count, entity2IDs, entity2count, indirection, newIndirection);

								// With two levels the matches go straight to the processor:
								// indirection picks the entity-1 join row and newIndirection gives
								// the entity-2 index.
								for(int i = 0; i < newIndirectionCount; i += 1){
									var index = indirection[i];
									var entity1Index = prevJoinIndexBuffer[index, 0];
									var entity2Index = newIndirection[i];
									f(
										entity1idBuffer[entity1Index], ref E1c1tableZero.data[entity1Indexes[0][entity1Index]],
										ref E1c2tableZero.data[entity1Indexes[1][entity1Index]],
										entity2idBuffer[entity2Index], ref E2c1tableZero.data[entity2idxBuffers[0][entity2Index]]
									);
								}
							}catch (QueryExecutor.HandledException){
								throw;
							}catch (Exception ex){
								queryExecutor.HandleException(ex);
								throw new QueryExecutor.HandledException(ex);
							}finally{
								// Released on every path, in the reverse order of renting.
								queryExecutor.ReleaseJoinIdxBuffer(prevJoinIndexBuffer);
								queryExecutor.ReleaseJoinIdxBuffer(joinIndexBuffer);
								queryExecutor.ReleaseIdxBuffer(newIndirection);
								queryExecutor.ReleaseIdxBuffer(indirection);
								queryExecutor.ReleaseIDBuffer(entityPrevIdBuffer);
							}
						}
					}catch (QueryExecutor.HandledException){
						throw;
					}catch (Exception ex){
						queryExecutor.HandleException(ex);
						throw new QueryExecutor.HandledException(ex);
					}finally{
						// Both index lists go back with the same counts, 1 and 2, that were passed
						// when they were rented.
						queryExecutor.ReleaseIDBuffer(entity2idBuffer);
						queryExecutor.ReleaseIDBuffer(entity1idBuffer);
						queryExecutor.ReleaseIdxBufferList(entity2idxBuffers, 1);
						queryExecutor.ReleaseIdxBufferList(entity1idxBuffers, 2);
					}
				}
			}
			/// <summary>
			/// Back link to the join node, whose key and whose own link to the level-1 node `Exec`
			/// uses.
			/// </summary>
			public Entity2JoinTo1By2<TS2> parent;
			public Func<TS2,Table<E2C1>>table1;
			public E2Components1c(Entity2JoinTo1By2<TS2> parent,Func<TS2,Table<E2C1>> table1){
				this.parent = parent;
				this.table1 = table1;
			}
			
			/// <summary>
			/// Each call creates a new `Prepared` that owns its own enumerators.
			/// </summary>
			public E2Components1c<E2C1>.Prepared Prepare(QueryExecutor queryExecutor){
				return new E2Components1c<E2C1>.Prepared(queryExecutor, this);
			}
			/// <summary>
			/// Adds a third level joined without a key function.
			/// </summary>
			public Entity3JoinTo2ByID<TS3> Join<TS3>() where TS3 : new()
			{
				return new Entity3JoinTo2ByID<TS3>(this);
			}

			/// <summary>
			/// Adds a third level keyed by a value read from this level's E2C1 component.
			/// </summary>
			public Entity3JoinTo2By1<TS3> Join<TS3>(
				Func<TS2, Table<E2C1>> joinTable, Func<E2C1, UInt64> key
			) where TS3 : new()
			{
				return new Entity3JoinTo2By1<TS3>(this, joinTable, key);
			}

			/// <summary>
			/// Adds a third level whose key is read from level 1's E1C2 component instead of from
			/// level 2.
			/// </summary>
			public Entity3JoinTo1By2<TS3> JoinTo1<TS3>(
				Func<TS1, Table<E1C2>> joinTable, Func<E1C2, UInt64> key
			) where TS3 : new()
			{
				return new Entity3JoinTo1By2<TS3>(this, joinTable, key);
			}

			public partial class Entity3JoinTo2ByID<TS3> where TS3 : new(){
			/// <summary>
			/// Back link from the third level to the level-2 components node.
			/// </summary>
			public Entity2JoinTo1By2<TS2>.E2Components1c<E2C1> e2c;
			public Entity3JoinTo2ByID(E2Components1c<E2C1> e2c){
				this.e2c = e2c;
			}
			
			public Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1> Components<E3C1>(Func<TS3, Table<E3C1>> table1)where E3C1 : IComponent, new(){
				return new Entity3JoinTo2ByID<TS3>.E3Components1c<E3C1>(this, table1);
			}

			public Entity3JoinTo2ByID<TS3>.E3Components2cc<E3C1, E3C2> Components<E3C1, E3C2>(
				Func<TS3, Table<E3C1>> table1, Func<TS3, Table<E3C2>> table2
			)
			where E3C1 : IComponent, new()
			where E3C2 : IComponent, new()
			{
				return new Entity3JoinTo2ByID<TS3>.E3Components2cc<E3C1, E3C2>(
					this, table1, table2
				);
			}

			
			public partial class E3Components1c<E3C1> where E3C1 : IComponent, new(){
			/// <summary>
			/// Back link to the join node that created this components node, as at the other
			/// levels.
			/// </summary>
			public Entity3JoinTo2ByID<TS3> parent;
			public Func<TS3,Table<E3C1>>table1;
			public E3Components1c(Entity3JoinTo2ByID<TS3> parent,Func<TS3,Table<E3C1>> table1){
				this.parent = parent;
				this.table1 = table1;
			}
			
			}
			}
			}
			}
		}

	}}
}
