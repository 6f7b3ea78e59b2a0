// Stand-in for SQLite.Net-PCL's SQLiteCommand: one SQL statement with its arguments, run on the SQLite3MC engine
// through SQLitePCL.raw.
using System;
using System.Collections.Generic;
using System.Globalization;
using SQLitePCL;

namespace SQLite.Net
{
    public class SQLiteCommand
    {
        private readonly SQLiteConnection _conn;

        internal SQLiteCommand(SQLiteConnection conn, string commandText, object[] args)
        {
            _conn = conn;
            CommandText = commandText;
            Args = args ?? Array.Empty<object>();
        }

        public string CommandText { get; }

        internal object[] Args { get; }

        public int ExecuteNonQuery()
        {
            var stmt = Prepare();
            try
            {
                int rc;
                // This loop steps past any result rows, so a statement that yields rows succeeds
                // and returns the change count. The library's ExecuteNonQuery throws when its
                // first step gives a row.
                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                }

                Check(rc);
                return raw.sqlite3_changes(_conn.Handle);
            }
            finally
            {
                stmt.Dispose();
            }
        }

        public T ExecuteScalar<T>()
        {
            var stmt = Prepare();
            try
            {
                var rc = raw.sqlite3_step(stmt);
                if (rc == raw.SQLITE_ROW)
                {
                    var value = ReadColumn(stmt, 0, typeof(T));
                    return value == null ? default(T) : (T)value;
                }

                Check(rc);
                return default(T);
            }
            finally
            {
                stmt.Dispose();
            }
        }

        /// <summary>Each row becomes a new object of the mapped type; result columns are matched to the mapped columns by name.</summary>
        internal List<object> ExecuteQuery(TableMapping map)
        {
            var result = new List<object>();
            var stmt = Prepare();
            try
            {
                var columns = new TableMapping.Column[raw.sqlite3_column_count(stmt)];
                for (var i = 0; i < columns.Length; i++)
                {
                    columns[i] = map.FindColumn(raw.sqlite3_column_name(stmt, i).utf8_to_string());
                }

                int rc;
                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                    var obj = map.CreateInstance();
                    for (var i = 0; i < columns.Length; i++)
                    {
                        if (columns[i] != null)
                        {
                            columns[i].SetValue(obj, ReadColumn(stmt, i, columns[i].ColumnType));
                        }
                    }

                    result.Add(obj);
                }

                Check(rc);
                return result;
            }
            finally
            {
                stmt.Dispose();
            }
        }

        private sqlite3_stmt Prepare()
        {
            var rc = raw.sqlite3_prepare_v2(_conn.Handle, CommandText, out var stmt);
            if (rc != raw.SQLITE_OK)
            {
                stmt?.Dispose();
                Check(rc);
            }

            for (var i = 0; i < Args.Length; i++)
            {
                Bind(stmt, i + 1, Args[i]);
            }

            return stmt;
        }

        private void Check(int rc)
        {
            if (rc != raw.SQLITE_OK && rc != raw.SQLITE_DONE && rc != raw.SQLITE_ROW)
            {
                throw new SQLiteException(rc, raw.sqlite3_errmsg(_conn.Handle).utf8_to_string());
            }
        }

        private void Bind(sqlite3_stmt stmt, int index, object value)
        {
            switch (value)
            {
                case null:
                    raw.sqlite3_bind_null(stmt, index);
                    break;
                case string s:
                    raw.sqlite3_bind_text(stmt, index, s);
                    break;
                case bool b:
                    raw.sqlite3_bind_int64(stmt, index, b ? 1 : 0);
                    break;
                case Enum e:
                    raw.sqlite3_bind_int64(stmt, index, Convert.ToInt64(e, CultureInfo.InvariantCulture));
                    break;
                case float or double or decimal:
                    raw.sqlite3_bind_double(stmt, index, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case DateTime dt:
                    if (_conn.StoreDateTimeAsTicks)
                    {
                        raw.sqlite3_bind_int64(stmt, index, dt.Ticks);
                    }
                    else
                    {
                        raw.sqlite3_bind_text(stmt, index, dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
                    }

                    break;
                case DateTimeOffset dto:
                    raw.sqlite3_bind_int64(stmt, index, dto.UtcTicks);
                    break;
                case TimeSpan ts:
                    raw.sqlite3_bind_int64(stmt, index, ts.Ticks);
                    break;
                case byte[] bytes:
                    raw.sqlite3_bind_blob(stmt, index, bytes);
                    break;
                case Guid g:
                    raw.sqlite3_bind_text(stmt, index, g.ToString());
                    break;
                case IConvertible:
                    raw.sqlite3_bind_int64(stmt, index, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new NotSupportedException("Cannot store type: " + value.GetType());
            }
        }

        /// <summary>Reads column i as the given .NET type, the reverse of Bind (DateTimeOffset comes back in UTC).</summary>
        private object ReadColumn(sqlite3_stmt stmt, int i, Type type)
        {
            var colType = raw.sqlite3_column_type(stmt, i);
            if (colType == raw.SQLITE_NULL)
            {
                return null;
            }

            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(object))
            {
                t = colType == raw.SQLITE_INTEGER ? typeof(long) : colType == raw.SQLITE_FLOAT ? typeof(double) : colType == raw.SQLITE_BLOB ? typeof(byte[]) : typeof(string);
            }

            if (t == typeof(string))
            {
                return raw.sqlite3_column_text(stmt, i).utf8_to_string();
            }

            if (t == typeof(byte[]))
            {
                return raw.sqlite3_column_blob(stmt, i).ToArray();
            }

            if (t == typeof(Guid))
            {
                return new Guid(raw.sqlite3_column_text(stmt, i).utf8_to_string());
            }

            if (t == typeof(DateTime))
            {
                return _conn.StoreDateTimeAsTicks
                    ? new DateTime(raw.sqlite3_column_int64(stmt, i))
                    : DateTime.Parse(raw.sqlite3_column_text(stmt, i).utf8_to_string(), CultureInfo.InvariantCulture);
            }

            if (t == typeof(DateTimeOffset))
            {
                return new DateTimeOffset(raw.sqlite3_column_int64(stmt, i), TimeSpan.Zero);
            }

            if (t == typeof(TimeSpan))
            {
                return new TimeSpan(raw.sqlite3_column_int64(stmt, i));
            }

            if (t == typeof(bool))
            {
                return raw.sqlite3_column_int64(stmt, i) != 0;
            }

            if (t.IsEnum)
            {
                return Enum.ToObject(t, raw.sqlite3_column_int64(stmt, i));
            }

            if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
            {
                return Convert.ChangeType(raw.sqlite3_column_double(stmt, i), t, CultureInfo.InvariantCulture);
            }

            return Convert.ChangeType(raw.sqlite3_column_int64(stmt, i), t, CultureInfo.InvariantCulture);
        }
    }
}
