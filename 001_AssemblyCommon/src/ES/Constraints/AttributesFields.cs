using System;
using System.Linq;
using System.Reflection;

namespace ES.Constraints
{
    /// <summary>
    /// Base class for constraints attributes that affect a single field in a component.
    /// Derived attributes convert to classes inherited from TableConstraint.
    /// </summary>
    public abstract class FieldConstraintAttribute : System.Attribute
    {
        /// <summary>
        /// Called with all the info and returns a TableConstraint. Invoked during Schema creation.
        /// </summary>
        public abstract TableConstraint ToConstraint(string tablesetName, Type tablesetType, FieldInfo tablesetField, Type componentType, FieldInfo componentField);

        /// <summary>
        /// Called just with fieldInfo when packing description as JSON.
        /// </summary>
        public abstract string PackDescJSON(FieldInfo fieldInfo);
    }

    /// <summary>
    /// Specifies that the field (a Key) refers to key in a table.
    /// If tableset is not specified, references table in the tableset where component contaning this field is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ReferAttribute : FieldConstraintAttribute
    {
        /// <summary>
        /// Name of table (field in a tableset) to which this component refers to.
        /// </summary>
        public string Table { get; private set; }
        /// <summary>
        /// Name of tableset (that must be the same type as the current tableset) to which a field refers
        /// </summary>
        public string TableSet { get; private set; }

        /// <summary>
        /// Specifies that a component field (a Key) refers to a key in a table of the named tableset.
        /// </summary>
        /// <param name="tableset">Name of tableset that must be the same type. Tags only tell what tableset they are from, not type.</param>
        /// <param name="table">Name of a table in the tableset that this field refers to.</param>
        public ReferAttribute(string tableset, string table)
        {
            TableSet = tableset;
            Table = table;
        }

        /// <summary>
        /// Specifies that a component field (a Key) referes to a key in a table [table].
        /// </summary>
        /// <param name="table">Name of a table in the tableset that this field refers to.</param>
        public ReferAttribute(string table)
        {
            // TableSet stays null here, which PackDescJSON uses to leave out the tableset key.
            Table = table;
        }

        /// <summary>
        /// Example: a field "owner" with table "Units" and no tableset packs as
        /// {type:'Refer',field:'owner',table:'Units'}. The tableset key appears only when a
        /// tableset was named.
        /// </summary>
        public override string PackDescJSON(FieldInfo fieldInfo)
        {
            if (TableSet == null)
                return "{type:'Refer',field:'" + fieldInfo.Name + "',table:'" + Table + "'}";
            return "{type:'Refer',field:'" + fieldInfo.Name + "',tableset:'" + TableSet + "',table:'" + Table + "'}";
        }

        public override TableConstraint ToConstraint(string tablesetName, Type tablesetType, FieldInfo tablesetField, Type componentType, FieldInfo componentField)
        {
            // Table is always looked up on tablesetType, even when a tableset name was given,
            // which is why a named tableset must be of the same type. A missing name throws during
            // schema creation rather than during checks.
            FieldInfo field = tablesetType.GetField(Table);
            if (field == null)
                throw new ArgumentException("Refer on " + componentType.Name + " refers to " + Table + " that does not exist in TableSet " + tablesetName);
            // Argument order is the table holding the component, then the key field inside the
            // component, then the referenced table.
            return new Refer ( tablesetField , componentField , field );
        }
    }
}
