using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Common;
using ES.Constraints;
#if UNITY_EDITOR
    using StarMadeUnity;
#else
#endif

namespace ES
{
    public class TableColumnsPatcher<C> where C : IComponent
    {
        public delegate void TableColumnFieldPacker(ColumnPatcher packer, Table<C> table1, int idx1, Table<C> table2, int idx2);

        public static TableColumnFieldPacker[] diff;
        public static TableColumnFieldPacker[] apply;

        // name is the kind of patcher (Diff or Apply) so we can uniquely name them
        private static TableColumnFieldPacker[] GeneratePatchers(string name, FieldInfo tableField, int tableNum
            , Func<DataPacker.TypePacker, Action<ILGenerator, FieldInfo, FieldInfo, SizeAttribute>> getDataPatcherGenerator
            , Action<ILGenerator, FieldInfo, FieldInfo> generateIDPatcher
            )
        {
            List<TableColumnFieldPacker> fieldTableFuncs = new List<TableColumnFieldPacker>();

            foreach (FieldInfo fieldInfo in TableSetPacker.GetComponentFields(typeof(C)))
            {
                DataPacker.TypePacker packer = DataPacker.FindPacker(fieldInfo.FieldType);
                if (packer == null)
                    continue; // can't serialize

                // we can generate incremental diffs
                if (packer.GenerateTableComponentDiff != null)
                {
                    string fid = name + "." + typeof(C).Name + "." + fieldInfo.Name;
                    DynamicMethod met = new DynamicMethod(fid, null, new Type[] { typeof(ColumnPatcher), tableField.FieldType, typeof(int), tableField.FieldType, typeof(int) }, Assembly.GetExecutingAssembly().ManifestModule, true);
                    ILGenerator generator = met.GetILGenerator();

                    // see if this is a table ID reference
                    ReferAttribute referAttr = (ReferAttribute)fieldInfo.GetCustomAttributes(typeof(ReferAttribute), false).FirstOrDefault();
                    // unfortunately this depends directly on the table index implementation and can't be nicely generic
                    if (referAttr != null)
                    {
                        // available functions: GenerateTableComponentFieldDiff, GenerateTableComponentFieldApply
                        generateIDPatcher(generator, tableField, fieldInfo);
                    }
                    else
                    {
                        SizeAttribute sizeAttr = (SizeAttribute)fieldInfo.GetCustomAttributes(typeof(SizeAttribute), false).FirstOrDefault();
                        // available functions: GenerateTableComponentFieldDiff, GenerateTableComponentFieldApply
                        getDataPatcherGenerator(packer)(generator, tableField, fieldInfo, sizeAttr);
                    }

                    Type delType = typeof(TableColumnsPatcher<>.TableColumnFieldPacker).MakeGenericType(typeof(C));
                    TableColumnFieldPacker del = (TableColumnFieldPacker)(object)met.CreateDelegate(delType);
                    fieldTableFuncs.Add(del);
                }


            }

            return fieldTableFuncs.ToArray();
        }

        private static void InitPatchers(Type tsType, ILGenerator generator, LocalBuilder cpVar, LocalBuilder sizeVar, FieldInfo tableField, int tableNum, FieldInfo patchersField)
        {
            // call ProcessPatch generic instantiated on C
            MethodInfo isp = typeof(TablePacker).GetMethod("ProcessPatch");
            MethodInfo ispg = isp.MakeGenericMethod(typeof(C));

            int columnNumber = 0;
            // initialise the diff functions
            foreach (FieldInfo fieldInfo in TableSetPacker.GetComponentFields(typeof(C)))
            {
                DataPacker.TypePacker packer = DataPacker.FindPacker(fieldInfo.FieldType);
                if (packer == null)
                    continue; // can't serialize

                if (packer.GenerateTableComponentDiff != null)
                {
                    ReferAttribute referAttr = (ReferAttribute)fieldInfo.GetCustomAttributes(typeof(ReferAttribute), false).FirstOrDefault();
                    // unfortunately this depends directly on the table index implementation and can't be nicely generic
                    if (referAttr != null)
                    {
                        DataPackerAssembler.MakeIDPatcherInitialiser(tsType, generator, cpVar, sizeVar, referAttr, fieldInfo);
                    }
                    else
                    {
                        // Couldn't find any functions to init sizes, so try the defaults
                        SizeAttribute sizeAttr = (SizeAttribute)fieldInfo.GetCustomAttributes(typeof(SizeAttribute), false).FirstOrDefault();
                        Action<ILGenerator, LocalBuilder, FieldInfo, SizeAttribute> sizeInit = packer.MakeTableColumnSizeInitialiser;
                        if (sizeInit != null)
                            sizeInit(generator, sizeVar, fieldInfo, sizeAttr);
                        else
                            DataPackerAssembler.MakeTableColumnSizeInitialiser(generator, sizeVar, sizeAttr == null ? packer.defaultSize : sizeAttr, null);
                    }


                    generator.Emit(OpCodes.Ldarg_0);
                    generator.Emit(OpCodes.Ldc_I4, tableNum);
                    generator.Emit(OpCodes.Ldarg_2);
                    generator.Emit(OpCodes.Ldfld, tableField);
                    generator.Emit(OpCodes.Ldarg_3);
                    generator.Emit(OpCodes.Ldfld, tableField);
                    generator.Emit(OpCodes.Ldsfld, patchersField);
                    generator.Emit(OpCodes.Ldc_I4, columnNumber);
                    generator.Emit(OpCodes.Ldelem_Ref);
                    generator.Emit(OpCodes.Call, ispg);

                    columnNumber++;
                }
            }

        }

        public static void InitColumnDiff(Type tsType, ILGenerator generator, LocalBuilder cpVar, LocalBuilder sizeVar, FieldInfo tableField, int tableNum)
        {
            if (diff == null)
                diff = GeneratePatchers("Diff", tableField, tableNum,
                    (DataPacker.TypePacker dp) => dp.GenerateTableComponentDiff,
                    (ILGenerator g, FieldInfo tf, FieldInfo f) => DataPackerAssembler.GenerateTableComponentFieldDiff(g, tf, f, "PackID")
                    );
            FieldInfo patchersField = typeof(TableColumnsPatcher<C>).GetField("diff");
            InitPatchers(tsType, generator, cpVar, sizeVar, tableField, tableNum, patchersField);
        }
        public static void InitColumnApply(Type tsType, ILGenerator generator, LocalBuilder cpVar, LocalBuilder sizeVar, FieldInfo tableField, int tableNum)
        {
            if (apply == null)
                apply = GeneratePatchers("Apply", tableField, tableNum,
                    (DataPacker.TypePacker dp) => dp.GenerateTableComponentApply,
                    (ILGenerator g, FieldInfo tf, FieldInfo f) => DataPackerAssembler.GenerateTableComponentFieldApply(g, tf, f, "UnpackID")
                    );
            FieldInfo patchersField = typeof(TableColumnsPatcher<C>).GetField("apply");
            InitPatchers(tsType, generator, cpVar, sizeVar, tableField, tableNum, patchersField);
        }
    }
}
