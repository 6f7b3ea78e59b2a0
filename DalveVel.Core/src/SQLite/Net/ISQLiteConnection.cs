/*
 * Declares the contract for a SQLite database connection, covering schema changes (tables and
 * indexes), inserting, updating and deleting rows by object or primary key, raw SQL execution and
 * queries, typed table queries, and transactions with savepoints. Callers can work with a generic
 * type parameter, a runtime Type, or a TableMapping.
 */
using System;
using System.Collections.Generic;
using SQLite.Net.Interop;
using System.Linq.Expressions;
using System.Collections;

namespace SQLite.Net
{
    public interface ISQLiteConnection
    {
        bool IsInTransaction { get; }
        void BeginTransaction();
        void Close();
        void Commit();
        SQLiteCommand CreateCommand(string cmdText, params object[] args);
        /// <summary>
        /// The overloads without indexName take only the table and the columns; every overload
        /// creates a non-unique index unless unique is passed as true.
        /// </summary>
        int CreateIndex(string indexName, string tableName, string[] columnNames, bool unique = false);
        int CreateIndex(string indexName, string tableName, string columnName, bool unique = false);
        int CreateIndex(string tableName, string columnName, bool unique = false);
        int CreateIndex(string tableName, string[] columnNames, bool unique = false);
        int CreateTable<T>(CreateFlags createFlags = CreateFlags.None);
        int CreateTable(Type ty, CreateFlags createFlags = CreateFlags.None);
        int Delete(object objectToDelete);
        int Delete<T>(object primaryKey);
        int DeleteAll<T>();
        int DeleteAll(Type t);
        /// <summary>
        /// Dispose is declared directly rather than inherited from IDisposable, so a variable typed
        /// as this interface cannot be used in a using statement.
        /// </summary>
        void Dispose();
        int DropTable<T>();
        int DropTable(Type t);
        void EnableLoadExtension(int onoff);
        int Execute(string query, params object[] args);
        T ExecuteScalar<T>(string query, params object[] args);
        T Find<T>(object pk) where T : class;
        /// <summary>
        /// This overload takes a TableMapping instead of a type parameter and returns an untyped
        /// object, like the Query overload below.
        /// </summary>
        object Find(object pk, TableMapping map);
        T Find<T>(Expression<Func<T, bool>> predicate) where T : class;
        T FindWithQuery<T>(string query, params object[] args) where T : class;
        T Get<T>(object pk) where T : class;
        T Get<T>(Expression<Func<T, bool>> predicate) where T : class;
        int Insert(object obj);
        int Insert(object obj, Type objType);
        int Insert(object obj, string extra);
        int Insert(object obj, string extra, Type objType);
        int InsertAll(IEnumerable objects, bool runInTransaction = true);
        int InsertAll(IEnumerable objects, string extra, bool runInTransaction = true);
        int InsertAll(IEnumerable objects, Type objType, bool runInTransaction = true);
        int InsertOrIgnore(object obj);
        int InsertOrIgnore(object obj, Type objType);
        int InsertOrIgnoreAll(IEnumerable objects);
        int InsertOrReplace(object obj);
        int InsertOrReplace(object obj, Type objType);
        int InsertOrReplaceAll(IEnumerable objects);
        int InsertOrReplaceAll(IEnumerable objects, Type objType);

        List<T> Query<T>(string query, params object[] args) where T : class;
        List<object> Query(TableMapping map, string query, params object[] args);
        void Release(string savepoint);
        void Rollback();
        void RollbackTo(string savepoint);
        void RunInTransaction(Action action);
        /// <summary>
        /// SaveTransactionPoint returns a string, the same type that Release and RollbackTo take.
        /// </summary>
        string SaveTransactionPoint();

        TableQuery<T> Table<T>() where T : class;
        int Update(object obj);
        int Update(object obj, Type objType);
        int UpdateAll(IEnumerable objects, bool runInTransaction = true);
        /// <summary>
        /// The return type is a nested type of the concrete SQLiteConnection class, so the
        /// interface depends on that class.
        /// </summary>
        List<SQLiteConnection.ColumnInfo> GetTableInfo(string tableName);
    }
}
