/*
 * Carries one holder record between the app and the data service as JSON. Each JsonProperty
 * attribute fixes the wire name, so renaming a C# property leaves the JSON field unchanged.
 */
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// A reader (holder) as the data service stores it; LastTick is the base64 of its 8 tick bytes.
    /// </summary>
    public class DeviceRecord
    {
        /// <summary>
        /// Newtonsoft.Json builds the object through this empty constructor, then fills it through
        /// the property setters.
        /// </summary>
        public DeviceRecord()
        {
        }

        [JsonProperty(PropertyName = "RecordId")]
        public string RecordId { get; set; }

        [JsonProperty(PropertyName = "DeviceId")]
        public string DeviceId { get; set; }

        [JsonProperty(PropertyName = "DeviceName")]
        public string DeviceName { get; set; }

        [JsonProperty(PropertyName = "IsActive")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// These DateTime properties are not nullable, so a field missing from the JSON stays at
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "LastSync")]
        public System.DateTime LastSync { get; set; }

        [JsonProperty(PropertyName = "LastTick")]
        public string LastTick { get; set; }

        [JsonProperty(PropertyName = "ModuleTick")]
        public string ModuleTick { get; set; }

        [JsonProperty(PropertyName = "UtcDateTime")]
        public System.DateTime UtcDateTime { get; set; }

        [JsonProperty(PropertyName = "Created")]
        public System.DateTime Created { get; set; }

        [JsonProperty(PropertyName = "Modified")]
        public System.DateTime Modified { get; set; }
    }
}
