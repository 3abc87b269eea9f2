/*
 * Ties a weapon reference to an Int32 index, declaring no uniqueness, range or default.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;
using ES.Definitions;


namespace Common
{
    // @group item
    public struct KillAchievement: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("weapon")]
        public UInt64           weapon;
        public Int32            index;
    }
}
