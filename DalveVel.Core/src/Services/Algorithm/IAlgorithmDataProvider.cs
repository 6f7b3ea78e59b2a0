/*
 * Data access for the algorithm, built on the SQLite connection from IDataProvider. It offers
 * per-user queries for tests, cycle setups and symptoms, and writes for cycle setup, symptom, test
 * and device records. It also keeps a list of attempted connections that can be queried, updated
 * and deleted.
 */
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.DataMigrations;
using System.Collections.Generic;

namespace DalveVel.Core.Services.Algorithm
{
  public interface IAlgorithmDataProvider : IDataProvider
  {
    List<TestRecord> GetAllTestRecordsForUser(string userId);
    /// <summary>
    /// Active-only counterpart of GetAllCycleSetupForUser.
    /// </summary>
    List<CycleSetupRecord> GetAllActiveCycleSetupForUser(string userId);
    List<CycleSetupRecord> GetAllCycleSetupForUser(string userId);
    List<SymptomRecord> GetAllSymptomsForUser(string userId);
    bool InsertCycleSetupRecord(CycleSetupRecord setupRecord);
    bool UpdateCycleSetupRecord(CycleSetupRecord setupRecord);
    bool UpdateDeviceRecord(DeviceRecord deviceRecord);
    bool InsertSymptomRecord(SymptomRecord symptomRecord);
    bool UpdateSymptomRecord(SymptomRecord symptomRecord);
    /// <summary>
    /// Takes the active cycle count along with the record being deleted.
    /// </summary>
    bool DeleteCycleSetupRecord(CycleSetupRecord cycleSetupRecord, int acitveCycleCount);
    TestRecord GetTestRecord(string testRecordId);
    void InsertOrUpdateTestRecord(TestRecord testRecord);
    List<DeviceRecord> GetDeviceList();
    void InsertDeviceRecord(DeviceRecord deviceRecord);
    /// <summary>
    /// Filters are LINQ expression trees rather than plain delegates.
    /// </summary>
    DeviceRecord GetDeviceRecord(System.Linq.Expressions.Expression<System.Func<DeviceRecord, bool>> func);
    List<AttemptedConnections> GetAttemptedConnectionsList(System.Linq.Expressions.Expression<System.Func<AttemptedConnections, bool>> func);
    List<AttemptedConnections> GetAllAttemptedConnections();
    void InsertOrUpdateAttemptedConnection(AttemptedConnections attemptedConnections);
    void DeleteAttemptedConnection(AttemptedConnections attemptedConnection);
    /// <summary>
    /// Device records can be written through Update, Insert or this InsertOrUpdate call.
    /// </summary>
    void InsertOrUpdateDeviceRecord(DeviceRecord deviceRecord);
  }
}
