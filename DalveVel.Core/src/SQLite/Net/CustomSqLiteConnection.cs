/*
 * Lets a SQLiteConnection also be used as an ISQLiteConnection, so code written against the
 * interface can be handed a real connection. The constructors pass every argument straight to the
 * base. Each interface member is an explicit implementation whose body makes one call to the base
 * member with the same name and arguments, and returns that result unchanged. No state is added,
 * so transaction, mapping and connection state all live in the base object. Because the
 * implementations are explicit, they are reached only through an ISQLiteConnection reference; a
 * call on a CustomSQLiteConnection-typed variable binds to the inherited public member, which ends
 * in the same place.
 */
using System.Collections.Generic;
using SQLite.Net.Interop;

namespace SQLite.Net
{
    /// <summary>
    /// Every forwarding body uses base., so if a base member is virtual, an override of it in a
    /// class deriving from this one is not reached through the interface; the SQLiteConnection
    /// version runs directly.
    /// </summary>
    public class CustomSQLiteConnection : SQLiteConnection, ISQLiteConnection
    {
        /// <summary>
        /// The optional parameters keep their defaults: dates are stored as ticks unless false is
        /// passed, and serializer, mappings, extra type mappings and resolver default to null and
        /// are forwarded without any check here.
        /// </summary>
        public CustomSQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath, bool storeDateTimeAsTicks = true, IBlobSerializer serializer = null, IDictionary<string, TableMapping> tableMappings = null, IDictionary<System.Type, string> extraTypeMappings = null, IContractResolver resolver = null) : base(sqlitePlatform, databasePath, storeDateTimeAsTicks, serializer, tableMappings, extraTypeMappings, resolver)
        {

        }

        /// <summary>
        /// The openFlags argument is the only difference from the constructor above; it and all the
        /// other arguments go to the base unchanged.
        /// </summary>
        public CustomSQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true, IBlobSerializer serializer = null, IDictionary<string, TableMapping> tableMappings = null, IDictionary<System.Type, string> extraTypeMappings = null, IContractResolver resolver = null) : base(sqlitePlatform, databasePath, openFlags, storeDateTimeAsTicks, serializer, tableMappings, extraTypeMappings, resolver)
        {

        }

        /// <summary>
        /// Reads the base property on each access, so it reflects a transaction opened through
        /// either the interface or the class.
        /// </summary>
        bool ISQLiteConnection.IsInTransaction => base.IsInTransaction;

        /// <summary>
        /// Starts the transaction on the base connection; Commit and Rollback below forward to that
        /// same object, so a transaction begun here can be ended through either the interface or
        /// the class.
        /// </summary>
        void ISQLiteConnection.BeginTransaction()
        {
            base.BeginTransaction();
        }

        /// <summary>
        /// Closes the underlying base connection; the wrapper holds nothing else that would need
        /// releasing.
        /// </summary>
        void ISQLiteConnection.Close()
        {
            base.Close();
        }

        void ISQLiteConnection.Commit()
        {
            base.Commit();
        }

        SQLiteCommand ISQLiteConnection.CreateCommand(string cmdText, object[] args)
        {
            return base.CreateCommand(cmdText, args);
        }

        int ISQLiteConnection.CreateIndex(string indexName, string tableName, string[] columnNames, bool unique)
        {
            return base.CreateIndex(indexName, tableName, columnNames, unique);
        }

        int ISQLiteConnection.CreateIndex(string indexName, string tableName, string columnName, bool unique)
        {
            return base.CreateIndex(indexName, tableName, columnName, unique);
        }

        /// <summary>
        /// These two overloads take no index name and leave the choice of name to the base, while
        /// the two above pass the caller's indexName through.
        /// </summary>
        int ISQLiteConnection.CreateIndex(string tableName, string columnName, bool unique)
        {
            return base.CreateIndex(tableName, columnName, unique);
        }

        int ISQLiteConnection.CreateIndex(string tableName, string[] columnNames, bool unique)
        {
            return base.CreateIndex(tableName, columnNames, unique);
        }

        int ISQLiteConnection.CreateTable<T>(CreateFlags createFlags)
        {
            return base.CreateTable<T>(createFlags);
        }

        int ISQLiteConnection.CreateTable(System.Type ty, CreateFlags createFlags)
        {
            return base.CreateTable(ty, createFlags);
        }

        int ISQLiteConnection.Delete(object objectToDelete)
        {
            return base.Delete(objectToDelete);
        }

        int ISQLiteConnection.Delete<T>(object primaryKey)
        {
            return base.Delete<T>(primaryKey);
        }

        int ISQLiteConnection.DeleteAll<T>()
        {
            return base.DeleteAll<T>();
        }

        int ISQLiteConnection.DeleteAll(System.Type t)
        {
            return base.DeleteAll(t);
        }

        int ISQLiteConnection.DropTable<T>()
        {
            return base.DropTable<T>();
        }

        int ISQLiteConnection.DropTable(System.Type t)
        {
            return base.DropTable(t);
        }

        void ISQLiteConnection.EnableLoadExtension(int onoff)
        {
            base.EnableLoadExtension(onoff);
        }

        int ISQLiteConnection.Execute(string query, object[] args)
        {
            return base.Execute(query, args);
        }

        T ISQLiteConnection.ExecuteScalar<T>(string query, object[] args)
        {
            return base.ExecuteScalar<T>(query, args);
        }

        T ISQLiteConnection.Find<T>(object pk)
        {
            return base.Find<T>(pk);
        }

        object ISQLiteConnection.Find(object pk, TableMapping map)
        {
            return base.Find(pk, map);
        }

        T ISQLiteConnection.Find<T>(System.Linq.Expressions.Expression<System.Func<T, bool>> predicate)
        {
            return base.Find<T>(predicate);
        }

        T ISQLiteConnection.FindWithQuery<T>(string query, object[] args)
        {
            return base.FindWithQuery<T>(query, args);
        }

        T ISQLiteConnection.Get<T>(object pk)
        {
            return base.Get<T>(pk);
        }

        T ISQLiteConnection.Get<T>(System.Linq.Expressions.Expression<System.Func<T, bool>> predicate)
        {
            return base.Get<T>(predicate);
        }

        int ISQLiteConnection.Insert(object obj)
        {
            return base.Insert(obj);
        }

        int ISQLiteConnection.Insert(object obj, System.Type objType)
        {
            return base.Insert(obj, objType);
        }

        int ISQLiteConnection.Insert(object obj, string extra)
        {
            return base.Insert(obj, extra);
        }

        int ISQLiteConnection.Insert(object obj, string extra, System.Type objType)
        {
            return base.Insert(obj, extra, objType);
        }

        /// <summary>
        /// The runInTransaction flag is forwarded exactly as given; the base alone decides how the
        /// batch is wrapped.
        /// </summary>
        int ISQLiteConnection.InsertAll(System.Collections.IEnumerable objects, bool runInTransaction)
        {
            return base.InsertAll(objects, runInTransaction);
        }

        int ISQLiteConnection.InsertAll(System.Collections.IEnumerable objects, string extra, bool runInTransaction)
        {
            return base.InsertAll(objects, extra, runInTransaction);
        }

        int ISQLiteConnection.InsertAll(System.Collections.IEnumerable objects, System.Type objType, bool runInTransaction)
        {
            return base.InsertAll(objects, objType, runInTransaction);
        }

        int ISQLiteConnection.InsertOrIgnore(object obj)
        {
            return base.InsertOrIgnore(obj);
        }

        int ISQLiteConnection.InsertOrIgnore(object obj, System.Type objType)
        {
            return base.InsertOrIgnore(obj, objType);
        }

        int ISQLiteConnection.InsertOrIgnoreAll(System.Collections.IEnumerable objects)
        {
            return base.InsertOrIgnoreAll(objects);
        }

        int ISQLiteConnection.InsertOrReplace(object obj)
        {
            return base.InsertOrReplace(obj);
        }

        int ISQLiteConnection.InsertOrReplace(object obj, System.Type objType)
        {
            return base.InsertOrReplace(obj, objType);
        }

        int ISQLiteConnection.InsertOrReplaceAll(System.Collections.IEnumerable objects)
        {
            return base.InsertOrReplaceAll(objects);
        }

        int ISQLiteConnection.InsertOrReplaceAll(System.Collections.IEnumerable objects, System.Type objType)
        {
            return base.InsertOrReplaceAll(objects, objType);
        }

        List<T> ISQLiteConnection.Query<T>(string query, object[] args)
        {
            return base.Query<T>(query, args);
        }

        List<object> ISQLiteConnection.Query(TableMapping map, string query, object[] args)
        {
            return base.Query(map, query, args);
        }

        /// <summary>
        /// Release and RollbackTo take the savepoint name that SaveTransactionPoint below returns.
        /// </summary>
        void ISQLiteConnection.Release(string savepoint)
        {
            base.Release(savepoint);
        }

        void ISQLiteConnection.Rollback()
        {
            base.Rollback();
        }

        void ISQLiteConnection.RollbackTo(string savepoint)
        {
            base.RollbackTo(savepoint);
        }

        /// <summary>
        /// There is no try/catch here, so whatever the base does with an exception thrown by the
        /// action is exactly what the interface caller sees.
        /// </summary>
        void ISQLiteConnection.RunInTransaction(System.Action action)
        {
            base.RunInTransaction(action);
        }

        /// <summary>
        /// Returns the savepoint name generated by the base unchanged, which is the value to pass
        /// to Release or RollbackTo above.
        /// </summary>
        string ISQLiteConnection.SaveTransactionPoint()
        {
            return base.SaveTransactionPoint();
        }

        /// <summary>
        /// Returns the base's TableQuery&lt;T&gt; as is, with no wrapping or filtering added.
        /// </summary>
        TableQuery<T> ISQLiteConnection.Table<T>()
        {
            return base.Table<T>();
        }

        int ISQLiteConnection.Update(object obj)
        {
            return base.Update(obj);
        }

        int ISQLiteConnection.Update(object obj, System.Type objType)
        {
            return base.Update(obj, objType);
        }

        int ISQLiteConnection.UpdateAll(System.Collections.IEnumerable objects, bool runInTransaction)
        {
            return base.UpdateAll(objects, runInTransaction);
        }

        /// <summary>
        /// Passes the table name straight through and returns the base's List&lt;ColumnInfo&gt;
        /// untouched.
        /// </summary>
        List<ColumnInfo> ISQLiteConnection.GetTableInfo(string tableName)
        {
            return base.GetTableInfo(tableName);
        }
    }
}
