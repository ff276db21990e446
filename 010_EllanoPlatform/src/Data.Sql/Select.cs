/*
 * Builds a select statement step by step. The chaining methods change this instance and return it.
 * ToSql then reads that state together with the filter, sort and page it is given, and uses the
 * current SqlDialect for quoting and paging. ToString renders the statement with no filter, sort
 * or page.
 */
using System.Collections.Generic;
using System.Linq;
using Ellano.Data.Expressions;
using Ellano.Data.Sorting;

namespace Ellano.Data.Sql
{
    /// <summary>
    /// A select on one table or view: its columns, distinct, and a row limit.
    /// </summary>
    public class Select
    {
        /// <summary>
        /// An empty list means all columns and renders as *.
        /// </summary>
        private readonly List<string> _columns = new List<string>();
        private bool _distinct;
        /// <summary>
        /// 0 means no row limit.
        /// </summary>
        private int _maxResults;

        public Select(string table)
        {
            Table = table;
        }

        public string Table { get; private set; }

        public Select AllColumns()
        {
            _columns.Clear();
            return this;
        }

        public Select Columns(params string[] columns)
        {
            // Calls add up: Columns("a").Columns("b") selects both, and only AllColumns clears
            // them.
            _columns.AddRange(columns);
            return this;
        }

        public Select Distinct()
        {
            _distinct = true;
            return this;
        }

        public Select SetMaxResults(int maxResults)
        {
            _maxResults = maxResults;
            return this;
        }

        /// <summary>
        /// The SQL of this select with a filter (values added to parameters), a sort and a page
        /// (pageSize 0: no paging; the row limit of SetMaxResults applies then).
        /// </summary>
        public string ToSql(Exp filter, SortList sort, int pageIndex, int pageSize, List<Parameter> parameters, System.Func<string, string> column = null)
        {
            var dialect = SqlDialect.Current;
            // The column function renders select, filter and sort columns alike, while the dialect
            // always quotes the table.
            column = column ?? dialect.QuoteName;
            var sql = "select " + (_distinct ? "distinct " : "")
                + (_columns.Count == 0 ? "*" : string.Join(", ", _columns.Select(column)))
                + " from " + dialect.QuoteName(Table);
            var where = filter == null ? null : filter.ToSql(parameters, column);
            if (!string.IsNullOrEmpty(where))
            {
                sql += " where " + where;
            }
            if (sort != null && sort.Count > 0)
            {
                sql += " order by " + string.Join(", ", sort.Select(s => column(s.Column)
                    + (s.Order == Ellano.Data.Enums.SortOrder.Descending ? " desc" : " asc")));
            }
            // A page takes precedence over the row limit. With PgSqlDialect, SetMaxResults(10) and
            // no page give " limit 10 offset 0".
            if (pageSize > 0)
            {
                sql += dialect.Paging(pageIndex, pageSize);
            }
            else if (_maxResults > 0)
            {
                sql += dialect.Paging(0, _maxResults);
            }
            return sql;
        }

        public override string ToString()
        {
            return ToSql(null, null, 0, 0, new List<Parameter>());
        }
    }
}
