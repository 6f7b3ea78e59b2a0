using System.Collections;
using System.Collections.Generic;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Defines the current status of the DMS, including status information of
    /// The DMS and information of the databases and the services used by the DMS.
    /// </summary>
    public class StatusInfo
    {
        /// <summary>
        /// Initializes a new instance of the StatusInfo class.
        /// </summary>
        public StatusInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StatusInfo class.
        /// </summary>
        public StatusInfo(AppInfo appInfo = null, IList<DatabaseInfo> databases = null, IList<ServiceInfo> services = null)
        {
            // These values are assigned as given. The lists are not copied and may be null when
            // the server leaves them out.
            AppInfo = appInfo;
            Databases = databases;
            // Services uses ServiceInfo, whose members are read-only after it is built.
            Services = services;
        }

        /// <summary>
        /// Gets or sets the AppInfo.
        /// </summary>
        [JsonProperty(PropertyName = "AppInfo")]
        public AppInfo AppInfo { get; set; }

        /// <summary>
        /// Gets or sets the Databases.
        /// </summary>
        [JsonProperty(PropertyName = "Databases")]
        public IList<DatabaseInfo> Databases { get; set; }

        /// <summary>
        /// Gets or sets the Services.
        /// </summary>
        [JsonProperty(PropertyName = "Services")]
        public IList<ServiceInfo> Services { get; set; }
    }
}
