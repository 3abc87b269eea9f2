/*
 * Attaches a slot number to an item; each slot value is declared unique.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    [ES.Constraints.RequireAttribute("item")]
    public struct Extractor: ES.IComponent
    {
        [ES.Constraints.Unique]
        public Int32            slot;
    }
}
