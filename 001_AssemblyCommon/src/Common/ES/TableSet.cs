/*
 * Manages a set of tables (ITable) and entity-ID ranges (EIDRange) that a subclass TSelf declares
 * as public fields, handling them generically through reflection. Reset, clear, copy and merge run
 * through per-type delegates, which the Init methods build with DynamicMethod IL or which are
 * bound from a pre-generated ILGenerated type, and which are then cached in static fields.
 * PackJSON and UnpackJSON write and read a line-based text form of every table and range after
 * forcing en-US culture. Row deletions requested during iteration are queued in pooled deleters
 * and applied together by Commit.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Reflection.Emit;
using System.Text;
using System.Collections.Generic;

namespace ES
{
	public partial class TableSet<TSelf> : ITableSet where TSelf : class, new()
	{
		// IL generated action callse
		static Action<TSelf> resetAction;
		/// <summary>
		/// Static fields of a generic class exist once per TSelf, so each concrete table set builds
		/// or binds its own four delegates once and shares them across all its instances.
		/// </summary>
		static Action<TSelf> clearAction;
		static Action<TSelf, TSelf> copyAction;
		static Action<TSelf, TSelf> mergeAction;
		/// <summary>
		/// deferredDeleters holds the deleters handed out since the last Commit, and the pool holds
		/// committed ones for reuse.
		/// </summary>
		private List<DeferredDeleter> deferredDeleters = null;
		private Stack<DeferredDeleter> deferredDeletersPool = null;
		/// <summary>
		/// Starts at 1 in the constructor, is raised by each editor edit, and is taken from the
		/// source in Copy.
		/// </summary>
		public int Version { get; set; }

		// need to be called outside mono to init IL generator
		static public void InitResetAction()
		{
			// inspect type
			if (resetAction == null)
			{

				// prepare IL generator
				var method = new DynamicMethod("DoReset" + typeof(TSelf).ToString(), null, new Type[] { typeof(TSelf) }, Assembly.GetExecutingAssembly().ManifestModule, true);
				// The emitted method assigns a fresh object to each public field in name order.
				// EIDRange fields get new EIDRange(min) from their Range attribute, other types
				// get their public parameterless constructor, and types without one keep their
				// current value.
				ILGenerator il = method.GetILGenerator();

				// loop over fields
				var fields = typeof(TSelf).GetFields(BindingFlags.Instance | BindingFlags.Public);
				FieldInfo[] orderedFields = fields.OrderBy(fld => fld.Name).ToArray();

				foreach (var field in orderedFields)
				{
					ConstructorInfo cons = null;
					if (field.FieldType == typeof(EIDRange))
					{
						// The Range attribute must be the first custom attribute on every EIDRange
						// field; otherwise this index or cast throws while the delegate is built.
						var r = (RangeAttribute)field.GetCustomAttributes(true)[0];
						cons = field.FieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(ulong) }, null);
						if (cons != null)
						{
							il.Emit(OpCodes.Ldarg_0);
							il.Emit(OpCodes.Ldc_I8, (long)r.min);
							il.Emit(OpCodes.Newobj, cons);
							il.Emit(OpCodes.Stfld, field);
						}
						else
						{
							il.Emit(OpCodes.Nop);
						}
					}
					else
					{
						// get default constructor
						cons = field.FieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
						if (cons != null)
						{
							il.Emit(OpCodes.Ldarg_0);
							il.Emit(OpCodes.Newobj, cons);
							il.Emit(OpCodes.Stfld, field);
						}
						else
						{
							il.Emit(OpCodes.Nop);
						}
					}
				}

				il.Emit(OpCodes.Ret);

				// create action delegate
				resetAction = (Action<TSelf>)method.CreateDelegate(typeof(Action<TSelf>));
			}
		}

		// need to be called outside mono to init IL generator
		static public void InitClearAction()
		{
			// inspect type
			if (clearAction == null)
			{
				// prepare IL generator
				var method = new DynamicMethod("DoClear" + typeof(TSelf).ToString(), null, new Type[] { typeof(TSelf) }, Assembly.GetExecutingAssembly().ManifestModule, true);
				// The emitted method calls Clear() on each field implementing ES.ITable and keeps
				// the existing table objects, unlike Reset, which replaces them; EIDRange and
				// other fields are left alone.
				ILGenerator il = method.GetILGenerator();

				// loop over fields
				var fields = typeof(TSelf).GetFields(BindingFlags.Instance | BindingFlags.Public);
				FieldInfo[] orderedFields = fields.OrderBy(fld => fld.Name).ToArray();

				foreach (var field in orderedFields)
				{
					// bail out fields that are not ITables
					if (field.FieldType.GetInterface("ES.ITable") == null)
						continue;

					// item
					il.Emit(OpCodes.Ldarg_0);
					il.Emit(OpCodes.Ldfld, field);

					// clear
					il.Emit(OpCodes.Callvirt, field.FieldType.GetMethod("Clear", Type.EmptyTypes));
				}

				il.Emit(OpCodes.Ret);

				// create action delegate
				clearAction = (Action<TSelf>)method.CreateDelegate(typeof(Action<TSelf>));
			}
		}

		// need to be called outside mono to init IL generator
		static public void InitCopyAction()
		{
			// inspect type
			if (copyAction == null)
			{
				// prepare IL generator
				var method = new DynamicMethod("DoCopy" + typeof(TSelf).ToString(), null, new Type[] { typeof(TSelf), typeof(TSelf) }, Assembly.GetExecutingAssembly().ManifestModule, true);
				// The emitted method uses the second argument as its source. Tables copy through
				// their own Copy, value types and strings are assigned, and any other field type
				// is only reported to the console and left as it was.
				ILGenerator il = method.GetILGenerator();

				// loop over fields
				var fields = typeof(TSelf).GetFields(BindingFlags.Instance | BindingFlags.Public);
				FieldInfo[] orderedFields = fields.OrderBy(fld => fld.Name).ToArray();

				foreach (var field in orderedFields)
				{
					if (field.FieldType.GetInterface("ES.ITable") != null)
					{
						// this.member1.Copy(copyTable.member1)

						// this
						il.Emit(OpCodes.Ldarg_0);
						il.Emit(OpCodes.Ldfld, field);

						// parameter
						il.Emit(OpCodes.Ldarg_1);
						il.Emit(OpCodes.Ldfld, field);

						// copy
						il.Emit(OpCodes.Callvirt, field.FieldType.GetMethod("Copy", new Type[] { field.FieldType }));
					}
					else if (field.FieldType.IsValueType || field.FieldType == typeof(string))
					{
						// this.member1 = copyTable.member1

						// this
						il.Emit(OpCodes.Ldarg_0);

						// parameter
						il.Emit(OpCodes.Ldarg_1);
						il.Emit(OpCodes.Ldfld, field);

						// assign
						il.Emit(OpCodes.Stfld, field);
					}
					else
					{
						Console.WriteLine("not copy " + field.FieldType.FullName + " " + field.Name);
					}
				}

				il.Emit(OpCodes.Ret);

				// create action delegate
				copyAction = (Action<TSelf, TSelf>)method.CreateDelegate(typeof(Action<TSelf, TSelf>));
			}
		}

		// need to be called outside mono to init IL generator
		static public void InitMergeAction()
		{
			// inspect type
			if (mergeAction == null)
			{
				// prepare IL generator
				var method = new DynamicMethod("DoMerge" + typeof(TSelf).ToString(), null, new Type[] { typeof(TSelf), typeof(TSelf) }, Assembly.GetExecutingAssembly().ManifestModule, true);
				// The emitted method merges tables through their own Merge and, for each EIDRange,
				// keeps whichever side has the larger nextID; other fields are ignored.
				ILGenerator il = method.GetILGenerator();

				// loop over fields
				var fields = typeof(TSelf).GetFields(BindingFlags.Instance | BindingFlags.Public);
				FieldInfo[] orderedFields = fields.OrderBy(fld => fld.Name).ToArray();

				foreach (var field in orderedFields)
				{
					if (field.FieldType == typeof(EIDRange))
					{
						// merge EIDRange
						var nextID = typeof(EIDRange).GetField("nextID");
						Label endLabel = il.DefineLabel();

						// if (this.field.EIDRange < merge.field.EIDRange)
						il.Emit(OpCodes.Ldarg_0);
						il.Emit(OpCodes.Ldfld, field);
						il.Emit(OpCodes.Ldfld, nextID);
						il.Emit(OpCodes.Ldarg_1);
						il.Emit(OpCodes.Ldfld, field);
						il.Emit(OpCodes.Ldfld, nextID);
						// Bge_Un compares unsigned and jumps past the assignment when this side is
						// not behind: with 10 here and 25 in the other set, the other range is
						// taken; with 30 against 25, this one stays.
						il.Emit(OpCodes.Bge_Un, endLabel);

						//     this.field = merge.field
						il.Emit(OpCodes.Ldarg_0);
						il.Emit(OpCodes.Ldarg_1);
						il.Emit(OpCodes.Ldfld, field);
						il.Emit(OpCodes.Stfld, field);

						il.MarkLabel(endLabel);

					}
					else if (field.FieldType.GetInterface("ES.ITable") != null)
					{
						// this.member1.Merge(mergeTable.member1)

						// this
						il.Emit(OpCodes.Ldarg_0);
						il.Emit(OpCodes.Ldfld, field);

						// parameter
						il.Emit(OpCodes.Ldarg_1);
						il.Emit(OpCodes.Ldfld, field);

						// merge
						il.Emit(OpCodes.Callvirt, field.FieldType.GetMethod("Merge", new Type[] { field.FieldType }));
					}
				}

				il.Emit(OpCodes.Ret);

				// create action delegate
				mergeAction = (Action<TSelf, TSelf>)method.CreateDelegate(typeof(Action<TSelf, TSelf>));
			}
		}

		// 'this' storage
		private TSelf this_;

		/// <summary>
		/// Construction runs Reset, so InitResetAction must have run or the ILGenerated type must
		/// be loadable before the first instance is made; with neither, resetAction is null and the
		/// call throws NullReferenceException.
		/// </summary>
		public TableSet()
		{
			// as yields null unless this instance is a TSelf, so a subclass must name itself as
			// TSelf, as CardTables does.
			this_ = this as TSelf;
			Version = 1;

			// init tables
			Reset();
		}

		// clear content
		public void Clear()
		{
			// Each of these four methods first uses a delegate already built by its Init method;
			// otherwise it binds the matching static method of ILGenerated in
			// CommonGameGeneratedAssembly and throws if that type exists without the method.
			Type t = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");

			// call IL clear if available
			if (clearAction == null)
			{
				if (t != null)
				{
					MethodInfo mi = t.GetMethod("DoClearTableSet", new Type[] { typeof(TSelf) });
					if (mi == null)
						throw new Exception("Cannot find reset action");
					clearAction = (Action<TSelf>)Delegate.CreateDelegate(typeof(Action<TSelf>), mi);
				}
			}

			clearAction(this_);
		}

		public void Reset()
		{
			Type t = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");

			// call IL reset if available
			if (resetAction == null)
			{
				if (t != null)
				{
					MethodInfo mi = t.GetMethod("DoResetTableSet", new Type[] { typeof(TSelf) });
					if (mi == null)
						throw new Exception("Cannot find reset action");
					resetAction = (Action<TSelf>)Delegate.CreateDelegate(typeof(Action<TSelf>), mi);
				}
			}

			resetAction(this_);
		}

		public void Copy(TableSet<TSelf> t2)
		{
			Type t = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");

			// call IL copy if available
			if (copyAction == null)
			{
				if (t != null)
				{
					MethodInfo mi = t.GetMethod("DoCopyTableSet", new Type[] { typeof(TSelf), typeof(TSelf) });
					if (mi == null)
						throw new Exception("Cannot find reset action");
					copyAction = (Action<TSelf, TSelf>)Delegate.CreateDelegate(typeof(Action<TSelf, TSelf>), mi);
				}
			}

			copyAction(this_, t2.this_);
			// Version follows the source, so both sets report the same revision after the copy;
			// Merge leaves Version unchanged.
			Version = t2.Version;
		}

		public void Merge(TableSet<TSelf> t2)
		{
			Type t = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");

			// call IL merge if available
			if (mergeAction == null)
			{
				if (t != null)
				{
					MethodInfo mi = t.GetMethod("DoMergeTableSet", new Type[] { typeof(TSelf), typeof(TSelf) });
					if (mi == null)
						throw new Exception("Cannot find merge action");
					mergeAction = (Action<TSelf, TSelf>)Delegate.CreateDelegate(typeof(Action<TSelf, TSelf>), mi);
				}
			}

			mergeAction(this_, t2.this_);
		}

		public void ForTableFields(Action<FieldInfo> f)
		{
			// Fields are sorted by their type name, not their field name; OrderBy is stable, so
			// fields of the same table type keep reflection order.
			var fields = typeof(TSelf).GetFields(BindingFlags.Instance | BindingFlags.Public);
			var orderedFields = fields
				.Where(fld => typeof(ITable).IsAssignableFrom(fld.FieldType))
				.OrderBy(fld => fld.FieldType.Name).ToArray();

			foreach (var field in orderedFields)
			{
				f(field);
			}
		}

		internal string JSON(Func<ITable,string> t, Func<EIDRange,string> r)
		{
			var sb = new StringBuilder();

			// Output is an opening brace line, then a name:value entry ending in a comma and a
			// newline for each table and then each range, then a closing brace. UnpackJSON relies
			// on this layout.
			sb.Append("{\n");

			ForTableFields(field => {
				sb.AppendFormat("{0}:{1},\n", field.Name, t((ITable)field.GetValue(this)));
			});

			ForEIDRangeFields(field => {
				sb.AppendFormat("{0}:{1},\n", field.Name, r((EIDRange)field.GetValue(this)));
			});

			sb.Append("}");

			return sb.ToString();
		}

		public string PackJSON()
		{
			SetLocale();
			return PackJSON(k => true);
		}

		public string PackJSON(Predicate<ulong> filter)
		{
			SetLocale();
			// Each range is written as its nextID alone, and the filter is passed on to every
			// table.
			return JSON(t => t.PackJSON(filter), r => r.nextID.ToString());
		}

		public string PackDescJSON()
		{
			SetLocale();
			return JSON(t => t.PackDescJSON(), r => "{}");
		}

		public void UnpackJSON(string[] lines)
		{
			SetLocale();
			// Starts after the first line and stops before the last, skipping the braces written
			// by JSON.
			var i = 1;
			while (i < lines.Length - 1)
			{
				var fieldName = lines[i++].Split(':');
				// A value starting with '[' marks a table, which reads lines from i on and returns
				// how many it used; anything else is a one-line range.
				if (fieldName[1][0] == '[')
				{
					// FIELD
					var field = typeof(TSelf).GetField(fieldName[0]);

					if (field == null)
						throw new Exception("table " + fieldName[0] + " does not exist in tableset " + typeof(TSelf).Name);

					i+=((ITable)field.GetValue(this)).UnpackJSON(lines, i);
				}
				else
				{
					var field = typeof(TSelf).GetField(fieldName[0]);

					if (field == null)
						throw new Exception("range " + fieldName[0] + " does not exist in tableset " + typeof(TSelf).Name);

					// RANGE
					((EIDRange)field.GetValue(this)).UnpackJSON(fieldName[1].Substring(0, fieldName[1].Length-1));
				}
			}
		}

		public void ForEIDRanges(Action<EIDRange> f)
		{
			ForEIDRangeFields(field => {
				f((EIDRange)field.GetValue(this));
			});
		}

		public void ForEIDRangeFields(Action<FieldInfo> f)
		{
			var fields = typeof(TSelf).GetFields(BindingFlags.Instance | BindingFlags.Public);
			var orderedFields = fields
				.Where(fld => fld.FieldType == typeof(EIDRange))
				.OrderBy(fld => fld.FieldType.Name).ToArray();

			foreach (var field in orderedFields)
			{
				f(field);
			}
		}

		// get a deferred deleter that will delete
		// the supplied rows at commit time
		// to avoid interupting the current iteration
		public DeferredDeleter GetDeferredDeleter(ITable t)
		{
			// use a pool if we can
			DeferredDeleter ddel;
			// A pooled deleter is pointed at the new table. The pool is non-null only once the
			// list is, since both are created together.
			if(deferredDeletersPool != null && deferredDeletersPool.Count > 0)
			{
				ddel = deferredDeletersPool.Pop();
				ddel.Reset(t);
			}
			else
			{
				// initialise deferred deleters if necessary
				if(deferredDeleters == null)
				{
					deferredDeleters = new List<DeferredDeleter>();
					deferredDeletersPool = new Stack<DeferredDeleter>();
				}

				ddel = new DeferredDeleter(t);
			}

			// Each deleter handed out is tracked until Commit. Callers must not keep one after
			// Commit, since it returns to the pool and may be handed out again for another table.
			deferredDeleters.Add(ddel);
			return ddel;
		}

		// commit any outstanding deferred deletions
		public void Commit()
		{
			if(deferredDeleters == null)
				return;

			foreach(var d in deferredDeleters)
			{
				// Each deleter applies its queued deletions here, after iteration is over, and
				// then goes back to the pool.
				d.Commit();
				deferredDeletersPool.Push(d);
			}
			deferredDeleters.Clear();
		}
	}
}
