/*
 * Test result record stored locally and converted to and from the DMS store form. The device
 * constructor stamps the test time with zero offset, derives the day number, and generates an id
 * from the user and the record tick. The result type is held as TestResultEnum locally but travels
 * to the store as an int.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;
using DMS.Models;
using SQLite.Net.Attributes;

namespace DalveVel.Core.Models
{
    public class TestRecord : SyncEntity
    {
        public TestRecord()
        {
        }

        public TestRecord(DateTime date, string deviceData, string deviceId, TestResultEnum testTypeId, int errorTypeId, string userId, long recordTick)
        {
            Created = DateTimeOffset.Now;
            Modified = DateTimeOffset.Now;
            // Copies the clock fields of date up to seconds and labels them with zero offset;
            // milliseconds are dropped and no time-zone conversion occurs.
            DateTime = new DateTimeOffset(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, TimeSpan.Zero);

            DayNo = date.ConvertDateToDayNumber();
            DeviceData = deviceData;
            DeviceId = deviceId;
            TestTypeId = testTypeId;
            ErrorTypeId = errorTypeId;
            UserId = userId;

            // Id depends on both the user and the device's record tick, so the same reading
            // produces the same id.
            Id = this.GenerateTestId(userId, recordTick);
        }

        public TestRecord(DMS.Models.TestRecord storeRecord, string userId)
        {
            ConvertFromStoreRecord(storeRecord, userId);
        }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset DateTime { get; set; }

        public int DayNo { get; set; }

        public string DeviceData { get; set; }

        public string DeviceId { get; set; }

        public int ErrorTypeId { get; set; }

        public DateTimeOffset Modified { get; set; }

        public TestResultEnum TestTypeId { get; set; }

        /// <summary>
        /// Created and Modified are sent as UTC; the test time sends its DateTime part unconverted,
        /// and the result enum is cast to int.
        /// </summary>
        public DMS.Models.TestRecord ConvertToStoreRecord()
        {
            return new DMS.Models.TestRecord
            {
                Created = this.Created.UtcDateTime,
                DeviceId = this.DeviceId,
                IsDeleted = this.IsDeleted,
                Modified = this.Modified.UtcDateTime,
                RecordId = this.Id,
                DateTime = this.DateTime.DateTime,
                DeviceData = this.DeviceData,
                ErrorTypeId = this.ErrorTypeId,
                TestTypeId = (int)this.TestTypeId
            };
        }

        public void ConvertFromStoreRecord(DMS.Models.TestRecord storeRecord, string userId)
        {
            Created = storeRecord.Created;
            DateTime = storeRecord.DateTime;
            // Must come after the DateTime assignment above, because CalculateDayNo reads that
            // property.
            DayNo = CalculateDayNo();
            DeviceData = storeRecord.DeviceData;
            DeviceId = storeRecord.DeviceId;
            ErrorTypeId = storeRecord.ErrorTypeId;
            // Converts the store int straight to the enum; no range check is made.
            TestTypeId = (TestResultEnum)storeRecord.TestTypeId;
            UserId = userId;
            IsDeleted = storeRecord.IsDeleted;
            Modified = storeRecord.Modified;
            Id = storeRecord.RecordId;
            IsModified = false;
        }

        private int CalculateDayNo()
        {
            // DateTime here is this record's property, so its DateTime part is the test time
            // without offset conversion.
            return DateTime.DateTime.ConvertDateToDayNumber();
        }
    }
}
