/*
 * Display name for a row that carries the item attribute; the string is declared with Size 384 and
 * defaults to "item".
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    [ES.Constraints.RequireAttribute("item")]
    public struct DisplayName: ES.IComponent
    {
        [Size(384)]
        [ES.Definitions.Default("item", true)]
        public String           name;
    }
}
