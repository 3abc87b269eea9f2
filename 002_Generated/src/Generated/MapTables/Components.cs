/*
 * Packs and unpacks the Map and MapRequiredPlayerLevel components through a BitPacker and compares
 * two values of each; unpack reads with the same limits that pack writes, 256 for name and 32 bits
 * for level.
 */
using ES;
using Common;

public static partial class ILGenerated
{
	public static void DoCPack(
		ref Common.Map a,
		BitPacker p
	) {
		p.PackString(a.name, 256);
	}

	public static void DoCUnpack(
		ref Common.Map a,
		BitPacker p
	) {
		a.name = p.UnpackString(256);
	}

	public static bool DoCompare(
		ref Common.Map a,
		ref Common.Map b
	) {
		return a.name == b.name;
	}

	public static void DoCPack(
		ref Common.MapRequiredPlayerLevel a,
		BitPacker p
	) {
		p.PackSInt32(a.level, 32);
	}

	public static void DoCUnpack(
		ref Common.MapRequiredPlayerLevel a,
		BitPacker p
	) {
		a.level = p.UnpackSInt32(32);
	}

	public static bool DoCompare(
		ref Common.MapRequiredPlayerLevel a,
		ref Common.MapRequiredPlayerLevel b
	) {
		return a.level == b.level;
	}
}
