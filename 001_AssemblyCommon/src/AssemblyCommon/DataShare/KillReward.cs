/*
 * Weapon-attached reward settings: rewardLimit defaults to 10 and rewardMultiplier to 1.0, and
 * neither has a declared range.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group item
    [ES.Constraints.RequireAttribute("weapon")]
    public struct KillReward: ES.IComponent
    {
        [ES.Definitions.Default(10, true)]
        public Int32            rewardLimit;
        [ES.Definitions.Default(1.0f, true)]
        public Single           rewardMultiplier;
    }
}
