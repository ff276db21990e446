using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ellano.Data.Extensions.Attributes;

namespace Ellano.Data.ORM
{
    /// <summary>
    /// Where a type is stored and how its properties meet the columns: the table its [TableName]
    /// property names, the table's columns and key (read once from the database), and the public
    /// read/write properties of simple types, matched to columns by name in lower case. __Id stands
    /// for the key column.
    /// </summary>
    public static class TableMap
    {
        public const string IdProperty = "__Id";
        public const string IsNewProperty = "__IsNewEntity";

        private static readonly ConcurrentDictionary<string, TableInfo> _tables = new ConcurrentDictionary<string, TableInfo>();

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

        /// <summary>
        /// The columns and key of a table or view. A view has no key; its first column is taken.
        /// </summary>
        public static TableInfo GetTable(IDbContext context, ConnectionInfo connection, string tableName)
        {
            var cacheKey = DbRegistry.GetConnectionString(connection.DatabaseId) + "|" + tableName.ToLowerInvariant();
            return _tables.GetOrAdd(cacheKey, key =>
            {
                var name = tableName.ToLowerInvariant();
                var columns = context.GetDataTable(connection,
                    "select column_name, data_type from information_schema.columns where table_schema = current_schema() and table_name = @p0 order by ordinal_position",
                    new List<Parameter> { new Parameter("p0", name) });
                if (columns.Rows.Count == 0)
                {
                    throw new InvalidOperationException("Table " + tableName + " does not exist in database " + connection.DatabaseId + ".");
                }
                var primaryKey = context.ExecuteScalar(connection,
                    "select a.attname::text from pg_index i join pg_attribute a on a.attrelid = i.indrelid and a.attnum = any(i.indkey) where i.indrelid = to_regclass(@p0) and i.indisprimary",
                    new List<Parameter> { new Parameter("p0", name) }) as string;
                var info = new TableInfo { Name = name };
                foreach (DataRow row in columns.Rows)
                {
                    info.Columns[(string)row["column_name"]] = (string)row["data_type"];
                }
                info.KeyColumn = primaryKey ?? (string)columns.Rows[0]["column_name"];
                return info;
            });
        }

        /// <summary>
        /// The properties that may map to columns, by lower-case name.
        /// </summary>
        public static Dictionary<string, PropertyInfo> GetProperties(Type type)
        {
            var properties = new Dictionary<string, PropertyInfo>();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && !property.Name.StartsWith("__") && IsSimple(property.PropertyType))
                {
                    properties[property.Name.ToLowerInvariant()] = property;
                }
            }
            return properties;
        }

        public static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(Guid);
        }

        /// <summary>
        /// A column value as a property value.
        /// </summary>
        public static object ToProperty(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, Convert.ToInt64(value));
            if (target == typeof(Guid)) return Guid.Parse(value.ToString());
            if (target == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A property value as a column value of the given PostgreSQL data type.
        /// </summary>
        public static object ToColumn(object value, string dataType)
        {
            if (value == null) return DBNull.Value;
            if (value is Enum) value = Convert.ToInt64(value);
            switch (dataType)
            {
                case "text":
                case "character varying":
                case "character":
                    return value is string ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
                case "bigint": return Convert.ToInt64(value);
                case "integer": return Convert.ToInt32(value);
                case "smallint": return Convert.ToInt16(value);
                case "numeric": return Convert.ToDecimal(value);
                case "double precision": return Convert.ToDouble(value);
                case "boolean": return Convert.ToBoolean(value);
                case "timestamp without time zone": return value is DateTime date ? DateTime.SpecifyKind(date, DateTimeKind.Unspecified) : value;
                default: return value;
            }
        }
    }

    public class TableInfo
    {
        public string Name { get; set; }
        /// <summary>
        /// Column name → data type (information_schema).
        /// </summary>
        public Dictionary<string, string> Columns { get; } = new Dictionary<string, string>();
        public string KeyColumn { get; set; }

        public bool HasTextKey
        {
            get { return Columns[KeyColumn] == "text" || Columns[KeyColumn] == "character varying"; }
        }

        /// <summary>
        /// A column name of a filter or sort as written in SQL (__Id: the key column).
        /// </summary>
        public string ColumnSql(string name)
        {
            return Ellano.Data.Sql.SqlDialect.Current.QuoteName(string.Equals(name, TableMap.IdProperty, StringComparison.OrdinalIgnoreCase) ? KeyColumn : name);
        }
    }
}
