/*
 * Repository for SyncEntity types that scopes reads to the current user and flags every write for
 * syncing. List queries and the predicate lookup compare UserId with the current user's id, read
 * from IAppValues on each use; Insert and Update set IsModified, and Delete only sets IsDeleted
 * and updates the row. Key lookups and AsQueryable are not scoped to the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using SQLite.Net;
using ISQLiteConnection = SQLite.Net.ISQLiteConnection;

namespace DalveVel.Core.Helpers
{
    public class SyncRepository<T> : IRepository<T> where T : SyncEntity, new()
    {
        private readonly IAppValues _appValues;
        public ISQLiteConnection Connection { get; }
        /// <summary>
        /// Null when CurrentUser is null, and the filters then compare UserId with null. Read on
        /// each use, so a change of user affects the next query.
        /// </summary>
        protected string UserId => _appValues.CurrentUser?.UserId;

        public SyncRepository(ISQLiteConnection conn, IAppValues appValues)
        {
            this._appValues = appValues;
            Connection = conn;
        }

        public List<T> Get()
        {            
            var table = Connection.Table<T>().Where(t => t.UserId == UserId);
            return table.ToList();
        }

        /// <summary>
        /// Converted to a string and looked up through Get(string).
        /// </summary>
        public T Get(int id)
        {
            return Get(id.ToString());
        }

        /// <summary>
        /// Primary key lookup with no UserId check, unlike the list methods and the predicate
        /// overload.
        /// </summary>
        public T Get(string id)
        {
            return Connection.Find<T>(id);
        }

        /// <summary>
        /// The user filter is applied first, then the caller's predicate, then the ordering.
        /// </summary>
        public List<T> GetList<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null)
        {
            var query = Connection.Table<T>().Where(t => t.UserId ==  UserId);
            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            if (orderBy != null)
            {
                query = query.OrderBy(orderBy);
            }

            return query.ToList();
        }

        public List<T> GetList(Expression<Func<T, bool>> predicate = null)
        {
            var query = Connection.Table<T>().Where(t => t.UserId ==  UserId);
            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            return query.ToList();
        }
        /// <summary>
        /// Find returns only the first row matching the predicate; if that row belongs to another
        /// user the result is null, even when a later matching row belongs to the current user.
        /// </summary>
        public T Get(Expression<Func<T, bool>> predicate)
        {
            var row = Connection.Find(predicate);
            if (row == null)
            {
                return null;
            }

            if (row.UserId != UserId)
            {
                return null;
            }

            return row;
        }

        public TableQuery<T> AsQueryable() => Connection.Table<T>();

        /// <summary>
        /// IsModified is set on the entity before writing, so the flag is stored with the row.
        /// </summary>
        public int Insert(T entity)
        {
            entity.IsModified = true;
            return Connection.Insert(entity);
        }

        public int Update(T entity)
        {
            entity.IsModified = true;
            return Connection.Update(entity);
        }

        /// <summary>
        /// Soft delete: the row stays, with IsDeleted set and, through Update, IsModified too.
        /// </summary>
        public int Delete(T entity)
        {
            entity.IsDeleted = true;
            return Update(entity);
        }

        /// <summary>
        /// The existence check uses Get(int), a key lookup not limited to the current user.
        /// </summary>
        public int InsertOrUpdate(T entity)
        {
            var existing = Get(entity.Id);
            if (existing == null)
            {
                return Insert(entity);
            }
            else
            {
                return Update(entity);
            }
        }

        /// <summary>
        /// Applies an incoming record. A live record is upserted; a deleted one is written only if
        /// the current user already has a row whose Id has the same string form, so deletions of
        /// unknown rows are dropped rather than inserted. Either write goes through InsertOrUpdate
        /// and so sets IsModified.
        /// </summary>
        public void InsertOrUpdateDataSyncRecords(T entity)
        {
            if (!entity.IsDeleted)
            {
                InsertOrUpdate(entity);
            }
            else {
                var existingElement = this.GetList().FirstOrDefault(x => x.Id.ToString() == entity.Id.ToString());
                if (existingElement != null)
                {
                    InsertOrUpdate(entity);
                }
            }
        }

        /// <summary>
        /// Same lock as Repository.RunInTransaction.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            lock (TransactionLock.Lock)
            {
                Connection.RunInTransaction(action);
            }
        }
    }
}
