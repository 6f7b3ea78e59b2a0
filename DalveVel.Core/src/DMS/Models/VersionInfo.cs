using System.Collections;
using System.Collections.Generic;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Contains version information of the DMS, including the assemblies
    /// that were used when building the system.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Initializes a new instance of the VersionInfo class.
        /// </summary>
        public VersionInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the VersionInfo class.
        /// </summary>
        public VersionInfo(AppInfo appInfo = null, IList<ReferencedAssemblyValues> referencedAssemblies = null)
        {
            // The lists are stored as given, without copying, and either value may be null.
            AppInfo = appInfo;
            // The ReferencedAssemblies entries keep version text as plain strings.
            ReferencedAssemblies = referencedAssemblies;
        }

        /// <summary>
        /// Gets or sets the AppInfo.
        /// </summary>
        [JsonProperty(PropertyName = "AppInfo")]
        public AppInfo AppInfo { get; set; }

        /// <summary>
        /// Gets or sets the ReferencedAssemblies.
        /// </summary>
        [JsonProperty(PropertyName = "ReferencedAssemblies")]
        public IList<ReferencedAssemblyValues> ReferencedAssemblies { get; set; }
    }
}
