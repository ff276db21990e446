namespace Ellano.Data.Sql
{
    /// <summary>
    /// How SQL is written for a database: names and paging. Default(...) sets the dialect the
    /// platform builds its SQL with.
    /// </summary>
    public abstract class SqlDialect
    {
        private static SqlDialect _current;

        public static SqlDialect Current
        {
            get { return _current ?? Ellano.Data.DbProviders.PgSqlDbProvider.PgSqlDialect.Instance; }
        }

        public static void Default(SqlDialect dialect)
        {
            _current = dialect;
        }

        /// <summary>
        /// A name as an identifier (each dot-separated part quoted, in lower case, as an unquoted
        /// name would fold to).
        /// </summary>
        public abstract string QuoteName(string name);

        public abstract string Paging(int pageIndex, int pageSize);
    }
}
