/*
 * Holds one request's database work. GetConnection opens a connection and begins a transaction the
 * first time a database id is asked for, then returns that same pair on later calls. Commit and
 * Rollback act on every database touched. Both dictionaries always share the same keys. After
 * Close, IsOpen is false, and DbContext then stops sending statements through this object.
 */
using System.Collections.Generic;
using Ellano.Security.Principal;
using Npgsql;

namespace Ellano.Data
{
    /// <summary>
    /// The database transaction of one request: one connection and transaction per database it
    /// touches, opened on first use.
    /// </summary>
    public class DataTransaction
    {
        private readonly Dictionary<string, NpgsqlConnection> _connections = new Dictionary<string, NpgsqlConnection>();
        private readonly Dictionary<string, NpgsqlTransaction> _transactions = new Dictionary<string, NpgsqlTransaction>();

        public bool IsOpen { get; private set; } = true;

        public NpgsqlConnection GetConnection(string databaseId, out NpgsqlTransaction transaction)
        {
            NpgsqlConnection connection;
            if (!_connections.TryGetValue(databaseId, out connection))
            {
                connection = new NpgsqlConnection(DbRegistry.GetConnectionString(databaseId));
                connection.Open();
                _connections[databaseId] = connection;
                _transactions[databaseId] = connection.BeginTransaction();
            }
            transaction = _transactions[databaseId];
            return connection;
        }

        public void Commit(bool endTransaction)
        {
            // The loop writes new transactions into _transactions, so it goes through a copy of
            // the keys.
            foreach (var key in new List<string>(_transactions.Keys))
            {
                // Databases commit one at a time, so when one commit throws, those before it stay
                // committed.
                _transactions[key].Commit();
                // With endTransaction false, each connection gets a fresh transaction, so the
                // object stays usable for more work.
                if (!endTransaction)
                {
                    _transactions[key] = _connections[key].BeginTransaction();
                }
            }
            if (endTransaction)
            {
                Close();
            }
        }

        public void Rollback()
        {
            foreach (var transaction in _transactions.Values)
            {
                transaction.Rollback();
            }
            Close();
        }

        private void Close()
        {
            foreach (var connection in _connections.Values)
            {
                connection.Dispose();
            }
            _connections.Clear();
            _transactions.Clear();
            IsOpen = false;
        }

        /// <summary>
        /// The database key of a request: "0" for the common store, otherwise the tenant id.
        /// </summary>
        public static string DatabaseIdOf(bool isCommonRequest, AppIdentity identity)
        {
            // A null identity also gives "0"; tenant id 42 gives "42".
            return isCommonRequest || identity == null ? "0" : identity.TenantId.ToString();
        }
    }
}
