/*
 * Base character sheet names are unique, size-limited and default to unnamed.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public struct BaseCharacterSheetName : IComponent
	{
		[Unique][Size(256)][Default("unnamed", true)] public string name;
	}
}
