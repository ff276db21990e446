using System;
using System.Linq;
using System.Reflection;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Data.ORM
{
    /// <summary>
    /// Where a type is stored: the table its [TableName] property names.
    /// </summary>
    public static class TableMap
    {
        public static string GetTableName(Type type)
        {
            var property = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(p => p.GetCustomAttribute<TableNameAttribute>() != null);
            if (property == null)
            {
                throw new InvalidOperationException(type.FullName + " has no [TableName] property.");
            }
            return (string)property.GetValue(Activator.CreateInstance(type, true));
        }
    }
}
