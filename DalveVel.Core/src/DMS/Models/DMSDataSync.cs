using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Request body for one sync exchange with the server. Every member is optional, and the
    /// parameterless constructor leaves all of them null.
    /// </summary>
    public class DMSDataSync
    {
        /// <summary>
        /// Initializes a new instance of the DMSDataSync class.
        /// </summary>
        public DMSDataSync()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DMSDataSync class.
        /// </summary>
        public DMSDataSync(IList<TestRecord> testRecords = null, IList<SymptomRecord> symptomRecords = null, IList<DeviceRecord> deviceRecords = null, IList<CycleSetupRecord> cycleSetupRecords = null, System.Guid? userId = default(System.Guid?), int? lastSyncSTN = default(int?), Phone phone = null)
        {
            // The lists are stored as given, not copied, so later changes the caller makes to them
            // show up in this object.
            TestRecords = testRecords;
            SymptomRecords = symptomRecords;
            DeviceRecords = deviceRecords;
            CycleSetupRecords = cycleSetupRecords;
            UserId = userId;
            // LastSyncSTN is nullable, so it is left out or sent as null, not zero, when the
            // caller has none.
            LastSyncSTN = lastSyncSTN;
            // Phone is carried only on the request; the response type has no Phone member.
            Phone = phone;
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
        /// Gets or sets the Phone.
        /// </summary>
        [JsonProperty(PropertyName = "Phone")]
        public Phone Phone { get; set; }
    }
}
