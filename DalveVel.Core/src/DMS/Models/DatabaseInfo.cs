namespace DMS.Models
{
    /// <summary>
    /// A database of a status answer (not read by the app).
    /// </summary>
    public class DatabaseInfo
    {
        public DatabaseInfo()
        {
        }
    }
}
