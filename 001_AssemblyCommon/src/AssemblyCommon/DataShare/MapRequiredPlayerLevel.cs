/*
 * Attached to a map, it stores a required level that defaults to 1, with no declared range check.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group map
    [ES.Constraints.RequireAttribute("map")]
    public struct MapRequiredPlayerLevel: ES.IComponent
    {
        [ES.Definitions.Default(1, true)]
        public Int32            level;
    }
}
