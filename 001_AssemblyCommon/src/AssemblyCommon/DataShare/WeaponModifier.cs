/*
 * Marks an item as a weapon modifier occupying a WeaponModifierSlot, None by default.
 */
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group gunmod
    [ES.Constraints.RequireAttribute("item")]
    public struct WeaponModifier: ES.IComponent
    {
        [ES.Definitions.Default(WeaponModifierSlot.None, true)]
        public WeaponModifierSlot slot;
    }
}
