/*
 * Contract for a versioned set of tables: commit, JSON packing with or without an id filter,
 * string-based editor messages and per-table deferred deleters.
 */
using System;

namespace ES
{
    public interface ITableSet
    {
        Int32 Version { get; set; }
        void Commit();
        string PackJSON(Predicate<ulong> filter);
        string PackJSON();
        string PackDescJSON();

        string ApplyEditorAdd(string msg);
        string ApplyEditorDelete(string msg);
        string ApplyEditorUpdate(string msg);

        DeferredDeleter GetDeferredDeleter(ITable t);
    }
}
