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
	public static void DoCDiffCharSheetParamNamename(
		ColumnPatcher cp,
		Table<CharSheetParamName> table1,
		int i1,
		Table<CharSheetParamName> table2,
		int i2
	)
	{
		cp.PackString(table2.data[i2].name);
	}
}
