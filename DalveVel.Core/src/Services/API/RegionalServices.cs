/*
 * Stores and looks up per-user service records through a repository, wrapping inserts and updates
 * in a repository transaction. It also keeps a weak reference to the database manager's user-data
 * connection, exposed as a property that returns null once that connection has been collected.
 */
using System;
using System.Collections.Generic;

using DalveVel.Core.Helpers;
using DalveVel.Core.Models;

using SQLite.Net;


namespace DalveVel.Core.Services.API
{
    public class RegionalServices : IRegionalServices
    {
        private readonly IRepository<ServiceRecord> _serviceRecordRepository;
        /// <summary>
        /// Returns null if the connection object has been garbage-collected, because the weak
        /// reference does not keep it alive.
        /// </summary>
        private SQLite.Net.ISQLiteConnection Connection
        {
            get
            {
                if (weakConnection == null || !weakConnection.IsAlive)
                {
                    return null;
                }
                else
                {
                    return weakConnection.Target as SQLite.Net.ISQLiteConnection;
                }
            }
        }
        private readonly WeakReference weakConnection;

        public RegionalServices(
            IDatabaseManager dbManager,
            IRepository<ServiceRecord> serviceRecordRepository
            )
        {
            _serviceRecordRepository = serviceRecordRepository;
            weakConnection = new WeakReference(dbManager.UserDataConnection);
        }

        public bool CreateService(ServiceRecord serviceRecord)
        {
            // True only if the insert inside the transaction ran to completion, since the flag is
            // set after Insert returns.
            bool success = false;
            _serviceRecordRepository.RunInTransaction(() =>
            {
                _serviceRecordRepository.Insert(serviceRecord);
                success = true;
            });
            return success;
        }

        public bool UpdateService(ServiceRecord serviceRecord)
        {
            bool success = false;
            _serviceRecordRepository.RunInTransaction(() =>
            {
                _serviceRecordRepository.Update(serviceRecord);
                success = true;
            });
            return success;
        }

        /// <summary>
        /// Matches on both service name and user id, and the repository decides what Get returns
        /// when nothing matches.
        /// </summary>
        public ServiceRecord GetServiceForUser(string userId, string serviceName)
        {
            return _serviceRecordRepository.Get(s => s.Name == serviceName && s.UserId == userId);
        }

        public List<ServiceRecord> GetServicesForUser(string userid)
        {
            return _serviceRecordRepository.GetList<ServiceRecord>(s => s.UserId == userid, null);
        }
    }
}
