/*
 * Holds a per-possession Int32 health value, plus shared constants: health levels, a default
 * repair cost and the names of three weapon condition cards.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group possession
    [ES.Constraints.RequireAttribute("possession")]
    public struct PossessionHealth: ES.IComponent
    {
        [Size(8)]
        public Int32            health;
    }

    /// <summary>
    /// Health constants descend from MAX_HEALTH 100 through LOW_DAMAGED_HEALTH 80 to
    /// STRONG_DAMAGED_HEALTH 60; the card names run from brandnew through worn to broken.
    /// </summary>
    public static class PossessionHealthInfo
    {
        public const Int32 MAX_HEALTH = 100;
        public const Int32 LOW_DAMAGED_HEALTH = 80;
        public const Int32 STRONG_DAMAGED_HEALTH = 60;

        public const Int32 DEFAULT_REPAIR_COST = 1;

        /// <summary> Не бит </summary>
        public const String WEAPON_BRANDNEW_CARD_NAME = "weapon_brandnew";
        /// <summary> Слегка повреждён </summary>
        public const String WEAPON_WORN_CARD_NAME = "weapon_worn";
        /// <summary> Повреждён </summary>
        public const String WEAPON_BROKEN_CARD_NAME = "weapon_broken";
    }
}
