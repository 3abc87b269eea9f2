/*
 * Item-attached grenade data holding a single float activationTime, with no declared range or
 * default.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group item
    [ES.Constraints.RequireAttribute("item")]
    public struct Grenade: ES.IComponent
    {
        public Single           activationTime;
    }
}
