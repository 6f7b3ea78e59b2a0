/*
 * Profile data access plus a service that saves periods and cycle lengths as CycleSetupRecords.
 * The provider inherits the SQLite connection from IDataProvider.
 */
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.DataMigrations;
using DalveVel.Core.Services.Database.Models;
using System;
namespace DalveVel.Core.Services
{
    public interface IProfileDataProvider : IDataProvider
    {
        /// <summary>
        /// allowDeleted defaults to false, so deleted records are included only when the caller
        /// asks for them.
        /// </summary>
        CycleSetupRecord GetCurrentCycleSetupRecord(string userId, bool allowDeleted = false);
        CycleSetupRecord GetPreviouslyDeletedCycleSetupRecord(string userId);
        /// <summary>
        /// Insert and update overloads can also take a SymptomRecord to write along with the setup
        /// record.
        /// </summary>
        bool InsertCycleSetupRecord(CycleSetupRecord setupRecord, SymptomRecord symptomRecord);
        bool InsertCycleSetupRecord(CycleSetupRecord setupRecord);
        bool UpdateCycleSetupRecord(CycleSetupRecord setupRecord);
        bool UpdateCycleSetupRecord(CycleSetupRecord setupRecord, SymptomRecord symptomRecord);
    }

    public interface IProfileService
    {
        bool SaveLastPeriod(DateTime lastPeriodDate, SymptomRecord symptomRecord);
        bool SaveNewPeriod(DateTime startDate, int cycleDays, InputSourceEnum source);
        /// <summary>
        /// The source is an int here but an InputSourceEnum in SaveNewPeriod.
        /// </summary>
        bool SaveCycleLength(int cycleLength, int source);
        bool SaveCycleLength(CycleSetupRecord currentCycle, int cycleLength, int source);
        CycleSetupRecord CreateCycleSetupRecord();
    }


}
