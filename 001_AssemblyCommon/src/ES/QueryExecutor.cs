/*
 * Pools reusable index buffers and provides static helpers that intersect and join ascending id
 * columns of component tables. Buffers are sized for 2000 rows; callers take them with a Get
 * method and return them with the paired Release method. GatherEntity finds the ids present in
 * every table. Join pairs foreign keys with ids. FillReferences and FillIDReferences collect one
 * key per joined row and reorder the rows by that key through SortByForeignKey. All sorting calls
 * on one instance share the fkSortValueIdx scratch array.
 */
using System;
using System.Collections.Generic;

namespace ES
{
	public class QueryExecutor
	{
		/// <summary>
		/// Wraps raw execution exceptions, if handler is specified - it will be invoked before throw
		/// </summary>	
		public class HandledException : Exception
		{
			/// <summary>
			/// The raw exception is kept as the inner exception.
			/// </summary>
			public HandledException(Exception handledException) : base("crash dumped", handledException) {}
		}



		/// <summary>
		/// Capacities: rows per buffer, index arrays per list, and columns per join index row.
		/// </summary>
		private const int maxTableSize = 2000;
		private const int maxComponentsPerEntity = 8;
		private const int maxJoinDepth = 6;

		private System.Collections.Generic.Stack<ulong[]> idPool = new Stack<ulong[]>();
		private System.Collections.Generic.Stack<int[]> idxPool = new Stack<int[]>();
		private System.Collections.Generic.Stack<int[][]> idxListPool = new Stack<int[][]>();
		private System.Collections.Generic.Stack<int[,]> joinIdxPool = new Stack<int[,]>();
		/// <summary>
		/// Records, for each sorted position, the row it came from. The Fill methods set it and
		/// SortByForeignKey permutes it alongside fk.
		/// </summary>
		private int[] fkSortValueIdx = new int[maxTableSize];

		private System.Action<System.Exception> exceptionHandler;
		
		public QueryExecutor(System.Action<System.Exception> exceptionHandler = null)
		{
			this.exceptionHandler = exceptionHandler;

			// Fixed numbers of each buffer are pre-allocated. Get methods allocate when a pool is
			// empty, and Release pushes any array back, so pools can grow past these counts.
			for (int i = 0; i < 20; i++)
				idPool.Push(new ulong[maxTableSize]);

			for (int i = 0; i < 50; i++)
				idxPool.Push(new int[maxTableSize]);

			for (int i = 0; i < 15; i++)
				idxListPool.Push(new int[maxComponentsPerEntity][]);

			for (int i = 0; i < 12; i++)
				joinIdxPool.Push(new int[maxTableSize, maxJoinDepth]);
		}


		public void HandleException(Exception e) 
		{
			if ( exceptionHandler != null )
				exceptionHandler(e);
		}

		public ulong[] GetIDBuffer() 
		{		
			if (idPool.Count > 0) 
				return idPool.Pop();
			 else 
			 	return new ulong[maxTableSize];
		}

		public void ReleaseIDBuffer(ulong[] buf) 
		{
			if (buf == null)
				throw new ArgumentNullException();
			idPool.Push(buf);
		}

		public int[] GetIdxBuffer() 
		{		
			if (idxPool.Count > 0) 
				return idxPool.Pop();
			 else 
			 	return new int[maxTableSize];
		}

		public void ReleaseIdxBuffer(int[] buf) 
		{
			if (buf == null)
				throw new ArgumentNullException();
			idxPool.Push(buf);
		}

		public int[,] GetJoinIdxBuffer() 
		{		
			if (joinIdxPool.Count > 0) 
				return joinIdxPool.Pop();
			 else 
			 	return new int[maxTableSize, maxJoinDepth];
		}

		public void ReleaseJoinIdxBuffer(int[,] buf) 
		{
			if (buf == null)
				throw new ArgumentNullException();
			joinIdxPool.Push(buf);
		}

		/// <summary>
		/// Only the first count slots get buffers, so count must not exceed 8. Pass the same count
		/// to ReleaseIdxBufferList so that each buffer is returned.
		/// </summary>
		public int[][] GetIdxBufferList(int count) 
		{
			int[][] list = idxListPool.Count > 0 ? idxListPool.Pop() : new int[maxComponentsPerEntity][];
			for (int i = 0; i < count; i++)
				list[i] = GetIdxBuffer();
			return list;
		}

		public void ReleaseIdxBufferList(int[][] list, int count) 
		{
			if (list == null)
				throw new ArgumentNullException();

			for (int i = 0; i < count; i++)
				ReleaseIdxBuffer(list[i]);
			idxListPool.Push(list);
		}

		/// <summary>
		/// Each iterator walks row positions of one table, and tables[i] maps a position to an
		/// ascending id. Every iterator must already sit on a valid element. The method returns the
		/// number of matches. Example: ids {1,2,4} and {2,3,4} give candidate 1, which is raised to
		/// 2 by the second chain; both match, so 2 is recorded. Next is min(4,3)=3, which is raised
		/// to 4, and 4 is recorded. The iterators then run out, and 2 is returned.
		/// </summary>
		public static int GatherEntity(ulong[] id, int[][] idx, ulong[][] tables, IEnumerator<int>[] idxIter) 
		{
			bool overflow = false;
			int j = 0;
			//first idx values
			ulong idx0 = tables[0][idxIter[0].Current];

			//main gathering loop
			while (!overflow) 
			{
				//1. looping chains
				bool preciseMath = true; //all indexes at same ids
				for (int i = 0; i < idxIter.Length; i++) 
				{
					//2. equalizing all chains
					ulong idxI = tables[i][idxIter[i].Current];
					while (idxI < idx0) 
					{
						if (!idxIter[i].MoveNext()) 
						{
							overflow = true;
							break;
						}
						idxI = tables[i][idxIter[i].Current];
					}

					if (overflow)
						break;

					// A chain that landed above the candidate makes its id the new candidate, and
					// the scan restarts from chain 0.
					if (idxI != idx0) //single index chain moved forward
					{
						preciseMath = false;
						idx0 = idxI;
						break;
					}

				}

				if (overflow)
					break;
				
				//3 gathering equalized chains
				if (preciseMath) 
				{
					ulong nextIdx0= ulong.MaxValue;
					for (int i = 0; i < idxIter.Length; i++) 
					{
						idx[i][j] = idxIter[i].Current;
						// A match is still recorded when an iterator runs out here; the loop ends
						// afterwards.
						overflow |= !idxIter[i].MoveNext();
						if (!overflow)
							nextIdx0 = Math.Min(tables[i][idxIter[i].Current], nextIdx0);		//	important, cuz on overflow !MoveNext() doesn't reset value in Current 
					}
					id[j++] = idx0;
					idx0 = nextIdx0;
				}
			}

			return j;
		}

		/// <summary>
		/// Both arrays must be ascending. The inner loop advances only i, so several keys can pair
		/// with one id. For example, fk {2,2,5} with id2 {2,5} yields pairs (0,0), (1,0) and (2,1),
		/// so n=3. The output arrays must hold every pair.
		/// </summary>
		public static int Join(ulong[] fk, int count1, ulong[] id2, int count2, int[] joinedIdx1, int[] joinedIdx2) 
		{
			int n = 0;
			

			int i = 0, j = 0;
			//group iteration algorithm, looking for runs of equal values
			//assume both arrays are sorted

			for(;;) 
			{
				while(i < count1 && fk[i] < id2[j]) i++;
				if(i>=count1) break;

				while(j < count2 && id2[j] < fk[i]) j++;
				if(j>=count2) break;

				//whilst equal parts of two array, process indexes
				while(fk[i] == id2[j]) 
				{
					//record indexes
					joinedIdx1[n] = i;
					joinedIdx2[n++] = j;
					if ( ++i >= count1 ) return n;
				}
			}
			return n;
		}

		// ----- join table values

		// sorting foreign keys with
		// is a generalized ( and optimized ) sorting algorithm used for joined values
		private void SortByForeignKey(ulong[] fk, int[,] valuesPre, int[,] valuesPost, int count, int depth) 
		{
			// Comb sort that shrinks the gap by about 1.247 (10, 8, 6, 4, 3, 2, 1) and repeats
			// gap-1 passes until nothing swaps. It uses an XOR swap to move fk and fkSortValueIdx
			// together. Equal keys may change their relative order.
			int gap = count;
			bool swapped = true;
			while (gap > 1 || swapped) 
			{
				if (gap > 1)
					gap = (int)(gap / 1.247330950103979);

				int i = 0;
				swapped = false;
				for (; i + gap < count; i++) 
				{
					if (fk[i] > fk[i + gap]) 
					{
						//SWAP
						fk[i] ^= fk[i + gap];
						fkSortValueIdx[i] ^= fkSortValueIdx[i + gap];
		
						fk[i + gap] ^= fk[i];
						fkSortValueIdx[i + gap] ^= fkSortValueIdx[i];

						fk[i] ^= fk[i + gap];   
						fkSortValueIdx[i] ^= fkSortValueIdx[i + gap];
						swapped = true;
					}
				}
			}

			//copy all idx lesser for iteration speed
			//fk already sorted, just transfer idx's
			for (int i = 0; i < count; i++) 
			{
				// Copies each source row's depth columns to its sorted slot, so valuesPre and
				// valuesPost must be different arrays.
				int valueIdx = fkSortValueIdx[i];
				for (int d = 0; d < depth; d++)
					valuesPost[i,d] = valuesPre[valueIdx,d];
			}
		}

	

		public void FillReferences<C>(ulong[] fk, int count, int[,] idxPre, int[,] idxPost, int idxPos, C[] tableData, int[] tableIdx, Func<C, ulong> key, int depth) where C : IComponent, new()
		{
			for (int i = 0; i < count; i++) 
			{
				// Column idxPos of the joined row gives a position into tableIdx, which gives the
				// data row whose foreign key is taken.
				int idx = tableIdx[idxPre[i, idxPos]];
				fk[i] = key(tableData[idx]);
				fkSortValueIdx[i] = i;
			}
			SortByForeignKey(fk, idxPre, idxPost, count, depth);
		}

		public void FillIDReferences(ulong[] fk, int count, int[,] idxPre, int[,] idxPost, int idxPos, ulong[] tableID, int[] tableIdx, int depth) 
		{
			for (int i = 0; i < count; i++) 
			{
				// Same as FillReferences, but the key is the table's own id at that row.
				int idx = tableIdx[idxPre[i, idxPos]];
				fk[i] = tableID[idx];
				fkSortValueIdx[i] = i;
			}
			SortByForeignKey(fk, idxPre, idxPost, count, depth);
		}



	}
}
