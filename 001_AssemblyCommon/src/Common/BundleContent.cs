/*
 * An item in a bundle with an amount above 0 (default 1) and a lease duration of at least 0; one
 * per bundle and item.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	[Unique(new[]{"bundle", "item"})]
	public struct BundleContent : IComponent
	{
		[Refer ("bundle")] public ulong bundle;
		[Refer ("item")] public ulong item;
		[Default(1, true)][CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int amount;
		[Default(0, true)][CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 0)] public int leaseDuration;
	}
}
