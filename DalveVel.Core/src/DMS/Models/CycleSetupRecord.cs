/*
 * JSON shape of one cycle setup record exchanged with the data service.
 */
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// A cycle start and length as the data service stores it.
    /// </summary>
    public class CycleSetupRecord
    {
        /// <summary>
        /// Newtonsoft builds the record through this constructor and fills it through its setters.
        /// </summary>
        public CycleSetupRecord()
        {
        }

        /// <summary>
        /// Each JsonProperty fixes the wire name, so renaming a property leaves the JSON unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "RecordId")]
        public string RecordId { get; set; }

        [JsonProperty(PropertyName = "StartDate")]
        public System.DateTime StartDate { get; set; }

        [JsonProperty(PropertyName = "CycleLength")]
        public int CycleLength { get; set; }

        [JsonProperty(PropertyName = "Source")]
        public int Source { get; set; }

        [JsonProperty(PropertyName = "Created")]
        public System.DateTime Created { get; set; }

        [JsonProperty(PropertyName = "Modified")]
        public System.DateTime Modified { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }
    }
}
