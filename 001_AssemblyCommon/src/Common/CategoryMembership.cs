/*
 * Places an item in a category by referring to both ids.
 */
using ES;
using ES.Constraints;

namespace Common
{
	public struct CategoryMembership : IComponent
	{
		[Refer ("item")] public ulong item;
		[Refer ("category")] public ulong category;
	}
}
