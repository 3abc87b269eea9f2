/*
 * A unit belongs to a bundle with a minimum count of at least 0; unit contents add bundles to a
 * unit with a value above 0, default 1, one per unit and bundle.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public struct BundleUnit : IComponent
	{
		[Refer ("bundle")] public ulong bundle;
		[CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 0)] public int minimumCount;
	}

	[Unique(new[]{"bundleUnit", "bundle"})]
	public struct BundleUnitContent : IComponent
	{
		[Refer ("bundleUnit")] public ulong bundleUnit;
		[Refer ("bundle")]  public ulong bundle;
		[Default(1, true)][CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int value;
	}
}
