/*
 * Per-level display stats of a weapon: six float characteristics for each weapon and level, with
 * the weapon–level pair unique and level at least 1.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group weapon
    [ES.Constraints.Unique("weapon", "level")]
    public struct WeaponDisplayStats: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("weapon")]
        public UInt64           weapon;
        /// <summary>
        /// Because of the unique pair, a weapon with levels 1 to 3 has at most one row per level,
        /// three rows in all.
        /// </summary>
        [ES.Constraints.CheckWithInteger(CheckWithInteger.Operator.GreaterOrEqual, 1)]
        [ES.Definitions.Default(1, true)]
        public Int32            level;
        public Single           characteristic1;
        public Single           characteristic2;
        public Single           characteristic3;
        public Single           characteristic4;
        public Single           characteristic5;
        public Single           characteristic6;
    }
}
