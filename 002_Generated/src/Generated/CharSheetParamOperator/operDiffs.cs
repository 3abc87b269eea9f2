using ES;
using Bearded.Utilities;
using MemberwiseEquality;
using Common;
using Common.Meta;
using Common.Meta.Attributes;
using Common.Meta.Database;
using Common.Meta.Parsing;
using Common.Meta.Queries;
using Experimental;
using Experimental.Generator;
using Experimental.ComponentTables;

public static partial class ILGenerated
{
	public static void DoCDiffCharSheetParamOperatoroper(
		ColumnPatcher cp,
		Table<CharSheetParamOperator> table1,
		int i1,
		Table<CharSheetParamOperator> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			cp_.PackUInt32((uint)table2.data[i2].oper);
		}
		else
		{
			cp_.PackUInt32((uint)table1.data[i1].oper, (uint)table2.data[i2].oper);
		}
	}
}
