using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Home screen response data.
    /// </summary>
    public class HomeScreenDataResponse
    {
        /// <summary>
        /// Initializes a new instance of the HomeScreenDataResponse class.
        /// </summary>
        public HomeScreenDataResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the HomeScreenDataResponse class.
        /// </summary>
        public HomeScreenDataResponse(int? cycleLength = default(int?), System.DateTime? cycleStartDate = default(System.DateTime?), IList<CycleRecord> cycleRecords = null, bool? testDay = default(bool?), int? screenId = default(int?), int? popupId = default(int?), string result = null, string reason = null)
        {
            // Every value is nullable, so any field the server leaves out stays null rather than
            // taking a default.
            CycleLength = cycleLength;
            CycleStartDate = cycleStartDate;
            CycleRecords = cycleRecords;
            TestDay = testDay;
            // ScreenId and PopupId are passed through as the raw numbers the server sent. They are
            // not checked against any known set here.
            ScreenId = screenId;
            PopupId = popupId;
            Result = result;
            // Result and Reason are plain strings, and this class does not interpret them.
            Reason = reason;
        }

        /// <summary>
        /// Gets or sets the CycleLength.
        /// </summary>
        [JsonProperty(PropertyName = "CycleLength")]
        public int? CycleLength { get; set; }

        /// <summary>
        /// Gets or sets the CycleStartDate.
        /// </summary>
        [JsonProperty(PropertyName = "CycleStartDate")]
        public System.DateTime? CycleStartDate { get; set; }

        /// <summary>
        /// Gets or sets the CycleRecords.
        /// </summary>
        [JsonProperty(PropertyName = "CycleRecords")]
        public IList<CycleRecord> CycleRecords { get; set; }

        /// <summary>
        /// Gets or sets the TestDay.
        /// </summary>
        [JsonProperty(PropertyName = "TestDay")]
        public bool? TestDay { get; set; }

        /// <summary>
        /// Gets or sets the ScreenId.
        /// </summary>
        [JsonProperty(PropertyName = "ScreenId")]
        public int? ScreenId { get; set; }

        /// <summary>
        /// Gets or sets the PopupId.
        /// </summary>
        [JsonProperty(PropertyName = "PopupId")]
        public int? PopupId { get; set; }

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
    }
}
