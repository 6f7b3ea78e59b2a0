// Stand-in for SQLite.Net-PCL's TableQuery<T>: reads the table and filters and orders it in memory. As in SQL, a
// property of the row stands for the table's column of that name (so a base-class property hidden by a mapped one
// reads the mapped one).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SQLite.Net
{
    public class TableQuery<T> : IEnumerable<T> where T : class
    {
        private readonly SQLiteConnection _conn;
        private readonly Func<T, bool>[] _filters;
        private readonly Func<IEnumerable<T>, IEnumerable<T>> _order;

        internal TableQuery(SQLiteConnection conn) : this(conn, Array.Empty<Func<T, bool>>(), null)
        {
        }

        private TableQuery(SQLiteConnection conn, Func<T, bool>[] filters, Func<IEnumerable<T>, IEnumerable<T>> order)
        {
            _conn = conn;
            _filters = filters;
            _order = order;
        }

        public TableQuery<T> Where(Expression<Func<T, bool>> predExpr)
        {
            // Any predicate works here because it is compiled and run on the row objects, whereas
            // SQLite.Net translates the expression to SQL and throws NotSupportedException for
            // expressions it cannot translate.
            return new TableQuery<T>(_conn, _filters.Append(OnColumns(predExpr).Compile()).ToArray(), _order);
        }

        /// <summary>A later OrderBy sorts within the earlier one.</summary>
        public TableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr)
        {
            var key = OnColumns(orderExpr).Compile();
            var previous = _order;
            Func<IEnumerable<T>, IEnumerable<T>> order = previous == null
                ? rows => rows.OrderBy(key)
                : rows => ((IOrderedEnumerable<T>)previous(rows)).ThenBy(key);
            return new TableQuery<T>(_conn, _filters, order);
        }

        public IEnumerator<T> GetEnumerator()
        {
            var rows = _conn.All(typeof(T)).Cast<T>().Where(r => _filters.All(f => f(r)));
            return (_order == null ? rows : _order(rows)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static Expression<Func<T, TResult>> OnColumns<TResult>(Expression<Func<T, TResult>> expr)
        {
            return (Expression<Func<T, TResult>>)new ColumnAccess(expr.Parameters[0]).Visit(expr);
        }

        private sealed class ColumnAccess : ExpressionVisitor
        {
            private readonly ParameterExpression _row;
            private readonly TableMapping _map = TableMapping.For(typeof(T));

            public ColumnAccess(ParameterExpression row)
            {
                _row = row;
            }

            protected override Expression VisitMember(MemberExpression node)
            {
                if (node.Expression == _row && node.Member is PropertyInfo property)
                {
                    var column = _map.Columns.FirstOrDefault(c => c.Property.Name == property.Name);
                    if (column != null && column.Property != property && column.Property.PropertyType == property.PropertyType)
                    {
                        return Expression.Property(_row, column.Property);
                    }
                }

                return base.VisitMember(node);
            }
        }
    }
}
