/*
 * Account rating made of an Int32 score plus a reference to a league row.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    // @group possession
    [ES.Constraints.RequireAttribute("account")]
    public struct Rating: ES.IComponent
    {
        public Int32            score;
        [ES.Constraints.ReferAttribute("items", "league")]
        public UInt64           league;
    }
}
