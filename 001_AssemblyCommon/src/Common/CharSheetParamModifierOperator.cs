/*
 * Character sheet parameters have a unique name; a component on a parameter name picks Add or Mult
 * as its operator, defaulting to Mult.
 */
using ES;
using ES.Constraints;
using ES.Definitions;

namespace Common
{
	public enum CharSheetParamModifierOperator
	{
		Add,
		Mult
	}

	public struct CharSheetParamName : IComponent
	{
		[Size(256)][Unique] public string name;
	}

	[Require("charSheetParamName")]
	public struct CharSheetParamOperator : IComponent
	{
		[Default(CharSheetParamModifierOperator.Mult, true)]public CharSheetParamModifierOperator oper;
	}
}
