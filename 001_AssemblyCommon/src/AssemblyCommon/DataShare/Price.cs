/*
 * A price row points to exactly one bundle.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    public struct Price: ES.IComponent
    {
        [ES.Constraints.ReferAttribute("bundle")]
        public UInt64           bundle;
    }
}
