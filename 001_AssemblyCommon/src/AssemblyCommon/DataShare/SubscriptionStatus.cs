/*
 * Subscription status rows with unique names; Active is a ulong, so it compares directly with
 * UInt64 status references such as CurrentSubscriptionStatus.status.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group item
    public struct SubscriptionStatus: ES.IComponent
    {
        [ES.Constraints.Unique]
        [Size(256)]
        public String           name;

        // id статуса действующей подписки (премиума)
        public const ulong      Active = 2;
    }
}
