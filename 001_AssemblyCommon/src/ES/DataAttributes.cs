/*
 * A field attribute holding free text; PackDescJSON inserts that text as-is between double quotes
 * in a hint property fragment.
 */
using System;
namespace ES
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class HintAttribute : System.Attribute, IAttributeComponentDesc
    {
        public string hint;

        public HintAttribute(string hint)
        {
            this.hint = hint;
        }

        public string PackDescJSON()
        {
            return "hint:\"" + this.hint + "\"";
        }
    }
}
