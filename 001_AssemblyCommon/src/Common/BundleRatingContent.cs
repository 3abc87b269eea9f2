/*
 * Gives each bundle at most one rating value, since the bundle reference is unique.
 */
using ES;
using ES.Constraints;

namespace Common
{
	public struct BundleRatingContent : IComponent
	{
		[Unique][Refer("bundle")] public ulong bundle;
		public int rating;
	}
}
