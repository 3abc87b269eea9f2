/*
 * Item-attached mine data: two floats, detectionRange and activationTime, with no declared
 * defaults or ranges.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    [ES.Constraints.RequireAttribute("item")]
    public struct Mine: ES.IComponent
    {
        public Single detectionRange;
        public Single activationTime;
    }
}
