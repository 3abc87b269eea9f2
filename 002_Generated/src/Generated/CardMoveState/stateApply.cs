/*
 * Unpacks a CardMoveState's state into table2's row through a ref. It uses table1's state as the
 * baseline unless i1 is -1.
 */
using ES;
using Common;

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
			// The enum cast keeps whatever number was read, even one that names no
			// CharacterState.Move member.
			component.state = (CharacterState.Move)cp_.UnpackUInt32();
		}
		else
		{
			component.state = (CharacterState.Move)cp_.UnpackUInt32((uint)table1.data[i1].state);
		}
	}
}
