/*
 * Weapon-attached repair settings with defaults repairCost 1, costLimit 20 and fragility 2; the
 * repairCost default equals PossessionHealthInfo.DEFAULT_REPAIR_COST.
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
    public struct RepairItem: ES.IComponent
    {
        [ES.Definitions.Default(1, true)]
        public Int32            repairCost;
        [ES.Definitions.Default(20, true)]
        public Int32            costLimit;
        [ES.Definitions.Default(2, true)]
        public Int32            fragility;
    }
}
