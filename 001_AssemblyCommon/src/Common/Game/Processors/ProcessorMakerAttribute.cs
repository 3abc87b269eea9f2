/*
 * Tags a method that builds a processor. Processors uses name to order the built action and tests
 * flags, ALL by default, against the side it runs on.
 */
using System;

namespace Common.Game
{
    // метод, который строит процессор тика: Action<T> Make(QueryExecutor)
    [AttributeUsage(AttributeTargets.Method)]
    public class ProcessorMakerAttribute : Attribute
    {
        public readonly ProcessorName name;
        public readonly ProcessorFlags flags;

        public ProcessorMakerAttribute(ProcessorName name, ProcessorFlags flags = ProcessorFlags.ALL)
        {
            this.name = name;
            this.flags = flags;
        }
    }
}
