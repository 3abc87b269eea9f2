/*
 * One row per item, since item is declared unique; amount defaults to 1 and equip defaults to
 * false unless set.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    public struct DefaultItemSet: ES.IComponent
    {
        [ES.Constraints.Unique]
        [ES.Constraints.ReferAttribute("item")]
        public UInt64           item;
        [ES.Definitions.Default(1, true)]
        public Int32            amount;
        [ES.Definitions.Default(false, true)]
        public Boolean          equip;
    }
}
