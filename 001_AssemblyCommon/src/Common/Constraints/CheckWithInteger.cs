/*
 * Repeatable field attribute recording an integer comparison; the constructor turns the chosen
 * Operator into its symbol text.
 */
using System;

namespace ES.Constraints
{
	
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class CheckWithInteger : Attribute  {
		public readonly string operatorString;
		public readonly int value;

		public CheckWithInteger(Operator op, int value) {
			switch (op) {
				// For example, GreaterOrEqual with 5 stores ">=" and 5.
				case Operator.Greater:
					operatorString = ">";
					break;
				case Operator.GreaterOrEqual:
					operatorString = ">=";
					break;
			}
			this.value = value;
		}
		
		public enum Operator : int {
			Greater,
			GreaterOrEqual
		}

	}

}
