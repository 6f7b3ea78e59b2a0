/*
 * Generic data access over SQLite.Net for BaseEntity types that have a parameterless constructor.
 * It offers lookups by int or string id, expression filters with optional ordering, and a
 * TableQuery for further querying. It also has insert, update, delete, insert-or-update, a
 * data-sync variant, and running an action inside a transaction.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite.Net;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;

namespace DalveVel.Core.Helpers
{
    public interface IRepository<T> where T : BaseEntity, new()
    {
        List<T> Get();
        T Get(int id);
        T Get(string id);
        List<T> GetList<TValue>(
            Expression<System.Func<T, bool>> predicate = null,
            Expression<System.Func<T, TValue>> orderBy = null);
        List<T> GetList(Expression<System.Func<T, bool>> predicate = null);
        T Get(Expression<System.Func<T, bool>> predicate);
        TableQuery<T> AsQueryable();
        int Insert(T entity);
        int Update(T entity);
        int Delete(T entity);
        int InsertOrUpdate(T entity);
        void InsertOrUpdateDataSyncRecords(T entity);
        void RunInTransaction(System.Action action);
    }
}
