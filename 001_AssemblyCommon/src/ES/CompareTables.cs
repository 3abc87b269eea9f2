/*
 * Finds which row ids differ between two tables with one merge pass over their sorted id arrays.
 * Ids found only in the second table go to added and ids found only in the first go to deleted.
 * Shared ids go to kept only on request. Only ids are compared, never row data, and the results go
 * into the comparer's reusable tables.
 */
namespace ES
{
    public class CompareTables : TableSet<CompareTables>
    {
        public Table<CompareComponent> added;
        public Table<CompareComponent> deleted;
        public Table<CompareComponent> kept;
    }

    public class TableComparer
    {
        public CompareTables tables;

        public TableComparer()
        {
            tables = new CompareTables();
        }

        /// <summary>
        /// Both id arrays must be ascending, as Table keeps them. Example: t1 {1,3,5} and t2 {3,4}
        /// give deleted {1,5} and added {4}, and give kept {3} only when diffKept is true.
        /// </summary>
        public void Compare<C1, C2>(Table<C1> t1, Table<C2> t2, bool diffKept = false) where C1 : IComponent where C2 : IComponent
        {
            tables.Clear();
            int i1 = 0;
            int i2 = 0;
            int t1Size = t1.Count;
            int t2Size = t2.Count;
            while (i1 < t1Size && i2 < t2Size)
            {
                if (t1.ids[i1] == t2.ids[i2])
                {
                    if (diffKept)
                    {
                        tables.kept.Add(t1.ids[i1]);
                    }
                    i1++;
                    i2++;
                    continue;
                }
                else if (t1.ids[i1] > t2.ids[i2])
                {
                    tables.added.Add(t2.ids[i2]);
                    i2++;
                    continue;
                }
                else
                {
                    tables.deleted.Add(t1.ids[i1]);
                    i1++;
                    continue;
                }
            }
            while (i1 < t1Size)
            {
                tables.deleted.Add(t1.ids[i1++]);
            }
            while (i2 < t2Size)
            {
                tables.added.Add(t2.ids[i2++]);
            }
        }
    }
}
