/*
 * One currency line of a price: currency refers to an item, and the price–currency pair is unique,
 * so a price lists each currency once.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group item
    [ES.Constraints.Unique("price", "currency")]
    public struct PriceContent: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("price")]
        public UInt64           price;
        [ES.Constraints.ReferAttribute("item")]
        public UInt64           currency;
        public Int32            amount;
    }
}
