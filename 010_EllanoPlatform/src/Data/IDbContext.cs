using System.Collections.Generic;
using System.Data;
using Ellano.Data.Expressions;
using Ellano.Data.Sql;

namespace Ellano.Data
{
    /// <summary>
    /// Runs SQL on a registered database, inside the caller's transaction when there is one.
    /// </summary>
    public interface IDbContext
    {
        SqlDialect Dialect { get; }
        /// <summary>
        /// The number of rows the filter matches; column maps a filter's column name to its SQL
        /// (null: the name itself).
        /// </summary>
        long Count(ConnectionInfo connection, string tableName, Exp filter, System.Func<string, string> column = null);
        DataTable GetDataTable(ConnectionInfo connection, string sql, List<Parameter> parameters);
        int ExecuteNonQuery(ConnectionInfo connection, string sql, List<Parameter> parameters);
        object ExecuteScalar(ConnectionInfo connection, string sql, List<Parameter> parameters);
    }
}
