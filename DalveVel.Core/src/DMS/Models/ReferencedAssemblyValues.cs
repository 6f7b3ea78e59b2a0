using System;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace DMS.Models
{
    /// <summary>
    /// Name and version strings for one referenced assembly, as listed in VersionInfo.
    /// </summary>
    public class ReferencedAssemblyValues
    {
        /// <summary>
        /// Initializes a new instance of the ReferencedAssemblyValues class.
        /// </summary>
        public ReferencedAssemblyValues()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReferencedAssemblyValues class.
        /// </summary>
        public ReferencedAssemblyValues(string name = null, string version = null, string fileVersion = null)
        {
            // All three values are kept as strings, not parsed, so any format the server sends is
            // accepted.
            Name = name;
            Version = version;
            FileVersion = fileVersion;
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Version.
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the FileVersion.
        /// </summary>
        [JsonProperty(PropertyName = "FileVersion")]
        public string FileVersion { get; set; }
    }
}
