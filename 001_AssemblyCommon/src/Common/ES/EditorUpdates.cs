/*
 * Applies single-row edits, sent as newline-separated text, to the table field named by the first
 * token, and raises Version after each edit. Update and delete name the row by key. Add creates
 * the key, then applies each following name/value token pair to it.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace ES
{
	// place to store information about TableSets changes made in editor
	public partial class TableSet<TSelf> where TSelf : class, new()
	{
		/// <summary>
		/// Forces en-US culture on the calling thread so numbers parse and print the same on every
		/// machine; the change stays on the thread after the call.
		/// </summary>
		internal static void SetLocale()
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
		}

		public string ApplyEditorUpdate(string msg)
		{
			SetLocale();
			var tokens = msg.Split('\n');

			var field = typeof(TSelf).GetField(tokens[0]);

			var oldKey = ulong.Parse(tokens[2]);
			var table = (ITable)field.GetValue(this);
			table.ApplyEditorUpdate(tokens[1], oldKey, tokens[3]);
			Version++;

			return "";
		}

		public string ApplyEditorAdd(string msg)
		{
			SetLocale();
			var tokens = msg.Split('\n');

			var field = typeof(TSelf).GetField(tokens[0]);

			var key = ulong.Parse(tokens[1]);
			var table = (ITable)field.GetValue(this);
			table.ApplyEditorAdd(key);

			// Trailing tokens pair up as name then value; an odd count throws
			// IndexOutOfRangeException on the last name.
			for (int i = 2; i < tokens.Length; i += 2)
				table.ApplyEditorUpdate(tokens[i], key, tokens[i + 1]);

			Version++;
			return "";
		}

		public string ApplyEditorDelete(string msg)
		{
			SetLocale();
			var tokens = msg.Split('\n');

			var field = typeof(TSelf).GetField(tokens[0]);

			var key = ulong.Parse(tokens[1]);
			var table = (ITable)field.GetValue(this);
			table.ApplyEditorDelete(key);
			Version++;

			return "";
		}
	}
}
