/*
 * For a bundle, how many items of a given level are guaranteed; level and amount exceed 0, one per
 * bundle and level.
 */
using ES;
using ES.Constraints;

namespace Common
{
	[Unique(new[]{"bundle", "level"})]
	public struct BundleGuaranteedItemLevel : IComponent
	{
		[Refer ("bundle")] public ulong bundle;
		[CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int level;
		[CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int amount;
	}
}
