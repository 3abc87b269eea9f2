/*
 * ViloationRecord is a component for a constraint violation: first and last int times, tableset,
 * table, entity, constraint name and stack trace.
 */
using System.Xml.Serialization;

namespace ES
{
    namespace Constraints
    {
        public struct ViloationRecord : IComponent
        {
            public int       firstTime;
            public int       lastTime;
            public string    tableset;
            public string    table;
            public ulong     entity;
            public string    constraint;
            public string    stacktrace;
        }
    }
}
