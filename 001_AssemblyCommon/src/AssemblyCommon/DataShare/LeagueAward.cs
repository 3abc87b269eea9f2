/*
 * Attached to a league row, it points to one extract row through the extract reference.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group possession
    [ES.Constraints.RequireAttribute("league")]
    public struct LeagueAward: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("extract")]
        public UInt64           extract;
    }
}
