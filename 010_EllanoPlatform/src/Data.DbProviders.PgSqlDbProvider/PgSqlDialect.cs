/*
 * Builds PostgreSQL name quoting and paging text through one shared Instance.
 */
using System.Linq;
using Ellano.Data.Sql;

namespace Ellano.Data.DbProviders.PgSqlDbProvider
{
    /// <summary>
    /// PostgreSQL SQL.
    /// </summary>
    public class PgSqlDialect : SqlDialect
    {
        public static readonly PgSqlDialect Instance = new PgSqlDialect();

        public override string QuoteName(string name)
        {
            // Each dotted part is trimmed, lowercased, has its quotes doubled and is wrapped in
            // quotes, so Public.Users becomes "public"."users".
            return string.Join(".", name.Split('.').Select(part => "\"" + part.Trim().ToLowerInvariant().Replace("\"", "\"\"") + "\""));
        }

        public override string Paging(int pageIndex, int pageSize)
        {
            // pageIndex 2 with pageSize 20 gives " limit 20 offset 40". The long cast stops the
            // multiplication overflowing int, and pageSize 0 adds nothing.
            return pageSize > 0 ? " limit " + pageSize + " offset " + ((long)pageIndex * pageSize) : "";
        }
    }
}
