/*
 * Leaves the CompareComponent hooks empty: packing and unpacking touch nothing, and any two
 * components compare as equal.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCPack(
		ref ES.CompareComponent a,
		BitPacker p
	) {
	}

	public static void DoCUnpack(
		ref ES.CompareComponent a,
		BitPacker p
	) {
	}

	public static bool DoCompare(
		ref ES.CompareComponent a,
		ref ES.CompareComponent b
	) {
		return true;
	}
}
