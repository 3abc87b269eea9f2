/*
 * Places a bundle in a bundle category by referring to both ids.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public struct BundleCategoryMembership : IComponent
	{
		[Refer ("bundle")] public ulong bundle;
		[Refer ("bundleCategory")] public ulong category;
	}
}
