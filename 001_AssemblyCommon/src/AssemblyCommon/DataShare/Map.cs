using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.InternalHelpers;
using ES.Constraints;


namespace Common
{
    public struct Map: ES.IComponent
    {
        [ES.Constraints.Size(256)]
        [ES.Constraints.Unique]
        public String           name;
    }
}
