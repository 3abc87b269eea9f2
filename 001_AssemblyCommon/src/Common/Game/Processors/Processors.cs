/*
 * Builds the ordered list of tick actions by reflection. The constructor calls each
 * ProcessorMaker-tagged method whose flags share a bit with the requested flags, passing the
 * QueryExecutor. It draws on static methods of types and instance methods of non-null makers, and
 * keeps each non-null Action<T> returned. actions and List both follow ProcessorName order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ES;

namespace Common.Game
{
    // процессоры тика: методы [ProcessorMaker] статических классов types и объектов makers, упорядоченные по ProcessorName
    public class Processors<T>
    {
        struct Entry
        {
            public ProcessorName name;
            public string maker;
            public Action<T> action;
        }

        readonly List<Entry> entries = new List<Entry>();
        public Action<T>[] actions;

        public Processors(Type[] types, object[] makers, QueryExecutor queryExecutor, ProcessorFlags flags)
        {
            foreach (var type in types)
                Add(type, null, BindingFlags.Static, queryExecutor, flags);
            foreach (var maker in makers)
                if (maker != null)
                    Add(maker.GetType(), maker, BindingFlags.Instance, queryExecutor, flags);

            // OrderBy is a stable sort, so actions with the same ProcessorName keep scan order,
            // with all types coming before all makers.
            actions = entries.OrderBy(e => e.name).Select(e => e.action).ToArray();
        }

        void Add(Type type, object target, BindingFlags kind, QueryExecutor queryExecutor, ProcessorFlags flags)
        {
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | kind))
            {
                var attribute = (ProcessorMakerAttribute)method.GetCustomAttributes(typeof(ProcessorMakerAttribute), true).FirstOrDefault();
                // Example: a maker tagged CLIENT (1) under flags SERVER (2) gives 1 & 2 = 0 and is
                // skipped, while one tagged ALL (3) passes on either side.
                if (attribute == null || (attribute.flags & flags) == 0)
                    continue;
                // Each maker method runs exactly once, here at construction; a null return simply
                // leaves it out of actions.
                var action = (Action<T>)method.Invoke(target, new object[] { queryExecutor });
                if (action != null)
                    entries.Add(new Entry { name = attribute.name, maker = type.Name + "." + method.Name, action = action });
            }
        }

        public string List()
        {
            var str = new StringBuilder();
            str.Append("[");
            foreach (var e in entries.OrderBy(e => e.name))
                str.AppendFormat("\n\t{{name:'{0}', maker:'{1}'}},", e.name, e.maker);
            str.Append("\n]");
            return str.ToString();
        }
    }
}
