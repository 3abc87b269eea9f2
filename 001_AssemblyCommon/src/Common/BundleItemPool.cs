/*
 * Pools items by name per bundle with positive amounts, unique per bundle and name; a separate
 * component on bundles holds one overall pool amount.
 */
using ES;
using ES.Constraints;

namespace Common
{
	[Unique(new[]{"bundle", "itemName"})]
	public struct BundleItemPool : IComponent
	{
		[Refer ("bundle")] public ulong bundle;		
		public string itemName;
		[CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int amount;
	}

	[Require("bundle")]
	public struct BundleItemPoolAmount : IComponent
	{
		[CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int amount;
	}
}
