namespace UMS {
    
    
    /// <summary>
    /// The phone and app build sent with a new account; the data service takes the same details as DMS.Models.Phone.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class Phone {
        
        [Newtonsoft.Json.JsonPropertyAttribute("Make", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Make { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("Model", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Model { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("OSVersion", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string OSVersion { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("AppVersion", Required=Newtonsoft.Json.Required.Default)]
        public int AppVersion { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("AppVersionNumber", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AppVersionNumber { get; set; }
        
        /// <summary>
        /// The build number is the integer app version (the platform's version code).
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int AppBuildNumber => AppVersion;
        
        [Newtonsoft.Json.JsonPropertyAttribute("TimeZoneOffset", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TimeZoneOffset { get; set; }
        
        public DMS.Models.Phone ConvertToDMSPhoneType() {
            return new DMS.Models.Phone(Make, Model, OSVersion, AppVersion, TimeZoneOffset);
        }
    }
}
