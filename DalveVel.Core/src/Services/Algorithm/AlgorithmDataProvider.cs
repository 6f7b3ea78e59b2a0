/*
 * Wraps the repositories that the cycle algorithm reads and writes: test results, cycle setups,
 * symptoms, devices and attempted connections. The abstract base only keeps a weak handle on the
 * database manager's user-data connection. Read methods pass queries straight to the repositories,
 * mostly filtered by user id. The bool-returning writers stamp Modified with SystemDate.Now,
 * write, and turn any exception into an analytics error plus false. The void writers do neither
 * and let exceptions reach the caller. Cycle setup rows are never removed: deletion either flags
 * them or resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.DataMigrations;
using MvvmCross;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.Services.Algorithm
{
    public abstract class DataProvider : IDataProvider
    {
        /// <summary>
        /// Because the connection is held through a WeakReference, this provider does not keep it
        /// alive by itself.
        /// </summary>
        private readonly WeakReference weakConnection;

        public SQLite.Net.ISQLiteConnection Connection
        {
            get
            {
                // Returns null once the connection has been collected, or when the target is not
                // an ISQLiteConnection because of the as cast.
                if (weakConnection == null || !weakConnection.IsAlive)
                    return null;
                else
                    return weakConnection.Target as SQLite.Net.ISQLiteConnection;
            }
        }

        protected DataProvider(IDatabaseManager DbManager)
        {
            // The connection object is captured once here, so a connection the manager replaces
            // later is not seen through Connection.
            weakConnection = new WeakReference(DbManager.UserDataConnection);
        }
    }

    public class AlgorithmDataProvider : DataProvider, IAlgorithmDataProvider
    {
        private readonly IRepository<TestRecord> _testRepository;
        private readonly IRepository<CycleSetupRecord> _cycleSetupRepository;
        private readonly IRepository<SymptomRecord> _symptomRepository;
        private readonly IRepository<DeviceRecord> _deviceRepository;
        private readonly IRepository<AttemptedConnections> _attemptedConnectionsRepository;
        private readonly IAnalyticsService _analyticsService;

        public AlgorithmDataProvider(IDatabaseManager dbManager,
                                    IRepository<TestRecord> testRepository,
                                    IRepository<CycleSetupRecord> cycleRepository,
                                    IRepository<SymptomRecord> symptomRepository,
                                    IRepository<DeviceRecord> deviceRepository,
                                    IRepository<AttemptedConnections> attemptedConnectionsRepository,
                                    IAnalyticsService analyticsService) : base(dbManager)
        {
            _testRepository = testRepository;
            _cycleSetupRepository = cycleRepository;
            _symptomRepository = symptomRepository;
            _deviceRepository = deviceRepository;
            _attemptedConnectionsRepository = attemptedConnectionsRepository;
            _analyticsService = analyticsService;
        }

        public List<TestRecord> GetAllTestRecordsForUser(string userId)
        {
            return _testRepository
                    .GetList(t => t.UserId == userId, t => t.DateTime);
        }

        public List<CycleSetupRecord> GetAllActiveCycleSetupForUser(string userId)
        {
            // Rows flagged with IsDeleted by DeleteCycleSetupRecord drop out here, but
            // GetAllCycleSetupForUser below still returns them.
            return _cycleSetupRepository
                    .GetList(t => t.UserId == userId && t.IsDeleted == false , t => t.StartDate);
        }

        public List<CycleSetupRecord> GetAllCycleSetupForUser(string userId)
        {
            return _cycleSetupRepository
                    .GetList(t => t.UserId == userId, t => t.StartDate);
        }

        public List<SymptomRecord> GetAllSymptomsForUser(string userId)
        {
            return _symptomRepository
                    .GetList(s => s.UserId == userId, s => s.UtcDate);
        }

        private void ShowException(Exception ex)
        {
            var alertService = Mvx.IoCProvider.Resolve<IAlertService>();
            alertService.ShowError(ex.Message, "Error", null);
        }

        public bool InsertCycleSetupRecord(CycleSetupRecord setupRecord)
        {
            try
            {
                // The stamp is set on the caller's object before the write, so it stays on that
                // object even when the write fails and false is returned.
                setupRecord.Modified = SystemDate.Now;

                _cycleSetupRepository.InsertOrUpdate(setupRecord);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }

            return true;
        }

        public bool InsertSymptomRecord(SymptomRecord symptomRecord)
        {
            try
            {
                symptomRecord.Modified = SystemDate.Now;

                _symptomRepository.InsertOrUpdate(symptomRecord);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }

            return true;
        }

        public bool UpdateDeviceRecord(DeviceRecord deviceRecord)
        {
            try
            {
                deviceRecord.Modified = SystemDate.Now;

                _deviceRepository.Update(deviceRecord);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }
            return true;
        }

        public bool UpdateCycleSetupRecord(CycleSetupRecord setupRecord)
        {
            try
            {
                setupRecord.Modified = SystemDate.Now;

                _cycleSetupRepository.Update(setupRecord);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }
                
            return true;
        }

        public bool UpdateSymptomRecord(SymptomRecord symptomRecord)
        {
            try
            {
                symptomRecord.Modified = SystemDate.Now;

                _symptomRepository.Update(symptomRecord);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }
               
            return true;
        }

        /// <summary>
        /// The caller supplies activeCycleCount. With a count of 1 the record is reset to empty
        /// values; any other count, including 0, only flags it. Example: a count of 3 sets
        /// IsDeleted to true, so GetAllActiveCycleSetupForUser stops returning the record. A count
        /// of 1 leaves IsDeleted false but sets StartDate to DEFAULT_START_DATE and sets
        /// StartDayNo, CycleLength and Source to 0.
        /// </summary>
        public bool DeleteCycleSetupRecord(CycleSetupRecord cycleSetupRecord, int activeCycleCount)
        {
            try
            {
                // last cycle so reset rather than delete
                if (activeCycleCount == 1)
                {
                    cycleSetupRecord.StartDate = AlgorithmConstants.DEFAULT_START_DATE;
                    cycleSetupRecord.StartDayNo = 0;
                    cycleSetupRecord.CycleLength = 0;
                    cycleSetupRecord.Source = 0;
                }
                else
                {
                    cycleSetupRecord.IsDeleted = true;
                }

                cycleSetupRecord.Modified = SystemDate.Now;

                // Both branches end in Update, so the row is never removed from the table.
                _cycleSetupRepository.Update(cycleSetupRecord);
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }

            return true;
        }

        public TestRecord GetTestRecord(string testRecordId)
        {
            // Looks the record up by its key rather than by a predicate.
            return _testRepository.Get(testRecordId);
        }

        public void InsertOrUpdateTestRecord(TestRecord testRecord)
        {
            // Unlike the bool-returning writers, this neither stamps Modified nor catches
            // exceptions.
            _testRepository.InsertOrUpdate(testRecord);
        }

        public List<DeviceRecord> GetDeviceList()
        {
            // The cast gives the null argument the Expression type, which selects that GetList
            // overload; no filter expression is supplied.
            return _deviceRepository.GetList((Expression<Func<DeviceRecord, bool>>)null);
        }

        public void InsertDeviceRecord(DeviceRecord deviceRecord)
        {
            // Plain Insert, whereas InsertOrUpdateDeviceRecord below goes through InsertOrUpdate.
            // Neither of them stamps Modified.
            _deviceRepository.Insert(deviceRecord);
        }

        public void InsertOrUpdateDeviceRecord(DeviceRecord deviceRecord)
        {
            _deviceRepository.InsertOrUpdate(deviceRecord);
        }

        public DeviceRecord GetDeviceRecord(Expression<Func<DeviceRecord, bool>> func)
        {
            return _deviceRepository.Get(func);
        }

        public List<AttemptedConnections> GetAttemptedConnectionsList(Expression<Func<AttemptedConnections, bool>> func)
        {
            return _attemptedConnectionsRepository.GetList(func);
        }
        public List<AttemptedConnections> GetAllAttemptedConnections()
        {
            return _attemptedConnectionsRepository.GetList((Expression<Func<AttemptedConnections, bool>>)null);
        }

        public void InsertOrUpdateAttemptedConnection(AttemptedConnections attemptedConnection)
        {
            _attemptedConnectionsRepository.InsertOrUpdate(attemptedConnection);
        }

        public void DeleteAttemptedConnection(AttemptedConnections attemptedConnection)
        {
            // Attempted connections are removed outright, unlike cycle setups, which are only
            // flagged or reset.
            _attemptedConnectionsRepository.Delete(attemptedConnection);
        }

        
    }
}
