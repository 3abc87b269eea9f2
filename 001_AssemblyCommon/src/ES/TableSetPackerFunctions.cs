using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Common;
#if UNITY_EDITOR
    using StarMadeUnity;
#else
#endif


namespace ES
{
    public class TableSetPackerFunctions<T> where T : class, new()
    {
        public static Action<TableSet<T>, BitPacker> packFullAction;
        public static Action<TableSet<T>, BitPacker> unpackFullAction;

        public delegate void PatchDelegate(TablePacker tp, int tableNum, TableSet<T> ts1, TableSet<T> ts2);
        public static PatchDelegate diffAction;
        public static PatchDelegate applyAction;

        public static IOrderedEnumerable<FieldInfo> GetTableFields()
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(fld => typeof(ITable).IsAssignableFrom(fld.FieldType) && !fld.GetCustomAttributes(typeof(DontPackAttribute), false).Any())
                .OrderBy(fld => fld.Name); // need to order them since GetFields() may return them in random order each time
        }

        private static Action<TableSet<T>, BitPacker> CreatePackFullAction(string functionName)
        {
            DynamicMethod met = new DynamicMethod("Do" + functionName + typeof(T).Name, null, new Type[] { typeof(TableSet<T>), typeof(BitPacker) }, Assembly.GetExecutingAssembly().ManifestModule, true);
            ILGenerator generator = met.GetILGenerator();

            MethodInfo packFull = typeof(TablePacker).GetMethod(functionName);

            foreach (FieldInfo fieldInfo in TableSetPackerFunctions<T>.GetTableFields())
            {
                Type innerType = fieldInfo.FieldType.GetGenericArguments()[0];
                MethodInfo packFullGeneric = packFull.MakeGenericMethod(innerType);

                generator.Emit(OpCodes.Ldarg_0);
                generator.Emit(OpCodes.Ldfld, fieldInfo);
                generator.Emit(OpCodes.Ldarg_1);
                generator.Emit(OpCodes.Call, packFullGeneric);
            }

            generator.Emit(OpCodes.Ret);

            return (Action<TableSet<T>, BitPacker>)met.CreateDelegate(typeof(Action<TableSet<T>, BitPacker>));
        }

        public static void GeneratePackerCode(ILGenerator generator, FieldInfo tableField, int tableNum, MethodInfo genericPackerMethod)
        {
            Type innerType = tableField.FieldType.GetGenericArguments()[0];
            MethodInfo packGeneric = genericPackerMethod.MakeGenericMethod(innerType);

            generator.Emit(OpCodes.Ldarg_0);
            generator.Emit(OpCodes.Ldc_I4, tableNum);
            generator.Emit(OpCodes.Ldarg_2);
            generator.Emit(OpCodes.Ldfld, tableField);
            generator.Emit(OpCodes.Ldarg_3);
            generator.Emit(OpCodes.Ldfld, tableField);
            generator.Emit(OpCodes.Call, packGeneric);
        }

        private static PatchDelegate CreatePatchAction(string funcPrefix)
        {
            DynamicMethod met = new DynamicMethod(funcPrefix + "TableSet." + typeof(T).Name, null, new Type[] { typeof(TablePacker), typeof(int), typeof(TableSet<T>), typeof(TableSet<T>) }, Assembly.GetExecutingAssembly().ManifestModule, true);
            ILGenerator generator = met.GetILGenerator();

            FieldInfo[] tableFields = TableSetPackerFunctions<T>.GetTableFields().ToArray();

            // retrieve the column packer + size registry
            LocalBuilder localCol = generator.DeclareLocal(typeof(ColumnPatcher));
            generator.Emit(OpCodes.Ldarg_0); // TablePacker
            generator.Emit(OpCodes.Ldfld, typeof(TablePacker).GetField("columnPatcher"));
            generator.Emit(OpCodes.Stloc, localCol);

            LocalBuilder localSize = generator.DeclareLocal(typeof(SizeAttribute));
            generator.Emit(OpCodes.Ldloc, localCol);
            generator.Emit(OpCodes.Ldfld, typeof(ColumnPatcher).GetField("size"));
            generator.Emit(OpCodes.Stloc, localSize);

            MethodInfo packFun = typeof(TablePacker).GetMethod(funcPrefix);

            int tableNum;
            for (tableNum = 0; tableNum < tableFields.Length; tableNum++)
            {
                TableSetPackerFunctions<T>.GeneratePackerCode(generator, tableFields[tableNum], tableNum, packFun);
            }
            for (tableNum = 0; tableNum < tableFields.Length; tableNum++)
            {
                Type fromType = tableFields[tableNum].FieldType.GetGenericArguments()[0];
                Type initColumnDiffType = typeof(TableColumnsPatcher<>).MakeGenericType(fromType);
                MethodInfo initColumnDiff = initColumnDiffType.GetMethod("InitColumn" + funcPrefix);
                initColumnDiff.Invoke(null, new object[] { typeof(T), generator, localCol, localSize, tableFields[tableNum], tableNum });
            }

            generator.Emit(OpCodes.Ret);

            return (PatchDelegate)met.CreateDelegate(typeof(PatchDelegate));
        }

        public static void InitPackerFunctions()
        {

            if (packFullAction == null)
                packFullAction = CreatePackFullAction("PackFull");

            if (unpackFullAction == null)
                unpackFullAction = CreatePackFullAction("UnpackFull");

            if (diffAction == null)
                diffAction = CreatePatchAction("Diff");

            if (applyAction == null)
                applyAction = CreatePatchAction("Apply");
        }

    }
}
