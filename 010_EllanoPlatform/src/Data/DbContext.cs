/*
 * Runs SQL against PostgreSQL through Npgsql. Every call goes through Run, which borrows the
 * request's open DataTransaction connection or else opens a connection just for that statement.
 * Count builds its SQL here with PgSqlDialect quoting and the filter's parameters. The static
 * constructor sets Npgsql's legacy timestamp switch before any of this runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ellano.Data.DbProviders.PgSqlDbProvider;
using Ellano.Data.Expressions;
using Ellano.Data.Sql;
using Npgsql;

namespace Ellano.Data
{
    /// <summary>
    /// The PostgreSQL context (Npgsql).
    /// </summary>
    public class DbContext : IDbContext
    {
        static DbContext()
        {
            // The code writes DateTime.UtcNow and DateTime.Now alike into timestamp columns.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public SqlDialect Dialect
        {
            get { return PgSqlDialect.Instance; }
        }

        public long Count(ConnectionInfo connection, string tableName, Exp filter, Func<string, string> column = null)
        {
            var parameters = new List<Parameter>();
            // The dialect quotes the table, so Users becomes "users". Count(*) returns a bigint,
            // which Convert.ToInt64 turns into a long.
            var sql = "select count(*) from " + Dialect.QuoteName(tableName);
            var where = filter == null ? null : filter.ToSql(parameters, column);
            if (!string.IsNullOrEmpty(where))
            {
                sql += " where " + where;
            }
            return Convert.ToInt64(ExecuteScalar(connection, sql, parameters));
        }

        public DataTable GetDataTable(ConnectionInfo connection, string sql, List<Parameter> parameters)
        {
            return Run(connection, sql, parameters, command =>
            {
                var table = new DataTable();
                // The reader is disposed before the table returns; inside a transaction, the
                // connection stays open for later statements.
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            });
        }

        public int ExecuteNonQuery(ConnectionInfo connection, string sql, List<Parameter> parameters)
        {
            return Run(connection, sql, parameters, command => command.ExecuteNonQuery());
        }

        public object ExecuteScalar(ConnectionInfo connection, string sql, List<Parameter> parameters)
        {
            return Run(connection, sql, parameters, command => command.ExecuteScalar());
        }

        private static T Run<T>(ConnectionInfo connection, string sql, List<Parameter> parameters, Func<NpgsqlCommand, T> run)
        {
            // A closed transaction counts as none, so after Commit(true) or Rollback each
            // statement runs on its own connection and commits by itself.
            var transaction = connection.Transaction != null && connection.Transaction.IsOpen ? connection.Transaction : null;
            NpgsqlTransaction dbTransaction = null;
            var dbConnection = transaction != null
                ? transaction.GetConnection(connection.DatabaseId, out dbTransaction)
                : new NpgsqlConnection(DbRegistry.GetConnectionString(connection.DatabaseId));
            try
            {
                if (transaction == null)
                {
                    dbConnection.Open();
                }
                using (var command = new NpgsqlCommand(sql, dbConnection, dbTransaction))
                {
                    if (parameters != null)
                    {
                        foreach (var parameter in parameters)
                        {
                            // Npgsql takes DBNull.Value, not null, for SQL null; Unknown lets the
                            // server infer the type of an untyped value.
                            var dbParameter = command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? DBNull.Value);
                            if (parameter.Untyped) dbParameter.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
                        }
                    }
                    return run(command);
                }
            }
            finally
            {
                // The transaction's connection belongs to DataTransaction and is disposed by its
                // Close, so only a connection made here is disposed.
                if (transaction == null)
                {
                    dbConnection.Dispose();
                }
            }
        }
    }
}
