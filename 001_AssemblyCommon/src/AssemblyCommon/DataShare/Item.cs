/*
 * Core item definition: a unique name defaulting to "item", a non-negative possessionLimit
 * defaulting to 1, and an equipment slotMask defaulting to None.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    /// <summary>
    /// Values are distinct powers of two, so slots combine bitwise: PrimaryWeapon | SecondaryWeapon
    /// is 3, and (mask &amp; Helmet) != 0 tests one slot.
    /// </summary>
    [Flags]
    public enum EquipmentSlot
    {
        None = 0,
        PrimaryWeapon = 1,
        SecondaryWeapon = 2,
        Helmet = 4,
        BodyGear = 8,
        Pants = 16,
        ActiveConsumable0 = 32,
        ActiveConsumable1 = 64,
        PassiveConsumable0 = 128,
        PassiveConsumable1 = 256
    }

    public struct Item: ES.IComponent
    {
        [ES.Constraints.Unique]
        [ES.Definitions.Default("item", true)]
        [Size(256)]
        public String           name;
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 0)]
        [ES.Definitions.Default(1, true)]
        public Int32            possessionLimit;
        [ES.Definitions.Default(EquipmentSlot.None, true)]
        public EquipmentSlot    slotMask;
    }
}
