using System.Collections.Concurrent;

namespace Ellano.Data
{
    /// <summary>
    /// The connection strings of the databases, by key ("0" the common store, otherwise the tenant id).
    /// </summary>
    public static class DbRegistry
    {
        private static readonly ConcurrentDictionary<string, string> _databases = new ConcurrentDictionary<string, string>();

        public static void RegisterDatabase(string key, string connectionString)
        {
            _databases[key] = connectionString;
        }

        public static string GetConnectionString(string key)
        {
            string connectionString;
            if (key == null || !_databases.TryGetValue(key, out connectionString))
            {
                throw new System.InvalidOperationException("No database is registered under the key '" + key + "'.");
            }
            return connectionString;
        }
    }
}
