/*
 * Holds field widths: either bits alone, or sign, exponent and mantissa.
 */
using System;

namespace Common
{
	[AttributeUsage (AttributeTargets.Field, AllowMultiple = false)]  
	public class SizeAttribute : Attribute  
	{
		public int bits = 0;
		public int sign = 0;
		public int exponent = 0;
		
		/// <summary>
		/// The one-argument form marks sign and exponent as -1.
		/// </summary>
		public SizeAttribute(int bits)
		{
			this.bits = bits;
			this.sign = -1;
			this.exponent = -1;
		}
		
		/// <summary>
		/// The two-argument form fixes sign at 1 and stores the mantissa in bits.
		/// </summary>
		public SizeAttribute(int exponent, int mantissa)
		{
			this.sign = 1;
			this.exponent = exponent;
			this.bits = mantissa;
		}
		
		public SizeAttribute(int sign, int exponent, int mantissa)
		{
			this.sign = sign;
			this.exponent = exponent;
			this.bits = mantissa;
		}
	}
}
