using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Defines the Make,Model,OS Verison and App Verison of the phone
    /// making the API request.
    /// </summary>
    public class Phone
    {
        /// <summary>
        /// Initializes a new instance of the Phone class.
        /// </summary>
        public Phone()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Phone class.
        /// </summary>
        public Phone(string make = null, string model = null, string oSVersion = null, int? appVersion = default(int?), string timeZoneOffset = null)
        {
            // All members are optional, so a Phone built with no arguments serializes each field
            // as null.
            Make = make;
            Model = model;
            OSVersion = oSVersion;
            // AppVersion is an integer, while OSVersion is kept as free text.
            AppVersion = appVersion;
            // TimeZoneOffset is kept as a string, so its format is whatever the caller supplies.
            TimeZoneOffset = timeZoneOffset;
        }

        /// <summary>
        /// Gets or sets the Make.
        /// </summary>
        [JsonProperty(PropertyName = "Make")]
        public string Make { get; set; }

        /// <summary>
        /// Gets or sets the Model.
        /// </summary>
        [JsonProperty(PropertyName = "Model")]
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the OSVersion.
        /// </summary>
        [JsonProperty(PropertyName = "OSVersion")]
        public string OSVersion { get; set; }

        /// <summary>
        /// Gets or sets the AppVersion.
        /// </summary>
        [JsonProperty(PropertyName = "AppVersion")]
        public int? AppVersion { get; set; }

        /// <summary>
        /// Gets or sets the TimeZoneOffset.
        /// </summary>
        [JsonProperty(PropertyName = "TimeZoneOffset")]
        public string TimeZoneOffset { get; set; }
    }
}
