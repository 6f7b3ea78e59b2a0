/*
 * Generic SQLite data access over one connection for BaseEntity types: reads build Table<T>
 * queries, key and predicate lookups use Find, and writes go straight to the connection with no
 * user scoping or change flags. The protected constructor leaves Connection null until it is set
 * through its public setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using SQLite.Net;
using SQLite.Net.Interop;
using ISQLiteConnection = SQLite.Net.ISQLiteConnection;

namespace DalveVel.Core.Helpers
{
    public class Repository<T> : IRepository<T> where T : BaseEntity, new()
    {
        protected Repository()
        {
        }

        public Repository(ISQLiteConnection conn)
        {
            Connection = conn;
        }

        public TableQuery<T> AsQueryable() => Connection.Table<T>();

        public List<T> Get()
        {
            var table = Connection.Table<T>();
            return table.ToList();
        }

        /// <summary>
        /// The filter is applied before the ordering; with both arguments null the whole table is
        /// returned.
        /// </summary>
        public List<T> GetList<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null)
        {
            var query = Connection.Table<T>();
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
            var query = Connection.Table<T>();
            if (predicate != null)
            {
                query = query.Where(predicate);
            }
            return query.ToList();
        }

        public T Get(int id) => Connection.Find<T>(id);

        public T Get(string id) => Connection.Find<T>(id);

        public T Get(Expression<Func<T, bool>> predicate) => Connection.Find(predicate);

        public int Insert(T entity)
        {
            return Connection.Insert(entity);
        }

        /// <summary>
        /// Chooses by looking up entity.Id: an existing row is updated, otherwise the entity is
        /// inserted. The lookup and the write are separate statements and only act as one unit
        /// inside RunInTransaction.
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

        public void InsertOrUpdateDataSyncRecords(T entity)
        {
            
        }

        /// <summary>
        /// Holds TransactionLock.Lock, which SyncRepository.RunInTransaction also takes, for the
        /// whole transaction, so a second caller waits until the first finishes.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            lock (TransactionLock.Lock)
            {
                Connection.RunInTransaction(action);
            }
        }

        public int Update(T entity) => Connection.Update(entity);

        public int Delete(T entity) => Connection.Delete(entity);

        public ISQLiteConnection Connection { get; set; }
    }
}
