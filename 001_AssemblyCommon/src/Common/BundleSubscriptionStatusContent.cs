/*
 * Attached to a bundle, refers to a subscription status and a duration above 0, defaulting to
 * 3600.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	[Require("bundle")]
	public struct BundleSubscriptionStatusContent : IComponent
	{
		[Refer ("subscriptionStatus")] public ulong status;
		[Default(3600, true)][CheckWithInteger(CheckWithInteger.Operator.Greater, 0)] public int duration;
	}
}
