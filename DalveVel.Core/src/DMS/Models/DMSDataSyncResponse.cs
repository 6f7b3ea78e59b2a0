using System;
using System.Collections;
using System.Collections.Generic;
using DalveVel.Core.Services.API;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Server reply to a sync exchange. It holds the same record lists as the request, plus the
    /// Result and Reason strings from which MapToApiResponse derives the status.
    /// </summary>
    public class DMSDataSyncResponse
    {
        /// <summary>
        /// Initializes a new instance of the DMSDataSyncResponse class.
        /// </summary>
        public DMSDataSyncResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DMSDataSyncResponse class.
        /// </summary>
        public DMSDataSyncResponse(IList<TestRecord> testRecords = null, IList<SymptomRecord> symptomRecords = null, IList<DeviceRecord> deviceRecords = null, IList<CycleSetupRecord> cycleSetupRecords = null, System.Guid? userId = default(System.Guid?), int? lastSyncSTN = default(int?), string result = null, string reason = null)
        {
            // Every argument is optional, so a reply built with no arguments has null lists and
            // null Result and Reason.
            TestRecords = testRecords;
            SymptomRecords = symptomRecords;
            DeviceRecords = deviceRecords;
            CycleSetupRecords = cycleSetupRecords;
            UserId = userId;
            LastSyncSTN = lastSyncSTN;
            Result = result;
            Reason = reason;
        }

        /// <summary>
        /// Gets or sets the TestRecords.
        /// </summary>
        [JsonProperty(PropertyName = "TestRecords")]
        public IList<TestRecord> TestRecords { get; set; }

        /// <summary>
        /// Gets or sets the SymptomRecords.
        /// </summary>
        [JsonProperty(PropertyName = "SymptomRecords")]
        public IList<SymptomRecord> SymptomRecords { get; set; }

        /// <summary>
        /// Gets or sets the DeviceRecords.
        /// </summary>
        [JsonProperty(PropertyName = "DeviceRecords")]
        public IList<DeviceRecord> DeviceRecords { get; set; }

        /// <summary>
        /// Gets or sets the CycleSetupRecords.
        /// </summary>
        [JsonProperty(PropertyName = "CycleSetupRecords")]
        public IList<CycleSetupRecord> CycleSetupRecords { get; set; }

        /// <summary>
        /// Gets or sets the UserId.
        /// </summary>
        [JsonProperty(PropertyName = "UserId")]
        public System.Guid? UserId { get; set; }

        /// <summary>
        /// Gets or sets the LastSyncSTN.
        /// </summary>
        [JsonProperty(PropertyName = "LastSyncSTN")]
        public int? LastSyncSTN { get; set; }

        /// <summary>
        /// Gets or sets the Result.
        /// </summary>
        [JsonProperty(PropertyName = "Result")]
        public string Result { get; set; }

        /// <summary>
        /// Gets or sets the Reason.
        /// </summary>
        [JsonProperty(PropertyName = "Reason")]
        public string Reason { get; set; }
        
        /// <summary>
        /// Turns the wire reply into the app's DataSyncApiResponse, picking the status type from
        /// the exact text of Result and Reason.
        /// </summary>
        public DataSyncApiResponse MapToApiResponse()
        {
            ApiStatus apiStatus;

            // Result is checked first, so a reply whose Result is "OK" maps to success whatever
            // Reason says. Each comparison is exact and case-sensitive.
            if (Result == "OK")
                apiStatus = new ApiStatusOk();
            else if(Reason == "TimeStamp out of range")
                apiStatus = new ApiStatusTimeMismatch();
            else if(Reason == "UserNotFound")
                apiStatus = new ApiStatusUserNotFound();
            else
                apiStatus = new ApiStatusError();

            // A missing LastSyncSTN becomes 0. A missing UserId becomes an empty string, because
            // ToString on a null Guid? returns "". The record lists are passed through as they are
            // and may be null.
            return new DataSyncApiResponse
            {
                TestRecords = TestRecords,
                CycleSetupRecords = CycleSetupRecords,
                DeviceRecords = DeviceRecords,
                SymptomRecords = SymptomRecords,
                LastSyncSTN = LastSyncSTN.GetValueOrDefault(0),
                ErrorMessage = Reason,
                Status = apiStatus,
                UserId = UserId.ToString()
            };
        }
    }
}
