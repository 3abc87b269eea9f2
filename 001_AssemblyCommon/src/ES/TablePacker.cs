using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using System.Reflection;
using System.Reflection.Emit;
using ES.Constraints;
#if UNITY_EDITOR
    using StarMadeUnity;
#else   
#endif

namespace ES
{
    public class TablePacker
    {
        class TableContext
        {
            public List<int> delIndices = new List<int>();
            public List<ulong> addIDs = new List<ulong>();
            public List<int> updIndices = new List<int>();
        }

        public BitPacker packer;
        TableContext[] tableContext;
        public ColumnPatcher columnPatcher;

        public TablePacker()
        {
            tableContext = new TableContext[100];
            for (int i = 0; i < 100; i++)
                tableContext[i] = new TableContext();
            columnPatcher = new ColumnPatcher();
        }

        private static void PackID(ulong id, ulong prev, BitPacker packer)
        {
            ulong diff = id - prev;
            int usedBits = Utility.CalcUsedBits(diff);
            if (usedBits >= 16)
            {
                packer.PackByte(0, 4);
                packer.PackUInt64(diff, 64);
                return;
            }
            packer.PackByte((byte)usedBits, 4);

            packer.PackUInt64(diff, usedBits);
        }

        private static ulong UnpackID(ulong prev, BitPacker packer)
        {
            int usedBits = packer.UnpackByte(4);
            ulong diff;
            if (usedBits == 0)
                diff = packer.UnpackUInt64(64);
            else
                diff = packer.UnpackUInt64(usedBits);
            return prev + diff;
        }

        public static void PackFull<C>(Table<C> table, BitPacker packer) where C : IComponent, new()
        {
            int count = table.count;
            packer.PackUInt32((uint)count, 10);
            ulong prevID = 1;
            for (int i = 0; i < count; i++)
            {
                PackID(table.ids[i], prevID, packer);
                prevID = table.ids[i];
            }
            for (int i = 0; i < count; i++)
            {
                ComponentPacker<C>.PackComponentData(ref table.data[i], packer);
            }
        }

        public static void UnpackFull<C>(Table<C> table, BitPacker packer) where C : IComponent, new()
        {
            int count = (int)packer.UnpackUInt32(10);
            if (table.ids.Length < count)
            {
                table.ids = new ulong[count];
                table.data = new C[count];
            }
            table.count = count;

            ulong prevID = 1;
            for (int i = 0; i < count; i++)
            {
                ulong id = UnpackID(prevID, packer);
                table.ids[i] = id;
                prevID = id;
            }
            for (int i = 0; i < count; i++)
            {
                ComponentPacker<C>.UnpackComponentData(ref table.data[i], packer);
            }
        }

        public void ProcessPatch<C>(int tableNum, Table<C> table1, Table<C> table2, TableColumnsPatcher<C>.TableColumnFieldPacker pack) where C : IComponent, new()
        {
            List<int> delIndices = tableContext[tableNum].delIndices;
            List<ulong> addIDs = tableContext[tableNum].addIDs;
            List<int> updIndices = tableContext[tableNum].updIndices;

            if (delIndices.Count + addIDs.Count + updIndices.Count == 0)
                return;

            int ai = 0, di = 0, ui = 0;
            int oi = 0; // output idx
            for (int ii = 0; ii < table1.count; ii++)
            {
                while (ai < addIDs.Count && addIDs[ai] < table1.ids[ii])
                {
                    pack(columnPatcher, table1, -1, table2, oi);
                    oi++;
                    ai++;
                }

                if (di < delIndices.Count && delIndices[di] == ii)
                    di++;
                else if (ui < updIndices.Count && updIndices[ui] == ii)
                {
                    pack(columnPatcher, table1, ii, table2, oi);
                    oi++;
                    ui++;
                }
                else
                    oi++;
            }
            while (ai < addIDs.Count)
            {
                pack(columnPatcher, table1, -1, table2, oi);
                oi++;
                ai++;
            }
        }

        public void Diff<C>(int tableNum, Table<C> table1, Table<C> table2) where C : IComponent, new()
        {
            int count1 = table1.count;
            int count2 = table2.count;

            List<int> delIndices = tableContext[tableNum].delIndices;
            delIndices.Clear();
            List<ulong> addIDs = tableContext[tableNum].addIDs;
            addIDs.Clear();
            List<int> updIndices = tableContext[tableNum].updIndices;
            updIndices.Clear();
            int t1Idx = 0, t2Idx = 0;
            // calc changes
            while (t1Idx < count1 && t2Idx < count2)
            {
                if (table1.ids[t1Idx] == table2.ids[t2Idx])
                {
                    if (ComponentComparer<C>.equals == null)
                    {
                        Type generatedType = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");
                        if (generatedType != null)
                        {
                            MethodInfo met = generatedType.GetMethod("DoCompare", new Type[] { typeof(C).MakeByRefType(), typeof(C).MakeByRefType() });
                            if (met == null)
                                throw new Exception("Cannot find reset action");
                            ComponentComparer<C>.equals = (ComponentComparer<C>.ComparerDelegate)(object)Delegate.CreateDelegate(typeof(ComponentComparer<C>.ComparerDelegate), met);
                        }
                    }

                    bool equals = ComponentComparer<C>.equals(ref table1.data[t1Idx], ref table2.data[t2Idx]);

                    if (!equals)
                        updIndices.Add(t1Idx);
                    t1Idx++;
                    t2Idx++;
                    continue;
                }
                else if (table1.ids[t1Idx] > table2.ids[t2Idx])
                {
                    addIDs.Add(table2.ids[t2Idx]);
                    t2Idx++;
                    continue;
                }
                delIndices.Add(t1Idx);
                t1Idx++;
            }
            while (t1Idx < count1)
            {
                delIndices.Add(t1Idx);
                t1Idx++;
            }
            while (t2Idx < count2)
                addIDs.Add(table2.ids[t2Idx++]);

            if (delIndices.Count + addIDs.Count + updIndices.Count == 0)
            {
                packer.PackByte(0, 1);
                return;
            }

            packer.PackByte(1, 1);

            // pack delete & update indices
            int usedBits = Utility.CalcUsedBits(count1 > count2 ? count1 : count2);
            packer.PackUInt32((uint)usedBits, 4);
            packer.PackUInt32((uint)delIndices.Count, usedBits);
            packer.PackUInt32((uint)addIDs.Count, usedBits);
            packer.PackUInt32((uint)updIndices.Count, usedBits);

            if (count2 == 0)
            {
                // sending a clear table command
                return;
            }

            int i;
            for (i = 0; i < delIndices.Count; i++)
                packer.PackUInt32((uint)delIndices[i], usedBits);
            ulong prevID = 1;
            for (i = 0; i < addIDs.Count; i++)
            {
                PackID(addIDs[i], prevID, packer);
                prevID = addIDs[i];
            }
            for (i = 0; i < updIndices.Count; i++)
                packer.PackUInt32((uint)updIndices[i], usedBits);
        }

        public void Apply<C>(int tableNum, Table<C> table1, Table<C> table2) where C : IComponent, new()
        {
            List<int> delIndices = tableContext[tableNum].delIndices;
            delIndices.Clear();
            List<ulong> addIDs = tableContext[tableNum].addIDs;
            addIDs.Clear();
            List<int> updIndices = tableContext[tableNum].updIndices;
            updIndices.Clear();

            if (packer.UnpackByte(1) == 0)
            {
                table2.Copy(table1);
                return;
            }

            int usedBits = (int)packer.UnpackUInt32(4);
            int delIndicesCount = (int)packer.UnpackUInt32(usedBits);
            int addIDsCount = (int)packer.UnpackUInt32(usedBits);
            int updIndicesCount = (int)packer.UnpackUInt32(usedBits);

            if (delIndicesCount < 0 || addIDsCount < 0 || updIndicesCount < 0 || delIndicesCount > table1.count)
                throw new Exception("Malformed table patch");

            int count2 = table1.count + addIDsCount - delIndicesCount;

            if (count2 == 0)
            {
                table2.count = 0;
                return;
            }

            int i;
            for (i = 0; i < delIndicesCount; i++)
            {
                int idx = (int)packer.UnpackUInt32(usedBits);
                if (idx < 0 || idx >= table1.count || (i > 0 && idx <= delIndices[i - 1]))
                    throw new Exception("Malformed table patch");
                delIndices.Add(idx);
            }
            ulong prevID = 1;
            for (i = 0; i < addIDsCount; i++)
            {
                ulong id = UnpackID(prevID, packer);
                prevID = id;
                addIDs.Add(id);
            }
            for (i = 0; i < updIndicesCount; i++)
            {
                int idx = (int)packer.UnpackUInt32(usedBits);
                if (idx < 0 || idx >= table1.count || (i > 0 && idx <= updIndices[i - 1]))
                    throw new Exception("Malformed table patch");
                updIndices.Add(idx);
            }

            // grow table 2 arrays to at least table2count (will never shrink them)
            if (table2.ids.Length < count2)
            {
                table2.ids = new ulong[count2];
                table2.data = new C[count2];
            }
            table2.count = count2;
            int ai = 0, di = 0, ui = 0; // indices into addIDs, delIndices, updIndices respectively
            int oi = 0; // output index
            // iterate input and generate output
            for (int ii = 0; ii < table1.count; ii++)
            {
                // see if we need to add any more items before the next existing one
                while (ai < addIDsCount && addIDs[ai] < table1.ids[ii])
                    table2.ids[oi++] = addIDs[ai++];

                if (di < delIndicesCount && delIndices[di] == ii)
                    ++di;
                else if (ui < updIndicesCount && updIndices[ui] == ii)
                {
                    table2.ids[oi++] = table1.ids[ii];
                    // don't update the data now, that will be done from each of the column patchers which will overwrite the data array in parallel, but write different columns
                    // maybe not optimal due to branch misses, but with the processing order of the columns it is much more memory efficient
                    ++ui;
                }
                else
                {
                    table2.ids[oi] = table1.ids[ii];
                    table2.data[oi] = table1.data[ii];
                    ++oi;
                }

            }
            while (ai < addIDsCount)
                table2.ids[oi++] = addIDs[ai++];
        }

    }

}
