/*
 * Stores components of type C as rows keyed by ulong ids in two parallel arrays kept sorted by id,
 * so lookups, inserts and deletes use a binary search plus a shift of the tail. Only the first
 * count slots are live; slots past count keep old values and are reused. The query and callback
 * methods scan rows in ascending id order and pass ref to the stored element where a write must
 * persist. A reflection-based text format writes one row per line through DataPacker and reads it
 * back, a description method reports field types and attribute metadata, and the editor methods
 * apply single-row changes.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ES.Constraints;

namespace ES
{
    public class Table<C> : ITable where C : IComponent
    {
        /// <summary>
        /// The ref C parameters hand callbacks the stored array element itself, so writes made in a
        /// callback change the row in place rather than a copy.
        /// </summary>
        public delegate void EachRowAction(ulong id, ref C c);
        public delegate void ModifyCallback(ref C c);
        public delegate A FoldFunction<A, D>(A acc, ref C c, D d);
        public delegate void AssignCallback<V>(ref C c, V v);
        public delegate bool FindFirstAndAssignCallback<V0>(ref C c, V0 v0);
        public delegate bool FindFirstAndAssignCallback<V0, V1>(ref C c, V0 v0, V1 v1);
        public delegate bool FindFirstAndAssignCallback<V0, V1, V2>(ref C c, V0 v0, V1 v1, V2 v2);
        public delegate void FindAndAssignCallback<F, V>(ulong id, ref C c, F f, V v);
        public delegate bool CheckBestCallback<V>(ref C c, V v);

        /// <summary>
        /// Capacity grows linearly by this many slots whenever an insert finds the arrays full, and
        /// both arrays are copied each time.
        /// </summary>
        const int bufferIncrement = 10;
        /// <summary>
        /// ids and data are parallel, so ids[i] is the key of data[i]; within the first count slots
        /// ids are strictly ascending, which every BinarySearch call here depends on.
        /// </summary>
        public ulong[] ids;
        public C[] data;
        /// <summary>
        /// Number of live rows; slots from count up to the array length hold leftovers.
        /// </summary>
        public int count;

        public int Count {
            get { return count; }
            // Setting only moves the live-row boundary; the arrays are neither resized nor
            // cleared.
            set { count = value; }
        }

        public Table()
        {
            // Starting capacity, so the first 30 inserts allocate nothing.
            int initialSize = 30;
            ids = new ulong[initialSize];
            data = new C[initialSize];
        }

        public void Clear()
        {
            // Keeps the arrays and their old contents, so later adds reuse the capacity.
            count = 0;
        }

        public void Copy(Table<C> other)
        {
            if (other.count == 0)
            {
                count = 0;
                return;
            }
            // Reallocates at exactly the source size only when the source has more rows than fit;
            // otherwise the existing arrays are overwritten and entries past the new count stay as
            // they were.
            if (other.count > data.Length)
            {
                ids = new ulong[other.count];
                data = new C[other.count];
            }
            count = other.count;
            Array.Copy(other.ids, ids, other.count);
            Array.Copy(other.data, data, other.count);
        }

        public void Merge(Table<C> t2)
        {
            // Each row of t2 is added here or overwrites the row with the same id; t2 itself is
            // not changed.
            for (int i = 0; i < t2.count; i++)
            {
                AddReplace(t2.ids[i], ref t2.data[i]);
            }
        }


        /// <summary>
        /// When C is a value type the cast boxes a copy, so f cannot change stored rows; the field
        /// list is rebuilt by reflection for every row.
        /// </summary>
        public void ForRows(Action<IComponent, IOrderedEnumerable<FieldInfo>> f)
        {
            for (int i = 0; i < count; i++)
            {
                f((IComponent)data[i], GetComponentFields());
            }
        }

        public C GetCopy(ulong id)
        {
            int idx = Array.BinarySearch(ids, 0, count, id);
            if (idx < 0)
            {
                // Unlike TryGetCopy, a missing id is an error here.
                throw new IndexOutOfRangeException("ID=" + id + " does not exist in table of " + typeof(C).Name);
            }
            return data[idx];
        }

        public bool TryGetCopy(ulong id, ref C c)
        {
            int idx = Array.BinarySearch(ids, 0, count, id);
            // On a miss c is left untouched, so a value preset by the caller survives.
            if (idx < 0) return false;
            c = data[idx];
            return true;
        }

        public bool Exists(ulong id)
        {
            int idx = Array.BinarySearch(ids, 0, count, id);
            return idx >= 0;
        }

        public bool Any(Func<C, bool> p)
        {
            for (int i = 0; i < count; i++)
            {
                if (p(data[i])) return true;
            }
            return false;
        }

        /// <summary>
        /// Because ids are sorted this is the smallest id; 0 stands for an empty table, and it
        /// cannot clash with ids added through Add since Add rejects 0.
        /// </summary>
        public ulong First()
        {
            if (count > 0)
            {
                return ids[0];
            }
            return 0;
        }

        /// <summary>
        /// Scans in ascending id order and returns the id of the first match, or 0 when none
        /// matches; p receives a copy of each row.
        /// </summary>
        public ulong First(Func<C, bool> p)
        {
            for (int i = 0; i < count; i++)
            {
                if (p(data[i])) return ids[i];
            }
            return 0;
        }

        public bool TryCopyFirst(Func<C, bool> p, ref C c)
        {
            for (int i = 0; i < count; i++)
            {
                if (p(data[i]))
                {
                    c = data[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Binary search finds the row, then the callback writes through a ref to the stored
        /// element; when the id is absent it returns false without calling assign.
        /// </summary>
        public bool Assign<V>(ulong id, AssignCallback<V> assign, V v)
        {
            int idx = Array.BinarySearch(ids, 0, count, id);
            if (idx >= 0)
            {
                assign(ref data[idx], v);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The callback both tests and edits: it gets each row by ref in ascending id order, and
        /// the scan stops at the first row for which it returns true, so edits it made on earlier
        /// rows where it returned false also persist.
        /// </summary>
        public bool FindFirstAndAssign<V0>(FindFirstAndAssignCallback<V0> assign, V0 v0)
        {
            for (int i = 0; i < count; i++)
            {
                if (assign(ref data[i], v0))
                {
                    return true;
                }
            }
            return false;
        }

        public bool FindFirstAndAssign<V0, V1>(FindFirstAndAssignCallback<V0, V1> assign, V0 v0, V1 v1)
        {
            for (int i = 0; i < count; i++)
            {
                if (assign(ref data[i], v0, v1))
                {
                    return true;
                }
            }
            return false;
        }

        public bool FindFirstAndAssign<V0, V1, V2>(FindFirstAndAssignCallback<V0, V1, V2> assign, V0 v0, V1 v1, V2 v2)
        {
            for (int i = 0; i < count; i++)
            {
                if (assign(ref data[i], v0, v1, v2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// p sees a copy for the test; only the first matching row is passed by ref to modifier.
        /// </summary>
        public bool FindFirstAndModify(Func<C, bool> p, ModifyCallback modifier)
        {
            for (int i = 0; i < count; i++)
            {
                if (p(data[i]))
                {
                    modifier(ref data[i]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Visits every row with its id; any selection has to happen inside the callback.
        /// </summary>
        public void FindAndAssign<F, V>(FindAndAssignCallback<F, V> assign, F f, V v)
        {
            for (int i = 0; i < count; i++)
            {
                assign(ids[i], ref data[i], f, v);
            }
        }

        public void EachRow(EachRowAction eachRowAction)
        {
            for (int i = 0; i < count; i++)
            {
                eachRowAction(ids[i], ref data[i]);
            }
        }

        /// <summary>
        /// Threads acc through every row in ascending id order and passes d unchanged to each call;
        /// an empty table returns acc as given.
        /// </summary>
        public A FoldLeft<A, D>(A acc, FoldFunction<A, D> fold, D d)
        {
            for (int i = 0; i < count; i++)
            {
                acc = fold(acc, ref data[i], d);
            }
            return acc;
        }

        /// <summary>
        /// Returns true only if the callback accepts every row, stopping at the first rejection; an
        /// empty table gives true.
        /// </summary>
        public bool CheckBest<V>(CheckBestCallback<V> checkBest, V v)
        {
            for (int i = 0; i < count; i++)
            {
                if (!checkBest(ref data[i], v))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Largest id, or 0 when empty.
        /// </summary>
        public ulong Last()
        {
            if (count > 0)
            {
                return ids[count - 1];
            }
            return 0;
        }

        /// <summary>
        /// Scans from the highest id downward, so this finds the match with the largest id.
        /// </summary>
        public ulong Last(Func<C, bool> p)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                if (p(data[i])) return ids[i];
            }
            return 0;
        }

        public bool Empty()
        {
            return count == 0;
        }

        /// <summary>
        /// Checks non-decreasing order only, so equal neighbours pass.
        /// </summary>
        public bool IsSorted()
        {
            for (int i = 1; i < count; i++)
            {
                if (ids[i] < ids[i - 1]) return false;
            }
            return true;
        }

        public void Add(ulong id)
        {
            this.Add(id, default(C));
        }

        public void Add(ulong id, C c)
        {
            Add(id, ref c);
        }

        /// <summary>
        /// Id 0 and an id already present both throw. On a miss BinarySearch returns the complement
        /// of the insertion point, so ~idx is where the id belongs: with ids {2,5,9}, adding 7
        /// gives idx = ~2 and the row goes in at position 2, ahead of 9.
        /// </summary>
        public void Add(ulong id, ref C c)
        {
            if (id == 0) throw new ArgumentException("Adding ZERO ID into Table[" + typeof(C).Name + "]");
            int idx = Array.BinarySearch(ids, 0, count, id);
            if (idx >= 0)
            {
                throw new ArgumentException("Adding duplicate ID=" + id + " into Table[" + typeof(C).Name + "]");
            }
            Insert(~idx, id, ref c);
        }

        public void AddReplace(ulong id, C c)
        {
            AddReplace(id, ref c);
        }

        public void AddReplace(ulong id)
        {
            this.AddReplace(id, default(C));
        }

        /// <summary>
        /// Overwrites the row when the id exists and otherwise inserts at its sorted position;
        /// unlike Add it does not reject id 0.
        /// </summary>
        public void AddReplace(ulong id, ref C c)
        {
            int idx = Array.BinarySearch(ids, 0, count, id);
            if (idx >= 0)
            {
                data[idx] = c;
                return;
            }
            Insert(~idx, id, ref c);
        }


        /// <summary>
        /// Fast path for ids greater than the current last id: appends without a search or shift
        /// and returns true. For any other id it returns false and leaves the table unchanged.
        /// Writing slot 0 on an empty table relies on the arrays having nonzero length.
        /// </summary>
        private bool AppendIfLast(ulong id, ref C c)
        {
            if (count == 0)
            {
                ids[0] = id;
                data[0] = c;
                count = 1;
                return true;
            }
            else if (ids[count - 1] < id)
            {
                if (ids.Length > count)
                {
                    ids[count] = id;
                    data[count] = c;
                    count++;
                }
                else
                {
                    // Grows by bufferIncrement and copies the old arrays in full before writing
                    // the new last row.
                    int newSize = ids.Length + bufferIncrement;
                    ulong[] oldIds = ids; C[] oldData = data;
                    ids = new ulong[newSize]; data = new C[newSize];
                    oldIds.CopyTo(ids, 0); oldData.CopyTo(data, 0);
                    ids[count] = id;
                    data[count] = c;
                    count++;
                }

                return true;
            }
            return false;
        }

        private void Insert(int idx, ulong id, ref C c)
        {
            // With spare capacity the tail from idx is shifted right by one, and Array.Copy
            // handles the overlapping ranges; when idx equals count nothing needs moving.
            if (ids.Length > count)
            {
                if (idx == count)
                {
                    ids[idx] = id;
                    data[idx] = c;
                }
                else
                {
                    Array.Copy(ids, idx, ids, idx + 1, count - idx);
                    Array.Copy(data, idx, data, idx + 1, count - idx);
                    ids[idx] = id;
                    data[idx] = c;
                }
                count++;
            }
            else
            {
                // When the arrays are full, new ones with 10 more slots are filled in three
                // pieces: the prefix before idx, the new row, then the old tail shifted by one.
                // Example: length 30, count 30, idx 4 gives length 40, with old rows 0..3 in
                // place, the new row at 4 and old rows 4..29 at 5..30.
                int newSize = ids.Length + bufferIncrement;
                ulong[] oldIds = ids; C[] oldData = data;
                ids = new ulong[newSize]; data = new C[newSize];
                Array.Copy(oldIds, ids, idx);
                ids[idx] = id;
                Array.Copy(oldIds, idx, ids, idx + 1, count - idx);
                Array.Copy(oldData, data, idx);
                data[idx] = c;
                Array.Copy(oldData, idx, data, idx + 1, count - idx);
                count++;
            }
        }

        public void RemoveAll(Predicate<C> p)
        {
            // Stable in-place compaction: kept rows slide down to index j in their original order,
            // so ids stay sorted, and slots past the new count keep stale copies.
            int j = 0;
            for (int i = 0; i < count; i++)
            {
                if (!p(data[i]))
                {
                    ids[j] = ids[i];
                    data[j] = data[i];
                    j++;
                }
            }
            count = j;
        }

        public void Delete(ulong id)
        {
            int idx = Array.BinarySearch(ids, 0, count, id);
            // A missing id is ignored.
            if (idx < 0) return;
            // Removing the last row needs no shifting.
            if (idx == count - 1)
            {
                count--;
                return;
            }
            // count is lowered first, so count - idx is the number of rows after idx to move left.
            // Example: ids {1,3,5,8} with 3 deleted (idx 1) leave count 3 and move 2 rows, giving
            // {1,5,8}.
            count--;
            Array.Copy(ids, idx + 1, ids, idx, count - idx);
            Array.Copy(data, idx + 1, data, idx, count - idx);
        }

        public IOrderedEnumerable<FieldInfo> GetComponentFields()
        {
            // Public instance fields sorted by name; this fixes the field order both in PackJSON
            // rows and in PackDescJSON.
            return typeof(C).GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy((f) => f.Name);
        }

        public void ForRows(Action<ulong, IComponent, IOrderedEnumerable<FieldInfo>> f)
        {
            for (int i = 0; i < count; i++)
            {
                f(ids[i], (IComponent)data[i], GetComponentFields());
            }
        }


        /// <summary>
        /// Builds a list shaped like {0:'Name',} with a trailing comma. Each value is unboxed as
        /// int, so the enum's underlying type must be int.
        /// </summary>
        private static string ListEnum(Type type)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            foreach (int v in Enum.GetValues(type))
            {
                sb.AppendFormat("{0}:'{1}',", v, Enum.GetName(type, v));
            }
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Writes each row that passes the id filter on a single line shaped like a tab, then
        /// {id:N,field:value,...},. Fields come in name order with trailing commas, and UnpackJSON
        /// reads back this one-row-per-line layout. Fields without a packer are written as a
        /// placeholder string.
        /// </summary>
        public string PackJSON(Predicate<ulong> filter)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[\n");
            this.ForRows((id, row, fields) =>
            {
                if (!filter(id)) return;

                sb.Append("\t{");
                sb.AppendFormat("id:{0},", id);
                foreach (FieldInfo field in fields)
                {
                    sb.AppendFormat("{0}:", field.Name);
                    DataPacker.TypePacker packer = DataPacker.FindPacker(field.FieldType);
                    if (packer != null)
                    {
                        packer.PackJSON(row, field, sb);
                    }
                    else
                    {
                        sb.Append("'unsupported type'");
                    }

                    sb.Append(",");
                }
                sb.Append("},\n");
            });
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// Starts by setting count to 0, dropping existing rows, then reads from lines[ln], which
        /// must already be past the opening '[', up to a line whose first character is ']'. Returns
        /// the number of lines consumed including that ']': rows on ln and ln+1 with ']' on ln+2
        /// give 3.
        /// </summary>
        public int UnpackJSON(string[] lines, int ln)
        {
            count = 0;
            int i;
            List<string> collectedValues = new List<string>();
            for (i = 0; lines[ln + i].Length == 0 || lines[ln + i][0] != ']'; i++)
            {
                string line = lines[ln + i];
                // Strips the tabs, braces and commas that PackJSON puts around each row; blank
                // lines and lines starting with // are then skipped.
                line = line.Trim('\t', '{', '}', ',');
                if (String.IsNullOrEmpty(line)) continue;
                if (line[0] == '/' && line[1] == '/') continue;

                // прочесать всю строчку на вхождение строк и уголков,
                // предварительно заменяя их на токены
                // далее при чтении строк-обратно токены подставлять оригиналами
                while (ReplaceByTokens(ref line, '"', '"', collectedValues))
                {
                }
                // Quoted strings are tokenised before bracket pairs, so brackets inside a string
                // stay hidden in its token.
                while (ReplaceByTokens(ref line, '[', ']', collectedValues))
                {
                }

                // With strings and brackets hidden, the commas and colons left in the line are
                // separators. Example: id:5,name:"a,b" has become id:5,name:###0###, and the name
                // value is restored to "a,b" with its quotes. Any other value containing a colon
                // would be cut at it.
                string[] sf = line.Split(',');
                Dictionary<string, string> dict = new Dictionary<string, string>();
                foreach (string s in sf)
                {
                    string[] spl = s.Split(':');
                    string val = spl[1];
                    if (spl[1].Contains("###"))
                    {
                        val = RestoreValue(val, collectedValues);
                    }
                    // A key repeated on one line makes Add throw.
                    dict.Add(spl[0], val);
                }

                // Every row line must carry an id key, or the dictionary lookup throws.
                ulong id = UInt64.Parse(dict["id"]);
                C c = default(C);
                string value;
                foreach (FieldInfo field in this.GetComponentFields())
                {
                    if (dict.TryGetValue(field.Name, out value))
                    {
                        try
                        {
                            // The row is boxed, the packer writes the field into the box, and the
                            // box is unboxed back; for a value-type C this keeps each field write.
                            // Fields absent from the line keep their default values.
                            IComponent comp = c;
                            DataPacker.FindPacker(field.FieldType).UnpackJSON2(comp, field, value);
                            c = (C)comp;
                        }
                        catch (Exception e)
                        {
                            // Wraps any parse failure with the component, field, line index and
                            // the tokenised line text.
                            throw new Exception("error parsing " + typeof(C).Name + "." + field.Name + " at line " + (ln + i) + "\n" + line + "\n", e);
                        }
                    }
                }
                // Add throws on id 0 or on an id repeated in the input.
                this.Add(id, c);
            }
            return i + 1; // + 1 is for to skip trailing ']'
        }


        /// <summary>
        /// Produces a description object: the type name, one array per attribute group, then a desc
        /// entry per field giving its type, enum values, dont_pack flag and component-description
        /// fragments.
        /// </summary>
        public string PackDescJSON()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{\n");

            sb.AppendFormat("\ttype:'{0}',\n", typeof(C).Name);
            Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();

            foreach (object a in typeof(C).GetCustomAttributes(true))
            {
                // Type attributes implementing IAttributeDesc are listed under their own Group
                // name; a group named constraints would share the list filled below.
                if (a.GetType().GetInterfaces().Contains(typeof(IAttributeDesc)))
                {
                    IAttributeDesc attr = (IAttributeDesc)a;
                    if (!groups.ContainsKey(attr.Group)) groups[attr.Group] = new List<string>();
                    groups[attr.Group].Add(attr.PackDescJSON());
                }

                // Only attributes whose direct base class is TableConstraintAttribute match; a
                // class derived further down is not collected.
                if (a.GetType().BaseType == typeof(TableConstraintAttribute))
                {
                    string cGroup = "constraints";
                    if (!groups.ContainsKey(cGroup)) groups[cGroup] = new List<string>();

                    groups[cGroup].Add(((TableConstraintAttribute)a).PackDescJSON());
                }
            }

            foreach (FieldInfo field in GetComponentFields())
            {
                foreach (object o in field.GetCustomAttributes(true))
                {
                    // Same direct-base test for field-level constraints, which also receive the
                    // field.
                    if (o.GetType().BaseType == typeof(FieldConstraintAttribute))
                    {
                        string cGroup = "constraints";
                        if (!groups.ContainsKey(cGroup)) groups[cGroup] = new List<string>();

                        groups[cGroup].Add(((FieldConstraintAttribute)o).PackDescJSON(field));
                    }
                }
            }

            foreach (string group in groups.Keys)
            {
                sb.AppendFormat("\t{0}:[\n", group);
                foreach (string q in groups[group])
                {
                    sb.AppendFormat("\t\t{0},\n", q);
                }
                sb.Append("\t],\n");
            }

            sb.Append("\tdesc:{\n");

            foreach (FieldInfo field in GetComponentFields())
            {
                Type t = field.FieldType;
                // The doubled brace is the AppendFormat escape for a literal '{'.
                sb.AppendFormat("\t\t{0}:{{\n", field.Name);
                if (!t.IsEnum)
                {
                    sb.AppendFormat("\t\t\ttype:'{0}',\n", t.Name);
                }
                else
                {
                    sb.AppendFormat("\t\t\ttype:'Enum',\n\t\t\tvalues:{0},\n", ListEnum(t));
                }

                if (field.GetCustomAttributes(typeof(DontPackAttribute), false).Any())
                {
                    sb.Append("\t\t\tdont_pack:true,\n");
                }

                // Each IAttributeComponentDesc attribute on the field adds one fragment line.
                foreach (object attr in from a in field.GetCustomAttributes(true) where a.GetType().GetInterfaces().Contains(typeof(IAttributeComponentDesc)) select a)
                {
                    sb.Append("\t\t\t" + ((IAttributeComponentDesc)attr).PackDescJSON() + ",\n");
                }

                sb.Append("\t\t},\n");
            }

            sb.Append("\t}"); // of desc
            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// Cuts out the first span from leftToken through the next rightToken, appends it to
        /// collectedValues and replaces every occurrence of that exact text with ###n###, where n
        /// is its index in the list. Returns false when no complete pair remains, which ends the
        /// caller's loop.
        /// </summary>
        private bool ReplaceByTokens(ref string str, char leftToken, char rightToken, List<string> collectedValues)
        {
            int lt = str.IndexOf(leftToken);
            if (lt < 0) return false;
            int rt = str.IndexOf(rightToken, lt + 1);
            if (rt < 0) return false;
            string oldStr = str.Substring(lt, rt - lt + 1);
            collectedValues.Add(oldStr);
            str = str.Replace(oldStr, "###" + (collectedValues.Count - 1) + "###");
            return true;
        }

        private string RestoreValue(string encodedValue, List<string> collectedValues)
        {
            // ###idx### --> [some value]
            encodedValue = encodedValue.Replace("###", String.Empty);
            // Once the ### markers are removed, what remains must be only the index, so a token
            // mixed with other text makes Parse throw.
            int idx = Int32.Parse(encodedValue);
            return collectedValues[idx];
        }


        public void ApplyEditorUpdate(string fieldname, ulong key, string value)
        {
            // The key must exist, because a miss gives a negative r and data[r] throws. fieldname
            // must name a public field of C, otherwise fieldInfo is null.
            int r = Array.BinarySearch(this.ids, 0, count, key);
            FieldInfo fieldInfo = typeof(C).GetField(fieldname);

            // Same box, write and unbox round trip as in UnpackJSON, so the change reaches the
            // stored row.
            IComponent comp = data[r];
            DataPacker.FindPacker(fieldInfo.FieldType).ApplyEditorUpdate(comp, fieldInfo, value);
            data[r] = (C)comp;
        }

        public void ApplyEditorAdd(ulong key)
        {

            // default(C) is boxed once so that each SetValue writes into the same object, and
            // string fields get "" instead of null before the unboxed value is added. Add throws
            // if key is 0 or already present.
            object obj = default(C);
            foreach (FieldInfo field in GetComponentFields())
            {
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(obj, "");
                }
            }
            Add(key, (C)obj);
        }

        public void ApplyEditorDelete(ulong key)
        {
            // A key that is not present is ignored.
            this.Delete(key);
        }
    }
}
