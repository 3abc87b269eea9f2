/*
 * Item categories carry a unique name, defaulting to unnamed category.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public struct Category : IComponent
	{
		[Size(256)][Unique][Default("unnamed category", true)] public string name;
	}
}
