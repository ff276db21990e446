using System;

namespace Ellano.Data.Extensions.Attributes
{
    /// <summary>
    /// Marks the property whose value is the table (or view) an info or entity maps to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TableNameAttribute : Attribute
    {
    }
}
