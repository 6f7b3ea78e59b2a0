// Stand-in for SQLite.Net-PCL's SQLiteConnection: the members the app calls, run on the served SQLite3MC engine
// (encrypted SQLite) through SQLitePCL.raw. Rows map to classes through TableMapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;
using SQLitePCL;

namespace SQLite.Net
{
    public class SQLiteConnection : IDisposable
    {
        private sqlite3 _handle;
        private int _transactionDepth;
        private int _savepointCount;

        static SQLiteConnection()
        {
            Batteries_V2.Init();
        }

        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath, bool storeDateTimeAsTicks = true, IBlobSerializer serializer = null, IDictionary<string, TableMapping> tableMappings = null, IDictionary<Type, string> extraTypeMappings = null, IContractResolver resolver = null)
            : this(sqlitePlatform, databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks, serializer, tableMappings, extraTypeMappings, resolver)
        {
        }

        /// <summary>Opens the file and keys it with the platform's key (none for ""); a wrong key shows on the first read as SQLITE_NOTADB.</summary>
        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true, IBlobSerializer serializer = null, IDictionary<string, TableMapping> tableMappings = null, IDictionary<Type, string> extraTypeMappings = null, IContractResolver resolver = null)
        {
            // In this stub, serializer, tableMappings, extraTypeMappings and resolver are ignored.
            // The library uses them for blob serialization, preset table mappings, extra column
            // types and creating row objects.
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
            var rc = raw.sqlite3_open_v2(databasePath, out _handle, (int)openFlags, null);
            if (rc != raw.SQLITE_OK)
            {
                var message = raw.sqlite3_errstr(rc).utf8_to_string();
                _handle.Dispose();
                throw new SQLiteException(rc, "Could not open database file: " + databasePath + " (" + message + ")");
            }

            // A null platform is read as no key here, while the library's constructor requires a
            // platform.
            var key = sqlitePlatform?.Key;
            if (!string.IsNullOrEmpty(key))
            {
                rc = raw.sqlite3_key(_handle, Encoding.UTF8.GetBytes(key));
                if (rc != raw.SQLITE_OK)
                {
                    throw new SQLiteException(rc, raw.sqlite3_errmsg(_handle).utf8_to_string());
                }
            }
        }

        public string DatabasePath { get; }

        public bool StoreDateTimeAsTicks { get; }

        internal sqlite3 Handle => _handle ?? throw new ObjectDisposedException(nameof(SQLiteConnection));

        public bool IsInTransaction => _transactionDepth > 0;

        public SQLiteCommand CreateCommand(string cmdText, params object[] args) => new SQLiteCommand(this, cmdText, args);

        public int Execute(string query, params object[] args) => CreateCommand(query, args).ExecuteNonQuery();

        public T ExecuteScalar<T>(string query, params object[] args) => CreateCommand(query, args).ExecuteScalar<T>();

        public List<T> Query<T>(string query, params object[] args) where T : class
        {
            return Query(TableMapping.For(typeof(T)), query, args).Cast<T>().ToList();
        }

        public List<object> Query(TableMapping map, string query, params object[] args) => CreateCommand(query, args).ExecuteQuery(map);

        public T FindWithQuery<T>(string query, params object[] args) where T : class => Query<T>(query, args).FirstOrDefault();

        public TableQuery<T> Table<T>() where T : class => new TableQuery<T>(this);

        internal IEnumerable<object> All(Type type)
        {
            var map = TableMapping.For(type);
            return Query(map, "select * from \"" + map.TableName + "\"");
        }

        public T Find<T>(object pk) where T : class => (T)Find(pk, TableMapping.For(typeof(T)));

        public object Find(object pk, TableMapping map)
        {
            return Query(map, "select * from \"" + map.TableName + "\" where \"" + PrimaryKey(map).Name + "\" = ?", pk).FirstOrDefault();
        }

        public T Find<T>(Expression<Func<T, bool>> predicate) where T : class => Table<T>().Where(predicate).FirstOrDefault();

        public T Get<T>(object pk) where T : class
        {
            return Find<T>(pk) ?? throw new InvalidOperationException("Sequence contains no elements");
        }

        public T Get<T>(Expression<Func<T, bool>> predicate) where T : class => Table<T>().Where(predicate).First();

        public List<ColumnInfo> GetTableInfo(string tableName)
        {
            return Query<ColumnInfo>("pragma table_info(\"" + tableName + "\")");
        }

        public class ColumnInfo
        {
            [Column("name")]
            public string Name { get; set; }

            public int notnull { get; set; }
        }

        public int CreateTable<T>(CreateFlags createFlags = CreateFlags.None) => CreateTable(typeof(T), createFlags);

        /// <summary>Creates the table if missing, adds the columns an older table lacks, then the [Indexed]/[Unique] indexes.</summary>
        public int CreateTable(Type ty, CreateFlags createFlags = CreateFlags.None)
        {
            var map = TableMapping.For(ty);
            var existing = GetTableInfo(map.TableName);
            var count = 0;
            if (existing.Count == 0)
            {
                count = Execute("create table if not exists \"" + map.TableName + "\"(\n" + string.Join(",\n", map.Columns.Select(c => c.Declaration(StoreDateTimeAsTicks))) + ")");
            }
            else
            {
                foreach (var column in map.Columns.Where(c => !existing.Any(e => string.Equals(e.Name, c.Name, StringComparison.OrdinalIgnoreCase))))
                {
                    count += Execute("alter table \"" + map.TableName + "\" add column " + column.Declaration(StoreDateTimeAsTicks));
                }
            }

            foreach (var column in map.Columns.Where(c => c.Index != null))
            {
                CreateIndex(map.TableName, column.Name, column.Index.Unique);
            }

            return count;
        }

        public int CreateIndex(string indexName, string tableName, string[] columnNames, bool unique = false)
        {
            return Execute("create " + (unique ? "unique " : "") + "index if not exists \"" + indexName + "\" on \"" + tableName + "\"(\"" + string.Join("\", \"", columnNames) + "\")");
        }

        public int CreateIndex(string indexName, string tableName, string columnName, bool unique = false) => CreateIndex(indexName, tableName, new[] { columnName }, unique);

        public int CreateIndex(string tableName, string columnName, bool unique = false) => CreateIndex(tableName + "_" + columnName, tableName, columnName, unique);

        public int CreateIndex(string tableName, string[] columnNames, bool unique = false) => CreateIndex(tableName + "_" + string.Join("_", columnNames), tableName, columnNames, unique);

        public int DropTable<T>() => DropTable(typeof(T));

        public int DropTable(Type t) => Execute("drop table if exists \"" + TableMapping.For(t).TableName + "\"");

        public int DeleteAll<T>() => DeleteAll(typeof(T));

        public int DeleteAll(Type t) => Execute("delete from \"" + TableMapping.For(t).TableName + "\"");

        public int Delete(object objectToDelete)
        {
            var map = TableMapping.For(objectToDelete.GetType());
            var pk = PrimaryKey(map);
            return Execute("delete from \"" + map.TableName + "\" where \"" + pk.Name + "\" = ?", pk.GetValue(objectToDelete));
        }

        public int Delete<T>(object primaryKey)
        {
            var map = TableMapping.For(typeof(T));
            return Execute("delete from \"" + map.TableName + "\" where \"" + PrimaryKey(map).Name + "\" = ?", primaryKey);
        }

        public int Insert(object obj) => obj == null ? 0 : Insert(obj, "", obj.GetType());

        public int Insert(object obj, Type objType) => Insert(obj, "", objType);

        public int Insert(object obj, string extra) => obj == null ? 0 : Insert(obj, extra, obj.GetType());

        /// <summary>extra is the conflict clause ("OR REPLACE", "OR IGNORE"); an autoincrement key is left to SQLite, then set on obj.</summary>
        public int Insert(object obj, string extra, Type objType)
        {
            if (obj == null || objType == null)
            {
                return 0;
            }

            var map = TableMapping.For(objType);
            var replacing = string.Equals(extra, "OR REPLACE", StringComparison.OrdinalIgnoreCase);
            var columns = map.Columns.Where(c => replacing || !c.IsAutoInc).ToArray();
            var sql = columns.Length == 0
                ? "insert " + extra + " into \"" + map.TableName + "\" default values"
                : "insert " + extra + " into \"" + map.TableName + "\"(\"" + string.Join("\", \"", columns.Select(c => c.Name)) + "\") values (" + string.Join(", ", columns.Select(c => "?")) + ")";
            var count = Execute(sql, columns.Select(c => c.GetValue(obj)).ToArray());
            var autoInc = map.Columns.FirstOrDefault(c => c.IsAutoInc);
            if (count > 0 && autoInc != null)
            {
                autoInc.SetValue(obj, Convert.ChangeType(raw.sqlite3_last_insert_rowid(Handle), Nullable.GetUnderlyingType(autoInc.ColumnType) ?? autoInc.ColumnType));
            }

            return count;
        }

        public int InsertAll(IEnumerable objects, bool runInTransaction = true) => InsertAll(objects, o => Insert(o), runInTransaction);

        public int InsertAll(IEnumerable objects, string extra, bool runInTransaction = true) => InsertAll(objects, o => Insert(o, extra), runInTransaction);

        public int InsertAll(IEnumerable objects, Type objType, bool runInTransaction = true) => InsertAll(objects, o => Insert(o, objType), runInTransaction);

        public int InsertOrIgnore(object obj) => Insert(obj, "OR IGNORE");

        public int InsertOrIgnore(object obj, Type objType) => Insert(obj, "OR IGNORE", objType);

        public int InsertOrIgnoreAll(IEnumerable objects) => InsertAll(objects, "OR IGNORE");

        public int InsertOrReplace(object obj) => Insert(obj, "OR REPLACE");

        public int InsertOrReplace(object obj, Type objType) => Insert(obj, "OR REPLACE", objType);

        public int InsertOrReplaceAll(IEnumerable objects) => InsertAll(objects, "OR REPLACE");

        public int InsertOrReplaceAll(IEnumerable objects, Type objType) => InsertAll(objects, o => Insert(o, "OR REPLACE", objType), true);

        private int InsertAll(IEnumerable objects, Func<object, int> insert, bool runInTransaction)
        {
            var count = 0;
            Action all = () =>
            {
                foreach (var o in objects)
                {
                    count += insert(o);
                }
            };
            if (runInTransaction)
            {
                RunInTransaction(all);
            }
            else
            {
                all();
            }

            return count;
        }

        public int Update(object obj) => obj == null ? 0 : Update(obj, obj.GetType());

        public int Update(object obj, Type objType)
        {
            if (obj == null || objType == null)
            {
                return 0;
            }

            var map = TableMapping.For(objType);
            var pk = PrimaryKey(map);
            var columns = map.Columns.Where(c => c != pk).ToArray();
            // When the type has only its key, this stub returns 0 without running anything. The
            // library instead runs an update that sets the key to itself, so it counts a matching
            // row.
            if (columns.Length == 0)
            {
                return 0;
            }

            var args = columns.Select(c => c.GetValue(obj)).Append(pk.GetValue(obj)).ToArray();
            return Execute("update \"" + map.TableName + "\" set " + string.Join(", ", columns.Select(c => "\"" + c.Name + "\" = ?")) + " where \"" + pk.Name + "\" = ?", args);
        }

        public int UpdateAll(IEnumerable objects, bool runInTransaction = true) => InsertAll(objects, o => Update(o), runInTransaction);

        private static TableMapping.Column PrimaryKey(TableMapping map)
        {
            return map.PK ?? throw new NotSupportedException("Cannot use " + map.TableName + " by key: it has no PK");
        }

        public void BeginTransaction()
        {
            if (_transactionDepth != 0)
            {
                throw new InvalidOperationException("Cannot begin a transaction while already in a transaction.");
            }

            Execute("begin transaction");
            _transactionDepth = 1;
        }

        public void Commit()
        {
            if (_transactionDepth != 0)
            {
                _transactionDepth = 0;
                Execute("commit");
            }
        }

        public void Rollback()
        {
            if (_transactionDepth != 0)
            {
                _transactionDepth = 0;
                Execute("rollback");
            }
        }

        /// <summary>Opens a savepoint one level deeper; its name ends in "D" + depth.</summary>
        public string SaveTransactionPoint()
        {
            var depth = _transactionDepth + 1;
            // Names come from a running count here, where the library uses a random number. Either
            // way the trailing "D" + depth is what SavepointDepth parses back.
            var name = "S" + (++_savepointCount) + "D" + depth;
            Execute("savepoint " + name);
            _transactionDepth = depth;
            return name;
        }

        public void Release(string savepoint)
        {
            var depth = SavepointDepth(savepoint);
            Execute("release " + savepoint);
            _transactionDepth = depth - 1;
        }

        public void RollbackTo(string savepoint)
        {
            if (savepoint == null)
            {
                Rollback();
                return;
            }

            var depth = SavepointDepth(savepoint);
            Execute("rollback to " + savepoint);
            _transactionDepth = depth - 1;
        }

        private int SavepointDepth(string savepoint)
        {
            var at = savepoint?.LastIndexOf('D') ?? -1;
            if (at < 0 || !int.TryParse(savepoint.Substring(at + 1), out var depth) || depth < 1 || depth > _transactionDepth)
            {
                throw new ArgumentException("savepoint is not valid, and should be the result of a call to SaveTransactionPoint.", nameof(savepoint));
            }

            return depth;
        }

        /// <summary>Runs action inside a savepoint; if it throws, the whole transaction is rolled back and the exception passes on.</summary>
        public void RunInTransaction(Action action)
        {
            try
            {
                var savepoint = SaveTransactionPoint();
                action();
                Release(savepoint);
            }
            catch (Exception)
            {
                Rollback();
                throw;
            }
        }

        public void EnableLoadExtension(int onoff)
        {
            var rc = raw.sqlite3_enable_load_extension(Handle, onoff);
            if (rc != raw.SQLITE_OK)
            {
                throw new SQLiteException(rc, raw.sqlite3_errmsg(Handle).utf8_to_string());
            }
        }

        public void Close()
        {
            _handle?.Dispose();
            _handle = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class SQLiteException : Exception
    {
        public SQLiteException(int result, string message) : base(message)
        {
            Result = result;
        }

        /// <summary>The SQLite result code (e.g. 26, SQLITE_NOTADB, for a wrong key).</summary>
        public int Result { get; }
    }

    /// <summary>Type only: the app passes none.</summary>
    public interface IBlobSerializer
    {
    }

    /// <summary>Type only: the app passes none.</summary>
    public interface IContractResolver
    {
    }
}
