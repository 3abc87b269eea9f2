/*
 * Contract for one table of rows keyed by UInt64: counting, clearing, deleting, filtered JSON
 * packing, unpacking and editor hooks.
 */
using System;

namespace ES
{
    public interface ITable
    {
        Int32 Count { get; set; }
        void Clear();
        void Delete(UInt64 id);
        string PackJSON(Predicate<ulong> filter);
        Int32 UnpackJSON(string[] lines, Int32 ln);
        string PackDescJSON();

        void ApplyEditorUpdate(string fieldname, UInt64 key, string value);
        void ApplyEditorAdd(UInt64 key);
        void ApplyEditorDelete(UInt64 key);
    }
}
