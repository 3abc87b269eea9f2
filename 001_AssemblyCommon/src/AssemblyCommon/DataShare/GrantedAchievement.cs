/*
 * Stores an account's float amount for an achievement; the achievement–account pair is declared
 * unique, so each account has one row per achievement.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group possession
    [ES.Constraints.Unique("achievement", "account")]
    public struct GrantedAchievement: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("items", "achievement")]
        public UInt64           achievement;
        [ES.Constraints.ReferAttribute("account")]
        public UInt64           account;
        public Single           amount;
    }
}
