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
	public static void DoCApplyCardMoveStatestate(
		ColumnPatcher cp,
		Table<CardMoveState> table1,
		int i1,
		Table<CardMoveState> table2,
		int i2
	)
	{
		ref var component = ref table2.data[i2];
		var cp_ = cp;
		if (i1 == -1)
		{
			component.state = (CharacterState.Move)cp_.UnpackUInt32();
		}
		else
		{
			component.state = (CharacterState.Move)cp_.UnpackUInt32((uint)table1.data[i1].state);
		}
	}
}
