/*
 * Stores one vkUserId string, declared with Size 256.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using ES;


namespace Common
{
    public struct VKLogin: ES.IComponent
    {
        [Size(256)]
        public String           vkUserId;
    }
}
