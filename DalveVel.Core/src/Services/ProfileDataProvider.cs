using System;
using System.Linq;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;

namespace DalveVel.Core.Services
{
    /// <summary>
    /// Cycle setup records of the profile. Writes go through the synced repositories, so they are
    /// flagged for sync, and a setup saved with its symptom is written in one transaction.
    /// </summary>
    public class ProfileDataProvider : DataProvider, IProfileDataProvider
    {
        private readonly IRepository<CycleSetupRecord> _cycleSetupRepository;
        private readonly IRepository<SymptomRecord> _symptomRepository;
        private readonly IAnalyticsService _analyticsService;

        public ProfileDataProvider(IDatabaseManager dbManager,
                                   IRepository<CycleSetupRecord> cycleSetupRepository,
                                   IRepository<SymptomRecord> symptomRepository,
                                   IAnalyticsService analyticsService) : base(dbManager)
        {
            _cycleSetupRepository = cycleSetupRepository;
            _symptomRepository = symptomRepository;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// The current setup is the one with the latest start date.
        /// </summary>
        public CycleSetupRecord GetCurrentCycleSetupRecord(string userId, bool allowDeleted = false)
        {
            return _cycleSetupRepository
                    .GetList(c => c.UserId == userId && (allowDeleted || c.IsDeleted == false), c => c.StartDate)
                    .LastOrDefault();
        }

        /// <summary>
        /// The setup deleted last: deleting stamps Modified, so it is the deleted one modified last.
        /// </summary>
        public CycleSetupRecord GetPreviouslyDeletedCycleSetupRecord(string userId)
        {
            return _cycleSetupRepository
                    .GetList(c => c.UserId == userId && c.IsDeleted, c => c.Modified)
                    .LastOrDefault();
        }

        public bool InsertCycleSetupRecord(CycleSetupRecord setupRecord, SymptomRecord symptomRecord)
        {
            return Save(() => _cycleSetupRepository.InsertOrUpdate(setupRecord), symptomRecord, setupRecord);
        }

        public bool InsertCycleSetupRecord(CycleSetupRecord setupRecord)
        {
            return InsertCycleSetupRecord(setupRecord, null);
        }

        public bool UpdateCycleSetupRecord(CycleSetupRecord setupRecord)
        {
            return UpdateCycleSetupRecord(setupRecord, null);
        }

        public bool UpdateCycleSetupRecord(CycleSetupRecord setupRecord, SymptomRecord symptomRecord)
        {
            return Save(() => _cycleSetupRepository.Update(setupRecord), symptomRecord, setupRecord);
        }

        /// <summary>
        /// Stamps Modified, then writes the setup and the symptom (new or existing) together; any
        /// failure rolls both back and returns false.
        /// </summary>
        private bool Save(Func<int> writeSetup, SymptomRecord symptomRecord, CycleSetupRecord setupRecord)
        {
            try
            {
                setupRecord.Modified = SystemDate.Now;
                _cycleSetupRepository.RunInTransaction(() =>
                {
                    writeSetup();
                    if (symptomRecord != null)
                    {
                        symptomRecord.Modified = SystemDate.Now;
                        _symptomRepository.InsertOrUpdate(symptomRecord);
                    }
                });
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
                return false;
            }

            return true;
        }
    }
}
