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
        long Count(ConnectionInfo connection, string tableName, Exp filter);
        DataTable GetDataTable(ConnectionInfo connection, string sql, List<Parameter> parameters);
        int ExecuteNonQuery(ConnectionInfo connection, string sql, List<Parameter> parameters);
        object ExecuteScalar(ConnectionInfo connection, string sql, List<Parameter> parameters);
    }
}
