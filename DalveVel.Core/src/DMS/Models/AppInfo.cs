namespace DMS.Models
{
    /// <summary>
    /// The service application of a version or status answer (not read by the app).
    /// </summary>
    public class AppInfo
    {
        public AppInfo()
        {
        }
    }
}
