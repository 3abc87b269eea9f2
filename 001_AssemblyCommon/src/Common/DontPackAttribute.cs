/*
 * Carries no data; at most one may be applied to a field.
 */
using System;

namespace Common
{
	[AttributeUsage (AttributeTargets.Field, AllowMultiple = false)]  
	public class DontPackAttribute : Attribute  
	{
	}
}
