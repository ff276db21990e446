using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellano.Data.Sql;

namespace Ellano.Data.Expressions
{
    /// <summary>
    /// A filter. It renders to SQL whose values are parameters (@p0, @p1 ...). &amp; and !
    /// accept a null side (no filter), so a request's Filter() can be combined as it is.
    /// </summary>
    public class Exp
    {
        private delegate string Renderer(List<Parameter> parameters, Func<string, string> column);

        private readonly Renderer _render;

        private Exp(Renderer render)
        {
            _render = render;
        }

        /// <summary>
        /// The SQL of the filter; its values are added to parameters. column maps a column name to
        /// the name written in SQL (null: the name itself).
        /// </summary>
        public string ToSql(List<Parameter> parameters, Func<string, string> column)
        {
            return _render(parameters, column ?? (name => SqlDialect.Current.QuoteName(name)));
        }

        private static string Add(List<Parameter> parameters, object value)
        {
            var name = "p" + parameters.Count;
            parameters.Add(new Parameter(name, value is Enum ? Convert.ToInt32(value) : value));
            return "@" + name;
        }

        public static Exp True
        {
            get { return new Exp((p, c) => "1=1"); }
        }

        public static Exp Eq(string column, object value)
        {
            if (value == null)
            {
                return new Exp((p, c) => c(column) + " is null");
            }
            return new Exp((p, c) => c(column) + " = " + Add(p, value));
        }

        public static Exp EqString(string column, string value)
        {
            return Eq(column, value);
        }

        /// <summary>
        /// Case-insensitive "contains" match.
        /// </summary>
        public static Exp Like(string column, string value)
        {
            return new Exp((p, c) => c(column) + " ilike " + Add(p, "%" + value + "%"));
        }

        public static Exp In<T>(string column, IEnumerable<T> values)
        {
            var list = values == null ? new List<T>() : values.ToList();
            if (list.Count == 0)
            {
                return new Exp((p, c) => "1=0");
            }
            return new Exp((p, c) => c(column) + " in (" + string.Join(",", list.Select(v => Add(p, v))) + ")");
        }

        public static Exp And(Exp left, Exp right)
        {
            return left & right;
        }

        public static Exp operator &(Exp left, Exp right)
        {
            if (left == null) return right;
            if (right == null) return left;
            return new Exp((p, c) => "(" + left._render(p, c) + " and " + right._render(p, c) + ")");
        }

        public static Exp operator !(Exp exp)
        {
            if (exp == null) return null;
            return new Exp((p, c) => "not (" + exp._render(p, c) + ")");
        }
    }
}
