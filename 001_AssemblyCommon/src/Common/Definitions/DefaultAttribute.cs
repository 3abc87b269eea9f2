/*
 * Field attribute, allowed once per field, that holds a default value and renders it as text.
 */
using System;

namespace ES.Definitions
{

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class DefaultAttribute: Attribute {

		private readonly object value;
		private readonly bool addQuoteIfString;

		public DefaultAttribute(object value, bool addQuoteIfString = true) 
		{
			this.value = value;
			this.addQuoteIfString = addQuoteIfString;
		}


		/// <summary>
		/// Enums render as their integer value. When quoting is on, a string is wrapped in single
		/// quotes with inner quotes doubled, so it's becomes 'it''s'.
		/// </summary>
		public string GetValue() 
		{
			if ( value.GetType().IsEnum )
				return ((int)value).ToString();
			else if (value is string && addQuoteIfString)
				return "'" + ((string)value).Replace("'", "''") + "'";
			else return value.ToString();
		}
	}
}
