using System;
using System.Collections.Generic;

namespace Common
{
	public static class SystemExtensions
	{
		/// <summary>
		/// Invokes the dequeue method and passes the returned object to the action.
		/// </summary>
		public static void Pump<T> (this Queue<T> queue, Action<T> f)
		{
			// Count is rechecked each pass, so items that f enqueues are handled too; the queue is
			// empty on return unless f throws.
			while (queue.Count > 0) {
				f (queue.Dequeue ());
			}
		}

		/// <summary>
		/// Invokes the pop method and passes the returned object to the action.
		/// </summary>
		public static void Pump<T> (this Stack<T> stack, Action<T> f)
		{
			while (stack.Count > 0) {
				f (stack.Pop ());
			}
		}
	}
}
