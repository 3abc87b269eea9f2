/*
 * Upgrade level of a possession, defaulting to 1 and declared greater than 0, so the lowest valid
 * level equals the default.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group possession
    [ES.Constraints.RequireAttribute("possession")]
    public struct PossessionUpgrade: ES.IComponent
    {
        [ES.Definitions.Default(1, true)]
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.Greater, 0)]
        public Int32            level;
    }
}
