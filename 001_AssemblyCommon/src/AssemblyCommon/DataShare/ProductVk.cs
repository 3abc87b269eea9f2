/*
 * Bundle-attached product entry with a unique name and a price declared greater than 0; name has
 * no Size declaration, unlike the other strings.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group item
    [ES.Constraints.RequireAttribute("bundle")]
    public struct ProductVk: ES.IComponent
    {
        [ES.Constraints.Unique]
        public String           name;
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.Greater, 0)]
        public Int32            price;
    }
}
