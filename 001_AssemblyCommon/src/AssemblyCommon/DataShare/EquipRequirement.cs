/*
 * Links an item to another item it requires, with an amount defaulting to 1; each item–requirement
 * pair is declared unique, so a pair appears once.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group item
    [ES.Constraints.Unique("item", "requirement")]
    public struct EquipRequirement: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("item")]
        public UInt64           item;
        [ES.Constraints.ReferAttribute("item")]
        public UInt64           requirement;
        [ES.Definitions.Default(1, true)]
        public Int32            amount;
    }
}
