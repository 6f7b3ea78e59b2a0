using System;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Defines a record result of a test.
    /// </summary>
    public class TestRecord
    {
        /// <summary>
        /// Initializes a new instance of the TestRecord class.
        /// </summary>
        public TestRecord()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TestRecord class.
        /// </summary>
        public TestRecord(System.DateTime dateTime, string deviceId, int testTypeId, int errorTypeId, string deviceData, string recordId, System.DateTime created, System.DateTime modified, bool isDeleted)
        {
            // Every field is required here, while the parameterless constructor leaves the strings
            // null. Call Validate before sending.
            DateTime = dateTime;
            DeviceId = deviceId;
            TestTypeId = testTypeId;
            ErrorTypeId = errorTypeId;
            // DeviceData is kept as an opaque string that this class never parses.
            DeviceData = deviceData;
            RecordId = recordId;
            Created = created;
            Modified = modified;
            // IsDeleted marks a deletion inside the record, so deleted records still travel
            // through sync.
            IsDeleted = isDeleted;
        }

        /// <summary>
        /// Gets or sets the DateTime.
        /// </summary>
        [JsonProperty(PropertyName = "DateTime")]
        public System.DateTime DateTime { get; set; }

        /// <summary>
        /// Gets or sets the DeviceId.
        /// </summary>
        [JsonProperty(PropertyName = "DeviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the TestTypeId.
        /// </summary>
        [JsonProperty(PropertyName = "TestTypeId")]
        public int TestTypeId { get; set; }

        /// <summary>
        /// Gets or sets the ErrorTypeId.
        /// </summary>
        [JsonProperty(PropertyName = "ErrorTypeId")]
        public int ErrorTypeId { get; set; }

        /// <summary>
        /// Gets or sets the DeviceData.
        /// </summary>
        [JsonProperty(PropertyName = "DeviceData")]
        public string DeviceData { get; set; }

        /// <summary>
        /// Gets or sets the RecordId.
        /// </summary>
        [JsonProperty(PropertyName = "RecordId")]
        public string RecordId { get; set; }

        /// <summary>
        /// Gets or sets the Created.
        /// </summary>
        [JsonProperty(PropertyName = "Created")]
        public System.DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the Modified.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        public System.DateTime Modified { get; set; }

        /// <summary>
        /// Gets or sets the IsDeleted.
        /// </summary>
        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // The checks run in this order and stop at the first null, so the exception names only
            // one missing field. Empty strings pass all three checks.
            if (DeviceId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "DeviceId");
            }
            if (DeviceData == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "DeviceData");
            }
            if (RecordId == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "RecordId");
            }
        }
    }
}
