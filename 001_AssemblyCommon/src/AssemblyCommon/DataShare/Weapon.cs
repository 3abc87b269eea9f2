/*
 * Weapon data: a mask of the modifier slots a weapon offers, None by default.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    /// <summary>
    /// Powers of two combine bitwise, so Silencer | Scope is 12.
    /// </summary>
    [Flags]
    public enum WeaponModifierSlot
    {
        None = 0,
        Handle = 1,
        Butt = 2,
        Silencer = 4,
        Scope = 8
    }

    [ES.Constraints.RequireAttribute("item")]
    public struct Weapon: ES.IComponent
    {
        [ES.Definitions.Default(WeaponModifierSlot.None, true)]
        public WeaponModifierSlot slotMask;
    }
}
