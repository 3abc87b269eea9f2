/*
 * Packs, unpacks, diffs and applies tablesets by calling delegates cached in
 * TableSetPackerFunctions<T>. On first use, each entry point fills its delegate by reflection from
 * the static methods of ILGenerated in CommonGameGeneratedAssembly, but only when that type can be
 * loaded. Diff and Apply also build, once per component type, static arrays of per-field delegates
 * on TableColumnsPatcher<C>, in the field order given by GetComponentFields. Later calls skip the
 * reflection.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace ES
{
    /// <summary>
    /// <para>
    /// Methods for incremental and resyncable packing and unpacking of TableSets.
    /// </para>
    /// </summary>
    public class TableSetPacker
    {
        /// <summary>
        /// Public instance fields without DontPack, ordered by name. The per-field delegate arrays
        /// are built in this order, so index k in the diff array and in the apply array refers to
        /// the same field.
        /// </summary>
        public static IOrderedEnumerable<FieldInfo> GetComponentFields(Type c)
        {
            return from fld in c.GetFields(BindingFlags.Public | BindingFlags.Instance)
                   where fld.GetCustomAttributes(typeof(DontPackAttribute), false).Length == 0
                   orderby fld.Name
                   select fld;
        }

        /// <summary>
        /// Packs a TableSet to a byte buffer.
        /// Really needed just to pack the version, the pack of the tableset is generated in
        /// TableSetPackerFunctions.
        /// </summary>
        public static void PackFull<T>(T ts, BitPacker packer) where T : ES.TableSet<T>, new ()
        {
            // The version is written as 32 bits ahead of everything else, and UnpackFull reads it
            // back from the same position.
            packer.PackSInt32(ts.Version, 32);
            // The generated method is found by its exact signature (TableSet<T>, BitPacker) and
            // cached, so reflection runs only on the first call for each T.
            if (TableSetPackerFunctions<T>.packFullAction == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null)
            {
                var methodInfo = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoPackFull",
                    new Type[] { typeof(ES.TableSet<T>), typeof(BitPacker) });
                TableSetPackerFunctions<T>.packFullAction = (Action<ES.TableSet<T>, BitPacker>)Delegate.CreateDelegate(typeof(Action<ES.TableSet<T>, BitPacker>),  methodInfo);
            }
            TableSetPackerFunctions<T>.packFullAction(ts, packer);
        }

        /// <summary>
        /// Unpacks a TableSet in its entirety and appends it to the specified TableSet.
        /// Really needed just to unpack the version, the unpack of the tableset is generated in
        /// TableSetPackerFunctions.
        /// </summary>
        public static void UnpackFull<T>(T ts, BitPacker packer) where T : ES.TableSet<T>, new()
        {
            // Clears the target first, so the unpacked rows replace its contents rather than
            // adding to them.
            ts.Clear();
            ts.Version = packer.UnpackSInt32(32);
            if (TableSetPackerFunctions<T>.unpackFullAction == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null)
            {
                var methodInfo = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoUnpackFull",
                    new Type[] { typeof(ES.TableSet<T>), typeof(BitPacker) });
                TableSetPackerFunctions<T>.unpackFullAction = (Action<ES.TableSet<T>, BitPacker>)Delegate.CreateDelegate(typeof(Action<ES.TableSet<T>, BitPacker>), methodInfo);
            }
            TableSetPackerFunctions<T>.unpackFullAction(ts, packer);
        }

        /// <summary>
        /// <para>
        /// Calculates the diff of two tablesets using the specified packer.
        /// </para>
        /// </summary>
        public static void Diff<T>(TablePacker tp, ES.TableSet<T> ts1, ES.TableSet<T> ts2, BitPacker packer) where T : ES.TableSet<T>, new()
        {
            // The table packer and its column patcher both write into the packer given for this
            // call.
            tp.packer = packer;
            tp.columnPatcher.bitPacker = packer;

            if (TableSetPackerFunctions<T>.diffAction == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null) {
                var methodInfo = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoDiff",
                    new Type[] { typeof(TablePacker), typeof(int), typeof(ES.TableSet<T>), typeof(ES.TableSet<T>) });
                TableSetPackerFunctions<T>.diffAction = (TableSetPackerFunctions<T>.PatchDelegate)Delegate.CreateDelegate(typeof(TableSetPackerFunctions<T>.PatchDelegate), methodInfo);

                // Each table field's component type is its first generic argument. The diff array
                // is static on TableColumnsPatcher<C>, so it is filled once and shared by every
                // tableset using that component.
                foreach (FieldInfo fld in TableSetPackerFunctions<T>.GetTableFields())
                {
                    Type compType = fld.FieldType.GetGenericArguments()[0];
                    var arrType = typeof(TableColumnsPatcher<>).MakeGenericType(new Type[] { compType });

                    var diffField = arrType.GetField("diff");
                    Delegate[] diffs = (Delegate[])diffField.GetValue(null);
                    if (diffs == null)
                    {
                        Type delType = diffField.FieldType.GetElementType();
                        // A List of the delegate element type is built through reflection because
                        // that type is known only at run time; ToArray then yields the array the
                        // field expects.
                        Type delListType = typeof(List<>).MakeGenericType(new Type[] { delType });
                        var delListConstructor = delListType.GetConstructor(Type.EmptyTypes);
                        var addDelListMethod = delListType.GetMethod("Add");
                        var toArrayMethod = delListType.GetMethod("ToArray");

                        var delList = delListConstructor.Invoke(null);
                        // The method name joins the component type name and the field name; for a
                        // component Pos with field x, the name is "DoCDiffPosx". The parameters
                        // are (ColumnPatcher, table type, int, table type, int).
                        foreach (FieldInfo cfld in GetComponentFields(compType))
                        {
                            methodInfo = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod(
                                "DoCDiff" + compType.Name + cfld.Name,
                                new Type[] { typeof(ColumnPatcher), fld.FieldType, typeof(int), fld.FieldType, typeof(int) });
                            var converted = Convert.ChangeType(Delegate.CreateDelegate(delType, methodInfo), delType);
                            addDelListMethod.Invoke(delList, new object[] { converted });
                        }
                        diffField.SetValue(null, toArrayMethod.Invoke(delList, null));
                    }
                }
            }

            TableSetPackerFunctions<T>.diffAction(tp, -1, ts1, ts2);
        }


        /// <summary>
        /// <para>
        /// Applies changes from packer to the tableset and puts it into ts2 which is cleared before patching.
        /// </para>
        /// </summary>
        public static void Apply<T>(TablePacker tp, ES.TableSet<T> ts1, ES.TableSet<T> ts2, BitPacker packer) where T : ES.TableSet<T>, new()
        {
            // ts2 is cleared and then rebuilt from ts1 plus the changes read from the packer.
            ts2.Clear();
            tp.packer = packer;
            tp.columnPatcher.bitPacker = packer;

            // Mirrors Diff, but uses DoApply and fills the apply array with the "DoCApply"
            // methods.
            if (TableSetPackerFunctions<T>.applyAction == null && Type.GetType("ILGenerated, CommonGameGeneratedAssembly") != null) {
                var methodInfo = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod("DoApply",
                    new Type[] { typeof(TablePacker), typeof(int), typeof(ES.TableSet<T>), typeof(ES.TableSet<T>) });
                TableSetPackerFunctions<T>.applyAction = (TableSetPackerFunctions<T>.PatchDelegate)Delegate.CreateDelegate(typeof(TableSetPackerFunctions<T>.PatchDelegate), methodInfo);

                foreach (FieldInfo fld in TableSetPackerFunctions<T>.GetTableFields())
                {
                    Type compType = fld.FieldType.GetGenericArguments()[0];
                    var arrType = typeof(TableColumnsPatcher<>).MakeGenericType(new Type[] { compType });

                    var applyField = arrType.GetField("apply");

                    Delegate[] apply = (Delegate[])applyField.GetValue(null);
                    if (apply == null)
                    {
                        Type delType = applyField.FieldType.GetElementType();
                        Type delListType = typeof(List<>).MakeGenericType(new Type[] { delType });
                        var delListConstructor = delListType.GetConstructor(Type.EmptyTypes);
                        var addDelListMethod = delListType.GetMethod("Add");
                        var toArrayMethod = delListType.GetMethod("ToArray");

                        var delList = delListConstructor.Invoke(null);
                        // Built from the same sorted field list as the diff array, so the two
                        // arrays line up by index.
                        foreach (FieldInfo cfld in GetComponentFields(compType))
                        {
                            methodInfo = Type.GetType("ILGenerated, CommonGameGeneratedAssembly").GetMethod(
                                "DoCApply" + compType.Name + cfld.Name,
                                new Type[] { typeof(ColumnPatcher), fld.FieldType, typeof(int), fld.FieldType, typeof(int) });
                            var converted = Convert.ChangeType(Delegate.CreateDelegate(delType, methodInfo), delType);
                            addDelListMethod.Invoke(delList, new object[] { converted });
                        }
                        applyField.SetValue(null, toArrayMethod.Invoke(delList, null));
                    }
                }
            }

            TableSetPackerFunctions<T>.applyAction(tp, -1, ts1, ts2);
        }

    }
    
}
