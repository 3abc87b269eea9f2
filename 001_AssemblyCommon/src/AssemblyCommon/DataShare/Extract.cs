/*
 * Item-attached record naming a bundle, with an Int32 duration that is declared non-negative and
 * defaults to 3600.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    [ES.Constraints.RequireAttribute("item")]
    public struct Extract: ES.IComponent
    {
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 0)]
        [ES.Definitions.Default(3600, true)]
        public Int32            duration;
        [ES.Constraints.ReferAttribute("bundle")]
        public UInt64           bundle;
    }
}
