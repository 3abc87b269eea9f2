using System;
using System.Linq;
using System.Reflection;

namespace ES.Constraints
{
    /// <summary>
    /// Base constraint (detailed info about constraint has just tableField) of all constraints that apply to tables (not to specific columns or fields)
    /// </summary>
    public abstract class TableConstraint
    {
        /// <summary>
        /// Tableset field of the table this constraint applies to.
        /// </summary>
        public FieldInfo table;
    }

    /// <summary>
    /// Converted from a FieldConstraintAttribute, just remembers field info instead of strings to
    /// avoid looking things up during tests
    /// </summary>
    class Refer : TableConstraint
    {
        /// <summary>
        /// reqTable is the tableset field of the referenced table, resolved once so checks need no
        /// lookups by name.
        /// </summary>
        FieldInfo keyField, reqTable;
        public Refer(FieldInfo table, FieldInfo keyField, FieldInfo reqTable)
        {
            this.table = table;
            this.keyField = keyField;
            this.reqTable = reqTable;
        }
    }

    /// <summary>
    /// Base class for table constraint attributes.
    /// Converts to TableConstraints that store field info instead of strings during queries.
    /// </summary>
    public abstract class TableConstraintAttribute : System.Attribute
    {
        /// <summary>
        /// Called with all the info and returns a TableConstraint. Invoked during Schema creation.
        /// </summary>
        public abstract TableConstraint ToConstraint(string tablesetName, Type tablesetType, FieldInfo tablesetField, Type componentType);
        /// <summary>
        /// Called when packing description as JSON.
        /// </summary>
        public abstract string PackDescJSON();
    }

    /// <summary>
    /// Constraint that a TableField depends on the other table (TableField):
    /// entities in n table exist only if all entities in other table also exist
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct, AllowMultiple = true)]
    public class RequireAttribute : TableConstraintAttribute
    {
        /// <summary>
        /// Name of a public field on the tableset type. AllowMultiple lets a component require
        /// several tables, and each attribute becomes its own Require.
        /// </summary>
        public string Table { get; private set; }

        /// <summary>
        /// Constraint that a TableField depends on the other table (TableField):
        /// entities in n table exist only if all entities in other table also exist
        /// </summary>
        /// <param name="table">Field name in current tableset's type.</param>
        public RequireAttribute(string table)
        {
            Table = table;
        }

        public override string PackDescJSON()
        {
            // Example: [Require("Units")] packs as {type:'Require',table:'Units'}.
            return "{type:'Require',table:'" + Table + "'}";
        }

        public override TableConstraint ToConstraint(string tablesetName, Type tablesetType, FieldInfo tablesetField, Type componentType)
        {
            // Lookup is by public field name on the tableset type. A misspelled name throws
            // ArgumentException during schema creation.
            FieldInfo field = tablesetType.GetField(Table);
            if (field == null)
                throw new ArgumentException("Require on " + componentType.Name + " refers to " + Table + " that does not exist in TableSet " + tablesetName);
            return new Require ( tablesetField , field );
        }
    }

    /// <summary>
    /// Converted from a TableConstraintAttribute, just remembers table and required field FieldInfo
    /// </summary>
    class Require : TableConstraint
    {
        /// <summary>
        /// Resolved field of the required table; the inherited table field is the dependent one.
        /// </summary>
        FieldInfo reqTable;
        public Require(FieldInfo table, FieldInfo reqTable)
        {
            this.table = table;
            this.reqTable = reqTable;
        }
    }
}
