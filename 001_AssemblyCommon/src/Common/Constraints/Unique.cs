/*
 * Repeatable attribute on structs or fields that stores the column names passed to it.
 */
using System;

namespace ES.Constraints
{
	
	[AttributeUsage(AttributeTargets.Struct | AttributeTargets.Field, AllowMultiple = true)]
	public class Unique : Attribute  {
		public readonly string[] columns;

		public Unique(params string[] columns) {
			this.columns = columns;
		}
	}

}
