/*
 * A card has a unique name; components requiring a card set its move, aim and body state,
 * defaulting to Stop, Hip and Crouch, and weapon levels unique per weapon and level.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public struct Card : IComponent
	{
		[Unique][Size(256)][Default("unnamed card", true)] public string name;
	}

	[Require("card")]
	public struct CardMoveState : IComponent
	{
		[Unique][Default(CharacterState.Move.Stop, true)] public CharacterState.Move state;
	}

	[Require("card")]
	public struct CardAimState : IComponent
	{
		[Unique][Default(CharacterState.Aim.Hip, true)] public CharacterState.Aim state;
	}

	[Require("card")]
	public struct CardBodyState : IComponent
	{
		[Default(CharacterState.Body.Crouch, true)][Unique] public CharacterState.Body state;
	}

	[Require("card")]
	[Unique(new[]{"weapon", "level"})]
	public struct CardWeaponLevel : IComponent
	{
		[Refer ("items", "weapon")] public ulong weapon;
		// Level must exceed 1, so the default of 2 is the lowest allowed value.
		[Default(2, true)][CheckWithInteger(CheckWithInteger.Operator.Greater, 1)] public int level;
	}
}
