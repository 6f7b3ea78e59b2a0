/*
 * Symptom entry for one day, stored locally and converted to and from the DMS store form. Day
 * number and date are kept together, each derived from the other depending on the constructor,
 * with the date normalised to midday. Pregnant is a nullable int holding the pregnancy enum's
 * numeric value.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;
using DMS.Models;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Models
{
    public class SymptomRecord : SyncEntity
    {
        public SymptomRecord()
        {
        }

        public SymptomRecord(DMS.Models.SymptomRecord storeRecord, string userId)
            : base(storeRecord.RecordId)
        {
            ConvertFromStoreRecord(storeRecord, userId);
        }

        public DateTimeOffset Created { get; set; }

        public int DayNo { get; set; }

        public bool Intercourse { get; set; }

        public DateTimeOffset Modified { get; set; }

        public int SymptomTypeId { get; set; }

        public DateTimeOffset UtcDate { get; set; }

        public int? Pregnant { get; set; }

        public DMS.Models.SymptomRecord ConvertToStoreRecord()
        {
            return new DMS.Models.SymptomRecord
            {
                Created = this.Created.UtcDateTime,
                Intercourse = this.Intercourse,
                Date = this.UtcDate.DateTime,
                IsDeleted = this.IsDeleted,
                Modified = this.Modified.UtcDateTime,
                RecordId = this.Id,
                SymptomTypeId = this.SymptomTypeId,
                Pregnant = this.Pregnant
            };
        }

        public void ConvertFromStoreRecord(DMS.Models.SymptomRecord symptomRecord, string userId)
        {
            Created = symptomRecord.Created;
            Intercourse = symptomRecord.Intercourse;
            IsDeleted = symptomRecord.IsDeleted;
            Modified = symptomRecord.Modified;
            SymptomTypeId = symptomRecord.SymptomTypeId;
            UserId = userId;
            // UtcDate must be set before CalculateDayNo runs, since that method reads it.
            UtcDate = symptomRecord.Date.ToMidday();
            Pregnant = symptomRecord.Pregnant;
            DayNo = CalculateDayNo();
            // Cleared last so a record just loaded from the store is not counted as a local edit.
            IsModified = false;
        }

        public SymptomRecord(int dayNo, SymptomRecordTypesEnum symptomType, bool intercourse, SymptomRecordPregnancyTypesEnum pregnant, string userId)
        {
            Created = DateTimeOffset.Now;
            DayNo = dayNo;
            Intercourse = intercourse;
            Pregnant = (int)pregnant;
            IsDeleted = false;
            IsModified = false;
            SymptomTypeId = (int)symptomType;
            Modified = DateTimeOffset.Now;
            UserId = userId;
            // Rebuilds the date from the day number, moving it to midday with zero offset, the
            // same normalisation used when loading from the store.
            UtcDate = new DateTimeOffset(dayNo.ConvertDayNumberToDate().ToMidday(), TimeSpan.Zero);
            // Called after UserId and the other fields are set; the id is generated from the user
            // id.
            Id = this.GenerateSymptomId(userId);
        }

        private int CalculateDayNo()
        {
            return UtcDate.DateTime.ConvertDateToDayNumber();
        }
    }
}
