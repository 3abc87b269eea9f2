/*
 * Per-account subscription record: status refers to a subscriptionStatus row and is paired with an
 * expireTime timestamp.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    [ES.Constraints.RequireAttribute("account")]
    public struct CurrentSubscriptionStatus: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("items", "subscriptionStatus")]
        public UInt64  status;
        public DateTime expireTime;
    }
}
