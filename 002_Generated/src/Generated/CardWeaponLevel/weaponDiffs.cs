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
	public static void DoCDiffCardWeaponLevelweapon(
		ColumnPatcher cp,
		Table<CardWeaponLevel> table1,
		int i1,
		Table<CardWeaponLevel> table2,
		int i2
	)
	{
		var cp_ = cp;
		if (i1 == -1)
		{
			cp_.PackID(table2.data[i2].weapon);
		}
		else
		{
			cp_.PackID(table1.data[i1].weapon, table2.data[i2].weapon);
		}
	}
}
