using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.InternalHelpers;
using ES.Constraints;


namespace Common
{
    // @group item
    public struct SubscriptionStatus: ES.IComponent
    {
        [ES.Constraints.Unique]
        [ES.Constraints.Size(256)]
        public String           name;
    }
}
