using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace ES.Constraints
{
    /// <summary>
    /// Checking of "invariants" in TableSets, built from the attributes Require and Refer.
    /// </summary>
    public class Schema
    {
        /// <summary>
        /// Constraints keyed by tableset name; each name is built at most once.
        /// </summary>
        Dictionary<string, List<TableConstraint>> tableSetConstraints;

        public Schema()
        {
            tableSetConstraints = new Dictionary<string, List<TableConstraint>>();
        }

        /// <summary>
        /// Called for each TableSet with its name and type.
        /// It uses attributes Require and Refer on components to build list of constraints for that tableset.
        /// </summary>
        /// <param name="tsName">name of a TableSet</param>
        /// <param name="tsType">type of a tableset</param>
        public void AddTableSetType(string tsName, Type tsType)
        {
            // A repeated name is ignored, so the first type registered under a name wins.
            if (tableSetConstraints.ContainsKey(tsName))
                return;

            List<TableConstraint> l = new List<TableConstraint>();
            // The list is stored before it is filled. If a ToConstraint call throws, the name
            // stays registered with the constraints collected so far, and later calls for it
            // return early.
            tableSetConstraints[tsName] = l;
            var tableFields = from fld in tsType.GetFields(BindingFlags.Public | BindingFlags.Instance) where typeof(ES.ITable).IsAssignableFrom(fld.FieldType) select fld;

            foreach (var fi in tableFields)
            {
                // Every public ITable field must be a generic type whose first type argument is
                // the component, or this indexing throws.
                Type componentType = fi.FieldType.GetGenericArguments()[0];
                foreach (Attribute attr in componentType.GetCustomAttributes(true))
                {
                    // Only attributes deriving directly from TableConstraintAttribute match; a
                    // further subclass would be skipped.
                    if (attr.GetType().BaseType == typeof(TableConstraintAttribute))
                    {
                        TableConstraint constraint = ((TableConstraintAttribute)attr).ToConstraint(tsName, tsType, fi, componentType);
                            l.Add(constraint);
                    }
                }
                var fields = componentType.GetFields(BindingFlags.Instance | BindingFlags.Public);
                foreach (var compfld in fields)
                {
                    foreach (Attribute attr in compfld.GetCustomAttributes(true))
                    {
                        // Same direct-base rule applies to FieldConstraintAttribute.
                        if (attr.GetType().BaseType == typeof(FieldConstraintAttribute))
                        {
                            TableConstraint constraint = ((FieldConstraintAttribute)attr).ToConstraint(tsName, tsType, fi, componentType, compfld);
                            l.Add(constraint);
                        }
                    }
                }
            }
        }
    }
}
