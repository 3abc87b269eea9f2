/*
 * Packing and unpacking an empty component write and read nothing, and any two such components
 * always compare equal.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCPack(
		ref ES.EmptyIdComponent a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref ES.EmptyIdComponent a,
		BitPacker p
	) {
	}

	public static bool DoCompare(
		ref ES.EmptyIdComponent a,
		ref ES.EmptyIdComponent b
	) {
		return true;
	}
}
