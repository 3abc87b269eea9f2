/*
 * Links a subscription status and an item to a float multiplier declared non-negative; the
 * status–item pair has no uniqueness declaration.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group item
    public struct SubscriptionStatusAwardMultiplier: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("subscriptionStatus")]
        public UInt64           status;
        [ES.Constraints.ReferAttribute("item")]
        public UInt64           item;
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 0)]
        public Single           multiplier;
    }
}
