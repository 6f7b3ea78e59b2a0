using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Algorithm;

namespace DalveVel.Core.Services
{
    /// <summary>
    /// Writes the signed-in user's cycle setup records. The first setup and the menu edit the
    /// current cycle (last period: its start; cycle length: its length and where the length came
    /// from); a period that starts a separate cycle gets a record of its own.
    /// </summary>
    public class ProfileService : IProfileService
    {
        private readonly IProfileDataProvider _profileDataProvider;
        private readonly IAppValues _appValues;

        public ProfileService(IProfileDataProvider profileDataProvider, IAppValues appValues)
        {
            _profileDataProvider = profileDataProvider;
            _appValues = appValues;
        }

        private string UserId => _appValues.CurrentUser?.UserId;

        /// <summary>
        /// A record for the signed-in user that starts on the default start date (period not
        /// known) and has no length yet.
        /// </summary>
        public CycleSetupRecord CreateCycleSetupRecord()
        {
            var record = new CycleSetupRecord(UserId, null, AlgorithmConstants.DEFAULT_START_DATE, 0, SystemDate.Now, SystemDate.Now, false);
            record.StartDayNo = record.StartDate.DateTime.ConvertDateToDayNumber();
            return record;
        }

        /// <summary>
        /// The period record, when there is one, is stored together with the cycle's new start.
        /// </summary>
        public bool SaveLastPeriod(DateTime lastPeriodDate, SymptomRecord symptomRecord)
        {
            var record = _profileDataProvider.GetCurrentCycleSetupRecord(UserId);
            var isNew = record == null;
            if (isNew)
                record = CreateCycleSetupRecord();

            record.StartDate = new DateTimeOffset(lastPeriodDate.ToMidday(), TimeSpan.Zero);
            record.StartDayNo = record.StartDate.DateTime.ConvertDateToDayNumber();

            if (symptomRecord == null)
                return isNew ? _profileDataProvider.InsertCycleSetupRecord(record) : _profileDataProvider.UpdateCycleSetupRecord(record);
            return isNew ? _profileDataProvider.InsertCycleSetupRecord(record, symptomRecord) : _profileDataProvider.UpdateCycleSetupRecord(record, symptomRecord);
        }

        public bool SaveNewPeriod(DateTime startDate, int cycleDays, InputSourceEnum source)
        {
            var record = new CycleSetupRecord(UserId, null, startDate, cycleDays, SystemDate.Now, SystemDate.Now, false)
            {
                Source = (int)source
            };
            record.StartDayNo = record.StartDate.DateTime.ConvertDateToDayNumber();
            return _profileDataProvider.InsertCycleSetupRecord(record);
        }

        /// <summary>
        /// With no cycle yet, the length goes on a new record whose start is not known.
        /// </summary>
        public bool SaveCycleLength(int cycleLength, int source)
        {
            var record = _profileDataProvider.GetCurrentCycleSetupRecord(UserId);
            if (record != null)
                return SaveCycleLength(record, cycleLength, source);

            record = CreateCycleSetupRecord();
            record.CycleLength = cycleLength;
            record.Source = source;
            return _profileDataProvider.InsertCycleSetupRecord(record);
        }

        public bool SaveCycleLength(CycleSetupRecord currentCycle, int cycleLength, int source)
        {
            if (currentCycle == null)
                return false;

            currentCycle.CycleLength = cycleLength;
            currentCycle.Source = source;
            return _profileDataProvider.UpdateCycleSetupRecord(currentCycle);
        }
    }
}
