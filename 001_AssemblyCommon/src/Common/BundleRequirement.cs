/*
 * Lists items a bundle requires, each with an amount (default 1) and a comparison operator, unique
 * per bundle and item; an upgrade component on a requirement adds a level with its own operator,
 * both operators defaulting to GreaterOrEqual.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	[Unique(new[]{"bundle", "item"})]
	public struct BundleRequirement : IComponent
	{
		[Refer ("bundle")] public ulong bundle;
		[Refer ("item")]  public ulong item;
		[Default(1, true)]public int amount;
		[Default(BundleRequirementComparisonOperator.GreaterOrEqual, true)] public BundleRequirementComparisonOperator comparisonOperator;
	}

	public enum BundleRequirementComparisonOperator
	{
		GreaterOrEqual,
		Equal, 
		LessOrEqual
	}

	[Require("bundleRequirement")]
	public struct BundleRequirementUpgrade : IComponent
	{
		public int level;
		[Default(BundleRequirementComparisonOperator.GreaterOrEqual, true)] public BundleRequirementComparisonOperator comparisonOperator;
	}
}
