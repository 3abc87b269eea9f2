/*
 * Marker attribute for structs, carrying no data, allowed once each.
 */
using System;

namespace ES.Format
{
	[AttributeUsage(AttributeTargets.Struct, AllowMultiple = false)]
	public class ExtendedFormatAttribute : Attribute 
	{
		public ExtendedFormatAttribute () {}
	}
}
