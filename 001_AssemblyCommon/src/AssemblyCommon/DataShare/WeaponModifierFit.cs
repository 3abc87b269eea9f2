/*
 * Pairs a weapon with a modifier that fits it; no uniqueness is declared on the weapon–modifier
 * pair.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group item
    public struct WeaponModifierFit: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("weapon")]
        public UInt64           weapon;
        [ES.Constraints.ReferAttribute("weaponModifier")]
        public UInt64           modifier;
    }
}
