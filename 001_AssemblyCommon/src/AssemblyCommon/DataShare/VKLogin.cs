using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;
using ES.InternalHelpers;


namespace Common
{
    public struct VKLogin: ES.IComponent
    {
        [ES.Constraints.Size(256)]
        public String           vkUserId;
    }
}
