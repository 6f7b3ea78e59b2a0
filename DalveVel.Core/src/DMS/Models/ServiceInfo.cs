using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Service status information of the Service used by DMS.
    /// </summary>
    public class ServiceInfo
    {
        /// <summary>
        /// Initializes a new instance of the ServiceInfo class.
        /// </summary>
        public ServiceInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ServiceInfo class.
        /// </summary>
        public ServiceInfo(string name = null, string region = null, string url = null, bool? status = default(bool?))
        {
            // The setters are private, so these values can only be set here or by the JSON
            // deserializer. Newtonsoft fills private setters marked with JsonProperty.
            Name = name;
            Region = region;
            Url = url;
            // Status is nullable, so a service whose state was not reported stays null rather than
            // false.
            Status = status;
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; private set; }

        /// <summary>
        /// Gets the Region.
        /// </summary>
        [JsonProperty(PropertyName = "Region")]
        public string Region { get; private set; }

        /// <summary>
        /// Gets the Url.
        /// </summary>
        [JsonProperty(PropertyName = "Url")]
        public string Url { get; private set; }

        /// <summary>
        /// Gets the Status.
        /// </summary>
        [JsonProperty(PropertyName = "Status")]
        public bool? Status { get; private set; }
    }
}
