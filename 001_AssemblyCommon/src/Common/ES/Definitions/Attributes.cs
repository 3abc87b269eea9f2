/*
 * Field attribute carrying one type name string, allowed at most once per field.
 */
using System;

namespace ES.Definitions
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class CustomTypeAttribute: Attribute
	{
		public readonly string type;
		public CustomTypeAttribute(string type)
		{
			this.type = type;
		}
	}
}
