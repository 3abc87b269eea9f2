/*
 * Reusable cursors over a Table's live rows that yield row positions into its parallel arrays, not
 * ids. Reset with a table must be called before the first MoveNext, and calling it again rebinds
 * the cursor to another table without allocating. The filtered variants skip rows their predicate
 * rejects, and the time variant also passes the value stored by Reset to the predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ES
{
    public class IndexEnumerator<C> : IEnumerator<int> where C : IComponent, new()
    {
        Table<C> table;
        int pos;

        public int Current { get { return pos; } }
        object IEnumerator.Current { get { return pos; } }

        public IndexEnumerator()
        {
            table = null;
            pos = -1;
        }

        public void Reset(Table<C> table)
        {
            this.table = table;
            this.pos = -1;
        }

        public void Reset()
        {
            pos = -1;
        }

        /// <summary>
        /// count is re-read on every step, so changes to the table during iteration affect what is
        /// visited; Current is -1 before the first call.
        /// </summary>
        public bool MoveNext()
        {
            return (++pos) < table.count;
        }

        public void Dispose()
        {

        }
    }

    public class FilteredIndexEnumerator<C> : IEnumerator<int> where C : IComponent, new()
    {
        Func<C, bool> filter;
        Table<C> table;
        int pos;

        public int Current { get { return pos; } }
        object IEnumerator.Current { get { return pos; } }

        public FilteredIndexEnumerator(Func<C, bool> filter)
        {
            this.filter = filter;
            table = null;
            pos = -1;
        }

        public void Reset(Table<C> table)
        {
            this.table = table;
            this.pos = -1;
        }

        public void Reset()
        {
            pos = -1;
        }

        public bool MoveNext()
        {
            // Advances past rejected rows, and the filter receives a copy of each row; after a
            // false return pos stays at or past count.
            while ((++pos) < table.count)
            {
                if (filter(table.data[pos])) return true;
            }
            return false;
        }

        public void Dispose()
        {

        }
    }

    public class FilteredTimeIndexEnumerator<C> : IEnumerator<int> where C : IComponent, new()
    {
        Func<C, int, bool> filter;
        Table<C> table;
        int pos;
        int time;

        public int Current { get { return pos; } }
        object IEnumerator.Current { get { return pos; } }

        public FilteredTimeIndexEnumerator(Func<C, int, bool> filter)
        {
            this.filter = filter;
            table = null;
            pos = -1;
        }

        /// <summary>
        /// The time given here is stored and passed to every filter call until the next Reset with
        /// a table and time.
        /// </summary>
        public void Reset(Table<C> table, int time)
        {
            this.table = table;
            this.pos = -1;
            this.time = time;
        }

        public void Reset()
        {
            pos = -1;
        }

        public bool MoveNext()
        {
            while ((++pos) < table.count)
            {
                if (filter(table.data[pos], time)) return true;
            }
            return false;
        }

        public void Dispose()
        {

        }
    }
}
