/*
 * A map row is identified by its name, declared unique with Size 256.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.Constraints;


namespace Common
{
    public struct Map: ES.IComponent
    {
        [Size(256)]
        [ES.Constraints.Unique]
        public String           name;
    }
}
