/*
 * Defines the JSON shapes for the upgrade service calls. Both enums go through
 * StringEnumConverter, so they travel as their names: Processing is written as "Processing", not
 * as 2, and a name the enum lacks fails to parse.
 */
namespace XUS
{
    using System = global::System;

    /// <summary>
    /// Where an upgrade stands on the server.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum UpgradeProgress
    {
        /// <summary>
        /// Unknown is the first member, so it is value 0 and the Progress of a newly created
        /// UpgradeProgressResponse.
        /// </summary>
        Unknown,
        AwaitingUpload,
        Processing,
        Finished
    }

    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum Platform
    {
        /// <summary>
        /// Unlike UpgradeProgress, Unknown comes last here, so a ProcessDatabaseRequest whose
        /// Platform is never set is sent as "IOS".
        /// </summary>
        IOS,
        Android,
        Unknown
    }

    public class UpgradeProgressResponse
    {
        [Newtonsoft.Json.JsonProperty("UpgradeId")]
        public System.Guid UpgradeId { get; set; }

        [Newtonsoft.Json.JsonProperty("Progress")]
        public UpgradeProgress Progress { get; set; }
    }

    /// <summary>
    /// Asks the server to read the uploaded native database of the upgrade.
    /// </summary>
    public class ProcessDatabaseRequest
    {
        [Newtonsoft.Json.JsonProperty("UpgradeId")]
        public System.Guid UpgradeId { get; set; }

        [Newtonsoft.Json.JsonProperty("DatabasePassword")]
        public string DatabasePassword { get; set; }

        [Newtonsoft.Json.JsonProperty("Platform")]
        public Platform Platform { get; set; }

        [Newtonsoft.Json.JsonProperty("Phone")]
        public Phone Phone { get; set; }
    }

    /// <summary>
    /// Separate from UMS.Phone. It has no AppVersionNumber, and its properties do not ignore nulls,
    /// so a null string is written as JSON null rather than left out.
    /// </summary>
    public class Phone
    {
        [Newtonsoft.Json.JsonProperty("AppVersion")]
        public int AppVersion { get; set; }

        [Newtonsoft.Json.JsonProperty("Make")]
        public string Make { get; set; }

        [Newtonsoft.Json.JsonProperty("Model")]
        public string Model { get; set; }

        [Newtonsoft.Json.JsonProperty("OSVersion")]
        public string OSVersion { get; set; }

        [Newtonsoft.Json.JsonProperty("TimeZoneOffset")]
        public string TimeZoneOffset { get; set; }
    }
}
