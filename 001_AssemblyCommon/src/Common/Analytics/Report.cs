/*
 * Serializes lists of objects as newline-separated JSON objects, one per item, by reflecting over
 * the item type's public instance fields. Each object starts with the version string, then
 * whatever the caller's callback appends, then every field whose value is not null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq;
using System.Globalization;

namespace Common.Analytics
{
	public class Report
	{
		/// <summary>
		/// Captured in local time when the report is created; PackJSON converts it to UTC.
		/// </summary>
		public DateTime time = DateTime.Now;
	}

	public class Analytics<T> where T: new()
	{
		protected Common.Debug.ILogger log;
		public string version = "0";

		protected Analytics(Common.Debug.ILogger log)
		{
			this.log = log;
		}

		protected string PackJSON<D>(List<D> data, Action<StringBuilder> packExtra)
		{
			var fields = typeof(D).GetFields(BindingFlags.Instance|BindingFlags.Public).ToArray();
			var sb = new StringBuilder();

			foreach (var report in data)
			{
				sb.Append("{\"version\":\""+version+"\",");
				// packExtra must append at least one name:value pair with no trailing comma,
				// because the version entry already ends with a comma and every field below adds
				// its own leading comma.
				packExtra(sb);

				foreach (var f in fields)
				{
					var value = f.GetValue(report);
					if (value == null)
						continue;

					sb.Append(",");
					sb.Append("\""+f.Name+"\":");

					string valueStr;
					// Dates become quoted UTC timestamps in sortable form with a Z suffix, and
					// formattable values use the invariant culture, so decimals always use a dot.
					if (f.FieldType == typeof(string))
						valueStr = DataPacker.PrepareString((string)value);
					else if (f.FieldType == typeof(DateTime))
						valueStr = "\"" + ((DateTime)value).ToUniversalTime().ToString("s") + "Z\"";
					else if (value is bool)
						valueStr = (bool)value ? "true" : "false";
					else if (value is IFormattable)
						valueStr = ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
					else
						valueStr = value.ToString();

					sb.Append(valueStr);
				}

				sb.Append("}\n");
			}

			return sb.ToString();
		}
	}
}
