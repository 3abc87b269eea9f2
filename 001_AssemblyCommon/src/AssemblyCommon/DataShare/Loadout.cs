/*
 * Named loadout owned by an account; name is declared with Size 256 and, unlike Map's name, is not
 * declared unique.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group possession
    public struct Loadout: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("account")]
        public UInt64           account;
        [Size(256)]
        public String           name;
    }
}
