/*
 * Turns requests into SQL against tables described at run time. Each call takes the request's
 * connection, asks TableMap for the table's name, key column and column types, builds
 * parameterized SQL through SqlDialect.Current and runs it on the IDbContext resolved from
 * DependencyConfig. Values going into the database pass through TableMap.ToColumn for the column's
 * type, and values coming out pass through TableMap.ToProperty for the property's type. Save
 * chooses between Insert and Update from the entity's key and writes the key back; the reads build
 * objects with Map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Ellano.Data;
using Ellano.Data.ORM;
using Ellano.Data.Sorting;
using Ellano.Data.Sql;
using Ellano.Dependency;
using Newtonsoft.Json;

namespace Ellano.Platform.Data
{
    /// <summary>
    /// The platform's repository: reads and writes entities and infos in the table their
    /// [TableName] names, in the database of the request (its tenant's, or the common store), inside
    /// the request's transaction when one is open. Only the properties whose column exists are
    /// written; on read, the columns fill the properties of the same name.
    /// </summary>
    public class Repository : IRepository
    {
        /// <summary>
        /// Resolved on every access rather than stored, so each call uses whatever context the
        /// container returns at that moment.
        /// </summary>
        protected IDbContext Context
        {
            get { return DependencyConfig.Resolve<IDbContext>(); }
        }

        public T Get<T>(SelectRequest request, long id)
        {
            return GetById<T>(request, id);
        }

        public T Get<T>(SelectRequest request, string id)
        {
            return GetById<T>(request, id);
        }

        private T GetById<T>(SelectRequest request, object id)
        {
            var connection = request.GetConnectionInfo();
            var table = TableMap.GetTable(Context, connection, TableMap.GetTableName(typeof(T)));
            // The id is converted to the key column's own type before it is bound as @p0.
            var parameters = new List<Parameter> { new Parameter("p0", TableMap.ToColumn(id, table.Columns[table.KeyColumn])) };
            var rows = Context.GetDataTable(connection, "select * from " + SqlDialect.Current.QuoteName(table.Name) + " where " + table.ColumnSql(table.KeyColumn) + " = @p0", parameters);
            // When no row is found the result is default(T), which is null for a class, not an
            // error.
            return rows.Rows.Count == 0 ? default(T) : Map<T>(rows.Rows[0], table, TableMap.GetProperties(typeof(T)));
        }

        /// <summary>
        /// The rows of T's table that the request's filter matches, in its sort (or T's
        /// GetDefaultSort()) and page.
        /// </summary>
        public List<T> GetList<T>(SelectRequest request)
        {
            var connection = request.GetConnectionInfo();
            // Created with non-public constructors allowed, only to ask it for its query and
            // default sort; it is never returned.
            var instance = Activator.CreateInstance(typeof(T), true);
            var table = TableMap.GetTable(Context, connection, TableMap.GetTableName(typeof(T)));
            // An IInfo type supplies its own select; any other type reads all columns of its
            // table.
            var select = instance is IInfo info ? info.GetQuery() : new Select(table.Name).AllColumns();
            var sort = request.Sort;
            // Only a public instance GetDefaultSort with no parameters that returns SortList
            // counts, and only when the request has no sort; otherwise the request's sort stands,
            // even if it is empty.
            var defaultSort = typeof(T).GetMethod("GetDefaultSort", BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            if ((sort == null || sort.Count == 0) && defaultSort != null && defaultSort.ReturnType == typeof(SortList))
            {
                sort = (SortList)defaultSort.Invoke(instance, null);
            }
            var parameters = new List<Parameter>();
            // ToSql fills the parameter list with the filter's values, which is why the list is
            // passed in empty and then given to GetDataTable.
            var sql = select.ToSql(request.Filter(), sort, request.PageIndex, request.PageSize, parameters, table.ColumnSql);
            var properties = TableMap.GetProperties(typeof(T));
            return Context.GetDataTable(connection, sql, parameters).Rows.Cast<DataRow>().Select(row => Map<T>(row, table, properties)).ToList();
        }

        /// <summary>
        /// The number of rows of T's table that the request's filter matches.
        /// </summary>
        public long Count<T>(SelectRequest request)
        {
            var connection = request.GetConnectionInfo();
            var table = TableMap.GetTable(Context, connection, TableMap.GetTableName(typeof(T)));
            // Uses the same filter as GetList<T> but no sort and no paging.
            return Context.Count(connection, table.Name, request.Filter(), table.ColumnSql);
        }

        /// <summary>
        /// The listed columns of a table as a JSON array of objects keyed by the names as listed,
        /// filtered and sorted by the request, paged by the options; Count is the number of rows the
        /// filter matches.
        /// </summary>
        public ListData GetList(SelectRequest request, GetOptions options)
        {
            var connection = request.GetConnectionInfo();
            var table = TableMap.GetTable(Context, connection, options.TableName);
            var select = new Select(table.Name);
            if (options.Columns != null && options.Columns.Count > 0)
            {
                select.Columns(options.Columns.ToArray());
            }
            var parameters = new List<Parameter>();
            var sql = select.ToSql(request.Filter(), request.Sort, options.PageIndex, options.PageSize, parameters, table.ColumnSql);
            var rows = Context.GetDataTable(connection, sql, parameters);
            // Keys come from the listed names, not from the returned column names; with no list,
            // the returned names are used. Values are read by position, so the i-th listed name
            // labels the i-th column. Example: Columns ["Title", "Id"] give rows like {"Title":
            // "A", "Id": 7}.
            var names = options.Columns != null && options.Columns.Count > 0
                ? options.Columns
                : rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            // DBNull becomes a plain null before serialization.
            var list = rows.Rows.Cast<DataRow>().Select(row => names.Select((name, i) => new { name, value = row[i] })
                .ToDictionary(x => x.name, x => x.value == DBNull.Value ? null : x.value)).ToList();
            // Count is a second query with the same filter and no paging, so it can exceed the
            // number of rows in Data.
            return new ListData { Data = JsonConvert.SerializeObject(list), Count = Context.Count(connection, table.Name, request.Filter(), table.ColumnSql) };
        }

        /// <summary>
        /// Inserts the entity when __IsNewEntity is set or its key is 0/empty (a text key left empty
        /// gets a new Guid; createddate is left to the table when the entity has none), otherwise
        /// updates the row of its key. Result: the entity with its key.
        /// </summary>
        public ActionResponse<T> Save<T>(ActionRequest request, T entity)
        {
            var type = entity.GetType();
            var connection = request.GetConnectionInfo();
            var table = TableMap.GetTable(Context, connection, TableMap.GetTableName(type));
            var properties = TableMap.GetProperties(type);
            // Both are optional; an entity without the id property relies on the property that
            // matches the key column.
            var idProperty = type.GetProperty(TableMap.IdProperty);
            var isNewProperty = type.GetProperty(TableMap.IsNewProperty);
            PropertyInfo keyProperty;
            properties.TryGetValue(table.KeyColumn, out keyProperty);
            // The key is read from the id property first, then from the key column's property;
            // with neither it is null, which makes the save an insert.
            var id = idProperty != null ? idProperty.GetValue(entity) : keyProperty != null ? keyProperty.GetValue(entity) : null;
            // Example: ReportId 0 means a new row, and ReportId 15 means an update, unless the
            // is-new flag is set, in which case 15 is inserted as the key.
            var isNew = (isNewProperty != null && (bool)isNewProperty.GetValue(entity)) || IsEmptyKey(id);

            var values = new Dictionary<string, object>();
            // The key column is left out here and added for inserts only, so an update never
            // changes a row's key.
            foreach (var column in table.Columns.Keys.Where(c => c != table.KeyColumn))
            {
                PropertyInfo property;
                // Every column with a matching property is written, even when its value is null,
                // so an update overwrites columns the entity left unset; columns without a
                // property are skipped.
                var value = properties.TryGetValue(column, out property) ? property.GetValue(entity) : null;
                // A missing or MinValue createddate is not sent, so an insert gets the table's
                // default and an update keeps the stored date.
                if (column == "createddate" && (value == null || (value is DateTime date && date == DateTime.MinValue)))
                {
                    continue;
                }
                if (property != null)
                {
                    values[column] = TableMap.ToColumn(value, table.Columns[column]);
                }
            }

            object key;
            if (isNew)
            {
                // Example: an entity with an empty text key gets a new Guid written as 32
                // hexadecimal digits with no hyphens.
                if (table.HasTextKey && string.IsNullOrEmpty(id as string))
                {
                    id = Guid.NewGuid().ToString("N");
                }
                // A non-empty id is inserted as given; an empty numeric id is left out so that the
                // table generates the key.
                if (!IsEmptyKey(id))
                {
                    values[table.KeyColumn] = TableMap.ToColumn(id, table.Columns[table.KeyColumn]);
                }
                key = Insert(Context, connection, table.Name, table.KeyColumn, values);
            }
            else
            {
                // Having no columns to write counts as not found without running a query; so does
                // an update that matches no row.
                if (values.Count == 0 || Update(Context, connection, table.Name, table.KeyColumn, values, TableMap.ToColumn(id, table.Columns[table.KeyColumn])) == 0)
                {
                    return ActionResponse<T>.CreateErrorResponse("1", "No row of " + table.Name + " has the key " + id + ".");
                }
                // The key is not read back: the id used for the update becomes the result's key.
                key = id;
            }
            // The key goes back into both the id property and the key property, converted to each
            // one's type. The entity then stops being marked new, so saving it again updates the
            // same row.
            if (idProperty != null && idProperty.CanWrite) idProperty.SetValue(entity, TableMap.ToProperty(key, idProperty.PropertyType));
            if (keyProperty != null) keyProperty.SetValue(entity, TableMap.ToProperty(key, keyProperty.PropertyType));
            if (isNewProperty != null && isNewProperty.CanWrite) isNewProperty.SetValue(entity, false);
            return ActionResponse<T>.CreateSuccessResponse("Saved Successfully", entity);
        }

        /// <summary>
        /// Inserts a row of column values (no values: the table's defaults). Result: the new key.
        /// </summary>
        internal static object Insert(IDbContext context, ConnectionInfo connection, string tableName, string keyColumn, Dictionary<string, object> values)
        {
            var dialect = SqlDialect.Current;
            // Parameters are numbered in the dictionary's order, the same order in which its Keys
            // are listed, so each column lines up with its value. Example: {name, typeid} give
            // "(name, typeid) values (@p0, @p1) returning" the key column, each name quoted by the
            // dialect. An empty dictionary inserts a row of table defaults instead.
            var parameters = values.Values.Select((value, i) => new Parameter("p" + i, value)).ToList();
            var sql = "insert into " + dialect.QuoteName(tableName)
                + (values.Count == 0 ? " default values" : " (" + string.Join(", ", values.Keys.Select(dialect.QuoteName)) + ") values ("
                    + string.Join(", ", parameters.Select(p => "@" + p.Name)) + ")")
                + " returning " + dialect.QuoteName(keyColumn);
            return context.ExecuteScalar(connection, sql, parameters);
        }

        /// <summary>
        /// Sets the column values of the row whose key column holds key. Result: the number of rows changed.
        /// </summary>
        internal static int Update(IDbContext context, ConnectionInfo connection, string tableName, string keyColumn, Dictionary<string, object> values, object key)
        {
            var dialect = SqlDialect.Current;
            // The key is appended after the values, so it is always the last parameter. Example:
            // two columns give "set a = @p0, b = @p1 where key = @p2".
            var parameters = values.Values.Append(key).Select((value, i) => new Parameter("p" + i, value)).ToList();
            var sql = "update " + dialect.QuoteName(tableName) + " set "
                + string.Join(", ", values.Keys.Select((column, i) => dialect.QuoteName(column) + " = @p" + i))
                + " where " + dialect.QuoteName(keyColumn) + " = @p" + values.Count;
            // Returns the number of affected rows; Save treats 0 as not found.
            return context.ExecuteNonQuery(connection, sql, parameters);
        }

        public ActionResponse Delete<T>(ActionRequest request, long id)
        {
            // With a null key column, DeleteRow matches on the table's own key column.
            return DeleteRow(request, TableMap.GetTableName(typeof(T)), null, id);
        }

        public ActionResponse Delete<T>(ActionRequest request, string id)
        {
            return DeleteRow(request, TableMap.GetTableName(typeof(T)), null, id);
        }

        public ActionResponse Delete(ActionRequest request, EntityOptions options)
        {
            return DeleteRow(request, options.TableName, options.PkColumn, options.Id);
        }

        private ActionResponse DeleteRow(ActionRequest request, string tableName, string keyColumn, object id)
        {
            var connection = request.GetConnectionInfo();
            var table = TableMap.GetTable(Context, connection, tableName);
            // A key column name that is given is lowercased before it is quoted.
            var column = string.IsNullOrEmpty(keyColumn) ? table.KeyColumn : keyColumn.ToLowerInvariant();
            var sql = "delete from " + SqlDialect.Current.QuoteName(table.Name) + " where " + SqlDialect.Current.QuoteName(column) + " = @p0";
            // The id is converted to the column's type only when the table knows the column;
            // otherwise it is bound as passed.
            var value = table.Columns.ContainsKey(column) ? TableMap.ToColumn(id, table.Columns[column]) : id;
            var count = Context.ExecuteNonQuery(connection, sql, new List<Parameter> { new Parameter("p0", value) });
            // Deleting nothing is an error with code "1"; a success carries the number of rows
            // deleted as its Result.
            return count == 0
                ? ActionResponse.CreateErrorResponse("1", "No row of " + table.Name + " has the key " + id + ".")
                : ActionResponse.CreateSuccessResponse("Deleted Successfully", count);
        }

        /// <summary>
        /// Calls a stored procedure with named arguments (each parameter's Name is the procedure's
        /// argument name).
        /// </summary>
        public ActionResponse ExecuteProcedure(ActionRequest request, string procedureName, List<Parameter> parameters)
        {
            // Null parameters become an empty list, which gives a call with no arguments.
            parameters = parameters ?? new List<Parameter>();
            // Arguments use named notation: a parameter named total becomes the quoted total =>
            // @total, so each argument is matched by name rather than by position.
            var sql = "call " + SqlDialect.Current.QuoteName(procedureName) + "("
                + string.Join(", ", parameters.Select(p => SqlDialect.Current.QuoteName(p.Name) + " => @" + p.Name)) + ")";
            Context.ExecuteNonQuery(request.GetConnectionInfo(), sql, parameters);
            // Success means only that no exception was thrown; nothing the procedure returns is
            // read.
            return ActionResponse.CreateSuccessResponse("Executed Successfully");
        }

        private static bool IsEmptyKey(object id)
        {
            // Only null, the empty string, long 0 and int 0 count as empty; a key of any other
            // type, such as a Guid, never does.
            return id == null || (id is string text && text.Length == 0) || (id is long number && number == 0) || (id is int small && small == 0);
        }

        private static T Map<T>(DataRow row, TableInfo table, Dictionary<string, PropertyInfo> properties)
        {
            var type = typeof(T);
            // Non-public constructors are allowed, so entity types need no public parameterless
            // constructor.
            var entity = (T)Activator.CreateInstance(type, true);
            foreach (DataColumn column in row.Table.Columns)
            {
                PropertyInfo property;
                // Column names are lowercased before the lookup, and columns without a matching
                // property are skipped.
                if (properties.TryGetValue(column.ColumnName.ToLowerInvariant(), out property))
                {
                    property.SetValue(entity, TableMap.ToProperty(row[column], property.PropertyType));
                }
            }
            var idProperty = type.GetProperty(TableMap.IdProperty);
            // When the row contains the key column, the id property is set from it as well, the
            // same property Save writes the key back into.
            if (idProperty != null && idProperty.CanWrite && row.Table.Columns.Contains(table.KeyColumn))
            {
                idProperty.SetValue(entity, TableMap.ToProperty(row[table.KeyColumn], idProperty.PropertyType));
            }
            return entity;
        }
    }
}
