/*
 * Achievements have a unique name; an award component on an achievement refers to the bundle it
 * grants.
 */
using ES;
using ES.Constraints;

namespace Common
{
	public struct Achievement : IComponent
	{
		[Unique][Size(512)] public string name;
	}

	[RequireAttribute ("achievement")]
	public struct AchievementAward : IComponent
	{
		[Refer("bundle")] public ulong award;
	}
}
