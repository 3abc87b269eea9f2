/*
 * Places a possession in a slot of a loadout; the two pair constraints mean a loadout lists a
 * possession at most once and fills each slot at most once.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group possession
    [ES.Constraints.Unique("loadout", "possession")]
    [ES.Constraints.Unique("loadout", "slot")]
    public struct Equipped: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("loadout")]
        public UInt64           loadout;
        [ES.Constraints.ReferAttribute("possession")]
        public UInt64           possession;
        public EquipmentSlot    slot;
    }
}
