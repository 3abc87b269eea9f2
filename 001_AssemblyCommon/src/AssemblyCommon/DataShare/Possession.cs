/*
 * Records that an account owns an item: the account–item pair is unique, amount is non-negative,
 * and rows default to a permanent lease with a far-future expireTime.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    /// <summary>
    /// Permanent is declared first, so it is the zero value of the enum and matches the default
    /// declared on lease.
    /// </summary>
    public enum LeaseKind
    {
        // @display Постоянное
        Permanent,
        // @display Срочное
        Lease
    }

    // @group possession
    [ES.Constraints.Unique("account", "item")]
    public struct Possession: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("account")]
        public UInt64           account;
        [ES.Constraints.ReferAttribute("items", "item")]
        public UInt64           item;
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 0)]
        public Int32            amount;
        [ES.Definitions.Default("9999-01-01 00:00:00", true)]
        public DateTime         expireTime;
        [ES.Definitions.Default(LeaseKind.Permanent, true)]
        public LeaseKind        lease;
    }
}
