/*
 * Cycle-setup record that is stored locally and converted to and from its DMS store counterpart.
 * The local constructor reuses a given record id or generates one from the user id, and normalises
 * the start date to midday at offset zero. Loading from the store also derives StartDayNo from
 * that normalised date and clears IsModified.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.Algorithm;

namespace DalveVel.Core.Models
{
    public class CycleSetupRecord : SyncEntity
    {
        public CycleSetupRecord()
        {
        }

        public CycleSetupRecord(string userId, string recordId, DateTime startDate, int cycleLength, DateTimeOffset createdDate, DateTimeOffset modifiedDate, bool isDeleted)
        {
            UserId = userId;

            // An empty or null recordId means a new record, so an id is generated from the user id
            // instead.
            if (!String.IsNullOrEmpty(recordId))
                Id = recordId;
            else
                Id = this.GenerateCycleSetupId(userId);

            // Normalising to midday with zero offset keeps the stored day stable across time zones
            // when it is later turned into a day number.
            StartDate = new DateTimeOffset(startDate.ToMidday(), TimeSpan.Zero);
            CycleLength = cycleLength;
            Created = createdDate;
            Modified = modifiedDate;
            IsDeleted = isDeleted;
        }

        public CycleSetupRecord(DMS.Models.CycleSetupRecord storeRecord, string userId)
        {
            ConvertFromStoreRecord(storeRecord, userId);
        }

        public int CycleLength { get; set; }

        public DateTimeOffset Created { get; set; } = SystemDate.Now;

        public DateTimeOffset Modified { get; set; } = SystemDate.Default;

        public DateTimeOffset StartDate { get; set; } = SystemDate.Default;

        public int Source { get; set; }

        public int StartDayNo { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Created and Modified are sent as UTC; StartDate sends its DateTime part, the clock time
        /// without offset conversion.
        /// </summary>
        public DMS.Models.CycleSetupRecord ConvertToStoreRecord()
        {
            return new DMS.Models.CycleSetupRecord
            {
                Created = this.Created.UtcDateTime,
                CycleLength = this.CycleLength,
                Modified = this.Modified.UtcDateTime,
                RecordId = this.Id,
                IsDeleted = this.IsDeleted,
                Source = this.Source,
                StartDate = this.StartDate.DateTime,
            };
        }

        void ConvertFromStoreRecord(DMS.Models.CycleSetupRecord cycleSetupRecord, string userId)
        {
            Created = cycleSetupRecord.Created;
            CycleLength = cycleSetupRecord.CycleLength;
            Modified = cycleSetupRecord.Modified;
            Id = cycleSetupRecord.RecordId;
            Source = cycleSetupRecord.Source;
            // StartDate must be set before the next line, because CalculateStartDayNo reads the
            // normalised value.
            StartDate = cycleSetupRecord.StartDate.ToMidday();
            StartDayNo = CalculateStartDayNo(StartDate);
            UserId = userId;
            IsDeleted = cycleSetupRecord.IsDeleted;
            // Cleared last, after all fields are assigned, so a freshly loaded record is not
            // flagged as locally modified.
            IsModified = false;
        }

        int CalculateStartDayNo(DateTimeOffset startDate)
        {
            return startDate.DateTime.ConvertDateToDayNumber();
        }
    }
}
