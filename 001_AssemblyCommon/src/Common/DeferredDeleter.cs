/*
 * DeferredDeleter queues ids and removes them from its table in one Commit, after which it is
 * unbound. Delete and Reset both throw unless the deleter is in the right state: Delete needs a
 * bound table, and Reset needs an unbound table with no pending ids. RangeAttribute only holds a
 * min and max for a field. EIDRange hands out ids counting up from a starting value.
 */
using System;
using System.Collections.Generic;

namespace ES
{
	public class DeferredDeleter
	{
		private ITable table;
		private List<ulong> ids;

		public DeferredDeleter(ITable t)
		{
			ids = new List<ulong>();
			table = t;
		}

		public void Reset(ITable t)
		{
			if (table != null)
			{
				throw new InvalidOperationException();
			}

			if (ids.Count > 0)
			{
				throw new InvalidOperationException();
			}

			table = t;
		}

		public void Delete(ulong id)
		{
			if (table == null)
			{
				throw new InvalidOperationException();
			}

			ids.Add(id);
		}

		public void Commit()
		{
			foreach (ulong id in ids)
			{
				table.Delete(id);
			}

			ids.Clear();
			// After Commit the deleter is unbound, so Delete throws until Reset supplies a table.
			table = null;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class RangeAttribute : Attribute
	{
		public readonly ulong min, max;

		public RangeAttribute(ulong min, ulong max)
		{
			this.min = min;
			this.max = max;
		}
	}

	public struct EIDRange
	{
		public ulong nextID;

		public EIDRange(ulong min)
		{
			nextID = min;
		}

		public ulong Next()
		{
			// Post-increment: starting at 100, Next returns 100 and then 101.
			return nextID++;
		}

		public void UnpackJSON(string str)
		{
			nextID = ulong.Parse(str);
		}
	}
}
