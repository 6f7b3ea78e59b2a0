// Stand-in for SQLite.Net-PCL's TableQuery<T>: reads the table and filters and orders it in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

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
            return new TableQuery<T>(_conn, _filters.Append(predExpr.Compile()).ToArray(), _order);
        }

        /// <summary>A later OrderBy sorts within the earlier one.</summary>
        public TableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr)
        {
            var key = orderExpr.Compile();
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
    }
}
