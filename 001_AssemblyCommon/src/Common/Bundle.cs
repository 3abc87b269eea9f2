/*
 * A bundle is identified by a unique name, defaulting to unnamed bundle.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public struct Bundle : IComponent
	{
		[Default("unnamed bundle", true)]
		[Size(256)][Unique] public string name;
	}
}
