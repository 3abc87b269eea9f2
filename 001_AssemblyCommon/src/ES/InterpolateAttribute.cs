/*
 * Declares a marker attribute for fields, allowed once per field.
 */
using System;

namespace ES {

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class InterpolateAttribute : Attribute {
        
    }
}
