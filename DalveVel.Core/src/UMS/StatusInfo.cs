namespace UMS {
    
    
    /// <summary>
    /// Status of the User Management Service, as IVersionClient declares it (not called by the app).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.16.1.0 (NJsonSchema v10.7.2.0 (Newtonsoft.Json v11.0.0.0))")]
    public class StatusInfo {
    }
}
