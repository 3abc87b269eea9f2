/*
 * Ties a bundle to an item at a given level.
 */
using ES;
using ES.Constraints;

namespace Common
{
	public struct BundleUpgrade : IComponent
	{
		[Refer ("bundle")] public ulong bundle;
		[Refer ("item")] public ulong item;
		public int level;
	}
}
